/*
 * Code-behind for a user control holding a test data view model in TestData, another in
 * SwitchTestData, and an IsNoEditing flag. Setting SwitchTestData to a view model runs a callback.
 * The callback takes that view model's first set point and sets SummaryInfoTextBoxHeiht from the
 * number of entries in the set point's sequence-number list. The height is a plain CLR property,
 * so it changes only through that callback or a direct assignment.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// PressureFilledThermometerDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class PressureFilledThermometerDataDisplay : UserControl
    {
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel),
            typeof(PressureFilledThermometerDataDisplay), new PropertyMetadata(null));
        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        public static readonly DependencyProperty SwitchTestDataProperty =
            DependencyProperty.Register("SwitchTestData", typeof(TemperatureTestDataViewModel),
            typeof(PressureFilledThermometerDataDisplay), new PropertyMetadata(null, SwitchTestDataChanged));
        public TemperatureTestDataViewModel SwitchTestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(SwitchTestDataProperty); }
            set { SetValue(SwitchTestDataProperty, value); }
        }
        private static void SwitchTestDataChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var ctrl = e.NewValue as TemperatureTestDataViewModel;
            if (ctrl == null) return;

            // The height is ((n + 1) * 2 + 4) * 28 for n sequence numbers in the first set point:
            // n = 2 gives (6 + 4) * 28 = 280. If there is no set point or its list is null, the
            // height stays as it was.
            var setPoint = ctrl.SetPointDatas.FirstOrDefault();
            if (setPoint != null && setPoint.SequenceNumberList != null)
            {
                (d as PressureFilledThermometerDataDisplay).SummaryInfoTextBoxHeiht =
                    ((setPoint.SequenceNumberList.Count + 1) * 2 + 4) * 28;
            }
        }

        /// <summary>
        /// Starts at 0 and keeps its last computed value when a later SwitchTestData yields no
        /// height.
        /// </summary>
        double _SummaryInfoTextBoxHeiht;
        public double SummaryInfoTextBoxHeiht
        {
            get { return _SummaryInfoTextBoxHeiht; }
            set { _SummaryInfoTextBoxHeiht = value; }
        }

        public static readonly DependencyProperty IsNoEditingProperty =
            DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(PressureFilledThermometerDataDisplay), new PropertyMetadata(false));

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }

        public PressureFilledThermometerDataDisplay()
        {
            InitializeComponent();
        }
    }
}
