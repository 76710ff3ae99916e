// Stand-in for DynamicDataDisplay's MouseNavigation and AxisNavigation: the plotter elements that
// move the visible rectangle with the mouse (the wheel zooms around the cursor, a left-button drag
// pans; over an axis the wheel zooms along that axis only). Removing them from a plotter's
// children turns that navigation off.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Microsoft.Research.DynamicDataDisplay.Navigation
{
    /// <summary>
    /// Zooms the plot area with the mouse wheel and pans it by dragging.
    /// </summary>
    public class MouseNavigation : IPlotterElement
    {
        private Plotter2D _plotter;
        private Point? _dragStart;

        public Plotter Plotter
        {
            get { return _plotter; }
        }

        public void OnPlotterAttached(Plotter plotter)
        {
            _plotter = (Plotter2D)plotter;
            Grid area = _plotter.CentralGrid;
            area.MouseWheel += OnMouseWheel;
            area.MouseLeftButtonDown += OnMouseLeftButtonDown;
            area.MouseMove += OnMouseMove;
            area.MouseLeftButtonUp += OnMouseLeftButtonUp;
        }

        public void OnPlotterDetaching(Plotter plotter)
        {
            Grid area = _plotter.CentralGrid;
            area.MouseWheel -= OnMouseWheel;
            area.MouseLeftButtonDown -= OnMouseLeftButtonDown;
            area.MouseMove -= OnMouseMove;
            area.MouseLeftButtonUp -= OnMouseLeftButtonUp;
            _dragStart = null;
            _plotter = null;
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            Point center = _plotter.Viewport.Transform.ScreenToData(e.GetPosition(_plotter.CentralGrid));
            _plotter.Viewport.Visible = Zoom(_plotter.Viewport.Visible, center, ZoomFactor(e.Delta), true, true);
            e.Handled = true;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _dragStart = _plotter.Viewport.Transform.ScreenToData(e.GetPosition(_plotter.CentralGrid));
            _plotter.CentralGrid.CaptureMouse();
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (_dragStart == null)
                return;
            Point now = _plotter.Viewport.Transform.ScreenToData(e.GetPosition(_plotter.CentralGrid));
            DataRect visible = _plotter.Viewport.Visible;
            _plotter.Viewport.Visible = new DataRect(visible.XMin - (now.X - _dragStart.Value.X), visible.YMin - (now.Y - _dragStart.Value.Y),
                visible.Width, visible.Height);
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _dragStart = null;
            _plotter.CentralGrid.ReleaseMouseCapture();
        }

        /// <summary>
        /// One wheel notch away from the user zooms in by 1.2, towards the user out by 1.2.
        /// </summary>
        internal static double ZoomFactor(int delta)
        {
            return Math.Pow(1.2, -delta / 120.0);
        }

        /// <summary>
        /// The rectangle scaled by the factor around the point, along the chosen directions.
        /// </summary>
        internal static DataRect Zoom(DataRect rect, Point center, double factor, bool alongX, bool alongY)
        {
            double xMin = alongX ? center.X + (rect.XMin - center.X) * factor : rect.XMin;
            double yMin = alongY ? center.Y + (rect.YMin - center.Y) * factor : rect.YMin;
            double width = alongX ? rect.Width * factor : rect.Width;
            double height = alongY ? rect.Height * factor : rect.Height;
            return new DataRect(xMin, yMin, width, height);
        }
    }

    /// <summary>
    /// Zooms along one axis with the mouse wheel over that axis.
    /// </summary>
    public class AxisNavigation : IPlotterElement
    {
        private Plotter2D _plotter;

        public AxisNavigation(Orientation orientation)
        {
            Orientation = orientation;
        }

        public Orientation Orientation { get; private set; }

        public Plotter Plotter
        {
            get { return _plotter; }
        }

        private Panel AxisPanel
        {
            get { return Orientation == Orientation.Horizontal ? (Panel)_plotter.BottomPanel : _plotter.LeftPanel; }
        }

        public void OnPlotterAttached(Plotter plotter)
        {
            _plotter = (Plotter2D)plotter;
            AxisPanel.MouseWheel += OnMouseWheel;
        }

        public void OnPlotterDetaching(Plotter plotter)
        {
            AxisPanel.MouseWheel -= OnMouseWheel;
            _plotter = null;
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            bool horizontal = Orientation == Orientation.Horizontal;
            Point center = _plotter.Viewport.Transform.ScreenToData(e.GetPosition(_plotter.CentralGrid));
            _plotter.Viewport.Visible = MouseNavigation.Zoom(_plotter.Viewport.Visible, center, MouseNavigation.ZoomFactor(e.Delta), horizontal, !horizontal);
            e.Handled = true;
        }
    }
}
