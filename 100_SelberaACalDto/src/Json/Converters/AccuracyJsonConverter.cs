/*
 * Picks the concrete Accuracy subclass while reading JSON, from the value of its "Type" property
 * matched against AccuracyTypeLocator attributes.
 */
using System;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Json.Converters
{
    /// <summary>
    /// 量值数值范围转换器
    /// </summary>
    class AccuracyJsonConverter : CommonJsonConverter<Accuracy, AccuracyType, AccuracyTypeLocatorAttribute>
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
