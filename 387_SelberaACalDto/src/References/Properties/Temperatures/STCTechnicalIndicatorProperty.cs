using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.References.Properties.Temperatures
{
    /// <summary>
    /// Property of a standard thermocouple.
    /// </summary>
    [StandardInstrumentPropertyTypeLocator(StandardInstrumentPropertyType.STCTechnicalIndicator)]
    public class STCTechnicalIndicatorProperty : TemperaturesPropertyBase
    {
        public STCTechnicalIndicatorProperty()
        {
            Type = StandardInstrumentPropertyType.STCTechnicalIndicator;
        }
    }
}
