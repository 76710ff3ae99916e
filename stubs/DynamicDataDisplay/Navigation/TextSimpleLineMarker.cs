// Stand-in for DynamicDataDisplay's TextSimpleLineMarker: a horizontal or vertical line across the
// plot area through a data point, with a text at its start.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Microsoft.Research.DynamicDataDisplay.Navigation
{
    /// <summary>
    /// A marked line through a point, labelled with a text.
    /// </summary>
    public class TextSimpleLineMarker : ViewportElement2D
    {
        public static readonly DependencyProperty PointProperty =
            DependencyProperty.Register("Point", typeof(Point), typeof(TextSimpleLineMarker),
                new FrameworkPropertyMetadata(new Point(), FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty LineOrientationProperty =
            DependencyProperty.Register("LineOrientation", typeof(Orientation), typeof(TextSimpleLineMarker),
                new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty LinePenProperty =
            DependencyProperty.Register("LinePen", typeof(Pen), typeof(TextSimpleLineMarker),
                new FrameworkPropertyMetadata(new Pen(Brushes.Black, 1), FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TextSimpleLineMarker),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty TextLocationShiftProperty =
            DependencyProperty.Register("TextLocationShift", typeof(Vector), typeof(TextSimpleLineMarker),
                new FrameworkPropertyMetadata(new Vector(), FrameworkPropertyMetadataOptions.AffectsRender));

        public TextSimpleLineMarker()
        {
            IsHitTestVisible = false;
        }

        /// <summary>
        /// The data point the line goes through.
        /// </summary>
        public Point Point
        {
            get { return (Point)GetValue(PointProperty); }
            set { SetValue(PointProperty, value); }
        }

        /// <summary>
        /// Horizontal: the line runs along X at the point's Y; vertical: along Y at its X.
        /// </summary>
        public Orientation LineOrientation
        {
            get { return (Orientation)GetValue(LineOrientationProperty); }
            set { SetValue(LineOrientationProperty, value); }
        }

        public Pen LinePen
        {
            get { return (Pen)GetValue(LinePenProperty); }
            set { SetValue(LinePenProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Moves the text from its place at the start of the line, in screen units.
        /// </summary>
        public Vector TextLocationShift
        {
            get { return (Vector)GetValue(TextLocationShiftProperty); }
            set { SetValue(TextLocationShiftProperty, value); }
        }

        protected override void OnRenderCore(DrawingContext drawingContext, CoordinateTransform transform)
        {
            Point screen = transform.DataToScreen(Point);
            Rect area = transform.ScreenRect;
            Point start;
            Point end;
            if (LineOrientation == Orientation.Horizontal)
            {
                start = new Point(area.Left, screen.Y);
                end = new Point(area.Right, screen.Y);
            }
            else
            {
                start = new Point(screen.X, area.Bottom);
                end = new Point(screen.X, area.Top);
            }
            if (LinePen != null)
            {
                drawingContext.DrawLine(LinePen, start, end);
            }
            if (!string.IsNullOrEmpty(Text))
            {
                var text = new FormattedText(Text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    new Typeface("Segoe UI"), 11, LinePen != null && LinePen.Brush != null ? LinePen.Brush : Brushes.Black);
                Point origin = LineOrientation == Orientation.Horizontal
                    ? new Point(start.X + 4, start.Y - text.Height - 2)
                    : new Point(start.X + 2, end.Y + 4);
                drawingContext.DrawText(text, origin + TextLocationShift);
            }
        }
    }
}
