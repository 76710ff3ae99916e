/*
 * Reads and writes public instance properties along a dot-separated path by reflection. Each call
 * handles the first segment and recurses on the rest. The setter uses the getter to walk down and
 * creates missing intermediate objects on the way.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Cal2.Util
{
    public class DotOperatorHelper
    {
        public static object GetPropertyValue(object sourceInstance, string propertyPath)
        {
            if (sourceInstance == null)
            {
                throw new ArgumentException("Value cannot be null.", "sourceInstance");
            }
            if (propertyPath == null)
            {
                throw new ArgumentException("Value cannot be null.", "propertyPath");
            }

            // Splits only at the first dot, e.g. "Address.City.Name" gives "Address" and
            // "City.Name". If the intermediate value is null, the recursive call throws
            // ArgumentException.
            if (propertyPath.Contains("."))
            {
                var arr = propertyPath.Split(new char[] { '.' }, 2);
                var first = arr[0];
                var last = arr[1];
                var obj = DotOperatorHelper.GetPropertyValue(sourceInstance, first);
                return DotOperatorHelper.GetPropertyValue(obj, last);
            }
            else
            {
                PropertyInfo info = sourceInstance.GetType().GetProperty(propertyPath);
                // An unknown property name yields null rather than an exception, so null can mean
                // either a missing property or an unset value.
                return info != null ? info.GetValue(sourceInstance, null) : null;
            }
        }

        public static void SetPropertyValue(object sourceInstance, string propertyPath, object propertyValue)
        {
            if (sourceInstance == null)
            {
                throw new ArgumentException("Value cannot be null.", "sourceInstance");
            }
            if (propertyPath == null)
            {
                throw new ArgumentException("Value cannot be null.", "propertyPath");
            }

            if (propertyPath.Contains("."))
            {
                var arr = propertyPath.Split(new char[] { '.' }, 2);
                var first = arr[0];
                var obj = DotOperatorHelper.GetPropertyValue(sourceInstance, first);
                // A null intermediate is replaced by a new instance of the property's declared
                // type, which needs a public parameterless constructor. It is stored back before
                // the method descends into it.
                if (obj == null)
                {
                    PropertyInfo info = sourceInstance.GetType().GetProperty(first);
                    if (info != null)
                    {
                        obj = Activator.CreateInstance(info.PropertyType);
                        DotOperatorHelper.SetPropertyValue(sourceInstance, first, obj);
                    }
                }
                if (obj != null)
                {
                    var last = arr[1];
                    DotOperatorHelper.SetPropertyValue(obj, last, propertyValue);
                }
            }
            else
            {
                PropertyInfo info = sourceInstance.GetType().GetProperty(propertyPath);
                // Names that match no property are silently ignored.
                if (info != null)
                {
                    info.SetValue(sourceInstance, propertyValue, null);
                }
            }
        }
    }
}
