// Stand-in for DynamicDataDisplay's PositionalViewportUIContainer and PositionChangedEventArgs: a
// content control placed over the plot area, centred on a position in data coordinates.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    /// <summary>
    /// The new and the old position of a positioned element.
    /// </summary>
    public class PositionChangedEventArgs : EventArgs
    {
        public PositionChangedEventArgs(Point position, Point previousPosition)
        {
            Position = position;
            PreviousPosition = previousPosition;
        }

        public Point Position { get; private set; }

        public Point PreviousPosition { get; private set; }
    }

    /// <summary>
    /// Content shown centred on a data position of the plot area.
    /// </summary>
    public class PositionalViewportUIContainer : ContentControl, IPlotterElement
    {
        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position", typeof(Point), typeof(PositionalViewportUIContainer),
                new FrameworkPropertyMetadata(new Point(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPositionChanged, CoercePosition));

        private Plotter2D _plotter;

        public PositionalViewportUIContainer()
        {
            PositionCoerceCallbacks = new List<Func<PositionalViewportUIContainer, Point, Point>>();
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
            SizeChanged += (s, e) => UpdateLayoutPosition();
        }

        /// <summary>
        /// Raised when Position changes.
        /// </summary>
        public event EventHandler<PositionChangedEventArgs> PositionChanged;

        /// <summary>
        /// The position in data coordinates.
        /// </summary>
        public Point Position
        {
            get { return (Point)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        /// <summary>
        /// Functions that correct a new position, applied in order.
        /// </summary>
        public List<Func<PositionalViewportUIContainer, Point, Point>> PositionCoerceCallbacks { get; private set; }

        public Plotter Plotter
        {
            get { return _plotter; }
        }

        protected Viewport2D Viewport
        {
            get { return _plotter != null ? _plotter.Viewport : null; }
        }

        public virtual void OnPlotterAttached(Plotter plotter)
        {
            _plotter = (Plotter2D)plotter;
            _plotter.CentralGrid.Children.Add(this);
            _plotter.Viewport.PropertyChanged += Viewport_PropertyChanged;
            UpdateLayoutPosition();
        }

        public virtual void OnPlotterDetaching(Plotter plotter)
        {
            _plotter.Viewport.PropertyChanged -= Viewport_PropertyChanged;
            _plotter.CentralGrid.Children.Remove(this);
            _plotter = null;
        }

        private void Viewport_PropertyChanged(object sender, EventArgs e)
        {
            UpdateLayoutPosition();
        }

        private void UpdateLayoutPosition()
        {
            if (_plotter == null)
                return;
            Point screen = _plotter.Viewport.Transform.DataToScreen(Position);
            if (double.IsNaN(screen.X) || double.IsNaN(screen.Y) || double.IsInfinity(screen.X) || double.IsInfinity(screen.Y))
                return;
            Margin = new Thickness(screen.X - ActualWidth / 2, screen.Y - ActualHeight / 2, 0, 0);
        }

        private static object CoercePosition(DependencyObject d, object baseValue)
        {
            var container = (PositionalViewportUIContainer)d;
            Point position = (Point)baseValue;
            foreach (var callback in container.PositionCoerceCallbacks)
            {
                position = callback(container, position);
            }
            return position;
        }

        private static void OnPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var container = (PositionalViewportUIContainer)d;
            container.UpdateLayoutPosition();
            EventHandler<PositionChangedEventArgs> handler = container.PositionChanged;
            if (handler != null)
            {
                handler(container, new PositionChangedEventArgs((Point)e.NewValue, (Point)e.OldValue));
            }
        }
    }
}
