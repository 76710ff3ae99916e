/*
 * Data-only property record for an instrument recognizer with three unnamed free texts, null until
 * set. The constructor fixes Type to the value named in its locator attribute.
 */
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.References.Properties.Pressures
{
    /// <summary>
    /// Property of an instrument recognizer: three free texts.
    /// </summary>
    [StandardInstrumentPropertyTypeLocator(StandardInstrumentPropertyType.InstrumentRecognizer)]
    public class InstrumentRecognizerTextProperty : StandardInstrumentProperty
    {
        public InstrumentRecognizerTextProperty()
        {
            Type = StandardInstrumentPropertyType.InstrumentRecognizer;
        }

        public string Property1 { get; set; }

        public string Property2 { get; set; }

        public string Property3 { get; set; }
    }
}
