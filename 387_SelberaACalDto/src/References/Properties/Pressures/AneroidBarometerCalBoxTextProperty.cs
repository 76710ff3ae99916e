/*
 * Data-only property record for an aneroid barometer calibration box. Range, fluctuation and
 * uniformity are free text, never parsed here, and the constructor sets Type to the value its
 * locator attribute names.
 */
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.References.Properties.Pressures
{
    /// <summary>
    /// Property of an aneroid barometer calibration box given as text.
    /// </summary>
    [StandardInstrumentPropertyTypeLocator(StandardInstrumentPropertyType.AneroidBarometerCalBox)]
    public class AneroidBarometerCalBoxTextProperty : StandardInstrumentProperty
    {
        public AneroidBarometerCalBoxTextProperty()
        {
            Type = StandardInstrumentPropertyType.AneroidBarometerCalBox;
        }

        public string Range { get; set; }

        public string Fluctuation { get; set; }

        public string Uniformity { get; set; }
    }
}
