using System;
using System.ComponentModel;
using System.Resources;

namespace Cal2.Dongles.Client.Interfaces
{
    /// <summary>
    /// An object whose properties show in a property grid with names, descriptions and categories
    /// read from resources: each property is wrapped in a GlobalizedPropertyDescriptor.
    /// </summary>
    [Serializable]
    public class GlobalizedObject : ICustomTypeDescriptor
    {
        [NonSerialized]
        private PropertyDescriptorCollection _GlobalizedProps;

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            if (_GlobalizedProps == null)
            {
                PropertyDescriptorCollection baseProps = TypeDescriptor.GetProperties(this, attributes, true);
                _GlobalizedProps = new PropertyDescriptorCollection(null);
                foreach (PropertyDescriptor oProp in baseProps)
                {
                    _GlobalizedProps.Add(new GlobalizedPropertyDescriptor(oProp));
                }
            }
            return _GlobalizedProps;
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
    }

    /// <summary>
    /// Names the resource keys of a property's display name and description, and the resource
    /// table they are in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class GlobalizedPropertyAttribute : Attribute
    {
        public GlobalizedPropertyAttribute(string name)
        {
            Name = name;
            Description = string.Empty;
            Table = string.Empty;
        }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Table { get; set; }
    }

    /// <summary>
    /// Names the resource table of every property of a class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class GlobalizedObjectAttribute : Attribute
    {
        public GlobalizedObjectAttribute(string table)
        {
            Table = table;
        }

        public string Table { get; set; }
    }

    /// <summary>
    /// A category whose shown name is read from the resource table TableName (set by
    /// GlobalizedPropertyDescriptor); the key itself is shown when no resource holds it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class GlobalizedCategoryAttribute : CategoryAttribute
    {
        public GlobalizedCategoryAttribute(string category)
            : base(category)
        {
        }

        public string TableName { get; set; }

        protected override string GetLocalizedString(string value)
        {
            if (string.IsNullOrEmpty(TableName))
            {
                return value;
            }
            try
            {
                ResourceManager rm = new ResourceManager(TableName, typeof(GlobalizedCategoryAttribute).Assembly);
                return rm.GetString(value) ?? value;
            }
            catch (MissingManifestResourceException)
            {
                return value;
            }
        }
    }
}
