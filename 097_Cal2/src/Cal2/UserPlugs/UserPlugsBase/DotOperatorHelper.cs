/*
 * Reads and writes a property through a dotted path such as "A.B.C" by splitting off the first
 * segment and recursing on its value, using reflection on each runtime type. A read returns null
 * for a missing last property but throws ArgumentException when a middle segment is null or
 * missing; a write creates null middle objects and skips missing ones.
 */
using System;
using System.Reflection;

namespace Cal2.UserPlugs.UserPlugsBase
{
    public class DotOperatorHelper
    {
        /// <summary>
        /// 使用字符串方式获取属性.
        /// </summary>
        /// <param name="sourceInstance">指定实例.</param>
        /// <param name="propertyPath">属性路径.</param>
        /// <returns></returns>
        public static Object GetPropertyValue(Object sourceInstance, String propertyPath)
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
                // The limit of 2 splits only at the first dot: "A.B.C" gives "A" and "B.C".
                string[] parts = propertyPath.Split(new Char[] { '.' }, 2);
                return GetPropertyValue(GetPropertyValue(sourceInstance, parts[0]), parts[1]);
            }
            else
            {
                PropertyInfo propertyInfo = sourceInstance.GetType().GetProperty(propertyPath);
                // A missing property and a null value both come back as null.
                return propertyInfo != null ? propertyInfo.GetValue(sourceInstance, null) : null;
            }
        }

        /// <summary>
        /// 使用字符串方式赋值属性
        /// </summary> 
        /// <param name="sourceInstance">指定实例.</param>
        /// <param name="propertyPath">属性路径.</param>
        /// <param name="propertyValue">要赋的属性值.</param>
        public static void SetPropertyValue(object sourceInstance, String propertyPath, object propertyValue)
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
                string[] parts = propertyPath.Split(new Char[] { '.' }, 2);

                var propertyName = parts[0];
                var propertyValue1 = GetPropertyValue(sourceInstance, propertyName);
                if (propertyValue1 == null)
                {
                    PropertyInfo propertyInfo = sourceInstance.GetType().GetProperty(propertyName);
                    if (propertyInfo != null)
                    {
                        // A null middle property is filled with a new instance from its
                        // parameterless constructor and stored on the parent before descending, so
                        // "A.B" on an object whose A is null ends with a new A holding B.
                        propertyValue1 = Activator.CreateInstance(propertyInfo.PropertyType);
                        SetPropertyValue(sourceInstance, propertyName, propertyValue1);
                    }
                }
                // This is skipped when the first segment is not a property, so the write is
                // silently dropped.
                if (propertyValue1 != null)
                {
                    string attribute = parts[1];
                    SetPropertyValue(propertyValue1, attribute, propertyValue);
                }
            }
            else
            {
                PropertyInfo propertyInfo = sourceInstance.GetType().GetProperty(propertyPath);
                // An unknown name is ignored rather than reported.
                if (propertyInfo != null)
                {
                    propertyInfo.SetValue(sourceInstance, propertyValue, null);
                }
            }
        }


    }
}
