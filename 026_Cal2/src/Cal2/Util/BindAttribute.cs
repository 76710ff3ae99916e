using System;

namespace Cal2.Util
{
    /// <summary>
    /// Binds an enum member to a display text: the resource group (e.g. "LabelEnum_RadialTestPoint")
    /// and the key within it (e.g. "UP_1").
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class BindAttribute : Attribute
    {
        public BindAttribute(string group, string key)
        {
            Group = group;
            Key = key;
        }

        public string Group { get; private set; }

        public string Key { get; private set; }
    }
}
