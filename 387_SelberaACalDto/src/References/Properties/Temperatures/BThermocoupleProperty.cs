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

        /// <summary>Correction at 1100 °C.</summary>
        public double C1100 { get; set; }

        /// <summary>Correction at 1200 °C.</summary>
        public double C1200 { get; set; }

        /// <summary>Correction at 1300 °C.</summary>
        public double C1300 { get; set; }

        /// <summary>Correction at 1400 °C.</summary>
        public double C1400 { get; set; }

        /// <summary>Correction at 1500 °C.</summary>
        public double C1500 { get; set; }
    }
}
