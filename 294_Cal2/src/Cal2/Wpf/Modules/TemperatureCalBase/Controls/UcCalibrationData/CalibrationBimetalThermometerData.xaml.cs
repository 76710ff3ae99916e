/*
 * Decides which calibration-data sections a bimetal thermometer view shows. When the CalTask
 * dependency property changes, the callback reads the task's profile and asks it for the
 * Indicator, Switch and ThermalSimulation test items. It sets one visibility flag for each of
 * those items that is present and enabled. It also counts the enabled items and sets
 * TabItemHeaderHeight to 30 when more than one is enabled, else 0. The four values are plain
 * properties that raise PropertyChanged, so bindings to them refresh. They keep their previous
 * values until a task with a non-null profile arrives.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using System.ComponentModel;



namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData
{
    /// <summary>
    /// CalibrationBimetalThermometerData.xaml 的交互逻辑
    /// </summary>
    public partial class CalibrationBimetalThermometerData :UserControl,INotifyPropertyChanged
    {
        #region CalTask
        
        /// <summary>
        /// Registered with a null default and CalTaskChangedCallback, so each change of the value
        /// reruns the section evaluation, whether the change comes from code or from a binding.
        /// </summary>
        public static readonly DependencyProperty CalTaskProperty = DependencyProperty.Register("CalTask", typeof(TemperatureCalTask), typeof(CalibrationBimetalThermometerData), new PropertyMetadata(null,CalTaskChangedCallback));
        public TemperatureCalTask CalTask
        {
            get { return (TemperatureCalTask)GetValue(CalTaskProperty); }
            set { SetValue(CalTaskProperty, value); }
        }
        /// <summary>
        /// The new value is already stored when this runs, so control.CalTask equals e.NewValue. A
        /// null task or null profile returns early and leaves the flags and header height as they
        /// were, so clearing CalTask hides nothing.
        /// </summary>
        static void CalTaskChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CalibrationBimetalThermometerData control = d as CalibrationBimetalThermometerData;
            if (control == null || control.CalTask == null)
                return;
            TemperatureCalibrationProfile profile = control.CalTask.CalProfile;
            if (profile != null)
            {
                // Counts the enabled sections. With Indicator and Switch enabled and
                // ThermalSimulation disabled, count is 2 and the header height becomes 30. With
                // only Indicator enabled, count is 1 and the height becomes 0.
                var count = 0;
                var testItem1 = profile.GetTestItem(Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationItemType.Indicator);
                // A missing item (null) is handled the same as one that is present but disabled.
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
                control.TabItemHeaderHeight = count > 1 ? 30 : 0;
            }
        }
        #endregion
        /// <summary>
        /// Starts at 0, so the headers have no height until a profile with at least two enabled
        /// items is evaluated.
        /// </summary>
        double _TabItemHeaderHeight=0;
        public double TabItemHeaderHeight
        {
            get { return _TabItemHeaderHeight; }
            // Raises PropertyChanged on every set, even when the new value equals the old one.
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
        /// Does nothing when no handler is subscribed.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {

            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public CalibrationBimetalThermometerData()
        {
            InitializeComponent();
        }
    }
}
