/*
 * Defines a user control whose one bindable property, TestData, carries a
 * TemperatureTestDataViewModel into its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG1164_2019 {
    /// <summary>
    /// JJG1164_2019_InfraredEarThermometerDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class JJG1164_2019_InfraredEarThermometerDataDisplay : UserControl {
        /// <summary>
        /// Registered against this control's own type, so the same "TestData" name on other
        /// controls does not clash.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(JJG1164_2019_InfraredEarThermometerDataDisplay));

        /// <summary>
        /// With no metadata given, the getter returns null until something sets or binds the value;
        /// the cast accepts null.
        /// </summary>
        public TemperatureTestDataViewModel TestData {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        public JJG1164_2019_InfraredEarThermometerDataDisplay() {
            this.InitializeComponent();
        }
    }
}
