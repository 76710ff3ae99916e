/*
 * A scatter series on the time-axis chart. Its points live in an ObservableDataSource drawn by a
 * MarkerPointsGraph, and text points supply marker text. The marker is not fixed: it is rebuilt as
 * a composite from the PointMarkers collection whenever that collection changes. Once attached to
 * a TimeAxisLineChart, the series follows the chart's X and Y mappings, both at attach time and
 * through the chart's property-change event, until it is detached. ExportData and ImportData save
 * and restore the name, every point and every marker wrapper through ScatterLineData.
 */
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Selbera.DynamicDataDisplay.Controls.Interfaces;
using Selbera.DynamicDataDisplay.Controls.Lines.PointMarkers;
using Selbera.DynamicDataDisplay.Controls.Points;
using Selbera.DynamicDataDisplay.Controls.Charts;
using Selbera.DynamicDataDisplay.Controls.ElementData;

namespace Selbera.DynamicDataDisplay.Controls.Lines
{
    /// <summary>
    /// 表示"时间轴折线图"的散点折线.
    /// </summary>
    /// <typeparam name="TPoint">数据源类型</typeparam>
    public class TimeAxisLineChartScatterLine<TPoint> : IChartPointSeries<TPoint>
        where TPoint : IChartPoint, IDataExportable, new()
    {
        #region Fields

        /// <summary>
        /// Draws each point of _DataSource with the composite marker built from PointMarkers.
        /// </summary>
        private MarkerPointsGraph _MarkerGraph;

        private ObservableDataSource<TPoint> _DataSource;

        /// <summary>
        /// Cached copies of the chart's mappings; UpdateXMapping and UpdateYMapping push them into
        /// the data source.
        /// </summary>
        private Func<TPoint, double> _XMapping;

        private Func<TPoint, double> _YMapping;

        private string _Name;

        /// <summary>
        /// Null until OnChartPlotterAttached runs, and null again after OnChartPlotterDetaching.
        /// </summary>
        private TimeAxisLineChart _ChartPlotter; 

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeAxisLineChartScatterLine&lt;TPoint&gt;"/> class.
        /// </summary>
        public TimeAxisLineChartScatterLine()
            : this(null, new ObservableDataSource<TPoint>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeAxisLineChartScatterLine&lt;TPoint&gt;"/> class.
        /// </summary>
        /// <param name="name">名称.</param>
        /// <param name="dataSource">数据源.</param>
        public TimeAxisLineChartScatterLine(string name, ObservableDataSource<TPoint> dataSource)
            : this(name, dataSource?.Collection)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeAxisLineChartScatterLine&lt;TPoint&gt;"/> class.
        /// </summary>
        /// <param name="name">名称.</param>
        /// <param name="dataSource">数据源.</param>
        public TimeAxisLineChartScatterLine(string name, IEnumerable<TPoint> dataSource)
        {
            _Name = name ?? string.Empty;

            // A null source gives an empty series; otherwise the points are handed to a new
            // ObservableDataSource.
            _DataSource = dataSource == null ? new ObservableDataSource<TPoint>() : new ObservableDataSource<TPoint>(dataSource);

            // The text mapping casts each point to TimeAxisLineChartTextPoint; a TPoint of any
            // other type gets no text.
            _DataSource.AddMapping(CenteredTextMarker.TextProperty, p => p is TimeAxisLineChartTextPoint ? (p as TimeAxisLineChartTextPoint).BuildText() : null);

            IniChartLine();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeAxisLineChartScatterLine&lt;TPoint&gt;"/> class.
        /// </summary>
        /// <param name="name">名称.</param>
        /// <param name="dataSource">数据源.</param>
        public TimeAxisLineChartScatterLine(string name, ObservableDataSource<TimeAxisLineChartTextPoint> dataSource, bool useExistDataSourceInstance)
        {
            _Name = name ?? string.Empty;

            // With the flag set, the caller's own source instance is used, so points added through
            // either reference appear in this series. Without it, the points go into a new source,
            // which starts empty when there is no source or its collection is not a TPoint
            // sequence.
            _DataSource = useExistDataSourceInstance ?  dataSource as ObservableDataSource<TPoint> : (dataSource?.Collection is IEnumerable<TPoint> ? new ObservableDataSource<TPoint>(dataSource.Collection as IEnumerable<TPoint>) : (new ObservableDataSource<TPoint>()));

            _DataSource.AddMapping(CenteredTextMarker.TextProperty, p => p is TimeAxisLineChartTextPoint ? (p as TimeAxisLineChartTextPoint).BuildText() : null);

            IniChartLine();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeAxisLineChartScatterLine&lt;TPoint&gt;"/> class.
        /// </summary>
        public TimeAxisLineChartScatterLine(string name)
            : this(name, new ObservableDataSource<TPoint>())
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        protected void IniChartLine() 
        { 
            // Called from each constructor that builds a source, and the graph is bound to the
            // source set just before.
            _MarkerGraph = new MarkerPointsGraph { DataSource = _DataSource, };
            // The graph's marker is assigned only when this collection changes for the first time.
            this.PointMarkers = new ObservableCollection<PointMarkerWrapper>();
            this.PointMarkers.CollectionChanged += PointMarkers_CollectionChanged;
        }
        

        #endregion

        /// <summary>
        /// 属性
        /// </summary>
        public MarkerPointsGraph MarkerGraph
        {
            get { return _MarkerGraph; }
        }
        public ObservableCollection<PointMarkerWrapper> PointMarkers { get; private set; }

        /// <summary>
        /// 属性
        /// </summary>
        public ObservableDataSource<TPoint> DataSource
        {
            get { return _DataSource; }
        }

        /// <summary>
        /// 方法
        /// </summary>
        public IChartPointSeries<TResult> Cast<TResult>()
            where TResult : IChartPoint, IDataExportable, new()
        {
            // Enumerable.Cast is lazy and throws InvalidCastException when an enumerated point is
            // not a TResult. The new series gets this name and these points, but not the mappings
            // or the marker wrappers.
            var result = DataSource.Collection.Cast<TResult>();
            return new TimeAxisLineChartScatterLine<TResult>(this.Name, result);
        }

        /// <summary>
        /// Updates the property value.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        protected virtual void UpdatePropertyValue(object sender, DependencyPropertyChangedEventArgs e) 
        {
            TimeAxisLineChart timeAxisLineChart = sender as TimeAxisLineChart;
            if (e.Property != null)
            {
                if (e.Property == TimeAxisLineChart.XMappingProperty)
                {
                    // The new value must be a Func<TPoint, double>, or the cast throws. Storing it
                    // and then passing it on keeps the cached mapping and the data source in step.
                    XMapping = (Func<TPoint, double>)e.NewValue;
                    UpdateXMapping(XMapping);
                }
                else if (e.Property == TimeAxisLineChart.YMappingProperty)
                {
                    YMapping = (Func<TPoint, double>)e.NewValue;
                    UpdateYMapping(YMapping);
                }
            }
        }

        protected virtual void UpdateXMapping(Func<TPoint, double> xMapping) 
        {
            _DataSource.SetXMapping(xMapping);
        }

        protected virtual void UpdateYMapping(Func<TPoint, double> yMapping)
        {
            _DataSource.SetYMapping(yMapping);
        }

        private void PointMarkers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Rebuilds from the whole collection on every change, whatever the change kind.
            // Wrappers whose CreatePointMarker does not give a PointMarker, such as the base
            // wrapper's null, are left out: a circle wrapper plus a base wrapper yield a composite
            // holding only the circle.
            List<PointMarker> markers = new List<PointMarker>();
            foreach (PointMarkerWrapper pointMarkerWrapper in this.PointMarkers)
            {
               // No graph is passed here; the composite built below is tied to the graph instead.
               DependencyObject dependencyObject = pointMarkerWrapper.CreatePointMarker(null);
               PointMarker pointMarker = dependencyObject as PointMarker;
               if (pointMarker != null)
               {
                   markers.Add(pointMarker);
               }
            }
            CompositePointMarker pm = new CompositePointMarker(markers);
            pm.PointsGraph = _MarkerGraph;
            // Replacing the graph's marker drops the previous composite.
            _MarkerGraph.Marker = pm;
        }


        #region Properties

        /// <summary>
        /// Gets or sets the X mapping.
        /// </summary>
        /// <value>The X mapping.</value>
        public Func<TPoint, double> XMapping 
        {
            get { return _XMapping; }
            set
            {
                // Only stores the value; the data source gets it when callers then call
                // UpdateXMapping.
                if (_XMapping != value)
                {
                    _XMapping = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Y mapping.
        /// </summary>
        /// <value>The Y mapping.</value>
        public Func<TPoint, double> YMapping
        {
            get { return _YMapping; }
            set
            {
                if (_YMapping != value)
                {
                    _YMapping = value;
                }
            }
        } 
        #endregion

        #region Methods
        /// <summary>
        /// Appends the point asynchronous.
        /// </summary>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="point">The point.</param>
        public void AppendPointAsync(Dispatcher dispatcher, TPoint point)
        {
            _DataSource.AppendAsync(dispatcher, point);
        }

        /// <summary>
        /// Appends the points.
        /// </summary>
        /// <param name="points">Collection of points.</param>
        public void AppendPoints(IEnumerable<TPoint> points)
        {
            _DataSource.AppendMany(points);
        }     

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Name
        {
            get { return _Name; }
        }


        /// <summary>
        /// Gets a ChartPlotter that this plotter element is attached to.
        /// </summary>
        public IChartPlotter ChartPlotter
        {
            get { return _ChartPlotter; }
        }


        /// <summary>
        /// This method is called when this IPlotterElement is attached to IPlotter's Children collection.
        /// Inherit from this virtual method to perform custom work.
        /// </summary>
        /// <param name="chartPlotter">The ChartPlotter that this element was attached to.</param>
        public virtual void OnChartPlotterAttached(IChartPlotter chartPlotter)
        {
            var timeAxisLineChart = chartPlotter as TimeAxisLineChart;
            // Assumes the plotter is a TimeAxisLineChart; any other plotter type makes this null.
            _ChartPlotter = timeAxisLineChart;

            CompositePointMarker cpm = _MarkerGraph.Marker as CompositePointMarker;
            if (cpm != null)
            {
                if (cpm.Markers != null)
                {
                    foreach (PointMarker pm in cpm.Markers)
                    {
                        // Markers already in the composite are attached to the chart's inner
                        // plotter.
                        pm.OnPlotterAttached(timeAxisLineChart.plotter);
                    }
                }
 
            }
            
            // This subscription lets later mapping changes reach UpdatePropertyValue;
            // OnChartPlotterDetaching removes it.
            timeAxisLineChart.PlotterChildrenPropertyChanged += UpdatePropertyValue;
            bool useApproximateContentBoundsComparison = timeAxisLineChart.plotter.Viewport.UseApproximateContentBoundsComparison;
            // Copies the viewport's bounds-comparison setting onto the marker graph so it matches
            // the rest of the plot.
            Viewport2D.SetUsesApproximateContentBoundsComparison(_MarkerGraph, useApproximateContentBoundsComparison);

            // The as casts give null when the chart's mapping is built for another point type, and
            // that null is stored and passed on.
            XMapping = timeAxisLineChart.XMapping as Func<TPoint, double>;
            UpdateXMapping(XMapping);
            YMapping = timeAxisLineChart.YMapping as Func<TPoint, double>;
            UpdateYMapping(YMapping);
        }

        /// <summary>
        /// This method is called before this IPlotterElement is removed from IPlotter's Children collection.
        /// Inherit from this virtual method to perform custom work.
        /// </summary>
        /// <param name="chartPlotter">The ChartPlotter that this element was removed from.</param>
        public virtual void OnChartPlotterDetaching(IChartPlotter chartPlotter)
        {
            var timeAxisLineChart = chartPlotter as TimeAxisLineChart;
            _ChartPlotter = null;

            CompositePointMarker cpm = _MarkerGraph.Marker as CompositePointMarker;
            if (cpm != null)
            {
                if (cpm.Markers != null)
                {
                    foreach (PointMarker pm in cpm.Markers)
                    {
                        // Detaches each composite marker from the same inner plotter it was
                        // attached to.
                        pm.OnPlotterDetaching(timeAxisLineChart.plotter);
                    }
                }
            }   
            // Mirrors the subscription made on attach so the series stops following the chart.
            timeAxisLineChart.PlotterChildrenPropertyChanged -= UpdatePropertyValue;
        }

        public virtual IChartElementData ExportData()
        {
            ScatterLineData data = new ScatterLineData();
            data.Name = this.Name;
            if (_DataSource.Collection != null)
            { 
                List<IChartElementData> DataSource_DataCollection = new List<IChartElementData>();
                foreach (TPoint point in _DataSource.Collection)
                { 
                    // A null point is exported as a null entry, so positions are kept: three
                    // points with a null in the middle give a list whose second entry is null.
                    IChartElementData cedPoint = point != null ? point.ExportData() : null;
                    DataSource_DataCollection.Add(cedPoint);
                }
                data.DataSource_DataCollection = DataSource_DataCollection;
            }

            if (this.PointMarkers != null)
            {
                List<IChartElementData> PointMarkers_DataCollection = new List<IChartElementData>();
                foreach (PointMarkerWrapper marker in this.PointMarkers)
                {
                    // Null markers are likewise kept as null entries in their positions.
                    IChartElementData data_wrap = marker != null ? marker.ExportData() : null;
                    PointMarkers_DataCollection.Add(data_wrap);
                }
                data.PointMarkers_DataCollection = PointMarkers_DataCollection;
            }

            return data;
        }

        public virtual void ImportData(IChartElementData chartElementData)
        {
            ScatterLineData data = chartElementData as ScatterLineData;
            if (data != null)
            {
                // The name is taken as stored, with no fallback to an empty string.
                _Name = data.Name;
                if (data.DataSource_DataCollection != null)
                {
                    List<TPoint> list = new List<TPoint>();
                    foreach (IChartElementData ied in data.DataSource_DataCollection)
                    {
                        // Each entry, including a null one, becomes a new TPoint that imports it.
                        TPoint tp = new TPoint();
                        tp.ImportData(ied);
                        list.Add(tp);
                    }
                    // The imported points are appended after any points already in the series
                    // rather than replacing them.
                    _DataSource.AppendMany(list);
                }


                if (data.PointMarkers_DataCollection != null)
                {
                    List<PointMarkerWrapper> pws = new List<PointMarkerWrapper>();
                    foreach (IChartElementData ied in data.PointMarkers_DataCollection)
                    {
                        // Entries that no wrapper kind accepts are dropped, so the imported marker
                        // list can be shorter than the stored one.
                        PointMarkerWrapper pw = PointMarkerWrapper.CreateInstanceImportData(ied);
                        if (pw != null)
                        {
                            pws.Add(pw);
                        }
                    }
                    foreach (PointMarkerWrapper pw in pws)
                    {
                        // Each Add raises CollectionChanged and rebuilds the composite marker, so
                        // importing n wrappers causes n rebuilds.
                        this.PointMarkers.Add(pw);
                    }
                }
            }
        }
        #endregion

    }
}
