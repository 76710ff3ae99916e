/*
 * Defines a user control with two bindable dependency properties, TestData and SwitchTestData,
 * each holding a TemperatureTestDataViewModel for its markup to display; the constructor only
 * loads that markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG1409_2013 {
    /// <summary>
    /// JJG1409_2013_SurfaceThermometerDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class JJG1409_2013_SurfaceThermometerDataDisplay : UserControl {
        /// <summary>
        /// Registered without metadata, so the value is null until bound and no callback fires on
        /// change.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(JJG1409_2013_SurfaceThermometerDataDisplay));

        public TemperatureTestDataViewModel TestData {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        /// <summary>
        /// Separate property from TestDataProperty, so the two can hold different view models; its
        /// name string must match SwitchTestData for bindings to find it.
        /// </summary>
        public static readonly DependencyProperty SwitchTestDataProperty =
            DependencyProperty.Register("SwitchTestData", typeof(TemperatureTestDataViewModel), typeof(JJG1409_2013_SurfaceThermometerDataDisplay));

        /// <summary>
        /// Plain forwarding wrapper; bindings set the value through SwitchTestDataProperty and
        /// never pass through this setter.
        /// </summary>
        public TemperatureTestDataViewModel SwitchTestData {
            get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
            set { SetValue(SwitchTestDataProperty, value); }
        }

        public JJG1409_2013_SurfaceThermometerDataDisplay() {
            this.InitializeComponent();
        }
    }
}
