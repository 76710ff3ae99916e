// Stand-in for the chart's axis range restriction: fixes the horizontal and vertical extent the
// viewport shows (XRange, YRange) and bounds how far the vertical extent may shrink (MinYRange)
// or grow (MaxYRange).
namespace Microsoft.Research.DynamicDataDisplay
{
    /// <summary>
    /// Keeps the visible area on the given ranges; a range left null does not restrict.
    /// </summary>
    public class ViewportAxisRangeRestriction : ViewportRestriction
    {
        /// <summary>The horizontal extent shown.</summary>
        public DisplayRange XRange { get; set; }

        /// <summary>The vertical extent shown.</summary>
        public DisplayRange YRange { get; set; }

        /// <summary>The vertical extent is at least this range.</summary>
        public DisplayRange MinYRange { get; set; }

        /// <summary>The vertical extent is at most this range.</summary>
        public DisplayRange MaxYRange { get; set; }

        public override DataRect Apply(DataRect previous, DataRect proposed, Viewport2D viewport)
        {
            if (proposed.IsEmpty)
                return proposed;
            double xMin = proposed.XMin, xMax = proposed.XMax;
            double yMin = proposed.YMin, yMax = proposed.YMax;
            if (XRange != null)
            {
                xMin = XRange.Low;
                xMax = XRange.High;
            }
            if (YRange != null)
            {
                yMin = YRange.Low;
                yMax = YRange.High;
            }
            if (MinYRange != null)
            {
                yMin = System.Math.Min(yMin, MinYRange.Low);
                yMax = System.Math.Max(yMax, MinYRange.High);
            }
            if (MaxYRange != null)
            {
                yMin = System.Math.Max(yMin, MaxYRange.Low);
                yMax = System.Math.Min(yMax, MaxYRange.High);
            }
            return DataRect.Create(xMin, yMin, xMax, yMax);
        }
    }
}
