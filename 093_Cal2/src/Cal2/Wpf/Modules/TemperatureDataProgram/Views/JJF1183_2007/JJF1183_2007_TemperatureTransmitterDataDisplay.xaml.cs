/*
 * UserControl code-behind adding a single dependency property, TestData, typed as
 * TemperatureTestDataViewModel so XAML can bind a test data model to it.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJF1183_2007
{
    /// <summary>
    /// JJF1183_2007_TemperatureTransmitterDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class JJF1183_2007_TemperatureTransmitterDataDisplay : UserControl
    {
        public JJF1183_2007_TemperatureTransmitterDataDisplay()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty TestDataProperty = DependencyProperty
    .Register("TestData", typeof(TemperatureTestDataViewModel), typeof(JJF1183_2007_TemperatureTransmitterDataDisplay));
        /// <summary>
        /// The wrapper only calls GetValue and SetValue, since WPF bindings bypass it; extra logic
        /// here would not run for bound values.
        /// </summary>
        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }
    }
}
