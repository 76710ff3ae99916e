using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Cal2.DomainModel;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJF1908_2021
{
    /// <summary>
    /// JJF1908_2021_BimetalThermometerDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class JJF1908_2021_BimetalThermometerDataDisplay : UserControl
    {
        public JJF1908_2021_BimetalThermometerDataDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Main measurement data for this standard; null until bound.
        /// </summary>
        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for TestData.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(JJF1908_2021_BimetalThermometerDataDisplay), new PropertyMetadata((object)null));

        /// <summary>
        /// A separate data set beside TestData; each can be null independently, so bindings must
        /// handle either being empty.
        /// </summary>
        public TemperatureTestDataViewModel SwitchTestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
            set { SetValue(SwitchTestDataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SwitchTestData.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SwitchTestDataProperty =
            DependencyProperty.Register("SwitchTestData", typeof(TemperatureTestDataViewModel), typeof(JJF1908_2021_BimetalThermometerDataDisplay), new PropertyMetadata((object)null));
    }
}
