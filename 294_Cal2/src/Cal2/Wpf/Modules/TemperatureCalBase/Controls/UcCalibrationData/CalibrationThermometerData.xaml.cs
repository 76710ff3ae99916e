/*
 * Sets which parts of a thermometer calibration-data view are shown, based on the test items
 * enabled in the assigned task's profile. Assigning CalTask fires a static callback that looks up
 * the Indicator, Switch and ThermalSimulation items. The callback sets a matching bool property
 * true for each item that exists and is enabled, and false otherwise. It also sets
 * TabItemHeaderHeight to 30 only when two or more of those items are enabled. Each property
 * notifies through PropertyChanged so bound elements update.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration;
using System.ComponentModel;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Selbera.Domain;



namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData
{
    /// <summary>
    /// CalibrationThermometerData.xaml 的交互逻辑
    /// </summary>
    public partial class CalibrationThermometerData : UserControl, INotifyPropertyChanged
    {
        #region CalTask

        /// <summary>
        /// The change callback passed here is where the section logic lives. WPF bindings and XAML
        /// set the value through SetValue directly, without calling the CalTask wrapper below.
        /// </summary>
        public static readonly DependencyProperty CalTaskProperty = DependencyProperty.Register("CalTask", typeof(TemperatureCalTask), typeof(CalibrationThermometerData), new PropertyMetadata(null,CalTaskChangedCallback));

        public TemperatureCalTask CalTask
        {
            get { return (TemperatureCalTask)GetValue(CalTaskProperty); }
            // Code put in this setter would not run for values that arrive by binding, because
            // those bypass the wrapper.
            set
            {
             
                SetValue(CalTaskProperty, value);
            }
        }
        /// <summary>
        /// Returns without touching any flag when the sender is not this control type, when the
        /// task is null, or when the task has no profile. In those cases the previous visibility
        /// state stays in place.
        /// </summary>
        static void CalTaskChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CalibrationThermometerData control = d as CalibrationThermometerData;
            if (control == null || control.CalTask == null)
                return;
            TemperatureCalibrationProfile profile = control.CalTask.CalProfile;
            if (profile != null)
            {
                // Each enabled item adds one. The header height then depends only on whether the
                // total exceeds 1. For example, all three enabled gives 3 and height 30, while
                // none enabled gives 0 and height 0.
                var count = 0;
                var testItem1 = profile.GetTestItem(Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationItemType.Indicator);
                // Both a null lookup result and an item with IsEnable false lead to the false
                // branch.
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
                // With zero or one section enabled, the header height is 0. Larger counts always
                // give the same height of 30.
                control.TabItemHeaderHeight = count > 1 ? 30 : 0;
            }
        }
        #endregion
        /// <summary>
        /// Initial value 0 means headers have zero height before any task is evaluated.
        /// </summary>
        double _TabItemHeaderHeight = 0;
        public double TabItemHeaderHeight
        {
            get { return _TabItemHeaderHeight; }
            // Notifies unconditionally, so every evaluation raises an event for each property even
            // when nothing changed.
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
        /// The null check skips raising the event when nobody listens.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {

            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public CalibrationThermometerData()
        {
            InitializeComponent();
        }




    }
}
