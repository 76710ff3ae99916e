/*
 * Wraps one data series as two D3 graphs: a LineGraph drawing the series and a MarkerPointsGraph
 * that shows only its newest point as a circle with text. Both graphs read from
 * ObservableDataSource instances that always receive the same X and Y mappings, and while the
 * last-point marker is visible a DataChanged handler copies the newest item into the marker's own
 * source. Attaching to a UcCal2Chart2DPlotter pulls its mappings and visibility flag and
 * subscribes to its property changes, and detaching removes those subscriptions. ExportData and
 * ImportData convert the line to and from a LineData record.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Filters;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using Cal2.DynamicDataDisplay.Interfaces;
using Cal2.DynamicDataDisplay.Cal2Chart2D.ElementData;

namespace Cal2.DynamicDataDisplay.Cal2Chart2D.Line
{
    /// <summary>
    /// 2D 线；线的数据源与线的最后一个点的数据源是分开定义的；
    /// </summary>
    public class Cal2Chart2DLine<TPoint> : IChartLine<IChartPoint>, IDataExportable, IChartPlotterElement
        where TPoint : IChartPoint, IDataExportable, new()
    {
        /// <summary>
        /// Last-point marker style: a circle of size 10 with a green border of thickness 1 and a
        /// light green fill.
        /// </summary>
        private readonly Pen _LastPointMarkerBorder = new Pen(Brushes.Green, 1);
        private readonly Brush _LastPointMarkerFill = Brushes.LightGreen;
        private const double _LastPointMarkerSize = 10;

        /// <summary>
        /// _DataSource holds the full series for the line; _LastPointDataSource holds at most one
        /// item, a copy of the series' last item, for the marker graph.
        /// </summary>
        private ObservableDataSource<TPoint> _DataSource;
        private ObservableDataSource<TPoint> _LastPointDataSource;

        /// <summary>
        /// Both markers are combined into one CompositePointMarker; the text marker is kept here so
        /// LastPointText changes can reach it.
        /// </summary>
        private CenteredTextMarker _LastPointTextMarker;
        private CirclePointMarker _LastPointCircleMarker;

        /// <summary>
        /// Creates an empty, unnamed line with the fallback black pen.
        /// </summary>
        public Cal2Chart2DLine()
            : this(null, null, null)
        { }

        /// <summary>
        /// A null name becomes empty, a null source starts an empty series, and a null pen or a pen
        /// without a brush falls back to black with thickness 1.
        /// </summary>
        public Cal2Chart2DLine(string name, IEnumerable<TPoint> dataSource, Pen linePen)
        {
            _Name = name ?? string.Empty;

            _DataSource = dataSource == null ? new ObservableDataSource<TPoint>() : new ObservableDataSource<TPoint>(dataSource);
            Pen pen = linePen != null && linePen.Brush != null ? linePen : new Pen(Brushes.Black, 1);

            _LineGraph = new LineGraph
            {
                DataSource = _DataSource,
                LinePen = pen,
                Description = new PenDescription(_Name)
            };
            //当 Y 值为非法数时跳过；
            _LineGraph.Filters.Add(new NaNFilter(false, NaNFilter.Axes.Y));

            // Stays empty until IsLastPointVisible is set to true and syncs it with the series.
            _LastPointDataSource = new ObservableDataSource<TPoint>();

            _LastPointCircleMarker = new CirclePointMarker
            {
                Size = _LastPointMarkerSize,
                Pen = _LastPointMarkerBorder,
                Fill = _LastPointMarkerFill
            };

            // Starts with the current LastPointText, which is empty at construction; the text
            // marker gets its Viewport only on attach.
            _LastPointTextMarker = new CenteredTextMarker
            {
                Text = _LastPointText
            };

            CompositePointMarker compositeMarker = new CompositePointMarker(new PointMarker[] { _LastPointCircleMarker, _LastPointTextMarker });

            _LastPointMarkerGraph = new MarkerPointsGraph(_LastPointDataSource);
            _LastPointMarkerGraph.Marker = compositeMarker;
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
        }

        private LineGraph _LineGraph;
        public LineGraph LineGraph
        {
            get { return _LineGraph; }
        }

        private MarkerPointsGraph _LastPointMarkerGraph;
        public MarkerPointsGraph LastPointMarkerGraph
        {
            get { return _LastPointMarkerGraph; }
        }

        /// <summary>
        /// Starts false, so no DataChanged handler is attached until this is first set to true.
        /// </summary>
        private bool _IsLastPointVisible;
        public bool IsLastPointVisible
        {
            get { return _IsLastPointVisible; }
            set
            {
                // The early return keeps the handler from being added twice when true is assigned
                // repeatedly.
                if (_IsLastPointVisible == value) return;
                _IsLastPointVisible = value;
                if (_IsLastPointVisible)
                {
                    _DataSource.DataChanged += DataSourceCollectionChanged;
                    // Syncs the marker at once, because the handler otherwise runs only on later
                    // data changes.
                    DataSourceCollectionChanged(this, EventArgs.Empty);

                    _LastPointMarkerGraph.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    // After unsubscribing, the marker source keeps its old item while hidden;
                    // setting true again resyncs it.
                    _DataSource.DataChanged -= DataSourceCollectionChanged;
                    _LastPointMarkerGraph.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        private string _LastPointText = string.Empty;
        public string LastPointText
        {
            get
            {
                // Repairs a null field so callers always get a string.
                if (_LastPointText == null) _LastPointText = string.Empty;
                return _LastPointText;
            }
            set
            {
                // Null is stored as empty, so assigning null while the text is already empty
                // changes nothing.
                if (value == null) value = string.Empty;
                if (_LastPointText != value)
                {
                    _LastPointText = value;
                    _LastPointTextMarker.Text = _LastPointText;
                    // A redraw is requested only while the marker is shown.
                    if (IsLastPointVisible) _LastPointMarkerGraph.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// 当映射关系发生改变时，更新线和最后一个点的数据源的 XMapping；
        /// </summary>
        private Func<TPoint, double> _XMapping;
        public Func<TPoint, double> XMapping
        {
            get { return _XMapping; }
            set
            {
                if (_XMapping != value)
                {
                    _XMapping = value;
                    // Both sources get the same mapping so the last-point marker sits on the
                    // line's final vertex.
                    _DataSource.SetXMapping(_XMapping);
                    _LastPointDataSource.SetXMapping(_XMapping);
                }
            }
        }

        /// <summary>
        /// 当映射关系发生改变时，更新线和最后一个点的数据源的 YMapping；
        /// </summary>
        private Func<TPoint, double> _YMapping;
        public Func<TPoint, double> YMapping
        {
            get { return _YMapping; }
            set
            {
                if (_YMapping != value)
                {
                    _YMapping = value;
                    // Same pairing as XMapping: the marker source always uses the line's Y
                    // mapping.
                    _DataSource.SetYMapping(_YMapping);
                    _LastPointDataSource.SetYMapping(_YMapping);
                }
            }
        }

        public ObservableDataSource<TPoint> DataSource
        {
            get { return _DataSource; }
        }

        /// <summary>
        /// 异步追加点；
        /// </summary>
        public void AppendPointAsync(System.Windows.Threading.Dispatcher dispatcher, TPoint point)
        {
            _DataSource.AppendAsync(dispatcher, point);
        }

        /// <summary>
        /// 批量追加点；
        /// </summary>
        public void AppendPoints(IEnumerable<TPoint> points)
        {
            _DataSource.AppendMany(points);
        }

        /// <summary>
        /// 刷新坐标系（即：重绘虚拟屏幕内将绘制的内容）；
        /// </summary>
        public void RefreshViewportVisible()
        {
            // Builds change args naming Viewport2D.VisibleProperty with null old and new values
            // and raises the refresh request; before attach the event holds only its empty
            // delegate, so this does nothing.
            var e = new DependencyPropertyChangedEventArgs(Viewport2D.VisibleProperty, null, null);
            RefreshViewport(e);
        }

        /// <summary>
        /// 当绘图器属性发生改变时，根据属性的不同类型别更新子元素属性值；
        /// </summary>
        private void UpdatePropertyValue(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Args without a property are ignored; of the plotter's properties only the two
            // mappings and IsLastPointVisible are handled.
            if (e.Property != null)
            {
                if (e.Property == UcCal2Chart2DPlotter.XMappingProperty)
                {
                    // The cast expects the plotter's mapping to be a Func<TPoint, double>; the
                    // viewport refresh that follows redraws the plot with the new mapping.
                    XMapping = (Func<TPoint, double>)e.NewValue;
                    RefreshViewportVisible();
                }
                else if (e.Property == UcCal2Chart2DPlotter.YMappingProperty)
                {
                    YMapping = (Func<TPoint, double>)e.NewValue;
                    RefreshViewportVisible();
                }
                else if (e.Property == UcCal2Chart2DPlotter.IsLastPointVisibleProperty)
                {
                    IsLastPointVisible = (bool)e.NewValue;
                }
            }
        }

        /// <summary>
        /// 线的数据集集合更改事件
        /// </summary>
        private void DataSourceCollectionChanged(object sender, EventArgs e)
        {
            // For an empty series the marker source is left empty; otherwise it holds exactly one
            // item after this runs.
            TPoint lastPoint = _DataSource.Collection.LastOrDefault();
            _LastPointDataSource.Collection.Clear();
            if (_DataSource.Collection.Any()) _LastPointDataSource.Collection.Add(lastPoint);
        }

        /// <summary>
        /// 请求刷新绘图器坐标系事件；
        /// </summary>
        private event DependencyPropertyChangedEventHandler RequireRefreshViewportProperty = delegate { };
        /// <summary>
        /// Calls whatever plotter handler OnChartPlotterAttached added to the event, besides the
        /// empty default delegate.
        /// </summary>
        private void RefreshViewport(DependencyPropertyChangedEventArgs e)
        {
            RequireRefreshViewportProperty(this, e);
        }

        /// <summary>
        /// Set on attach and cleared on detach.
        /// </summary>
        private UcCal2Chart2DPlotter _ChartPlotter;
        public IChartPlotter ChartPlotter
        {
            get { return _ChartPlotter; }
        }

        /// <summary>
        /// 当线元素被添加或插入至绘图器的线集合时；
        /// </summary>
        public void OnChartPlotterAttached(IChartPlotter chartPlotter)
        {
            // chartPlotter must be a UcCal2Chart2DPlotter: for any other type the as-cast gives
            // null and the next line throws.
            UcCal2Chart2DPlotter plotter = chartPlotter as UcCal2Chart2DPlotter;
            _ChartPlotter = plotter;
            plotter.PlotterChildrenPropertyChanged += UpdatePropertyValue;
            RequireRefreshViewportProperty += plotter.RefreshViewportProperty;

            // The text marker is given the plotter's viewport here, so it has none before attach.
            _LastPointTextMarker.Viewport = plotter.plotter.Viewport;

            var d3UseApproximateContentBoundsComparison = plotter.plotter.Viewport.UseApproximateContentBoundsComparison;
            // Copies the plotter viewport's approximate content-bounds setting onto the line graph
            // as an attached property.
            Viewport2D.SetUsesApproximateContentBoundsComparison(_LineGraph, d3UseApproximateContentBoundsComparison);

            // A plotter mapping of another point type becomes null through the as-cast; the
            // setters push to the sources only when the value differs.
            XMapping = plotter.XMapping as Func<TPoint, double>;
            YMapping = plotter.YMapping as Func<TPoint, double>;

            // Applied after the mappings, so turning the marker on copies the last point into a
            // source that already has the plotter's mappings.
            IsLastPointVisible = plotter.IsLastPointVisible;
        }

        public void OnChartPlotterDetaching(IChartPlotter chartPlotter)
        {
            UcCal2Chart2DPlotter plotter = chartPlotter as UcCal2Chart2DPlotter;
            // Removes both subscriptions added in OnChartPlotterAttached so the plotter no longer
            // drives this line.
            plotter.PlotterChildrenPropertyChanged -= UpdatePropertyValue;
            RequireRefreshViewportProperty -= plotter.RefreshViewportProperty;
            _ChartPlotter = null;
        }

        #region IDataExportable 成员

        public IChartElementData ExportData()
        {
            LineData lineData = new LineData();

            //Cal2Chart2DLine --> 
            lineData.Name = Name;

            //LineGraph --> 
            if (_DataSource.Collection != null)
            {
                List<IChartElementData> dataSourceData = new List<IChartElementData>();
                foreach (TPoint point in _DataSource.Collection)
                {
                    // Null points export as null entries, so the list keeps the series' count and
                    // order.
                    IChartElementData dataago = point != null ? point.ExportData() : null;
                    dataSourceData.Add(dataago);
                }
                lineData.DataSource_DataCollection = dataSourceData;
            }

            // The brush is stored as its string form and rebuilt with BrushConverter on import;
            // for a solid color brush that string is its color text.
            lineData.LinePen_Brush_String = _LineGraph.LinePen.Brush.ToString();
            lineData.LinePen_Thickness = _LineGraph.LinePen.Thickness;

            //LastPointMarkerGraph --> 
            lineData.IsLastPointVisible = IsLastPointVisible;
            // The getter turns null into empty, so the exported text is never null.
            lineData.LastPointText = LastPointText;

            return lineData;
        }

        public void ImportData(IChartElementData chartElementData)
        {
            // Input that is not a LineData is ignored without error.
            LineData lineData = chartElementData as LineData;
            if (lineData != null)
            {
                //Cal2Chart2DLine --> 
                _Name = lineData.Name ?? string.Empty;
                // The legend description is rebuilt so it shows the imported name.
                _LineGraph.Description = new PenDescription(_Name);

                //LineGraph --> 
                if (lineData.DataSource_DataCollection != null)
                {
                    // Each entry, null included, is loaded into a new TPoint made by its
                    // parameterless constructor; the points are appended after any points already
                    // in the series in one AppendMany call.
                    List<TPoint> points = new List<TPoint>();
                    foreach (IChartElementData data in lineData.DataSource_DataCollection)
                    {
                        TPoint point = Activator.CreateInstance<TPoint>();
                        point.ImportData(data);
                        points.Add(point);
                    }
                    _DataSource.AppendMany(points);
                }

                // A new pen built from the stored brush text and thickness replaces the line pen.
                Brush pen_Brush = (Brush)new BrushConverter().ConvertFromString(lineData.LinePen_Brush_String);
                double pen_Thickness = lineData.LinePen_Thickness;
                Pen pen = new Pen(pen_Brush, pen_Thickness);
                _LineGraph.LinePen = pen;

                //LastPointMarkerGraph --> 
                IsLastPointVisible = lineData.IsLastPointVisible;
                LastPointText = lineData.LastPointText;
            }
        }

        #endregion        
    }
}
