/*
 * UserControl that exposes two dependency properties, TestData and SwitchTestData. Both are typed
 * TemperatureTestDataViewModel and start as null, so a parent view can bind test data into the
 * control through its XAML.
 */
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.TemperatureSwitch
{
    /// <summary>
    /// TemperatureSwitchDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class TemperatureSwitchDataDisplay : UserControl
    {
        /// <summary>
        /// The registered name "TestData" must match the CLR wrapper below for XAML bindings to
        /// resolve. The PropertyMetadata gives a null default and no change callback, so setting
        /// the value only updates bindings.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register
            ("TestData", typeof(TemperatureTestDataViewModel), typeof(TemperatureSwitchDataDisplay),
            new PropertyMetadata(null));

        public static readonly DependencyProperty SwitchTestDataProperty = DependencyProperty.Register
            ("SwitchTestData", typeof(TemperatureTestDataViewModel), typeof(TemperatureSwitchDataDisplay),
            new PropertyMetadata(null));

        public TemperatureSwitchDataDisplay()
        {
            InitializeComponent();

        }

        /// <summary>
        /// WPF bindings and styles call GetValue and SetValue on TestDataProperty directly and
        /// bypass this wrapper, so code added to the accessors would not run for bound values.
        /// </summary>
        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }
        /// <summary>
        /// Shares its type with TestData but uses a separate store, so either one can be null while
        /// the other holds a view model.
        /// </summary>
        public TemperatureTestDataViewModel SwitchTestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
            set { SetValue(SwitchTestDataProperty, value); }
        }
    }
}
