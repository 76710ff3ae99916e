/*
 * Digital barometer that adds nothing to PressureGauge except setting its own instrument type on
 * construction.
 */
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Instruments.Pressures
{
    /// <summary>
    /// 数字气压计
    /// </summary>
     [InstrumentTypeLocator(InstrumentType.Pressure_DigitalBarometer)]
    public class DigitalBarometer
        : PressureGauge
    {
         public DigitalBarometer()
         {
             InstrumentType = InstrumentType.Pressure_DigitalBarometer;
         }
    }
}
