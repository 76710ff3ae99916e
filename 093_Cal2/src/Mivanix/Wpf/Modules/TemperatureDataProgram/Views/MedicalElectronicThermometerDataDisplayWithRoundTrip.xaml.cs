/*
 * Code-behind for a user control that loads its XAML content and exposes two dependency
 * properties, TestData (default null) and IsNoEditing (default false). Neither registration
 * supplies a change callback, so the class runs no code when they change.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// MedicalElectronicThermometerDataDisplayWithRoundTrip.xaml 的交互逻辑
    /// </summary>
    public partial class MedicalElectronicThermometerDataDisplayWithRoundTrip : UserControl
    {
        public MedicalElectronicThermometerDataDisplayWithRoundTrip()
        {
            // InitializeComponent builds the XAML part of this partial class. It has to run before
            // the control's named elements are touched.
            InitializeComponent();
        }

        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(ViewModels.TemperatureTestDataViewModel),
            typeof(MedicalElectronicThermometerDataDisplayWithRoundTrip), new PropertyMetadata(null));
        public ViewModels.TemperatureTestDataViewModel TestData
        {
            get { return (ViewModels.TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        public static readonly DependencyProperty IsNoEditingProperty =
            DependencyProperty.Register("IsNoEditing", typeof(bool), 
            typeof(MedicalElectronicThermometerDataDisplayWithRoundTrip), new PropertyMetadata(false));

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }
    }
}
