/*
 * A settings panel that overlays the right edge of a TimeAxisLineChart's central grid. It opens
 * and closes through the IsOpen property, which binds two-way by default. A change to IsOpen makes
 * ccView visible when opening, moves ccView to its "Show" or "Hide" visual state, and then raises
 * IsOpenChanged. Attaching adds the control to the plotter's grid with z-index 102, and detaching
 * removes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Selbera.DynamicDataDisplay.Controls.Charts;
using Selbera.DynamicDataDisplay.Controls.Interfaces;

namespace Selbera.DynamicDataDisplay.Controls.ToolBars
{
    /// <summary>
    /// TimeAxisLineChartSettingFlyout.xaml 的交互逻辑
    /// </summary>
    public partial class TimeAxisLineChartSettingFlyout : UserControl, IChartPlotterElement
    {
        /// <summary>
        /// A keyframe animation that sets Visibility to Hidden 500 ms after it begins. With
        /// FillBehavior.Stop, the property reverts to its base value once the animation ends.
        /// </summary>
        private ObjectAnimationUsingKeyFrames visibilityHiddenAnimation;

        /// <summary>
        /// TimeAxisLineChartSettingFlyout
        /// </summary>
        public TimeAxisLineChartSettingFlyout()
        {
            // InitializeComponent runs before Initialize so the XAML-defined parts exist first.
            InitializeComponent();
            Initialize();
        }
        private void Initialize()
        {
            DataContext = this;
            // Fixed panel width; the height comes from the vertical stretch set on attach.
            Width = 300;


            visibilityHiddenAnimation = new ObjectAnimationUsingKeyFrames
            {
                FillBehavior = FillBehavior.Stop,
                AutoReverse = false,
                BeginTime = TimeSpan.FromMilliseconds(500)
            };
            visibilityHiddenAnimation.KeyFrames.Add(new DiscreteObjectKeyFrame(
                Visibility.Hidden));
        }
        /// <summary>
        /// IsOpenChanged
        /// </summary>
        public event EventHandler IsOpenChanged;

        /// <summary>
        /// IsOpen
        /// </summary>
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        /// <summary>
        /// Defaults to closed, and two-way binding lets a bound source see the change when IsOpen
        /// is set from code or XAML.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool),
            typeof(TimeAxisLineChartSettingFlyout),
            new FrameworkPropertyMetadata(false,
            FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenPropertyChanged));

        /// <summary>
        /// HeaderTemplate
        /// </summary>
        public DataTemplate HeaderTemplate
        {
            get { return (DataTemplate)GetValue(HeaderTemplateProperty); }
            set { SetValue(HeaderTemplateProperty, value); }
        }

        /// <summary>
        /// HeaderTemplateProperty
        /// </summary>
        public static readonly DependencyProperty HeaderTemplateProperty =
            DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate),
            typeof(TimeAxisLineChartSettingFlyout));

        /// <summary>
        /// Only actual value changes reach this callback, so IsOpenChanged fires once per open or
        /// close rather than once per assignment.
        /// </summary>
        private static void OnIsOpenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeAxisLineChartSettingFlyout flyout = d as TimeAxisLineChartSettingFlyout;
            if (e.NewValue != null && e.NewValue is bool)
            {
                bool b = (bool)e.NewValue;
                if (b)
                {
                    // Opening makes ccView visible before the state change, so the "Show"
                    // transition has a visible element to animate. Closing leaves visibility to
                    // the "Hide" state.
                    flyout.ccView.Visibility = Visibility.Visible;
                }


                object state = b ? "Show" : "Hide";

                // The names "Show" and "Hide" must match visual states defined for ccView in the
                // XAML. Because transitions are requested, any defined transition animations play.
                VisualStateManager.GoToState(flyout.ccView, state.ToString(), true);
            }
            // Raised after the visual state change, with empty arguments; handlers read the new
            // value from IsOpen.
            if (flyout.IsOpenChanged != null)
            {
                flyout.IsOpenChanged(flyout, EventArgs.Empty);
            }
        }

        #region IPlotterElement Members

        #region ChartPlotter

        private TimeAxisLineChart _ChartPlotter;
        /// <summary>
        /// ChartPlotter
        /// </summary>
        public IChartPlotter ChartPlotter
        {
            get { return _ChartPlotter; }
        }

        #endregion

        /// <summary>
        /// OnPlotterAttached
        /// </summary>
        /// <param name="chartPlotter"></param>
        public void OnChartPlotterAttached(IChartPlotter chartPlotter)
        {
            // The plotter must be a TimeAxisLineChart, because the field's plotter.CentralGrid is
            // dereferenced immediately.
            TimeAxisLineChart _chartPlotter = chartPlotter as TimeAxisLineChart;
            this._ChartPlotter = _chartPlotter;
            this._ChartPlotter.plotter.CentralGrid.Children.Add(this);
            // Right-aligned and stretched vertically, so the 300-wide panel runs the full height
            // of the chart's grid.
            this.HorizontalAlignment = HorizontalAlignment.Right;
            this.VerticalAlignment = VerticalAlignment.Stretch;
            // Z-index 102 puts the flyout above the toolbar's 101.
            Panel.SetZIndex(this, 102);
        }

        /// <summary>
        /// OnPlotterDetaching
        /// </summary>
        /// <param name="chartPlotter"></param>
        public void OnChartPlotterDetaching(IChartPlotter chartPlotter)
        {
            TimeAxisLineChart _chartPlotter = chartPlotter as TimeAxisLineChart;
            // Like the toolbar, detaching removes the flyout from the central grid.
            this._ChartPlotter.plotter.CentralGrid.Children.Remove(this);
            // Removal above goes through this field, so the field can only be cleared after the
            // flyout leaves the grid.
            this._ChartPlotter = null;
        }
        #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("1");
        }
    }
}
