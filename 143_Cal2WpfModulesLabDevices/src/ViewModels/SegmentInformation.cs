/*
 * Pairs one segment's accuracy with its uncertainty so the pair can be shown as a single line of
 * text.
 */
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    public class SegmentInformation
    {
        public SegmentAccuracyItem SegmentAccuracy { get; set; }

        public double Uncertainty { get; set; }

        public SegmentInformation(SegmentAccuracyItem segmentAccuracy, double uncertainty)
        {
            SegmentAccuracy = segmentAccuracy;
            Uncertainty = uncertainty;
        }

        public override string ToString()
        {
            // Joins the accuracy text, two spaces, the uncertainty and the unit. For example,
            // accuracy "A", uncertainty 0.05 and unit "°C" give "A  0.05°C".
            return SegmentAccuracy.ToString() + "  " + Uncertainty.ToString() + SegmentAccuracy.Unit;
        }
    }
}
