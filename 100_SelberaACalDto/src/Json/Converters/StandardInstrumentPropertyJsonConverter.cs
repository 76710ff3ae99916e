/*
 * Chooses the concrete StandardInstrumentProperty subclass while reading JSON from its "Type"
 * property, matched against StandardInstrumentPropertyTypeLocator attributes.
 */
using System;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.References.Properties;

namespace Selbera.ACal.Dto.Json.Converters
{
    /// <summary>
    /// 标准器属性Json转换器
    /// </summary>
    public class StandardInstrumentPropertyJsonConverter : CommonJsonConverter<StandardInstrumentProperty, StandardInstrumentPropertyType, StandardInstrumentPropertyTypeLocatorAttribute>
    {
        /// <summary>
        /// 类型名称
        /// </summary>
        protected override string TypeName
        {
            get { return "Type"; }
        }
    }
}
