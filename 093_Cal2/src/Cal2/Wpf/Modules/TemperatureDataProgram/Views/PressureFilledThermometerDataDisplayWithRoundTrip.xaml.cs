/*
 * Code-behind for a user control that holds two independent TemperatureTestDataViewModel
 * references, TestData and SwitchTestData, and an IsNoEditing flag that defaults to false. Unlike
 * the other TestData display controls here, it registers no IsUncertaintyTest property. Nothing in
 * the class reacts to changes; it only stores the values for whatever binds to them.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// PressureFilledThermometerDataDisplayWithRoundTrip.xaml 的交互逻辑
    /// </summary>
    public partial class PressureFilledThermometerDataDisplayWithRoundTrip : UserControl
    {
        public PressureFilledThermometerDataDisplayWithRoundTrip()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty TestDataProperty =
           DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(PressureFilledThermometerDataDisplayWithRoundTrip));

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }
        /// <summary>
        /// SwitchTestData has its own registration and storage, so setting it never changes
        /// TestData even though both share the view model type; both default to null.
        /// </summary>
        public static readonly DependencyProperty SwitchTestDataProperty =
          DependencyProperty.Register("SwitchTestData", typeof(TemperatureTestDataViewModel), typeof(PressureFilledThermometerDataDisplayWithRoundTrip));

        public TemperatureTestDataViewModel SwitchTestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
            set { SetValue(SwitchTestDataProperty, value); }
        }


        public static readonly DependencyProperty IsNoEditingProperty =
           DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(PressureFilledThermometerDataDisplayWithRoundTrip), new UIPropertyMetadata(false));

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }
    }
}
