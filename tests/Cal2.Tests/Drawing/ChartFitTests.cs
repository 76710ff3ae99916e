/*
 * Checks Fit.FitSize, which sizes a Palette's axes to a set of named lines. The X range must cover
 * a later line whose smallest X is its first point. Fitting must also keep a whole-number X scale
 * at zero decimal places. Lines builds the dictionary and names each line L0, L1 and so on in the
 * order given.
 */
using System.Collections.Generic;
using System.Drawing;
using CalneVia.Windows.Drawing;
using Xunit;

namespace Cal2.Tests.Drawing
{
    /// <summary>
    /// The chart's fit to its lines (346's Fit.FitSize on a Palette).
    /// </summary>
    public class ChartFitTests
    {
        private static Dictionary<string, Line> Lines(params PointF[][] points)
        {
            var lines = new Dictionary<string, Line>();
            foreach (PointF[] p in points)
            {
                var line = new Line("L" + lines.Count);
                line.AddPoints(p);
                lines.Add(line.Name, line);
            }
            return lines;
        }

        [Fact]
        public void TheFitShowsALaterLineWhoseFirstPointIsItsSmallestX()
        {
            var palette = new Palette();

            // The first line spans X 10 to 20 and the second 0 to 15. The minimum X of 0 comes
            // only from the second line's first point.
            Fit.FitSize(palette, Lines(new[] { new PointF(10, 0), new PointF(20, 10) },
                                       new[] { new PointF(0, 5), new PointF(15, 5) }), FitType.Both);

            Assert.True(palette.MiniX <= 0, "MiniX " + palette.MiniX);
            Assert.True(palette.MaxiX >= 20, "MaxiX " + palette.MaxiX);
        }

        [Fact]
        public void AWholeNumberScaleKeepsNoDecimals()
        {
            var palette = new Palette { XDecimalPalces = 0 };

            // 1000 over the grid's 31 cells rounds up to a scale of 33.
            Fit.FitSize(palette, Lines(new[] { new PointF(0, 0), new PointF(1000, 1) }), FitType.Width);

            Assert.Equal(33, palette.XScaleValue);
            // The decimal places set before fitting stay 0 after it, since the fitted scale of 33
            // is whole.
            Assert.Equal(0, palette.XDecimalPalces);
        }
    }
}
