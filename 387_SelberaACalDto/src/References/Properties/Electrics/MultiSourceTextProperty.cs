/*
 * Data-only property record for a multi-function source. Range and accuracy are kept as free text,
 * null until set and never parsed here, and the constructor fixes Type to the attribute's value.
 */
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.References.Properties.Electrics
{
    /// <summary>
    /// Property of a multi-function source given as text.
    /// </summary>
    [StandardInstrumentPropertyTypeLocator(StandardInstrumentPropertyType.MultiSource)]
    public class MultiSourceTextProperty : StandardInstrumentProperty
    {
        public MultiSourceTextProperty()
        {
            Type = StandardInstrumentPropertyType.MultiSource;
        }

        public string OutputRange { get; set; }

        public string Accuracy { get; set; }
    }
}
