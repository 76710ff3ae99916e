// Stand-in for DynamicDataDisplay's Plotter2DExtensions: adding a line of a data source, a
// marker at a single point and an element marker at a single point to a plotter.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;

namespace Microsoft.Research.DynamicDataDisplay
{
    public static class Plotter2DExtensions
    {
        /// <summary>
        /// Adds a line through the points of the source, with the marker at each point when one is
        /// given; returns the line.
        /// </summary>
        public static LineGraph AddLineGraph(this Plotter2D plotter, IPointDataSource pointSource, Pen linePen, PointMarker marker, Description description)
        {
            LineGraph line = new LineGraph { DataSource = pointSource, LinePen = linePen };
            if (description != null)
                line.Description = description;
            plotter.Children.Add(line);
            if (marker != null)
            {
                plotter.Children.Add(new MarkerPointsGraph(pointSource) { Marker = marker });
            }
            return line;
        }

        /// <summary>
        /// Adds the marker at one data point; returns its graph.
        /// </summary>
        public static MarkerPointsGraph AddMarkerGraph(this Plotter2D plotter, Point point, PointMarker marker)
        {
            MarkerPointsGraph graph = new MarkerPointsGraph(SinglePoint(point)) { Marker = marker };
            plotter.Children.Add(graph);
            return graph;
        }

        /// <summary>
        /// Adds the marker's element at one data point; returns the element's holder.
        /// </summary>
        public static ElementMarkerPointGraph AddElementMarkerGraph(this Plotter2D plotter, Point point, ElementPointMarker marker)
        {
            ElementMarkerPointGraph graph = new ElementMarkerPointGraph(point, marker.CreateElement());
            plotter.Children.Add(graph);
            return graph;
        }

        private static IPointDataSource SinglePoint(Point point)
        {
            EnumerableDataSource<Point> source = new EnumerableDataSource<Point>(new List<Point> { point });
            source.SetXMapping(p => p.X);
            source.SetYMapping(p => p.Y);
            return source;
        }
    }

    /// <summary>
    /// Keeps an element centred on a data point of the plot area as the view moves.
    /// </summary>
    public class ElementMarkerPointGraph : IPlotterElement
    {
        private readonly Canvas _canvas = new Canvas { IsHitTestVisible = true };
        private Plotter2D _plotter;

        public ElementMarkerPointGraph(Point point, FrameworkElement element)
        {
            Point = point;
            Element = element;
            _canvas.Children.Add(element);
        }

        public Point Point { get; private set; }

        public FrameworkElement Element { get; private set; }

        public Plotter Plotter
        {
            get { return _plotter; }
        }

        public void OnPlotterAttached(Plotter plotter)
        {
            _plotter = (Plotter2D)plotter;
            _plotter.CentralGrid.Children.Add(_canvas);
            _plotter.Viewport.PropertyChanged += Viewport_PropertyChanged;
            Place();
        }

        public void OnPlotterDetaching(Plotter plotter)
        {
            _plotter.Viewport.PropertyChanged -= Viewport_PropertyChanged;
            _plotter.CentralGrid.Children.Remove(_canvas);
            _plotter = null;
        }

        private void Viewport_PropertyChanged(object sender, EventArgs e)
        {
            Place();
        }

        private void Place()
        {
            if (_plotter == null)
                return;
            Point screen = _plotter.Viewport.Transform.DataToScreen(Point);
            Canvas.SetLeft(Element, screen.X - Element.Width / 2);
            Canvas.SetTop(Element, screen.Y - Element.Height / 2);
        }
    }
}
