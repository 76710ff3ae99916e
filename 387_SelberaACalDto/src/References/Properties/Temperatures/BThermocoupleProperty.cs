using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.References.Properties.Temperatures
{
    /// <summary>
    /// Property of a type B standard thermocouple.
    /// </summary>
    [StandardInstrumentPropertyTypeLocator(StandardInstrumentPropertyType.BTCTechnicalIndicator)]
    public class BThermocoupleProperty : TemperaturesPropertyBase
    {
        public BThermocoupleProperty()
        {
            Type = StandardInstrumentPropertyType.BTCTechnicalIndicator;
        }
    }
}
