/*
 * Defines types of use with explicit values, and none at 0 is the default.
 */
namespace Selbera.Comm.Devices.TCF.Enum
{
    using System;
    using System.Runtime.CompilerServices;

    public enum TypeOfUse
    {
        Manufactor = 1,
        none = 0,
        User = 2
    }
}
