/*
 * A view model for a dialog that edits the result texts used for pass, fail and not-calibrated
 * outcomes, and in conclusion mode also the pass and fail descriptions, then writes them into
 * per-configuration settings. The caller fills AllConfigurationList,
 * ConfigurationTestResultSettingList, the selections, BizID, ConclusionCode and the three
 * ResultSetting objects. Save chooses the target configurations and items, either from three radio
 * flags or, in conclusion mode, from four instrument-class checkboxes plus the selected
 * configuration. For each target, SaveConfig parses the matching SystemSet's JSON Value,
 * overwrites the entries for the current BizID and stores the re-serialized JSON. Save then
 * persists the whole list and closes the dialog on success.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.Util;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration;
using System.ComponentModel.Composition;
using Cal2.MetrologyBase;


namespace Cal2.Wpf.Business.ViewModels
{
    /// <summary>
    /// 应用校验项设置
    /// </summary>
    public class ApplyCalibrationItemSettingsViewModel : ViewModel
    {
        /// <summary>
        /// The three localized business-type names are looked up once, when the instance is
        /// created. The BizID setter copies one of them into Business.
        /// </summary>
        readonly string Verification = LanguageHelper.Instance.GetString("LANG_DOMAIN_BUSINESSTYPE_VERIFICATION");

        readonly string Calibration = LanguageHelper.Instance.GetString("LANG_DOMAIN_BUSINESSTYPE_CALIBRATION");

        readonly string Test = LanguageHelper.Instance.GetString("LANG_DOMAIN_BUSINESSTYPE_TEST");

        /// <summary>
        /// MEF fills this through composition; it starts as null. ConclusionDescriptionHelper needs
        /// it to open the helper dialog, so that command only works on an instance that MEF has
        /// composed.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Code of the calibration item that holds the conclusion. In conclusion mode SaveConfig
        /// edits only this item; otherwise it edits every item except this one.
        /// </summary>
        private string _ConclusionCode;

        /// <summary>
        /// Drives the IsShow*CheckButton getters, the class-filtered loops in Save and the
        /// apply-to-all loop. It must be non-null before any of these run, because LINQ over a null
        /// source throws.
        /// </summary>
        private ObservableCollection<UUTConfiguration> _AllConfigurationList;

        /// <summary>
        /// Each SystemSet belongs to one configuration: SubType equals the configuration ID and Tag
        /// equals its UUTTypeID as a string. Value holds a ConfigurationTestResultSetting as JSON.
        /// Entries are edited in place, and the whole list is persisted by Save.
        /// </summary>
        private ObservableCollection<SystemSet> _ConfigurationTestResultSettingList;

        private UUTConfiguration _SelectedConfiguration;

        private CalibrationItem _SelectedCalibrationItem;
        /// <summary>
        /// The three scope flags act like a radio group. RadioButtonClick clears the other two, and
        /// Save reads them in order, so the first true flag wins.
        /// </summary>
        private bool _IsSetToCurrentConfigAndCurrentCalItem;

        private bool _IsSetToCurrentConfigAndAllCalItems;

        private bool _IsSetToAllConfigAndAllCalItems;

        private bool _IsConclusionMode;

        /// <summary>
        /// These four class-wide flags are read only when IsConclusionMode is true. Each one adds
        /// every configuration of its class to the save.
        /// </summary>
        private bool _ConclusionDescriptionApplicableToAllPressure = false;

        private bool _ConclusionDescriptionApplicableToAllTemprature = false;

        private bool _ConclusionDescriptionApplicableToAll31X = false;

        private bool _ConclusionDescriptionApplicableToAllProcess = false;

        private bool _IsEnableDescription;


        /// <summary>
        /// These objects hold the values being edited. SaveConfig copies their Txt, and in
        /// conclusion mode the pass and fail Description, into the target entries. Reset changes
        /// them in place, so they must be set before Reset or Save runs.
        /// </summary>
        private ResultSetting _ResultSettingPass;

        private ResultSetting _ResultSettingUnPass;

        private ResultSetting _ResultSettingNotCal;

        /// <summary>
        /// Only ResultSettings entries whose BizID equals this value are overwritten. Entries for
        /// other business types in the same item keep their text.
        /// </summary>
        private int _BizID;

        private string _Business;

        /// <summary>
        /// 重设命令
        /// </summary>
        public IDelegateCommand ResetCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 保存命令
        /// </summary>
        public IDelegateCommand SaveCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 返回命令
        /// </summary>
        public IDelegateCommand ReturnCommand { get; set; }

        /// <summary>
        /// 单选框按下命令
        /// </summary>
        public IDelegateCommand RadioButtonClickCommand { get; set; }

        /// <summary>
        /// 结论描述帮助命令
        /// </summary>
        public IDelegateCommand ConclusionDescriptionHelperCommand { get; set; }

        /// <summary>
        /// 当前结论编码
        /// </summary>
        public string ConclusionCode
        {
            get
            {
                return this._ConclusionCode;
            }
            set
            {
                base.SetPropertyValue<string>(ref this._ConclusionCode, value, () => this.ConclusionCode);
            }
        }

        /// <summary>
        /// 所有校准器配置
        /// </summary>
        public ObservableCollection<UUTConfiguration> AllConfigurationList
        {
            get
            {
                return this._AllConfigurationList;
            }
            set
            {
                // This overload takes the property name as a string literal, so a rename of the
                // property must also change this literal.
                base.SetPropertyValue<ObservableCollection<UUTConfiguration>>(ref this._AllConfigurationList, value, "AllConfigurationList");
            }
        }

        /// <summary>
        /// 所有校准器配置的结果设置
        /// </summary>
        public ObservableCollection<SystemSet> ConfigurationTestResultSettingList
        {
            get
            {
                return this._ConfigurationTestResultSettingList;
            }
            set
            {
                base.SetPropertyValue<ObservableCollection<SystemSet>>(ref this._ConfigurationTestResultSettingList, value, () => this.ConfigurationTestResultSettingList);
            }
        }

        /// <summary>
        /// 当前选择的被校检器配置
        /// </summary>
        public UUTConfiguration SelectedConfiguration
        {
            get
            {
                return this._SelectedConfiguration;
            }
            set
            {
                base.SetPropertyValue<UUTConfiguration>(ref this._SelectedConfiguration, value, "SelectedConfiguration");
            }
        }

        /// <summary>
        /// 当前校检项目
        /// </summary>
        public CalibrationItem SelectedCalibrationItem
        {
            get
            {
                return this._SelectedCalibrationItem;
            }
            set
            {
                base.SetPropertyValue<CalibrationItem>(ref this._SelectedCalibrationItem, value, () => this.SelectedCalibrationItem);
            }
        }

        /// <summary>
        /// 合格文本下拉框数据
        /// </summary>
        public List<string> PassCmbList
        {
            // A new list is built on each read. Reset picks QUALIFIED for business types 100 and
            // 300 and PASS for 200, so both choices must stay in this list.
            get { return new List<string> { DefaultDescription.PASS, DefaultDescription.QUALIFIED }; }
        }

        /// <summary>
        /// 不合格文本下拉框数据
        /// </summary>
        public List<string> UnPassCmbList
        {
            get { return new List<string> { DefaultDescription.UNPASS, DefaultDescription.UNQUALIFIED }; }
        }

        /// <summary>
        /// 未调、未校、停检
        /// </summary>
        public List<string> NotCalCmbList
        {
            // Reset uses NOTCAL for every known business type. NOTCALIBRATION is only offered as a
            // manual choice here.
            get { return new List<string> { DefaultDescription.NOTCAL, DefaultDescription.NOTCALIBRATION }; }
        }

        /// <summary>
        /// 仅当前校准器，当前校检项目
        /// </summary>
        public bool IsSetToCurrentConfigAndCurrentCalItem
        {
            get
            {
                return this._IsSetToCurrentConfigAndCurrentCalItem;
            }
            set
            {
                base.SetPropertyValue<bool>(ref this._IsSetToCurrentConfigAndCurrentCalItem, value, () => this.IsSetToCurrentConfigAndCurrentCalItem);
            }
        }

        /// <summary>
        /// 仅当前校准器，所有校检项目
        /// </summary>
        public bool IsSetToCurrentConfigAndAllCalItems
        {
            get
            {
                return this._IsSetToCurrentConfigAndAllCalItems;
            }
            set
            {
                base.SetPropertyValue<bool>(ref this._IsSetToCurrentConfigAndAllCalItems, value, () => this.IsSetToCurrentConfigAndAllCalItems);
            }
        }

        /// <summary>
        /// 应用到所有校准器
        /// </summary>
        public bool IsSetToAllConfigAndAllCalItems
        {
            get
            {
                return this._IsSetToAllConfigAndAllCalItems;
            }
            set
            {
                base.SetPropertyValue<bool>(ref this._IsSetToAllConfigAndAllCalItems, value, () => this.IsSetToAllConfigAndAllCalItems);
            }
        }

        /// <summary>
        /// 是否结论模式
        /// </summary>
        public bool IsConclusionMode
        {
            get
            {
                return this._IsConclusionMode;
            }
            set
            {
                base.SetPropertyValue<bool>(ref this._IsConclusionMode, value, () => this.IsConclusionMode);
            }
        }

        /// <summary>
        /// 结论描述应用到所有的压力校准器
        /// </summary>
        public bool ConclusionDescriptionApplicableToAllPressure
        {
            get
            {
                return this._ConclusionDescriptionApplicableToAllPressure;
            }
            set
            {
                base.SetPropertyValue<bool>(ref this._ConclusionDescriptionApplicableToAllPressure, value, () => this.ConclusionDescriptionApplicableToAllPressure);
            }
        }

        /// <summary>
        /// 是否显示一键应用到所有的压力校准器的按钮
        /// </summary>
        public bool IsShowPressureCheckButton
        {
            get
            {
                // This is recomputed on every read. Example: if AllConfigurationList holds one
                // pressure and one temperature configuration, this getter and the temperature
                // getter return true, while the 31X and process getters return false.
                return (from t in this.AllConfigurationList
                        where t.UUTClassID == UUTClassificationConstant.PRESSURE_INSTRUMENTS
                        select t).Count() > 0;

            }
        }

        /// <summary>
        /// 结论描述应用到所有的温度校准器
        /// </summary>
        public bool ConclusionDescriptionApplicableToAllTemprature
        {
            get
            {
                return this._ConclusionDescriptionApplicableToAllTemprature;
            }
            set
            {
                base.SetPropertyValue<bool>(ref this._ConclusionDescriptionApplicableToAllTemprature, value, () => this.ConclusionDescriptionApplicableToAllTemprature);
            }
        }

        /// <summary>
        /// 是否显示一键应用到所有的温度校准器的按钮
        /// </summary>
        public bool IsShowTempratureCheckButton
        {
            get
            {
                return (from t in this.AllConfigurationList
                        where t.UUTClassID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS
                        select t).Count() > 0;

            }
        }

        /// <summary>
        /// 结论描述应用到所有的31X系列校准器
        /// </summary>
        public bool ConclusionDescriptionApplicableToAll31X
        {
            get
            {
                return this._ConclusionDescriptionApplicableToAll31X;
            }
            set
            {
                base.SetPropertyValue<bool>(ref this._ConclusionDescriptionApplicableToAll31X, value, () => this.ConclusionDescriptionApplicableToAll31X);
            }
        }

        /// <summary>
        /// 是否显示一键应用到所有31X系列的校准器的按钮
        /// </summary>
        public bool IsShow31XCheckButton
        {
            get
            {
                // The 31X button is tied to PROCESS_INSTRUMENTS, and the process button below is
                // tied to TEMPERATURE_PROCESS_INSTRUMENTS. Save uses the same pairings, so the
                // class constants must change together in both places.
                return (from t in this.AllConfigurationList
                        where t.UUTClassID == UUTClassificationConstant.PROCESS_INSTRUMENTS
                        select t).Count() > 0;

            }
        }

        /// <summary>
        /// 结论描述应用到所有的过程信号类型
        /// </summary>
        public bool ConclusionDescriptionApplicableToAllProcess
        {
            get
            {
                return this._ConclusionDescriptionApplicableToAllProcess;
            }
            set
            {
                base.SetPropertyValue<bool>(ref this._ConclusionDescriptionApplicableToAllProcess, value, () => this.ConclusionDescriptionApplicableToAllProcess);
            }
        }

        /// <summary>
        /// 是否显示一键应用到所有过程信号校准器的按钮
        /// </summary>
        public bool IsShowProcessCheckButton
        {
            get
            {
                return (from t in this.AllConfigurationList
                        where t.UUTClassID == UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS
                        select t).Count() > 0;

            }
        }

        /// <summary>
        /// 是否启用校准结论描述
        /// </summary>
        public bool IsEnableDescription
        {
            get
            {
                return this._IsEnableDescription;
            }
            set
            {
                base.SetPropertyValue<bool>(ref this._IsEnableDescription, value, () => this.IsEnableDescription);
            }
        }

        /// <summary>
        /// 合格设置结论
        /// </summary>
        public ResultSetting ResultSettingPass
        {
            get
            {
                return this._ResultSettingPass;
            }
            set
            {
                base.SetPropertyValue<ResultSetting>(ref this._ResultSettingPass, value, () => this.ResultSettingPass);
            }
        }

        /// <summary>
        /// 不合格设置结论
        /// </summary>
        public ResultSetting ResultSettingUnPass
        {
            get
            {
                return this._ResultSettingUnPass;
            }
            set
            {
                base.SetPropertyValue<ResultSetting>(ref this._ResultSettingUnPass, value, () => this.ResultSettingUnPass);
            }
        }

        /// <summary>
        /// 未调、未校、停检设置结论
        /// </summary>
        public ResultSetting ResultSettingNotCal
        {
            get
            {
                return this._ResultSettingNotCal;
            }
            set
            {
                base.SetPropertyValue<ResultSetting>(ref this._ResultSettingNotCal, value, () => this.ResultSettingNotCal);
            }
        }

        /// <summary>
        /// 当前业务类型
        /// </summary>
        public int BizID
        {
            get
            {
                return this._BizID;
            }
            set
            {
                base.SetPropertyValue<int>(ref this._BizID, value, () => this.BizID);
                // BizID is a BusinessType.TypeID (100 test, 200 verification, 300 calibration);
                // Business holds the localized name of the business type for display. A BizID
                // outside the three known types leaves Business at its previous value.
                switch (value)
                {
                    case 100://测试
                        Business = Test;
                        break;
                    case 300://校准
                        Business = Calibration;
                        break;
                    case 200://校验
                        Business = Verification;
                        break;
                }
            }
        }

        /// <summary>
        /// A display name only. Any later BizID of 100, 200 or 300 overwrites a value set directly
        /// here.
        /// </summary>
        public string Business
        {
            get { return _Business; }
            set { base.SetPropertyValue<string>(ref _Business, value, () => this.Business); }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public ApplyCalibrationItemSettingsViewModel()
        {
            // Both constructors go through here, so the commands and the default scope always
            // exist before any other property is set.
            Initialization();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="isShowNotCalibration">是否结论模式</param>
        public ApplyCalibrationItemSettingsViewModel(bool isShowNotCalibration)
            : this()
        {
            // Because of the this() chain, Initialization has already selected the
            // current-configuration/current-item scope. This flag then decides whether Save
            // ignores that scope.
            IsConclusionMode = isShowNotCalibration;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Initialization()
        {
            // Each button of the view is wired to its handler here. RadioButtonClickCommand takes
            // the option string ("1", "2" or "3") as its parameter.
            ResetCommand = new DelegateCommand(Reset);
            SaveCommand = new DelegateCommand(Save);
            ReturnCommand = new DelegateCommand(Return);
            RadioButtonClickCommand = new DelegateCommand<object>(RadioButtonClick);
            ConclusionDescriptionHelperCommand = new DelegateCommand(ConclusionDescriptionHelper);

            // This default matters. If all three flags were false, Save's if/else-if chain would
            // fall through to its else branch and apply the texts to every configuration.
            IsSetToCurrentConfigAndCurrentCalItem = true;
        }

        /// <summary>
        /// 保存单个校检器单个项目配置
        /// </summary>
        public void SaveConfig(UUTConfiguration uUTConfiguration, CalibrationItem calibrationItem)
        {
            // Finds the SystemSet for this configuration. If none matches, the method does nothing
            // and raises no error for this configuration.
            var tempConfigurationTestResultSetting = ConfigurationTestResultSettingList.Where(t => t.SubType == uUTConfiguration.ID && t.Tag == uUTConfiguration.UUTTypeID.ToString()).FirstOrDefault();

            if (tempConfigurationTestResultSetting != null)
            {
                // The edits below are made on the object parsed from Value. They reach the
                // SystemSet only when Value is reassigned from GetJSON at the end of this block.
                ConfigurationTestResultSetting configurationTestResultSetting = tempConfigurationTestResultSetting.Value.ParseFormByJson<ConfigurationTestResultSetting>();

                #region 校准项
                if (configurationTestResultSetting.CalibrationItemSettings != null)
                {
                    // The calibration item is matched by Code, and the first match wins. An
                    // unknown code or a null ResultSettings leaves the JSON contents unchanged,
                    // although Value is still rewritten.
                    CalibrationItemSetting tempCalibrationItemSetting = configurationTestResultSetting.CalibrationItemSettings
                        .Where(t => t.Code == calibrationItem.Code).FirstOrDefault();

                    if (tempCalibrationItemSetting != null && tempCalibrationItemSetting.ResultSettings != null)
                    {
                        // For each of the three statuses, only the first entry with that status
                        // and the current BizID gets the new Txt. Descriptions are not touched
                        // here. Example: with BizID 200 and entries (Pass,100) and (Pass,200),
                        // only (Pass,200) changes.
                        tempCalibrationItemSetting.ResultSettings
                          .Where(t => t.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID && t.BizID == BizID)
                          .FirstOrDefault().Txt = ResultSettingPass.Txt;

                        tempCalibrationItemSetting.ResultSettings
                          .Where(t => t.StatusID == CalibrationRecordTestItemStatus.UnPass.StatusID && t.BizID == BizID)
                          .FirstOrDefault().Txt = ResultSettingUnPass.Txt;
                        tempCalibrationItemSetting.ResultSettings
                            .Where(t => t.StatusID == CalibrationRecordTestItemStatus.NotCalibration.StatusID && t.BizID == BizID)
                            .FirstOrDefault().Txt = ResultSettingNotCal.Txt;
                    }
                }
                #endregion

                // Stores the edited settings back as JSON so that Save's persistence step picks
                // them up.
                tempConfigurationTestResultSetting.Value = configurationTestResultSetting.GetJSON();
            }

        }

        /// <summary>
        /// 保存单个校检器的整合配置
        /// </summary>
        public void SaveConfig(UUTConfiguration uUTConfiguration, bool isConclusionMode)
        {
            // The same lookup as the single-item overload. A configuration with no matching
            // SystemSet is skipped without error.
            var tempConfigurationTestResultSetting = ConfigurationTestResultSettingList.Where(t => t.SubType == uUTConfiguration.ID && t.Tag == uUTConfiguration.UUTTypeID.ToString()).FirstOrDefault();

            if (tempConfigurationTestResultSetting != null)
            {
                ConfigurationTestResultSetting configurationTestResultSetting = tempConfigurationTestResultSetting.Value.ParseFormByJson<ConfigurationTestResultSetting>();

                #region 校准项
                if (configurationTestResultSetting.CalibrationItemSettings != null)
                {
                    // Conclusion mode edits only the ConclusionCode item. It copies Txt and
                    // Description for pass and fail, and leaves the not-calibrated entry
                    // unchanged.
                    if (isConclusionMode)
                    {
                        CalibrationItemSetting tempCalibrationItemSetting = configurationTestResultSetting.CalibrationItemSettings
                            .Where(t => t.Code == ConclusionCode).FirstOrDefault();
                        if (tempCalibrationItemSetting != null)
                        {
                            tempCalibrationItemSetting.ResultSettings
                                .Where(t => t.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID && t.BizID == BizID)
                                .FirstOrDefault().Txt = ResultSettingPass.Txt;
                            tempCalibrationItemSetting.ResultSettings
                                .Where(t => t.StatusID == CalibrationRecordTestItemStatus.UnPass.StatusID && t.BizID == BizID)
                                .FirstOrDefault().Txt = ResultSettingUnPass.Txt;

                            // The descriptions are written only on this path. They are the only
                            // place the Description values edited in conclusion mode are saved.
                            tempCalibrationItemSetting.ResultSettings
                                .Where(t => t.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID && t.BizID == BizID)
                                .FirstOrDefault().Description = ResultSettingPass.Description;
                            tempCalibrationItemSetting.ResultSettings
                                .Where(t => t.StatusID == CalibrationRecordTestItemStatus.UnPass.StatusID && t.BizID == BizID)
                                .FirstOrDefault().Description = ResultSettingUnPass.Description;

                        }

                    }
                    else
                    {
                        // Outside conclusion mode, every item except the conclusion item gets all
                        // three Txt values for the current BizID. Items whose ResultSettings is
                        // null are skipped, and Descriptions are not touched.
                        foreach (CalibrationItemSetting tempAllCalibrationItemSetting in configurationTestResultSetting.CalibrationItemSettings
                            .Where(t => t.Code != ConclusionCode))
                        {
                            if (tempAllCalibrationItemSetting.ResultSettings != null)
                            {
                                tempAllCalibrationItemSetting.ResultSettings
                                .Where(t => t.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID && t.BizID == BizID)
                                .FirstOrDefault().Txt = ResultSettingPass.Txt;
                                tempAllCalibrationItemSetting.ResultSettings
                                        .Where(t => t.StatusID == CalibrationRecordTestItemStatus.UnPass.StatusID && t.BizID == BizID)
                                        .FirstOrDefault().Txt = ResultSettingUnPass.Txt;
                                tempAllCalibrationItemSetting.ResultSettings
                                        .Where(t => t.StatusID == CalibrationRecordTestItemStatus.NotCalibration.StatusID && t.BizID == BizID)
                                        .FirstOrDefault().Txt = ResultSettingNotCal.Txt;
                            }
                        }
                    }
                }
                #endregion

                // Written back even when nothing matched, so Value always holds the re-serialized
                // form after this call.
                tempConfigurationTestResultSetting.Value = configurationTestResultSetting.GetJSON();
            }

        }

        /// <summary>
        /// 保存仅当前校准器，当前校检项目
        /// </summary>
        private void SetToCurrentConfiguratioAndCurrentCalibrationItem()
        {
            // Both selections are required. Without them nothing is edited, but Save still
            // persists the list and shows its result message.
            if (SelectedConfiguration != null && SelectedCalibrationItem != null)
            {
                SaveConfig(SelectedConfiguration, SelectedCalibrationItem);
            }
        }

        /// <summary>
        /// 保存仅当前校准器，所有校检项目
        /// </summary>
        private void SetToCurrentConfigurationAndAllCalibrationItems(bool isConclusionMode)
        {
            // Edits all items of the selected configuration only. A null selection leaves every
            // setting unchanged.
            if (SelectedConfiguration != null)
            {
                SaveConfig(SelectedConfiguration, isConclusionMode);
            }
        }

        /// <summary>
        /// 保存应用到所有校准器
        /// </summary>
        private void SetToAllConfigurationsAndAllCalibrationItems(bool isConclusionMode)
        {
            // Runs the whole-configuration save over every listed configuration. The flag passed
            // in decides conclusion versus non-conclusion handling.
            foreach (UUTConfiguration tempUUTConfiguration in AllConfigurationList)
            {
                SaveConfig(tempUUTConfiguration, isConclusionMode);
            }
        }

        /// <summary>
        /// 保存处理
        /// </summary>
        private void Save()
        {
            // In conclusion mode the radio flags are ignored. Each checked class adds its
            // configurations, and the selected configuration is always saved last. If the selected
            // configuration belongs to a checked class, it is edited twice with the same values.
            if (IsConclusionMode)
            {
                if (ConclusionDescriptionApplicableToAllPressure)
                {
                    foreach (var item in this.AllConfigurationList.Where(t => t.UUTClassID == UUTClassificationConstant.PRESSURE_INSTRUMENTS))
                    {
                        SaveConfig(item, IsConclusionMode);
                    }
                }
                if (ConclusionDescriptionApplicableToAllTemprature)
                {
                    foreach (var item in this.AllConfigurationList.Where(t => t.UUTClassID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS))
                    {
                        SaveConfig(item, IsConclusionMode);
                    }
                }
                if (ConclusionDescriptionApplicableToAll31X)
                {
                    foreach (var item in this.AllConfigurationList.Where(t => t.UUTClassID == UUTClassificationConstant.PROCESS_INSTRUMENTS))
                    {
                        SaveConfig(item, IsConclusionMode);
                    }
                }
                if (ConclusionDescriptionApplicableToAllProcess)
                {
                    foreach (var item in this.AllConfigurationList.Where(t => t.UUTClassID == UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS))
                    {
                        SaveConfig(item, IsConclusionMode);
                    }
                }
                // SelectedConfiguration must be set here, because SaveConfig reads its ID and
                // UUTTypeID.
                SaveConfig(this.SelectedConfiguration, IsConclusionMode);
            }
            else
            {
                // Only one scope runs: the first true flag in this order wins, and the last branch
                // acts as the fallback.
                if (IsSetToCurrentConfigAndCurrentCalItem)
                {
                    SetToCurrentConfiguratioAndCurrentCalibrationItem();
                }
                else if (IsSetToCurrentConfigAndAllCalItems)
                {
                    // IsConclusionMode is false on this branch, so SaveConfig takes its
                    // all-items-except-conclusion path.
                    SetToCurrentConfigurationAndAllCalibrationItems(IsConclusionMode);
                }
                else
                {
                    SetToAllConfigurationsAndAllCalibrationItems(IsConclusionMode);
                }
            }

            // A null or empty settings list counts as a failure. The dialog then stays open with
            // the save-failed message.
            var result = false;
            if (ConfigurationTestResultSettingList != null && ConfigurationTestResultSettingList.Count > 0)
            {
                // The whole list is written in one call, including entries this save did not
                // change.
                result = SystemSetDAO.SetScannerSetting(ConfigurationTestResultSettingList.ToList());
            }
            if (result)
            {
                // After a successful write the global result settings are reloaded so that later
                // use sees the new texts. The dialog then closes with true.
                GlobalParamDAO.LoadCertResultSetting();
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_COMMON_SAVESUCCESSFULLY"));
                OK();
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_COMMON_SAVEFAILED"));
            }
        }

        /// <summary>
        /// 重设处理
        /// </summary>
        private void Reset()
        {
            // Nothing changes unless the user answers Yes.
            var result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_DEFAULTCONFIG_TIP"));
            if (result == MessageBoxResult.Yes)
            {
                // Business types 100 and 300 reset to the qualified/unqualified pair, and 200
                // resets to pass/unpass. Any other BizID keeps the current Txt values, but the
                // descriptions below are still cleared.
                switch (BizID)
                {
                    case 100:
                    case 300:
                        ResultSettingPass.Txt = DefaultDescription.QUALIFIED;
                        ResultSettingUnPass.Txt = DefaultDescription.UNQUALIFIED;
                        ResultSettingNotCal.Txt = DefaultDescription.NOTCAL;
                        break;
                    case 200:
                        ResultSettingPass.Txt = DefaultDescription.PASS;
                        ResultSettingUnPass.Txt = DefaultDescription.UNPASS;
                        ResultSettingNotCal.Txt = DefaultDescription.NOTCAL;
                        break;
                    default:
                        break;
                }
                // Only the in-memory ResultSetting objects change here. Nothing is stored until
                // Save runs.
                ResultSettingPass.Description = ResultSettingUnPass.Description = string.Empty;
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_CHANGEPASSWORDSUCCEED"));
            }
        }

        /// <summary>
        /// 确定处理
        /// </summary>
        private void OK()
        {
            // Closes the dialog with a true result. It is reached only after a successful
            // persistence in Save.
            this.RaiseCloseRequest(new Nullable<bool>(true));
        }

        /// <summary>
        /// 返回处理
        /// </summary>
        private void Return()
        {
            // Closes with a false result without calling the data access layer.
            this.RaiseCloseRequest(new Nullable<bool>(false));
        }

        /// <summary>
        /// 单选框按下处理
        /// </summary>
        /// <param name="obj"></param>
        private void RadioButtonClick(object obj)
        {
            // The parameter is compared as a string. Each case clears the two flags that do not
            // belong to the clicked option; the clicked option's own flag is not set here. "1"
            // keeps current/current, "2" keeps current/all and "3" keeps all/all.
            switch (obj.ToString())
            {
                case "1":
                    IsSetToAllConfigAndAllCalItems = IsSetToCurrentConfigAndAllCalItems = false;
                    break;
                case "2":
                    IsSetToAllConfigAndAllCalItems = IsSetToCurrentConfigAndCurrentCalItem = false;
                    break;
                case "3":
                    IsSetToCurrentConfigAndAllCalItems = IsSetToCurrentConfigAndCurrentCalItem = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 显示默认结论描述帮助
        /// </summary>
        private void ConclusionDescriptionHelper()
        {
            // Builds sample pass and fail description texts and a location token for the selected
            // configuration's class, then shows them in the helper dialog. For any other class all
            // three strings stay empty.
            string passDescription = string.Empty;
            string unPassDescription = string.Empty;
            string descriptionLocation = string.Empty;
            // SelectedConfiguration must be non-null here, because its UUTClassID chooses the
            // sample.
            switch (this.SelectedConfiguration.UUTClassID)
            {
                case UUTClassificationConstant.PRESSURE_INSTRUMENTS:
                    // The format joins the localized qualified text, the literal #...# token and
                    // the localized level text with no separators. The tokens are passed through
                    // unchanged.
                    passDescription = string.Format("{0}{1}{2}"
                        , LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED_S")
                        , "#BD16#"
                        , LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL"));
                    unPassDescription = string.Format("{0}{1}{2}"
                        , LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED_S")
                        , "#BD16#"
                        , LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL"));
                    descriptionLocation = "#RBG29#";
                    break;
                case UUTClassificationConstant.TEMPERATURE_INSTRUMENTS:
                    // The temperature sample has two parts only: the status text and the token,
                    // with no level text appended.
                    passDescription = string.Format("{0}{1}"
                       , LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED_S")
                       , "#RID14#");
                    unPassDescription = string.Format("{0}{1}"
                        , LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED_S")
                       , "#RID14#");
                    descriptionLocation = "#RIN43#";
                    break;
                case UUTClassificationConstant.PROCESS_INSTRUMENTS:
                    passDescription = string.Format("{0}{1}{2}"
                       , LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED_S")
                       , "#BD8#"
                       , LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL"));
                    unPassDescription = string.Format("{0}{1}{2}"
                        , LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED_S")
                       , "#BD8#"
                       , LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL"));
                    descriptionLocation = "#RBM9#";
                    break;
                case UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS:
                    passDescription = string.Format("{0}{1}{2}"
                      , LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED_S")
                      , "#BD6#"
                      , LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL"));
                    unPassDescription = string.Format("{0}{1}{2}"
                        , LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED_S")
                       , "#BD6#"
                       , LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL"));
                    // This case uses the same location token as the pressure case.
                    descriptionLocation = "#RBG29#";
                    break;
                default:
                    break;
            }
            // The helper view model receives only the three strings built above and holds no
            // reference back to this view model's settings.
            HelperViewModel helperViewModel = new HelperViewModel { DescriptionLocation = descriptionLocation, PassDescription = passDescription, UnPassDescription = unPassDescription };
            // The dialog opens with this view model as its owner. Nothing from it is read back
            // into the result settings.
            _uiVisualizer.ShowDialog("HelperView", helperViewModel, this);

        }
    }
}
