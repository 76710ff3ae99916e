/*
 * A collapsible toolbar that overlays a TimeAxisLineChart and turns its button clicks into public
 * events. Attaching places it at the top-left of the plotter's CentralGrid, and detaching removes
 * it. The IsToolBarExpanded dependency property holds the open state. Its change callback swaps
 * the bdrExpanded and bdrCollapsed borders and animates bdrToolBar's width and height one after
 * the other. Three boolean properties about the horizontal axis raise XMappingTimeSpan or
 * XMappingDateTime. Every other click is re-raised through InvokeRoutedEvent with
 * Button.ClickEvent arguments.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Selbera.DynamicDataDisplay.Controls.Charts;
using Selbera.DynamicDataDisplay.Controls.Interfaces;

namespace Selbera.DynamicDataDisplay.Controls.ToolBars
{
    /// <summary>
    /// TimeAxisLineChartToolBar.xaml 的交互逻辑
    /// </summary>
    public partial class TimeAxisLineChartToolBar : UserControl, IChartPlotterElement
    {

        /// <summary>
        /// Collapsed width of bdrToolBar; collapsing animates the width back to this only after the
        /// height has shrunk.
        /// </summary>
        private const int TOOLBAR_WIDTH_START = 0;

        /// <summary>
        /// MAX = 420;
        /// </summary>
        private const int TOOLBAR_WIDTH_END = 420;

        /// <summary>
        /// TOOLBAR_HEIGHT_START
        /// </summary>
        private const int TOOLBAR_HEIGHT_START = 6;

        /// <summary>
        /// TOOLBAR_HEIGHT_END
        /// </summary>
        private const int TOOLBAR_HEIGHT_END = 46;

        /// <summary>
        /// TOOLBAR_WIDTH_ANIMATION_DURING
        /// </summary>
        private const int TOOLBAR_WIDTH_ANIMATION_DURING = 150;

        /// <summary>
        /// TOOLBAR_HEIGHT_ANIMATION_DURING
        /// </summary>
        private const int TOOLBAR_HEIGHT_ANIMATION_DURING = 100;

        /// <summary>
        /// TOOLBAR_ANIMATION_START_DELAY
        /// </summary>
        private const int TOOLBAR_ANIMATION_START_DELAY = 0;

        /// <summary>
        /// TOOLBAR_ANIMATION_MIDDLE_DELAY
        /// </summary>
        private const int TOOLBAR_ANIMATION_MIDDLE_DELAY = 50;

        #region ChartPlotter

        /// <summary>
        /// Set by OnChartPlotterAttached and cleared by OnChartPlotterDetaching, so it is non-null
        /// only while the toolbar sits in a plotter's grid.
        /// </summary>
        private TimeAxisLineChart _ChartPlotter;
        /// <summary>
        /// ChartPlotter
        /// </summary>
        public IChartPlotter ChartPlotter
        {
            // Exposed as the interface type; returns null before attachment and after detachment.
            get { return _ChartPlotter; }
        }

        #endregion

        /// <summary>
        /// OnPlotterAttached
        /// </summary>
        /// <param name="chartPlotter"></param>
        public void OnChartPlotterAttached(IChartPlotter chartPlotter)
        {
            // The plotter must be a TimeAxisLineChart, because the cast result's
            // plotter.CentralGrid is dereferenced immediately after.
            TimeAxisLineChart _chartPlotter = chartPlotter as TimeAxisLineChart;
            this._ChartPlotter = _chartPlotter;
            // Adding the control to the chart's central grid is what makes it draw over the plot
            // area rather than beside it.
            this._ChartPlotter.plotter.CentralGrid.Children.Add(this);
            this.HorizontalAlignment = HorizontalAlignment.Left;
            this.VerticalAlignment = VerticalAlignment.Top;
            this.Margin = new Thickness(10);
            // Z-index 101 keeps the toolbar above the chart content, and the settings flyout uses
            // 102, so the open flyout covers the toolbar.
            Panel.SetZIndex(this, 101);
        }

        /// <summary>
        /// OnPlotterDetaching
        /// </summary>
        /// <param name="chartPlotter"></param>
        public void OnChartPlotterDetaching(IChartPlotter chartPlotter)
        {
            // Removal uses the passed-in plotter rather than the stored field, so clearing the
            // field first does not affect it.
            TimeAxisLineChart _chartPlotter = chartPlotter as TimeAxisLineChart;
            this._ChartPlotter = null;
            _chartPlotter.plotter.CentralGrid.Children.Remove(this);
        }

        /// <summary>
        /// IsToolBarExpanded
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsToolBarExpanded", typeof(bool),
                typeof(TimeAxisLineChartToolBar), new PropertyMetadata(false, OnIsExpandedPropertyChanged));

        /// <summary>
        /// IsToolBarExpanded
        /// </summary>
        public bool IsToolBarExpanded
        {
            get
            {
                return (bool)GetValue(IsExpandedProperty);
            }
            set
            {
                SetValue(IsExpandedProperty, value);
            }
        }

        /// <summary>
        /// WPF calls this only when the stored value actually changes, so setting true twice does
        /// not restart the expand animation.
        /// </summary>
        private static void OnIsExpandedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeAxisLineChartToolBar toolbar = d as TimeAxisLineChartToolBar;

            if (e.NewValue != null && e.NewValue is bool)
            {
                bool b = (bool)e.NewValue;

                // User-driven changes always animate; only the constructor's initial call skips
                // animation.
                toolbar.SetIsToolBarExpanded(b, true);
            }
        }

        /// <summary>
        /// IsDateTimeOrTimeSpanHorizontalAxisProperty
        /// </summary>
        public static readonly DependencyProperty IsDateTimeOrTimeSpanHorizontalAxisProperty =
            DependencyProperty.Register("IsDateTimeOrTimeSpanHorizontalAxis", typeof(bool),
            typeof(TimeAxisLineChartToolBar), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsDateTimeOrTimeSpanHorizontalAxisPropertyChanged));

        /// <summary>
        /// IsDateTimeOrTimeSpanHorizontalAxis
        /// </summary>
        public bool IsDateTimeOrTimeSpanHorizontalAxis
        {
            get
            {
                return (bool)GetValue(IsDateTimeOrTimeSpanHorizontalAxisProperty);
            }
            set
            {
                SetValue(IsDateTimeOrTimeSpanHorizontalAxisProperty, value);
            }
        }

        /// <summary>
        /// IsXMappingTimeSpanProperty
        /// </summary>
        public static readonly DependencyProperty IsXMappingTimeSpanProperty =
            DependencyProperty.Register("IsXMappingTimeSpan", typeof(bool),
                    typeof(TimeAxisLineChartToolBar), new PropertyMetadata(true, OnPropertyChanged));

        /// <summary>
        /// IsXMappingDateTimeProperty
        /// </summary>
        public static readonly DependencyProperty IsXMappingDateTimeProperty =
            DependencyProperty.Register("IsXMappingDateTime", typeof(bool),
          typeof(TimeAxisLineChartToolBar), new PropertyMetadata(false, OnPropertyChanged));

        /// <summary>
        /// IsXMappingTimeSpan
        /// </summary>
        public bool IsXMappingTimeSpan
        {
            get
            {
                return (bool)GetValue(IsXMappingTimeSpanProperty);
            }
            set
            {
                SetValue(IsXMappingTimeSpanProperty, value);
            }
        }

        /// <summary>
        /// IsXMappingDateTime
        /// </summary>
        public bool IsXMappingDateTime
        {
            get
            {
                return (bool)GetValue(IsXMappingDateTimeProperty);
            }
            set
            {
                SetValue(IsXMappingDateTimeProperty, value);
            }
        }

        /// <summary>
        /// Shared by IsXMappingTimeSpan and IsXMappingDateTime; e.Property tells which one changed.
        /// Only a change to true raises an event. For example, IsXMappingDateTime going from false
        /// to true raises XMappingDateTime with NewValue true, while going back to false raises
        /// nothing.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeAxisLineChartToolBar toolbar = d as TimeAxisLineChartToolBar;

            if (e.NewValue != null && e.NewValue is bool)
            {
                bool b = (bool)e.NewValue;
                if (b)
                {
                    // Subscribers receive the original change arguments, so e.Property still names
                    // the mapping property that changed.
                    if (e.Property == IsXMappingTimeSpanProperty)
                        InvokePropertyChangedEvent(toolbar.XMappingTimeSpan, toolbar, e);
                    else if (e.Property == IsXMappingDateTimeProperty)
                        InvokePropertyChangedEvent(toolbar.XMappingDateTime, toolbar, e);
                }
            }
        }

        /// <summary>
        /// Maps a single flag onto the two events: true raises XMappingDateTime and false raises
        /// XMappingTimeSpan. Unlike OnPropertyChanged, both directions raise an event, and the
        /// arguments carry IsDateTimeOrTimeSpanHorizontalAxisProperty as e.Property.
        /// </summary>
        private static void OnIsDateTimeOrTimeSpanHorizontalAxisPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeAxisLineChartToolBar toolbar = d as TimeAxisLineChartToolBar;

            if (e.NewValue != null && e.NewValue is bool)
            {
                bool b = (bool)e.NewValue;
                if (b)
                    InvokePropertyChangedEvent(toolbar.XMappingDateTime, toolbar, e);
                else
                    InvokePropertyChangedEvent(toolbar.XMappingTimeSpan, toolbar, e);
            }
        }

        /// <summary>
        /// TimeAxisLineChartToolBar
        /// </summary>
        public TimeAxisLineChartToolBar()
        {
            // InitializeComponent must come first, because Initialize reaches the named borders
            // from the XAML through SetIsToolBarExpanded.
            InitializeComponent();
            Initialize();
        }

        private void Initialize()
        {
            // Binding the control to itself lets the XAML bind directly to the toolbar's own
            // dependency properties.
            DataContext = this;
            // Applies the default (collapsed) state without animation. The border is not loaded
            // yet at this point, so its size is set directly to 0 by 6.
            SetIsToolBarExpanded(IsToolBarExpanded, false);
        }

        /// <summary>
        /// Orders the two animations so the bar opens sideways first and closes vertically first.
        /// Expanding: the width grows to 420 over 150 ms from time 0, then the height grows to 46
        /// over 100 ms starting at 0+150+50 = 200 ms, finishing at 300 ms. Collapsing: the height
        /// shrinks to 6 over 100 ms from 0, then the width shrinks to 0 over 150 ms starting at
        /// 0+100+50 = 150 ms, also finishing at 300 ms.
        /// </summary>
        private void SetIsToolBarExpanded(bool isToolBarExpanded, bool useAnimation)
        {
            if (isToolBarExpanded)
            {
                // Visibility switches immediately, so the expanded content shows while the bar is
                // still growing.
                bdrExpanded.Visibility = Visibility.Visible;
                bdrCollapsed.Visibility = Visibility.Hidden;
                // Without animation, expanding changes only which border is visible and leaves
                // bdrToolBar's size as it is.
                if (useAnimation)
                {
                    ScaleEasingAnimationShow(bdrToolBar, FrameworkElement.WidthProperty, TOOLBAR_WIDTH_END, TOOLBAR_WIDTH_ANIMATION_DURING, TOOLBAR_ANIMATION_START_DELAY);
                    ScaleEasingAnimationShow(bdrToolBar, FrameworkElement.HeightProperty, TOOLBAR_HEIGHT_END, TOOLBAR_HEIGHT_ANIMATION_DURING, TOOLBAR_ANIMATION_START_DELAY + TOOLBAR_WIDTH_ANIMATION_DURING + TOOLBAR_ANIMATION_MIDDLE_DELAY);
                }
            }
            else
            {
                if (useAnimation)
                {
                    ScaleEasingAnimationShow(bdrToolBar, FrameworkElement.HeightProperty, TOOLBAR_HEIGHT_START, TOOLBAR_HEIGHT_ANIMATION_DURING, TOOLBAR_ANIMATION_START_DELAY);
                    ScaleEasingAnimationShow(bdrToolBar, FrameworkElement.WidthProperty, TOOLBAR_WIDTH_START, TOOLBAR_WIDTH_ANIMATION_DURING, TOOLBAR_ANIMATION_START_DELAY + TOOLBAR_HEIGHT_ANIMATION_DURING + TOOLBAR_ANIMATION_MIDDLE_DELAY);
                }
                bdrExpanded.Visibility = Visibility.Hidden;
                bdrCollapsed.Visibility = Visibility.Visible;
                // Applies only before the border has loaded, which is the constructor call. Once
                // an animation has run, it holds its end value over local assignments, so later
                // size changes must go through animations.
                if (!bdrToolBar.IsLoaded)
                {
                    bdrToolBar.Width = 0;
                    bdrToolBar.Height = 6;
                }
            }
        }

        /// <summary>
        /// ScaleEasingAnimationShow
        /// </summary>
        /// <param name="element"></param>
        /// <param name="dp"></param>
        /// <param name="to"></param>
        /// <param name="durationMillionSecond"></param>
        /// <param name="beginMillionSecond"></param>
        public static void ScaleEasingAnimationShow(FrameworkElement element, DependencyProperty dp, double? to, int durationMillionSecond, int beginMillionSecond)
        {
            // Takes a monitor on the element, so callers locking the same element run this block
            // one at a time.
            lock (element)
            {
                // Power 5 with EaseInOut gives a slow start and end and a fast middle over the
                // given duration.
                PowerEase easingFunction = new PowerEase
                {
                    EasingMode = EasingMode.EaseInOut,
                    Power = 5
                };
                // Only To is set. The animation therefore starts from the property's current
                // animated value, so reversing halfway continues from where the bar is instead of
                // jumping.
                var AnimationDouble = new DoubleAnimation()
                {
                    To = to,
                    EasingFunction = easingFunction,
                    Duration = new Duration(TimeSpan.FromMilliseconds(durationMillionSecond)),
                    BeginTime = TimeSpan.FromMilliseconds(beginMillionSecond)
                };
                // Starting a new animation on the same property replaces any running one (the
                // default snapshot-and-replace handoff), which is how a quick expand-then-collapse
                // takes over smoothly.
                element.BeginAnimation(dp, AnimationDouble);
            }
        }

        /// <summary>
        /// Does nothing when no one has subscribed to the event.
        /// </summary>
        private static void InvokePropertyChangedEvent(DependencyPropertyChangedEventHandler handler, object sender, DependencyPropertyChangedEventArgs e)
        {
            if (handler != null) handler(sender, e);
        }
        /// <summary>
        /// 全屏
        /// </summary>
        public event RoutedEventHandler FitScreenFull;
        /// <summary>
        /// FitScreenWidth
        /// </summary>
        public event RoutedEventHandler FitScreenWidth;
        /// <summary>
        /// FitScreenHeight
        /// </summary>
        public event RoutedEventHandler FitScreenHeight;
        /// <summary>
        /// XMapping
        /// </summary>
        public event DependencyPropertyChangedEventHandler XMappingTimeSpan;
        /// <summary>
        /// XMapping
        /// </summary>
        public event DependencyPropertyChangedEventHandler XMappingDateTime;
        /// <summary>
        /// Import
        /// </summary>
        public event RoutedEventHandler Import;
        /// <summary>
        /// Export
        /// </summary>
        public event RoutedEventHandler Export;
        /// <summary>
        /// ExportExcel
        /// </summary>
        public event RoutedEventHandler ExportExcel;
        /// <summary>
        /// CopyScreen
        /// </summary>
        public event RoutedEventHandler CopyScreen;
        /// <summary>
        /// SaveImage
        /// </summary>
        public event RoutedEventHandler SaveImage;
        /// <summary>
        /// Setting
        /// </summary>
        public event RoutedEventHandler Setting;
        /// <summary>
        /// Help
        /// </summary>
        public event RoutedEventHandler Help;

        #region EventHandler From Element
        /// <summary>
        /// Expand and Collapse only flip the dependency property; its change callback does the
        /// visibility swap and the animation.
        /// </summary>
        private void Expand_Click(object sender, RoutedEventArgs e)
        {
            IsToolBarExpanded = true;
        }

        private void Collapse_Click(object sender, RoutedEventArgs e)
        {
            IsToolBarExpanded = false;
        }

        /// <summary>
        /// This and each handler below forwards a click to the matching public event, passing the
        /// clicked element as sender.
        /// </summary>
        private void FitScreenFull_Click(object sender, RoutedEventArgs e)
        {
            InvokeRoutedEvent(FitScreenFull, sender);
        }

        private void FitScreenWidth_Click(object sender, RoutedEventArgs e)
        {
            InvokeRoutedEvent(FitScreenWidth, sender);
        }

        private void FitScreenHeight_Click(object sender, RoutedEventArgs e)
        {
            InvokeRoutedEvent(FitScreenHeight, sender);
        }

        private void ImportChartData_Click(object sender, RoutedEventArgs e)
        {
            InvokeRoutedEvent(Import, sender);
        }

        private void ExportChartData_Click(object sender, RoutedEventArgs e)
        {
            InvokeRoutedEvent(Export, sender);
        }

        /// <summary>
        /// ExportExcel_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportExcel_Click(object sender, RoutedEventArgs e)
        {
            InvokeRoutedEvent(ExportExcel, sender);
        }

        private void CopyScreen_Click(object sender, RoutedEventArgs e)
        {
            InvokeRoutedEvent(CopyScreen, sender);
        }

        private void SaveImage_Click(object sender, RoutedEventArgs e)
        {
            InvokeRoutedEvent(SaveImage, sender);
        }

        private void Setting_Click(object sender, RoutedEventArgs e)
        {
            InvokeRoutedEvent(Setting, sender);
        }

        private void Help_Click(object sender, RoutedEventArgs e)
        {
            InvokeRoutedEvent(Help, sender);
        }

        /// <summary>
        /// InvokeEvent
        /// </summary>
        /// <param name="handler"></param>
        /// <param name="sender"></param>
        public static void InvokeRoutedEvent(RoutedEventHandler handler, object sender)
        {
            // Subscribers get new arguments whose RoutedEvent is Button.ClickEvent, not the
            // original click arguments, so e.Source and e.Handled from the click are not carried
            // over.
            if (handler != null) handler(sender, new RoutedEventArgs { RoutedEvent = Button.ClickEvent });
        }
        #endregion

    }
}
