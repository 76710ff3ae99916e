/*
 * Draws a dashed, semi-transparent red line over the palette's full vertical range, from user X1
 * at the top to X2 at the bottom, with an optional name label. It reports no limits and ignores
 * added points, so it never affects fitting and holds no point data.
 */
using System;
using System.Drawing;

namespace CalneVia.Windows.Drawing
{
    [Serializable]
    internal class CrossLineNS : Line
    {
        private float _X1, _X2;

        public float X1
        {
            get { return _X1; }
            set { _X1 = value; }
        }

        public float X2
        {
            get { return _X2; }
            set { _X2 = value; }
        }


        public CrossLineNS(string linename)
            : base(linename)
        {
            Name = linename;
            // Alpha 120 of 255 keeps the line see-through; the dash pattern alternates 20 units
            // drawn and 10 skipped, scaled by pen width.
            Pen.Color = Color.FromArgb(120, Color.Red);
            Pen.DashPattern = new float[] { 20, 10 };
        }

        internal override void Draw(Graphics g, Palette palette)
        {
            if (g == null || palette == null) { return; }

            // The top end sits at MaxiY and the bottom end at MiniY, both converted from user
            // units to pixels.
            PointF p1 = palette.UPoint2PPoint(new PointF(_X1, (float)palette.MaxiY));
            PointF p2 = palette.UPoint2PPoint(new PointF(_X2, (float)palette.MiniY));

            // Rounding X to whole pixels keeps a vertical line (X1 equal to X2) on a single pixel
            // column.
            p1.X = (float)Math.Round(p1.X, 0);
            p2.X = (float)Math.Round(p2.X, 0);
            g.DrawLine(Pen, p1, p2);
            if (ShowName)
            {
                using (Brush b = new SolidBrush(Pen.Color))
                {
                    g.DrawString(Name, Font, b, p1.X, p1.Y + 5);
                }
            }
        }

        /// <summary>
        /// Left empty, so the limiting points stay as the other lines set them.
        /// </summary>
        internal override void GetLimitingPoints(ref LineLimitingPoints limitPoint)
        {

        }

        public override void AddPoints(PointF[] points)
        { }

        public override void AddPoints(PointF point)
        {
        }
    }
}
