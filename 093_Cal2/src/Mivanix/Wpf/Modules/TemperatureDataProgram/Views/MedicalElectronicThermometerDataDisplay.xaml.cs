/*
 * Code-behind for a user control that loads its XAML content and exposes TestData and IsNoEditing
 * as dependency properties. It also carries SummaryInfoTextBoxHeiht, a plain CLR property. That
 * property starts at 0 and holds whatever value is assigned to it from outside this class.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// MedicalElectronicThermometerDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class MedicalElectronicThermometerDataDisplay : UserControl
    {
        public MedicalElectronicThermometerDataDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// TestData defaults to null and has no change callback, so setting it only stores the view
        /// model for the control's bindings.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(ViewModels.TemperatureTestDataViewModel),
            typeof(MedicalElectronicThermometerDataDisplay), new PropertyMetadata(null));
        public ViewModels.TemperatureTestDataViewModel TestData
        {
            get { return (ViewModels.TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        double _SummaryInfoTextBoxHeiht;
        public double SummaryInfoTextBoxHeiht
        {
            get { return _SummaryInfoTextBoxHeiht; }
            set { _SummaryInfoTextBoxHeiht = value; }
        }

        /// <summary>
        /// Defaults to false. Since there is no change callback, setting it only stores the value.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty =
            DependencyProperty.Register("IsNoEditing", typeof(bool),
            typeof(MedicalElectronicThermometerDataDisplay), new PropertyMetadata(false));

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }
    }
}
