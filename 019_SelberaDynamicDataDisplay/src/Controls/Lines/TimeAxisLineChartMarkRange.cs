/*
 * Keeps a draggable highlighted band on a time-axis line chart: a RangeHighlight plus two drag
 * handles whose positions follow the Lower and Upper points of a TimeAxisLineChartPointRange.
 * Setting RangeOrientation builds the band and, on the first call only, the two handles; setting
 * MarkRange, the pen or the fill then pushes those values onto the controls. Once attached to a
 * TimeAxisLineChart it listens for mapping and visible-rectangle changes, maps the bounds into
 * viewport coordinates, re-centres the handles and binds their tooltips to axis labels. Dragging a
 * handle runs the other way: the coerce callback pins the handle to the centre line, the viewport
 * position is turned back into a data point relative to OriginDataPoint, stored in the range and
 * reported through MarkRangeLowerChanged or MarkRangeUpperChanged. Export and import turn every
 * setting, brushes included, into a MarkRangeData record and back.
 */
namespace Selbera.DynamicDataDisplay.Controls.Lines
{
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Markup;
    using System.Windows.Media;
    using Microsoft.Research.DynamicDataDisplay;
    using Microsoft.Research.DynamicDataDisplay.Charts;
    using Microsoft.Research.DynamicDataDisplay.Charts.Shapes;
    using Selbera.DynamicDataDisplay.Controls.Charts;
    using Selbera.DynamicDataDisplay.Controls.Interfaces;
    using Selbera.DynamicDataDisplay.Controls.Points;
    using Selbera.DynamicDataDisplay.Converters;

