// Stand-in for DynamicDataDisplay's viewport elements and point graphs: ViewportElement2D,
// PointsGraphBase, LineGraph and MarkerPointsGraph. Each lies over the plot area and draws its
// data through the plotter's viewport; a graph's data bounds are what the viewport fits to.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;

namespace Microsoft.Research.DynamicDataDisplay
{
    /// <summary>
    /// Changes the list of points a graph draws.
    /// </summary>
    public interface IPointsFilter
    {
        List<Point> Filter(List<Point> points);
    }

    /// <summary>
    /// An element drawn over the plot area in data coordinates.
    /// </summary>
    public abstract class ViewportElement2D : FrameworkElement, IPlotterElement
    {
        private Plotter2D _plotter;

        public Plotter Plotter
        {
            get { return _plotter; }
        }

        /// <summary>
        /// The viewport of the plotter this element is in, or null.
        /// </summary>
        public Viewport2D Viewport
        {
            get { return _plotter != null ? _plotter.Viewport : null; }
        }

        /// <summary>
        /// The data bounds of this element, which the viewport fits to; empty when it has none.
        /// </summary>
        public virtual DataRect ContentBounds
        {
            get { return DataRect.Empty; }
        }

        public virtual void OnPlotterAttached(Plotter plotter)
        {
            _plotter = (Plotter2D)plotter;
            _plotter.CentralGrid.Children.Add(this);
            _plotter.Viewport.PropertyChanged += Viewport_PropertyChanged;
        }

        public virtual void OnPlotterDetaching(Plotter plotter)
        {
            _plotter.Viewport.PropertyChanged -= Viewport_PropertyChanged;
            _plotter.CentralGrid.Children.Remove(this);
            _plotter = null;
        }

        /// <summary>
        /// Tells the viewport that the data bounds changed, and draws again.
        /// </summary>
        protected void OnContentChanged()
        {
            if (_plotter != null)
            {
                _plotter.Viewport.OnContentChanged(this);
            }
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (_plotter == null)
                return;
            CoordinateTransform transform = _plotter.Viewport.Transform;
            if (transform.ScreenRect.Width <= 0 || transform.ScreenRect.Height <= 0)
                return;
            OnRenderCore(drawingContext, transform);
        }

        protected abstract void OnRenderCore(DrawingContext drawingContext, CoordinateTransform transform);

        private void Viewport_PropertyChanged(object sender, EventArgs e)
        {
            InvalidateVisual();
        }
    }

    /// <summary>
    /// A graph of the points of a data source.
    /// </summary>
    public abstract class PointsGraphBase : ViewportElement2D
    {
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register("DataSource", typeof(IPointDataSource), typeof(PointsGraphBase),
                new FrameworkPropertyMetadata(null, OnDataSourceChanged));

        protected PointsGraphBase()
        {
            Filters = new Collection<IPointsFilter>();
        }

        public IPointDataSource DataSource
        {
            get { return (IPointDataSource)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        /// <summary>
        /// Filters applied, in order, to the points before they are drawn.
        /// </summary>
        public Collection<IPointsFilter> Filters { get; private set; }

        /// <summary>
        /// Whether the filters are applied; when false every point is drawn.
        /// </summary>
        public bool FilteringEnabled { get; set; } = true;

        public override DataRect ContentBounds
        {
            get
            {
                double xMin = double.PositiveInfinity, yMin = double.PositiveInfinity;
                double xMax = double.NegativeInfinity, yMax = double.NegativeInfinity;
                foreach (Point p in GetPoints())
                {
                    if (!IsFinite(p))
                        continue;
                    xMin = Math.Min(xMin, p.X);
                    yMin = Math.Min(yMin, p.Y);
                    xMax = Math.Max(xMax, p.X);
                    yMax = Math.Max(yMax, p.Y);
                }
                return xMin > xMax ? DataRect.Empty : DataRect.Create(xMin, yMin, xMax, yMax);
            }
        }

        /// <summary>
        /// The data points after the filters.
        /// </summary>
        protected List<Point> GetPoints()
        {
            var points = new List<Point>();
            IPointDataSource source = DataSource;
            if (source == null)
                return points;
            using (IPointEnumerator enumerator = source.GetEnumerator(this))
            {
                Point p = new Point();
                while (enumerator.MoveNext())
                {
                    enumerator.GetCurrent(ref p);
                    points.Add(p);
                }
            }
            foreach (var filter in FilteringEnabled ? Filters : new Collection<IPointsFilter>())
            {
                points = filter.Filter(points);
            }
            return points;
        }

        protected static bool IsFinite(Point p)
        {
            return !double.IsNaN(p.X) && !double.IsNaN(p.Y) && !double.IsInfinity(p.X) && !double.IsInfinity(p.Y);
        }

        private static void OnDataSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var graph = (PointsGraphBase)d;
            var oldSource = e.OldValue as IPointDataSource;
            if (oldSource != null)
                oldSource.DataChanged -= graph.DataSource_DataChanged;
            var newSource = e.NewValue as IPointDataSource;
            if (newSource != null)
                newSource.DataChanged += graph.DataSource_DataChanged;
            graph.OnContentChanged();
        }

        private void DataSource_DataChanged(object sender, EventArgs e)
        {
            if (Dispatcher.CheckAccess())
                OnContentChanged();
            else
                Dispatcher.BeginInvoke(new Action(OnContentChanged));
        }
    }

