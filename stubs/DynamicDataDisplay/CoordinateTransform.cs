// Stand-in for DynamicDataDisplay's CoordinateTransform: maps between data coordinates (the
// visible DataRect) and screen coordinates (the plot area), screen Y growing downwards.
using System.Windows;

namespace Microsoft.Research.DynamicDataDisplay
{
    /// <summary>
    /// The mapping between the visible data rectangle and the plot area on screen.
    /// </summary>
    public sealed class CoordinateTransform
    {
        public CoordinateTransform(DataRect viewportRect, Rect screenRect)
        {
            ViewportRect = viewportRect;
            ScreenRect = screenRect;
        }

        public DataRect ViewportRect { get; private set; }

        public Rect ScreenRect { get; private set; }

        public Point DataToScreen(Point dataPoint)
        {
            DataRect v = ViewportRect;
            Rect s = ScreenRect;
            double x = s.Left + (dataPoint.X - v.XMin) / v.Width * s.Width;
            double y = s.Bottom - (dataPoint.Y - v.YMin) / v.Height * s.Height;
            return new Point(x, y);
        }

        public Point ScreenToData(Point screenPoint)
        {
            DataRect v = ViewportRect;
            Rect s = ScreenRect;
            double x = v.XMin + (screenPoint.X - s.Left) / s.Width * v.Width;
            double y = v.YMin + (s.Bottom - screenPoint.Y) / s.Height * v.Height;
            return new Point(x, y);
        }
    }
}
