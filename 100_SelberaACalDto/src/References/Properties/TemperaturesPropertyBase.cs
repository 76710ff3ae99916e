using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.References.Properties
{
    /// <summary>
    /// Property of a temperature standard: its measuring range. Used as is for a plain temperature
    /// gauge, and as the base of the sensor properties.
    /// </summary>
    [StandardInstrumentPropertyTypeLocator(StandardInstrumentPropertyType.TemperatureBaseIndicator)]
    public class TemperaturesPropertyBase : StandardInstrumentProperty
    {
        public TemperaturesPropertyBase()
        {
            Type = StandardInstrumentPropertyType.TemperatureBaseIndicator;
        }

        public PhysicalQuantityRange Range { get; set; }

        /// <summary>Accuracy grade, as the instrument's record gives it.</summary>
        public string Grade { get; set; }

        /// <summary>Decimal places of the electrical reading.</summary>
        public short DecimalDigits { get; set; }

        /// <summary>Decimal places of the temperature reading.</summary>
        public short TDecimalDigits { get; set; }

        /// <summary>Uncertainty stated on the certificate.</summary>
        public double? UncertaintyOfCertificate { get; set; }

        /// <summary>Coverage factor k of that uncertainty.</summary>
        public double? KofUncertainty { get; set; }
    }
}
