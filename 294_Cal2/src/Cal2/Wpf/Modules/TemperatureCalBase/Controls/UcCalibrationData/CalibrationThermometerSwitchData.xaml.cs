/*
 * Selects the calibration-data sections to show for a thermometer switch view from the test items
 * of the bound task's profile. The CalTask dependency property triggers a static callback whenever
 * its value changes. The callback checks the Indicator, Switch and ThermalSimulation items and
 * sets one notifying bool per item: true when the item exists and IsEnable is set, else false. It
 * counts the true results and sets TabItemHeaderHeight to 30 when the count is above 1 and to 0
 * otherwise. Bindings observe these values through PropertyChanged.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using System.ComponentModel;



namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData
{
    /// <summary>
    /// CalibrationThermometerSwitchData.xaml 的交互逻辑
    /// </summary>
    public partial class CalibrationThermometerSwitchData : UserControl, INotifyPropertyChanged
    {
        #region CalTask

        /// <summary>
        /// Default null; the registered callback reruns the evaluation each time the value changes.
        /// </summary>
        public static readonly DependencyProperty CalTaskProperty = DependencyProperty.Register("CalTask", typeof(TemperatureCalTask), typeof(CalibrationThermometerSwitchData), new PropertyMetadata(null, CalTaskChangedCallback));
        public TemperatureCalTask CalTask
        {
            get { return (TemperatureCalTask)GetValue(CalTaskProperty); }
            set { SetValue(CalTaskProperty, value); }
        }

        /// <summary>
        /// Reads the task through the wrapper, which already returns the new value. A null task or
        /// missing profile exits before any flag is written, keeping the earlier display state.
        /// </summary>
        static void CalTaskChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CalibrationThermometerSwitchData control = d as CalibrationThermometerSwitchData;
            if (control == null || control.CalTask == null)
                return;
            TemperatureCalibrationProfile profile = control.CalTask.CalProfile;
            if (profile != null)
            {
                // The number of enabled sections. For example, Switch and ThermalSimulation
                // enabled with Indicator absent gives 2, so TabItemHeaderHeight becomes 30.
                var count = 0;
                var testItem1 = profile.GetTestItem(Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationItemType.Indicator);
                // An absent item and a disabled item are handled alike; both clear the flag.
                if (testItem1 != null && testItem1.IsEnable)
                {

                    control.IsShowIndicatorData = true;
                    count++;

                }
                else
                {
                    control.IsShowIndicatorData = false;
                }
                var testItem2 = profile.GetTestItem(Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationItemType.Switch);
                if (testItem2 != null && testItem2.IsEnable)
                {

                    control.IsShowSwitchData = true;
                    count++;

                }
                else
                {
                    control.IsShowSwitchData = false;
                }
                var testItem3 = profile.GetTestItem(Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationItemType.ThermalSimulation);
                if (testItem3 != null && testItem3.IsEnable)
                {

                    control.IsShowThermalSimulationData = true;
                    count++;

                }
                else
                {
                    control.IsShowThermalSimulationData = false;
                }
                // A single enabled section, or none, gives a header height of 0.
                control.TabItemHeaderHeight = count > 1 ? 30 : 0;
            }
        }
        #endregion
        /// <summary>
        /// Zero until a profile with two or more enabled items has been evaluated.
        /// </summary>
        double _TabItemHeaderHeight = 0;
        public double TabItemHeaderHeight
        {
            get { return _TabItemHeaderHeight; }
            // The event fires on every assignment, including repeated assignments of the same
            // value.
            set { _TabItemHeaderHeight = value; OnPropertyChanged("TabItemHeaderHeight"); }
        }

        bool _IsShowIndicatorData;
        public bool IsShowIndicatorData
        {
            get { return _IsShowIndicatorData; }
            set { _IsShowIndicatorData = value; OnPropertyChanged("IsShowIndicatorData"); }
        }

        bool _IsShowSwitchData;
        public bool IsShowSwitchData
        {
            get { return _IsShowSwitchData; }
            set { _IsShowSwitchData = value; OnPropertyChanged("IsShowSwitchData"); }
        }
        bool _IsShowThermalSimulationData;

        public bool IsShowThermalSimulationData
        {
            get { return _IsShowThermalSimulationData; }
            set { _IsShowThermalSimulationData = value; OnPropertyChanged("IsShowThermalSimulationData"); }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {

            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public CalibrationThermometerSwitchData()
        {
            InitializeComponent();
        }




    }
}
