/*
 * Holds a Parent value passed when an initialization string is loaded, plus the constant key names
 * Assembly and Type.
 */
using System;

namespace Cal2.Device.Interfaces.Base
{
    public class InitializeStringArgs
    {
        public string Parent;
    }

    public static class InitializeStringKeys
    {
        public const string Assembly = "Assembly";
        public const string Type = "Type";
    }
}
