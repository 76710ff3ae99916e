/*
 * Declares the plotter's dependency properties and the static callbacks that turn their changes
 * into actions on the control. Mapping and last-point changes are passed on through
 * PlotterChildrenPropertyChanged. Axis mode changes switch the X mapping, and assigning Lines or
 * MarkLines subscribes the collection handlers. The auto trace properties restart the recovery
 * timer, replace the follow restriction or update the timer interval. WPF calls these callbacks
 * only when the stored value actually changes.
 */
namespace Cal2.DynamicDataDisplay.Cal2Chart2D
{
    using System;
    using System.Windows;
    using Microsoft.Research.DynamicDataDisplay.Charts;
    using Microsoft.Research.DynamicDataDisplay.DataSources;
    using Microsoft.Research.DynamicDataDisplay.PointMarkers;
    using Cal2.DynamicDataDisplay.Cal2Chart2D.Point;
    using Cal2.DynamicDataDisplay.Cal2Chart2D.Line;
    using Cal2.DynamicDataDisplay.Interfaces;
    using System.Windows.Controls;

    public partial class UcCal2Chart2DPlotter : UserControl, IChartPlotter, IDataExportable
    {
        // Using a DependencyProperty as the backing store for XMapping.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty XMappingProperty =
            DependencyProperty.Register("XMapping", typeof(Func<Cal2Chart2DPoint, Double>), typeof(UcCal2Chart2DPlotter),
                new FrameworkPropertyMetadata(default(Func<Cal2Chart2DPoint, Double>),
                    FrameworkPropertyMetadataOptions.AffectsRender, OnPlotterChildrenPropertyChanged));

