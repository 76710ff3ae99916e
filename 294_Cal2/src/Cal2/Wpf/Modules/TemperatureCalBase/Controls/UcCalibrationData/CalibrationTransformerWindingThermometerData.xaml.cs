/*
 * Shows or hides the calibration-data sections of a transformer winding thermometer view according
 * to the bound calibration task. Setting CalTask runs a change callback that reads the task's
 * profile and queries three test items: Indicator, Switch and ThermalSimulation. Each found and
 * enabled item sets its matching show flag true and adds one to a counter; any other case sets the
 * flag false. The counter decides TabItemHeaderHeight: 30 when more than one item is enabled, 0
 * otherwise. All four values raise PropertyChanged so bound XAML elements update.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using System.ComponentModel;



namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData
{
    /// <summary>
    /// CalibrationTransformerWindingThermometerData.xaml 的交互逻辑
    /// </summary>
    public partial class CalibrationTransformerWindingThermometerData : UserControl, INotifyPropertyChanged
    {
        #region CalTask
        
        /// <summary>
        /// The metadata's callback is what keeps the flags in step with the task. It fires on every
        /// value change, including changes made by bindings that skip the CLR wrapper.
        /// </summary>
        public static readonly DependencyProperty CalTaskProperty = DependencyProperty.Register("CalTask", typeof(TemperatureCalTask), typeof(CalibrationTransformerWindingThermometerData), new PropertyMetadata(null,CalTaskChangedCallback));
        public TemperatureCalTask CalTask
        {
            get { return (TemperatureCalTask)GetValue(CalTaskProperty); }
            set { SetValue(CalTaskProperty, value); }
        }
        /// <summary>
        /// Stops early when the sender is not this control, the task is null, or the profile is
        /// null. The flags and header height are then left untouched, so an earlier task's layout
        /// remains.
        /// </summary>
        static void CalTaskChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CalibrationTransformerWindingThermometerData control = d as CalibrationTransformerWindingThermometerData;
            if (control == null || control.CalTask == null)
                return;
            TemperatureCalibrationProfile profile = control.CalTask.CalProfile;
            if (profile != null)
            {
                // Tallies the enabled items. Only Indicator enabled leaves count at 1 and height
                // 0. Indicator plus ThermalSimulation gives 2 and height 30.
                var count = 0;
                var testItem1 = profile.GetTestItem(Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationItemType.Indicator);
                // A null result from GetTestItem is treated as disabled.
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
                // Any count of 2 or 3 yields 30, and 0 or 1 yields 0, so the exact count beyond
                // two does not matter.
                control.TabItemHeaderHeight = count > 1 ? 30 : 0;
            }
        }
        #endregion
        /// <summary>
        /// Defaults to 0 before any task is evaluated.
        /// </summary>
        double _TabItemHeaderHeight=0;
        public double TabItemHeaderHeight
        {
            get { return _TabItemHeaderHeight; }
            // Notifies on every set without comparing against the old value.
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
        /// Skips raising the event when the PropertyChanged delegate is null.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {

            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public CalibrationTransformerWindingThermometerData()
        {
            InitializeComponent();
        }
    }
}
