/*
 * Draws a dashed, semi-transparent red line across the palette's full X range, from user Y1 at the
 * left edge (MiniX) to Y2 at the right edge (MaxiX), with an optional label. It adds no limits and
 * ignores points.
 */
using System;
using System.Drawing;

namespace CalneVia.Windows.Drawing
{
    [Serializable]
    internal class CrossLineWE : Line
    {
        private float _Y1, _Y2;

        public float Y1
        {
            get { return _Y1; }
            set { _Y1 = value; }
        }

        public float Y2
        {
            get { return _Y2; }
            set { _Y2 = value; }
        }

        public CrossLineWE(string linename)
            : base(linename)
        {
            Name = linename;
            Pen.Color = Color.FromArgb(120, Color.Red);
            Pen.DashPattern = new float[] { 20, 10 };
        }

        /// <summary>
        /// Expects non-null g and palette; rounding Y to whole pixels keeps a level line (Y1 equal
        /// to Y2) on one pixel row. The label sits 2 px right of and 12 px above the left end.
        /// </summary>
        internal override void Draw(Graphics g, Palette palette)
        {
            PointF p1 = palette.UPoint2PPoint(new PointF((float)palette.MiniX, _Y1));
            PointF p2 = palette.UPoint2PPoint(new PointF((float)palette.MaxiX, _Y2));
            p1.Y = (float)Math.Round(p1.Y, 0);
            p2.Y = (float)Math.Round(p2.Y, 0);
            g.DrawLine(Pen, p1, p2);
            if (ShowName)
            {
                using (Brush b = new SolidBrush(Pen.Color))
                {
                    g.DrawString(Name, Font, b, p1.X + 2, p1.Y - 12);
                }
            }
        }

        /// <summary>
        /// Empty, so this line contributes nothing to the fitted extent.
        /// </summary>
        internal override void GetLimitingPoints(ref LineLimitingPoints limitPoint)
        { }

        public override void AddPoints(PointF[] points)
        {
        }

        public override void AddPoints(PointF point)
        { }
    }
}
