/*
 * Extension method that turns an enum value into the text of the DescriptionAttribute on its
 * matching field, or into the value's name when the field has no such attribute.
 */
using System;
using System.ComponentModel;
using System.Reflection;
namespace Cal2.DomainModel
{
    /// <summary>
    /// 枚举型
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// 获取枚举值的 <see cref="DescriptionAttribute"/>
        /// </summary>
        public static string GetDescription(this Enum val)
        {
            FieldInfo fieldInfo = val.GetType().GetField(val.ToString());
            var attr = Attribute.GetCustomAttribute(fieldInfo, typeof(DescriptionAttribute));
            return attr == null ? val.ToString() : ((DescriptionAttribute)attr).Description;
        }
    }
}
