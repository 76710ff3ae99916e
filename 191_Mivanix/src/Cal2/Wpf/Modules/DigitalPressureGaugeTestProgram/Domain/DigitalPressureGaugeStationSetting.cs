/*
 * Holds a station's settings as bindable properties: two login flags, boolean flags for data-view
 * columns and test items, and two collections of DUT models and communication configs. Each
 * property keeps its value in a private field and is set through SetPropertyValue from the
 * SimpleViewModel base. A shared instance is reached through the static Instance property, created
 * on first read. The public constructor still allows separate instances that share no field values
 * with it.
 */
using System.Collections.ObjectModel;
using Cal2.Util;
using Cal2.Windows.Mvvm;

using Cal2.Wpf.ModuleBase.Configuration;
using Newtonsoft.Json;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.Domain
{
    /// <summary>
    /// StationSetting設定
    /// </summary>
    public class DigitalPressureGaugeStationSetting : SimpleViewModel
    {
        #region singleton

        /// <summary>
        /// Backing field for the shared instance; it stays null until Instance is first read, and
        /// nothing in this class resets it.
        /// </summary>
        private static DigitalPressureGaugeStationSetting _Instance;

        #endregion

        #region login info
        /// <summary>
        /// Starts true, unlike every other bool flag in this class, each of which starts false.
        /// </summary>
        private bool _GlobalConfigBusinessType = true;
        /// <summary>
        /// 【全域設定】資格分項 or 一般檢定
        /// </summary>
        public bool GlobalConfigBusinessType
        {
            get { return _GlobalConfigBusinessType; }
            set
            {
                // Like every setter here, this passes the backing field by ref and an expression
                // naming the property to SetPropertyValue rather than assigning the field
                // directly.
                SetPropertyValue(ref _GlobalConfigBusinessType, value,
                    () => GlobalConfigBusinessType);
            }
        }

        /// <summary>
        /// Explicitly initialised to false, the same value an unassigned bool field would hold.
        /// </summary>
        private bool _EnableSettingAdjustTypeAtStation = false;
        /// <summary>
        /// EnableSettingAdjustTypeAtStation
        /// </summary>
        public bool EnableSettingAdjustTypeAtStation
        {
            get { return _EnableSettingAdjustTypeAtStation; }
            set
            {
                SetPropertyValue(ref _EnableSettingAdjustTypeAtStation, value,
                    () => EnableSettingAdjustTypeAtStation);
            }
        }
        #endregion

        #region View setting

        /// <summary>
        /// The view-setting flags from here down have no initialiser, so each starts false until a
        /// caller sets it.
        /// </summary>
        private bool _BusinessTypeVisibility;
        /// <summary>
        /// 資格分項
        /// </summary>
        public bool BusinessTypeVisibility
        {
            get { return _BusinessTypeVisibility; }
            set
            {
                SetPropertyValue(ref _BusinessTypeVisibility, value,
                    () => BusinessTypeVisibility);
            }
        }

        private bool _WorkMediumVisibility;
        /// <summary>
        /// 工作介質
        /// </summary>
        public bool WorkMediumVisibility
        {
            get { return _WorkMediumVisibility; }
            set
            {
                SetPropertyValue(ref _WorkMediumVisibility, value,
                    () => WorkMediumVisibility);
            }
        }

        private bool _IsCalPlaceDisplayOnToolbar;
        public bool IsCalPlaceDisplayOnToolbar
        {
            get { return _IsCalPlaceDisplayOnToolbar; }
            set
            {
                SetPropertyValue(ref _IsCalPlaceDisplayOnToolbar, value,
                    () => IsCalPlaceDisplayOnToolbar);
            }
        }

        /// <summary>
        /// The six data-view flags from here through TARVisibility follow one pattern: a private
        /// bool field and a setter routed through SetPropertyValue.
        /// </summary>
        private bool _SetPointVisibility;
        /// <summary>
        /// 【數據view】設定點
        /// </summary>
        public bool SetPointVisibility
        {
            get { return _SetPointVisibility; }
            set
            {
                SetPropertyValue(ref _SetPointVisibility, value,
                    () => SetPointVisibility);
            }
        }

        private bool _ReferenceValueVisibility;
        /// <summary>
        /// 【數據view】參考值
        /// </summary>
        public bool ReferenceValueVisibility
        {
            get { return _ReferenceValueVisibility; }
            set
            {
                SetPropertyValue(ref _ReferenceValueVisibility, value,
                    () => ReferenceValueVisibility);
            }
        }

        private bool _ToleranceVisibility;
        /// <summary>
        /// 【數據view】允收範圍
        /// </summary>
        public bool ToleranceVisibility
        {
            get { return _ToleranceVisibility; }
            set
            {
                SetPropertyValue(ref _ToleranceVisibility, value,
                    () => ToleranceVisibility);
            }
        }

        private bool _IndicationErrorVisibility;
        /// <summary>
        /// 【數據view】指示誤差
        /// </summary>
        public bool IndicationErrorVisibility
        {
            get { return _IndicationErrorVisibility; }
            set
            {
                SetPropertyValue(ref _IndicationErrorVisibility, value,
                    () => IndicationErrorVisibility);
            }
        }

        private bool _HysteresisErrorVisibility;
        /// <summary>
        /// 【數據view】遲滯誤差
        /// </summary>
        public bool HysteresisErrorVisibility
        {
            get { return _HysteresisErrorVisibility; }
            set
            {
                SetPropertyValue(ref _HysteresisErrorVisibility, value,
                    () => HysteresisErrorVisibility);
            }
        }

        private bool _TARVisibility;
        /// <summary>
        /// 【數據view】TAR
        /// </summary>
        public bool TARVisibility
        {
            get { return _TARVisibility; }
            set
            {
                SetPropertyValue(ref _TARVisibility, value,
                    () => TARVisibility);
            }
        }

        /// <summary>
        /// The five test-item flags below follow the same pattern and also start false.
        /// </summary>
        private bool _TestItemOfAppearanceVisibility;
        /// <summary>
        /// 【檢測項目】外觀量測
        /// </summary>
        public bool TestItemOfAppearanceVisibility
        {
            get { return _TestItemOfAppearanceVisibility; }
            set
            {
                SetPropertyValue(ref _TestItemOfAppearanceVisibility, value,
                    () => TestItemOfAppearanceVisibility);
            }
        }

        private bool _TestItemOfInsulationResistanceVisibility;
        /// <summary>
        /// 【檢測項目】絕緣測試
        /// </summary>
        public bool TestItemOfInsulationResistanceVisibility
        {
            get { return _TestItemOfInsulationResistanceVisibility; }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationResistanceVisibility, value,
                    () => TestItemOfInsulationResistanceVisibility);
            }
        }


        private bool _TestItemOfZeroShiftVisibility;
        /// <summary>
        /// 【檢測項目】零位偏移
        /// </summary>
        public bool TestItemOfZeroShiftVisibility
        {
            get { return _TestItemOfZeroShiftVisibility; }
            set
            {
                SetPropertyValue(ref _TestItemOfZeroShiftVisibility, value,
                    () => TestItemOfZeroShiftVisibility);
            }
        }

        private bool _TestItemOfStabilityVisibility;
        /// <summary>
        /// 【檢測項目】示值穩定性
        /// </summary>
        public bool TestItemOfStabilityVisibility
        {
            get { return _TestItemOfStabilityVisibility; }
            set
            {
                SetPropertyValue(ref _TestItemOfStabilityVisibility, value,
                    () => TestItemOfStabilityVisibility);
            }
        }

        private bool _TestItemOfStaticPressureZeroVisibility;
        /// <summary>
        /// 【檢測項目】靜壓下零位
        /// </summary>
        public bool TestItemOfStaticPressureZeroVisibility
        {
            get { return _TestItemOfStaticPressureZeroVisibility; }
            set
            {
                SetPropertyValue(ref _TestItemOfStaticPressureZeroVisibility, value,
                    () => TestItemOfStaticPressureZeroVisibility);
            }
        }

        #endregion

        #region device info
        /// <summary>
        /// Has no initialiser and the constructor does not create it, so this collection is null
        /// until a setter assigns one; readers must check for null before enumerating. Replacing
        /// the collection goes through SetPropertyValue, while adding items to the existing
        /// collection does not touch the setter.
        /// </summary>
        private ObservableCollection<CommunicableDUTDeviceInfo> _ScopeOfCommunicableDUTModels;
        /// <summary>
        /// 工作站可通訊DUT範圍
        /// </summary>
        public ObservableCollection<Cal2.Wpf.ModuleBase.Configuration.CommunicableDUTDeviceInfo> ScopeOfCommunicableDUTModels
        {
            get { return _ScopeOfCommunicableDUTModels; }
            set
            {
                SetPropertyValue(ref _ScopeOfCommunicableDUTModels, value,
                    () => ScopeOfCommunicableDUTModels);
            }
        }

        /// <summary>
        /// Also null until assigned, so the same null check applies before use.
        /// </summary>
        private ObservableCollection<DigitalPressureGaugeCommunicationConfig> _StationCommunicationConfigs;
        /// <summary>
        /// 工作站DUT通訊設定
        /// </summary>
        public ObservableCollection<DigitalPressureGaugeCommunicationConfig> StationCommunicationConfigs
        {
            get { return _StationCommunicationConfigs; }
            set
            {
                SetPropertyValue(ref _StationCommunicationConfigs, value,
                    () => StationCommunicationConfigs);
            }
        }
        #endregion

        /// <summary>
        /// Empty and public, so callers can build independent instances whose field values are not
        /// shared with the one held by Instance.
        /// </summary>
        public DigitalPressureGaugeStationSetting()
        {

        }

        /// <summary>
        /// Creates the shared instance on the first read and returns that same object on each later
        /// read, so settings written through it are seen by every caller using Instance.
        /// </summary>
        public static DigitalPressureGaugeStationSetting Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new DigitalPressureGaugeStationSetting();
                return _Instance;
            }
        }
    }
}
