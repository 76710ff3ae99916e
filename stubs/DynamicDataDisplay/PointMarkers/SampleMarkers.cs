// Stand-in for the chart's own point markers on DynamicDataDisplay: the text beside a data point
// (PointTextMarker), the small up or down triangle that marks the stroke direction of a point
// (SampleMarker) and the circle element that carries a point's tool tip (CircleSampleMarker).
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Microsoft.Research.DynamicDataDisplay.PointMarkers
{
    /// <summary>
    /// A text drawn beside its point: above it for an ascending point, under it otherwise.
    /// </summary>
    public class PointTextMarker : PointMarker
    {
        /// <summary>The text shown.</summary>
        public string Text { get; set; }

        /// <summary>The data point the text belongs to.</summary>
        public Point realPoint;

        /// <summary>Whether the point was reached going up (the text is then above it); null
        /// when the direction is not known (the text is above).</summary>
        public bool? IsAscPoint { get; set; }

        public double FontSize { get; set; } = 11;

        public Brush Foreground { get; set; } = Brushes.Black;

        public override void Render(DrawingContext dc, Point screenPoint)
        {
            if (string.IsNullOrEmpty(Text))
                return;
            FormattedText text = new FormattedText(Text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), FontSize, Foreground);
            double x = screenPoint.X - text.Width / 2;
            double y = IsAscPoint != false ? screenPoint.Y - text.Height - 8 : screenPoint.Y + 8;
            dc.DrawText(text, new Point(x, y));
        }
    }

    /// <summary>
    /// A small triangle at the point, pointing up for an ascending point and down for a
    /// descending one; nothing when the direction is not known.
    /// </summary>
    public class SampleMarker : ShapePointMarker
    {
        public SampleMarker(double size, bool? isAsc)
        {
            Size = size;
            IsAsc = isAsc;
            Fill = Brushes.Black;
            Pen = new Pen(Brushes.Black, 1);
        }

        public bool? IsAsc { get; set; }

        public override void Render(DrawingContext dc, Point screenPoint)
        {
            if (IsAsc == null)
                return;
            double half = Size / 2;
            double tipY = IsAsc == true ? screenPoint.Y - Size : screenPoint.Y + Size;
            double baseY = IsAsc == true ? screenPoint.Y - half / 2 : screenPoint.Y + half / 2;
            StreamGeometry triangle = new StreamGeometry();
            using (StreamGeometryContext ctx = triangle.Open())
            {
                ctx.BeginFigure(new Point(screenPoint.X, tipY), true, true);
                ctx.LineTo(new Point(screenPoint.X - half, baseY), true, false);
                ctx.LineTo(new Point(screenPoint.X + half, baseY), true, false);
            }
            triangle.Freeze();
            dc.DrawGeometry(Fill, Pen, triangle);
        }
    }

    /// <summary>
    /// A marker that is an element on the plot area (so it can take the mouse, e.g. for a tool
    /// tip).
    /// </summary>
    public abstract class ElementPointMarker
    {
        public abstract FrameworkElement CreateElement();
    }

    /// <summary>
    /// A circle element of the given size with a tool tip.
    /// </summary>
    public class CircleSampleMarker : ElementPointMarker
    {
        public CircleSampleMarker(double size)
        {
            Size = size;
        }

        public double Size { get; set; }

        /// <summary>The brush of the circle's outline when no pen is given.</summary>
        public Brush Brush { get; set; }

        public Brush Fill { get; set; }

        public Pen Pen { get; set; }

        public string ToolTipText { get; set; }

        public override FrameworkElement CreateElement()
        {
            Ellipse ellipse = new Ellipse
            {
                Width = Size,
                Height = Size,
                Fill = Fill,
                Stroke = Pen != null ? Pen.Brush : Brush,
                StrokeThickness = Pen != null ? Pen.Thickness : 1
            };
            if (!string.IsNullOrEmpty(ToolTipText))
                ToolTipService.SetToolTip(ellipse, ToolTipText);
            return ellipse;
        }
    }
}
