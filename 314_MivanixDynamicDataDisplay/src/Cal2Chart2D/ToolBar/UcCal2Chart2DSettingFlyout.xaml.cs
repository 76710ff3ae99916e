/*
 * Provides a settings panel that slides in at the right edge of a chart plotter. Opening and
 * closing are driven by the two-way IsOpen dependency property, whose callback makes the content
 * visible, switches the content's visual state to Show or Hide, and raises IsOpenChanged. The
 * panel joins the plotter's central grid when attached and leaves it when detached, and it is
 * drawn above the toolbar.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System;
using Cal2.DynamicDataDisplay.Interfaces;

namespace Cal2.DynamicDataDisplay.Cal2Chart2D.ToolBar
{
    /// <summary>
    /// UcCal2Chart2DSettingFlyout.xaml 的交互逻辑
    /// </summary>
    public partial class UcCal2Chart2DSettingFlyout : UserControl, IChartPlotterElement
    {
        /// <summary>
        /// 淡出结束动画结束后改变Visibility
        /// </summary>
        ObjectAnimationUsingKeyFrames visibilityHiddenAnimation;

        private UcCal2Chart2DPlotter _ChartPlotter;

        public UcCal2Chart2DSettingFlyout()
        {
            InitializeComponent();

            Initialize();
        }

        private void Initialize()
        {
            // Bindings inside the control's XAML that have no explicit source resolve against the
            // control's own properties.
            this.DataContext = this;

            this.Width = 300;

            #region 动画
            // One discrete key frame sets Visibility to Hidden 500 ms after the animation starts.
            // With FillBehavior.Stop, the animated value is dropped once the animation ends, and
            // the local value takes effect again.
            visibilityHiddenAnimation = new ObjectAnimationUsingKeyFrames
            {
                FillBehavior = FillBehavior.Stop,
                AutoReverse = false,
                BeginTime = new TimeSpan(0,0,0,0,500),
            };
            visibilityHiddenAnimation.KeyFrames.Add(new DiscreteObjectKeyFrame(Visibility.Hidden));

            #endregion
        }

        /// <summary>
        /// IsOpen改变时触发该事件
        /// </summary>
        public event EventHandler IsOpenChanged;

        public bool IsOpen
        {
            get
            {
                return (bool)GetValue(IsOpenProperty);
            }
            set
            {
                SetValue(IsOpenProperty, value);
            }
        }

        /// <summary>
        /// 右侧标题的DataTemplate
        /// </summary>
        public DataTemplate HeaderTemplate
        {
            get
            {
                return (DataTemplate)GetValue(HeaderTemplateProperty);
            }
            set
            {
                SetValue(HeaderTemplateProperty, value);
            }
        }

        /// <summary>
        /// Defaults to closed and binds two-way by default, so a binding on IsOpen receives values
        /// that are set in code.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            "IsOpen",
            typeof(bool),
            typeof(UcCal2Chart2DSettingFlyout),
            new FrameworkPropertyMetadata(
                false,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnIsOpenPropertyChanged
            )
        );

        public static readonly DependencyProperty HeaderTemplateProperty = DependencyProperty.Register(
            "HeaderTemplate",
            typeof(DataTemplate),
            typeof(UcCal2Chart2DSettingFlyout)
        );

        private static void OnIsOpenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcCal2Chart2DSettingFlyout flyout = d as UcCal2Chart2DSettingFlyout;

            if (e.NewValue != null && e.NewValue is bool)
            {
                bool i = (bool)e.NewValue;

                if (i)
                {
                    // Visibility is set before the Show transition so the content can be seen
                    // while it plays; closing only plays Hide and does not change Visibility here.
                    flyout.ccView.Visibility = Visibility.Visible;
                }

                VisualStateManager.GoToState(flyout.ccView, (!i) ? "Hide" : "Show", true);
            }

            // Raised after the visual state change, for opening and closing alike.
            if (flyout.IsOpenChanged != null)
            {
                flyout.IsOpenChanged(flyout, EventArgs.Empty);
            }

        }


        #region IChartPlotterElement 接口实现

        public IChartPlotter ChartPlotter
        {
            get { return this._ChartPlotter; }
        }

        public void OnChartPlotterAttached(IChartPlotter chartPlotter)
        {
            // The plotter must be a UcCal2Chart2DPlotter: any other type makes the cast null, and
            // the next call to its grid throws.
            UcCal2Chart2DPlotter ucChartPlotter = chartPlotter as UcCal2Chart2DPlotter;

            _ChartPlotter = ucChartPlotter;
            ucChartPlotter.plotter.CentralGrid.Children.Add(this);
            this.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            this.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            // Z-index 102 keeps the flyout above the toolbar, which uses 101 in the same grid.
            System.Windows.Controls.Panel.SetZIndex(this, 102);
        }

        public void OnChartPlotterDetaching(IChartPlotter chartPlotter)
        {
            UcCal2Chart2DPlotter ucChartPlotter = chartPlotter as UcCal2Chart2DPlotter;

            // Like the toolbar, detaching removes the flyout from the central grid.
            _ChartPlotter = null;
            ucChartPlotter.plotter.CentralGrid.Children.Remove(this);
        }

        #endregion


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("1");
        }

    }

}
