// Stand-in for DynamicDataDisplay's CursorCoordinateGraph: while the mouse is over the plot area,
// dashed lines cross at the cursor and its data coordinates are written beside it.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Microsoft.Research.DynamicDataDisplay.Charts.Navigation
{
    /// <summary>
    /// Shows the cursor's data coordinates over the plot area.
    /// </summary>
    public class CursorCoordinateGraph : FrameworkElement, IPlotterElement
    {
        private Plotter2D _plotter;
        private Point? _mouse;

        public CursorCoordinateGraph()
        {
            IsHitTestVisible = false;
        }

        /// <summary>
        /// Writes an X value; by default with two decimals.
        /// </summary>
        public Func<double, string> XTextMapping { get; set; }

        /// <summary>
        /// Writes a Y value; by default with two decimals.
        /// </summary>
        public Func<double, string> YTextMapping { get; set; }

        public Plotter Plotter
        {
            get { return _plotter; }
        }

        public void OnPlotterAttached(Plotter plotter)
        {
            _plotter = (Plotter2D)plotter;
            _plotter.CentralGrid.Children.Add(this);
            _plotter.CentralGrid.MouseMove += CentralGrid_MouseMove;
            _plotter.CentralGrid.MouseLeave += CentralGrid_MouseLeave;
        }

        public void OnPlotterDetaching(Plotter plotter)
        {
            _plotter.CentralGrid.MouseMove -= CentralGrid_MouseMove;
            _plotter.CentralGrid.MouseLeave -= CentralGrid_MouseLeave;
            _plotter.CentralGrid.Children.Remove(this);
            _plotter = null;
        }

        private void CentralGrid_MouseMove(object sender, MouseEventArgs e)
        {
            _mouse = e.GetPosition(_plotter.CentralGrid);
            InvalidateVisual();
        }

        private void CentralGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            _mouse = null;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (_plotter == null || !_mouse.HasValue)
                return;
            Point screen = _mouse.Value;
            CoordinateTransform transform = _plotter.Viewport.Transform;
            Point data = transform.ScreenToData(screen);
            var pen = new Pen(Brushes.Gray, 1) { DashStyle = DashStyles.Dash };
            drawingContext.DrawLine(pen, new Point(screen.X, 0), new Point(screen.X, ActualHeight));
            drawingContext.DrawLine(pen, new Point(0, screen.Y), new Point(ActualWidth, screen.Y));

            string x = XTextMapping != null ? XTextMapping(data.X) : data.X.ToString("F2", CultureInfo.CurrentCulture);
            string y = YTextMapping != null ? YTextMapping(data.Y) : data.Y.ToString("F2", CultureInfo.CurrentCulture);
            var text = new FormattedText(x + "; " + y, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 11, Brushes.Black);
            double left = screen.X + 8 + text.Width > ActualWidth ? screen.X - 8 - text.Width : screen.X + 8;
            double top = screen.Y - 8 - text.Height < 0 ? screen.Y + 8 : screen.Y - 8 - text.Height;
            drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(0xCC, 0xFF, 0xFF, 0xFF)), null,
                new Rect(left - 2, top - 1, text.Width + 4, text.Height + 2));
            drawingContext.DrawText(text, new Point(left, top));
        }
    }
}
