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

        /// <summary>Thermoelectric emf at the zinc fixed point, in mV.</summary>
        public double Zinc { get; set; }

        /// <summary>Thermoelectric emf at the aluminum fixed point, in mV.</summary>
        public double Aluminum { get; set; }

        /// <summary>Thermoelectric emf at the antimony fixed point, in mV.</summary>
        public double Antimony { get; set; }

        /// <summary>Thermoelectric emf at the copper fixed point, in mV.</summary>
        public double Copper { get; set; }
    }
}
