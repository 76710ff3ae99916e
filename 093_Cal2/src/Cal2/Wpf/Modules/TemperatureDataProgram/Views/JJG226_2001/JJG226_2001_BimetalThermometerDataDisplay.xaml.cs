using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Cal2.DomainModel;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG226_2001
{
    /// <summary>
    /// JJG226_2001_BimetalThermometerDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class JJG226_2001_BimetalThermometerDataDisplay : UserControl
    {
        public JJG226_2001_BimetalThermometerDataDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Holds the main measurement data; defaults to null and is never created here.
        /// </summary>
        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for TestData.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(JJG226_2001_BimetalThermometerDataDisplay), new PropertyMetadata((object)null));

        /// <summary>
        /// A second data set kept apart from TestData so both can be bound at once; either may be
        /// null on its own.
        /// </summary>
        public TemperatureTestDataViewModel SwitchTestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
            set { SetValue(SwitchTestDataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SwitchTestData.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SwitchTestDataProperty =
            DependencyProperty.Register("SwitchTestData", typeof(TemperatureTestDataViewModel), typeof(JJG226_2001_BimetalThermometerDataDisplay), new PropertyMetadata((object)null));
    }
}
