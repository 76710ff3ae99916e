/*
 * Code-behind for a user control that loads its XAML content and exposes TestData, SwitchTestData
 * and IsNoEditing as dependency properties. None of the three registrations supplies a change
 * callback. This control therefore computes nothing from SwitchTestData, and setting any of them
 * only stores the value.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// JJF1909_2021_PressureFilledThermometerDataDisplayWithRoundTrip.xaml 的交互逻辑
    /// </summary>
    public partial class JJF1909_2021_PressureFilledThermometerDataDisplayWithRoundTrip : UserControl
    {
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel),
            typeof(JJF1909_2021_PressureFilledThermometerDataDisplayWithRoundTrip), new PropertyMetadata(null));
        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        /// <summary>
        /// SwitchTestData is registered with metadata that has only a null default, so changing it
        /// runs no code in this class.
        /// </summary>
        public static readonly DependencyProperty SwitchTestDataProperty =
            DependencyProperty.Register("SwitchTestData", typeof(TemperatureTestDataViewModel),
            typeof(JJF1909_2021_PressureFilledThermometerDataDisplayWithRoundTrip), new PropertyMetadata(null));
        public TemperatureTestDataViewModel SwitchTestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
            set { SetValue(SwitchTestDataProperty, value); }
        }

        /// <summary>
        /// IsNoEditing defaults to false when no value has been set.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty =
            DependencyProperty.Register("IsNoEditing", typeof(bool), 
            typeof(JJF1909_2021_PressureFilledThermometerDataDisplayWithRoundTrip), new PropertyMetadata(false));
        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }

        public JJF1909_2021_PressureFilledThermometerDataDisplayWithRoundTrip()
        {
            // Loads the XAML part of this partial class before anything uses its named elements.
            InitializeComponent();
        }
    }
}
