/*
 * Data-only property record for a pressure source. Range, transmission medium and other notes stay
 * free text, and the constructor fixes Type to the value its locator attribute names.
 */
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.References.Properties.Pressures
{
    /// <summary>
    /// Property of a pressure source given as text.
    /// </summary>
    [StandardInstrumentPropertyTypeLocator(StandardInstrumentPropertyType.PressureSource)]
    public class PressureSourceTextProperty : StandardInstrumentProperty
    {
        public PressureSourceTextProperty()
        {
            Type = StandardInstrumentPropertyType.PressureSource;
        }

        public string Range { get; set; }

        public string TransmissionMedium { get; set; }

        public string Other { get; set; }
    }
}
