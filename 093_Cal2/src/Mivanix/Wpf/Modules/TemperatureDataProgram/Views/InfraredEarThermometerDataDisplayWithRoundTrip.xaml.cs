/*
 * Code-behind for a user control that exposes two dependency properties, TestData and IsNoEditing,
 * and otherwise only builds its XAML-defined content. Neither property has a change callback, so
 * setting either one just stores the value on the control.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// Interaction logic for InfraredEarThermometerDataDisplayWithRoundTrip.xaml
    /// </summary>
    public partial class InfraredEarThermometerDataDisplayWithRoundTrip : UserControl
    {
        public InfraredEarThermometerDataDisplayWithRoundTrip()
        {
            // InitializeComponent loads the XAML part of this partial class. It must run before
            // any named element of the control is used.
            InitializeComponent();
        }

        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(ViewModels.TemperatureTestDataViewModel),
            typeof(InfraredEarThermometerDataDisplayWithRoundTrip), new PropertyMetadata(null));
        public ViewModels.TemperatureTestDataViewModel TestData
        {
            get { return (ViewModels.TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        public static readonly DependencyProperty IsNoEditingProperty =
            DependencyProperty.Register("IsNoEditing", typeof(bool),
            typeof(InfraredEarThermometerDataDisplayWithRoundTrip), new PropertyMetadata(false));

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }
    }
}
