/*
 * Static GDI+ helpers that place circles, squares and a dot by their center point rather than a
 * top-left corner; the private constructor stops instances.
 */
using System;
using System.Drawing;
using System.Diagnostics;

namespace CalneVia.Windows.Drawing
{
    class GDI
    {
        private GDI()
        { }

        /// <summary>
        /// The bounding box is offset by the radius on each axis and is 2·radius wide and tall, so
        /// centerPoint lands in its middle.
        /// </summary>
        public static void FillCircle(Graphics g, Color color, PointF centerPoint, float radius)
        {
            using (Brush b = new SolidBrush(color))
            {
                g.FillEllipse(b, centerPoint.X - radius, centerPoint.Y - radius, 2 * radius, 2 * radius);
            }
        }

        /// <summary>
        /// Any exception from DrawEllipse is swallowed after its stack trace goes to debug output.
        /// </summary>
        public static void DrawCircle(Graphics g, Pen pen, PointF centerPoint, float radius)
        {
            try
            {
                g.DrawEllipse(pen, centerPoint.X - radius, centerPoint.Y - radius, 2 * radius, 2 * radius);
            }
            catch(Exception ex)
            {
                Debug.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// width is the side length; half of it is taken off each coordinate to center the square.
        /// </summary>
        public static void DrawSquare(Graphics g, Pen pen, PointF centerPoint, float width)
        {
            g.DrawRectangle(pen, centerPoint.X - width / 2, centerPoint.Y - width / 2, width, width);
        }

        public static void FillSquare(Graphics g, Color color, PointF centerPoint, float width)
        {
            using (Brush b = new SolidBrush(color))
            {
                g.FillRectangle(b, centerPoint.X - width / 2, centerPoint.Y - width / 2, width, width);
            }
        }

        /// <summary>
        /// Marks one spot with a zero-length line in a 1-wide pen of the given color, disposing the
        /// pen afterwards.
        /// </summary>
        public static void DrawPoint(Graphics g, Color color, PointF point)
        {
            Pen p = new Pen(color);
            g.DrawLine(p, point, point);
            p.Dispose();
        }
    }
}
