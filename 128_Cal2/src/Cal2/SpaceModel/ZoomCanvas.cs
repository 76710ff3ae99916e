/*
 * Shows one child element that the user can zoom in fixed steps and pan by dragging with the left
 * mouse button. The constructor builds a scale-then-translate group and attaches it to the Content
 * once the control has loaded. Enlarge, Narrow and ResetPosition change that scale and offset. The
 * three mouse handlers share a drag start point and add each move's change to the offset.
 */
namespace Cal2.SpaceModel
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Holds the model drawing, which can be zoomed in and out and moved by dragging with the
    /// left mouse button; ResetPosition brings back the original size and place.
    /// </summary>
    public class ZoomCanvas : ContentControl
    {
        private const double ZoomStep = 1.2;

        private readonly ScaleTransform _Scale = new ScaleTransform(1, 1);
        private readonly TranslateTransform _Translate = new TranslateTransform(0, 0);
        private Point? _DragStart;

        public ZoomCanvas()
        {
            ClipToBounds = true;
            // A transparent brush, unlike no brush, makes empty areas hit-testable, so a drag can
            // start anywhere inside the control.
            Background = Brushes.Transparent;
            RenderTransformOrigin = new Point(0.5, 0.5);
            // Scale is applied before translate, so the offset is in unscaled pixels: a 20-pixel
            // drag moves the child 20 pixels at any zoom.
            TransformGroup group = new TransformGroup();
            group.Children.Add(_Scale);
            group.Children.Add(_Translate);
            // Only the Content present at load time gets the transform; content set later, or
            // content that is not a UIElement, is never zoomed or moved.
            Loaded += (s, e) =>
            {
                UIElement child = Content as UIElement;
                if (child != null)
                {
                    child.RenderTransformOrigin = new Point(0.5, 0.5);
                    child.RenderTransform = group;
                }
            };
        }

        public void Enlarge()
        {
            _Scale.ScaleX *= ZoomStep;
            _Scale.ScaleY *= ZoomStep;
        }

        public void Narrow()
        {
            _Scale.ScaleX /= ZoomStep;
            _Scale.ScaleY /= ZoomStep;
        }

        public void ResetPosition()
        {
            _Scale.ScaleX = 1;
            _Scale.ScaleY = 1;
            _Translate.X = 0;
            _Translate.Y = 0;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            _DragStart = e.GetPosition(this);
            CaptureMouse();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_DragStart.HasValue && e.LeftButton == MouseButtonState.Pressed)
            {
                Point current = e.GetPosition(this);
                // Only the change since the last event is added before the start point moves on,
                // so going from (100,50) to (110,45) adds 10 to X and -5 to Y.
                _Translate.X += current.X - _DragStart.Value.X;
                _Translate.Y += current.Y - _DragStart.Value.Y;
                _DragStart = current;
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            _DragStart = null;
            ReleaseMouseCapture();
        }
    }
}
