/*
 * Exposes three TemperatureTestDataViewModel dependency properties, for general, switch and
 * thermal-simulation test data, that this user control's markup can bind to. Constructing the
 * control only loads that markup.
 */
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Cal2.Windows.UI;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JBT8450_2005
{
    /// <summary>
    /// JBT8450_2005_TransformerWindingThermometerDataDisplay.xaml 的交互逻辑
    /// </summary>  
    public partial class JBT8450_2005_TransformerWindingThermometerDataDisplay : UserControl
    {
        public JBT8450_2005_TransformerWindingThermometerDataDisplay()
        {
            InitializeComponent();

        }

        #region properties
        public TemperatureTestDataViewModel TestData
        {
            // Returns null until a value is set or bound, since the metadata default is null.
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(JBT8450_2005_TransformerWindingThermometerDataDisplay), new PropertyMetadata(null));
        
        public TemperatureTestDataViewModel SwitchTestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
            set { SetValue(SwitchTestDataProperty, value); }
        }
        /// <summary>
        /// XAML bindings and setters go through this registered property rather than the CLR
        /// wrapper, so logic added to the wrapper would not run for them.
        /// </summary>
        public static readonly DependencyProperty SwitchTestDataProperty =
            DependencyProperty.Register("SwitchTestData", typeof(TemperatureTestDataViewModel), typeof(JBT8450_2005_TransformerWindingThermometerDataDisplay), new PropertyMetadata(null));

        public TemperatureTestDataViewModel ThermalSimulationTestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(ThermalSimulationTestDataProperty); }
            set { SetValue(ThermalSimulationTestDataProperty, value); }
        }
        /// <summary>
        /// All three defaults here are null, so an unset ThermalSimulationTestData reads as null.
        /// </summary>
        public static readonly DependencyProperty ThermalSimulationTestDataProperty =
            DependencyProperty.Register("ThermalSimulationTestData", typeof(TemperatureTestDataViewModel), typeof(JBT8450_2005_TransformerWindingThermometerDataDisplay), new PropertyMetadata(null));
        #endregion
        

    }
}
