using System.Windows;
using System.Windows.Controls;
using Cal2.Core;
using Cal2.DomainModel;
using Cal2.Metro.Controls;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.GBT30121_2013
{
    /// <summary>
    /// GBT30121_2013_RTDDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class GBT30121_2013_RTDDataDisplay : UserControl
    {
        public GBT30121_2013_RTDDataDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model is only held here; the control neither creates nor disposes it, and null,
        /// the registered default, is allowed.
        /// </summary>
        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for TestData.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(GBT30121_2013_RTDDataDisplay), new PropertyMetadata(null));

        /// <summary>
        /// Registered with a default of false, so the display treats the data as a normal test
        /// until a binding turns uncertainty mode on.
        /// </summary>
        public bool IsUncertaintyTest
        {
            get { return (bool)GetValue(IsUncertaintyTestProperty); }
            set { SetValue(IsUncertaintyTestProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsUncertaintyTest.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsUncertaintyTestProperty =
            DependencyProperty.Register("IsUncertaintyTest", typeof(bool), typeof(GBT30121_2013_RTDDataDisplay), new PropertyMetadata(false));
    }
}
