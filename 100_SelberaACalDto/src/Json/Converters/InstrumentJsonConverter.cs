/*
 * Chooses the concrete Instrument subclass while reading JSON from its "InstrumentType" property,
 * rather than the "Type" key most sibling converters read.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments;

namespace Selbera.ACal.Dto.Json.Converters
{
    /// <summary>
    /// 器具信息类型转换
    /// </summary>
    public class InstrumentJsonConverter : CommonJsonConverter<Instrument, InstrumentType, InstrumentTypeLocatorAttribute>
    {
        /// <summary>
        /// 类型名称
        /// </summary>
        protected override string TypeName
        {
            get { return "InstrumentType"; }
        }
    }
}
