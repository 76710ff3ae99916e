// Stand-in for Microsoft.Expression.Shapes (Microsoft.Expression.Drawing): Arc, RegularPolygon and
// BlockArrow, shapes that fill the space they are given, drawn with Fill and Stroke.
using System;
using System.Windows;
using System.Windows.Media;

namespace Microsoft.Expression.Shapes
{
    /// <summary>
    /// The way a block arrow points.
    /// </summary>
    public enum ArrowOrientation
    {
        Left,
        Right,
        Up,
        Down
    }

    /// <summary>
    /// A shape that takes the whole size it is arranged to and draws its geometry in it.
    /// </summary>
    public abstract class PrimitiveShape : FrameworkElement
    {
        /// <summary>
        /// PrimitiveShape here derives from FrameworkElement and draws itself in OnRender, whereas
        /// Microsoft's derives from Shape. So Shape's other members, such as StrokeDashArray,
        /// StrokeLineJoin and RenderedGeometry, do not exist on these stub shapes.
        /// </summary>
        public static readonly DependencyProperty FillProperty =
            DependencyProperty.Register("Fill", typeof(Brush), typeof(PrimitiveShape),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register("Stroke", typeof(Brush), typeof(PrimitiveShape),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register("StrokeThickness", typeof(double), typeof(PrimitiveShape),
                new FrameworkPropertyMetadata(1d, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty StretchProperty =
            DependencyProperty.Register("Stretch", typeof(Stretch), typeof(PrimitiveShape),
                new FrameworkPropertyMetadata(Stretch.Fill, FrameworkPropertyMetadataOptions.AffectsRender));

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

        /// <summary>
        /// Kept for markup; the shape always fills its box, as its geometry is built from it.
        /// </summary>
        public Stretch Stretch
        {
            get { return (Stretch)GetValue(StretchProperty); }
            set { SetValue(StretchProperty, value); }
        }

        /// <summary>
        /// The geometry of the shape inside the given box.
        /// </summary>
        protected abstract Geometry CreateGeometry(Rect bounds);

        protected override Size MeasureOverride(Size availableSize)
        {
            return new Size(
                double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width,
                double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return finalSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            Pen pen = Stroke != null && StrokeThickness > 0 ? new Pen(Stroke, StrokeThickness) : null;
            double inset = pen != null ? StrokeThickness / 2 : 0;
            var bounds = new Rect(inset, inset, Math.Max(0, ActualWidth - 2 * inset), Math.Max(0, ActualHeight - 2 * inset));
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;
            drawingContext.DrawGeometry(Fill, pen, CreateGeometry(bounds));
        }

        protected static Point PointOnEllipse(Rect bounds, double angleDegrees, double shrink)
        {
            // 0 degrees is straight up, angles grow clockwise.
            double radians = angleDegrees * Math.PI / 180d;
            double rx = Math.Max(0, bounds.Width / 2 - shrink);
            double ry = Math.Max(0, bounds.Height / 2 - shrink);
            double cx = bounds.Left + bounds.Width / 2;
            double cy = bounds.Top + bounds.Height / 2;
            return new Point(cx + rx * Math.Sin(radians), cy - ry * Math.Cos(radians));
        }
    }

    /// <summary>
    /// A ring segment from StartAngle to EndAngle (degrees, 0 at the top, clockwise), ArcThickness
    /// wide, along the edge of its box.
    /// </summary>
    public class Arc : PrimitiveShape
    {
        public static readonly DependencyProperty StartAngleProperty =
            DependencyProperty.Register("StartAngle", typeof(double), typeof(Arc),
                new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty EndAngleProperty =
            DependencyProperty.Register("EndAngle", typeof(double), typeof(Arc),
                new FrameworkPropertyMetadata(90d, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// ArcThickness is always in pixels here, because this stub has no ArcThicknessUnit. In
        /// Microsoft's Arc, ArcThicknessUnit can make the thickness a fraction of the radius
        /// instead.
        /// </summary>
        public static readonly DependencyProperty ArcThicknessProperty =
            DependencyProperty.Register("ArcThickness", typeof(double), typeof(Arc),
                new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        public double ArcThickness
        {
            get { return (double)GetValue(ArcThicknessProperty); }
            set { SetValue(ArcThicknessProperty, value); }
        }

        protected override Geometry CreateGeometry(Rect bounds)
        {
            double start = Math.Min(StartAngle, EndAngle);
            double end = Math.Max(StartAngle, EndAngle);
            double sweep = end - start;
            if (sweep <= 0)
                return Geometry.Empty;
            if (sweep >= 360)
            {
                // A full ring: the outer ellipse less the inner one.
                var outer = new EllipseGeometry(bounds);
                var innerBounds = bounds;
                innerBounds.Inflate(-ArcThickness, -ArcThickness);
                if (ArcThickness <= 0 || innerBounds.Width <= 0 || innerBounds.Height <= 0)
                    return outer;
                return new CombinedGeometry(GeometryCombineMode.Exclude, outer, new EllipseGeometry(innerBounds));
            }
            bool large = sweep > 180;
            var outerSize = new Size(bounds.Width / 2, bounds.Height / 2);
            var innerSize = new Size(Math.Max(0, bounds.Width / 2 - ArcThickness), Math.Max(0, bounds.Height / 2 - ArcThickness));
            var geometry = new StreamGeometry();
            using (StreamGeometryContext context = geometry.Open())
            {
                context.BeginFigure(PointOnEllipse(bounds, start, 0), true, true);
                context.ArcTo(PointOnEllipse(bounds, end, 0), outerSize, 0, large, SweepDirection.Clockwise, true, false);
                context.LineTo(PointOnEllipse(bounds, end, ArcThickness), true, false);
                context.ArcTo(PointOnEllipse(bounds, start, ArcThickness), innerSize, 0, large, SweepDirection.Counterclockwise, true, false);
            }
            geometry.Freeze();
            return geometry;
        }
    }

    /// <summary>
    /// A regular polygon (or star, when InnerRadius is below 1) with PointCount corners, filling
    /// its box, the first corner at the top.
    /// </summary>
    public class RegularPolygon : PrimitiveShape
    {
        public static readonly DependencyProperty PointCountProperty =
            DependencyProperty.Register("PointCount", typeof(double), typeof(RegularPolygon),
                new FrameworkPropertyMetadata(6d, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty InnerRadiusProperty =
            DependencyProperty.Register("InnerRadius", typeof(double), typeof(RegularPolygon),
                new FrameworkPropertyMetadata(1d, FrameworkPropertyMetadataOptions.AffectsRender));

        public double PointCount
        {
            get { return (double)GetValue(PointCountProperty); }
            set { SetValue(PointCountProperty, value); }
        }

        /// <summary>
        /// The radius of the points between the corners, as a part of the outer radius (1: none).
        /// </summary>
        public double InnerRadius
        {
            get { return (double)GetValue(InnerRadiusProperty); }
            set { SetValue(InnerRadiusProperty, value); }
        }

        protected override Geometry CreateGeometry(Rect bounds)
        {
            int corners = Math.Max(3, (int)Math.Round(PointCount));
            bool star = InnerRadius < 1;
            double step = 360d / corners;
            var geometry = new StreamGeometry();
            using (StreamGeometryContext context = geometry.Open())
            {
                for (int i = 0; i < corners; i++)
                {
                    Point corner = PointOnEllipse(bounds, i * step, 0);
                    if (i == 0)
                        context.BeginFigure(corner, true, true);
                    else
                        context.LineTo(corner, true, false);
                    if (star)
                    {
                        var inner = new Rect(bounds.Left + bounds.Width * (1 - InnerRadius) / 2, bounds.Top + bounds.Height * (1 - InnerRadius) / 2,
                            bounds.Width * InnerRadius, bounds.Height * InnerRadius);
                        context.LineTo(PointOnEllipse(inner, i * step + step / 2, 0), true, false);
                    }
                }
            }
            geometry.Freeze();
            return geometry;
        }
    }

    /// <summary>
    /// A thick arrow filling its box, pointing the way Orientation says.
    /// </summary>
    public class BlockArrow : PrimitiveShape
    {
        /// <summary>
        /// This stub has no ArrowheadAngle or ArrowBodySize, so every arrow has the fixed unit
        /// outline below: the body is half the box across and the head starts halfway along.
        /// Microsoft's BlockArrow takes both measures from those properties.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(ArrowOrientation), typeof(BlockArrow),
                new FrameworkPropertyMetadata(ArrowOrientation.Right, FrameworkPropertyMetadataOptions.AffectsRender));

        public ArrowOrientation Orientation
        {
            get { return (ArrowOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        protected override Geometry CreateGeometry(Rect bounds)
        {
            // The arrow is drawn pointing right in a unit box, then turned and scaled to the box.
            var unit = new[]
            {
                new Point(0, 0.25), new Point(0.5, 0.25), new Point(0.5, 0), new Point(1, 0.5),
                new Point(0.5, 1), new Point(0.5, 0.75), new Point(0, 0.75)
            };
            var geometry = new StreamGeometry();
            using (StreamGeometryContext context = geometry.Open())
            {
                for (int i = 0; i < unit.Length; i++)
                {
                    Point p = Turn(unit[i]);
                    var target = new Point(bounds.Left + p.X * bounds.Width, bounds.Top + p.Y * bounds.Height);
                    if (i == 0)
                        context.BeginFigure(target, true, true);
                    else
                        context.LineTo(target, true, false);
                }
            }
            geometry.Freeze();
            return geometry;
        }

        private Point Turn(Point p)
        {
            switch (Orientation)
            {
                case ArrowOrientation.Left:
                    return new Point(1 - p.X, p.Y);
                case ArrowOrientation.Up:
                    return new Point(p.Y, 1 - p.X);
                case ArrowOrientation.Down:
                    return new Point(p.Y, p.X);
                default:
                    return p;
            }
        }
    }
}
