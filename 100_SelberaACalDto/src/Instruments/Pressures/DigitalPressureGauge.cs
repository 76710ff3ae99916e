/*
 * Digital pressure gauge that adds nothing to PressureGauge except setting its own instrument type
 * on construction.
 */
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Instruments.Pressures
{
    /// <summary>
    /// 数字压力表
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Pressure_DigitalPressureGauge)]
    public class DigitalPressureGauge :PressureGauge
    {
        public DigitalPressureGauge()
        {
            InstrumentType = InstrumentType.Pressure_DigitalPressureGauge;
        }
    }
}
