/*
 * Defines a user control with two bindable dependency properties: TestData, holding a
 * TemperatureTestDataViewModel, and IsUncertaintyTest, a flag that starts false; the markup reads
 * both.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG141_2013 {
    /// <summary>
    /// JJG141_2013_NobleMetalTCDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class JJG141_2013_NobleMetalTCDataDisplay : UserControl {
        /// <summary>
        /// No metadata, so TestData starts as null; the registration is owned by this control type.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(JJG141_2013_NobleMetalTCDataDisplay));

        public TemperatureTestDataViewModel TestData {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        /// <summary>
        /// The default is given explicitly as false, so the unboxing cast in the getter always gets
        /// a bool, even before any binding sets it.
        /// </summary>
        public static readonly DependencyProperty IsUncertaintyTestProperty =
            DependencyProperty.Register("IsUncertaintyTest", typeof(bool), typeof(JJG141_2013_NobleMetalTCDataDisplay), new PropertyMetadata(false));

        /// <summary>
        /// Bindings write through IsUncertaintyTestProperty, so code added to this setter would not
        /// run for bound changes.
        /// </summary>
        public bool IsUncertaintyTest {
            get { return (bool)GetValue(IsUncertaintyTestProperty); }
            set { SetValue(IsUncertaintyTestProperty, value); }
        }

        public JJG141_2013_NobleMetalTCDataDisplay() {
            this.InitializeComponent();
        }
    }
}
