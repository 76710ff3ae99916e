/*
 * Describes a surface thermometer; it adds no fields and differs from its siblings only by its
 * type value and locator attribute.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments;
namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    /// <summary>
    /// 表面温度计
    /// </summary>
    [InstrumentTypeLocator( InstrumentType.Temperarure_SurfaceThermometer)]
    public class SurfaceThermometerInfo : ThermometerInfo
    {
        public SurfaceThermometerInfo()
        {
            InstrumentType = InstrumentType.Temperarure_SurfaceThermometer;
        }
    }
}
