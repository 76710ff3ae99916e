/*
 * Holds three dependency properties, each typed TemperatureTestDataViewModel, that callers or
 * bindings set to feed test data into this user control's markup. Apart from these properties, the
 * code only loads that markup.
 */
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Cal2.Windows.UI;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JBT6302_2016
{
    /// <summary>
    /// JBT6302_2016_TransformerOilThermometerDataDisplay.xaml 的交互逻辑
    /// </summary>  
    public partial class JBT6302_2016_TransformerOilThermometerDataDisplay : UserControl
    {
        public JBT6302_2016_TransformerOilThermometerDataDisplay()
        {
            InitializeComponent();

        }

        #region properties
        public TemperatureTestDataViewModel TestData
        {
            // The getter casts the stored value and returns null until TestData is set, because
            // the registered default is null.
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }
        /// <summary>
        /// Registering under the name "TestData", with this control as owner, lets XAML bind to the
        /// property; the name string has to match the CLR wrapper.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(JBT6302_2016_TransformerOilThermometerDataDisplay), new PropertyMetadata(null));
        
        public TemperatureTestDataViewModel SwitchTestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
            set { SetValue(SwitchTestDataProperty, value); }
        }
        public static readonly DependencyProperty SwitchTestDataProperty =
            DependencyProperty.Register("SwitchTestData", typeof(TemperatureTestDataViewModel), typeof(JBT6302_2016_TransformerOilThermometerDataDisplay), new PropertyMetadata(null));

        public TemperatureTestDataViewModel ThermalSimulationTestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(ThermalSimulationTestDataProperty); }
            set { SetValue(ThermalSimulationTestDataProperty, value); }
        }
        /// <summary>
        /// Unlike the other two, this default is a ready-made view model with IsExistData set to
        /// false. WPF creates it once at registration, and every instance that never sets the
        /// property shares that one object.
        /// </summary>
        public static readonly DependencyProperty ThermalSimulationTestDataProperty =
            DependencyProperty.Register("ThermalSimulationTestData", typeof(TemperatureTestDataViewModel), typeof(JBT6302_2016_TransformerOilThermometerDataDisplay), new PropertyMetadata(new TemperatureTestDataViewModel { IsExistData = false }));
        #endregion
        

    }
}
