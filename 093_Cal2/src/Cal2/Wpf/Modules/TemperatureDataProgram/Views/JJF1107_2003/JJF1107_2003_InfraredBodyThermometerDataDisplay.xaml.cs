/*
 * Code-behind for a UserControl that exposes one bindable TestData property holding a
 * TemperatureTestDataViewModel, for its XAML or a parent to set.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJF1107_2003
{
    /// <summary>
    /// JJF1107_2003_InfraredBodyThermometerDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class JJF1107_2003_InfraredBodyThermometerDataDisplay : UserControl
    {
        public JJF1107_2003_InfraredBodyThermometerDataDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so the default is null and no change callback runs;
        /// bindings set it through this field, not the wrapper.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(JJF1107_2003_InfraredBodyThermometerDataDisplay));

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }
    }
}
