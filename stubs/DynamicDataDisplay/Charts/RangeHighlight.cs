// Stand-in for DynamicDataDisplay's RangeHighlight, HorizontalRange and VerticalRange: a band
// across the plot area between two values, filled and outlined.
using System;
using System.Windows;
using System.Windows.Media;

namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    /// <summary>
    /// A band between Value1 and Value2 across the plot area.
    /// </summary>
    public abstract class RangeHighlight : ViewportElement2D
    {
        public static readonly DependencyProperty Value1Property =
            DependencyProperty.Register("Value1", typeof(double), typeof(RangeHighlight),
                new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty Value2Property =
            DependencyProperty.Register("Value2", typeof(double), typeof(RangeHighlight),
                new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty FillProperty =
            DependencyProperty.Register("Fill", typeof(Brush), typeof(RangeHighlight),
                new FrameworkPropertyMetadata(Brushes.LightBlue, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register("Stroke", typeof(Brush), typeof(RangeHighlight),
                new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register("StrokeThickness", typeof(double), typeof(RangeHighlight),
                new FrameworkPropertyMetadata(1d, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty StrokeDashArrayProperty =
            DependencyProperty.Register("StrokeDashArray", typeof(DoubleCollection), typeof(RangeHighlight),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty StrokeDashOffsetProperty =
            DependencyProperty.Register("StrokeDashOffset", typeof(double), typeof(RangeHighlight),
                new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>One bound, in data coordinates.</summary>
        public double Value1
        {
            get { return (double)GetValue(Value1Property); }
            set { SetValue(Value1Property, value); }
        }

        /// <summary>The other bound, in data coordinates.</summary>
        public double Value2
        {
            get { return (double)GetValue(Value2Property); }
            set { SetValue(Value2Property, value); }
        }

        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }

        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }

        public DoubleCollection StrokeDashArray
        {
            get { return (DoubleCollection)GetValue(StrokeDashArrayProperty); }
            set { SetValue(StrokeDashArrayProperty, value); }
        }

        public double StrokeDashOffset
        {
            get { return (double)GetValue(StrokeDashOffsetProperty); }
            set { SetValue(StrokeDashOffsetProperty, value); }
        }

        /// <summary>
        /// The band on screen.
        /// </summary>
        protected abstract Rect GetBand(CoordinateTransform transform);

        protected override void OnRenderCore(DrawingContext drawingContext, CoordinateTransform transform)
        {
            var pen = new Pen(Stroke, StrokeThickness);
            if (StrokeDashArray != null)
            {
                pen.DashStyle = new DashStyle(StrokeDashArray, StrokeDashOffset);
            }
            drawingContext.DrawRectangle(Fill, pen, GetBand(transform));
        }
    }

    /// <summary>
    /// A band between two Y values, across the whole width.
    /// </summary>
    public class HorizontalRange : RangeHighlight
    {
        protected override Rect GetBand(CoordinateTransform transform)
        {
            double y1 = transform.DataToScreen(new Point(0, Value1)).Y;
            double y2 = transform.DataToScreen(new Point(0, Value2)).Y;
            Rect screen = transform.ScreenRect;
            return new Rect(screen.Left, Math.Min(y1, y2), screen.Width, Math.Abs(y2 - y1));
        }
    }

    /// <summary>
    /// A band between two X values, across the whole height.
    /// </summary>
    public class VerticalRange : RangeHighlight
    {
        protected override Rect GetBand(CoordinateTransform transform)
        {
            double x1 = transform.DataToScreen(new Point(Value1, 0)).X;
            double x2 = transform.DataToScreen(new Point(Value2, 0)).X;
            Rect screen = transform.ScreenRect;
            return new Rect(Math.Min(x1, x2), screen.Top, Math.Abs(x2 - x1), screen.Height);
        }
    }
}
