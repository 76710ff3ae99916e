/*
 * Code-behind for a user control that only registers two dependency properties for its markup to
 * bind to: a TemperatureTestDataViewModel with the test data, and a flag marking an uncertainty
 * test. It holds no other logic.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.CheapMetalTC
{
    /// <summary>
    /// CheapMetalTCDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class CheapMetalTCDataDisplay : UserControl
    {
        public CheapMetalTCDataDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered with no metadata, so the value is null until a binding or setter supplies a
        /// view model.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register(
            "TestData", typeof (TemperatureTestDataViewModel), typeof (CheapMetalTCDataDisplay));

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel) GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        /// <summary>
        /// Defaults to false, so the control shows a normal test unless this is bound or set to
        /// true.
        /// </summary>
        public static readonly DependencyProperty IsUncertaintyTestProperty =
            DependencyProperty.Register("IsUncertaintyTest", typeof (bool), typeof (CheapMetalTCDataDisplay),
                new PropertyMetadata(false));

        public bool IsUncertaintyTest
        {
            get { return (bool) GetValue(IsUncertaintyTestProperty); }
            set { SetValue(IsUncertaintyTestProperty, value); }
        }
    }
}
