/*
 * Defines a user control with two bindable dependency properties, TestData and SwitchTestData,
 * both typed as TemperatureTestDataViewModel, so markup can feed it two sets of test data; the
 * constructor only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG1162_2019 {
    /// <summary>
    /// JJG1162_2019_MedicalElectronicThermometerDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class JJG1162_2019_MedicalElectronicThermometerDataDisplay : UserControl{

        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue; bindings write through
        /// TestDataProperty directly, so logic added to this setter would be skipped.
        /// </summary>
        public TemperatureTestDataViewModel TestData {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(JJG1162_2019_MedicalElectronicThermometerDataDisplay));

        /// <summary>
        /// Shows medical electronic thermometer data through the TestData and SwitchTestData slots.
        /// Both properties default to null and are filled by the host window's binding.
        /// </summary>
        public JJG1162_2019_MedicalElectronicThermometerDataDisplay() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Registered with no metadata, so its value starts as null; the "SwitchTestData" string
        /// must stay equal to the property name for bindings to resolve.
        /// </summary>
        public static readonly DependencyProperty SwitchTestDataProperty = DependencyProperty.Register("SwitchTestData", typeof(TemperatureTestDataViewModel), typeof(JJG1162_2019_MedicalElectronicThermometerDataDisplay));

        public TemperatureTestDataViewModel SwitchTestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
            set { SetValue(SwitchTestDataProperty, value); }
        }
    }
}
