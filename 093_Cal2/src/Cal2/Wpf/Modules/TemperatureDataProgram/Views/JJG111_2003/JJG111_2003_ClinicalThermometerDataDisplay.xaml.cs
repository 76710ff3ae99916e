/*
 * UserControl code-behind exposing TestData and SwitchTestData, two dependency properties of type
 * TemperatureTestDataViewModel that its XAML or a host can bind.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG111_2003
{
    /// <summary>
    /// JJG111_2003_ClinicalThermometerDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class JJG111_2003_ClinicalThermometerDataDisplay : UserControl
    {
        public JJG111_2003_ClinicalThermometerDataDisplay()
        {
            InitializeComponent();

        }
        /// <summary>
        /// No PropertyMetadata is passed, so the value defaults to null and a change raises no
        /// callback here.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(JJG111_2003_ClinicalThermometerDataDisplay));

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        /// <summary>
        /// Separate from TestData; each keeps its own value, so the same or different view models
        /// can be bound to the two.
        /// </summary>
        public static readonly DependencyProperty SwitchTestDataProperty = DependencyProperty.Register("SwitchTestData", typeof(TemperatureTestDataViewModel), typeof(JJG111_2003_ClinicalThermometerDataDisplay));

        public TemperatureTestDataViewModel SwitchTestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
            set { SetValue(SwitchTestDataProperty, value); }
        }

       
    }
}
