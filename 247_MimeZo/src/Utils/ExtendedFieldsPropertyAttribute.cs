using System;
using System.Reflection;

namespace MimeZo.Utils
{
    /// <summary>
    /// Marks a property as an extended field of the platform: Name is the field's JSON name,
    /// Label its display text; PropertyInfo is the property it stands on, set by the class that
    /// reads its attributes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ExtendedFieldsPropertyAttribute : Attribute
    {
        public ExtendedFieldsPropertyAttribute(string name, string label)
        {
            Name = name;
            Label = label;
        }

        public string Name { get; }

        public string Label { get; }

        public PropertyInfo PropertyInfo { get; set; }
    }
}
