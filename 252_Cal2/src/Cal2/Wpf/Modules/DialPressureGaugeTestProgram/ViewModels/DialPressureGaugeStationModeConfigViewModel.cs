/*
 * Loads the dial pressure gauge station-mode and calibration settings from two INI files into
 * bindable properties, and writes them back. InitCalProfile reads the calibration-process and
 * stability keys from the calibration INI, falling back to fixed defaults. SaveCalProfile writes
 * the process keys back, but only after the base save succeeds. LoadStationSettings reads the
 * column and test-item visibility flags from the station INI. Both it and SaveStationSettings
 * finish by copying those flags into the DialPressureGaugeStationSetting singleton through
 * GetDomainStationSetting. The zero-point participation flag is kept off when zero-point
 * calibration is not skipped: the skip setter clears it, and the loader only lets it be true when
 * skip is already true.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using Cal2.DomainModel;
using Cal2.Wpf.Modules.DialPressureGaugeTestProgram.Domain;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.ModuleBase;
using Cal2.Util;
using Cal2.Wpf.Modules.UUT.Entities;


namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// Overrides the base view model's two file paths and its profile and station-setting hooks
    /// with keys specific to dial gauges.
    /// </summary>
    public class DialPressureGaugeStationModeConfigViewModel
        : PressureStationModeConfigBaseViewModel
    {
        /// <summary>
        /// Built by plain string concatenation, so UserCalCenterStationConfigPath must already end
        /// with a directory separator for the file to land inside that folder.
        /// </summary>
        public override string StationConfigFilePath
        {
            get 
            {
                return
                    Cal2FileSystem.Instance.UserCalCenterStationConfigPath
                         + "DialPressureGaugeStationConfig.ini";
            }
        }

        /// <summary>
        /// Unlike the station path, this one uses Path.Combine, which adds a separator between the
        /// folder and the file name when needed.
        /// </summary>
        public override string CalibrationConfigFilePath
        {
            get
            {
                return Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "DialPressureGaugeCalibrationConfig.ini");
            }
        }

        /// <summary>
        /// Filled by MEF composition through the Import attribute; the null initializer only gives
        /// the field a value until composition runs.
        /// </summary>
        [Import]
        private Windows.Interfaces.IUIVisualizer _uiVisualizer = null;

        #region 参数

        /// <summary>
        /// The visibility fields in this region start false, but LoadStationSettings assigns every
        /// one of them from the station INI, so these initial values hold only until that load.
        /// </summary>
        private bool _SetPointVisibility = false;

        public bool SetPointVisibility
        {
            get { return _SetPointVisibility; }
            set { SetPropertyValue(ref _SetPointVisibility, value, () => SetPointVisibility); }
        }

        private bool _ReferenceValueVisibility = false;

        public bool ReferenceValueVisibility
        {
            get { return _ReferenceValueVisibility; }
            set { SetPropertyValue(ref _ReferenceValueVisibility, value, () => ReferenceValueVisibility); }
        }


        private bool _NotTappedIndicationVisibility = false;

        public bool NotTappedIndicationVisibility
        {
            get { return _NotTappedIndicationVisibility; }
            set { SetPropertyValue(ref _NotTappedIndicationVisibility, value, () => NotTappedIndicationVisibility); }
        }


        private bool _ToleranceVisibility = false;

        public bool ToleranceVisibility
        {
            get { return _ToleranceVisibility; }
            set { SetPropertyValue(ref _ToleranceVisibility, value, () => ToleranceVisibility); }
        }

        private bool _IndicationErrorVisibility = false;

        public bool IndicationErrorVisibility
        {
            get { return _IndicationErrorVisibility; }
            set { SetPropertyValue(ref _IndicationErrorVisibility, value, () => IndicationErrorVisibility); }
        }



        private bool _TappingChangeValueVisibility = false;

        public bool TappingChangeValueVisibility
        {
            get { return _TappingChangeValueVisibility; }
            set { SetPropertyValue(ref _TappingChangeValueVisibility, value, () => TappingChangeValueVisibility); }
        }



        private bool _HysteresisErrorVisibility = false;

        public bool HysteresisErrorVisibility
        {
            get { return _HysteresisErrorVisibility; }
            set { SetPropertyValue(ref _HysteresisErrorVisibility, value, () => HysteresisErrorVisibility); }
        }

        private bool _TARVisibility = false;

        public bool TARVisibility
        {
            get { return _TARVisibility; }
            set { SetPropertyValue(ref _TARVisibility, value, () => TARVisibility); }
        }

        /// <summary>
        /// The test-item fields have no initializer and therefore start false until
        /// LoadStationSettings reads them.
        /// </summary>
        private bool _TestItemOfAppearanceVisibility;
        /// <summary>
        /// 外观
        /// </summary>
        public bool TestItemOfAppearanceVisibility
        {
            get { return _TestItemOfAppearanceVisibility; }
            set { SetPropertyValue(ref _TestItemOfAppearanceVisibility, value, () => TestItemOfAppearanceVisibility); }
        }

        private bool _TestItemOfIndicatorSmothnessVisibility;
        /// <summary>
        /// 指针平滑性
        /// </summary>
        public bool TestItemOfIndicatorSmothnessVisibility
        {
            get { return _TestItemOfIndicatorSmothnessVisibility; }
            set { SetPropertyValue(ref _TestItemOfIndicatorSmothnessVisibility, value, () => TestItemOfIndicatorSmothnessVisibility); }
        }
        private bool _TestItemOfZeroErrorVisibility;
        /// <summary>
        /// 指针零位误差
        /// </summary>
        public bool TestItemOfZeroErrorVisibility
        {
            get { return _TestItemOfZeroErrorVisibility; }
            set { SetPropertyValue(ref _TestItemOfZeroErrorVisibility, value, () => TestItemOfZeroErrorVisibility); }
        }
        private bool _TestItemOfOxygenPressureGaugeVisibility;
        /// <summary>
        /// 氧气压力表专业检查项
        /// </summary>
        public bool TestItemOfOxygenPressureGaugeVisibility
        {
            get { return _TestItemOfOxygenPressureGaugeVisibility; }
            set { SetPropertyValue(ref _TestItemOfOxygenPressureGaugeVisibility, value, () => TestItemOfOxygenPressureGaugeVisibility); }
        }
        private bool _TestItemOfTestIndicatorGaugeVisibility;
        /// <summary>
        /// 检表指针专用气压表专业检查项
        /// </summary>
        public bool TestItemOfTestIndicatorGaugeVisibility
        {
            get { return _TestItemOfTestIndicatorGaugeVisibility; }
            set { SetPropertyValue(ref _TestItemOfTestIndicatorGaugeVisibility, value, () => TestItemOfTestIndicatorGaugeVisibility); }
        }
        private bool _TestItemOfDoubleIndicatorVisibility;
        /// <summary>
        /// 双指针露天矿专用压力表专业检查项
        /// </summary>
        public bool TestItemOfDoubleIndicatorVisibility
        {
            get { return _TestItemOfDoubleIndicatorVisibility; }
            set { SetPropertyValue(ref _TestItemOfDoubleIndicatorVisibility, value, () => TestItemOfDoubleIndicatorVisibility); }
        }
        #endregion

        #region 其他控制属性

        /// <summary>
        /// 是否轻拍
        /// </summary>
        private bool _IsTapping = true;

        /// <summary>
        /// Starts true; InitCalProfile replaces it only when the Tapping key is non-empty, and
        /// passes the resulting value to InitCustomBusinessConfigurations.
        /// </summary>
        public bool IsTapping
        {
            get { return _IsTapping; }
            set
            {
                SetPropertyValue(ref _IsTapping, value, "IsTapping");
            }
        }

        /// <summary>
        /// 是否不进行零位校准
        /// </summary>
        private bool _IsZeroPointCalSkipped = true;

        public bool IsZeroPointCalSkipped
        {
            get { return _IsZeroPointCalSkipped; }
            // The clearing step is guarded by SetPropertyValue returning true. Setting the skip
            // flag to false forces IsZeroPointParticipateDESCCal to false, so a participation flag
            // that was on is switched off at the same time.
            set { if (SetPropertyValue(ref _IsZeroPointCalSkipped, value, () => IsZeroPointCalSkipped))
                {
                    if (value == false)
                    {
                        this.IsZeroPointParticipateDESCCal = false;
                    }
                } 
            }
        }

        /// <summary>
        /// 是否参与下降平均值
        /// </summary>
        private bool _IsZeroPointParticipateDESCCal = false;

        /// <summary>
        /// This property has no guard of its own; its coupling to IsZeroPointCalSkipped lives in
        /// that property's setter and in the order of reads in InitCalProfile.
        /// </summary>
        public bool IsZeroPointParticipateDESCCal
        {
            get { return _IsZeroPointParticipateDESCCal; }
            set { SetPropertyValue(ref _IsZeroPointParticipateDESCCal, value, () => IsZeroPointParticipateDESCCal); }
        }

        private bool _IsShowAutoAudgmentIndicatorSmothnessConfig = false;

        /// <summary>
        /// InitCalProfile sets this from IsGen2Recognizer &amp;&amp; IsConSTSoftware, so the
        /// auto-adjust option shows only when both are true.
        /// </summary>
        public bool IsShowAutoAudgmentIndicatorSmothnessConfig
        {
            get { return _IsShowAutoAudgmentIndicatorSmothnessConfig; }
            set { SetPropertyValue(ref _IsShowAutoAudgmentIndicatorSmothnessConfig, value, () => IsShowAutoAudgmentIndicatorSmothnessConfig); }
        }

        private bool _AutoAudgmentIndicatorSmothness = false;

        /// <summary>
        /// InitCalProfile sets this to true when its INI key is empty, even though the field starts
        /// false.
        /// </summary>
        public bool AutoAudgmentIndicatorSmothness
        {
            get { return _AutoAudgmentIndicatorSmothness; }
            set { SetPropertyValue(ref _AutoAudgmentIndicatorSmothness, value, () => AutoAudgmentIndicatorSmothness); }
        }

        #endregion

        /// <summary>
        /// Passes both arguments straight to the base; when configuration is omitted, the base
        /// receives null.
        /// </summary>
        public DialPressureGaugeStationModeConfigViewModel(bool isGen2Recognizer, TestProgramConfiguration configuration=null) : base(isGen2Recognizer,configuration)
        { }

        /// <summary>
        /// 压力校准配置
        /// </summary>
        protected override void InitCalProfile()
        {
            // The base initialisation runs first. Every property assigned after it replaces
            // whatever the base set. The reads below also depend on their own order, as with the
            // zero-point pair.
            base.InitCalProfile();

            //校准方法列表
            if ((int)ACalProductInfo.Company == 200)
            {
                // When the company value cast to int equals 200, only these two methods are
                // offered; any other value offers the full list from
                // PressureCalibrationMethod.GetAll().
                CalibrationMethodList = new ObservableCollection<PressureCalibrationMethod>
                {
                    PressureCalibrationMethod.StandardTargeting,
                    PressureCalibrationMethod.DUTTargeting
                }; 
            }
            else
            {
                CalibrationMethodList = new ObservableCollection<PressureCalibrationMethod>(PressureCalibrationMethod.GetAll());
            }

            //一直进行读数判定
            IsJudgeIntelligentReaderExist = true;

            //指针平滑性自动调整配置项目可见性

            IsShowAutoAudgmentIndicatorSmothnessConfig = IsGen2Recognizer && IsConSTSoftware;

            //校准界面显示
            IsShowCalibration = true;

            // Every key in this method is read from this single calibration INI path.
            string filePath = CalibrationConfigFilePath;
            string iniValue = string.Empty;

            //轻拍
            iniValue = INIFile.ReadINIValue(filePath, "CalibritionProcessParam", "Tapping");
            // Only "1" means true. Any other non-empty text, such as "yes", sets false, while an
            // empty value keeps the initial true.
            if (!String.IsNullOrEmpty(iniValue))
                IsTapping = iniValue == "1" ? true : false;

            //初始化业务参数
            InitCustomBusinessConfigurations(filePath, IsTapping);


            // When the test solution holds a reverse-calibration device, both INI method keys are
            // ignored and the else branch ends at DUTTargetingWithFix.
            bool isContainsCurrentConfig = this.TestConfiguration.TestSolution.IsContainReverseCalibrationDevice();

            //配置文件中得校准方法

            iniValue = INIFile.ReadINIValue(filePath, "CalibritionProcessParam", "CalibrationMethod");
            int methodId;
            // Precedence without such a device: a parseable CalibrationMethod id wins. Otherwise,
            // ReverseCalibrationMethod "1" gives DUTTargetingWithFix, and any other non-empty
            // value gives StandardTargeting. With neither key, StandardTargeting is used. For
            // example, CalibrationMethod="abc" with ReverseCalibrationMethod="1" fails TryParse
            // and falls through to DUTTargetingWithFix.
            if (!isContainsCurrentConfig
                && !String.IsNullOrEmpty(iniValue)
                && int.TryParse(iniValue, out methodId))
            {
                CalibrationMethod = PressureCalibrationMethod.Parse(methodId);
            }
            else
            {
                iniValue = INIFile.ReadINIValue(filePath, "CalibritionProcessParam", "ReverseCalibrationMethod");

                if (!String.IsNullOrEmpty(iniValue) && !isContainsCurrentConfig)
                {
                    CalibrationMethod = (iniValue == "1"
                                             ? PressureCalibrationMethod.DUTTargetingWithFix
                                             : PressureCalibrationMethod.StandardTargeting);
                }
                else
                {
                    CalibrationMethod = isContainsCurrentConfig ? PressureCalibrationMethod.DUTTargetingWithFix : PressureCalibrationMethod.StandardTargeting;
                }

            }

            //零位校准是否跳过
            iniValue = INIFile.ReadINIValue(filePath, "CalibritionProcessParam", "IsZeroPointCalSkipped");
            // Reading this before the participation key matters: assigning false here also clears
            // participation through the setter.
            if (!String.IsNullOrEmpty(iniValue))
                IsZeroPointCalSkipped = iniValue == "1" ? true : false;

            //零位校准是否参与下降过程平均值 
            iniValue = INIFile.ReadINIValue(filePath, "CalibritionProcessParam", "IsZeroPointParticipateDESCCal");
            // A "1" here yields true only if IsZeroPointCalSkipped is already true. For example,
            // skip=0 with participate=1 loads participation as false.
            if (!String.IsNullOrEmpty(iniValue))
                IsZeroPointParticipateDESCCal = iniValue == "1" ? IsZeroPointCalSkipped : false;

            //是否自动调整指针平滑性配置项
            iniValue = INIFile.ReadINIValue(filePath, "CalibritionProcessParam", "AutoAudgmentIndicatorSmothness");
            if (!String.IsNullOrEmpty(iniValue))
                AutoAudgmentIndicatorSmothness = iniValue == "1" ? true : false;
            else
                AutoAudgmentIndicatorSmothness = true;

            // When the pressure controller cannot report stability, IsReferenceJudgeStable is
            // forced to true and no JudgeStable flag is read.
            if (this.CanPressureControllerGetStable)
            {
                //验证读数仪是否存在
                bool isReconExist = IsIntelligentReaderExist();

                //是否判稳
                iniValue = INIFile.ReadINIValue(filePath, "JudgeStable", isReconExist ? "IsRecognizerReferenceJudgeStable" : "IsReferenceJudgeStable");
                // The key name depends on whether an intelligent reader is found, so the two cases
                // are stored separately. A missing key falls back to that check, e.g. reader
                // present and no key gives true.
                if (!String.IsNullOrEmpty(iniValue))
                {
                    IsReferenceJudgeStable = iniValue == "1";
                }
                else
                {
                    IsReferenceJudgeStable = isReconExist;
                }
            }
            else
            {
                IsReferenceJudgeStable = true;
            }

            //判稳点变化范围

            iniValue = INIFile.ReadINIValue(filePath, "JudgeStable", "StabilityParameter");
            // The default applies only when the key is empty. A non-empty value that
            // ICStringToDouble cannot parse leaves StabilityParameter at its previous value. The
            // deviation and limit keys below follow the same pattern, with defaults 1, 0.5, 9 and
            // 3.
            if (!String.IsNullOrEmpty(iniValue))
            {
                double value = Double.NaN;
                if (DataConverter.ICStringToDouble(iniValue, out value))
                    StabilityParameter = value;
            }
            else
            {
                StabilityParameter = 0.5;
            }

            iniValue = INIFile.ReadINIValue(filePath, "JudgeStable", "AllowDeviationParameter");
            if (!String.IsNullOrEmpty(iniValue))
            {
                double value = Double.NaN;
                if (DataConverter.ICStringToDouble(iniValue, out value))
                    AllowDeviationParameter = value;
            }
            else
            {
                AllowDeviationParameter = 1;
            }

            //是否允许负向稳定范围

            iniValue = INIFile.ReadINIValue(filePath, "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
            // Unlike the numeric keys, this flag never keeps a previous value: an empty entry or
            // any value other than "1" sets it false.
            IsEnableNegativeAllowDeviationParameter = !String.IsNullOrEmpty(iniValue) ? iniValue == "1" : false;
            iniValue = INIFile.ReadINIValue(filePath, "JudgeStable", "NegativeAllowDeviationParameter");
            if (!String.IsNullOrEmpty(iniValue))
            {
                double value = Double.NaN;
                if (DataConverter.ICStringToDouble(iniValue, out value))
                    NegativeAllowDeviationParameter = value;
            }
            else
            {
                NegativeAllowDeviationParameter = 0.5;
            }



            //限制点数
            iniValue = INIFile.ReadINIValue(filePath, "JudgeStable", "LimitDataSize");
            // Int32.TryParse rejects text such as "9.5", which leaves LimitDataSize unchanged
            // rather than applying the default 9.
            if (!String.IsNullOrEmpty(iniValue))
            {
                int value;
                if (Int32.TryParse(iniValue, out value))
                    LimitDataSize = value;
            }
            else
            {
                LimitDataSize = 9;
            }
            //限制时间
            iniValue = INIFile.ReadINIValue(filePath, "JudgeStable", "LimitCollectionTime");
            if (!String.IsNullOrEmpty(iniValue))
            {
                int value;
                if (Int32.TryParse(iniValue, out value))
                    LimitCollectionTime = value;
            }
            else
            {
                LimitCollectionTime = 3;
            }
        }


        /// <summary>
        /// 保存压力校准配置
        /// </summary>
        /// <returns></returns>
        protected override bool SaveCalProfile()
        {
            //保存压力校准配置

            bool isSuccessful = base.SaveCalProfile();

            // Nothing is written when the base save fails, and that false is returned as is.
            if (isSuccessful)
            {
                // If any write throws, the exception goes to ExceptionHelper and the method
                // returns false instead of true.
                try
                {
                    string filePath = CalibrationConfigFilePath;
                    INIFile.WriteINIValue(filePath, "CalibritionProcessParam", "Tapping",
                        IsTapping ? "1" : "0");
                    INIFile.WriteINIValue(filePath, "CalibritionProcessParam", "IsZeroPointCalSkipped",
                        IsZeroPointCalSkipped ? "1" : "0");
                    INIFile.WriteINIValue(filePath, "CalibritionProcessParam", "IsZeroPointParticipateDESCCal",
                     IsZeroPointParticipateDESCCal ? "1" : "0");
                    INIFile.WriteINIValue(filePath, "CalibritionProcessParam", "AutoAudgmentIndicatorSmothness",
                     AutoAudgmentIndicatorSmothness ? "1" : "0");

                    //保存校准曲线方法
                    INIFile.WriteINIValue(filePath, "CalibritionProcessParam", "CalibrationMethod", CalibrationMethod.ID.ToString());
                    // Both method keys are saved. On load, a parseable CalibrationMethod id takes
                    // precedence, so ReverseCalibrationMethod matters only when the id key is
                    // empty or unparseable, or when no reverse-calibration device is present.
                    INIFile.WriteINIValue(filePath, "CalibritionProcessParam", "ReverseCalibrationMethod", IsConverselyCalibration ? "1" : "0");

                    
                    return true;
                }
                catch (Exception exception)
                {
                    ExceptionHelper.HandleException(exception);
                    return false;
                }

            }

            return isSuccessful;
        }

        protected override void GetDomainStationSetting()
        {
            // Copies the bound flags into the DialPressureGaugeStationSetting singleton, which is
            // how values handled here reach code that reads that singleton. The first five come
            // from properties this class does not declare.
            DialPressureGaugeStationSetting.Instance.BusinessTypeVisibility = BusinessTypeVisibility;
            DialPressureGaugeStationSetting.Instance.GlobalConfigBusinessType = GlobalConfigBusinessType;
            DialPressureGaugeStationSetting.Instance.EnableSettingAdjustTypeAtStation = EnableSettingAdjustTypeAtStation;
            DialPressureGaugeStationSetting.Instance.WorkMediumVisibility = WorkMediumVisibility;
            DialPressureGaugeStationSetting.Instance.IsCalPlaceDisplayOnToolbar = IsCalPlaceDisplayOnToolbar;

            DialPressureGaugeStationSetting.Instance.SetPointVisibility = SetPointVisibility;
            DialPressureGaugeStationSetting.Instance.ReferenceValueVisibility = ReferenceValueVisibility;
            DialPressureGaugeStationSetting.Instance.NotTappedIndicationVisibility = NotTappedIndicationVisibility;
            DialPressureGaugeStationSetting.Instance.ToleranceVisibility = ToleranceVisibility;
            DialPressureGaugeStationSetting.Instance.IndicationErrorVisibility = IndicationErrorVisibility;
            DialPressureGaugeStationSetting.Instance.TappingChangeValueVisibility = TappingChangeValueVisibility;
            DialPressureGaugeStationSetting.Instance.HysteresisErrorVisibility = HysteresisErrorVisibility;
            DialPressureGaugeStationSetting.Instance.TARVisibility = TARVisibility;

            DialPressureGaugeStationSetting.Instance.TestItemOfAppearanceVisibility = TestItemOfAppearanceVisibility;
            DialPressureGaugeStationSetting.Instance.TestItemOfIndicatorSmothnessVisibility =
                TestItemOfIndicatorSmothnessVisibility;
            DialPressureGaugeStationSetting.Instance.TestItemOfZeroErrorVisibility = TestItemOfZeroErrorVisibility;
            DialPressureGaugeStationSetting.Instance.TestItemOfOxygenPressureGaugeVisibility =
                TestItemOfOxygenPressureGaugeVisibility;
            DialPressureGaugeStationSetting.Instance.TestItemOfTestIndicatorGaugeVisibility =
                TestItemOfTestIndicatorGaugeVisibility;
            DialPressureGaugeStationSetting.Instance.TestItemOfDoubleIndicatorVisibility =
                TestItemOfDoubleIndicatorVisibility;
        }

        protected override void SetGlobalDUTFiledSetting()
        {
            // Publishes each DUT field config's IsVisible flag to the DUTFiledSetting singleton.
            // The field config objects are not declared in this class, so they come from the base.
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
            // Base settings load first, then the query field settings, then the column and
            // test-item flags of this class.
            base.LoadStationSettings();
            LoadQueryFieldSettings();
            // Two defaults are used here. Keys compared with != "0" read as visible when empty;
            // keys compared with == "1" read as hidden. So SetPoint, ReferenceValue,
            // NotTappedIndication, TappingChangeValue and TAR default to visible, and Tolerance,
            // IndicationError and Hysteresis default to hidden.
            SetPointVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "SetPointVisibility") != "0";
            ReferenceValueVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ReferenceValueVisibility") != "0";
            NotTappedIndicationVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "NotTappedIndicationVisibility") != "0";
            ToleranceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ToleranceVisibility") == "1";
            IndicationErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "IndicationErrorVisibility") == "1";
            TappingChangeValueVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TappingChangeValueVisibility") != "0";
            HysteresisErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "HysteresisErrorVisibility") == "1";
            TARVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TARVisibility") != "0";

            // These three test items use != "0", so they show unless the key is exactly "0".
            TestItemOfAppearanceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfAppearanceVisibility") != "0";
            TestItemOfIndicatorSmothnessVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfIndicatorSmothnessVisibility") != "0";
            TestItemOfZeroErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfZeroErrorVisibility") != "0";
            // These three test items default to hidden: an empty value gives false, and any value
            // other than "0" gives true, so "1" and "yes" both show the item.
            var oxygenPressureGauge = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfOxygenPressureGaugeVisibility");
            if (String.IsNullOrEmpty(oxygenPressureGauge))
            {
                TestItemOfOxygenPressureGaugeVisibility = false;
            }
            else
            {
                TestItemOfOxygenPressureGaugeVisibility = oxygenPressureGauge != "0";
            }

            var testIndicatorGauge = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfTestIndicatorGaugeVisibility");
            if (String.IsNullOrEmpty(testIndicatorGauge))
            {
                TestItemOfTestIndicatorGaugeVisibility = false;
            }
            else
            {
                TestItemOfTestIndicatorGaugeVisibility = testIndicatorGauge!= "0";
            }

            var doubleIndicator = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfDoubleIndicatorVisibility");
            if (String.IsNullOrEmpty(doubleIndicator))
            {
                TestItemOfDoubleIndicatorVisibility = false;
            }
            else
            {
                TestItemOfDoubleIndicatorVisibility = doubleIndicator != "0";
            }

            // Runs last so the singleton receives the values just read.
            GetDomainStationSetting();
        }
        protected override bool SaveStationSettings()
        {
            // The base call's return value is not used; the result of this method depends only on
            // the writes in the try block.
            base.SaveStationSettings();
            try
            {
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "SetPointVisibility", SetPointVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ReferenceValueVisibility", ReferenceValueVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "NotTappedIndicationVisibility", NotTappedIndicationVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ToleranceVisibility", ToleranceVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "IndicationErrorVisibility", IndicationErrorVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TappingChangeValueVisibility", TappingChangeValueVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "HysteresisErrorVisibility", HysteresisErrorVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TARVisibility", TARVisibility ? "1" : "0");

                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfAppearanceVisibility", TestItemOfAppearanceVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfIndicatorSmothnessVisibility", TestItemOfIndicatorSmothnessVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfZeroErrorVisibility", TestItemOfZeroErrorVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfOxygenPressureGaugeVisibility", TestItemOfOxygenPressureGaugeVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfTestIndicatorGaugeVisibility", TestItemOfTestIndicatorGaugeVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfDoubleIndicatorVisibility", TestItemOfDoubleIndicatorVisibility ? "1" : "0");

                // The query field settings and the singleton update run only if every INI write
                // above finished without throwing.
                SaveQueryFieldSettings();
                GetDomainStationSetting();
                return true;
            }
            catch (Exception exception) { ExceptionHelper.HandleException(exception); return false; }
        }

    }
}
