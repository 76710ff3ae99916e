/*
 * Loads, edits and saves the digital barometer station settings held in an INI file, and publishes
 * them to the DigitalBarometerStationSetting and DUTFiledSetting singletons. The constructor
 * builds the standard and work device lists and restores which devices are selected from a
 * comma-separated key list. It then pushes that selection and the stored communication configs
 * into the station singleton. LoadStationSettings and SaveStationSettings read and write the
 * visibility flags as "1"/"0" strings, and each ends by copying them to the singleton.
 * InitCalProfile reads stability-judging parameters from a separate calibration INI, falling back
 * to defaults. Checkbox commands keep the two all-selected flags in line with the per-device
 * selections, and two dialogs opened through an imported visualizer edit altitude correction and
 * device communication settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Cal2.Core.Extensions;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Modules.BarometerTestProgram.Domain;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Newtonsoft.Json;
using Cal2.Util;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration.TestProgram;

namespace Cal2.Wpf.Modules.BarometerTestProgram.ViewModels
{
    /// <summary>
    /// Extends the pressure station base with barometer-specific visibility flags and a selectable
    /// scope of compatible devices split into standard and work groups. It also holds a
    /// communication config list stored as JSON in the station INI.
    /// </summary>
    public class DigitalBarometerStationModeConfigViewModel : PressureStationModeConfigBaseViewModel
    {
        #region 字段

        /// <summary>
        /// Backing fields for the visibility flags; LoadStationSettings fills them from the station
        /// INI and GetDomainStationSetting copies them to the singleton.
        /// </summary>
        private bool _SetPointVisibility;
        private bool _IndicationErrorVisibility;
        private bool _HysteresisErrorVisibility;
        private bool _TestItemOfAppearanceVisibility;
        private bool _TestItemOfFunctionVisibility;
        private bool _TestItemOfStabilityVisibility;

        /// <summary>
        /// Devices offered for selection, copied at construction from the helper's standard and
        /// work lists; each item's IsSelected is what the save, scope and validation code reads.
        /// </summary>
        private ObservableCollection<CommunicableDUTDeviceInfo> _CommunicableStandardDigitalBarometers;
        private ObservableCollection<CommunicableDUTDeviceInfo> _CommunicableWorkDigitalBarometers;
        /// <summary>
        /// Null until the constructor runs with IsShowCommunicableConfig true; after that it holds
        /// the keys read from or written to the INI as one comma-joined value.
        /// </summary>
        private List<string> _SelectedCommunicableDigitalBarometerPrimaryKeys;

        /// <summary>
        /// 全选被校标准数字气压计
        /// </summary>
        private bool _StandardDigitalBarometerAllSelected = false;
        /// <summary>
        /// 全选被校工作数字气压计
        /// </summary>
        private bool _WorkDigitalBarometerAllSelected = false;
        /// <summary>
        /// DUT配置信息
        /// </summary>
        private ObservableCollection<DigitalBarometerCommunicationConfig> _DUTCommunicationConfigInfo = new ObservableCollection<DigitalBarometerCommunicationConfig>();

        #endregion

        #region 属性

        /// <summary>
        /// 工站配置文件路径
        /// </summary>
        public override string StationConfigFilePath
        {
            // The file name is appended by plain concatenation, so the base path must already end
            // with a directory separator for the file to sit inside that folder.
            get { return Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "DigitalBarometerStationConfig.ini"; }
        }
        /// <summary>
        /// 量值配置文件
        /// </summary>
        public override string CalibrationConfigFilePath
        {
            // A separate file from the station INI; InitCalProfile reads its JudgeStable section.
            get { return Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "DigitalBarometerCalibrationConfig.ini"); }
        }

        /// <summary>
        /// 是否显示被校配置 true
        /// </summary>
        public override bool IsShowDUTCommunicationConfig
        {
            // Uses the same product flag as IsShowCommunicableConfig, so the DUT communication
            // config and the compatible-device selection are gated together.
            get { return ACalProductInfo.IsPressureMet; }
        }

        /// <summary>
        /// 是否需要调整(设点) v
        /// </summary>
        public bool SetPointVisibility
        {
            get { return _SetPointVisibility; }
            set { SetPropertyValue(ref _SetPointVisibility, value, () => SetPointVisibility); }
        }

        /// <summary>
        /// 示值误差 v
        /// </summary>
        public bool IndicationErrorVisibility
        {
            get { return _IndicationErrorVisibility; }
            set { SetPropertyValue(ref _IndicationErrorVisibility, value, () => IndicationErrorVisibility); }
        }

        /// <summary>
        /// 回程误差 v
        /// </summary>
        public bool HysteresisErrorVisibility
        {
            get { return _HysteresisErrorVisibility; }
            set { SetPropertyValue(ref _HysteresisErrorVisibility, value, () => HysteresisErrorVisibility); }
        }

        /// <summary>
        /// 外观及功能性检查 v
        /// </summary>
        public bool TestItemOfAppearanceVisibility
        {
            get { return _TestItemOfAppearanceVisibility; }
            set { SetPropertyValue(ref _TestItemOfAppearanceVisibility, value, () => TestItemOfAppearanceVisibility); }
        }

        /// <summary>
        /// 外观 v
        /// </summary>
        public bool TestItemOfFunctionVisibility
        {
            get { return _TestItemOfFunctionVisibility; }
            set { SetPropertyValue(ref _TestItemOfFunctionVisibility, value, () => TestItemOfFunctionVisibility); }
        }

        /// <summary>
        /// 稳定性 v
        /// </summary>
        public bool TestItemOfStabilityVisibility
        {
            get { return _TestItemOfStabilityVisibility; }
            set { SetPropertyValue(ref _TestItemOfStabilityVisibility, value, () => TestItemOfStabilityVisibility); }
        }

        /// <summary>
        /// 是否显示兼容配置 true
        /// </summary>
        public bool IsShowCommunicableConfig
        {
            // When false, the constructor skips reading the selection, SaveStationSettings skips
            // writing it and ValidateBeforeSave accepts an empty selection.
            get { return ACalProductInfo.IsPressureMet; }
        }

        /// <summary>
        /// Mirrors whether every standard device is selected;
        /// CommunicableDigitalBarometerCheckedChange recomputes it and
        /// StandardDigitalBarometerAllCheckChanged acts on its current value.
        /// </summary>
        public bool StandardDigitalBarometerAllSelected
        {
            get { return _StandardDigitalBarometerAllSelected; }
            set
            {
                SetPropertyValue(ref _StandardDigitalBarometerAllSelected, value, () => StandardDigitalBarometerAllSelected);
            }
        }

        public bool WorkDigitalBarometerAllSelected
        {
            get { return _WorkDigitalBarometerAllSelected; }
            set
            {
                SetPropertyValue(ref _WorkDigitalBarometerAllSelected, value, () => WorkDigitalBarometerAllSelected);
            }
        }

        /// <summary>
        /// 兼容被校表配置信息(标准)
        /// </summary>
        public ObservableCollection<CommunicableDUTDeviceInfo> CommunicableStandardDigitalBarometers
        {
            get { return _CommunicableStandardDigitalBarometers; }
            set { SetPropertyValue(ref _CommunicableStandardDigitalBarometers, value, () => CommunicableStandardDigitalBarometers); }
        }

        /// <summary>
        /// 兼容被校表配置信息(工作)
        /// </summary>
        public ObservableCollection<CommunicableDUTDeviceInfo> CommunicableWorkDigitalBarometers
        {
            get { return _CommunicableWorkDigitalBarometers; }
            set { SetPropertyValue(ref _CommunicableWorkDigitalBarometers, value, () => CommunicableWorkDigitalBarometers); }
        }

        /// <summary>
        /// 被选中的兼容被校表的主键集合(用于读写配置的临时节点)
        /// </summary>
        public List<string> SelectedCommunicableDigitalBarometerPrimaryKeys
        {
            get { return _SelectedCommunicableDigitalBarometerPrimaryKeys; }
            set { SetPropertyValue(ref _SelectedCommunicableDigitalBarometerPrimaryKeys, value, () => SelectedCommunicableDigitalBarometerPrimaryKeys); }
        }
        /// <summary>
        /// 通讯配置信息
        /// </summary>
        public ObservableCollection<DigitalBarometerCommunicationConfig> DUTCommunicationConfigInfo
        {
            get { return _DUTCommunicationConfigInfo; }
            set { SetPropertyValue(ref _DUTCommunicationConfigInfo, value, () => DUTCommunicationConfigInfo); }
        }

        #region 命令
        /// <summary>
        /// The two all-check commands apply the all-selected flags to their lists, and the per-item
        /// command recomputes both flags from the lists.
        /// </summary>
        public IDelegateCommand StandardDigitalBarometerAllCheckChangedCommand { get; private set; }
        public IDelegateCommand WorkDigitalBarometerAllCheckChangedCommand { get; private set; }
        public IDelegateCommand CommunicableDigitalBarometerCheckedChangeCommand { get; private set; }

        /// <summary>
        /// Filled by MEF composition through the Import attribute; NewAltitudeDifferenceCorrection
        /// and DUTCommunicationConfig call ShowDialog on it, so both need the instance composed
        /// first.
        /// </summary>
        [Import]
        private Cal2.Windows.Interfaces.IUIVisualizer _uiVisualizer = null;

        #endregion

        #endregion
        #region 构造

        public DigitalBarometerStationModeConfigViewModel(TestProgramConfiguration configuration = null)
            : base(false, configuration)
        {
            #region 命令
            CommunicableDigitalBarometerCheckedChangeCommand = new DelegateCommand(CommunicableDigitalBarometerCheckedChange);
            StandardDigitalBarometerAllCheckChangedCommand = new DelegateCommand(StandardDigitalBarometerAllCheckChanged);
            WorkDigitalBarometerAllCheckChangedCommand = new DelegateCommand(WorkDigitalBarometerAllCheckChanged);
            #endregion
            // The lists must exist before the selection block below, which sets IsSelected on
            // their items and derives the all-selected flags from them.
            CommunicableStandardDigitalBarometers = new ObservableCollection<CommunicableDUTDeviceInfo>(MeteorologicalDeviceHelper.StandardDigitalBarometer);
            CommunicableWorkDigitalBarometers = new ObservableCollection<CommunicableDUTDeviceInfo>(MeteorologicalDeviceHelper.WorkDigitalBarometer);
            if (IsShowCommunicableConfig)
            {
                #region 获取工站配置中选中的兼容被校表主键集合

                SelectedCommunicableDigitalBarometerPrimaryKeys = new List<string>();
                // A missing or empty value means no selection was saved, and every standard and
                // work key is taken as selected. Example: with standard keys A and B, work key C
                // and no stored value, the list is [A,B,C]; a stored "A,C" gives [A,C], so B shows
                // unselected.
                string value = INIFile.ReadINIValue(StationConfigFilePath, "DUTCommunicableConfig", "SelectedCommunicableDigitalBarometerPrimaryKeys");
                if (string.IsNullOrEmpty(value))
                {
                    SelectedCommunicableDigitalBarometerPrimaryKeys.AddRange(CommunicableStandardDigitalBarometers.Select(item => item.PrimaryKey));
                    SelectedCommunicableDigitalBarometerPrimaryKeys.AddRange(CommunicableWorkDigitalBarometers.Select(item => item.PrimaryKey));
                }
                else
                {
                    var sConfigStrs = value.Split(new char[] { ',' });
                    if (sConfigStrs != null && sConfigStrs.Length != 0)
                    {
                        // Replaces the empty list created above with the stored keys in their
                        // stored order.
                        SelectedCommunicableDigitalBarometerPrimaryKeys = new List<string>(sConfigStrs);
                    }
                }

                #endregion
                // The list is empty only when nothing is stored and both device lists are empty;
                // the items and the all-selected flags then keep their prior values.
                if (SelectedCommunicableDigitalBarometerPrimaryKeys != null && SelectedCommunicableDigitalBarometerPrimaryKeys.Count > 0)
                {
                    #region 初始化选中项,判断全选选框状态
                    // Stored keys that match no device are ignored, and devices whose key is
                    // absent become unselected. All() is true for an empty list, so an empty group
                    // reports all-selected.
                    CommunicableStandardDigitalBarometers.ForEach(item => item.IsSelected = SelectedCommunicableDigitalBarometerPrimaryKeys.Contains(item.PrimaryKey));
                    CommunicableWorkDigitalBarometers.ForEach(item => item.IsSelected = SelectedCommunicableDigitalBarometerPrimaryKeys.Contains(item.PrimaryKey));
                    StandardDigitalBarometerAllSelected = CommunicableStandardDigitalBarometers.All(item => item.IsSelected);
                    WorkDigitalBarometerAllSelected = CommunicableWorkDigitalBarometers.All(item => item.IsSelected);
                    #endregion
                }
                // Runs after IsSelected is settled because both calls read the selection through
                // GetSelectedDigitalBarometer; SetStationCommunicationConfigs uses it to tell
                // known devices from unknown ones.
                SetScopeOfCommunicableDigitalBarometer();
                SetStationCommunicationConfigs();
            }
        }

        /// <summary>
        /// 将范围内的被校表存入Domain
        /// </summary>
        protected void SetScopeOfCommunicableDigitalBarometer()
        {
            // Replaces the singleton's scope with a fresh list built from the current checkboxes.
            // It is called at construction and after a save, so between those calls the singleton
            // holds the selection as of the last one.
            DigitalBarometerStationSetting.Instance.ScopeOfCommunicableDigitalBarometer = GetSelectedDigitalBarometer();
        }

        /// <summary>
        /// Builds a new list: selected standard devices in list order, then selected work devices,
        /// then the helper's unknown device when it exists. Example: standard A selected and B not,
        /// work C selected, gives [A, C, Unknown]; with nothing selected it still holds the unknown
        /// device.
        /// </summary>
        private ObservableCollection<CommunicableDUTDeviceInfo> GetSelectedDigitalBarometer()
        {
            var selectedBarometers = new ObservableCollection<CommunicableDUTDeviceInfo>();
            if (CommunicableStandardDigitalBarometers != null && CommunicableStandardDigitalBarometers.Count > 0)
            {
                CommunicableStandardDigitalBarometers.ForEach(item =>
                {
                    if (item.IsSelected)
                    {
                        selectedBarometers.Add(item);
                    }
                });
            }
            if (CommunicableWorkDigitalBarometers != null && CommunicableWorkDigitalBarometers.Count > 0)
            {
                CommunicableWorkDigitalBarometers.ForEach(item =>
                {
                    if (item.IsSelected)
                    {
                        selectedBarometers.Add(item);
                    }
                });
            }
            if (MeteorologicalDeviceHelper.UnknownDevice != null)
            {
                selectedBarometers.Add(MeteorologicalDeviceHelper.UnknownDevice);
            }
            return selectedBarometers;
        }

        /// <summary>
        /// Copies eleven current values into the station singleton; LoadStationSettings and
        /// SaveStationSettings call it last, so the singleton matches what was just read or
        /// written.
        /// </summary>
        protected override void GetDomainStationSetting()
        {
            DigitalBarometerStationSetting.Instance.BusinessTypeVisibility = BusinessTypeVisibility;
            DigitalBarometerStationSetting.Instance.GlobalConfigBusinessType = GlobalConfigBusinessType;
            DigitalBarometerStationSetting.Instance.EnableSettingAdjustTypeAtStation = EnableSettingAdjustTypeAtStation;
            DigitalBarometerStationSetting.Instance.WorkMediumVisibility = WorkMediumVisibility;
            DigitalBarometerStationSetting.Instance.IsCalPlaceDisplayOnToolbar = IsCalPlaceDisplayOnToolbar;
            DigitalBarometerStationSetting.Instance.SetPointVisibility = SetPointVisibility;
            DigitalBarometerStationSetting.Instance.IndicationErrorVisibility = IndicationErrorVisibility;
            DigitalBarometerStationSetting.Instance.HysteresisErrorVisibility = HysteresisErrorVisibility;
            DigitalBarometerStationSetting.Instance.TestItemOfAppearanceVisibility = TestItemOfAppearanceVisibility;
            DigitalBarometerStationSetting.Instance.TestItemOfFunctionVisibility = TestItemOfFunctionVisibility;
            DigitalBarometerStationSetting.Instance.TestItemOfStabilityVisibility = TestItemOfStabilityVisibility;
        }

        /// <summary>
        /// Copies the IsVisible flag of each of the seventeen field configs to the matching setting
        /// on the global DUT field singleton.
        /// </summary>
        protected override void SetGlobalDUTFiledSetting()
        {
            DUTFiledSetting.Instance.DUTCategoryVisibility = DUTCategoryFieldConfig.IsVisible;
            DUTFiledSetting.Instance.DUTNameVisibility = DUTNameFieldConfig.IsVisible;
            DUTFiledSetting.Instance.CustomerVisibility = CustomerFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ConsignationNoVisibility = ConsignationNoFieldConfig.IsVisible;
            DUTFiledSetting.Instance.DUTModelVisibility = DUTModelFieldConfig.IsVisible;
            DUTFiledSetting.Instance.FactoryNoVisibility = FactoryNoFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ManufacturerVisibility = ManufacturerFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ServiceConditionVisibility = ServiceConditionFieldConfig.IsVisible;
            DUTFiledSetting.Instance.CalFeeVisibility = CalFeeFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ReserveNoOneVisibility = ReserveNoOneFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ReserveNoTwoVisibility = ReserveNoTwoFieldConfig.IsVisible;
            DUTFiledSetting.Instance.SampleNoVisibility = SampleNoFieldConfig.IsVisible;
            DUTFiledSetting.Instance.DUTNoVisibility = DUTNoFieldConfig.IsVisible;
            DUTFiledSetting.Instance.DUTInstallLocationVisibility = DUTInstallLocationFieldConfig.IsVisible;
            DUTFiledSetting.Instance.DUTInstallModeVisibility = DUTInstallModeFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ConnectionTypeVisibility = ConnectionTypeFieldConfig.IsVisible;
            DUTFiledSetting.Instance.OtherInformationVisibility = OtherInformationFieldConfig.IsVisible;
        }

        protected override void LoadStationSettings()
        {
            base.LoadStationSettings();
            LoadQueryFieldSettings();
            // Two defaults apply. Keys compared with != "0" turn on when the key is missing or
            // holds anything but "0"; keys compared with == "1" stay off unless the value is
            // exactly "1". Example: an empty WorkMediumVisibility gives false, while an empty
            // BusinessTypeVisibility gives true.
            BusinessTypeVisibility = INIFile.ReadINIValue(StationConfigFilePath, "Common", "BusinessTypeVisibility") != "0";
            GlobalConfigBusinessType = INIFile.ReadINIValue(StationConfigFilePath, "Common", "GlobalConfigBusinessType") != "0";
            EnableSettingAdjustTypeAtStation = INIFile.ReadINIValue(StationConfigFilePath, "Common", "EnableSettingAdjustTypeAtStation") == "1";
            WorkMediumVisibility = INIFile.ReadINIValue(StationConfigFilePath, "Common", "WorkMediumVisibility") == "1";
            // Reset to false before reading, so any value other than "1" leaves adjustment off.
            IsPerformAdjustment = false;
            var PerformAdjustmentValue = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsPerformAdjustment");
            if (PerformAdjustmentValue.Equals("1"))
                IsPerformAdjustment = true;


            // Column and test-item flags all default to visible: only a stored "0" hides them,
            // which matches the "1"/"0" strings SaveStationSettings writes.
            SetPointVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "SetPointVisibility") != "0";
            IndicationErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "IndicationErrorVisibility") != "0";
            HysteresisErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "HysteresisErrorVisibility") != "0";
            TestItemOfAppearanceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfAppearanceVisibility") != "0";
            TestItemOfFunctionVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfFunctionVisibility") != "0";
            TestItemOfStabilityVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfStabilityVisibility") != "0";

            // Published only after all flags are read, so the singleton receives the loaded set in
            // one step.
            GetDomainStationSetting();
        }

        protected override bool SaveStationSettings()
        {
            base.SaveStationSettings();
            try
            {
                // Each flag is written as "1" or "0", the form LoadStationSettings reads back.
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "SetPointVisibility", SetPointVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "IndicationErrorVisibility", IndicationErrorVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "HysteresisErrorVisibility", HysteresisErrorVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfAppearanceVisibility", TestItemOfAppearanceVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfFunctionVisibility", TestItemOfFunctionVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfStabilityVisibility", TestItemOfStabilityVisibility ? "1" : "0");

                if (IsShowCommunicableConfig)
                {
                    #region 保存选中项
                    // The stored keys are rebuilt from the checkboxes, standard keys first and
                    // then work keys, replacing whatever the constructor read.
                    List<string> standardCommunicablePKs = CommunicableStandardDigitalBarometers.Where(item => item.IsSelected).Select(item => item.PrimaryKey).ToList();
                    List<string> workCommunicablePKs = CommunicableWorkDigitalBarometers.Where(item => item.IsSelected).Select(item => item.PrimaryKey).ToList();

                    if (null != standardCommunicablePKs && null != workCommunicablePKs)
                    {
                        SelectedCommunicableDigitalBarometerPrimaryKeys = standardCommunicablePKs.Concat(workCommunicablePKs).ToList();
                    }
                    // Example: selected A and C are stored as "A,C". With nothing selected an
                    // empty string is written, and the constructor treats that as no saved
                    // selection and selects every device the next time it runs.
                    string keysValue = string.Empty;
                    if (SelectedCommunicableDigitalBarometerPrimaryKeys != null && SelectedCommunicableDigitalBarometerPrimaryKeys.Count > 0)
                        keysValue = String.Join(",", SelectedCommunicableDigitalBarometerPrimaryKeys);

                    INIFile.WriteINIValue(StationConfigFilePath, "DUTCommunicableConfig", "SelectedCommunicableDigitalBarometerPrimaryKeys", keysValue);


                    #endregion
                    // Refreshes the singleton scope only after the keys are written, so it matches
                    // the stored selection.
                    SetScopeOfCommunicableDigitalBarometer();
                }

                // If any earlier write throws, these steps are skipped, the exception goes to
                // ExceptionHelper and the method returns false.
                SaveQueryFieldSettings();
                GetDomainStationSetting();
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }

        protected override void InitCalProfile()
        {
            base.InitCalProfile();
            // Stability-judging parameters come from the calibration file's JudgeStable section.
            // An empty value falls back to a default, while a value that fails to parse leaves the
            // property as it was.
            string calibrationConfigPath = CalibrationConfigFilePath;
            string tempAESValue = string.Empty;

            // Controllers that cannot report a stable state always get IsReferenceJudgeStable
            // true; otherwise only a stored "1" sets it, and a missing value gives false.
            if (CanPressureControllerGetStable)
            {
                #region 判断控制器是否可获得稳定值模式的状态

                tempAESValue = INIFile.ReadINIValue(calibrationConfigPath, "JudgeStable", "IsReferenceJudgeStable");
                if (!string.IsNullOrEmpty(tempAESValue))
                {
                    IsReferenceJudgeStable = tempAESValue == "1";
                }
                else
                {
                    IsReferenceJudgeStable = false;
                }

                #endregion
            }
            else
            {
                IsReferenceJudgeStable = true;
            }

            // Defaults are 0.01 for StabilityParameter, 1 for AllowDeviationParameter and 0.01 for
            // NegativeAllowDeviationParameter.
            tempAESValue = INIFile.ReadINIValue(calibrationConfigPath, "JudgeStable", "StabilityParameter");
            if (!string.IsNullOrEmpty(tempAESValue))
            {
                // When ICStringToDouble returns false the assignment is skipped, so the NaN seed
                // never reaches the property.
                double result = double.NaN;
                if (DataConverter.ICStringToDouble(tempAESValue, out result))
                    StabilityParameter = result;
            }
            else
            {
                StabilityParameter = 0.01;
            }

            tempAESValue = INIFile.ReadINIValue(calibrationConfigPath, "JudgeStable", "AllowDeviationParameter");
            if (!string.IsNullOrEmpty(tempAESValue))
            {
                double result = double.NaN;
                if (DataConverter.ICStringToDouble(tempAESValue, out result))
                    AllowDeviationParameter = result;
            }
            else
            {
                AllowDeviationParameter = 1;
            }
            // Any non-empty value other than "1" disables the negative deviation, just as a
            // missing value does.
            tempAESValue = INIFile.ReadINIValue(calibrationConfigPath, "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
            if (!string.IsNullOrEmpty(tempAESValue))
                IsEnableNegativeAllowDeviationParameter = (tempAESValue == "1" ? true : false);
            else
                IsEnableNegativeAllowDeviationParameter = false;
            tempAESValue = INIFile.ReadINIValue(calibrationConfigPath, "JudgeStable", "NegativeAllowDeviationParameter");
            if (!string.IsNullOrEmpty(tempAESValue))
            {
                double result = double.NaN;
                if (DataConverter.ICStringToDouble(tempAESValue, out result))
                    NegativeAllowDeviationParameter = result;
            }
            else
            {
                NegativeAllowDeviationParameter = 0.01;
            }

            tempAESValue = INIFile.ReadINIValue(calibrationConfigPath, "JudgeStable", "LimitDataSize");
            if (!string.IsNullOrEmpty(tempAESValue))
            {
                // int.TryParse overwrites the seed 9 even on failure, but the result is used only
                // on success. Text such as "9.5" therefore leaves LimitDataSize unchanged rather
                // than setting it to 9.
                int result = 9;
                if (int.TryParse(tempAESValue, out result))
                    LimitDataSize = result;
            }
            else
            {
                LimitDataSize = 9;
            }

            // LimitCollectionTime follows the same rule, with a default of 3.
            tempAESValue = INIFile.ReadINIValue(calibrationConfigPath, "JudgeStable", "LimitCollectionTime");
            if (!string.IsNullOrEmpty(tempAESValue))
            {
                int result = 3;
                if (int.TryParse(tempAESValue, out result))
                    LimitCollectionTime = result;
            }
            else
            {
                LimitCollectionTime = 3;
            }
        }

        /// <summary>
        /// 被校表选择全部选择复选框
        /// </summary>
        private void StandardDigitalBarometerAllCheckChanged()
        {
            // A null or empty list is left alone, and a true flag selects every item. A false flag
            // has two cases: if some item is already unselected, as
            // CommunicableDigitalBarometerCheckedChange leaves things after one item is unticked,
            // items stay as they are. If all are still selected, every item is cleared. Example:
            // with three items all selected, unticking the box clears all three; unticking one
            // item leaves the other two selected.
            if (CommunicableStandardDigitalBarometers != null && CommunicableStandardDigitalBarometers.Count > 0)
            {
                if (StandardDigitalBarometerAllSelected)
                {
                    CommunicableStandardDigitalBarometers.ForEach(item => item.IsSelected = true);
                }
                else
                {
                    List<CommunicableDUTDeviceInfo> list = CommunicableStandardDigitalBarometers.ToList().FindAll(p => p.IsSelected == false);
                    if (list.Count != 0)
                    {
                        StandardDigitalBarometerAllSelected = false;
                    }
                    else
                    {
                        CommunicableStandardDigitalBarometers.ForEach(item => item.IsSelected = false);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same rules as StandardDigitalBarometerAllCheckChanged to the work list and
        /// its flag.
        /// </summary>
        private void WorkDigitalBarometerAllCheckChanged()
        {
            if (CommunicableWorkDigitalBarometers != null && CommunicableWorkDigitalBarometers.Count > 0)
            {
                if (WorkDigitalBarometerAllSelected)
                {
                    CommunicableWorkDigitalBarometers.ForEach(item => item.IsSelected = true);
                }
                else
                {
                    List<CommunicableDUTDeviceInfo> list = CommunicableWorkDigitalBarometers.ToList().FindAll(p => p.IsSelected == false);
                    if (list.Count != 0)
                    {
                        WorkDigitalBarometerAllSelected = false;
                    }
                    else
                    {
                        CommunicableWorkDigitalBarometers.ForEach(item => item.IsSelected = false);
                    }
                }
            }
        }

        private void CommunicableDigitalBarometerCheckedChange()
        {
            // Derives each all-selected flag from its list after a single item changes, and All()
            // is true for an empty list. Example: two of three standard items selected gives
            // false, and ticking the third sets it back to true.
            bool allIsSelected = CommunicableStandardDigitalBarometers.All(item => item.IsSelected);
            if (StandardDigitalBarometerAllSelected != allIsSelected)
            {
                StandardDigitalBarometerAllSelected = allIsSelected;
            }

            bool allWorkIsSelected = CommunicableWorkDigitalBarometers.All(item => item.IsSelected);
            if (WorkDigitalBarometerAllSelected != allWorkIsSelected)
            {
                WorkDigitalBarometerAllSelected = allWorkIsSelected;
            }
        }
        /// <summary>
        /// 校准前的验证
        /// </summary>
        public override bool ValidateBeforeSave()
        {
            // Only the standard and work lists are checked, so the unknown device that
            // GetSelectedDigitalBarometer adds does not satisfy it. When both lists are empty,
            // All() is true for each and the warning also appears.
            if (IsShowCommunicableConfig && CommunicableStandardDigitalBarometers.All(item => !item.IsSelected) &&
            CommunicableWorkDigitalBarometers.All(item => !item.IsSelected))
            {
                //未选择任何兼容被校表时弹出警告消息框
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_STATION_COMMUNICABLE_DUTMODULE_NULL"));
                return false;
            }
            return true;
        }
        /// <summary>
        /// 高差修正
        /// </summary>
        public override void NewAltitudeDifferenceCorrection()
        {
            // The dialog starts from four current values and the flag true. On OK six values are
            // copied back, including IsGasMediume and MediumDensity, which are not passed in;
            // cancel or a null result leaves everything unchanged.
            AltitudeDifferenceCorrectionViewModel viewModel = new AltitudeDifferenceCorrectionViewModel(IsEnableAltitudeCorrection, DeltaH, GravityAcceleration, RelativeMolecularMass, true);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", viewModel);
            if (result.HasValue && result.Value)
            {
                IsEnableAltitudeCorrection = viewModel.IsEnableAltitudeCorrection;
                DeltaH = viewModel.DeltaH;
                GravityAcceleration = viewModel.GravityAcceleration;
                RelativeMolecularMass = viewModel.RelativeMolecularMass;
                IsGasMediume = viewModel.IsGasMediume;
                MediumDensity = viewModel.MediumDensity;
            }
        }
        /// <summary>
        /// 显示被校表通讯配置界面
        /// </summary>
        public override void DUTCommunicationConfig()
        {
            // The dialog receives the singleton's current configs and a fresh selection from the
            // checkboxes. That selection may include unsaved ticks, plus the unknown device.
            DigitalBarometerCommunicationConfigViewModel viewModel = new DigitalBarometerCommunicationConfigViewModel(DigitalBarometerStationSetting.Instance.StationCommunicationConfigs, GetSelectedDigitalBarometer(), base.PressureStationInfomation);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_PressureTestProgram_DigitalBarometerDUTCommunicationConfigView", viewModel);
            if (result.HasValue && result.Value)
            {
                // After OK the dialog's list is assigned, then SetStationCommunicationConfigs
                // rereads the INI; if the stored JSON yields a non-empty list, that list replaces
                // the one just assigned.
                DUTCommunicationConfigInfo = viewModel.StationConfigList;
                SetStationCommunicationConfigs();
            }
        }

        /// <summary>
        /// 设置通讯配置到站内
        /// </summary>
        protected void SetStationCommunicationConfigs()
        {
            try
            {
                // Reads the JSON list stored under StationCommunicableConfig. Any config whose
                // CommDUTModelID matches neither a selected device nor the unknown device's key is
                // pointed at the unknown device. Example: with configs for A and D and only A
                // selected, D's config gets the unknown device.
                string stationCommunicableConfigJson = INIFile.ReadINIValue(StationConfigFilePath, "StationCommunicableConfig", "ConfigInfo");

                List<DigitalBarometerCommunicationConfig> configList = JsonConvert.DeserializeObject<List<DigitalBarometerCommunicationConfig>>(stationCommunicableConfigJson);
                if (configList != null && configList.Count > 0)
                {
                    foreach (var item in configList)
                    {
                        CommunicableDUTDeviceInfo device = GetSelectedDigitalBarometer().FirstOrDefault(i => i.PrimaryKey == item.CommDUTModelID);
                        if (device == null)
                        {
                            item.CommunicationDUTModel = MeteorologicalDeviceHelper.UnknownDevice;
                        }
                    }
                    // The view model and the singleton each get their own collection over the same
                    // config objects; neither is changed when the stored list is null or empty.
                    DUTCommunicationConfigInfo = new ObservableCollection<DigitalBarometerCommunicationConfig>(configList);
                    DigitalBarometerStationSetting.Instance.StationCommunicationConfigs = new ObservableCollection<DigitalBarometerCommunicationConfig>(configList);
                }
            }
            catch (Exception ex)
            {
                // Read, parse and lookup errors go to ExceptionHelper, and the existing lists are
                // kept.
                ExceptionHelper.HandleException(ex);
            }
        }
        #endregion
    }
}
