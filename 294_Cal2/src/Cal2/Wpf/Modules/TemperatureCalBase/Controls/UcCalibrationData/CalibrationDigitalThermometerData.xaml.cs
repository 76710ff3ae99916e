/*
 * Code-behind for a user control that decides which of three test sections to show whenever its
 * CalTask dependency property changes. The change callback reads the task's temperature
 * calibration profile and looks up the indicator, switch and resistance hot/cool simulation items.
 * It sets one boolean flag per item and counts the enabled items to choose a tab header height.
 * The flags and height are plain CLR properties that raise PropertyChanged, so bindings track
 * them. Within this class only the callback writes them.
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
    /// 数字温度表
    /// </summary>
    public partial class CalibrationDigitalThermometerData : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Loads the XAML-defined layout. All three flags start false and the header height starts
        /// at 0 until CalTask is first set to a task with a profile.
        /// </summary>
        public CalibrationDigitalThermometerData()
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
            typeof(CalibrationDigitalThermometerData),
            new PropertyMetadata(
                null,
                new PropertyChangedCallback(CalTaskChangedCallback)
                )
            );
        /// <summary>
        /// Backed by CalTaskProperty. Assigning a different task, in code or through a binding,
        /// runs CalTaskChangedCallback.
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
        /// Static because WPF metadata callbacks are static. d is the control whose CalTask
        /// changed, so the instance is recovered by casting it.
        /// </summary>
        private static void CalTaskChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CalibrationDigitalThermometerData calibrationData = d as CalibrationDigitalThermometerData;
            // A task set to null, or a task whose profile is null, returns without touching
            // anything, so the flags and header height keep their previous values.
            if (calibrationData == null || calibrationData.CalTask == null) return;
            TemperatureCalibrationProfile profile = calibrationData.CalTask.CalProfile;
            if (profile != null)
            {
                // Each enabled item adds one, so the count runs from 0 to 3. Example: indicator
                // and switch enabled with resistance disabled gives 2, so the height becomes 30.
                // Only the switch enabled gives 1, and nothing enabled gives 0; both yield height
                // 0.
                int totalTimes = 0;
                //显示关
                TemperatureCalibrationItem indicatorItem = profile.GetTestItem(TemperatureCalibrationItemType.Indicator);
                // An item the profile does not return (null) is handled like a disabled one: its
                // section flag is false and it is not counted.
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
        /// Starts at 0, so the height stays 0 until a task with at least two enabled items arrives.
        /// </summary>
        private double _TabItemHeaderHeight = 0;
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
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
        /// Each Is...Data flag is true only when the matching profile item exists and is enabled.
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
        /// Copies the delegate to a local before the null check, so a handler removed between the
        /// check and the call cannot cause a NullReferenceException.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handle = PropertyChanged;
            if (handle != null)
                handle(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