        /// <summary>
        /// Turns a point into its horizontal axis double; the private setter leaves SwitchXMapping
        /// as the only place that changes it.
        /// </summary>
        public Func<IChartPoint, Double> XMapping
        {
            get
            {
                return (Func<IChartPoint, Double>)GetValue(XMappingProperty);
            }
            private set
            {
                SetValue(XMappingProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for YMapping.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty YMappingProperty =
            DependencyProperty.Register("YMapping", typeof(Func<Cal2Chart2DPoint, Double>), typeof(UcCal2Chart2DPlotter),
                new FrameworkPropertyMetadata(default(Func<Cal2Chart2DPoint, Double>),
                    FrameworkPropertyMetadataOptions.AffectsRender, OnPlotterChildrenPropertyChanged));

        /// <summary>
        /// Turns a point into its vertical axis double; it is set once in Initialize to the point's
        /// YValue.
        /// </summary>
        public Func<IChartPoint, Double> YMapping
        {
            get
            {
                return (Func<IChartPoint, Double>)GetValue(YMappingProperty);
            }
            private set
            {
                SetValue(YMappingProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for IsLastPointVisible.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsLastPointVisibleProperty =
            DependencyProperty.Register("IsLastPointVisible", typeof(bool), typeof(UcCal2Chart2DPlotter),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnPlotterChildrenPropertyChanged));

        /// <summary>
        /// Changes reach subscribers through PlotterChildrenPropertyChanged; this control reads the
        /// value only for export and import.
        /// </summary>
        public bool IsLastPointVisible
        {
            get
            {
                return (bool)GetValue(IsLastPointVisibleProperty);
            }
            set
            {
                SetValue(IsLastPointVisibleProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for Lines.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LinesProperty =
            DependencyProperty.Register("Lines", typeof(Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>), typeof(UcCal2Chart2DPlotter),
                new FrameworkPropertyMetadata(default(Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>),
                    FrameworkPropertyMetadataOptions.AffectsRender, OnLinesPropertyChanged));

        /// <summary>
        /// Assigning a collection subscribes Lines_CollectionChanged to it. Lines already in the
        /// collection at that moment are not added by the callback; only later Add and Replace
        /// changes, or AddLine, put graphs on the plotter.
        /// </summary>
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> Lines
        {
            get
            {
                return (Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>)GetValue(LinesProperty);
            }
            set
            {
                SetValue(LinesProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for MarkLines.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MarkLinesProperty =
            DependencyProperty.Register("MarkLines", typeof(Cal2Chart2DLineCollection<Cal2Chart2DMarkLine<Cal2Chart2DPoint>>), typeof(UcCal2Chart2DPlotter),
                new FrameworkPropertyMetadata(default(Cal2Chart2DLineCollection<Cal2Chart2DMarkLine<Cal2Chart2DPoint>>),
                    FrameworkPropertyMetadataOptions.AffectsRender, OnMarkLinesPropertyChanged));

        /// <summary>
        /// Works like Lines, but for mark lines handled by MarkLines_CollectionChanged.
        /// </summary>
        public Cal2Chart2DLineCollection<Cal2Chart2DMarkLine<Cal2Chart2DPoint>> MarkLines
        {
            get
            {
                return (Cal2Chart2DLineCollection<Cal2Chart2DMarkLine<Cal2Chart2DPoint>>)GetValue(MarkLinesProperty);
            }
            set
            {
                SetValue(MarkLinesProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for IsDateTimeOrTimeSpanHorizontalAxis.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsDateTimeOrTimeSpanHorizontalAxisProperty =
            DependencyProperty.Register("IsDateTimeOrTimeSpanHorizontalAxis", typeof(bool), typeof(UcCal2Chart2DPlotter),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSupportToolBarPropertyChanged));

        /// <summary>
        /// False plots elapsed TimeLong and true plots TimeAt's time of day; the default is false.
        /// </summary>
        public bool IsDateTimeOrTimeSpanHorizontalAxis
        {
            get
            {
                return (bool)GetValue(IsDateTimeOrTimeSpanHorizontalAxisProperty);
            }
            set
            {
                // Writing only on a real change avoids setting the property when nothing differs.
                if (IsDateTimeOrTimeSpanHorizontalAxis != value)
                    SetValue(IsDateTimeOrTimeSpanHorizontalAxisProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for IsHeaderVisible.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsHeaderVisibleProperty =
            DependencyProperty.Register("IsHeaderVisible", typeof(bool), typeof(UcCal2Chart2DPlotter),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool IsHeaderVisible
        {
            get
            {
                return (bool)GetValue(IsHeaderVisibleProperty);
            }
            set
            {
                SetValue(IsHeaderVisibleProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for HeaderText.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HeaderTextProperty =
            DependencyProperty.Register("HeaderText", typeof(string), typeof(UcCal2Chart2DPlotter),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string HeaderText
        {
            get
            {
                return (string)GetValue(HeaderTextProperty);
            }
            set
            {
                SetValue(HeaderTextProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for IsFooterVisible.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsFooterVisibleProperty =
            DependencyProperty.Register("IsFooterVisible", typeof(bool), typeof(UcCal2Chart2DPlotter),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool IsFooterVisible
        {
            get
            {
                return (bool)GetValue(IsFooterVisibleProperty);
            }
            set
            {
                SetValue(IsFooterVisibleProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for FooterText.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty FooterTextProperty =
            DependencyProperty.Register("FooterText", typeof(string), typeof(UcCal2Chart2DPlotter),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string FooterText
        {
            get
            {
                return (string)GetValue(FooterTextProperty);
            }
            set
            {
                SetValue(FooterTextProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for IsBottomTitleVisible.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsBottomTitleVisibleProperty =
            DependencyProperty.Register("IsBottomTitleVisible", typeof(bool), typeof(UcCal2Chart2DPlotter),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool IsBottomTitleVisible
        {
            get
            {
                return (bool)GetValue(IsBottomTitleVisibleProperty);
            }
            set
            {
                SetValue(IsBottomTitleVisibleProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for BottomTitleText.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty BottomTitleTextProperty =
            DependencyProperty.Register("BottomTitleText", typeof(string), typeof(UcCal2Chart2DPlotter),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string BottomTitleText
        {
            get
            {
                return (string)GetValue(BottomTitleTextProperty);
            }
            set
            {
                SetValue(BottomTitleTextProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for IsLeftTitleVisible.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsLeftTitleVisibleProperty =
            DependencyProperty.Register("IsLeftTitleVisible", typeof(bool), typeof(UcCal2Chart2DPlotter),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool IsLeftTitleVisible
        {
            get
            {
                return (bool)GetValue(IsLeftTitleVisibleProperty);
            }
            set
            {
                SetValue(IsLeftTitleVisibleProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for LeftTitleText.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LeftTitleTextProperty =
            DependencyProperty.Register("LeftTitleText", typeof(string), typeof(UcCal2Chart2DPlotter),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string LeftTitleText
        {
            get
            {
                return (string)GetValue(LeftTitleTextProperty);
            }
            set
            {
                SetValue(LeftTitleTextProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for IsCursorCoordinateVisible.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsCursorCoordinateVisibleProperty =
            DependencyProperty.Register("IsCursorCoordinateVisible", typeof(bool), typeof(UcCal2Chart2DPlotter),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool IsCursorCoordinateVisible
        {
            get
            {
                return (bool)GetValue(IsCursorCoordinateVisibleProperty);
            }
            set
            {
                SetValue(IsCursorCoordinateVisibleProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for IsAutoTrace.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsAutoTraceProperty =
            DependencyProperty.Register("IsAutoTrace", typeof(bool), typeof(UcCal2Chart2DPlotter),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnIsAutoTracePropertyChanged));

        /// <summary>
        /// Starts true; it is set by the viewport hook, by the recovery timer and by ImportData,
        /// and each change restarts or stops the recovery timer.
        /// </summary>
        public bool IsAutoTrace
        {
            get
            {
                return (bool)GetValue(IsAutoTraceProperty);
            }
            set
            {
                SetValue(IsAutoTraceProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for AutoTraceViewSize.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty AutoTraceViewSizeProperty =
            DependencyProperty.Register("AutoTraceViewSize", typeof(IChartPoint), typeof(UcCal2Chart2DPlotter),
                new PropertyMetadata(default(IChartPoint), OnAutoTraceViewSizePropertyChanged));

        /// <summary>
        /// The point whose mapped X and Y set the width and height of the follow restriction; a
        /// null value leaves the last restriction in place.
        /// </summary>
        public IChartPoint AutoTraceViewSize
        {
            get
            {
                return (IChartPoint)GetValue(AutoTraceViewSizeProperty);
            }
            set
            {
                SetValue(AutoTraceViewSizeProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for IsRecoverAutoTrace.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsRecoverAutoTraceProperty =
            DependencyProperty.Register("IsRecoverAutoTrace", typeof(bool), typeof(UcCal2Chart2DPlotter),
                new PropertyMetadata(true, OnIsRecoverAutoTracePropertyChanged));

        /// <summary>
        /// Starts true; it is read when the timer fires, and turning it off ends the next recovery
        /// without touching the timer itself.
        /// </summary>
        public bool IsRecoverAutoTrace
        {
            get
            {
                return (bool)GetValue(IsRecoverAutoTraceProperty);
            }
            set
            {
                SetValue(IsRecoverAutoTraceProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for RecoverAutoTraceDelay.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty RecoverAutoTraceDelayProperty =
            DependencyProperty.Register("RecoverAutoTraceDelay", typeof(TimeSpan), typeof(UcCal2Chart2DPlotter),
                new PropertyMetadata(new TimeSpan(0, 1, 0), OnRecoverAutoTraceDelayPropertyChanged));

        /// <summary>
        /// Defaults to one minute; a zero delay turns IsRecoverAutoTrace off instead of changing
        /// the timer interval.
        /// </summary>
        public TimeSpan RecoverAutoTraceDelay
        {
            get
            {
                return (TimeSpan)GetValue(RecoverAutoTraceDelayProperty);
            }
            set
            {
                SetValue(RecoverAutoTraceDelayProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for IsDataSourceBorderVisible.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsDataSourceBorderVisibleProperty =
            DependencyProperty.Register("IsDataSourceBorderVisible", typeof(bool), typeof(UcCal2Chart2DPlotter),
                new PropertyMetadata(true));

        /// <summary>
        /// Starts true and has no change callback, so a change shows up on the check boxes only at
        /// the next change to Lines.
        /// </summary>
        public bool IsDataSourceBorderVisible
        {
            get
            {
                return (bool)GetValue(IsDataSourceBorderVisibleProperty);
            }
            set
            {
                SetValue(IsDataSourceBorderVisibleProperty, value);
            }
        }

        /// <summary>
        /// Shared callback for XMapping, YMapping and IsLastPointVisible; it passes the change to
        /// the instance event unchanged.
        /// </summary>
        private static void OnPlotterChildrenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            #region service
            var plotter = d as UcCal2Chart2DPlotter;
            plotter.RaisePlotterChildrenPropertyChanged(d, e);
            #endregion
        }

        private static void OnSupportToolBarPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcCal2Chart2DPlotter plotter = d as UcCal2Chart2DPlotter;
            // Acts only on a boolean new value, and only for the axis mode property.
            if (e.NewValue != null && e.NewValue is bool)
            {
                var value = (bool)e.NewValue;
                if (e.Property == IsDateTimeOrTimeSpanHorizontalAxisProperty)
                    plotter.SwitchXMapping(value);
            }
        }

        private static void OnLinesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcCal2Chart2DPlotter plotter = d as UcCal2Chart2DPlotter;

            // Only the new collection is subscribed here; a null value subscribes nothing.
            var lines = e.NewValue as Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>;
            if (lines != null)
            {
                lines.CollectionChanged += plotter.Lines_CollectionChanged; ;
            }
        }

        private static void OnMarkLinesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcCal2Chart2DPlotter plotter = d as UcCal2Chart2DPlotter;

            var lines = e.NewValue as Cal2Chart2DLineCollection<Cal2Chart2DMarkLine<Cal2Chart2DPoint>>;
            if (lines != null)
            {
                lines.CollectionChanged += plotter.MarkLines_CollectionChanged;
            }
        }

        private static void OnIsAutoTracePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcCal2Chart2DPlotter plotter = d as UcCal2Chart2DPlotter;
            // A change from either the viewport or the timer restarts the countdown while auto
            // trace is off and stops it once it is on.
            plotter.RefreshAutoTraceTimerStatus();
        }

        private static void OnAutoTraceViewSizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcCal2Chart2DPlotter plotter = d as UcCal2Chart2DPlotter;

            // A value that is not an IChartPoint becomes null here, which SetAutoTraceViewSize
            // ignores.
            var rightTopPoint = e.NewValue as IChartPoint;
            plotter.SetAutoTraceViewSize(rightTopPoint);
        }

        private static void OnIsRecoverAutoTracePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcCal2Chart2DPlotter plotter = d as UcCal2Chart2DPlotter;
            // Turning recovery back on restarts the countdown when auto trace is off.
            plotter.RefreshAutoTraceTimerStatus();
        }

        private static void OnRecoverAutoTraceDelayPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcCal2Chart2DPlotter plotter = d as UcCal2Chart2DPlotter;

            // The new delay takes effect at the next Start; a timer that is already running keeps
            // its countdown going.
            var recoverAutoTraceDelay = (TimeSpan)e.NewValue;
            plotter.SetRecoverAutoTraceDelay(recoverAutoTraceDelay);
        }
    }
}
