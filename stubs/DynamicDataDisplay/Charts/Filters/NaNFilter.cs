// Stand-in for DynamicDataDisplay's NaNFilter: drops points whose coordinate on the chosen axes is
// not a number, so the line joins their neighbours; or keeps them, so the line breaks there.
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Microsoft.Research.DynamicDataDisplay.Charts.Filters
{
    /// <summary>
    /// Handles points with NaN coordinates.
    /// </summary>
    public class NaNFilter : IPointsFilter
    {
        /// <summary>
        /// The coordinates checked for NaN.
        /// </summary>
        [System.Flags]
        public enum Axes
        {
            X = 1,
            Y = 2,
            XY = 3
        }

        private readonly bool _breakLine;
        private readonly Axes _axes;

        /// <param name="breakLine">True keeps NaN points so the line breaks at them; false drops them.</param>
        /// <param name="axes">The coordinates checked.</param>
        public NaNFilter(bool breakLine, Axes axes)
        {
            _breakLine = breakLine;
            _axes = axes;
        }

        /// <param name="breakLine">True keeps NaN points so the line breaks at them; false drops them.</param>
        /// <param name="axes">The coordinates checked, as Axes flags (1 X, 2 Y, 3 both).</param>
        public NaNFilter(bool breakLine, int axes)
            : this(breakLine, (Axes)axes)
        {
        }

        public List<Point> Filter(List<Point> points)
        {
            if (_breakLine)
                return points;
            return points.Where(p => !(((_axes & Axes.X) != 0 && double.IsNaN(p.X)) || ((_axes & Axes.Y) != 0 && double.IsNaN(p.Y)))).ToList();
        }
    }
}
