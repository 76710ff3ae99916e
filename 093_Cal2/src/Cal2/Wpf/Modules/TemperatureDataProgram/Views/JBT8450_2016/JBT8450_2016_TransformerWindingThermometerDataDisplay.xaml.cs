/*
 * Exposes four dependency properties of type TemperatureTestDataViewModel, including one for
 * teletransmission signal data, for this user control's markup to bind. Each defaults to null, and
 * the code adds nothing beyond loading the markup.
 */
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Cal2.Windows.UI;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JBT8450_2016
{
    /// <summary>
    /// JBT8450_2016_TransformerWindingThermometerDataDisplay.xaml 的交互逻辑
    /// </summary>  
    public partial class JBT8450_2016_TransformerWindingThermometerDataDisplay : UserControl
    {
        public JBT8450_2016_TransformerWindingThermometerDataDisplay()
        {
            InitializeComponent();

        }

        #region properties
        public TemperatureTestDataViewModel TestData
        {
            // The getter casts whatever is stored; with no value set, it yields the null default.
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(JBT8450_2016_TransformerWindingThermometerDataDisplay), new PropertyMetadata(null));

        /// <summary>
        /// TeletransmissionSignalData follows the same pattern: a CLR wrapper over the registered
        /// property, so GetValue and SetValue hold the value instead of a backing field.
        /// </summary>
        public TemperatureTestDataViewModel TeletransmissionSignalData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TeletransmissionSignalDataProperty); }
            set { SetValue(TeletransmissionSignalDataProperty, value); }
        }
        /// <summary>
        /// Registered with this control type as owner, so the value is stored per instance and can
        /// be the target of a binding.
        /// </summary>
        public static readonly DependencyProperty TeletransmissionSignalDataProperty =
            DependencyProperty.Register("TeletransmissionSignalData", typeof(TemperatureTestDataViewModel), typeof(JBT8450_2016_TransformerWindingThermometerDataDisplay), new PropertyMetadata(null));

        public TemperatureTestDataViewModel SwitchTestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
            set { SetValue(SwitchTestDataProperty, value); }
        }
        /// <summary>
        /// WPF bindings read and write through the registered property directly, so any logic
        /// placed in the wrapper's setter would be skipped for them.
        /// </summary>
        public static readonly DependencyProperty SwitchTestDataProperty =
            DependencyProperty.Register("SwitchTestData", typeof(TemperatureTestDataViewModel), typeof(JBT8450_2016_TransformerWindingThermometerDataDisplay), new PropertyMetadata(null));

        public TemperatureTestDataViewModel ThermalSimulationTestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(ThermalSimulationTestDataProperty); }
            set { SetValue(ThermalSimulationTestDataProperty, value); }
        }
        public static readonly DependencyProperty ThermalSimulationTestDataProperty =
            DependencyProperty.Register("ThermalSimulationTestData", typeof(TemperatureTestDataViewModel), typeof(JBT8450_2016_TransformerWindingThermometerDataDisplay), new PropertyMetadata(null));
        #endregion
        

    }
}
