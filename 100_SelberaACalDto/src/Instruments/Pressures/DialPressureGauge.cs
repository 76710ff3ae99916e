/*
 * Concrete dial pressure gauge that adds no fields and only reasserts the instrument type its base
 * already sets.
 */
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Instruments.Pressures
{
    /// <summary>
    /// 刻度盘较压计
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Pressure_DialPressureGauge)]
    public class DialPressureGauge :DialPressureGaugeBase
    {
        public DialPressureGauge()
        {
            InstrumentType = InstrumentType.Pressure_DialPressureGauge;
        }

    }
}
