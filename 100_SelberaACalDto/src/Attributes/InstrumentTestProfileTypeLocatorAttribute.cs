using System;

using Selbera.ACal.Dto.Profiles;

namespace Selbera.ACal.Dto.Attributes
{
    /// <summary>
    /// 测试配置概要类型定位器属性 InstrumentTestProfileType
    /// </summary>
    public class InstrumentTestProfileTypeLocatorAttribute : System.Attribute, ITypeLocator<InstrumentTestProfileType>
    {
        /// <summary>
        /// 类型
        /// </summary>
        public InstrumentTestProfileType Type { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="type"></param>
        public InstrumentTestProfileTypeLocatorAttribute(InstrumentTestProfileType type)
        {
            Type = type;
        }

        /// <summary>
        /// 判断'type'类型是否与特性类型相同
        /// </summary>
        /// <param name="type"></param>
        /// <returns>返回是否相同</returns>
        public bool IsEqualType(InstrumentTestProfileType type)
        {
            // Match test used by TypeAttributeHelper; more than one class tagged with the same
            // profile type means only the first one found is created.
            return Type == type;
        }
    }

}
