/*
 * Defines a user control that takes a TemperatureTestDataViewModel through its bindable TestData
 * property and shows it through its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG130_2011 {
    /// <summary>
    /// JJG130_2011_GlassLiquidThermometerDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class JJG130_2011_GlassLiquidThermometerDataDisplay : UserControl {
        /// <summary>
        /// No metadata is supplied, so the default is null and no change callback runs when the
        /// value changes.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(JJG130_2011_GlassLiquidThermometerDataDisplay));

        /// <summary>
        /// Bindings bypass this wrapper and call SetValue on TestDataProperty, so the setter should
        /// keep doing nothing else.
        /// </summary>
        public TemperatureTestDataViewModel TestData {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        public JJG130_2011_GlassLiquidThermometerDataDisplay() {
            this.InitializeComponent();
        }
    }
}
