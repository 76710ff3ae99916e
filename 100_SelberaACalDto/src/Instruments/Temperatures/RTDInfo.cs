using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;

namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    /// <summary>
    /// 工业铂、铜热电阻
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Temperature_RTD)]
    public class RTDInfo : TemperatureSensorInfo
    {
        /// <summary>
        /// 热电阻结构 0：表1 ITS-90号码3(含)以上的标准(含基准)铂电阻温度计的结构技术要求<p>
        /// 1：表 2 工作铂电阻温度计的结构技术要求：JJG 229<p>
        /// 2：4.4工业热电阻结构 <p>JJG 960:4.4.1热电阻的材质、工作长度、绝缘电阻、多支型等具体高度应符合JJG229附录A JB 8622附录B和JB/T 18856 附录C的规定<p>
        /// </summary>
        public RTDWireType WireType { get; set; }

        /// <summary>
        /// 热电阻类型
        /// </summary>
        public RTDComponentType ComponentType { get; set; }

        /// <summary>
        /// 二、三线制热电阻引线电阻
        /// </summary>
        public double Wire2LeadRValue { get; set; }


        /// <summary>
        /// 铜电阻引线电阻
        /// </summary>
        public double Wire3LeadRValue { get; set; }

        /// <summary>
        /// 热电阻线阻
        /// </summary>
        public PhysicalQuantity LeadRSavedValue { get; set; }

        /// <summary>
        /// 工业铂、铜热电动势特性偏差[JJG960:4.3.2 热特性偏差:AA 级、A 级、B 级、C 级]
        /// </summary>
        public ToleranceFormula DeltaAlphaTolerance { get; set; }

        /// <summary>
        /// Sets the type to match the locator. The lead-resistance doubles start at 0, and
        /// LeadRSavedValue and DeltaAlphaTolerance stay null until assigned, so readers must handle
        /// those defaults. WireType and ComponentType keep their enum defaults.
        /// </summary>
        public RTDInfo()
        {
            InstrumentType = InstrumentType.Temperature_RTD;
        }
    }
}
