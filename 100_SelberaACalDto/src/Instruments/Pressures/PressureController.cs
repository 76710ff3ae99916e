/*
 * Pressure controller that adds nothing to PressureGauge except setting its own instrument type on
 * construction.
 */
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Instruments.Pressures
{
    /// <summary>
    /// 压力控制器
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Pressure_PressureController)]
    public class PressureController :PressureGauge
    {
        public PressureController()
        {
            InstrumentType = InstrumentType.Pressure_PressureController;
        }
    }
}
