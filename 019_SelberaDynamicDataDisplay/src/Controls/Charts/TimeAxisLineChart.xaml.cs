/*
 * Draws lines of time-stamped points on a plotter whose horizontal axis shows either elapsed time
 * or time of day, and SwitchXMapping keeps the mapping, the point and cursor texts and the axis
 * labels of one mode in step. Line and mark line collections are watched, and each element is
 * attached to the main plotter or, when its ChartName matches, to an overlay plotter for the
 * additional chart. That overlay follows every viewport change. The properties the elements follow
 * are relayed through PlotterChildrenPropertyChanged. Tool bar and user guide buttons fit the
 * view, switch the axis, take images, and save or load the chart through ExportData and
 * ImportData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Selbera.DynamicDataDisplay.Controls.Common;
using Selbera.DynamicDataDisplay.Controls.ElementData;
using Selbera.DynamicDataDisplay.Controls.Interfaces;
using Selbera.DynamicDataDisplay.Controls.Lines;
using Selbera.DynamicDataDisplay.Controls.Points;
using Selbera.DynamicDataDisplay.Controls.ToolBars;

namespace Selbera.DynamicDataDisplay.Controls.Charts
{
    /// <summary>
    /// A line chart over a time axis: the points of its lines (<see cref="TimeAxisLineChartPoint"/>)
    /// are placed by their elapsed time (TimeLong) or their time of day (TimeAt) and their value.
    /// It hosts its lines, mark lines, an additional chart with its own scale, a tool bar, a
    /// settings flyout and a user guide, and passes its mappings and visible area on to them.
    /// </summary>
    public partial class TimeAxisLineChart : UserControl, IChartPlotter, IDataExportable
    {
        /// <summary>
        /// These go into the file dialogs' filters: string.Format gives "Chart Data(*.acd)|*.acd"
        /// here and "Excel file(*.xlsx)|*.xlsx" for the Excel constant.
        /// </summary>
        public const string BINARY_EXTENSION = ".acd";
        public const string EXCEL_EXTENSION = ".xlsx";

        /// <summary>
        /// Converts between TimeSpan values and the doubles the plotter uses. Every horizontal
        /// mapping, every horizontal text and the axis labels go through it, so it must exist
        /// before SwitchXMapping first runs.
        /// </summary>
        private HorizontalTimeSpanAxis _HorizontalTimeSpanAxis;
        private TimeAxisLineChartToolBar _ToolBar;
        private TimeAxisLineChartSettingFlyout _SettingFlyout;
        private TimeAxisLineChartUserGuide _UserGuide;

        /// <summary>
        /// The plotter of the additional chart, laid over the plot area; the lines whose ChartName
        /// is the additional chart's name are drawn on it.
        /// </summary>
        private InjectedPlotterBase _SelectedAdditionalChart;

        /// <summary>
        /// The visible area before the last change, from which the additional chart follows.
        /// </summary>
        private DataRect _LastVisible = DataRect.Empty;

        /// <summary>
        /// Backing delegate of PlotterChildrenPropertyChanged, null while nothing is subscribed.
        /// </summary>
        private DependencyPropertyChangedEventHandler _PlotterChildrenPropertyChanged;

        public TimeAxisLineChart()
        {
            // InitializeComponent runs first because Initialize uses plotter and
            // cursorCoordinateGraph, which it builds from the markup.
            InitializeComponent();
            Initialize();
        }

        /// <summary>
        /// Builds the chart's parts: the time span axis with the mappings of the points onto it,
        /// the point transformer, the tool bar and the settings flyout, and the viewport hook that
        /// passes the visible area on.
        /// </summary>
        private void Initialize()
        {
            // The transformer is built before SwitchXMapping is called, because that call writes
            // its XTextMapping and XMapping and would throw on a null transformer.
            PointTransformer = new PointTransformer<TimeAxisLineChartPoint>
            {
                ViewportToData = ViewportPointToData,
                YTextMapping = VerticalAxisValueToString,
            };

            _HorizontalTimeSpanAxis = new HorizontalTimeSpanAxis();
            plotter.MainHorizontalAxis = _HorizontalTimeSpanAxis;
            // A property callback fires only on a change, so the starting mapping is chosen here
            // by hand. With the default false, that is the elapsed-time mapping.
            SwitchXMapping(IsDateTimeOrTimeSpanHorizontalAxis);
            YMapping = YValueToDouble;
            PointTransformer.YMapping = YValueToDouble;
            cursorCoordinateGraph.YTextMapping = VerticalAxisValueToString;

            _ToolBar = new TimeAxisLineChartToolBar();
            _ToolBar.OnChartPlotterAttached(this);
            _ToolBar.FitScreenFull += OnFitScreenFull;
            _ToolBar.FitScreenWidth += OnFitScreenWidth;
            _ToolBar.FitScreenHeight += OnFitScreenHeight;
            _ToolBar.XMappingTimeSpan += OnXMappingTimeSpan;
            _ToolBar.XMappingDateTime += OnXMappingDateTime;
            _ToolBar.Import += OnImport;
            _ToolBar.Export += OnExport;
            _ToolBar.ExportExcel += OnExportExcel;
            _ToolBar.CopyScreen += OnCopyScreen;
            _ToolBar.SaveImage += OnSaveImage;
            _ToolBar.Setting += OnSetting;
            _ToolBar.Help += OnHelp;

            _SettingFlyout = new TimeAxisLineChartSettingFlyout();
            _SettingFlyout.OnChartPlotterAttached(this);

            // Every viewport property change reaches OnViewportPropertyChanged, not only changes
            // of the visible area. Calls that leave the area unchanged move nothing.
            plotter.Viewport.PropertyChanged += OnViewportPropertyChanged;
        }

        /// <summary>
        /// The mappings between the chart's points, the plot area and the texts shown for it.
        /// </summary>
        public PointTransformer<TimeAxisLineChartPoint> PointTransformer { get; private set; }

        #region Properties

        /// <summary>
        /// Its callback, like those of YMapping, IsLastPointVisible and VisibleRectangle, raises
        /// PlotterChildrenPropertyChanged, which is how the chart's elements learn of the change.
        /// </summary>
        public static readonly DependencyProperty XMappingProperty =
            DependencyProperty.Register("XMapping", typeof(Func<TimeAxisLineChartPoint, double>), typeof(TimeAxisLineChart),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnPlotterChildrenPropertyChanged));

        /// <summary>
        /// Maps a point onto the horizontal axis: its elapsed time, or its time of day.
        /// </summary>
        public Func<TimeAxisLineChartPoint, double> XMapping
        {
            get { return (Func<TimeAxisLineChartPoint, double>)GetValue(XMappingProperty); }
            private set { SetValue(XMappingProperty, value); }
        }

        public static readonly DependencyProperty YMappingProperty =
            DependencyProperty.Register("YMapping", typeof(Func<TimeAxisLineChartPoint, double>), typeof(TimeAxisLineChart),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnPlotterChildrenPropertyChanged));

        /// <summary>
        /// Maps a point onto the vertical axis: its value.
        /// </summary>
        public Func<TimeAxisLineChartPoint, double> YMapping
        {
            get { return (Func<TimeAxisLineChartPoint, double>)GetValue(YMappingProperty); }
            private set { SetValue(YMappingProperty, value); }
        }

        /// <summary>
        /// Binds two-way by default, so a binding also sees the value that ImportData sets.
        /// </summary>
        public static readonly DependencyProperty IsLastPointVisibleProperty =
            DependencyProperty.Register("IsLastPointVisible", typeof(bool), typeof(TimeAxisLineChart),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnPlotterChildrenPropertyChanged));

        /// <summary>
        /// Whether the poly lines mark their last point.
        /// </summary>
        public bool IsLastPointVisible
        {
            get { return (bool)GetValue(IsLastPointVisibleProperty); }
            set { SetValue(IsLastPointVisibleProperty, value); }
        }

        /// <summary>
        /// The shown code sets it only from OnViewportPropertyChanged. It has no AffectsRender flag
        /// but still raises PlotterChildrenPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty VisibleRectangleProperty =
            DependencyProperty.Register("VisibleRectangle", typeof(Rect), typeof(TimeAxisLineChart),
                new FrameworkPropertyMetadata(Rect.Empty, OnPlotterChildrenPropertyChanged));

        /// <summary>
        /// The area of the plot that is shown, in mapped coordinates.
        /// </summary>
        public Rect VisibleRectangle
        {
            get { return (Rect)GetValue(VisibleRectangleProperty); }
            private set { SetValue(VisibleRectangleProperty, value); }
        }

        /// <summary>
        /// Its callback swaps the horizontal mapping. The tool bar's two mapping buttons and
        /// ImportData set it, and a two-way binding sees those changes.
        /// </summary>
        public static readonly DependencyProperty IsDateTimeOrTimeSpanHorizontalAxisProperty =
            DependencyProperty.Register("IsDateTimeOrTimeSpanHorizontalAxis", typeof(bool), typeof(TimeAxisLineChart),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnIsDateTimeOrTimeSpanHorizontalAxisPropertyChanged));

        /// <summary>
        /// True: the horizontal axis shows the time of day of the points; false: their elapsed time.
        /// </summary>
        public bool IsDateTimeOrTimeSpanHorizontalAxis
        {
            get { return (bool)GetValue(IsDateTimeOrTimeSpanHorizontalAxisProperty); }
            set { SetValue(IsDateTimeOrTimeSpanHorizontalAxisProperty, value); }
        }

        /// <summary>
        /// Its callback detaches every element of the old collection and attaches every element of
        /// the new one.
        /// </summary>
        public static readonly DependencyProperty LinesProperty =
            DependencyProperty.Register("Lines", typeof(IEnumerable), typeof(TimeAxisLineChart),
                new FrameworkPropertyMetadata(null, OnLinesPropertyChanged));

        /// <summary>
        /// The lines of the chart (a collection of <see cref="TimeAxisLineChartLine{TPoint}"/> or
        /// of its poly lines); lines added to or removed from it are drawn or taken away.
        /// </summary>
        public IEnumerable Lines
        {
            get { return (IEnumerable)GetValue(LinesProperty); }
            set { SetValue(LinesProperty, value); }
        }

        public static readonly DependencyProperty MarkLinesProperty =
            DependencyProperty.Register("MarkLines", typeof(IEnumerable), typeof(TimeAxisLineChart),
                new FrameworkPropertyMetadata(null, OnMarkLinesPropertyChanged));

        /// <summary>
        /// The mark lines of the chart (a collection of <see cref="TimeAxisLineChartMarkLine{TPoint}"/>).
        /// </summary>
        public IEnumerable MarkLines
        {
            get { return (IEnumerable)GetValue(MarkLinesProperty); }
            set { SetValue(MarkLinesProperty, value); }
        }

        /// <summary>
        /// Its callback rebuilds the overlay plotter and moves the lines between the plotters.
        /// </summary>
        public static readonly DependencyProperty AdditionalChartProperty =
            DependencyProperty.Register("AdditionalChart", typeof(TimeAxisLineAdditionalChart), typeof(TimeAxisLineChart),
                new FrameworkPropertyMetadata(null, OnAdditionalChartPropertyChanged));

        /// <summary>
        /// A chart with its own scale laid over this one, for the lines whose ChartName is its name.
        /// </summary>
        public TimeAxisLineAdditionalChart AdditionalChart
        {
            get { return (TimeAxisLineAdditionalChart)GetValue(AdditionalChartProperty); }
            set { SetValue(AdditionalChartProperty, value); }
        }

        /// <summary>
        /// Raised when a property that the chart's elements follow (the mappings, the last point
        /// mark, the visible area) changes.
        /// </summary>
        public event DependencyPropertyChangedEventHandler PlotterChildrenPropertyChanged
        {
            add { _PlotterChildrenPropertyChanged += value; }
            remove { _PlotterChildrenPropertyChanged -= value; }
        }

        /// <summary>
        /// Shared callback of the properties the elements follow; it forwards the change as the
        /// chart's own event.
        /// </summary>
        private static void OnPlotterChildrenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TimeAxisLineChart)d).RaisePlotterChildrenPropertyChanged(d, e);
        }

        private static void OnIsDateTimeOrTimeSpanHorizontalAxisPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TimeAxisLineChart)d).SwitchXMapping((bool)e.NewValue);
        }

        /// <summary>
        /// OldValue or NewValue is null when the property was unset or has been cleared, and
        /// ReplaceElements then skips that side.
        /// </summary>
        private static void OnLinesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var chart = (TimeAxisLineChart)d;
            chart.ReplaceElements(e.OldValue as IEnumerable, e.NewValue as IEnumerable, chart.Lines_CollectionChanged, chart.AttachLine, chart.DetachLine);
        }

        private static void OnMarkLinesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var chart = (TimeAxisLineChart)d;
            chart.ReplaceElements(e.OldValue as IEnumerable, e.NewValue as IEnumerable, chart.MarkLines_CollectionChanged, chart.AttachMarkLine, chart.DetachMarkLine);
        }

        /// <summary>
        /// Passes both charts on; a side that is unset arrives as null.
        /// </summary>
        private static void OnAdditionalChartPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TimeAxisLineChart)d).SetAdditionalChart(e.OldValue as TimeAxisLineAdditionalChart, e.NewValue as TimeAxisLineAdditionalChart);
        }

        #endregion

        /// <summary>
        /// Public, so code other than the property callbacks can notify the elements too. Nothing
        /// happens while the event has no subscriber.
        /// </summary>
        public void RaisePlotterChildrenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (_PlotterChildrenPropertyChanged != null)
                _PlotterChildrenPropertyChanged(d, e);
        }

        /// <summary>
        /// Asked by an element whose data changed: the viewport's property is computed afresh
        /// (for the visible area, the view is fitted to the content again).
        /// </summary>
        public void RefreshViewportProperty(object sender, DependencyPropertyChangedEventArgs e)
        {
            // ClearValue drops any locally set value, so that CoerceValue computes the property
            // from its default and coercion alone.
            plotter.Viewport.ClearValue(e.Property);
            plotter.Viewport.CoerceValue(e.Property);
        }

        /// <summary>
        /// The plotter of the additional chart, or null while there is none.
        /// </summary>
        public InjectedPlotterBase GetSelectedAdditionalChart()
        {
            // Lets elements reach the overlay, which is replaced whenever AdditionalChart changes.
            return _SelectedAdditionalChart;
        }

        #region Mappings

        /// <summary>
        /// Sets the mapping and all three texts of one mode together. The transformer's XMapping is
        /// read back from the property after it is set, so both hold the same delegate.
        /// </summary>
        private void SwitchXMapping(bool isDateTimeOrTimeSpan)
        {
            if (isDateTimeOrTimeSpan)
            {
                XMapping = TimeAtToDouble;
                PointTransformer.XTextMapping = HorizontalAxisValueToTimeAtString;
                _HorizontalTimeSpanAxis.LabelProvider.SetCustomFormatter(t => TimeAtString(t.Tick));
            }
            else
            {
                XMapping = TimeLongToDouble;
                PointTransformer.XTextMapping = HorizontalAxisValueToTimeLongString;
                _HorizontalTimeSpanAxis.LabelProvider.SetCustomFormatter(t => TimeLongString(t.Tick));
            }
            PointTransformer.XMapping = XMapping;
            cursorCoordinateGraph.XTextMapping = PointTransformer.XTextMapping;
        }

        /// <summary>
        /// Keeps only the time of day: a TimeAt of 14:30 on any date maps like a TimeSpan of 14:30,
        /// so points from different days land on the same place. A null point gives NaN.
        /// </summary>
        private double TimeAtToDouble(TimeAxisLineChartPoint point)
        {
            if (point == null)
                return double.NaN;
            return _HorizontalTimeSpanAxis.ConvertToDouble(point.TimeAt - point.TimeAt.Date);
        }

        /// <summary>
        /// The elapsed time is mapped directly; a null point gives NaN, as in the other mappings.
        /// </summary>
        private double TimeLongToDouble(TimeAxisLineChartPoint point)
        {
            if (point == null)
                return double.NaN;
            return _HorizontalTimeSpanAxis.ConvertToDouble(point.TimeLong);
        }

        private double YValueToDouble(TimeAxisLineChartPoint point)
        {
            if (point == null)
                return double.NaN;
            return point.YValue;
        }

        /// <summary>
        /// The point at a place of the plot area. The origin point gives what the place alone
        /// does not: the date of a time of day, or the start time of an elapsed time.
        /// </summary>
        private TimeAxisLineChartPoint ViewportPointToData(Point viewportPoint, object originDataPoint)
        {
            // Without a usable origin, a point from CreateDefaultInstance supplies the date and
            // the start time.
            var origin = originDataPoint as TimeAxisLineChartPoint ?? TimeAxisLineChartPoint.CreateDefaultInstance();
            TimeSpan x = _HorizontalTimeSpanAxis.ConvertFromDouble(viewportPoint.X);
            var point = new TimeAxisLineChartPoint { YValue = viewportPoint.Y };
            // In time-of-day mode the place gives the clock time on the origin's date, and the
            // elapsed time moves by the same amount. An origin at 08:00 with TimeLong 00:10 and a
            // place at 09:00 give TimeAt 09:00 on that date and TimeLong 01:10.
            if (IsDateTimeOrTimeSpanHorizontalAxis)
            {
                point.TimeAt = origin.TimeAt.Date + x;
                point.TimeLong = origin.TimeLong + (point.TimeAt - origin.TimeAt);
            }
            else
            {
                // In elapsed mode the place gives TimeLong, and TimeAt moves from the origin's by
                // the same difference. An origin at 08:00 with TimeLong 00:10 and a place at 00:40
                // give TimeAt 08:30.
                point.TimeLong = x;
                point.TimeAt = origin.TimeAt + (x - origin.TimeLong);
            }
            return point;
        }

        /// <summary>
        /// Uses the invariant "T" pattern, HH:mm:ss, whatever the user's culture. Adding to
        /// DateTime.MinValue wraps at 24 hours, so 25 hours elapsed shows as 01:00:00, and a
        /// negative span shows as 00:00:00.
        /// </summary>
        private string TimeLongString(TimeSpan timeLong)
        {
            // An elapsed time is shown as a clock time counted from midnight.
            return (timeLong >= TimeSpan.Zero ? DateTime.MinValue.Add(timeLong) : DateTime.MinValue)
                .ToString("T", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Same as TimeLongString but in the current culture's long time pattern. A negative span
        /// still shows midnight.
        /// </summary>
        private string TimeAtString(TimeSpan timeOfDay)
        {
            return (timeOfDay >= TimeSpan.Zero ? DateTime.MinValue.Add(timeOfDay) : DateTime.MinValue)
                .ToString("T", System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Turns an axis value back into a TimeSpan before formatting it, for the cursor and the
        /// transformer.
        /// </summary>
        private string HorizontalAxisValueToTimeLongString(double value)
        {
            return TimeLongString(_HorizontalTimeSpanAxis.ConvertFromDouble(value));
        }

        private string HorizontalAxisValueToTimeAtString(double value)
        {
            return TimeAtString(_HorizontalTimeSpanAxis.ConvertFromDouble(value));
        }

        /// <summary>
        /// Vertical values are the raw YValue, so only the current culture's default number format
        /// is applied.
        /// </summary>
        private string VerticalAxisValueToString(double value)
        {
            return value.ToString(System.Globalization.CultureInfo.CurrentCulture);
        }

        #endregion

        #region Elements

        /// <summary>
        /// Shared by Lines and MarkLines. The old collection is unsubscribed before its elements
        /// are detached, so later changes to it no longer touch the chart; the new collection's
        /// elements are attached before it is subscribed. A collection that is not
        /// INotifyCollectionChanged is read once, and its later changes go unseen.
        /// </summary>
        private void ReplaceElements(IEnumerable oldElements, IEnumerable newElements,
            NotifyCollectionChangedEventHandler collectionChanged, Action<object> attach, Action<object> detach)
        {
            if (oldElements != null)
            {
                var notifying = oldElements as INotifyCollectionChanged;
                if (notifying != null)
                    notifying.CollectionChanged -= collectionChanged;
                foreach (var element in oldElements)
                    detach(element);
            }
            if (newElements != null)
            {
                foreach (var element in newElements)
                    attach(element);
                var notifying = newElements as INotifyCollectionChanged;
                if (notifying != null)
                    notifying.CollectionChanged += collectionChanged;
            }
        }

        /// <summary>
        /// Detaches before it attaches. A Replace therefore takes the old item away before the new
        /// one is drawn, and a Move detaches and reattaches the same item.
        /// </summary>
        private static void ApplyCollectionChange(NotifyCollectionChangedEventArgs e, Action<object> attach, Action<object> detach)
        {
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                    detach(item);
            }
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                    attach(item);
            }
        }

        private void Lines_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ApplyCollectionChange(e, AttachLine, DetachLine);
        }

        private void MarkLines_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ApplyCollectionChange(e, AttachMarkLine, DetachMarkLine);
        }

        /// <summary>
        /// The plotter a line is drawn on: the additional chart's for the lines named after it.
        /// </summary>
        private Plotter2D PlotterOf(TimeAxisLineChartLine<TimeAxisLineChartPoint> line)
        {
            // The overlay takes a line only while both the overlay and AdditionalChart exist and
            // the names are equal. Otherwise the line goes on the main plotter.
            if (_SelectedAdditionalChart != null && AdditionalChart != null && line.ChartName == AdditionalChart.Name)
                return _SelectedAdditionalChart;
            return plotter;
        }

        private void AttachLine(object element)
        {
            // Elements of any other type are ignored.
            var line = element as TimeAxisLineChartLine<TimeAxisLineChartPoint>;
            if (line == null)
                return;
            var target = PlotterOf(line);
            target.Children.Add(line.LineGraph);
            // A poly line also brings its last point marker, which goes on the same plotter as its
            // line.
            var polyLine = line as TimeAxisLineChartPolyLine<TimeAxisLineChartPoint>;
            if (polyLine != null)
                target.Children.Add(polyLine.LastPointMarkerGraph);
            // The line is told of the chart only after its graphs are on the plotter; DetachLine
            // does these steps in reverse order.
            line.OnChartPlotterAttached(this);
        }

        private void DetachLine(object element)
        {
            var line = element as TimeAxisLineChartLine<TimeAxisLineChartPoint>;
            if (line == null)
                return;
            line.OnChartPlotterDetaching(this);
            // The line is removed from both plotters, since it may sit on either one; an overlay
            // that does not exist is skipped.
            foreach (var target in new Plotter2D[] { plotter, _SelectedAdditionalChart })
            {
                if (target == null)
                    continue;
                target.Children.Remove(line.LineGraph);
                var polyLine = line as TimeAxisLineChartPolyLine<TimeAxisLineChartPoint>;
                if (polyLine != null)
                    target.Children.Remove(polyLine.LastPointMarkerGraph);
            }
        }

        private void AttachMarkLine(object element)
        {
            var markLine = element as TimeAxisLineChartMarkLine<TimeAxisLineChartPoint>;
            if (markLine == null)
                return;
            // Mark lines always go on the main plotter, never on the overlay.
            plotter.Children.Add(markLine.MarkLine);
            markLine.OnChartPlotterAttached(this);
        }

        private void DetachMarkLine(object element)
        {
            var markLine = element as TimeAxisLineChartMarkLine<TimeAxisLineChartPoint>;
            if (markLine == null)
                return;
            // The mark line is told first, then its graph leaves the plotter, in reverse of
            // AttachMarkLine.
            markLine.OnChartPlotterDetaching(this);
            plotter.Children.Remove(markLine.MarkLine);
        }

        /// <summary>
        /// Lays the additional chart's plotter over the plot area and moves the lines named after
        /// it onto it (the lines are drawn again on the plotter they now belong to).
        /// </summary>
        private void SetAdditionalChart(TimeAxisLineAdditionalChart oldChart, TimeAxisLineAdditionalChart newChart)
        {
            // Lines are detached while the old overlay is still held, so DetachLine can take them
            // off it. Once the overlay is replaced, they are attached again and PlotterOf picks
            // their new plotter.
            var lines = Lines;
            if (lines != null)
            {
                foreach (var line in lines)
                    DetachLine(line);
            }

            if (oldChart != null)
            {
                oldChart.OnChartPlotterDetaching(this);
            }
            // The old overlay is dropped whether or not a new chart follows, so with no new chart
            // every line ends up on the main plotter.
            if (_SelectedAdditionalChart != null)
            {
                plotter.CentralGrid.Children.Remove(_SelectedAdditionalChart);
                _SelectedAdditionalChart = null;
            }

            if (newChart != null)
            {
                // The overlay only draws; the mouse still reaches the chart underneath.
                _SelectedAdditionalChart = new InjectedPlotterBase { IsHitTestVisible = false };
                plotter.CentralGrid.Children.Add(_SelectedAdditionalChart);
                // The new chart is told of this chart only after its overlay is in the grid.
                newChart.OnChartPlotterAttached(this);
            }

            if (lines != null)
            {
                foreach (var line in lines)
                    AttachLine(line);
            }
        }

        /// <summary>
        /// Passes the visible area on to the elements and to the additional chart, which follows
        /// the chart as its conjunction mode says: on the shared axes (X, Y or both), or through
        /// pans and zooms in proportion to its own scales.
        /// </summary>
        private void OnViewportPropertyChanged(object sender, EventArgs e)
        {
            DataRect visible = plotter.Viewport.Visible;
            DataRect lastVisible = _LastVisible;
            // _LastVisible is updated before the early return, so the next change always compares
            // with the area just shown.
            _LastVisible = visible;
            VisibleRectangle = visible;

            var additionalChart = AdditionalChart;
            // Nothing follows on the first change after start, when the last area is still empty.
            // Nothing follows either without an overlay or chart, or when the area did not move.
            if (_SelectedAdditionalChart == null || additionalChart == null || visible.IsEmpty || lastVisible.IsEmpty || visible == lastVisible)
                return;

            // Starts from the overlay's own area; each mode overwrites only the axes it shares.
            DataRect own = _SelectedAdditionalChart.Viewport.Visible;
            double xMin = own.XMin, width = own.Width, yMin = own.YMin, height = own.Height;
            switch (additionalChart.ConjunctionMode)
            {
                case ChartConjunctionMode.X:
                    xMin = visible.XMin;
                    width = visible.Width;
                    break;
                case ChartConjunctionMode.Y:
                    yMin = visible.YMin;
                    height = visible.Height;
                    break;
                case ChartConjunctionMode.XY:
                    xMin = visible.XMin;
                    width = visible.Width;
                    yMin = visible.YMin;
                    height = visible.Height;
                    break;
                // Pans and zooms are copied in proportion. With a last area from 0 of width 10 and
                // an own area from 100 of width 50, a pan to 2 moves the own area to 110 (2/10 of
                // 50), and widening to 20 makes it 100 wide.
                case ChartConjunctionMode.ThroughoutIndependentAxes:
                    xMin = own.XMin + (visible.XMin - lastVisible.XMin) / lastVisible.Width * own.Width;
                    width = own.Width * visible.Width / lastVisible.Width;
                    yMin = own.YMin + (visible.YMin - lastVisible.YMin) / lastVisible.Height * own.Height;
                    height = own.Height * visible.Height / lastVisible.Height;
                    break;
                // Any other mode leaves the overlay's area as it is.
                default:
                    return;
            }
            _SelectedAdditionalChart.Viewport.Visible = new DataRect(xMin, yMin, width, height);
        }

        #endregion

        #region Tool bar

        /// <summary>
        /// The three fit handlers fit the content on both axes, on width only or on height only.
        /// Each marks the routed event handled so it goes no further.
        /// </summary>
        private void OnFitScreenFull(object sender, RoutedEventArgs e)
        {
            plotter.Viewport.FitToWidthAndHeight();
            e.Handled = true;
        }

        private void OnFitScreenWidth(object sender, RoutedEventArgs e)
        {
            plotter.Viewport.FitToWidthOnly();
            e.Handled = true;
        }

        private void OnFitScreenHeight(object sender, RoutedEventArgs e)
        {
            plotter.Viewport.FitToHeightOnly();
            e.Handled = true;
        }

        private void OnXMappingTimeSpan(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Setting the property runs its callback, which swaps the mapping; if the property
            // already holds this value, nothing happens.
            IsDateTimeOrTimeSpanHorizontalAxis = false;
        }

        private void OnXMappingDateTime(object sender, DependencyPropertyChangedEventArgs e)
        {
            IsDateTimeOrTimeSpanHorizontalAxis = true;
        }

        private void OnImport(object sender, RoutedEventArgs e)
        {
            // Offers only .acd files and loads the chosen one; a cancelled dialog does nothing.
            var dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = string.Format("Chart Data(*{0})|*{0}", BINARY_EXTENSION);
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                OpenBinaryFile(dialog.FileName);
            e.Handled = true;
        }

        private void OnExport(object sender, RoutedEventArgs e)
        {
            var dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Filter = string.Format("Chart Data(*{0})|*{0}", BINARY_EXTENSION);
            // AddExtension appends .acd when the typed name has none.
            dialog.AddExtension = true;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                SaveAsBinaryFile(dialog.FileName);
            e.Handled = true;
        }

        private void OnExportExcel(object sender, RoutedEventArgs e)
        {
            var dialog = new System.Windows.Forms.SaveFileDialog();
            // Offers only .xlsx files; AddExtension appends the extension when it is missing.
            dialog.Filter = string.Format("Excel file(*{0})|*{0}", EXCEL_EXTENSION);
            dialog.AddExtension = true;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                SaveAsExcelFile(dialog.FileName);
            e.Handled = true;
        }

        private void OnCopyScreen(object sender, RoutedEventArgs e)
        {
            // Reuses the plotter's keyboard navigation commands, passing no command parameter.
            plotter.KeyboardNavigation.CopyScreenshotExecute(sender, null);
            e.Handled = true;
        }

        private void OnSaveImage(object sender, RoutedEventArgs e)
        {
            plotter.KeyboardNavigation.SaveScreenshotExecute(sender, null);
            e.Handled = true;
        }

        private void OnSetting(object sender, RoutedEventArgs e)
        {
            // The same button opens and closes the flyout.
            _SettingFlyout.IsOpen = !_SettingFlyout.IsOpen;
            e.Handled = true;
        }

        /// <summary>
        /// Shows the user guide beside the chart's window without taking the focus from it; its
        /// buttons do what the tool bar's do.
        /// </summary>
        private void OnHelp(object sender, RoutedEventArgs e)
        {
            // The guide is built once and reused until it is closed; the Closed handler clears the
            // field, so the next request builds a fresh one. Its Owner is the window that holds
            // the chart.
            if (_UserGuide == null)
            {
                _UserGuide = new TimeAxisLineChartUserGuide { ToolBar = _ToolBar, ShowActivated = false };
                _UserGuide.EFitScreenFull += OnFitScreenFull;
                _UserGuide.EFitScreenWidth += OnFitScreenWidth;
                _UserGuide.EFitScreenHeight += OnFitScreenHeight;
                _UserGuide.EImport += OnImport;
                _UserGuide.EExport += OnExport;
                _UserGuide.ECopyScreen += OnCopyScreen;
                _UserGuide.ESaveImage += OnSaveImage;
                _UserGuide.Closed += (s, a) => _UserGuide = null;
                _UserGuide.Owner = Window.GetWindow(this);
            }
            // The active window is saved before Show and restored after it, so the chart's window
            // keeps the focus. Setting WindowState to Normal brings back a minimized guide.
            IntPtr parentHandle = TimeAxisLineChartUserGuide.GetActiveWindow();
            _UserGuide.WindowState = WindowState.Normal;
            _UserGuide.Show();
            TimeAxisLineChartUserGuide.SetActiveWindow(parentHandle);
            e.Handled = true;
        }

        #endregion

        #region Files

        private void SaveAsBinaryFile(string fullFilePath)
        {
            // FileMode.Create overwrites an existing file. Any failure, from the export to the
            // write, is shown in a message box rather than thrown.
            try
            {
                IChartElementData chartElementData = ExportData();
                using (FileStream fs = new FileStream(fullFilePath, FileMode.Create))
                {
                    new BinaryFormatter().Serialize(fs, chartElementData);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
            }
        }

        public void OpenBinaryFile(string fullFilePath)
        {
            try
            {
                IChartElementData chartElementData;
                // FileShare.ReadWrite lets the file open while another process holds it open for
                // writing. Content that is not IChartElementData fails the cast and, like any
                // other error, ends in the message box, leaving the chart unchanged.
                using (FileStream fs = new FileStream(fullFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    chartElementData = (IChartElementData)new BinaryFormatter().Deserialize(fs);
                }
                ImportData(chartElementData);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes each line to a sheet of its own: a row a point with its elapsed time, its value
        /// and its time of day.
        /// </summary>
        private void SaveAsExcelFile(string fullFilePath)
        {
            try
            {
                var plotterData = ExportData() as PlotterData;
                // With no lines nothing is written, not even an empty workbook.
                if (plotterData == null || plotterData.Lines_DataCollection == null || !plotterData.Lines_DataCollection.Any())
                    return;

                IWorkbook workbook = new XSSFWorkbook();
                int sheetIndex = 0;
                foreach (LineData lineData in plotterData.Lines_DataCollection.OfType<LineData>())
                {
                    sheetIndex++;
                    // A nameless line is named Line plus its position, such as Line1. A name
                    // already in use gets the position appended, so two lines named A give sheets
                    // A and A2.
                    string sheetName = string.IsNullOrEmpty(lineData.Name) ? "Line" + sheetIndex : lineData.Name;
                    ISheet sheet = workbook.CreateSheet(workbook.GetSheet(sheetName) == null ? sheetName : sheetName + sheetIndex);
                    IRow header = sheet.CreateRow(0);
                    header.CreateCell(0).SetCellValue("TimeLong");
                    header.CreateCell(1).SetCellValue("YValue");
                    header.CreateCell(2).SetCellValue("TimeAt");

                    int rowIndex = 1;
                    // Rows start under the header, and a line without points gets only the header.
                    // Times are written as text; the elapsed time goes through TimeLongString, so
                    // past 24 hours it wraps as it does on the axis.
                    foreach (PointData point in (lineData.DataSource_DataCollection ?? Enumerable.Empty<IChartElementData>()).OfType<PointData>())
                    {
                        IRow row = sheet.CreateRow(rowIndex++);
                        row.CreateCell(0).SetCellValue(TimeLongString(point.TimeLong));
                        row.CreateCell(1).SetCellValue(point.YValue);
                        row.CreateCell(2).SetCellValue(point.TimeAt.ToString("T", System.Globalization.CultureInfo.CurrentCulture));
                    }
                }

                // The file is opened only once the workbook is complete, so a failure while
                // building the workbook creates no file.
                using (FileStream fs = new FileStream(fullFilePath, FileMode.Create))
                {
                    workbook.Write(fs);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
            }
        }

        #endregion

        #region IDataExportable

        public IChartElementData ExportData()
        {
            // Captures the settings, the shown area and the data of every line and mark line that
            // implements IDataExportable. Other elements are left out, and a null collection
            // leaves its list unset.
            var plotterData = new PlotterData();
            plotterData.IsLastPointVisible = IsLastPointVisible;
            plotterData.IsDateTimeOrTimeSpanHorizontalAxis = IsDateTimeOrTimeSpanHorizontalAxis;
            plotterData.Viewport_Visible = plotter.Viewport.Visible;
            if (Lines != null)
            {
                // ToList takes the data at once, so later changes to the lines leave the export as
                // it is.
                plotterData.Lines_DataCollection = Lines.OfType<IDataExportable>().Select(l => l.ExportData()).ToList();
            }
            if (MarkLines != null)
            {
                plotterData.MarkLines_DataCollection = MarkLines.OfType<IDataExportable>().Select(l => l.ExportData()).ToList();
            }
            return plotterData;
        }

        /// <summary>
        /// Shows the exported chart: its settings, its lines (as poly lines) and its mark lines,
        /// in place of the lines shown so far.
        /// </summary>
        public void ImportData(IChartElementData chartElementData)
        {
            var plotterData = chartElementData as PlotterData;
            // Anything other than PlotterData is ignored.
            if (plotterData == null)
                return;

            IsLastPointVisible = plotterData.IsLastPointVisible;
            IsDateTimeOrTimeSpanHorizontalAxis = plotterData.IsDateTimeOrTimeSpanHorizontalAxis;

            // Every line comes back as a poly line, whatever type it was exported from. Assigning
            // Lines then detaches the old lines and attaches these through OnLinesPropertyChanged.
            var lines = new TimeAxisLineChartLineCollection<TimeAxisLineChartPolyLine<TimeAxisLineChartPoint>>();
            foreach (var lineData in plotterData.Lines_DataCollection ?? Enumerable.Empty<IChartElementData>())
            {
                var line = new TimeAxisLineChartPolyLine<TimeAxisLineChartPoint>();
                line.ImportData(lineData);
                lines.Add(line);
            }
            Lines = lines;

            var markLines = new TimeAxisLineChartLineCollection<TimeAxisLineChartMarkLine<TimeAxisLineChartPoint>>();
            foreach (var markLineData in plotterData.MarkLines_DataCollection ?? Enumerable.Empty<IChartElementData>())
            {
                var markLine = new TimeAxisLineChartMarkLine<TimeAxisLineChartPoint>();
                markLine.ImportData(markLineData);
                markLines.Add(markLine);
            }
            MarkLines = markLines;

            // An empty saved area keeps the current view; otherwise the view is restored once the
            // lines are in place.
            if (!plotterData.Viewport_Visible.IsEmpty)
                plotter.Viewport.Visible = plotterData.Viewport_Visible;
        }

        #endregion
    }
}
