/*
 * Wraps an existing PropertyDescriptor so that a property grid shows localized names, descriptions
 * and categories, while values are still read and written through the wrapped descriptor. Every
 * value operation and type query forwards unchanged to basePropertyDescriptor. DisplayName and
 * Description look up strings in a ResourceManager loaded from the component type's assembly. Its
 * base name comes, in order of preference, from a GlobalizedPropertyAttribute on the property, a
 * GlobalizedObjectAttribute on the component type, or the component's namespace plus type name.
 * Attributes stamps that namespace-plus-name table onto each GlobalizedCategoryAttribute before
 * returning the collection.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Resources;
using System.Reflection;

namespace Cal2.Dongles.Client.Interfaces
{
    public class GlobalizedPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// Also passed to the base constructor, which copies the wrapped descriptor's name and
        /// attributes.
        /// </summary>
        private PropertyDescriptor basePropertyDescriptor;
        /// <summary>
        /// These fields only hold the last string returned; each getter recomputes its string on
        /// every call.
        /// </summary>
        private string localizedName = "";
        private string localizedDescription = "";
        public GlobalizedPropertyDescriptor(PropertyDescriptor basePropertyDescriptor) : base(basePropertyDescriptor)
        {
            this.basePropertyDescriptor = basePropertyDescriptor;
        }
        // Make attribute changes internal for the Property Editor
        public override AttributeCollection Attributes
        {
            get
            {
                // The attribute objects are changed in place, so the TableName set here stays on
                // the same instances the wrapped descriptor returns. The category table always
                // uses namespace plus type name and ignores any table from
                // GlobalizedObjectAttribute.
                AttributeCollection atts = basePropertyDescriptor.Attributes;
                // Loop through each attribute, but make a category change if GlobalizedCategoryAttribute is found
                foreach (Attribute att in atts)
                {
                    if (att is GlobalizedCategoryAttribute)
                    {
                        // Set the TableName that serves as the basename for the ResourceManager for category lookup
                        GlobalizedCategoryAttribute globalAtt = (GlobalizedCategoryAttribute)att;
                            // Example: for ACalInstallerParameter in
                            // Cal2.Dongles.Client.Interfaces the table becomes
                            // Cal2.Dongles.Client.Interfaces.ACalInstallerParameter.
                            globalAtt.TableName = basePropertyDescriptor.ComponentType.Namespace + "." + basePropertyDescriptor.ComponentType.Name;
                    }
                }
                return atts;
            }
        }
        public override bool CanResetValue(object component)
        {
            return basePropertyDescriptor.CanResetValue(component);
        }
        public override System.Type ComponentType
        {
            get
            {
                return basePropertyDescriptor.ComponentType;
            }
        }
        /// <summary>
        /// 获得属性名
        /// </summary>
        public override string DisplayName
        {
            get
            {

                string tableName = "";
                string defaultName = "";
                // Loop through custom attributes, looking for GlobalizedPropertyAttribute type
                foreach (Attribute att in basePropertyDescriptor.Attributes)
                {
                    // The exact type comparison skips subclasses of GlobalizedPropertyAttribute;
                    // if several attributes match, the last one wins.
                    if (att.GetType().Equals(typeof(GlobalizedPropertyAttribute)))
                    {
                        defaultName = ((GlobalizedPropertyAttribute)att).Name;
                        tableName = ((GlobalizedPropertyAttribute)att).Table;
                    }
                }

                // If the table name is still blank, then no GlobalizedProperty is in effect, so see if there is a GlobalizedObject on the Component
                if (tableName.Length == 0)
                {
                    // Only attributes declared on the component type itself are read, because
                    // inherit is false.
                    GlobalizedObjectAttribute[] goArray = (GlobalizedObjectAttribute[])basePropertyDescriptor.ComponentType.GetCustomAttributes(typeof(GlobalizedObjectAttribute), false);
                    if (goArray.Length != 0)
                    {
                        tableName = goArray[0].Table;
                    }
                }
                // If no table name provided on GlobalizedObject or GlobalizedProperty, use the Namespace.Component for the basename of the Resource Manager
                if (tableName.Length == 0)
                    tableName = basePropertyDescriptor.ComponentType.Namespace + "." + basePropertyDescriptor.ComponentType.Name;
                // The resource key defaults to the wrapped display name. When the key is missing
                // from the table, that display name is returned unchanged, so a property without a
                // resource still shows a name.
                if (defaultName.Length == 0)
                    defaultName = basePropertyDescriptor.DisplayName;
                // A new ResourceManager is built on every call, and GetString uses the current UI
                // culture. If the assembly has no resources under that base name, GetString throws
                // MissingManifestResourceException rather than returning null.
                ResourceManager rm = new ResourceManager(tableName, basePropertyDescriptor.ComponentType.Assembly);
                string strCategory = rm.GetString(defaultName);
                localizedName = strCategory == null ? basePropertyDescriptor.DisplayName : strCategory;
                return localizedName;
            }
        }
        public override string Description
        {
            get
            {
                string tableName = "";
                string defaultDescription = "";

                // Loop through custom attributes, looking for GlobalizedPropertyAttribute type
                foreach (Attribute att in basePropertyDescriptor.Attributes)
                {
                    if (att.GetType().Equals(typeof(GlobalizedPropertyAttribute)))
                    {
                        defaultDescription = ((GlobalizedPropertyAttribute)att).Description;
                        tableName = ((GlobalizedPropertyAttribute)att).Table;
                    }
                }
                // If the table name is still blank, then no GlobalizedProperty is in effect, so see if there is a GlobalizedObject on the Component
                if (tableName.Length == 0)
                {
                    GlobalizedObjectAttribute[] goArray = (GlobalizedObjectAttribute[])basePropertyDescriptor.ComponentType.GetCustomAttributes(typeof(GlobalizedObjectAttribute), false);
                    if (goArray.Length != 0)
                    {
                        tableName = goArray[0].Table;
                    }
                }

                // If no table name provided on GlobalizedObject or GlobalizedProperty, use the Namespace.Component for the basename of the Resource Manager
                if (tableName.Length == 0)
                    tableName = basePropertyDescriptor.ComponentType.Namespace + "." + basePropertyDescriptor.ComponentType.Name;

                // With no explicit description, the key is the display name plus Description; for
                // example, TRIAL_MAX_DAYS looks up TRIAL_MAX_DAYSDescription.
                if (defaultDescription.Length == 0)
                    defaultDescription = basePropertyDescriptor.DisplayName + "Description";

                ResourceManager rm = new ResourceManager(tableName, basePropertyDescriptor.ComponentType.Assembly);
                string strDescription = rm.GetString(defaultDescription);
                // Unlike DisplayName, a missing description resource yields an empty string rather
                // than a fallback text.
                localizedDescription = strDescription == null ? "" : strDescription;
                return localizedDescription;
            }
        }
        /// <summary>
        /// This and the remaining members forward to the wrapped descriptor, so getting, setting,
        /// resetting and serialization checks behave exactly as they do for the unwrapped property.
        /// </summary>
        public override object GetValue(object component)
        {
            return basePropertyDescriptor.GetValue(component);
        }
        public override bool IsReadOnly
        {
            get
            {
                return basePropertyDescriptor.IsReadOnly;
            }
        }
        public override string Name
        {
            get
            {
                return basePropertyDescriptor.Name;
            }
        }
        public override System.Type PropertyType
        {
            get
            {
                return basePropertyDescriptor.PropertyType;
            }
        }
        public override void ResetValue(object component)
        {
            basePropertyDescriptor.ResetValue(component);
        }
        public override bool ShouldSerializeValue(object component)
        {
            return basePropertyDescriptor.ShouldSerializeValue(component);
        }
        public override void SetValue(object component, object value)
        {
            basePropertyDescriptor.SetValue(component, value);
        }
    }
}
