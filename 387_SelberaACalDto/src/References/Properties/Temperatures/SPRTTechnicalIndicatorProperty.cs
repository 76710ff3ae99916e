using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;

namespace Selbera.ACal.Dto.References.Properties.Temperatures
{
    /// <summary>
    /// Property of a standard platinum resistance thermometer: range and wiring.
    /// </summary>
    [StandardInstrumentPropertyTypeLocator(StandardInstrumentPropertyType.SPRTTechnicalIndicator)]
    public class SPRTTechnicalIndicatorProperty : TemperaturesPropertyBase
    {
        public SPRTTechnicalIndicatorProperty()
        {
            Type = StandardInstrumentPropertyType.SPRTTechnicalIndicator;
        }

        public RTDWireType WireType { get; set; }
    }
}
