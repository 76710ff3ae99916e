using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;

namespace Selbera.ACal.Dto.References.Properties.Temperatures
{
    /// <summary>
    /// Property of a Callendar-Van Dusen resistance sensor: range and wiring.
    /// </summary>
    [StandardInstrumentPropertyTypeLocator(StandardInstrumentPropertyType.CVDTechnicalIndicator)]
    public class CVDTechnicalIndicatorProperty : TemperaturesPropertyBase
    {
        public CVDTechnicalIndicatorProperty()
        {
            Type = StandardInstrumentPropertyType.CVDTechnicalIndicator;
        }

        public RTDWireType WireType { get; set; }
    }
}
