/*
 * Code-behind for a user control that holds a test data view model in TestData, a second one in
 * SwitchTestData, and an IsNoEditing flag. Only SwitchTestData has a change callback. That
 * callback reads the first set point of the new view model and sizes SummaryInfoTextBoxHeiht from
 * the count of its sequence-number list. SummaryInfoTextBoxHeiht is a plain CLR property, so
 * within this class it is filled only when SwitchTestData changes.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// JJF1909-2021 - Calibration Specification for Pressure Thermometers
    /// 压力式温度计校准规范
    /// JJF1909_2021_PressureFilledThermometerDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class JJF1909_2021_PressureFilledThermometerDataDisplay : UserControl
    {
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel),
            typeof(JJF1909_2021_PressureFilledThermometerDataDisplay), new PropertyMetadata(null));
        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        public static readonly DependencyProperty SwitchTestDataProperty =
            DependencyProperty.Register("SwitchTestData", typeof(TemperatureTestDataViewModel),
            typeof(JJF1909_2021_PressureFilledThermometerDataDisplay), new PropertyMetadata(null, SwitchTestDataChanged));
        public TemperatureTestDataViewModel SwitchTestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
            set { SetValue(SwitchTestDataProperty, value); }
        }
        private static void SwitchTestDataChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var ctrl = e.NewValue as TemperatureTestDataViewModel;
            // A null new value, or one that is not a TemperatureTestDataViewModel, leaves the
            // current height unchanged.
            if (ctrl == null) return;

            // Only the first set point is consulted. The height is ((n + 1) * 2 + 4) * 28, where n
            // is its sequence-number count: n = 3 gives (8 + 4) * 28 = 336, and n = 0 gives 168.
            var setPoint = ctrl.SetPointDatas.FirstOrDefault();
            if (setPoint != null && setPoint.SequenceNumberList != null)
            {
				(d as JJF1909_2021_PressureFilledThermometerDataDisplay).SummaryInfoTextBoxHeiht =
                    ((setPoint.SequenceNumberList.Count + 1) * 2 + 4) * 28;
            }
        }

        /// <summary>
        /// Backing field for the height. It stays 0 until SwitchTestData is set to a view model
        /// whose first set point has a sequence-number list.
        /// </summary>
        double _SummaryInfoTextBoxHeiht;
        public double SummaryInfoTextBoxHeiht
        {
            get { return _SummaryInfoTextBoxHeiht; }
            set { _SummaryInfoTextBoxHeiht = value; }
        }

        public static readonly DependencyProperty IsNoEditingProperty =
            DependencyProperty.Register("IsNoEditing", typeof(bool), 
            typeof(JJF1909_2021_PressureFilledThermometerDataDisplay), new PropertyMetadata(false));

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }

        public JJF1909_2021_PressureFilledThermometerDataDisplay()
        {
            InitializeComponent();
        }
    }
}
