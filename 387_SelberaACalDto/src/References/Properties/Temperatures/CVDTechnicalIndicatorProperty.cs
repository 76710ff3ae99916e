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

        /// <summary>Resistance at 0 °C, in ohms.</summary>
        public double R0 { get; set; }

        /// <summary>Callendar-Van Dusen coefficient a.</summary>
        public double a { get; set; }

        /// <summary>Callendar-Van Dusen coefficient b.</summary>
        public double b { get; set; }

        /// <summary>Callendar-Van Dusen coefficient c.</summary>
        public double c { get; set; }
    }
}
