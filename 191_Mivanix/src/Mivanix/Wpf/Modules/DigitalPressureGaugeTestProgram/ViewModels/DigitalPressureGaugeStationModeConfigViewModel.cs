/*
 * Lets a user view and edit the station and calibration settings of the digital pressure gauge
 * test program. The settings are kept in two INI files and a shared GlobalParam store, and are
 * copied into the DigitalPressureGaugeStationSetting and DUTFiledSetting singletons. The
 * constructor loads every selectable gauge model. When ACalProductInfo.IsPressureMet is true, it
 * also restores which models are ticked and loads the stored communication configs. The load and
 * save overrides each run their base version first and then read or write this program's own keys.
 * After both load and save, GetDomainStationSetting copies the values into the domain singleton.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;

using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Util;
using Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.Domain;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Newtonsoft.Json;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// 数字压力计测试程序站体配置视图模型
    /// </summary>
    public class DigitalPressureGaugeStationModeConfigViewModel : PressureStationModeConfigBaseViewModel
    {
        #region 字段

        /// <summary>
        /// Filled in by MEF composition through the Import attribute. DUTCommunicationConfig uses
        /// it to open the communication dialog, so that method needs the instance to have been
        /// composed first.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Backing fields for the calibration data column flags. LoadStationSettings gives them
        /// their defaults: SetPoint and ReferenceValue are visible by default, and the other four
        /// are hidden.
        /// </summary>
        private bool _SetPointVisibility;
        private bool _ReferenceValueVisibility;
        private bool _ToleranceVisibility;
        private bool _IndicationErrorVisibility;
        private bool _HysteresisErrorVisibility;
        private bool _TARVisibility;

        //基本检测列表可见性
        private bool _TestItemOfAppearanceVisibility;
        private bool _TestItemOfInsulationResistanceVisibility;
        private bool _TestItemOfZeroShiftVisibility;
        private bool _TestItemOfStabilityVisibility;
        private bool _TestItemOfStaticPressureZeroVisibility;

        /// <summary>
        /// Not stored in the station INI file. InitCalProfile copies this and the next three fields
        /// from GlobalParam.Instance.DigitalPressureGauge, and SaveCalProfile writes them back
        /// there.
        /// </summary>
        private bool _DigitalStabliltyIsStandardTestMethod = false;//数字稳定性标准检测方法  
        private bool _IsCheckStabilityBelowZeroPointZeroFive = false;//检定误差绝对值在0.05以下也要求检定(稳定性是否按计量院的说明书判定，反向不计算侧点)

        private string _StabilityNoteFirst = string.Empty;//首次检定或调整后检定
        private string _StabilityNoteAdjusted = string.Empty;//调整后（未作稳点性项目）

        /// <summary>
        /// 可配置的待测表号模型列表
        /// </summary>
        private ObservableCollection<CommunicableDUTDeviceInfo> _OptionalListOfCommunicableDUTModel;

        /// <summary>
        /// 是否已全选
        /// </summary>
        private bool _CommunicableDUTModelAllSelected;

        /// <summary>
        /// 选中的可配置的待测表设备型号列表(保存主键)
        /// </summary>
        private List<string> _SelectedCommunicableDUTModelPrimaryKeys;

        /// <summary>
        /// Starts as an empty collection so that bindings see a non-null list even when
        /// IsShowCommunicableConfig is false and SetStationCommunicationConfigs never runs.
        /// </summary>
        private ObservableCollection<DigitalPressureGaugeCommunicationConfig> _DUTCommunicationConfigInfo = new ObservableCollection<DigitalPressureGaugeCommunicationConfig>();
        #endregion

        #region 构造函数

        /// <summary>
        /// Wires the two selection commands and loads every digital pressure gauge model as an
        /// option. Only when IsShowCommunicableConfig is true does it restore the ticked options
        /// from the station INI file, publish that scope and load the stored configs.
        /// SetScopeOfCommunicableDUTModel and SetStationCommunicationConfigs both read the
        /// IsSelected flags set just before them, so that order must be kept.
        /// </summary>
        public DigitalPressureGaugeStationModeConfigViewModel(bool isGen2Recognizer, TestProgramConfiguration configuration = null)
            : base(isGen2Recognizer, configuration)
        {
            SelectAllCommunicableDUTModelCommand = new DelegateCommand(SelectAllCommunicableDUTModel);
            CommunicableDUTModelSelectChangedCommand = new DelegateCommand(CommunicableDUTModelSelectChanged);

            // Copied into a new ObservableCollection, so adding or removing options here does not
            // change MeteorologicalDeviceHelper.DigitalPressureGauge itself.
            OptionalListOfCommunicableDUTModel = new ObservableCollection<CommunicableDUTDeviceInfo>(MeteorologicalDeviceHelper.DigitalPressureGauge); //加载全部待测表类型

            //读取配置信息
            if (IsShowCommunicableConfig)
            {
                SelectedCommunicableDUTModelPrimaryKeys = new List<string>();

                // The value is a comma-separated list of primary keys written by
                // SaveCommunicableDUTModelConfig. An empty value, including the one saved when
                // nothing was ticked, is read back as every option selected.
                string selectedValue = INIFile.ReadINIValue(StationConfigFilePath, "DUTCommunicableConfig", "SelectedCommunicableDUTModelPrimaryKeys");
                if (string.IsNullOrEmpty(selectedValue))
                {
                    //选择全部
                    SelectedCommunicableDUTModelPrimaryKeys.AddRange(OptionalListOfCommunicableDUTModel.Select(item => item.PrimaryKey));
                }
                else
                {
                    // For a stored value of "A,B" the keys are A and B. Keys that match no option
                    // are kept in the list but tick nothing.
                    string[] primaryKeys = selectedValue.Split(',');
                    if (primaryKeys != null && primaryKeys.Length > 0)
                    {
                        SelectedCommunicableDUTModelPrimaryKeys = new List<string>(primaryKeys);
                    }
                }
                // Ticks each option whose PrimaryKey is in the list and then derives the
                // select-all flag. For options A, B and C with "A,B" stored, A and B are ticked, C
                // is not, and the flag is false.
                if (SelectedCommunicableDUTModelPrimaryKeys != null && SelectedCommunicableDUTModelPrimaryKeys.Count > 0)
                {
                    OptionalListOfCommunicableDUTModel.ForEach(item => item.IsSelected = SelectedCommunicableDUTModelPrimaryKeys.Contains(item.PrimaryKey));
                    CommunicableDUTModelAllSelected = OptionalListOfCommunicableDUTModel.All(item => item.IsSelected);
                }
                //设置数据范围
                SetScopeOfCommunicableDUTModel();
                //加载配置信息
                SetStationCommunicationConfigs();
            }
        }

        #endregion

        #region 属性
        /// <summary>
        /// 测试站体配置文件路径
        /// </summary>
        public override string StationConfigFilePath
        {
            get
            {
                // The file name is appended by plain string concatenation, so
                // UserCalCenterStationConfigPath must already end with a directory separator.
                return Cal2FileSystem.Instance.UserCalCenterStationConfigPath
                    + "DigitalPressureGaugeStationConfig.ini";
            }
        }

        /// <summary>
        /// 校准配置文件路径
        /// </summary>
        public override string CalibrationConfigFilePath
        {
            get
            {
                // Unlike StationConfigFilePath, this uses Path.Combine, which adds the separator
                // when CalibrationConfigPath lacks one.
                return Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "DigitalPressureGaugeCalibrationConfig.ini");
            }
        }

        /// <summary>
        /// The six column flags below follow one pattern. Each is read in LoadStationSettings,
        /// written in SaveStationSettings and copied into
        /// DigitalPressureGaugeStationSetting.Instance in GetDomainStationSetting, so a new flag
        /// has to be added in all three places.
        /// </summary>
        public bool SetPointVisibility
        {
            get
            {
                return this._SetPointVisibility;
            }
            set
            {
                this.SetPropertyValue(ref this._SetPointVisibility, value, () => this.SetPointVisibility);
            }
        }

        public bool ReferenceValueVisibility
        {
            get
            {
                return this._ReferenceValueVisibility;
            }
            set
            {
                this.SetPropertyValue(ref this._ReferenceValueVisibility, value, () => this.ReferenceValueVisibility);
            }
        }

        public bool ToleranceVisibility
        {
            get
            {
                return this._ToleranceVisibility;
            }
            set
            {
                this.SetPropertyValue(ref this._ToleranceVisibility, value, () => this.ToleranceVisibility);
            }
        }

        public bool IndicationErrorVisibility
        {
            get
            {
                return this._IndicationErrorVisibility;
            }
            set
            {
                this.SetPropertyValue(ref this._IndicationErrorVisibility, value, () => this.IndicationErrorVisibility);
            }
        }

        public bool HysteresisErrorVisibility
        {
            get
            {
                return this._HysteresisErrorVisibility;
            }
            set
            {
                this.SetPropertyValue(ref this._HysteresisErrorVisibility, value, () => this.HysteresisErrorVisibility);
            }
        }

        public bool TARVisibility
        {
            get
            {
                return this._TARVisibility;
            }
            set
            {
                this.SetPropertyValue(ref this._TARVisibility, value, () => this.TARVisibility);
            }
        }

        /// <summary>
        /// The five test item flags below are stored in the test item visibility section. Each
        /// defaults to visible whenever the stored text is anything other than "0".
        /// </summary>
        public bool TestItemOfAppearanceVisibility
        {
            get
            {
                return this._TestItemOfAppearanceVisibility;
            }
            set
            {
                this.SetPropertyValue(ref this._TestItemOfAppearanceVisibility, value, () => this.TestItemOfAppearanceVisibility);
            }
        }

        public bool TestItemOfInsulationResistanceVisibility
        {
            get
            {
                return this._TestItemOfInsulationResistanceVisibility;
            }
            set
            {
                this.SetPropertyValue(ref this._TestItemOfInsulationResistanceVisibility, value, () => this.TestItemOfInsulationResistanceVisibility);
            }
        }

        public bool TestItemOfZeroShiftVisibility
        {
            get
            {
                return this._TestItemOfZeroShiftVisibility;
            }
            set
            {
                this.SetPropertyValue(ref this._TestItemOfZeroShiftVisibility, value, () => this.TestItemOfZeroShiftVisibility);
            }
        }

        public bool TestItemOfStabilityVisibility
        {
            get
            {
                return this._TestItemOfStabilityVisibility;
            }
            set
            {
                this.SetPropertyValue(ref this._TestItemOfStabilityVisibility, value, () => this.TestItemOfStabilityVisibility);
            }
        }

        public bool TestItemOfStaticPressureZeroVisibility
        {
            get
            {
                return this._TestItemOfStaticPressureZeroVisibility;
            }
            set
            {
                this.SetPropertyValue(ref this._TestItemOfStaticPressureZeroVisibility, value, () => this.TestItemOfStaticPressureZeroVisibility);
            }
        }

        public bool DigitalStabliltyIsStandardTestMethod
        {
            get { return _DigitalStabliltyIsStandardTestMethod; }
            set
            {
                SetPropertyValue<bool>(ref _DigitalStabliltyIsStandardTestMethod, value
                    , () => DigitalStabliltyIsStandardTestMethod);
            }
        }

        /// <summary>
        /// Unlike the expression form used above, this passes the property name as a string
        /// literal, so renaming the property means updating this string too. The two string
        /// properties below do the same.
        /// </summary>
        public bool IsCheckStabilityBelowZeroPointZeroFive
        {
            get { return _IsCheckStabilityBelowZeroPointZeroFive; }
            set
            {
                SetPropertyValue(ref _IsCheckStabilityBelowZeroPointZeroFive, value, "IsCheckStabilityBelowZeroPointZeroFive");
            }
        }

        public string StabilityNoteFirst
        {
            get { return _StabilityNoteFirst; }
            set
            {
                SetPropertyValue(ref _StabilityNoteFirst, value, "StabilityNoteFirst");
            }
        }

        public string StabilityNoteAdjusted
        {
            get { return _StabilityNoteAdjusted; }
            set
            {
                SetPropertyValue(ref _StabilityNoteAdjusted, value, "StabilityNoteAdjusted");
            }
        }

        /// <summary>
        /// 覆盖重写,是否显示待测表通讯配置(压力控制器且计量标准器软件授权为 通讯 的时候开放)
        /// </summary>
        public override bool IsShowDUTCommunicationConfig
        {
            // Returns the same product flag as IsShowCommunicableConfig, so the two properties
            // always have equal values.
            get
            {
                return ACalProductInfo.IsPressureMet;
            }
        }

        /// <summary>
        /// 待测表通讯配置界面集合
        /// </summary>
        public ObservableCollection<DigitalPressureGaugeCommunicationConfig> DUTCommunicationConfigInfo
        {
            get
            {
                return _DUTCommunicationConfigInfo;
            }
            set
            {
                SetPropertyValue(ref _DUTCommunicationConfigInfo, value, () => DUTCommunicationConfigInfo);
            }
        }

        /// <summary>
        /// 是否显示 可配置待测表型号数量
        /// </summary>
        public bool IsShowCommunicableConfig
        {
            // Read on every access rather than cached. The constructor, ValidateBeforeSave and
            // SaveCommunicableDUTModelConfig all branch on it.
            get
            {
                return ACalProductInfo.IsPressureMet;
            }
        }

        /// <summary>
        /// 可配置的待测表型号列表
        /// </summary>
        public ObservableCollection<CommunicableDUTDeviceInfo> OptionalListOfCommunicableDUTModel
        {
            get
            {
                return _OptionalListOfCommunicableDUTModel;
            }
            set
            {
                SetPropertyValue(ref _OptionalListOfCommunicableDUTModel, value, () => OptionalListOfCommunicableDUTModel);
            }
        }

        /// <summary>
        /// 是否已全选
        /// </summary>
        public bool CommunicableDUTModelAllSelected
        {
            get { return _CommunicableDUTModelAllSelected; }
            set
            {
                SetPropertyValue(ref _CommunicableDUTModelAllSelected, value, () => CommunicableDUTModelAllSelected);
            }
        }


        /// <summary>
        /// 选中的可配置的待测表设备型号列表(保存主键)
        /// </summary>
        public List<string> SelectedCommunicableDUTModelPrimaryKeys
        {
            get { return _SelectedCommunicableDUTModelPrimaryKeys; }
            set
            {
                SetPropertyValue(ref _SelectedCommunicableDUTModelPrimaryKeys, value, () => SelectedCommunicableDUTModelPrimaryKeys);
            }
        }

        
        /// <summary>
        /// 选择所有可配置待测表型号命令
        /// </summary>
        public IDelegateCommand SelectAllCommunicableDUTModelCommand { get; private set; }

        /// <summary>
        /// 可配置待测表型号选中改变命令
        /// </summary>
        public IDelegateCommand CommunicableDUTModelSelectChangedCommand { get; private set; }
        #endregion

        #region 方法
        /// <summary>
        /// 获取领域模型设置
        /// </summary>
        protected override void GetDomainStationSetting()
        {
            // Pushes the current view-model values into the DigitalPressureGaugeStationSetting
            // singleton. LoadStationSettings calls it after reading the file and
            // SaveStationSettings calls it after writing, so the singleton follows what is on disk
            // at those points.
            DigitalPressureGaugeStationSetting.Instance.BusinessTypeVisibility = BusinessTypeVisibility;
            DigitalPressureGaugeStationSetting.Instance.GlobalConfigBusinessType = GlobalConfigBusinessType;
            DigitalPressureGaugeStationSetting.Instance.EnableSettingAdjustTypeAtStation = EnableSettingAdjustTypeAtStation;
            DigitalPressureGaugeStationSetting.Instance.WorkMediumVisibility = WorkMediumVisibility;
            DigitalPressureGaugeStationSetting.Instance.IsCalPlaceDisplayOnToolbar = IsCalPlaceDisplayOnToolbar;
            DigitalPressureGaugeStationSetting.Instance.SetPointVisibility = SetPointVisibility;
            DigitalPressureGaugeStationSetting.Instance.ReferenceValueVisibility = ReferenceValueVisibility;
            DigitalPressureGaugeStationSetting.Instance.ToleranceVisibility = ToleranceVisibility;
            DigitalPressureGaugeStationSetting.Instance.IndicationErrorVisibility = IndicationErrorVisibility;
            DigitalPressureGaugeStationSetting.Instance.HysteresisErrorVisibility = HysteresisErrorVisibility;
            DigitalPressureGaugeStationSetting.Instance.TARVisibility = TARVisibility;

            DigitalPressureGaugeStationSetting.Instance.TestItemOfAppearanceVisibility = TestItemOfAppearanceVisibility;
            DigitalPressureGaugeStationSetting.Instance.TestItemOfInsulationResistanceVisibility = TestItemOfInsulationResistanceVisibility;
            DigitalPressureGaugeStationSetting.Instance.TestItemOfZeroShiftVisibility = TestItemOfZeroShiftVisibility;
            DigitalPressureGaugeStationSetting.Instance.TestItemOfStabilityVisibility = TestItemOfStabilityVisibility;
            DigitalPressureGaugeStationSetting.Instance.TestItemOfStaticPressureZeroVisibility = TestItemOfStaticPressureZeroVisibility;
        }

        /// <summary>
        /// 设置全局待测件字段显示隐藏
        /// </summary>
        protected override void SetGlobalDUTFiledSetting()
        {
            // Copies the IsVisible state of each inherited field configuration into the matching
            // property of the DUTFiledSetting singleton, one property per field.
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

        /// <summary>
        /// 保存站体配置对话框确认按钮可用性
        /// </summary>
        /// <returns></returns>
        public override bool ValidateBeforeSave()
        {
            // When the model list is shown and no option is ticked, saving is refused with a
            // localized warning. An empty option list also counts as nothing ticked, because All
            // returns true on an empty sequence. When the list is hidden, the check always passes.
            if (IsShowCommunicableConfig)
            {
                if (OptionalListOfCommunicableDUTModel.All(item => !item.IsSelected))
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_STATION_COMMUNICABLE_DUTMODULE_NULL"));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 加载站体配置信息
        /// </summary>
        protected override void LoadStationSettings()
        {
            #region 基础配置

            // The base settings and query field settings load first, so the reads below overwrite
            // any of the same properties that the base set.
            base.LoadStationSettings();
            base.LoadQueryFieldSettings();

            // Two default styles are used here. A != "0" test turns a missing or unexpected value
            // into true, while == "1" turns it into false. For a stored "yes",
            // BusinessTypeVisibility becomes true and EnableSettingAdjustTypeAtStation becomes
            // false.
            BusinessTypeVisibility = INIFile.ReadINIValue(StationConfigFilePath, "Common", "BusinessTypeVisibility") != "0";
            GlobalConfigBusinessType = INIFile.ReadINIValue(StationConfigFilePath, "Common", "GlobalConfigBusinessType") != "0";
            EnableSettingAdjustTypeAtStation = INIFile.ReadINIValue(StationConfigFilePath, "Common", "EnableSettingAdjustTypeAtStation") == "1";
            WorkMediumVisibility = INIFile.ReadINIValue(StationConfigFilePath, "Common", "WorkMediumVisibility") == "1";
                        
            //是否执行仪表化调解，默认不勾选
            IsPerformAdjustment = false; 
            // Only the exact text "1" turns adjustment on. Any other stored value keeps the false
            // that was set just above.
            var result = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsPerformAdjustment");
            if (result.Equals("1")) IsPerformAdjustment = true;

            #endregion

            // SetPoint and ReferenceValue are shown unless stored as "0". The remaining four
            // columns are hidden unless stored as "1".
            SetPointVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "SetPointVisibility") != "0";
            ReferenceValueVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ReferenceValueVisibility") != "0";
            ToleranceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ToleranceVisibility") == "1";
            IndicationErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "IndicationErrorVisibility") == "1";
            HysteresisErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "HysteresisErrorVisibility") == "1";
            TARVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TARVisibility") == "1";

            //基本检测列表可见性
            TestItemOfAppearanceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfAppearanceVisibility") != "0";
            // Reads the key TestItemOfIndicatorSmothnessVisibility into the insulation resistance
            // flag. SaveStationSettings writes the flag back under the same key, and both must
            // stay identical for the value to survive a save and reload.
            TestItemOfInsulationResistanceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfIndicatorSmothnessVisibility") != "0";
            TestItemOfZeroShiftVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfZeroShiftVisibility") != "0";
            TestItemOfStabilityVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfStabilityVisibility") != "0";
            TestItemOfStaticPressureZeroVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfStaticPressureZeroVisibility") != "0";
            
            //检定管理模块
            GetDomainStationSetting();
        }

        /// <summary>
        /// 保存站体配置信息
        /// </summary>
        /// <returns></returns>
        protected override bool SaveStationSettings()
        {
            // The base class writes its shared settings before this class's keys. Only the writes
            // after this call are inside the try.
            base.SaveStationSettings();
            try
            {
                // Each flag is stored as "1" or "0". The != "0" and == "1" tests in
                // LoadStationSettings read these back to the same value.
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "SetPointVisibility", SetPointVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ReferenceValueVisibility", ReferenceValueVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ToleranceVisibility", ToleranceVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "IndicationErrorVisibility", IndicationErrorVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "HysteresisErrorVisibility", HysteresisErrorVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TARVisibility", TARVisibility ? "1" : "0");

                //基本检测列表可见性
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfAppearanceVisibility", TestItemOfAppearanceVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfIndicatorSmothnessVisibility", TestItemOfInsulationResistanceVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfZeroShiftVisibility", TestItemOfZeroShiftVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfStabilityVisibility", TestItemOfStabilityVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfStaticPressureZeroVisibility", TestItemOfStaticPressureZeroVisibility ? "1" : "0");

                //保存可配置待测表型号信息
                SaveCommunicableDUTModelConfig();
                // Runs after the model selection is saved. GetDomainStationSetting then refreshes
                // the singleton from the values just written.
                base.SaveQueryFieldSettings();
                GetDomainStationSetting();
                return true;
            }
            catch (Exception ex)
            {
                // A failing write is reported through ExceptionHelper and the method returns
                // false. Keys written before the failure remain in the file.
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }

        /// <summary>
        /// 初始化校准配置文件
        /// </summary>
        protected override void InitCalProfile()
        {
            // Loads the base calibration profile first, then sets the calibration methods offered
            // here and reads the process parameters from CalibrationConfigFilePath.
            base.InitCalProfile();

            #region 校准方法

            // Only these two methods are offered for selection.
            CalibrationMethodList = new ObservableCollection<PressureCalibrationMethod>()
            {
                PressureCalibrationMethod.StandardTargeting,
                PressureCalibrationMethod.DUTTargeting,
            };
            // The calibration section is shown only when IsGen2Recognizer is false.
            IsShowCalibration = !IsGen2Recognizer;
            #endregion

            #region 校准过程参数

            var calibrationConfigFilePath = CalibrationConfigFilePath;
            string tempValue = string.Empty;

            // When the pressure controller can judge stability, the reference stability check
            // follows the file. Only "1" enables it, and a missing value disables it.
            if (CanPressureControllerGetStable)
            {
                tempValue = INIFile.ReadINIValue(calibrationConfigFilePath, "JudgeStable", "IsReferenceJudgeStable");
                if (!string.IsNullOrEmpty(tempValue))
                {
                    IsReferenceJudgeStable = tempValue == "1";
                }
                else
                {
                    IsReferenceJudgeStable = false;
                }
            }
            else
            {
                //必须等参考压力稳定（压控器不支持判稳（取回有效气压值），采用判断是否过压力点，超过可调整范围认为失控）
                IsReferenceJudgeStable = true;
            }
            // A test solution that contains a reverse calibration device always gets DUTTargeting,
            // and the stored method is ignored. Otherwise the stored integer ID is parsed. A
            // missing or non-numeric value, such as "x", falls back to StandardTargeting.
            bool isContainReverseCalibrationDevice = TestConfiguration.TestSolution.IsContainReverseCalibrationDevice();
            tempValue = INIFile.ReadINIValue(calibrationConfigFilePath, "CalibritionProcessParam", "CalibrationMethod");
            int tempValueInt = 0;
            if (!isContainReverseCalibrationDevice
                && !string.IsNullOrEmpty(tempValue)
                && int.TryParse(tempValue, out tempValueInt))
            {
                CalibrationMethod = PressureCalibrationMethod.Parse(tempValueInt);
            }
            else
            {
                CalibrationMethod = isContainReverseCalibrationDevice ? PressureCalibrationMethod.DUTTargeting : PressureCalibrationMethod.StandardTargeting;
            }

            // Each numeric parameter below follows the same rule. An empty value sets the default,
            // and a parseable value replaces it. A non-empty value that fails to parse leaves the
            // property as it was. The defaults are 0.01 for StabilityParameter, 1 for
            // AllowDeviationParameter, 0.01 for NegativeAllowDeviationParameter, 9 for
            // LimitDataSize and 3 for LimitCollectionTime.
            tempValue = INIFile.ReadINIValue(calibrationConfigFilePath, "JudgeStable", "StabilityParameter");
            if (!string.IsNullOrEmpty(tempValue))
            {
                double value = double.NaN;
                if (DataConverter.ICStringToDouble(tempValue, out value))
                    StabilityParameter = value;
            }
            else
            {
                StabilityParameter = 0.01;
            }

            tempValue = INIFile.ReadINIValue(calibrationConfigFilePath, "JudgeStable", "AllowDeviationParameter");
            if (!string.IsNullOrEmpty(tempValue))
            {
                double value = double.NaN;
                if (DataConverter.ICStringToDouble(tempValue, out value))
                    AllowDeviationParameter =value;
            }
            else
            {
                AllowDeviationParameter = 1;
            }

            // Only the exact text "1" enables the negative deviation limit. An empty value or any
            // other value disables it.
            tempValue = INIFile.ReadINIValue(calibrationConfigFilePath, "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
            if (!string.IsNullOrEmpty(tempValue))
                IsEnableNegativeAllowDeviationParameter = tempValue == "1";
            else
                IsEnableNegativeAllowDeviationParameter = false;

            tempValue = INIFile.ReadINIValue(calibrationConfigFilePath, "JudgeStable", "NegativeAllowDeviationParameter");
            if (!string.IsNullOrEmpty(tempValue))
            {
                double value = double.NaN;
                if (DataConverter.ICStringToDouble(tempValue, out value))
                    NegativeAllowDeviationParameter = value;
            }
            else
            {
                NegativeAllowDeviationParameter = 0.01;
            }

            // Integers go through int.TryParse, so a stored "9.5" fails to parse and leaves
            // LimitDataSize unchanged.
            tempValue = INIFile.ReadINIValue(calibrationConfigFilePath, "JudgeStable", "LimitDataSize");
            if (!string.IsNullOrEmpty(tempValue))
            {
                int result;
                if (int.TryParse(tempValue, out result))
                    LimitDataSize = result;
            }
            else
            {
                LimitDataSize = 9;
            }

            tempValue = INIFile.ReadINIValue(calibrationConfigFilePath, "JudgeStable", "LimitCollectionTime");
            if (!string.IsNullOrEmpty(tempValue))
            {
                int result;
                if (int.TryParse(tempValue, out result))
                    LimitCollectionTime = result;
            }
            else
            {
                LimitCollectionTime = 3;
            }

            // The four stability settings come from the shared GlobalParam store rather than the
            // INI file. SaveCalProfile writes them back there.
            DigitalStabliltyIsStandardTestMethod = GlobalParam.Instance.DigitalPressureGauge.DigitalStabliltyIsStandardTestMethod;
            IsCheckStabilityBelowZeroPointZeroFive = GlobalParam.Instance.DigitalPressureGauge.IsCheckStabilityBelowZeroPointZeroFive;
            StabilityNoteFirst = GlobalParam.Instance.DigitalPressureGauge.StabilityNoteFirst;
            StabilityNoteAdjusted = GlobalParam.Instance.DigitalPressureGauge.StabilityNoteAdjusted;
                    
            #endregion
        }

        /// <summary>
        /// 保存校准配置信息
        /// </summary>
        /// <returns></returns>
        protected override bool SaveCalProfile()
        {
            //保存校准方案和校准参数方案
            var result = base.SaveCalProfile();
            // When the base save reports failure, the method, flag and stability settings below
            // are not saved and false is returned.
            if (result)
            {
                //保存校准方法
                var calibrationConfigFilePath = CalibrationConfigFilePath;
                // CalibrationMethod.ID is written as text and parsed back with int.TryParse in
                // InitCalProfile.
                INIFile.WriteINIValue(calibrationConfigFilePath, "CalibritionProcessParam", "CalibrationMethod", CalibrationMethod.ID.ToString());

                // Compares the stored global value with the edited one before the assignments
                // below overwrite the global. IsInitDUTCalibrationProfile becomes true only when
                // IsCheckStabilityBelowZeroPointZeroFive was changed. Doing this after the
                // assignments would always give false.
                IsInitDUTCalibrationProfile = GlobalParam.Instance.DigitalPressureGauge.IsCheckStabilityBelowZeroPointZeroFive == IsCheckStabilityBelowZeroPointZeroFive ? false : true;


                #region 保存数字压力计稳定性标准

                GlobalParam.Instance.DigitalPressureGauge.DigitalStabliltyIsStandardTestMethod = DigitalStabliltyIsStandardTestMethod;
                GlobalParam.Instance.DigitalPressureGauge.IsCheckStabilityBelowZeroPointZeroFive = IsCheckStabilityBelowZeroPointZeroFive;
                GlobalParam.Instance.DigitalPressureGauge.StabilityNoteFirst = StabilityNoteFirst;
                GlobalParam.Instance.DigitalPressureGauge.StabilityNoteAdjusted = StabilityNoteAdjusted;
                // The method's result becomes the outcome of this stability profile save,
                // replacing the true returned by the base save.
                result = GlobalParamDAO.SaveDigitalPressureGaugeStabilityProfile(null);
                #endregion
            }
            return result;
        }

        #region 配置待测表通讯参数

        /// <summary>
        /// Treats CommunicableDUTModelAllSelected as the requested state. When it is true, every
        /// option is ticked. When it is false, options are cleared only if all of them were ticked;
        /// if any was already unticked, they stay as they are. For example, with 3 options all
        /// ticked, clearing the flag unticks all 3, but with 2 of 3 ticked nothing changes.
        /// </summary>
        private void SelectAllCommunicableDUTModel()
        {
            if (OptionalListOfCommunicableDUTModel != null && OptionalListOfCommunicableDUTModel.Count > 0)
            {
                if (CommunicableDUTModelAllSelected)
                {
                    OptionalListOfCommunicableDUTModel.ForEach(item => item.IsSelected = true);
                }
                else
                {
                    if (OptionalListOfCommunicableDUTModel.ToList().FindAll(p => p.IsSelected == false).Count != 0)
                    {
                        CommunicableDUTModelAllSelected = false;
                    }
                    else
                    {
                        OptionalListOfCommunicableDUTModel.ForEach(item => item.IsSelected = false);
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes the select-all flag from the options after a single option changes, and
        /// assigns it only when the value differs.
        /// </summary>
        private void CommunicableDUTModelSelectChanged()
        {
            bool isAllSelect = OptionalListOfCommunicableDUTModel.All(item => item.IsSelected);
            if (CommunicableDUTModelAllSelected != isAllSelect)
            {
                CommunicableDUTModelAllSelected = isAllSelect;
            }
        }

        /// <summary>
        /// Publishes the ticked options plus the unknown device to
        /// DigitalPressureGaugeStationSetting.Instance. The constructor and
        /// SaveCommunicableDUTModelConfig call it after the selection is read or saved.
        /// </summary>
        protected void SetScopeOfCommunicableDUTModel()
        {
            DigitalPressureGaugeStationSetting.Instance.ScopeOfCommunicableDUTModels = GetSelectedCommunicableDUTModel();
        }

        /// <summary>
        /// 获取选中的可配置设备型号
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<CommunicableDUTDeviceInfo> GetSelectedCommunicableDUTModel()
        {
            // Builds a new collection on each call: the ticked options in list order, followed by
            // MeteorologicalDeviceHelper.UnknownDevice when it is not null. With options A, B and
            // C and only B ticked, the result is B and then the unknown device.
            ObservableCollection<CommunicableDUTDeviceInfo> selectedModels = new ObservableCollection<CommunicableDUTDeviceInfo>();
            if (OptionalListOfCommunicableDUTModel != null && OptionalListOfCommunicableDUTModel.Count > 0)
            {
                OptionalListOfCommunicableDUTModel.ForEach(item =>
                {
                    if (item.IsSelected)
                    {
                        selectedModels.Add(item);
                    }
                });
            }
            if (MeteorologicalDeviceHelper.UnknownDevice != null)
            {
                selectedModels.Add(MeteorologicalDeviceHelper.UnknownDevice);
            }
            return selectedModels;
        }

        /// <summary>
        /// 保存可配置待测表型号列表信息
        /// </summary>
        private void SaveCommunicableDUTModelConfig()
        {
            // Turns the ticked options into their primary keys, joins them with commas, writes
            // them to the station INI file and then refreshes the domain scope. With A and C
            // ticked the stored value is "A,C". With none ticked an empty value is written, which
            // the constructor later reads as every option selected.
            if (IsShowCommunicableConfig)
            {
                SelectedCommunicableDUTModelPrimaryKeys = OptionalListOfCommunicableDUTModel
                    .Where(item => item.IsSelected)
                    .Select(item => item.PrimaryKey)
                    ?.ToList()
                    ?? SelectedCommunicableDUTModelPrimaryKeys;
                string primaryKeys = string.Empty;
                if (SelectedCommunicableDUTModelPrimaryKeys != null && SelectedCommunicableDUTModelPrimaryKeys.Count > 0)
                    primaryKeys = string.Join(",", SelectedCommunicableDUTModelPrimaryKeys);
                INIFile.WriteINIValue(StationConfigFilePath, "DUTCommunicableConfig", "SelectedCommunicableDUTModelPrimaryKeys", primaryKeys);
                //设置数据范围
                SetScopeOfCommunicableDUTModel();
            }
        }
        #endregion
               
        /// <summary>
        /// 覆盖重写,点击待测表配置窗口
        /// </summary>
        public override void DUTCommunicationConfig()
        {
            //压力计配置信息
            DigitalPressureGaugeCommunicationConfigViewModel viewModel = new DigitalPressureGaugeCommunicationConfigViewModel(
                DigitalPressureGaugeStationSetting.Instance.StationCommunicationConfigs
                , GetSelectedCommunicableDUTModel()
                , PressureStationInfomation);
            // Opens the communication dialog with the current domain configs, the selectable
            // models including the unknown device, and the station information. Any result other
            // than true leaves the configs unchanged.
            var result = _uiVisualizer.ShowDialog("Cal2UI_PressureTestProgram_DigitalPressureGaugeDUTCommunicationConfigView", viewModel);
            if (result == true)
            {
                // The dialog's list is shown at once. SetStationCommunicationConfigs then re-reads
                // the stored JSON and replaces both collections if the file holds at least one
                // config.
                DUTCommunicationConfigInfo = viewModel.StationConfigList;
                //重新读取站体配置中的通讯配置信息
                SetStationCommunicationConfigs(); 
            }
        }

        /// <summary>
        /// 从站体配置文件读取待测表通讯配置项,更新界面集合和领域模型
        /// </summary>
        protected void SetStationCommunicationConfigs()
        {
            #region 将站体配置过存在文档中的解析出来
            // Reads the JSON list stored under StationCommunicableConfig/ConfigInfo. A null or
            // empty list changes nothing. A parse error is passed to ExceptionHelper and the
            // previous collections stay in place.
            try
            {
                string json = INIFile.ReadINIValue(StationConfigFilePath, "StationCommunicableConfig", "ConfigInfo");
                var configs = JsonConvert.DeserializeObject<List<DigitalPressureGaugeCommunicationConfig>>(json);
                // When at least one config was read, the view and the domain singleton each get
                // their own new ObservableCollection. Adding or removing rows in one then does not
                // change the other, but the config objects inside are shared.
                if (configs != null && configs.Count > 0)
                {
                    foreach (var item in configs)
                    {
                        //待测表型号不在选中范围内的时候该型号作为未知型号处理
                        var dutType = GetSelectedCommunicableDUTModel().FirstOrDefault(i => i.PrimaryKey == item.CommDUTModelID);
                        // The selected model list is rebuilt for every config and ends with the
                        // unknown device. A config whose model ID is ticked, or equals the unknown
                        // device's key, keeps its model; any other config is reassigned to the
                        // unknown device.
                        if (dutType == null)
                        {
                            item.CommunicationDUTModel = MeteorologicalDeviceHelper.UnknownDevice;
                        }
                    }
                    

                    //表格集合更新
                    DUTCommunicationConfigInfo = new ObservableCollection<DigitalPressureGaugeCommunicationConfig>(configs);
                    //Instance 领域模型类更新
                    DigitalPressureGaugeStationSetting.Instance.StationCommunicationConfigs = new ObservableCollection<DigitalPressureGaugeCommunicationConfig>(configs);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
            #endregion
        }
        #endregion

    }
}
