using System;
using System.Collections.Generic;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Filters;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Selbera.DynamicDataDisplay.Controls.Charts;
using Selbera.DynamicDataDisplay.Controls.Interfaces;
using Selbera.DynamicDataDisplay.Controls.Points;
using Selbera.DynamicDataDisplay.Controls.ElementData;

namespace Selbera.DynamicDataDisplay.Controls.Lines
{
    /// <summary>
    /// Represents one chart line, which is a wrap of LineGraph, and implements interface IPointsSeries, INameable
    /// </summary>
    public class TimeAxisLineChartLine<TPoint> :
            IChartPointSeries<TPoint>,
            INameable,
            IChartPlotterElement,
            IDataExportable
        where TPoint : IChartPoint, IDataExportable, new()
    {
        private ObservableDataSource<TPoint> _DataSource;
        private string _Name;
        private LineGraph _LineGraph;
        private Pen _LinePen;

        /// <summary>Customize mapping from TPoint to x-argument</summary>
        private Func<TPoint, double> _XMapping;

        /// <summary>Customize mapping from TPoint to y-argument</summary>
        private Func<TPoint, double> _YMapping;

        private TimeAxisLineChart _ChartPlotter;
        private event DependencyPropertyChangedEventHandler RequireRefreshViewportProperty;

        /// <summary>
        /// Create a new instance for TimeAxisLineChartLine, with default datasource, default pen, default apperance, default mapping
        /// default Name equals String.Empty
        /// </summary>
        public TimeAxisLineChartLine() :
            this(null, new ObservableDataSource<TPoint>(), null)
        {
        }

        /// <summary>
        /// Create a new instance for TimeAxisLineChartLine, with a given datasource instance, a given pen instance
        /// </summary>
        /// <param name="name">Name of current Line, and will display at legend in chart</param>
        /// <param name="dataSource">A ObservableDataSource</param>
        /// <param name="linePen">Pen with which polyline will draw</param>
        public TimeAxisLineChartLine(string name, ObservableDataSource<TPoint> dataSource, Pen linePen)
            : this(name, dataSource?.Collection, linePen)
        {
        }

        /// <summary>
        /// Create a new instance for TimeAxisLineChartLine, with a given datasource instance, a given pen instance
        /// </summary>
        /// <param name="name">Name of current Line, and will display at legend in chart</param>
        /// <param name="dataSource">A IEnumerable</param>
        /// <param name="linePen">Pen with which polyline will draw</param>
        public TimeAxisLineChartLine(string name, IEnumerable<TPoint> dataSource, Pen linePen)
        {
            // A null name becomes an empty string, so the legend text is never null.
            this._Name = name ?? string.Empty;


            // The given points are copied into a new data source, so later changes to the passed
            // collection do not reach this line.
            this._DataSource = dataSource == null
                ? new ObservableDataSource<TPoint>()
                : new ObservableDataSource<TPoint>(dataSource);

            // A pen without a brush is replaced as well, because ExportData reads LinePen.Brush.
            this.LinePen = (linePen != null && linePen.Brush != null)
                ? linePen
                : new Pen(Brushes.Black, 1);

            IniChartLine();
        }

        /// <summary>
        /// Create a new instance for TimeAxisLineChartLine, with a given datasource instance, a given pen instance
        /// </summary>
        /// <param name="name">Name of current Line, and will display at legend in chart</param>
        /// <param name="dataSource">A ObservableDataSource I</param>
        /// <param name="linePen">Pen with which polyline will draw</param>
        public TimeAxisLineChartLine(string name,
            ObservableDataSource<TimeAxisLineChartPoint> dataSource,
            Pen linePen,
            bool useExistDataSourceInstance = false)
        {
            this._Name = name ?? string.Empty;

            // With useExistDataSourceInstance, the cast from a point source to TPoint gives null
            // unless TPoint is TimeAxisLineChartPoint, and later calls on the data source then
            // throw.
            this._DataSource = useExistDataSourceInstance
                ? dataSource as ObservableDataSource<TPoint>
                : dataSource?.Collection is IEnumerable<TPoint>
                    ? new ObservableDataSource<TPoint>(dataSource.Collection as IEnumerable<TPoint>)
                    : new ObservableDataSource<TPoint>();

            this.LinePen = (linePen != null && linePen.Brush != null)
                ? linePen
                : new Pen(Brushes.Black, 1);

            this.IniChartLine();
        }

        /// <summary>Initialize chart line</summary>
        protected virtual void IniChartLine()
        {
            // LinePen is assigned before this point, so its setter only stores the pen; the graph
            // receives the pen here.
            this._LineGraph = new LineGraph
            {
                DataSource = this._DataSource,
                LinePen = this._LinePen,
                Description = new PenDescription(this._Name)
            };

            // NaNFilter is added so that NaN values in the data are filtered before they are
            // drawn.
            this._LineGraph.Filters.Add(new NaNFilter(false, 3));

            // Must run after _LineGraph exists, because the legend description is stored on the
            // graph.
            this.LegendDescription = this._Name;
        }

        /// <summary>
        /// Access to DataSource Instance
        /// </summary>
        public ObservableDataSource<TPoint> DataSource => this._DataSource;

        /// <summary>
        /// Name of this line
        /// </summary>
        public string Name => this._Name;

        /// <summary>
        /// Name of current Chart Line, which is only an identifier
        /// </summary>
        public string ChartName { get; set; }

        /// <summary>
        /// Access to LineGraph instance of this line
        /// </summary>
        public LineGraph LineGraph => this._LineGraph;

        /// <summary>
        /// Customize mapping from TPoint to x-argument
        /// </summary>
        public Func<TPoint, double> XMapping
        {
            get => this._XMapping;
            set
            {
                if (this._XMapping != value)
                {
                    this._XMapping = value;
                }
            }
        }

        /// <summary>
        /// Customize mapping from TPoint to y-argument
        /// </summary>
        public Func<TPoint, double> YMapping
        {
            get => this._YMapping;
            set
            {
                if (this._YMapping != value)
                {
                    this._YMapping = value;
                }
            }
        }

        /// <summary>Customize the color of this line</summary>
        public Pen LinePen
        {
            get => this._LinePen;
            set
            {
                if (this._LinePen != value)
                {
                    this._LinePen = value;
                    if (this._LineGraph != null)
                    {
                        this._LineGraph.LinePen = _LinePen;
                    }
                }
            }
        }

        public string LegendDescription
        {
            // Reads the legend description kept on the LineGraph, so it follows changes made
            // directly to the graph.
            get => NewLegend.GetDescription(this._LineGraph) as string;
            set => NewLegend.SetDescription(this._LineGraph, value);
        }

        /// <summary>
        /// The append goes through the given dispatcher, so it can be called from a non-UI thread.
        /// </summary>
        public void AppendPointAsync(Dispatcher dispatcher, TPoint point)
        {
            this._DataSource.AppendAsync(dispatcher, point);
        }

        public void AppendPoints(IEnumerable<TPoint> points)
        {
            this._DataSource.AppendMany(points);
        }

        public void RefreshViewportVisible()
        {
            DependencyPropertyChangedEventArgs e = new DependencyPropertyChangedEventArgs(Viewport2D.VisibleProperty, null, null);
            this.RefreshViewport(e);
        }

        /// <summary>
        /// The sender is not used; the new mapping comes from the event args, and the cast throws
        /// if the value is not a Func of TPoint.
        /// </summary>
        protected virtual void UpdatePropertyValue(object sender, DependencyPropertyChangedEventArgs e)
        {
            var chartPlotter = sender as TimeAxisLineChart;
            if (e.Property != null)
            {
                if (e.Property == TimeAxisLineChart.XMappingProperty)
                {
                    this.XMapping = (Func<TPoint, double>)e.NewValue;
                    this.UpdateXMapping(this.XMapping);
                    // The viewport refresh follows the mapping change, so the visible area takes
                    // the new coordinates.
                    this.RefreshViewportVisible();
                }
                else if (e.Property == TimeAxisLineChart.YMappingProperty)
                {
                    this.YMapping = (Func<TPoint, double>)e.NewValue;
                    this.UpdateYMapping(this.YMapping);
                    this.RefreshViewportVisible();
                }
            }
        }

        protected virtual void UpdateXMapping(Func<TPoint, double> xMapping)
        {
            this._DataSource.SetXMapping(xMapping);
        }

        protected virtual void UpdateYMapping(Func<TPoint, double> yMapping)
        {
            this._DataSource.SetYMapping(yMapping);
        }

        private void RefreshViewport(DependencyPropertyChangedEventArgs e)
        {
            if (this.RequireRefreshViewportProperty != null)
                RequireRefreshViewportProperty(this, e);
        }

        #region Implements IChartPlotterElement

        /// <summary>
        /// Access to hosting chart plotter
        /// </summary>
        public IChartPlotter ChartPlotter => this._ChartPlotter;

        /// <summary>
        /// Called when element is attached to chart component.
        /// Should do initialization for hostedPlotter if it exists.
        /// </summary>
        public virtual void OnChartPlotterAttached(IChartPlotter chartPlotter)
        {
            // Only TimeAxisLineChart is supported; any other plotter leaves the cast null and the
            // next line throws.
            var timeAxisLineChart = chartPlotter as TimeAxisLineChart;
            this.UnsubscribeChartPlotter();
            this._ChartPlotter = timeAxisLineChart;

            // The handlers added here are removed in OnChartPlotterDetaching.
            this._ChartPlotter.PlotterChildrenPropertyChanged += this.UpdatePropertyValue;
            this.RequireRefreshViewportProperty += timeAxisLineChart.RefreshViewportProperty;

            bool useApproximateContentBoundsComparison = timeAxisLineChart.plotter.Viewport.UseApproximateContentBoundsComparison;
            Viewport2D.SetUsesApproximateContentBoundsComparison(this._LineGraph, useApproximateContentBoundsComparison);

            {
                // The mappings are taken from the chart on attach; a mapping for another point
                // type casts to null.
                this.XMapping = timeAxisLineChart.XMapping as Func<TPoint, double>;
                this.UpdateXMapping(this.XMapping);
                this.YMapping = timeAxisLineChart.YMapping as Func<TPoint, double>;
                this.UpdateYMapping(this.YMapping);
            }
        }

        public virtual void OnChartPlotterDetaching(IChartPlotter chartPlotter)
        {
            var timeAxisLineChart = chartPlotter as TimeAxisLineChart;
            this.UnsubscribeChartPlotter();
            this._ChartPlotter = null;
        }

        private void UnsubscribeChartPlotter()
        {
            if (this._ChartPlotter != null)
            {
                this._ChartPlotter.PlotterChildrenPropertyChanged -= this.UpdatePropertyValue;
                this.RequireRefreshViewportProperty -= this._ChartPlotter.RefreshViewportProperty;
            }
        }

        #endregion Implements IChartPlotterElement

        #region Implements Interface of IDataExportable - ExportData() / ImportData()

        public virtual IChartElementData ExportData()
        {
            var lineData = new LineData();

            lineData.Name = this.Name;

            {
                // Points that do not export give null entries, and the list keeps them so that it
                // matches the data source by position.
                if (this._DataSource.Collection != null)
                {
                    var dataSourceCollection = new List<IChartElementData>();
                    foreach (var point in this._DataSource.Collection)
                    {
                        var data = (point as IDataExportable)?.ExportData();
                        dataSourceCollection.Add(data);
                    }
                    lineData.DataSource_DataCollection = dataSourceCollection;
                }
            } //The Serialize of .Net xmlSerialize will not convert NULL to XML node

            // The brush is saved as its string form, so only brushes that BrushConverter can read
            // back survive an import.
            lineData.LinePen_Brush_String = this._LineGraph.LinePen.Brush.ToString();
            lineData.LinePen_Thickness = this._LineGraph.LinePen.Thickness;
            lineData.LegendDescription = this.LegendDescription;

            return lineData;
        }

        public virtual void ImportData(IChartElementData chartElementData)
        {
            if (chartElementData is LineData lineData)
            {
                // The name changes, but the PenDescription built in IniChartLine keeps the old
                // name.
                this._Name = lineData.Name;

                {
                    if (lineData.DataSource_DataCollection != null)
                    {
                        var tmp = new List<TPoint>();
                        foreach (var p in lineData.DataSource_DataCollection)
                        {
                            var tmpi = new TPoint();
                            tmpi.ImportData(p);
                            tmp.Add(tmpi);
                        }
                        // Imported points are appended to the existing ones, so importing twice
                        // doubles the data.
                        this._DataSource.AppendMany(tmp);
                    }
                }

                var brush = (Brush) (new BrushConverter()
                    .ConvertFromString(lineData.LinePen_Brush_String));
                var thickness = lineData.LinePen_Thickness;
                var pen = new Pen(brush, thickness);
                // The pen is set on the graph directly and _LinePen is left unchanged, so the
                // LinePen property still returns the old pen.
                this._LineGraph.LinePen = pen;

                this.LegendDescription = lineData.LegendDescription;
            }
        }

        #endregion
    }
}
