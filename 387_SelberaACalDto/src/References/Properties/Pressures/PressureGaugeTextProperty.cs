/*
 * Data-only property record for a pressure gauge standard. Range, accuracy, uncertainty and
 * display digits are all strings, so nothing here checks their format, and the constructor sets
 * Type to match the locator attribute.
 */
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.References.Properties.Pressures
{
    /// <summary>
    /// Property of a pressure gauge standard given as text.
    /// </summary>
    [StandardInstrumentPropertyTypeLocator(StandardInstrumentPropertyType.PressureGauge_Text)]
    public class PressureGaugeTextProperty : StandardInstrumentProperty
    {
        public PressureGaugeTextProperty()
        {
            Type = StandardInstrumentPropertyType.PressureGauge_Text;
        }

        public string Range { get; set; }

        public string Accuracy { get; set; }

        public string Uncertainty { get; set; }

        public string DisplayDigits { get; set; }
    }
}
