/*
 * Adds reflection helpers: one walks a WPF PropertyPath through nested property types, and one
 * converts a value to a target type, unwrapping Nullable<T>.
 */
using System;
using System.Reflection;
using System.Windows;

namespace MimeZo.Utils
{
    public static class TypeExtensions
    {
        public static PropertyInfo[] GetProperties(this Type type, PropertyPath propertyPath)
        {
            try
            {
                if (propertyPath == null)
                {
                    return null;
                }
                var path = propertyPath.Path;
                if (string.IsNullOrEmpty(path))
                {
                    return null;
                }
                // Each dotted segment is looked up on the previous property's type, so
                // "Address.City" yields the Address property, then City on Address's type. A
                // segment that is not found makes GetProperty return null, so reading PropertyType
                // throws NullReferenceException, which the catch rethrows.
                var pathArray = path.Split(new string[] { "." }, StringSplitOptions.None);

                PropertyInfo[] result = new PropertyInfo[pathArray.Length];
                PropertyInfo theProperty = null;
                Type theType = type;
                theProperty = theType.GetProperty(pathArray[0]);
                theType = theProperty.PropertyType;
                result[0] = theProperty;
                for (int i = 1; i < pathArray.Length; i++)
                {
                    theProperty = theType.GetProperty(pathArray[i]);
                    theType = theProperty.PropertyType;
                    result[i] = theProperty;
                }
                return result;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static object ChangeType(this object value, Type conversionType)
        {
            var t = conversionType;
            // For a Nullable<T> target, null comes back as null and other values convert to T, so
            // "5" to int? gives a boxed 5.
            if (t.IsGenericType && t.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
            {
                if (value == null)
                {
                    return null;
                }
                t = conversionType.GetGenericArguments()[0];
            }
            return System.Convert.ChangeType(value, t);
        }
    }
}
