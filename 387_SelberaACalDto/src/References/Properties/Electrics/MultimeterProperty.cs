using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.References.Properties.Electrics
{
    /// <summary>
    /// Property of a multimeter standard: range and accuracy texts and its corrections.
    /// </summary>
    [StandardInstrumentPropertyTypeLocator(StandardInstrumentPropertyType.Multimeter)]
    public class MultimeterProperty : StandardInstrumentProperty
    {
        public MultimeterProperty()
        {
            Type = StandardInstrumentPropertyType.Multimeter;
        }

        public string MeasureRange { get; set; }

        public string Accuracy { get; set; }

        public List<Correction> CorrectionList { get; set; }
    }
}
