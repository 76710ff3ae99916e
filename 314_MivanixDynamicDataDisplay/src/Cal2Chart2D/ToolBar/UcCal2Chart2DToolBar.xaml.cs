/*
 * Provides the collapsible toolbar overlaid on the top-left of a chart plotter's central grid. Its
 * buttons do not act on the chart themselves; each click handler forwards to a plain event that
 * the host subscribes to. IsToolBarExpanded drives SetIsToolBarExpanded, which swaps the expanded
 * and collapsed panels and animates the width and height of the bdrToolBar border in sequence,
 * while Initialize applies the starting state without animation. Three boolean dependency
 * properties describe the X axis as time span or date time, and their callbacks raise
 * XMappingTimeSpan or XMappingDateTime so the host can switch the axis mapping.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Research.DynamicDataDisplay;
using Cal2.DynamicDataDisplay.Interfaces;

namespace Cal2.DynamicDataDisplay.Cal2Chart2D.ToolBar
{
    /// <summary>
    /// UcCal2Chart2DToolBar.xaml 的交互逻辑
    /// </summary>
    public partial class UcCal2Chart2DToolBar : UserControl, IChartPlotterElement
    {
        #region 构造方法

        public UcCal2Chart2DToolBar()
        {
            InitializeComponent();

            Initialize();
        }

        #endregion

        #region ToolBar 动画相关参数

        /// <summary>
        /// Sizes in device-independent pixels for bdrToolBar: collapsed it is 0 wide and 6 high,
        /// expanded it is 420 by 46.
        /// </summary>
        private const int TOOLBAR_WIDTH_START = 0;
        private const int TOOLBAR_WIDTH_END = 420;

        private const int TOOLBAR_HEIGHT_START = 6;
        private const int TOOLBAR_HEIGHT_END = 46;

        /// <summary>
        /// Durations in milliseconds: width changes over 150 ms and height over 100 ms.
        /// </summary>
        private const int TOOLBAR_WIDTH_ANIMATION_DURING = 150;
        private const int TOOLBAR_HEIGHT_ANIMATION_DURING = 100;

        private const int TOOLBAR_ANIMATION_START_DELAY = 0;    //动画开始时延
        /// <summary>
        /// Gap in milliseconds between the end of the first animation and the start of the second.
        /// For example, when expanding, width runs from 0 to 150 ms, and height starts at 150 + 50
        /// = 200 ms and ends at 300 ms. When collapsing, height runs from 0 to 100 ms, and width
        /// starts at 100 + 50 = 150 ms and ends at 300 ms.
        /// </summary>
        private const int TOOLBAR_ANIMATION_MIDDLE_DELAY = 50;    //展开和收起切换时延

        #endregion

        #region 声明路由事件

        public event RoutedEventHandler FitScreenFull;

        public event RoutedEventHandler FitScreenWidth;

        public event RoutedEventHandler FitScreenHeight;

        /// <summary>
        /// Raised with the DependencyPropertyChangedEventArgs of whichever property caused it, so
        /// handlers can tell the source apart by e.Property.
        /// </summary>
        public event DependencyPropertyChangedEventHandler XMappingTimeSpan;

        public event DependencyPropertyChangedEventHandler XMappingDateTime;

        public event RoutedEventHandler Import;

        public event RoutedEventHandler Export;

        public event RoutedEventHandler ExportExcel;

        public event RoutedEventHandler CopyScreen;

        public event RoutedEventHandler SaveImage;

        public event RoutedEventHandler Setting;

        public event RoutedEventHandler Help;

        #endregion

        #region IsToolBarExpanded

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
        /// Registered under the name IsToolBarExpanded even though the field is IsExpandedProperty;
        /// XAML and bindings must use the registered name. The default is collapsed.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register(
            "IsToolBarExpanded",
            typeof(bool),
            typeof(UcCal2Chart2DToolBar),
            new PropertyMetadata(
                false,
                OnIsExpandedPropertyChanged
            )
        );

        #endregion

        #region IsDateTimeOrTimeSpanHorizontalAxis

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

        public static readonly DependencyProperty IsDateTimeOrTimeSpanHorizontalAxisProperty = DependencyProperty.Register(
            "IsDateTimeOrTimeSpanHorizontalAxis",
            typeof(bool),
            typeof(UcCal2Chart2DToolBar),
            new FrameworkPropertyMetadata(
                false,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnIsDateTimeOrTimeSpanHorizontalAxisPropertyChanged
            )
        );

        #endregion

        #region IsXMappingTimeSpan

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
        /// Defaults to true, whereas IsXMappingDateTime defaults to false, so the time span mapping
        /// is the starting choice.
        /// </summary>
        public static readonly DependencyProperty IsXMappingTimeSpanProperty = DependencyProperty.Register(
            "IsXMappingTimeSpan",
            typeof(bool),
            typeof(UcCal2Chart2DToolBar),
            new PropertyMetadata(
                true,
                OnPropertyChanged
            )
        );

        #endregion

        #region IsXMappingDateTime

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

        public static readonly DependencyProperty IsXMappingDateTimeProperty = DependencyProperty.Register(
            "IsXMappingDateTime",
            typeof(bool),
            typeof(UcCal2Chart2DToolBar),
            new PropertyMetadata(
                false,
                OnPropertyChanged
            )
        );

        #endregion

        private static void OnIsExpandedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcCal2Chart2DToolBar toolBar = d as UcCal2Chart2DToolBar;

            // WPF calls this only when the value actually changes, so each change to
            // IsToolBarExpanded takes the animated path exactly once.
            if (e.NewValue != null && e.NewValue is bool)
            {
                bool i = (bool)e.NewValue;
                toolBar.SetIsToolBarExpanded(i, true);
            }
        }

        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcCal2Chart2DToolBar toolBar = d as UcCal2Chart2DToolBar;

            if (e.NewValue != null && e.NewValue is bool)
            {
                bool i = (bool)e.NewValue;
                // Only a change to true raises an event; setting either flag back to false raises
                // nothing, so clearing a mapping never notifies the host.
                if (i)
                {
                    if(e.Property == IsXMappingTimeSpanProperty)
                        InvokePropertyChangedEvent(toolBar.XMappingTimeSpan, toolBar, e);
                    else if (e.Property == IsXMappingDateTimeProperty)
                        InvokePropertyChangedEvent(toolBar.XMappingDateTime, toolBar, e);
                }
            }
        }

        private static void OnIsDateTimeOrTimeSpanHorizontalAxisPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcCal2Chart2DToolBar toolBar = d as UcCal2Chart2DToolBar;

            if (e.NewValue != null && e.NewValue is bool)
            {
                bool i = (bool)e.NewValue;
                // True maps to the date-time event and false to the time-span event. The args
                // passed on carry IsDateTimeOrTimeSpanHorizontalAxisProperty as e.Property, not
                // either mapping property, and the mapping flags themselves are left unchanged.
                if (i)
                    InvokePropertyChangedEvent(toolBar.XMappingDateTime, toolBar, e);
                else
                    InvokePropertyChangedEvent(toolBar.XMappingTimeSpan, toolBar, e);
            }
        }

        #region 动画执行方法
        /// <summary>
        /// 动画方式显示出工具栏
        /// </summary>
        /// <param name="element">动画执行图层实例</param>
        /// <param name="dp">动画属性依赖属性</param>
        /// <param name="to">目标值</param>
        /// <param name="durationMillionSecond">动画时长（毫秒）</param>
        /// <param name="beginMillionSecond">动画开始时延（毫秒）</param>
        public static void ScaleEasingAnimationShow(FrameworkElement element, DependencyProperty dp, double? to, int durationMillionSecond, int beginMillionSecond)
        {
            // PowerEase with power 5 in EaseInOut mode starts and ends slowly, with most of the
            // change in the middle. No From is set, so each run starts at the property's current
            // animated value. BeginAnimation with its default handoff replaces any animation
            // already running on that property, so collapsing mid-expansion continues from the
            // current size. The default HoldEnd fill keeps the final value after the run, and that
            // value then overrides any local Width or Height. The lock only serialises callers
            // that lock the same element.
            lock (element)
            {
                //动画以缓动形式变化
                EasingFunctionBase easeInOut = new PowerEase
                {
                    EasingMode = EasingMode.EaseInOut,
                    Power = 5
                };
                //double类型动画效果
                DoubleAnimation animation = new DoubleAnimation
                {
                    To = to,

                    //tell the animation the easing function to use
                    EasingFunction = easeInOut,
                    //variable duration
                    Duration = new TimeSpan(0, 0, 0, 0, durationMillionSecond),
                    BeginTime = new TimeSpan(0, 0, 0, 0, beginMillionSecond),
                };
                //由于不是依附性属性所以需要调用BeginAnimation执行动画，第一个参数是动画执行依赖属性，第二个参数是动画对象
                element.BeginAnimation(dp, animation);
            }
        }

        #endregion

        #region 方法实现

        private void Initialize()
        {
            this.DataContext = this;

            // Applies the default collapsed state without animation; the border is not loaded yet
            // in the constructor, so SetIsToolBarExpanded writes its start size directly.
            SetIsToolBarExpanded(IsToolBarExpanded, false);
        }

        /// <summary>
        /// 设置ToolBar动画和可见性
        /// </summary>
        /// <param name="isToolBarExpanded"></param>
        /// <param name="useAnimation"></param>
        private void SetIsToolBarExpanded(bool isToolBarExpanded, bool useAnimation)
        {
            if (isToolBarExpanded)
            {
                // When expanding, the panels swap at once and the border then grows: width first,
                // then height after the middle delay.
                bdrExpanded.Visibility = Visibility.Visible;
                bdrCollapsed.Visibility = Visibility.Hidden;

                if (useAnimation)
                {
                    ScaleEasingAnimationShow(bdrToolBar, WidthProperty, TOOLBAR_WIDTH_END, TOOLBAR_WIDTH_ANIMATION_DURING, 0);
                    ScaleEasingAnimationShow(bdrToolBar, HeightProperty, TOOLBAR_HEIGHT_END, TOOLBAR_HEIGHT_ANIMATION_DURING, TOOLBAR_WIDTH_ANIMATION_DURING + TOOLBAR_ANIMATION_MIDDLE_DELAY);
                }
            }
            else
            {
                if (useAnimation)
                {
                    // Collapsing reverses the order, shrinking height first and width afterwards.
                    // The animations run asynchronously, so the panel swap below happens right
                    // away rather than after they finish.
                    ScaleEasingAnimationShow(bdrToolBar, HeightProperty, TOOLBAR_HEIGHT_START, TOOLBAR_HEIGHT_ANIMATION_DURING, 0);
                    ScaleEasingAnimationShow(bdrToolBar, WidthProperty, TOOLBAR_WIDTH_START, TOOLBAR_WIDTH_ANIMATION_DURING, TOOLBAR_HEIGHT_ANIMATION_DURING + TOOLBAR_ANIMATION_MIDDLE_DELAY);
                }
                bdrExpanded.Visibility = Visibility.Hidden;
                bdrCollapsed.Visibility = Visibility.Visible;

                // Before the border is loaded, the size is set directly, which gives the start
                // size when this is called from the constructor without animation; once the border
                // is loaded, sizing is left to the animations.
                if (!bdrToolBar.IsLoaded)
                {
                    bdrToolBar.Width = TOOLBAR_WIDTH_START;
                    bdrToolBar.Height = TOOLBAR_HEIGHT_START;
                }
            }
        }

        /// <summary>
        /// Calls the handler only when something is subscribed, passing the original change args
        /// through unchanged.
        /// </summary>
        private static void InvokePropertyChangedEvent(DependencyPropertyChangedEventHandler handler, object sender, DependencyPropertyChangedEventArgs e)
        {
            if (handler != null)
                handler(sender, e);
        }

        /// <summary>
        /// Invokes the handler only when something is subscribed, directly as a delegate with fresh
        /// args tagged as ButtonBase.ClickEvent. Nothing is routed through the element tree, so
        /// setting Handled on these args affects no other listener.
        /// </summary>
        public static void InvokeRoutedEvent(System.Windows.RoutedEventHandler handler, object sender)
        {
            if (handler != null)
                handler(sender, new RoutedEventArgs() { RoutedEvent = System.Windows.Controls.Primitives.ButtonBase.ClickEvent });

        }

        #endregion

        #region 事件处理

        private void Expand_Click(object sender, RoutedEventArgs e)
        {
            // Only sets the property; the change callback runs the animation, and a click while
            // already expanded changes nothing.
            IsToolBarExpanded = true;
        }

        private void Collapse_Click(object sender, RoutedEventArgs e)
        {
            IsToolBarExpanded = false;
        }

        private void FitScreenFull_Click(object sender, RoutedEventArgs e)
        {
            // Each forwarding handler passes the clicked element, not the toolbar, as sender.
            InvokeRoutedEvent(this.FitScreenFull, sender);
        }

        private void FitScreenWidth_Click(object sender, RoutedEventArgs e)
        {
            InvokeRoutedEvent(this.FitScreenWidth, sender);
        }

        private void FitScreenHeight_Click(object sender, RoutedEventArgs e)
        {
            InvokeRoutedEvent(this.FitScreenHeight, sender);
        }

        private void ImportChartData_Click(object sender, RoutedEventArgs e)
        {
            InvokeRoutedEvent(this.Import, sender);
        }

        private void ExportChartData_Click(object sender, RoutedEventArgs e)
        {
            InvokeRoutedEvent(this.Export, sender);
        }

        private void ExportExcel_Click(object sender, RoutedEventArgs e)
        {
            InvokeRoutedEvent(this.ExportExcel, sender);
        }

        private void CopyScreen_Click(object sender, RoutedEventArgs e)
        {
            InvokeRoutedEvent(this.CopyScreen, sender);
        }

        private void SaveImage_Click(object sender, RoutedEventArgs e)
        {
            InvokeRoutedEvent(this.SaveImage, sender);
        }

        private void Setting_Click(object sender, RoutedEventArgs e)
        {
            InvokeRoutedEvent(this.Setting, sender);
        }

        private void Help_Click(object sender, RoutedEventArgs e)
        {
            InvokeRoutedEvent(this.Help, sender);
        }


        #endregion

        #region IChartPlotterElement 接口实现

        private UcCal2Chart2DPlotter _ChartPlotter;

        public IChartPlotter ChartPlotter
        {
            get { return this._ChartPlotter; }
        }

        public void OnChartPlotterAttached(IChartPlotter chartPlotter)
        {
            // chartPlotter must be a UcCal2Chart2DPlotter; any other type makes the cast null, and
            // the next line throws.
            UcCal2Chart2DPlotter ucChartPlotter = chartPlotter as UcCal2Chart2DPlotter;

            _ChartPlotter = ucChartPlotter;
            ucChartPlotter.plotter.CentralGrid.Children.Add(this);

            this.HorizontalAlignment = HorizontalAlignment.Left;
            this.VerticalAlignment = VerticalAlignment.Top;
            this.Margin = new Thickness(10);
            // Z-index 101 keeps the toolbar below the settings flyout, which uses 102 in the same
            // grid.
            System.Windows.Controls.Panel.SetZIndex(this, 101);

        }

        public void OnChartPlotterDetaching(IChartPlotter chartPlotter)
        {
            UcCal2Chart2DPlotter ucChartPlotter = chartPlotter as UcCal2Chart2DPlotter;

            // Clears the reference before removing the toolbar from the grid, so ChartPlotter
            // returns null once the toolbar is detached.
            _ChartPlotter = null;
            ucChartPlotter.plotter.CentralGrid.Children.Remove(this);
        }

        #endregion
    }
}