    /// <summary>
    /// TPoint must be a reference type with a parameterless constructor; the origin calculation and
    /// the mapping calls work on bounds that are also TimeAxisLineChartPoint instances, so other
    /// point types get no origin and are passed to the mappings as null.
    /// </summary>
    public class TimeAxisLineChartMarkRange<TPoint> : INameable, IChartPlotterElement, IDataExportable
        where TPoint : class, IChartPoint, IDataExportable, new()
    {
        #region Private fields

        private Grid _MarkRangeHostGridControl;
        private RangeHighlight _MarkRangeControl;
        private TemplateableDraggablePoint _MarkRangeDragHandle1Control;
        private LiveToolTip _MarkRangeDragHandle1ToolTipControl;
        private TemplateableDraggablePoint _MarkRangeDragHandle2Control;
        private LiveToolTip _MarkRangeDragHandle2ToolTipControl;
        /// <summary>
        /// Resource dictionary loaded by InitializeResource; SetRangeOrientation looks up the
        /// handle marker templates in it by key, so it must be filled before any orientation is
        /// set.
        /// </summary>
        private ResourceDictionary _MarkRangeDragHandleStyles = null;

        private Orientation _RangeOrientation;
        private TimeAxisLineChartPointRange<TPoint> _MarkRange;

        /// <summary>
        /// Reference point handed to the plotter's ViewportToData conversion; it is rebuilt by
        /// SetMarkRange only when both bounds are TimeAxisLineChartPoint instances, and otherwise
        /// keeps its previous value, which may be null.
        /// </summary>
        private TimeAxisLineChartPoint _OriginDataPoint;

        private Pen _RangeStrokePen;
        private Brush _RangeFill;

        private string _MarkText;
        private Vector _MarkTextLocationShift;

        private string _Name;
        private TimeAxisLineChart _ChartPlotter;
        /// <summary>
        /// Local copies of the chart's mapping delegates; their setters decide when the band is
        /// recalculated, while the band values themselves are computed through the plotter's
        /// PointTransformer mappings.
        /// </summary>
        private Func<TPoint, double> _XMapping;
        private Func<TPoint, double> _YMapping;

        #endregion Private fields

        #region .ctor

        /// <summary>
        /// Defaults to an unnamed horizontal band over an empty range, which the main constructor
        /// then gives a black 1-unit pen and a light blue fill.
        /// </summary>
        public TimeAxisLineChartMarkRange()
            : this(null, Orientation.Horizontal, new TimeAxisLineChartPointRange<TPoint>(), null, null)
        {
            ; // nop
        }

        public TimeAxisLineChartMarkRange(string name, Orientation rangeOrientation, TimeAxisLineChartPointRange<TPoint> markRange, Pen rangeStrokePen, Brush rangeFill)
        {
            // Must run first: the RangeOrientation assignment below reads handle templates out of
            // the dictionary this loads.
            this.InitializeResource();

            this._Name = name ?? string.Empty;
            // Assigned before MarkRange because SetMarkRange moves the drag handles, and the
            // handles only exist after SetRangeOrientation has created them.
            this.RangeOrientation = rangeOrientation;
            this.MarkRange = (null == markRange) ? (new TimeAxisLineChartPointRange<TPoint>()) : (markRange);
            // A pen without a brush is treated like no pen at all, so the band always gets a
            // visible stroke brush from the constructor.
            this.RangeStrokePen = (null != rangeStrokePen && null != rangeStrokePen.Brush) ? (rangeStrokePen) : (new Pen(Brushes.Black, 1));
            this.RangeFill = (null == rangeFill) ? (Brushes.LightBlue) : (rangeFill);
        }

        #endregion .ctor

        #region Events

        /// <summary>
        /// Raised after a drag handle has written a new bound into MarkRange; the arguments carry
        /// the bound before the drag step and the bound read back from the range afterwards.
        /// </summary>
        public event PointRangeBoundChangedEventHandler<TPoint> MarkRangeLowerChanged;
        public event PointRangeBoundChangedEventHandler<TPoint> MarkRangeUpperChanged;

        #endregion Events

        #region Public properties

        /// <summary>
        /// These controls are created and updated here but never added to a visual tree by this
        /// class, so whoever hosts the mark range must place them.
        /// </summary>
        public RangeHighlight MarkRangeControl { get { return this._MarkRangeControl; } }
        public TemplateableDraggablePoint MarkRangeDragHandle1Control { get { return this._MarkRangeDragHandle1Control; } }
        public LiveToolTip MarkRangeDragHandle1ToolTipControl { get { return this._MarkRangeDragHandle1ToolTipControl; } }
        public TemplateableDraggablePoint MarkRangeDragHandle2Control { get { return this._MarkRangeDragHandle2Control; } }
        public LiveToolTip MarkRangeDragHandle2ToolTipControl { get { return this._MarkRangeDragHandle2ToolTipControl; } }

        public Orientation RangeOrientation
        {
            get
            {
                return this._RangeOrientation;
            }
            set
            {
                this._RangeOrientation = value;
                // There is no equality guard, so assigning the same orientation still re-runs
                // SetRangeOrientation and reapplies the range, pen and fill.
                this.SetRangeOrientation(this.RangeOrientation);
            }
        }
        public TimeAxisLineChartPointRange<TPoint> MarkRange
        {
            get
            {
                return this._MarkRange;
            }
            set
            {
                // Reference comparison only: mutating the existing range object and assigning it
                // again does nothing; assign a new range instance to force a refresh.
                if (this._MarkRange == value)
                {
                    return;
                }

                this._MarkRange = value;
                this.SetMarkRange(this.MarkRange);
            }
        }
        public TimeAxisLineChartPoint OriginDataPoint
        {
            get
            {
                return this._OriginDataPoint;
            }
            // Only SetMarkRange computes the origin, so it always reflects the Lower bound of the
            // last range applied.
            private set
            {
                this._OriginDataPoint = value;
            }
        }
        public Pen RangeStrokePen
        {
            get
            {
                return this._RangeStrokePen;
            }
            set
            {
                // An equal pen is ignored; after this check the pen's brush, thickness and dash
                // settings are copied onto the band control.
                if (this._RangeStrokePen == value)
                {
                    return;
                }

                this._RangeStrokePen = value;
                this.SetRangeStrokePen(this.RangeStrokePen);
            }
        }
        public Brush RangeFill
        {
            get
            {
                return this._RangeFill;
            }
            set
            {
                if (this._RangeFill == value)
                {
                    return;
                }

                this._RangeFill = value;
                this.SetRangeFill(this._RangeFill);
            }
        }
        /// <summary>
        /// MarkText and MarkTextLocationShift are only stored and carried through ExportData and
        /// ImportData; nothing in this class draws the text.
        /// </summary>
        public string MarkText
        {
            get
            {
                return this._MarkText;
            }
            set
            {
                if (this._MarkText == value)
                {
                    return;
                }

                this._MarkText = value;
            }
        }
        public Vector MarkTextLocationShift
        {
            get
            {
                return this._MarkTextLocationShift;
            }
            set
            {
                if (this._MarkTextLocationShift == value)
                {
                    return;
                }

                this._MarkTextLocationShift = value;
            }
        }

        #endregion Public properties

        #region Resource

        private void InitializeResource()
        {
            // Loads the built-in draggable point styles from the DynamicDataDisplay assembly
            // through a pack URI; the keys used later must exist in that dictionary.
            this._MarkRangeDragHandleStyles = new ResourceDictionary()
            {
                Source = new Uri("pack://application:,,,/DynamicDataDisplay;component/_Modified/Charts/Shapes/TemplateableDraggablePointBuiltinStyle.xaml", UriKind.Absolute),
            };
        }

        #endregion Resource

        #region Methods

        /// <summary>
        /// Handler for the chart's PlotterChildrenPropertyChanged; mapping changes go through the
        /// XMapping and YMapping setters, which recalc the band for the affected axis, and a
        /// visible-rectangle change recomputes the band and re-centres the handles on the new
        /// rectangle.
        /// </summary>
        private void UpdatePropertyValue(object sender, DependencyPropertyChangedEventArgs e)
        {
            TimeAxisLineChart timeAxisLineChart = sender as TimeAxisLineChart;
            if (null != e.Property)
            {
                if (e.Property == TimeAxisLineChart.XMappingProperty)
                {
                    this.XMapping = (Func<TPoint, double>)e.NewValue;
                }
                else if (e.Property == TimeAxisLineChart.YMappingProperty)
                {
                    this.YMapping = (Func<TPoint, double>)e.NewValue;
                }
                else if (e.Property == TimeAxisLineChart.VisibleRectangleProperty)
                {
                    // Band values are updated first because handle positioning reads Value1 and
                    // Value2 from the band control.
                    this.UpdateMarkRangeControlValues(this.MarkRangeControl, this.MarkRange);
                    this.UpdateMarkRangeDragHandleControlsPosition((Rect)e.NewValue);
                }
            }
        }

        private void SetRangeOrientation(Orientation rangeOrientation)
        {
            ControlTemplate rangeDragHandleMarkerTemplate = null;

            // A new band control is made only when the current one has the wrong type, so
            // repeating the same orientation keeps the existing control and leaves the template
            // lookup null.
            switch (rangeOrientation)
            {
                case Orientation.Horizontal:
                    if (!(this.MarkRangeControl is HorizontalRange))
                    {
                        this._MarkRangeControl = new HorizontalRange()
                        {
                            IsHitTestVisible = false,
                        };
                        rangeDragHandleMarkerTemplate = this._MarkRangeDragHandleStyles["BorderNineSquaresDragHandle"] as ControlTemplate;
                    }
                    break;
                case Orientation.Vertical:
                    if (!(this.MarkRangeControl is VerticalRange))
                    {
                        this._MarkRangeControl = new VerticalRange()
                        {
                            IsHitTestVisible = false,
                        };
                        rangeDragHandleMarkerTemplate = this._MarkRangeDragHandleStyles["VerticalDoubleLinesDragHandle"] as ControlTemplate;
                    }
                    break;
            }

            // Each handle is created only once; later orientation changes swap the band control
            // but keep the handles and the marker template they were first given.
            if (null == this.MarkRangeDragHandle1Control)
            {
                this._MarkRangeDragHandle1Control = new TemplateableDraggablePoint()
                {
                    MarkerTemplate = rangeDragHandleMarkerTemplate,
                    ToolTip = null,
                };
                this._MarkRangeDragHandle1ToolTipControl = new LiveToolTip();
                LiveToolTipService.SetToolTip(this.MarkRangeDragHandle1Control, this.MarkRangeDragHandle1ToolTipControl);
                // Each handle reports drags through the shared position-changed handler, which
                // tells the handles apart by sender, and every proposed position first passes the
                // coerce callback.
                this.MarkRangeDragHandle1Control.PositionChanged += this.OnMarkRangeDragHandlePositionChanged;
                this.MarkRangeDragHandle1Control.PositionCoerceCallbacks.Add(this.OnMarkRangeDragHandlePositionCoerceCallbacks);
            }
            if (null == this.MarkRangeDragHandle2Control)
            {
                this._MarkRangeDragHandle2Control = new TemplateableDraggablePoint()
                {
                    MarkerTemplate = rangeDragHandleMarkerTemplate,
                    ToolTip = null,
                };
                this._MarkRangeDragHandle2ToolTipControl = new LiveToolTip();
                LiveToolTipService.SetToolTip(this.MarkRangeDragHandle2Control, this.MarkRangeDragHandle2ToolTipControl);
                this.MarkRangeDragHandle2Control.PositionChanged += this.OnMarkRangeDragHandlePositionChanged;
                this.MarkRangeDragHandle2Control.PositionCoerceCallbacks.Add(this.OnMarkRangeDragHandlePositionCoerceCallbacks);
            }

            // Reapplies range, pen and fill so a newly created band control receives the current
            // settings; during construction MarkRange and the pen are still null, so only the fill
            // call does anything yet.
            this.SetMarkRange(this.MarkRange);
            this.SetRangeStrokePen(this.RangeStrokePen);
            this.SetRangeFill(this.RangeFill);
        }

        private void SetMarkRange(TimeAxisLineChartPointRange<TPoint> markRange)
        {
            // A null range leaves origin, band values, handle positions and tooltip bindings
            // exactly as they were.
            if (null == markRange)
            {
                return;
            }

            TPoint p1 = markRange.Lower;
            TPoint p2 = markRange.Upper;
            TimeAxisLineChartPoint tp1 = p1 as TimeAxisLineChartPoint;
            TimeAxisLineChartPoint tp2 = p2 as TimeAxisLineChartPoint;

            if (null != tp1 && null != tp2)
            {
                // The origin takes the Lower bound's TimeAt moved back by its TimeLong, with zero
                // value and zero length; for example a TimeLong of 5 s gives an origin 5 s before
                // the lower point's TimeAt.
                this.OriginDataPoint = new TimeAxisLineChartPoint()
                {
                    YValue = 0,
                    TimeAt = tp1.TimeAt - tp1.TimeLong,
                    TimeLong = TimeSpan.Zero,
                };
            }

            this.UpdateMarkRangeControlValues(this.MarkRangeControl, this.MarkRange);
            // Without an attached chart the rectangle is null, so the handles keep their current
            // cross-axis coordinate and only take Value1 and Value2 on the range axis.
            this.UpdateMarkRangeDragHandleControlsPosition(this._ChartPlotter?.VisibleRectangle);

            // Tooltip bindings need the chart's text mappings, so they are set only once a chart
            // with a PointTransformer is attached, which is why attaching re-runs this method
            // through the mapping setters.
            if (null != this._ChartPlotter?.PointTransformer)
            {
                switch (this.RangeOrientation)
                {
                    case Orientation.Horizontal:
                        // A horizontal band spans the Y axis, so each tooltip shows the handle's
                        // Position.Y converted to Y-axis label text; the vertical case uses
                        // Position.X and the X-axis text mapping.
                        LambdaConverter lcY = new LambdaConverter(v => this._ChartPlotter.PointTransformer.YTextMapping.Invoke((double)v));
                        this.SetBindingPropertyToPath(this.MarkRangeDragHandle1ToolTipControl, ContentControl.ContentProperty, this.MarkRangeDragHandle1Control, "Position.Y", UpdateSourceTrigger.PropertyChanged, BindingMode.OneWay, lcY);
                        this.SetBindingPropertyToPath(this.MarkRangeDragHandle2ToolTipControl, ContentControl.ContentProperty, this.MarkRangeDragHandle2Control, "Position.Y", UpdateSourceTrigger.PropertyChanged, BindingMode.OneWay, lcY);
                        break;
                    case Orientation.Vertical:
                        LambdaConverter lcX = new LambdaConverter(v => this._ChartPlotter.PointTransformer.XTextMapping.Invoke((double)v));
                        this.SetBindingPropertyToPath(this.MarkRangeDragHandle1ToolTipControl, ContentControl.ContentProperty, this.MarkRangeDragHandle1Control, "Position.X", UpdateSourceTrigger.PropertyChanged, BindingMode.OneWay, lcX);
                        this.SetBindingPropertyToPath(this.MarkRangeDragHandle2ToolTipControl, ContentControl.ContentProperty, this.MarkRangeDragHandle2Control, "Position.X", UpdateSourceTrigger.PropertyChanged, BindingMode.OneWay, lcX);
                        break;
                }
            }
        }

        /// <summary>
        /// A null pen or a band control not yet created leaves the stroke untouched.
        /// </summary>
        private void SetRangeStrokePen(Pen rangeStrokePen)
        {
            if (null != rangeStrokePen && null != this.MarkRangeControl)
            {
                this.MarkRangeControl.Stroke = rangeStrokePen.Brush;
                this.MarkRangeControl.StrokeThickness = rangeStrokePen.Thickness;
                // When the pen has no DashStyle, dash array and offset from an earlier pen stay on
                // the control.
                if (null != rangeStrokePen.DashStyle)
                {
                    this.MarkRangeControl.StrokeDashArray = rangeStrokePen.DashStyle.Dashes;
                    this.MarkRangeControl.StrokeDashOffset = rangeStrokePen.DashStyle.Offset;
                }
            }
        }
        private void SetRangeFill(Brush rangeFill)
        {
            // No null check here; it relies on SetRangeOrientation having created the band control
            // before any fill is applied.
            this.MarkRangeControl.Fill = rangeFill;
        }

        /// <summary>
        /// Shortcut for a two-way binding without a converter that writes back to the source on
        /// every property change.
        /// </summary>
        private void SetBindingPropertyToPathByTwoWay(DependencyObject target, DependencyProperty dp, object source, string path)
        {
            this.SetBindingPropertyToPath(target, dp, source, path, UpdateSourceTrigger.PropertyChanged, BindingMode.TwoWay, null);
        }
        /// <summary>
        /// Binds target.dp to the given path on source; a new binding on the same target property
        /// replaces the previous one, so repeated SetMarkRange calls do not stack tooltip bindings.
        /// </summary>
        private void SetBindingPropertyToPath(DependencyObject target, DependencyProperty dp, object source, string path, UpdateSourceTrigger updateSourceTrigger, BindingMode mode, IValueConverter converter)
        {
            Binding binding = new Binding()
            {
                Source = source,
                Path = new PropertyPath(path),
                UpdateSourceTrigger = updateSourceTrigger,
                Mode = mode,
                Converter = converter,
            };
            BindingOperations.SetBinding(target, dp, binding);
        }

        /// <summary>
        /// Runs after a handle has moved; the viewport position has already passed the coerce
        /// callback, and converting it to data requires an attached chart because ViewportToData
        /// uses the plotter's transformer.
        /// </summary>
        protected virtual void OnMarkRangeDragHandlePositionChanged(object sender, PositionChangedEventArgs e)
        {
            PositionalViewportUIContainer eventSource = (PositionalViewportUIContainer)sender;

            Point relativePosition = e.Position;
            TPoint pointValue = this.ViewportToData(relativePosition);

            if (eventSource == this.MarkRangeDragHandle1Control)
            {
                TPoint oldValue = this.MarkRange.Lower;

                // Handle 1 always drives Lower and handle 2 always drives Upper; the new bound is
                // read back from the range so the event reports what the range actually holds.
                this.MarkRange.Lower = pointValue;

                TPoint newValue = this.MarkRange.Lower;
                // The band is moved directly from the viewport coordinate on the range axis (Y for
                // horizontal, X for vertical) instead of remapping the stored data point.
                this.MarkRangeControl.Value1 = (Orientation.Horizontal == this.RangeOrientation) ? (relativePosition.Y) : (relativePosition.X);
                RoutedPropertyChangedEventArgs<TPoint> args = new RoutedPropertyChangedEventArgs<TPoint>(oldValue, newValue);
                this.MarkRangeLowerChanged?.Invoke(this, args);
            }
            else if (eventSource == this.MarkRangeDragHandle2Control)
            {
                TPoint oldValue = this.MarkRange.Upper;

                this.MarkRange.Upper = pointValue;

                TPoint newValue = this.MarkRange.Upper;
                this.MarkRangeControl.Value2 = (Orientation.Horizontal == this.RangeOrientation) ? (relativePosition.Y) : (relativePosition.X);
                RoutedPropertyChangedEventArgs<TPoint> args = new RoutedPropertyChangedEventArgs<TPoint>(oldValue, newValue);
                this.MarkRangeUpperChanged?.Invoke(this, args);
            }
        }
        /// <summary>
        /// Pins a dragged handle to the centre line of the visible area across the range axis; for
        /// a visible rectangle with Left 0 and Right 10 a horizontal-band handle dragged to (8, 3)
        /// becomes (5, 3).
        /// </summary>
        protected virtual Point OnMarkRangeDragHandlePositionCoerceCallbacks(PositionalViewportUIContainer marker, Point position)
        {
            Rect? chartPlotterVisibleRectangle = this._ChartPlotter?.VisibleRectangle;
            Point visibleRectangleCenter = this.GetVisibleRectangleCenter(chartPlotterVisibleRectangle);

            Point coercedPoint = position;

            // When no chart is attached or the visible rectangle is empty the centre is NaN and
            // the proposed position passes through unchanged.
            switch (this.RangeOrientation)
            {
                case Orientation.Horizontal:
                    if (!double.IsNaN(visibleRectangleCenter.X))
                    {
                        coercedPoint.X = visibleRectangleCenter.X;
                    }
                    break;
                case Orientation.Vertical:
                    if (!double.IsNaN(visibleRectangleCenter.Y))
                    {
                        coercedPoint.Y = visibleRectangleCenter.Y;
                    }
                    break;
            }

            return coercedPoint;
        }

        /// <summary>
        /// Converts the two bounds into band coordinates through the plotter's PointTransformer,
        /// YMapping for a horizontal band and XMapping for a vertical one; without a chart,
        /// transformer or mapping the band keeps its previous values.
        /// </summary>
        private void UpdateMarkRangeControlValues(RangeHighlight markRangeControl, TimeAxisLineChartPointRange<TPoint> markRange)
        {
            if (null == markRangeControl || null == markRange)
            {
                return;
            }

            TimeAxisLineChartPoint tp1 = markRange.Lower as TimeAxisLineChartPoint;
            TimeAxisLineChartPoint tp2 = markRange.Upper as TimeAxisLineChartPoint;

            switch (this.RangeOrientation)
            {
                case Orientation.Horizontal:
                    if (null != this._ChartPlotter?.PointTransformer?.YMapping)
                    {
                        markRangeControl.Value1 = this._ChartPlotter.PointTransformer.YMapping.Invoke(tp1);
                        markRangeControl.Value2 = this._ChartPlotter.PointTransformer.YMapping.Invoke(tp2);
                    }
                    break;
                case Orientation.Vertical:
                    if (null != this._ChartPlotter?.PointTransformer?.XMapping)
                    {
                        markRangeControl.Value1 = this._ChartPlotter.PointTransformer.XMapping.Invoke(tp1);
                        markRangeControl.Value2 = this._ChartPlotter.PointTransformer.XMapping.Invoke(tp2);
                    }
                    break;
            }
        }

        /// <summary>
        /// Places both handles at the band's edges on the range axis and on the visible centre
        /// across it; when the centre is NaN both handles reuse handle 1's current cross-axis
        /// coordinate so they stay lined up.
        /// </summary>
        private void UpdateMarkRangeDragHandleControlsPosition(Rect? chartPlotterVisibleRectangle)
        {
            Point visibleRectangleCenter = this.GetVisibleRectangleCenter(chartPlotterVisibleRectangle);

            switch (this.RangeOrientation)
            {
                case Orientation.Horizontal:
                    if (double.IsNaN(visibleRectangleCenter.X))
                    {
                        this.MarkRangeDragHandle1Control.Position = new Point(this.MarkRangeDragHandle1Control.Position.X, this.MarkRangeControl.Value1);
                        this.MarkRangeDragHandle2Control.Position = new Point(this.MarkRangeDragHandle1Control.Position.X, this.MarkRangeControl.Value2);
                    }
                    else
                    {
                        this.MarkRangeDragHandle1Control.Position = new Point(visibleRectangleCenter.X, this.MarkRangeControl.Value1);
                        this.MarkRangeDragHandle2Control.Position = new Point(visibleRectangleCenter.X, this.MarkRangeControl.Value2);
                    }
                    break;
                case Orientation.Vertical:
                    if (double.IsNaN(visibleRectangleCenter.Y))
                    {
                        this.MarkRangeDragHandle1Control.Position = new Point(this.MarkRangeControl.Value1, this.MarkRangeDragHandle1Control.Position.Y);
                        this.MarkRangeDragHandle2Control.Position = new Point(this.MarkRangeControl.Value2, this.MarkRangeDragHandle1Control.Position.Y);
                    }
                    else
                    {
                        this.MarkRangeDragHandle1Control.Position = new Point(this.MarkRangeControl.Value1, visibleRectangleCenter.Y);
                        this.MarkRangeDragHandle2Control.Position = new Point(this.MarkRangeControl.Value2, visibleRectangleCenter.Y);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the midpoint of the visible rectangle, for example Left 2, Right 8, Top 1,
        /// Bottom 5 gives (5, 3); a null or empty rectangle gives NaN for both coordinates, which
        /// callers treat as no centre.
        /// </summary>
        private Point GetVisibleRectangleCenter(Rect? chartPlotterVisibleRectangle)
        {
            double visibleRectangleCenterX = double.NaN;
            double visibleRectangleCenterY = double.NaN;
            if (chartPlotterVisibleRectangle.HasValue && Rect.Empty != chartPlotterVisibleRectangle.Value)
            {
                // The Rect.Empty check matters because an empty rectangle has infinite edges,
                // which would yield a meaningless centre.
                visibleRectangleCenterX = (chartPlotterVisibleRectangle.Value.Left + chartPlotterVisibleRectangle.Value.Right) / 2;
                visibleRectangleCenterY = (chartPlotterVisibleRectangle.Value.Top + chartPlotterVisibleRectangle.Value.Bottom) / 2;
            }

            Point visibleRectangleCenter = new Point(visibleRectangleCenterX, visibleRectangleCenterY);
            return visibleRectangleCenter;
        }

        #endregion Methods

        #region INameable Members

        public string Name { get { return this._Name; } }

        #endregion INameable Members

        #region IChartPlotterElement Members

        public IChartPlotter ChartPlotter { get { return this._ChartPlotter; } }

        /// <summary>
        /// Stores the chart first so that the mapping assignments below, which call SetMarkRange
        /// for the matching axis, already see the plotter and can compute band values and tooltip
        /// bindings.
        /// </summary>
        public void OnChartPlotterAttached(IChartPlotter chartPlotter)
        {
            TimeAxisLineChart timeAxisLineChart = chartPlotter as TimeAxisLineChart;
            this._ChartPlotter = timeAxisLineChart;

            timeAxisLineChart.PlotterChildrenPropertyChanged += this.UpdatePropertyValue;
            // The cast with as turns a mapping of another delegate type into null, which the
            // setter then stores as no mapping.
            this.XMapping = timeAxisLineChart.XMapping as Func<TPoint, double>;
            this.YMapping = timeAxisLineChart.YMapping as Func<TPoint, double>;
        }
        /// <summary>
        /// Clears the chart reference and stops listening; the local mappings, band values and
        /// handle positions are left as they were.
        /// </summary>
        public void OnChartPlotterDetaching(IChartPlotter chartPlotter)
        {
            TimeAxisLineChart timeAxisLineChart = chartPlotter as TimeAxisLineChart;
            this._ChartPlotter = null;

            timeAxisLineChart.PlotterChildrenPropertyChanged -= this.UpdatePropertyValue;
        }

        #endregion IChartPlotterElement Members

        public Func<TPoint, double> XMapping
        {
            get
            {
                return this._XMapping;
            }
            set
            {
                if (this._XMapping == value)
                {
                    return;
                }

                this._XMapping = value;

                // Only a change of the axis the band spans triggers a refresh: XMapping affects
                // vertical bands and YMapping affects horizontal bands, and an equal delegate is
                // ignored.
                switch (this.RangeOrientation)
                {
                    case Orientation.Vertical:
                        this.SetMarkRange(this.MarkRange);
                        break;
                }
            }
        }
        public Func<TPoint, double> YMapping
        {
            get
            {
                return this._YMapping;
            }
            set
            {
                if (this._YMapping == value)
                {
                    return;
                }

                this._YMapping = value;

                switch (this.RangeOrientation)
                {
                    case Orientation.Horizontal:
                        this.SetMarkRange(this.MarkRange);
                        break;
                }
            }
        }

        #region RenderPlotterAsChart

        /// <summary>
        /// Converts a viewport point into a chart point relative to OriginDataPoint; a result that
        /// is not a TPoint becomes null.
        /// </summary>
        private TPoint ViewportToData(Point viewportPoint)
        {
            TPoint dataPonit = this._ChartPlotter.PointTransformer.ViewportToData.Invoke(viewportPoint, this.OriginDataPoint) as TPoint;
            return dataPonit;
        }

        #endregion RenderPlotterAsChart

        #region IDataExportable

        /// <summary>
        /// Flattens the settings into a MarkRangeData record: orientation as its integer value,
        /// brushes as strings via BrushToString, and the range through its own ExportData, giving
        /// null data when MarkRange is null.
        /// </summary>
        public IChartElementData ExportData()
        {
            ElementData.MarkRangeData chartElementData = new ElementData.MarkRangeData();

            // this.Name:
            chartElementData.Name = this.Name;

            // this.RangeOrientation:
            chartElementData.RangeOrientation_Int = (int)this.RangeOrientation;

            // this.MarkRange:
            IChartElementData markRange_Data = this.MarkRange?.ExportData();
            chartElementData.MarkRange_Data = markRange_Data;

            // this.RangeStrokePen:
            chartElementData.RangeStrokePen_Brush_String = BrushToString(this.RangeStrokePen.Brush);
            chartElementData.RangeStrokePen_Thickness = this.RangeStrokePen.Thickness;
            // Dash fields are written only when the pen has a DashStyle; dashes use the invariant
            // culture so ImportData can parse them the same way on any machine.
            if (null != this.RangeStrokePen.DashStyle)
            {
                chartElementData.RangeStrokePen_DashStyle_Dashes_String = this.RangeStrokePen.DashStyle.Dashes?.ToString(System.Globalization.CultureInfo.InvariantCulture);
                chartElementData.RangeStrokePen_DashStyle_Offset = this.RangeStrokePen.DashStyle.Offset;
            }

            // this.RangeFill:
            chartElementData.RangeFill_String = BrushToString(this.RangeFill);

            // this.MarkText:
            chartElementData.MarkText = this.MarkText;

            // this.MarkTextLocationShift:
            chartElementData.MarkTextLocationShift = this.MarkTextLocationShift;

            return chartElementData;
        }
        /// <summary>
        /// Input that is not a MarkRangeData record is ignored and leaves every setting unchanged.
        /// </summary>
        public void ImportData(IChartElementData chartElementData)
        {
            ElementData.MarkRangeData markRangeData = chartElementData as ElementData.MarkRangeData;
            if (null != markRangeData)
            {
                // this.Name:
                this._Name = markRangeData.Name;

                // this.RangeOrientation:
                this.RangeOrientation = (Orientation)markRangeData.RangeOrientation_Int;

                // this.MarkRange:
                TimeAxisLineChartPointRange<TPoint> markRange = new TimeAxisLineChartPointRange<TPoint>();
                // A fresh range object is filled and assigned, so the MarkRange setter's reference
                // check always passes and the imported bounds are applied.
                markRange.ImportData(markRangeData.MarkRange_Data);
                this.MarkRange = markRange;

                // this.RangeStrokePen:
                Brush brush = BrushFromString(markRangeData.RangeStrokePen_Brush_String);
                double thickness = markRangeData.RangeStrokePen_Thickness;
                DoubleCollection dashes = null;
                double offset = 0;
                if (null != markRangeData.RangeStrokePen_DashStyle_Dashes_String)
                {
                    dashes = DoubleCollection.Parse(markRangeData.RangeStrokePen_DashStyle_Dashes_String);
                    offset = markRangeData.RangeStrokePen_DashStyle_Offset;
                }
                // A DashStyle is built even when no dashes were exported, in which case it has
                // null dashes and zero offset.
                DashStyle dashStyle = new DashStyle(dashes, offset);
                Pen rangeStrokePen = new Pen(brush, thickness)
                {
                    DashStyle = dashStyle,
                };
                // The rebuilt pen is a new object, so the setter's equality check passes and the
                // stroke is reapplied to the band.
                this.RangeStrokePen = rangeStrokePen;

                // this.RangeFill:
                Brush rangeFill = BrushFromString(markRangeData.RangeFill_String);
                this.RangeFill = rangeFill;

                // this.MarkText:
                this.MarkText = markRangeData.MarkText;

                // this.MarkTextLocationShift:
                this.MarkTextLocationShift = markRangeData.MarkTextLocationShift;
            }
        }

        /// <summary>
        /// Solid colour brushes use their short colour text form; any other brush, such as a
        /// gradient, is written as XAML markup.
        /// </summary>
        private static string BrushToString(Brush brush)
        {
            return (brush is SolidColorBrush) ? (brush.ToString()) : (XamlWriter.Save(brush));
        }
        /// <summary>
        /// Text beginning with "&lt;" after leading whitespace is read back as XAML; anything else,
        /// null included, goes to BrushConverter as colour text.
        /// </summary>
        private static Brush BrushFromString(string text)
        {
            return (null != text && text.TrimStart().StartsWith("<")) ? ((Brush)XamlReader.Parse(text)) : ((Brush)new BrushConverter().ConvertFromString(text));
        }

        #endregion IDataExportable
    }
}
