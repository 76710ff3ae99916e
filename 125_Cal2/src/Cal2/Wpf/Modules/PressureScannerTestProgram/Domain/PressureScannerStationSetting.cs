/*
 * Holds one shared set of station options, reached through Instance, for views to bind to. Most
 * members are bool show or enable flags; the rest are a push-valve pressure paired with a fixed
 * psi unit, the chosen PushValveWay and a collection of communication configs. Each writable
 * property stores through SetPropertyValue from the base class, and no property reads or changes
 * another, so the flags are independent here.
 */
using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.Domain
{
    public class PressureScannerStationSetting : SimpleViewModel
    {
        static PressureScannerStationSetting _Instance;
        /// <summary>
        /// Creates the object on first read and returns the same one afterwards. The class still
        /// has a public default constructor, and a separately created object holds its own values,
        /// which bindings to Instance do not see.
        /// </summary>
        public static PressureScannerStationSetting Instance
        {
            get
            {
                if (_Instance == null) _Instance = new PressureScannerStationSetting();
                return _Instance;
            }
        }

        private bool _BusinessTypeVisibility;
        /// <summary>
        /// 是否显示业务类型
        /// </summary>
        public bool BusinessTypeVisibility
        {
            get { return _BusinessTypeVisibility; }
            set
            {
                // Every setter follows this pattern: the backing field goes by ref so
                // SetPropertyValue can write it, and the lambda identifies which property is being
                // set.
                SetPropertyValue<bool>(ref _BusinessTypeVisibility, value, () => BusinessTypeVisibility);
            }
        }


        /// <summary>
        /// Starts true, while every other flag here starts false.
        /// </summary>
        private bool _GlobalConfigBusinessType = true;
        public bool GlobalConfigBusinessType
        {
            get { return _GlobalConfigBusinessType; }
            set
            {
                SetPropertyValue<bool>(ref _GlobalConfigBusinessType, value, () => GlobalConfigBusinessType);
            }
        }

        private bool _EnableSettingAdjustTypeAtStation = false;
        public bool EnableSettingAdjustTypeAtStation
        {
            get { return _EnableSettingAdjustTypeAtStation; }
            set
            {
                SetPropertyValue<bool>(ref _EnableSettingAdjustTypeAtStation, value, () => EnableSettingAdjustTypeAtStation);
            }
        }

        private bool _WorkMediumVisibility;
        /// <summary>
        /// 是否显示工作介质
        /// </summary>
        public bool WorkMediumVisibility
        {
            get { return _WorkMediumVisibility; }
            set
            {
                SetPropertyValue<bool>(ref _WorkMediumVisibility, value, () => WorkMediumVisibility);
            }
        }
        private bool _IsCalPlaceDisplayOnToolbar;
        public bool IsCalPlaceDisplayOnToolbar
        {
            get { return _IsCalPlaceDisplayOnToolbar; }
            set
            {
                SetPropertyValue<bool>(ref _IsCalPlaceDisplayOnToolbar, value, () => IsCalPlaceDisplayOnToolbar);
            }
        }


        private bool _SetPointVisibility;
        /// <summary>
        /// 是否显示标准值
        /// </summary>
        public bool SetPointVisibility
        {
            get { return _SetPointVisibility; }
            set
            {
                SetPropertyValue<bool>(ref _SetPointVisibility, value, () => SetPointVisibility);
            }
        }

        private bool _ReferenceValueVisibility;
        /// <summary>
        /// 是否显示参考值
        /// </summary>
        public bool ReferenceValueVisibility
        {
            get { return _ReferenceValueVisibility; }
            set
            {
                SetPropertyValue<bool>(ref _ReferenceValueVisibility, value, () => ReferenceValueVisibility);
            }
        }   


        /// <summary>
        /// Values are stored as given with no range check, including zero or negative ones.
        /// </summary>
        private double _PushValvePressure;
        /// <summary>
        /// 专用气源推阀压力
        /// </summary>
        public double PushValvePressure
        {
            get { return _PushValvePressure; }
            set
            {
                SetPropertyValue<double>(ref _PushValvePressure, value, () => PushValvePressure);
            }
        }


        /// <summary>
        /// Always psi and read-only, so callers holding a pressure in another unit convert it
        /// before setting PushValvePressure.
        /// </summary>
        public Unit PushValvePressureUnit
        {
            get { return PressureUnit.psi; }
        }

        private bool _IsGuidePushValve;
        public bool IsGuidePushValve
        {
            get { return _IsGuidePushValve; }
            set
            {
                SetPropertyValue<bool>(ref _IsGuidePushValve, value, () => IsGuidePushValve);
            }
        }

        /// <summary>
        /// Null until assigned. PushValveWay compares by reference, so assign one of its static
        /// instances, for example from PushValveWay.Parse, for comparisons against that list to
        /// match.
        /// </summary>
        private PushValveWay _SelectedPushValveWay;
        public PushValveWay SelectedPushValveWay
        {
            get { return _SelectedPushValveWay; }
            set
            {
                SetPropertyValue<PushValveWay>(ref _SelectedPushValveWay, value, () => SelectedPushValveWay);
            }
        }

        /// <summary>
        /// Starts as an empty collection. Assigning replaces the whole instance, so code that kept
        /// the old collection does not see items added to the new one.
        /// </summary>
        private ObservableCollection<PressureScannerCommunicationConfig> _StationCommunicationConfigs = new ObservableCollection<PressureScannerCommunicationConfig>();
        /// <summary>
        /// 站位使用的通讯配置
        /// </summary>
        public ObservableCollection<PressureScannerCommunicationConfig> StationCommunicationConfigs
        {
            get { return _StationCommunicationConfigs; }
            set
            {
                SetPropertyValue<ObservableCollection<PressureScannerCommunicationConfig>>(ref _StationCommunicationConfigs, value, () => StationCommunicationConfigs);
            }
        }
    }
}
