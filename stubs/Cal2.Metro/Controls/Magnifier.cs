// Stand-in for Cal2.Metro.Controls.Magnifier: a lens laid over the element before it in the same
// panel, showing that element enlarged around the mouse while the mouse is over the panel.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Cal2.Metro.Controls
{
    /// <summary>
    /// A round lens that enlarges the part of its neighbour under the mouse.
    /// </summary>
    public class Magnifier : FrameworkElement
    {
        private const double Radius = 80d;
        private const double Zoom = 2d;

        private Panel _host;
        private Point? _mouse;

        public Magnifier()
        {
            IsHitTestVisible = false;
            Loaded += (s, e) => Attach();
            Unloaded += (s, e) => Detach();
        }

        private UIElement Target
        {
            get
            {
                if (_host == null)
                    return null;
                int index = _host.Children.IndexOf(this);
                return index > 0 ? _host.Children[index - 1] : null;
            }
        }

        private void Attach()
        {
            Detach();
            _host = VisualTreeHelper.GetParent(this) as Panel;
            if (_host != null)
            {
                _host.MouseMove += Host_MouseMove;
                _host.MouseLeave += Host_MouseLeave;
            }
        }

        private void Detach()
        {
            if (_host != null)
            {
                _host.MouseMove -= Host_MouseMove;
                _host.MouseLeave -= Host_MouseLeave;
                _host = null;
            }
        }

        private void Host_MouseMove(object sender, MouseEventArgs e)
        {
            _mouse = e.GetPosition(this);
            InvalidateVisual();
        }

        private void Host_MouseLeave(object sender, MouseEventArgs e)
        {
            _mouse = null;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            UIElement target = Target;
            if (!_mouse.HasValue || target == null)
                return;
            Point centre = _mouse.Value;
            double half = Radius / Zoom;
            Point origin = TranslatePoint(new Point(centre.X - half, centre.Y - half), target);
            var brush = new VisualBrush(target)
            {
                ViewboxUnits = BrushMappingMode.Absolute,
                Viewbox = new Rect(origin.X, origin.Y, half * 2, half * 2),
                Stretch = Stretch.Fill
            };
            drawingContext.DrawEllipse(brush, new Pen(Brushes.Gray, 1d), centre, Radius, Radius);
        }
    }
}
