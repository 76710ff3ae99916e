/*
 * Describes a bimetal thermometer; it adds no fields, so its immersion mode, accuracy, measure
 * range and resolution all come from its base classes.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments;
namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    /// <summary>
    /// 双金属温度计
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Temperarure_BimetalThermometer)]
    public class BimetalThermometerInfo : ThermometerInfo
    {
        public BimetalThermometerInfo()
        {
            InstrumentType = InstrumentType.Temperarure_BimetalThermometer;
        }
    }
}