    /// <summary>
    /// A polyline through the points of its data source; a point that is not a finite number
    /// breaks the line.
    /// </summary>
    public class LineGraph : PointsGraphBase
    {
        public static readonly DependencyProperty LinePenProperty =
            DependencyProperty.Register("LinePen", typeof(Pen), typeof(LineGraph),
                new FrameworkPropertyMetadata(new Pen(Brushes.Blue, 1), FrameworkPropertyMetadataOptions.AffectsRender, OnLegendPropertyChanged));

        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(Description), typeof(LineGraph),
                new PropertyMetadata(null, OnDescriptionChanged));

        public Pen LinePen
        {
            get { return (Pen)GetValue(LinePenProperty); }
            set { SetValue(LinePenProperty, value); }
        }

        /// <summary>
        /// The graph's legend description.
        /// </summary>
        public Description Description
        {
            get { return (Description)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        protected override void OnRenderCore(DrawingContext drawingContext, CoordinateTransform transform)
        {
            Pen pen = LinePen;
            if (pen == null)
                return;
            var geometry = new StreamGeometry();
            using (StreamGeometryContext context = geometry.Open())
            {
                bool inFigure = false;
                foreach (Point p in GetPoints())
                {
                    if (!IsFinite(p))
                    {
                        inFigure = false;
                        continue;
                    }
                    Point screen = transform.DataToScreen(p);
                    if (inFigure)
                    {
                        context.LineTo(screen, true, true);
                    }
                    else
                    {
                        context.BeginFigure(screen, false, false);
                        inFigure = true;
                    }
                }
            }
            geometry.Freeze();
            drawingContext.DrawGeometry(null, pen, geometry);
        }

        private static void OnDescriptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var description = e.NewValue as Description;
            if (description != null)
            {
                description.Attach((UIElement)d);
            }
            Legend.RefreshLegendOf(d);
        }

        private static void OnLegendPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Legend.RefreshLegendOf(d);
        }
    }

    /// <summary>
    /// Draws its marker at each point of its data source, with the source's mapped property values
    /// set on the marker for that point.
    /// </summary>
    public class MarkerPointsGraph : PointsGraphBase
    {
        public static readonly DependencyProperty MarkerProperty =
            DependencyProperty.Register("Marker", typeof(PointMarker), typeof(MarkerPointsGraph),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnMarkerChanged));

        private bool _rendering;

        public MarkerPointsGraph()
        {
        }

        public MarkerPointsGraph(IPointDataSource dataSource)
        {
            DataSource = dataSource;
        }

        public PointMarker Marker
        {
            get { return (PointMarker)GetValue(MarkerProperty); }
            set { SetValue(MarkerProperty, value); }
        }

        protected override void OnRenderCore(DrawingContext drawingContext, CoordinateTransform transform)
        {
            PointMarker marker = Marker;
            IPointDataSource source = DataSource;
            if (marker == null || source == null)
                return;
            // Setting the mapped values on the marker must not count as a change of the marker.
            _rendering = true;
            try
            {
                using (IPointEnumerator enumerator = source.GetEnumerator(this))
                {
                    Point p = new Point();
                    while (enumerator.MoveNext())
                    {
                        enumerator.GetCurrent(ref p);
                        if (!IsFinite(p))
                            continue;
                        marker.ApplyMappings(enumerator);
                        marker.Render(drawingContext, transform.DataToScreen(p));
                    }
                }
            }
            finally
            {
                _rendering = false;
            }
        }

        private static void OnMarkerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var graph = (MarkerPointsGraph)d;
            var oldMarker = e.OldValue as PointMarker;
            if (oldMarker != null)
                oldMarker.Changed -= graph.Marker_Changed;
            var newMarker = e.NewValue as PointMarker;
            if (newMarker != null)
                newMarker.Changed += graph.Marker_Changed;
        }

        private void Marker_Changed(object sender, EventArgs e)
        {
            if (!_rendering)
                InvalidateVisual();
        }
    }
}
