/*
 * UserControl code-behind with two bindable dependency properties, TestData and SwitchTestData,
 * both of type TemperatureTestDataViewModel, so its XAML can present two separate test data
 * models.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJF1632_2017
{
    /// <summary>
    /// TemperatureSwitchDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class TemperatureSwitchDataDisplay : UserControl
    {
        public TemperatureSwitchDataDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata: the default is null and there is no change callback, so the
        /// control runs no code when it is set.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty = DependencyProperty
    .Register("TestData", typeof(TemperatureTestDataViewModel), typeof(TemperatureSwitchDataDisplay));
        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        /// <summary>
        /// Same shape as TestData but a separate property; binding one does not affect the other.
        /// </summary>
        public static readonly DependencyProperty SwitchTestDataProperty = DependencyProperty
  .Register("SwitchTestData", typeof(TemperatureTestDataViewModel), typeof(TemperatureSwitchDataDisplay));
        public TemperatureTestDataViewModel SwitchTestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
            set { SetValue(SwitchTestDataProperty, value); }
        }
    }
}
