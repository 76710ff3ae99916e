/*
 * Code-behind for a user control that shows or hides three test sections based on the temperature
 * calibration task bound to CalTask. When CalTask changes, a static callback fetches the
 * indicator, switch and resistance hot/cool simulation items from the task's profile. It sets a
 * visibility flag for each item and counts how many are enabled. That count selects the tab header
 * height: 30 for two or more items and 0 otherwise. The flags and the height raise PropertyChanged
 * so that bindings refresh.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.Profiles;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData
{
    /// <summary>
    /// 红外温度表
    /// </summary>
    public partial class CalibrationInfraredThermometerData : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Loads the XAML layout. Until a task with a profile is assigned, every flag is false and
        /// the header height is 0.
        /// </summary>
        public CalibrationInfraredThermometerData()
        {
            InitializeComponent();
        }
        #region 依赖属性
        /// <summary>
        /// 校准任务
        /// </summary>
        public static readonly DependencyProperty CalTaskProperty =
            DependencyProperty.Register(
            "CalTask",
            typeof(TemperatureCalTask),
            typeof(CalibrationInfraredThermometerData),
            new PropertyMetadata(
                null,
                new PropertyChangedCallback(CalTaskChangedCallback)
                )
            );
        /// <summary>
        /// Backed by CalTaskProperty. Any change to its effective value, whether local or bound,
        /// invokes CalTaskChangedCallback.
        /// </summary>
        public TemperatureCalTask CalTask
        {
            get
            {
                return (TemperatureCalTask)GetValue(CalTaskProperty);
            }
            set
            {
                SetValue(CalTaskProperty, value);
            }
        }
        /// <summary>
        /// WPF requires a static callback, so the control is obtained by casting d, the object
        /// whose property changed.
        /// </summary>
        private static void CalTaskChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CalibrationInfraredThermometerData calibrationData = d as CalibrationInfraredThermometerData;
            // Returns early for a null task or a task without a profile, so previously computed
            // flags and header height are left in place.
            if (calibrationData == null || calibrationData.CalTask == null) return;
            TemperatureCalibrationProfile profile = calibrationData.CalTask.CalProfile;
            if (profile != null)
            {
                // Number of enabled items, from 0 to 3. Example: only the indicator enabled gives
                // 1, so the height is 0. All three enabled gives 3, so the height is 30.
                int totalTimes = 0;
                //显示关
                TemperatureCalibrationItem indicatorItem = profile.GetTestItem(TemperatureCalibrationItemType.Indicator);
                // Both a missing item and a disabled item hide the section and leave the count
                // unchanged.
                if (indicatorItem != null && indicatorItem.IsEnable)
                {
                    calibrationData.IsShowIndicatorData = true;
                    totalTimes++;
                }
                else
                {
                    calibrationData.IsShowIndicatorData = false;
                }
                //开关
                TemperatureCalibrationItem switchItem = profile.GetTestItem(TemperatureCalibrationItemType.Switch);
                if (switchItem != null && switchItem.IsEnable)
                {
                    calibrationData.IsShowSwitchData = true;
                    totalTimes++;
                }
                else
                {
                    calibrationData.IsShowSwitchData = false;
                }
                //电阻热模拟
                TemperatureCalibrationItem resistanceItem = profile.GetTestItem(TemperatureCalibrationItemType.ResistanceTransmittalCoolAndHot);
                if (resistanceItem != null && resistanceItem.IsEnable)
                {
                    calibrationData.IsShowThermalSimulationData = true;
                    totalTimes++;
                }
                else
                {
                    calibrationData.IsShowThermalSimulationData = false;
                }
                //如果只有一个测试项就隐藏多item所在的Tab
                calibrationData.TabItemHeaderHeight = totalTimes > 1 ? 30 : 0;
            }
        }
        #endregion 依赖属性


        /// <summary>
        /// Initial value 0 matches the result for zero or one enabled item.
        /// </summary>
        private double _TabItemHeaderHeight = 0;
        /// <summary>
        /// Raises PropertyChanged on every set, without comparing against the old value.
        /// </summary>
        public double TabItemHeaderHeight
        {
            get
            {
                return _TabItemHeaderHeight;
            }
            set
            {
                _TabItemHeaderHeight = value;
                OnPropertyChanged("TabItemHeaderHeight");
            }
        }

        /// <summary>
        /// The three flags are written together by CalTaskChangedCallback, one per profile item
        /// type.
        /// </summary>
        private bool _IsShowIndicatorData;
        public bool IsShowIndicatorData
        {
            get
            {
                return _IsShowIndicatorData;
            }
            set
            {
                _IsShowIndicatorData = value;
                OnPropertyChanged("IsShowIndicatorData");
            }
        }

        private bool _IsShowSwitchData;
        public bool IsShowSwitchData
        {
            get
            {
                return _IsShowSwitchData;
            }
            set
            {
                _IsShowSwitchData = value;
                OnPropertyChanged("IsShowSwitchData");
            }
        }
        private bool _IsShowThermalSimulationData;
        public bool IsShowThermalSimulationData
        {
            get
            {
                return _IsShowThermalSimulationData;
            }
            set
            {
                _IsShowThermalSimulationData = value;
                OnPropertyChanged("IsShowThermalSimulationData");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Takes a local copy of the event delegate so the null check and the invocation see the
        /// same handler list.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handle = PropertyChanged;
            if (handle != null)
                handle(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
