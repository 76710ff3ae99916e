/*
 * Picks a class by enum value: it scans the public types in the assembly that holds objectType for
 * subclasses of TEntity, reads the locator attribute each one carries, and creates an instance of
 * the first whose IsEqualType accepts the value, or returns null when none matches.
 */
using System;
using System.Linq;

namespace Selbera.ACal.Dto.Attributes
{
    /// <summary>
    /// 标签属性帮助类
    /// </summary>
    public class TypeAttributeHelper
    {
        /// <summary>
        /// 获取指定的类
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <typeparam name="TEntityType"></typeparam>
        /// <typeparam name="TEntityTypeAttribute"></typeparam>
        /// <param name="objectType"></param>
        /// <param name="objType"></param>
        /// <returns></returns>
        public static TEntity GetAttribute<TEntity, TEntityType, TEntityTypeAttribute>(Type objectType, object objType)
            where TEntity : class
            where TEntityTypeAttribute : class
        {
            //获取程序集中所有继承TEntity且带有TEntityTypeAttribute特性的类型
            var serviceTypes = objectType.Assembly.GetExportedTypes()
                .Where(t => t.IsSubclassOf(typeof(TEntity)));
            object[] attrs;
            foreach (var st in serviceTypes)
            {
                attrs = st.GetCustomAttributes(typeof(TEntityTypeAttribute), false);
                if (attrs != null && attrs.Length > 0)
                {
                    var attr = attrs.FirstOrDefault() as ITypeLocator<TEntityType>;
                    // The cast needs objType to unbox to TEntityType, and the matching class needs
                    // a public parameterless constructor for Activator.CreateInstance.
                    if (attr != null && attr.IsEqualType((TEntityType)objType))
                    {
                        return Activator.CreateInstance(st) as TEntity;
                    }
                }
            }
            return null;
        }
    }
}
