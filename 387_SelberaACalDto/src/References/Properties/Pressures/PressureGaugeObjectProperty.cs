using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.References.Properties.Pressures
{
    /// <summary>
    /// Property of a pressure gauge standard given as numbers: range, uncertainty, display digits
    /// and the segmented accuracy.
    /// </summary>
    [StandardInstrumentPropertyTypeLocator(StandardInstrumentPropertyType.PressureGauge_Object)]
    public class PressureGaugeObjectProperty : StandardInstrumentProperty
    {
        public PressureGaugeObjectProperty()
        {
            Type = StandardInstrumentPropertyType.PressureGauge_Object;
        }

        public PhysicalQuantityRange Range { get; set; }

        public PhysicalQuantity Uncertainty { get; set; }

        public int DisplayDigits { get; set; }

        public SegmentFullSpanAndReadingAccuracy Accuracy { get; set; }
    }
}
