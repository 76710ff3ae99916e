/*
 * A polyline series on the time-axis chart that also tracks its newest point and can draw that
 * point as a highlighted marker. Each change to the main data source updates LastPoint. While the
 * highlight is visible, a second handler copies LastPoint into a one-item data source that feeds a
 * separate marker graph, whose marker is a green circle with centered text. The chart drives
 * visibility through its IsLastPointVisible property, both on attach and through property-change
 * notifications. The X and Y mappings are also passed to the one-item source so the highlight
 * lands on the line's coordinates, and the last-point settings are saved and restored through
 * LineData.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Selbera.DynamicDataDisplay.Controls.Interfaces;
using Selbera.DynamicDataDisplay.Controls.Points;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;
using Selbera.DynamicDataDisplay.Controls.Charts;
using Selbera.DynamicDataDisplay.Controls.ElementData;

namespace Selbera.DynamicDataDisplay.Controls.Lines
{
    /// <summary>
    /// 表示"时间轴折线图"的折线.
    /// </summary>
    /// <typeparam name="TPoint">数据源类型</typeparam>
    public class TimeAxisLineChartPolyLine<TPoint> : TimeAxisLineChartLine<TPoint>
        where TPoint : IChartPoint, IDataExportable, new()
    {
        #region Fields
        /// <summary>
        /// Size of the highlight circle, applied in IniChartLine.
        /// </summary>
        private const double _LastPointMarkerSize = 10;

        private readonly Pen _LastPointMarkerBorder = new Pen(Brushes.Green, 1);
        private readonly Brush _LastPointMarkerFill = Brushes.LightGreen;
        
        /// <summary>
        /// Holds only the current last point; the highlight graph draws from this source alone.
        /// </summary>
        private ObservableDataSource<TPoint> _LastPointDataSource;

        private string _LastPointText = string.Empty;
        private TPoint _LastPoint = default(TPoint);

        private CenteredTextMarker _LastPointTextMarker;
        private CirclePointMarker _LastPointCircleMarker;

        private MarkerPointsGraph _LastPointMarkerGraph;
        private bool _IsLastPointVisible;
        #endregion

        #region Properties
        /// <summary>
        /// 属性
        /// </summary>
        public MarkerPointsGraph LastPointMarkerGraph
        {
            get { return _LastPointMarkerGraph; }
        }

        /// <summary>
        /// 最后一个点是否可见.
        /// </summary>
        public bool IsLastPointVisible
        {
            get { return _IsLastPointVisible; }
            set
            {
                // The setter acts only when the value changes, so repeated assignments of the same
                // value do no work.
                if (!_IsLastPointVisible.Equals(value))
                {
                    _IsLastPointVisible = value;

                    if (_IsLastPointVisible)
                    {
                        // Removing before adding keeps a single subscription. Because
                        // DataSourceCollectionChanged was subscribed earlier in the constructor,
                        // it runs first on each change, and this handler then sees the LastPoint
                        // already updated for that change.
                        DataSource.DataChanged -= UpdateLastPointDataSource;
                        DataSource.DataChanged += UpdateLastPointDataSource;
                        // Runs once at once so the highlight shows the current last point without
                        // waiting for the next data change.
                        UpdateLastPointDataSource(this, EventArgs.Empty);

                        _LastPointMarkerGraph.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // While hidden, the one-item source is no longer refreshed; switching back
                        // to true refreshes it at once.
                        DataSource.DataChanged -= UpdateLastPointDataSource;
                        _LastPointMarkerGraph.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// 最后一个点的文本.
        /// </summary>
        public string LastPointText
        {
            // Null is normalized to an empty string on both read and write.
            get { if (_LastPointText == null) _LastPointText = string.Empty; return _LastPointText; }
            set
            {
                if (value == null) value = string.Empty;
                if (_LastPointText != value)
                {
                    _LastPointText = value;
                    // Relies on IniChartLine having created the text marker.
                    _LastPointTextMarker.Text = _LastPointText;
                    // Redraws only while visible; the new text is already on the marker when the
                    // graph is shown again.
                    if (IsLastPointVisible) _LastPointMarkerGraph.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// 最后一个点.
        /// </summary>
        public TPoint LastPoint
        {
            get { return _LastPoint; }
            private set { _LastPoint = value; }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="TimeAxisLineChartPolyLine&lt;TPoint&gt;"/> class.
        /// </summary>
        public TimeAxisLineChartPolyLine()
            : this(null, new ObservableDataSource<TPoint>(), null)
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeAxisLineChartPolyLine&lt;TPoint&gt;"/> class.
        /// </summary>
        /// <param name="name">名称.</param>
        /// <param name="dataSource">数据源.</param>
        /// <param name="linePen">Line Pen.</param>
        public TimeAxisLineChartPolyLine(string name, ObservableDataSource<TPoint> dataSource, Pen linePen)
            : this(name, dataSource?.Collection, linePen)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeAxisLineChartPolyLine&lt;TPoint&gt;"/> class.
        /// </summary>
        /// <param name="name">名称.</param>
        /// <param name="dataSource">数据源.</param>
        /// <param name="linePen">Line Pen.</param>
        public TimeAxisLineChartPolyLine(string name, IEnumerable<TPoint> dataSource, Pen linePen) : base(name, dataSource, linePen)
        {
            // Subscribed here, before any visibility handler, so LastPoint is updated first on
            // each change.
            DataSource.DataChanged += DataSourceCollectionChanged;
        }

        public TimeAxisLineChartPolyLine(string name, ObservableDataSource<TimeAxisLineChartPoint> dataSource, Pen linePen, bool useExistDataSourceInstance)
            : base(name, dataSource, linePen, useExistDataSourceInstance)
        {    
        
            DataSource.DataChanged += DataSourceCollectionChanged;
        }
        #endregion

        /// <summary>
        /// 初始化
        /// </summary>
        protected override void IniChartLine() 
        {
            base.IniChartLine();

            // A separate one-item source and graph keep the highlight apart from the line's own
            // points.
            _LastPointDataSource = new ObservableDataSource<TPoint>();
            _LastPointMarkerGraph = new MarkerPointsGraph(_LastPointDataSource);
            _LastPointCircleMarker = new CirclePointMarker
            {
                Size = _LastPointMarkerSize,
                Pen = _LastPointMarkerBorder,
                Fill = _LastPointMarkerFill,
            };
            _LastPointTextMarker = new CenteredTextMarker { Text = _LastPointText };
            // Combines the circle and the centered text into one marker for the highlight graph,
            // and gives the composite its graph explicitly.
            CompositePointMarker m = new CompositePointMarker(_LastPointCircleMarker, _LastPointTextMarker);
            m.PointsGraph = _LastPointMarkerGraph;
            _LastPointMarkerGraph.Marker = m;
        }

        /// <summary>
        /// Updates the property value.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void UpdatePropertyValue(object sender, DependencyPropertyChangedEventArgs e) 
        {
            base.UpdatePropertyValue(sender, e);
            var timeAxisLineChart = sender as TimeAxisLineChart;
            if (e.Property != null)
            {
                // Only the visibility property is handled here; mappings reach this class through
                // the base and the overrides below.
                if (e.Property == TimeAxisLineChart.IsLastPointVisibleProperty)
                    IsLastPointVisible = (bool)e.NewValue;
            }
        }

        /// <summary>
        /// Updates the X mapping.
        /// </summary>
        /// <param name="xMapping">The X mapping.</param>
        protected override void UpdateXMapping(Func<TPoint, double> xMapping)
        {
            base.UpdateXMapping(xMapping);
            // Keeps the highlight on the same X coordinate as the line's own points.
            _LastPointDataSource.SetXMapping(xMapping);
        }

        /// <summary>
        /// Updates the Y mapping.
        /// </summary>
        /// <param name="yMapping">The Y mapping.</param>
        protected override void UpdateYMapping(Func<TPoint, double> yMapping)
        {
            base.UpdateYMapping(yMapping);
            // Keeps the highlight on the same Y coordinate as the line's own points.
            _LastPointDataSource.SetYMapping(yMapping);
        }

        private void DataSourceCollectionChanged(object sender, EventArgs e)
        {
            // Events whose arguments are not collection-change arguments leave LastPoint
            // unchanged.
            var args = e as NotifyCollectionChangedEventArgs;
            if (args != null)
            {
                switch (args.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        if (args.NewItems != null && args.NewItems.Count > 0)
                        {
                            // When several items are added in one event, the last one wins: adding
                            // a, b, c sets LastPoint to c.
                            LastPoint = args.NewItems.Cast<TPoint>().LastOrDefault();
                        }
                        break;
                    // Replace and Move are not listed, so LastPoint keeps its value for those
                    // actions.
                    case NotifyCollectionChangedAction.Remove:
                    case NotifyCollectionChangedAction.Reset:
                        // After a removal, the last remaining item is taken: removing c from a, b,
                        // c gives b, and emptying the collection gives the default value.
                        if (DataSource.Collection.Count == 0)
                        {
                            LastPoint = default(TPoint);
                        }
                        else
                            LastPoint = DataSource.Collection.LastOrDefault();
                        break;
                }
            }
        }

        private void UpdateLastPointDataSource(object sender, EventArgs e)
        {
            // Clearing before adding keeps exactly one entry, so the graph shows a single
            // highlight.
            _LastPointDataSource.Collection.Clear();
            _LastPointDataSource.Collection.Add(LastPoint);
        }

        #region IPlotterElement members
        /// <summary>
        /// This method is called when this IPlotterElement is attached to IPlotter's Children collection.
        /// Inherit from this virtual method to perform custom work.
        /// </summary>
        /// <param name="chartPlotter">The ChartPlotter that this element was attached to.</param>
        public override void OnChartPlotterAttached(IChartPlotter chartPlotter)
        {
            base.OnChartPlotterAttached(chartPlotter);
            var timeAxisLineChart = chartPlotter as TimeAxisLineChart;
            // Assumes the plotter is a TimeAxisLineChart; the text marker needs the inner
            // plotter's viewport to place its text.
            _LastPointTextMarker.Viewport = timeAxisLineChart.plotter.Viewport;

            // The setter acts only on a change, so a chart value equal to the current one leaves
            // the subscriptions and visibility as they are.
            IsLastPointVisible = timeAxisLineChart.IsLastPointVisible;
        }

        /// <summary>
        /// This method is called before this IPlotterElement is removed from IPlotter's Children collection.
        /// Inherit from this virtual method to perform custom work.
        /// </summary>
        /// <param name="chartPlotter">The ChartPlotter that this element was removed from.</param>
        public override void OnChartPlotterDetaching(IChartPlotter chartPlotter)
        {
            base.OnChartPlotterDetaching(chartPlotter);
        }
        #endregion

        public override IChartElementData ExportData()
        {
            // The base result is cast to LineData, and the last-point fields are added on top of
            // what the base exported.
            LineData data = base.ExportData() as LineData;

            data.IsLastPointVisible = IsLastPointVisible;
            data.LastPointText = LastPointText;

            return data;
        }

        public override void ImportData(IChartElementData chartElementData)
        {
            // Base fields are restored first, then visibility and text, which take effect through
            // their property setters.
            base.ImportData(chartElementData);

            LineData data = chartElementData as LineData;
            if (data != null)
            {
                IsLastPointVisible = data.IsLastPointVisible;
                LastPointText = data.LastPointText;
            }
        }
    }
}
