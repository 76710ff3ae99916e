using System;

using Selbera.ACal.Dto.References.Properties;

namespace Selbera.ACal.Dto.Attributes
{
    /// <summary>
    /// 标准器属性类型定位器属性 StandardInstrumentPropertyType
    /// </summary>
    public class StandardInstrumentPropertyTypeLocatorAttribute : System.Attribute, ITypeLocator<StandardInstrumentPropertyType>
    {
        /// <summary>
        /// 类型
        /// </summary>
        public StandardInstrumentPropertyType Type { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="type"></param>
        public StandardInstrumentPropertyTypeLocatorAttribute(StandardInstrumentPropertyType type)
        {
            // Stores the key that TypeAttributeHelper compares against the requested property
            // type.
            Type = type;
        }

        /// <summary>
        /// 判断'type'类型是否与特性类型相同
        /// </summary>
        /// <param name="type"></param>
        /// <returns>返回是否相同</returns>
        public bool IsEqualType(StandardInstrumentPropertyType type)
        {
            return Type == type;
        }
    }


    /// <summary>
    /// Locator for instrument classes. Besides the type key, it can carry an ACalUUTTypeID, which
    /// the matching logic ignores.
    /// </summary>
    public class InstrumentTypeLocatorAttribute : System.Attribute, ITypeLocator<Selbera.ACal.Dto.Instruments.InstrumentType>
    {
        /// <summary>
        /// 类型
        /// </summary>
        public Selbera.ACal.Dto.Instruments.InstrumentType Type { get; set; }
        /// <summary>
        /// ACalDB数据库UUT表(Data)ID
        /// </summary>
        public int ACalUUTTypeID { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="type"></param>
        public InstrumentTypeLocatorAttribute(Selbera.ACal.Dto.Instruments.InstrumentType type)
        {
            Type = type;
        }

        /// <summary>
        /// 判断'type'类型是否与特性类型相同
        /// </summary>
        /// <param name="type"></param>
        /// <returns>返回是否相同</returns>
        public bool IsEqualType(Selbera.ACal.Dto.Instruments.InstrumentType type)
        {
            // Matching uses Type only, never ACalUUTTypeID.
            return Type == type;
        }
    }
}
