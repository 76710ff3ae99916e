/*
 * Edits the texts shown for pass, fail and not-calibrated results, per JJG instrument
 * configuration and per calibration item, in three result groups keyed by BizID 100, 200 and 300.
 * LoadCalibartionItems loads the enabled configurations, keeps the JJG ones and picks a default
 * selection. LoadConfigurationTestResultSetting then reads the stored SystemSet rows of type
 * SettingType, completes or creates one JSON ConfigurationTestResultSetting per configuration, and
 * parses them into DUTConfigurationTestResultSettingList. Choosing a configuration or an item,
 * including a synthetic conclusion item, makes InitVCTBingData point the nine ResultSetting
 * properties at the matching parsed objects. CalItemSetting hands one group of three to a shared
 * dialog view model and reloads everything when the dialog returns true.
 */
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Business.ViewModels
{
    /// <summary>
    /// Settings live in two parallel stores: ConfigurationTestResultSettingList keeps SystemSet
    /// rows whose Value is JSON text and is the list given to the dialog view model, while
    /// DUTConfigurationTestResultSettingList holds the parsed objects that the bound ResultSetting
    /// properties reference.
    /// </summary>
    public class CalibrationItemSettingsViewModel : ViewModel
    {
        /// <summary>
        /// Code given to the synthetic conclusion item and the key of the conclusion entry inside
        /// each stored ConfigurationTestResultSetting; the same value is handed to the dialog view
        /// model as its ConclusionCode, so lookups on both sides match.
        /// </summary>
        readonly string ConclusionCode = "Conclusion";
        /// <summary>
        /// Type of every SystemSet row this view model reads through SystemSetDAO or creates; rows
        /// are matched on this exact string.
        /// </summary>
        private const string SettingType = "CertResultSettting";

        /// <summary>
        /// Filled by MEF composition through the Import attribute rather than by the constructor,
        /// so it is first used in CalItemSetting when a dialog is opened.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// One dialog view model, created at the end of the constructor and reused for every
        /// CalItemSetting call; it is still null while LoadCalibartionItems runs, so
        /// IsConclusionMode changes made during loading are not forwarded and the constructor
        /// passes the value at creation instead.
        /// </summary>
        private ApplyCalibrationItemSettingsViewModel applyCalibrationItemSettingsView = null;

        #region --属性绑定--
        /// <summary>
        /// Enabled configurations that have a CurrentUUTType, of any standard type; the JJG list is
        /// filtered from it.
        /// </summary>
        private ObservableCollection<UUTConfiguration> _UUTConfigurationList;
        /// <summary>
        /// JJG subset of UUTConfigurationList, ordered by UUTTypeID; both loops in
        /// InitConfigurationTestResultSettingList walk this list.
        /// </summary>
        private ObservableCollection<UUTConfiguration> _JJGUUTConfigurationList;
        /// <summary>
        /// Separate grouped view over the JJG configurations whose CalibrationItemList is non-null.
        /// </summary>
        private ListCollectionView _GroupedJJGUUTConfigurationList;
        /// <summary>
        /// Stored rows, one per JJG configuration with items, each Value holding a
        /// ConfigurationTestResultSetting as JSON.
        /// </summary>
        private ObservableCollection<SystemSet> _ConfigurationTestResultSettingList;
        /// <summary>
        /// Parsed copies of the rows' Values; a row whose JSON parses to null has no entry here.
        /// </summary>
        private List<ConfigurationTestResultSetting> _DUTConfigurationTestResultSettingList;
        /// <summary>
        /// First-calibration items of the selected configuration.
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList;
        /// <summary>
        /// Holds only the synthetic conclusion item, rebuilt on each configuration change.
        /// </summary>
        private ObservableCollection<CalibrationItem> _ConclusionCalItemList;
        private UUTConfiguration _SelectedConfiguration;
        private CalibrationItem _SelectedCalibrationItem;

        private bool _IsOpenApplyMenu = false;
        /// <summary>
        /// True when the selected configuration has no calibration items, so the conclusion item is
        /// the only one that can be edited.
        /// </summary>
        private bool _IsOnlyConclusionCalItem = false;
        private bool _IsEnable = true;
        /// <summary>
        /// True while the conclusion item is the selected item; mirrored into the dialog view
        /// model.
        /// </summary>
        private bool _IsConclusionMode = false;

        //计量器具修正系数
        private ResultSetting _VerificationResultSettingPass;
        /// <summary>
        /// Each field in these three groups references a ResultSetting inside
        /// DUTConfigurationTestResultSettingList, assigned by InitVCTBingData: Verification fields
        /// use BizID 200, Calibration fields BizID 300, TestResult fields BizID 100, and Pass,
        /// UnPass and NotCal take StatusID 20, 30 and 255.
        /// </summary>
        private ResultSetting _VerificationResultSettingUnPass;
        private ResultSetting _VerificationResultSettingNotCal;
        //校准结果符合性判定
        private ResultSetting _CalibrationResultSettingPass;
        private ResultSetting _CalibrationResultSettingUnPass;
        private ResultSetting _CalibrationResultSettingNotCal;
        //检定/校准结果
        private ResultSetting _TestResultSettingPass;
        private ResultSetting _TestResultSettingUnPass;
        private ResultSetting _TestResultSettingNotCal;

        /// <summary>
        /// Commands are created in Initialization; CalItemSettingCommand and
        /// SelectCalibrationItemCommand expect a parameter whose ToString yields a number, a BizID
        /// or a list index respectively.
        /// </summary>
        public IDelegateCommand ReturnCommand { get; set; }
        public IDelegateCommand CalItemSettingCommand { get; set; }
        public IDelegateCommand SelectConclusionCalItemCommand { get; set; }
        public IDelegateCommand SelectCalibrationItemCommand { get; set; }

        public ObservableCollection<UUTConfiguration> UUTConfigurationList
        {
            get
            {
                return _UUTConfigurationList;
            }
            set
            {
                this.SetPropertyValue(ref _UUTConfigurationList, value, "UUTConfigurationList");
            }
        }

        public ObservableCollection<UUTConfiguration> JJGUUTConfigurationList
        {
            get
            {
                return _JJGUUTConfigurationList;
            }
            set
            {
                this.SetPropertyValue(ref _JJGUUTConfigurationList, value, "JJGUUTConfigurationList");
            }
        }

        public ListCollectionView GroupedJJGUUTConfigurationList
        {
            get
            {
                return _GroupedJJGUUTConfigurationList;
            }
            set
            {
                this.SetPropertyValue(ref _GroupedJJGUUTConfigurationList, value, "GroupedJJGUUTConfigurationList");
            }
        }

        public ObservableCollection<SystemSet> ConfigurationTestResultSettingList
        {
            get
            {
                return _ConfigurationTestResultSettingList;
            }
            set
            {
                this.SetPropertyValue(ref _ConfigurationTestResultSettingList, value, () => ConfigurationTestResultSettingList);
            }
        }

        public List<ConfigurationTestResultSetting> DUTConfigurationTestResultSettingList
        {
            get
            {
                return _DUTConfigurationTestResultSettingList;
            }
            set
            {
                this.SetPropertyValue(ref _DUTConfigurationTestResultSettingList, value, "DUTConfigurationTestResultSettingList");
            }
        }

        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get
            {
                return _CalibrationItemList;
            }
            set
            {
                this.SetPropertyValue(ref _CalibrationItemList, value, "CalibrationItemList");
            }
        }

        public ObservableCollection<CalibrationItem> ConclusionCalItemList
        {
            get { return _ConclusionCalItemList; }
            set { this.SetPropertyValue(ref _ConclusionCalItemList, value, "ConclusionCalItemList"); }
        }

        public bool IsOnlyConclusionCalItem
        {
            get { return _IsOnlyConclusionCalItem; }
            set { this.SetPropertyValue(ref _IsOnlyConclusionCalItem, value, "IsOnlyConclusionCalItem"); }
        }

        public UUTConfiguration SelectedConfiguration
        {
            get { return _SelectedConfiguration; }
            // Setting null only stores the value; the item lists, the selection and both mode
            // flags keep their previous values.
            set
            {
                this.SetPropertyValue(ref _SelectedConfiguration, value, "SelectedConfiguration");
                if (value != null)
                {
                    //添加结论
                    if (value.CalibrationItemList != null && value.CalibrationItemList.Count != 0)
                    {
                        // Only FirstCalibration items are listed, the same filter used when
                        // default settings are generated in
                        // InitConfigurationTestResultSettingList.
                        CalibrationItemList = new ObservableCollection<CalibrationItem>(value.CalibrationItemList.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));

                        // A new conclusion item is built on every selection; it does not belong to
                        // the configuration and is tied to stored settings only through its Code.
                        ConclusionCalItemList = new ObservableCollection<CalibrationItem>
                        {
                            new CalibrationItem()
                            {
                                Code=ConclusionCode,
                                Name="结论",
                                ResxName="LANG_MODULE_CERTIFICATE_TESTRESULT",
                                ResourceName="appbar_box",
                                Status=new ObservableCollection<CalibrationItemConfig>
                                {
                                    CalibrationItemConfig.NeverCalibration,
                                    CalibrationItemConfig.AlwaysPass,
                                    CalibrationItemConfig.JoinCalibration
                                },
                                ServiceCondition=ServiceConditionType.FirstCalibration
                            }
                        };

                        // Selecting the first item runs InitVCTBingData through the
                        // SelectedCalibrationItem setter; if no item is FirstCalibration the
                        // selection becomes null, so the bound ResultSetting properties keep the
                        // previous item's references.
                        if (CalibrationItemList != null)
                        {
                            //主要是为了选择第一个校准项目
                            SelectedCalibrationItem = this.CalibrationItemList.FirstOrDefault();
                            IsConclusionMode = false;
                            IsOnlyConclusionCalItem = false;
                        }
                    }
                    else
                    {
                        // A configuration with a null or empty item list can only edit the
                        // conclusion, so the conclusion item is selected right away.
                        CalibrationItemList = new ObservableCollection<CalibrationItem>();
                        ConclusionCalItemList = new ObservableCollection<CalibrationItem>
                        {
                            new CalibrationItem()
                            {
                                Code=ConclusionCode,
                                Name="结论",
                                ResxName="LANG_MODULE_CERTIFICATE_TESTRESULT",
                                ResourceName="appbar_box",
                                Status=new ObservableCollection<CalibrationItemConfig>
                                {
                                    CalibrationItemConfig.NeverCalibration,
                                    CalibrationItemConfig.AlwaysPass,
                                    CalibrationItemConfig.JoinCalibration
                                },
                                ServiceCondition=ServiceConditionType.FirstCalibration
                            }
                        };
                        // Also switches IsConclusionMode to true, which the dialog view model
                        // receives once it exists.
                        SelectConclusionCalItem();
                        IsOnlyConclusionCalItem = true;
                    }
                }
            }
        }

        public CalibrationItem SelectedCalibrationItem
        {
            get { return _SelectedCalibrationItem; }
            set
            {
                // InitVCTBingData reads SelectedConfiguration as well, so when both change the
                // configuration has to be set first, as the SelectedConfiguration setter does.
                this.SetPropertyValue(ref _SelectedCalibrationItem, value, () => SelectedCalibrationItem);
                if (value != null)
                {
                    InitVCTBingData();
                }
            }
        }

        public bool IsEnable
        {
            get { return _IsEnable; }
            set
            {
                this.SetPropertyValue(ref _IsEnable, value, () => IsEnable);
            }
        }

        public bool IsOpenApplyMenu
        {
            get { return _IsOpenApplyMenu; }
            set { this.SetPropertyValue(ref _IsOpenApplyMenu, value, () => IsOpenApplyMenu); }

        }

        public bool IsConclusionMode
        {
            get { return _IsConclusionMode; }
            set
            {
                this.SetPropertyValue(ref _IsConclusionMode, value, () => IsConclusionMode);
                // The dialog view model is created only at the end of the constructor; from then
                // on every change is copied to it.
                if (applyCalibrationItemSettingsView != null)
                {
                    applyCalibrationItemSettingsView.IsConclusionMode = value;
                }
            }
        }

        //计量器具修正系数
        public ResultSetting VerificationResultSettingPass
        {
            get
            {
                return _VerificationResultSettingPass;
            }
            set
            {
                this.SetPropertyValue(ref _VerificationResultSettingPass, value, () => VerificationResultSettingPass);
            }
        }
        public ResultSetting VerificationResultSettingUnPass
        {
            get
            {
                return _VerificationResultSettingUnPass;
            }
            set
            {
                this.SetPropertyValue(ref _VerificationResultSettingUnPass, value, () => VerificationResultSettingUnPass);
            }
        }
        public ResultSetting VerificationResultSettingNotCal
        {
            get
            {
                return _VerificationResultSettingNotCal;
            }
            set
            {
                this.SetPropertyValue(ref _VerificationResultSettingNotCal, value, () => VerificationResultSettingNotCal);
            }
        }

        //校准结果符合性判定
        public ResultSetting CalibrationResultSettingPass
        {
            get
            {
                return _CalibrationResultSettingPass;
            }
            set
            {
                this.SetPropertyValue(ref _CalibrationResultSettingPass, value, () => CalibrationResultSettingPass);
            }
        }
        public ResultSetting CalibrationResultSettingUnPass
        {
            get
            {
                return _CalibrationResultSettingUnPass;
            }
            set
            {
                this.SetPropertyValue(ref _CalibrationResultSettingUnPass, value, () => CalibrationResultSettingUnPass);
            }
        }
        public ResultSetting CalibrationResultSettingNotCal
        {
            get
            {
                return _CalibrationResultSettingNotCal;
            }
            set
            {
                this.SetPropertyValue(ref _CalibrationResultSettingNotCal, value, () => CalibrationResultSettingNotCal);
            }
        }

        //检定/校准结果
        public ResultSetting TestResultSettingPass
        {
            get
            {
                return _TestResultSettingPass;
            }
            set
            {
                this.SetPropertyValue(ref _TestResultSettingPass, value, () => TestResultSettingPass);
            }
        }
        public ResultSetting TestResultSettingUnPass
        {
            get
            {
                return _TestResultSettingUnPass;
            }
            set
            {
                this.SetPropertyValue(ref _TestResultSettingUnPass, value, () => TestResultSettingUnPass);
            }
        }
        public ResultSetting TestResultSettingNotCal
        {
            get
            {
                return _TestResultSettingNotCal;
            }
            set
            {
                this.SetPropertyValue(ref _TestResultSettingNotCal, value, () => TestResultSettingNotCal);
            }
        }
        #endregion

        #region --构造函数--
        /// <summary>
        /// Order matters: LoadCalibartionItems selects a default configuration whose setter calls
        /// InitVCTBingData while DUTConfigurationTestResultSettingList is still null, so nothing is
        /// bound; LoadConfigurationTestResultSetting then fills that list and binds. The dialog
        /// view model comes last and receives the same list references,
        /// ConfigurationTestResultSettingList and JJGUUTConfigurationList.
        /// </summary>
        public CalibrationItemSettingsViewModel()
        {
            Initialization();
            LoadCalibartionItems();
            LoadConfigurationTestResultSetting();
            applyCalibrationItemSettingsView = new ApplyCalibrationItemSettingsViewModel()
            {
                ConfigurationTestResultSettingList = ConfigurationTestResultSettingList,
                AllConfigurationList = JJGUUTConfigurationList,
                IsConclusionMode = IsConclusionMode,
                ConclusionCode = ConclusionCode
            };
        }
        #endregion

        #region --初始化资源--
        private void Initialization()
        {
            // The parameterised commands pass the command parameter unchanged to their handlers.
            ReturnCommand = new DelegateCommand(() => Return());
            CalItemSettingCommand = new DelegateCommand<object>((t) => CalItemSetting(t));
            SelectConclusionCalItemCommand = new DelegateCommand(() => SelectConclusionCalItem());
            SelectCalibrationItemCommand = new DelegateCommand<object>(obj => SelectCalibrationItem(obj));
        }

        /// <summary>
        /// 加载校准项目
        /// </summary>
        void LoadCalibartionItems()
        {
            ///加载省标
            GlobalParamDAO.LoadIndustryStandardSettings();

            ///获取所有配置
            var configurationList = UUTProfileDAO.GetEnableProfiles();
            // Walks the profiles from last to first and skips any without a CurrentUUTType, so the
            // list is built in reverse before SequencingService.SetCollectionSequence runs on it.
            UUTConfigurationList = new ObservableCollection<UUTConfiguration>();
            for (int i = configurationList.Count - 1; i >= 0; i--)
            {
                if (configurationList[i].CurrentUUTType != null)
                {
                    UUTConfigurationList.Add(configurationList[i]);
                }
            }
            SequencingService.SetCollectionSequence<UUTConfiguration>(UUTConfigurationList);

            //获取JJG配置配置
            var jjg = IndustryStandardType.JJG.TypeID;
            // Compares StandardType.TypeID with the JJG id, so each configuration reaching this
            // line needs a non-null StandardType.
            JJGUUTConfigurationList = new ObservableCollection<UUTConfiguration>(UUTConfigurationList.Where(t => t.StandardType.TypeID == jjg));
            if (JJGUUTConfigurationList.Count > 0)
            {
                // LINQ OrderBy is stable, so configurations with equal UUTTypeID keep their order
                // from the previous step.
                JJGUUTConfigurationList = new ObservableCollection<UUTConfiguration>(JJGUUTConfigurationList.OrderBy(t => t.CurrentUUTType.UUTTypeID));
                // Runs before the default selection below, which takes the first configuration
                // whose CalibrationItemList is non-empty; if none qualifies, SelectedConfiguration
                // stays null and no item is bound.
                GlobalParamDAO.LoadCalibrationItemsSetting(JJGUUTConfigurationList);
                SelectedConfiguration = JJGUUTConfigurationList.FirstOrDefault(t => t.CalibrationItemList != null && t.CalibrationItemList.Count != 0);
            }

            //以检测器具分组
            var view = CollectionViewSource.GetDefaultView(JJGUUTConfigurationList);
            view.GroupDescriptions.Clear();
            view.GroupDescriptions.Add(new PropertyGroupDescription("CurrentUUTClassification.Name"));
            //为了选择默认检测器具，不能在GroupedJJGUUTConfigurationList的view进行SelectedIndex赋值，因为默认
            GroupedJJGUUTConfigurationList = new ListCollectionView(JJGUUTConfigurationList.Where(t => t.CalibrationItemList != null).ToList());
            GroupedJJGUUTConfigurationList.MoveCurrentToPosition(-1);
            GroupedJJGUUTConfigurationList.GroupDescriptions.Add(new PropertyGroupDescription("CurrentUUTClassification.Name"));
        }

        private void LoadConfigurationTestResultSetting()
        {
            try
            {
                // Replaced rather than cleared, so each call, including one from Refresh, starts
                // from an empty parsed list.
                DUTConfigurationTestResultSettingList = new List<ConfigurationTestResultSetting>();

                // If the DAO returns null, InitConfigurationTestResultSettingList builds every row
                // from defaults; otherwise it completes the returned rows.
                ConfigurationTestResultSettingList = SystemSetDAO.GetCalItemResultSettingValue(SettingType);
                this.InitConfigurationTestResultSettingList();
                foreach (var item in ConfigurationTestResultSettingList)
                {
                    // Parses each row after it has been completed; a row parsing to null is
                    // skipped, leaving its configuration without bound settings.
                    var val = JSONHelper.ParseFormByJson<ConfigurationTestResultSetting>(item.Value);
                    if (val != null)
                    {
                        DUTConfigurationTestResultSettingList.Add(val);
                    }
                }
                // Rebinds the current selection against the freshly parsed objects, replacing
                // references into the previous list.
                this.InitVCTBingData();
            }
            catch (Exception ex)
            {
                // Any exception in loading, completing or parsing goes to ExceptionHelper; the
                // lists keep whatever was assigned before the throw.
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 根据校准配置生成报告包括结论在内的配置
        /// </summary>
        private void InitConfigurationTestResultSettingList()
        {
            // Nothing stored yet: one row per JJG configuration with a non-null
            // CalibrationItemList. Example: a configuration with three items, two of them
            // FirstCalibration, gets three CalibrationItemSettings, the two items plus the
            // conclusion, each with nine ResultSettings.
            if (ConfigurationTestResultSettingList == null)
            {
                ConfigurationTestResultSettingList = new ObservableCollection<SystemSet>();
                for (int i = 0; i < JJGUUTConfigurationList.Count; i++)
                {
                    if (JJGUUTConfigurationList[i].CalibrationItemList == null)
                    {//校准配置不存在的话就不进行操作
                        continue;
                    }

                    // SubType and Tag identify the configuration; the other branch looks rows up
                    // by both, comparing Tag with UUTTypeID as text. No NewID is set here, unlike
                    // rows added in the other branch.
                    SystemSet systemSet = new SystemSet
                    {
                        Type = SettingType,
                        SubType = JJGUUTConfigurationList[i].ID,
                        Tag = JJGUUTConfigurationList[i].UUTTypeID.ToString()
                    };

                    ConfigurationTestResultSetting configurationTestResultSetting = new ConfigurationTestResultSetting
                    {
                        DUTConfigurationID = JJGUUTConfigurationList[i].ID,
                        DUTTypeID = JJGUUTConfigurationList[i].UUTTypeID,
                        CalibrationItemSettings = new List<CalibrationItemSetting>()
                    };
                    // An empty item list still produces a row that holds only the conclusion
                    // setting.
                    if (JJGUUTConfigurationList[i].CalibrationItemList.Count > 0)
                    {
                        //配置校准项目
                        var calibrationItemList = new ObservableCollection<CalibrationItem>(JJGUUTConfigurationList[i].CalibrationItemList.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
                        foreach (var item in calibrationItemList)
                        {
                            configurationTestResultSetting.CalibrationItemSettings.Add(GetCalItemSettingObject(item.Code));
                        }
                    }

                    //配置结论项目
                    configurationTestResultSetting.CalibrationItemSettings.Add(GetCalItemSettingObject(ConclusionCode));

                    // This JSON text is what LoadConfigurationTestResultSetting parses back into
                    // DUTConfigurationTestResultSettingList.
                    systemSet.Value = JSONHelper.GetJSON(configurationTestResultSetting);
                    ConfigurationTestResultSettingList.Add(systemSet);
                }
            }
            else
            {
                // Collects rows for configurations without a stored row; they are appended only
                // after the loop, so each lookup inside the loop searches just the rows present
                // when it started.
                var itemValue = new ObservableCollection<SystemSet>();

                foreach (var config in JJGUUTConfigurationList)
                {
                    if (config.CalibrationItemList == null)
                    {//校准配置不存在的话就不进行操作
                        continue;
                    }

                    // A match needs SubType equal to the configuration ID and Tag equal to its
                    // UUTTypeID text; with several matches the first one wins.
                    var systemSet = ConfigurationTestResultSettingList
                        .Where(t => t.SubType == config.ID && t.Tag == config.UUTTypeID.ToString())
                        .FirstOrDefault();
                    if (systemSet == null)
                    {
                        // A configuration with no stored entry gets a fresh NewID and default
                        // texts for its first-calibration items and the conclusion item.
                        SystemSet systemSetN = null;
                        ConfigurationTestResultSetting configurationTestResultSetting = null;
                        systemSetN = new SystemSet
                        {
                            NewID = Guid.NewGuid().ToString("n"),
                            Type = SettingType,
                            SubType = config.ID,
                            Tag = config.UUTTypeID.ToString()
                        };

                        configurationTestResultSetting = new ConfigurationTestResultSetting
                        {
                            DUTConfigurationID = config.ID,
                            DUTTypeID = config.UUTTypeID,
                            CalibrationItemSettings = new List<CalibrationItemSetting>()
                        };
                        if (config.CalibrationItemList.Count > 0)
                        {
                            //配置校准项目
                            var calibrationItemList = new ObservableCollection<CalibrationItem>(config.CalibrationItemList.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
                            foreach (var calItem in calibrationItemList)
                            {
                                configurationTestResultSetting.CalibrationItemSettings.Add(GetCalItemSettingObject(calItem.Code));
                            }
                        }

                        //配置结论项目
                        configurationTestResultSetting.CalibrationItemSettings.Add(GetCalItemSettingObject(ConclusionCode));

                        systemSetN.Value = JSONHelper.GetJSON(configurationTestResultSetting);
                        itemValue.Add(systemSetN);
                    }
                    else
                    {
                        // For a stored row, items the configuration has but the JSON lacks are not
                        // added; only the conclusion entry and missing result texts are filled in.
                        ConfigurationTestResultSetting configurationTestResultSetting = JSONHelper.ParseFormByJson<ConfigurationTestResultSetting>(systemSet.Value);
                        if (configurationTestResultSetting != null && configurationTestResultSetting.CalibrationItemSettings != null)
                        {// 检查是否存在结论项目
                            // A row saved without a conclusion entry gets a default one with all
                            // nine texts.
                            if (configurationTestResultSetting.CalibrationItemSettings.Where(t => t.Code == ConclusionCode).FirstOrDefault() == null)
                            {
                                configurationTestResultSetting.CalibrationItemSettings.Add(GetCalItemSettingObject(ConclusionCode));
                            }

                            // Adds each of the nine BizID and StatusID pairs that is missing, with
                            // its default text, and leaves existing texts untouched; every parsed
                            // setting needs a non-null ResultSettings list. Example: a setting
                            // holding only the three BizID 200 entries gains six more, three for
                            // 100 and three for 300.
                            foreach (var calibrationItemSetting in configurationTestResultSetting.CalibrationItemSettings)
                            {
                                if (calibrationItemSetting.ResultSettings.Where(t => t.BizID == 100 && t.StatusID == 20).FirstOrDefault() == null)
                                    calibrationItemSetting.ResultSettings.Add(new ResultSetting() { BizID = 100, StatusID = 20, Txt = DefaultDescription.QUALIFIED });
                                if (calibrationItemSetting.ResultSettings.Where(t => t.BizID == 100 && t.StatusID == 30).FirstOrDefault() == null)
                                    calibrationItemSetting.ResultSettings.Add(new ResultSetting() { BizID = 100, StatusID = 30, Txt = DefaultDescription.UNQUALIFIED });
                                if (calibrationItemSetting.ResultSettings.Where(t => t.BizID == 100 && t.StatusID == 255).FirstOrDefault() == null)
                                    calibrationItemSetting.ResultSettings.Add(new ResultSetting() { BizID = 100, StatusID = 255, Txt = DefaultDescription.NOTCAL });

                                if (calibrationItemSetting.ResultSettings.Where(t => t.BizID == 300 && t.StatusID == 20).FirstOrDefault() == null)
                                    calibrationItemSetting.ResultSettings.Add(new ResultSetting() { BizID = 300, StatusID = 20, Txt = DefaultDescription.QUALIFIED });
                                if (calibrationItemSetting.ResultSettings.Where(t => t.BizID == 300 && t.StatusID == 30).FirstOrDefault() == null)
                                    calibrationItemSetting.ResultSettings.Add(new ResultSetting() { BizID = 300, StatusID = 30, Txt = DefaultDescription.UNQUALIFIED });
                                if (calibrationItemSetting.ResultSettings.Where(t => t.BizID == 300 && t.StatusID == 255).FirstOrDefault() == null)
                                    calibrationItemSetting.ResultSettings.Add(new ResultSetting() { BizID = 300, StatusID = 255, Txt = DefaultDescription.NOTCAL });

                                if (calibrationItemSetting.ResultSettings.Where(t => t.BizID == 200 && t.StatusID == 20).FirstOrDefault() == null)
                                    calibrationItemSetting.ResultSettings.Add(new ResultSetting() { BizID = 200, StatusID = 20, Txt = DefaultDescription.PASS });
                                if (calibrationItemSetting.ResultSettings.Where(t => t.BizID == 200 && t.StatusID == 30).FirstOrDefault() == null)
                                    calibrationItemSetting.ResultSettings.Add(new ResultSetting() { BizID = 200, StatusID = 30, Txt = DefaultDescription.UNPASS });
                                if (calibrationItemSetting.ResultSettings.Where(t => t.BizID == 200 && t.StatusID == 255).FirstOrDefault() == null)
                                    calibrationItemSetting.ResultSettings.Add(new ResultSetting() { BizID = 200, StatusID = 255, Txt = DefaultDescription.NOTCAL });
                            }
                        }
                        else
                        {
                            // JSON that parses to null or has no CalibrationItemSettings is
                            // replaced by a default built from the configuration, so any texts it
                            // held are dropped.
                            configurationTestResultSetting = new ConfigurationTestResultSetting
                            {
                                DUTConfigurationID = config.ID,
                                DUTTypeID = config.UUTTypeID,
                                CalibrationItemSettings = new List<CalibrationItemSetting>()
                            };
                            if (config.CalibrationItemList != null)
                            {
                                //配置校准项目
                                var calibrationItemList = new ObservableCollection<CalibrationItem>(config.CalibrationItemList.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
                                foreach (var item in calibrationItemList)
                                {
                                    configurationTestResultSetting.CalibrationItemSettings.Add(GetCalItemSettingObject(item.Code));
                                }
                                //配置结论项目
                                configurationTestResultSetting.CalibrationItemSettings.Add(GetCalItemSettingObject(ConclusionCode));
                            }
                        }
                        // Writes the completed object back into the same SystemSet, so the parse
                        // in LoadConfigurationTestResultSetting sees the completed version.
                        systemSet.Value = JSONHelper.GetJSON(configurationTestResultSetting);
                    }
                }

                if (itemValue.Count != 0)
                {
                    foreach (var add in itemValue)
                    {
                        ConfigurationTestResultSettingList.Add(add);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a default setting for one item code with nine ResultSettings, StatusIDs 20, 30
        /// and 255 under each of BizIDs 200, 300 and 100; BizID 200 uses the PASS and UNPASS texts,
        /// 300 and 100 use QUALIFIED and UNQUALIFIED, and all use NOTCAL for 255. Each call creates
        /// new objects, so no two items share a ResultSetting.
        /// </summary>
        private CalibrationItemSetting GetCalItemSettingObject(string code)
        {
            CalibrationItemSetting cal = new CalibrationItemSetting();
            cal.Code = code;
            cal.ResultSettings = new List<ResultSetting>()
                {
                    new ResultSetting()
                    {
                        BizID = 200,
                        StatusID = 20,
                        Txt = DefaultDescription.PASS
                    },
                    new ResultSetting()
                    {
                        BizID = 200,
                        StatusID = 30,
                        Txt = DefaultDescription.UNPASS
                    },
                    new ResultSetting()
                    {
                        BizID = 200,
                        StatusID = 255,
                        Txt = DefaultDescription.NOTCAL
                    },
                    new ResultSetting()
                    {
                        BizID = 300,
                        StatusID = 20,
                        Txt = DefaultDescription.QUALIFIED
                    },
                    new ResultSetting()
                    {
                        BizID = 300,
                        StatusID = 30,
                        Txt = DefaultDescription.UNQUALIFIED
                    },
                    new ResultSetting()
                    {
                        BizID = 300,
                        StatusID = 255,
                        Txt = DefaultDescription.NOTCAL
                    },
                    new ResultSetting()
                    {
                        BizID = 100,
                        StatusID = 20,
                        Txt = DefaultDescription.QUALIFIED
                    },
                    new ResultSetting()
                    {
                        BizID = 100,
                        StatusID = 30,
                        Txt = DefaultDescription.UNQUALIFIED
                    },
                    new ResultSetting()
                    {
                        BizID = 100,
                        StatusID = 255,
                        Txt = DefaultDescription.NOTCAL
                    }
                };

            return cal;
        }
        #endregion

        #region --呈现逻辑--
        /// <summary>
        /// 退出
        /// </summary>
        private void Return()
        {
            // Raises the close request with false; no settings are reloaded or written here.
            RaiseCloseRequest(false);
        }

        #endregion

        #region --内部逻辑--

        /// <summary>
        /// 刷新
        /// </summary>
        private void Refresh()
        {
            // Re-reads the rows and rebuilds the parsed list, which replaces the objects the bound
            // ResultSetting properties pointed to.
            this.LoadConfigurationTestResultSetting();
        }
        /// <summary>
        /// 绑定修正系数
        /// </summary>
        private void InitVCTBingData()
        {
            // Binds nothing until a configuration is selected and the parsed list exists; the call
            // made during construction before loading returns here.
            if (this.SelectedConfiguration != null && this.DUTConfigurationTestResultSettingList != null)
            {
                // Looks the configuration up by ID and UUTTypeID, the pair written as
                // DUTConfigurationID and DUTTypeID when the rows were built.
                var configTestResultSetting = this.DUTConfigurationTestResultSettingList
                    .Where(t => t.DUTConfigurationID == this.SelectedConfiguration.ID && t.DUTTypeID == this.SelectedConfiguration.UUTTypeID)
                    .FirstOrDefault();
                if (configTestResultSetting != null)
                {
                    // Then looks the item up by Code, which is ConclusionCode for the conclusion
                    // item; if either lookup finds nothing, all nine properties keep their
                    // previous references.
                    var calibrationItemSetting = configTestResultSetting.CalibrationItemSettings
                        .Where(t => t.Code == this.SelectedCalibrationItem.Code)
                        .FirstOrDefault();
                    // A BizID and StatusID pair absent from the setting leaves its property null.
                    if (calibrationItemSetting != null)
                    {
                        //计量器具修正系数
                        this.VerificationResultSettingPass = calibrationItemSetting.ResultSettings.Where(t => t.BizID == 200 && t.StatusID == 20).FirstOrDefault();//通过
                        this.VerificationResultSettingUnPass = calibrationItemSetting.ResultSettings.Where(t => t.BizID == 200 && t.StatusID == 30).FirstOrDefault();//不合格
                        this.VerificationResultSettingNotCal = calibrationItemSetting.ResultSettings.Where(t => t.BizID == 200 && t.StatusID == 255).FirstOrDefault();//未检

                        //校准结果符合性判定
                        this.CalibrationResultSettingPass = calibrationItemSetting.ResultSettings.Where(t => t.BizID == 300 && t.StatusID == 20).FirstOrDefault();//合格
                        this.CalibrationResultSettingUnPass = calibrationItemSetting.ResultSettings.Where(t => t.BizID == 300 && t.StatusID == 30).FirstOrDefault();//不合格
                        this.CalibrationResultSettingNotCal = calibrationItemSetting.ResultSettings.Where(t => t.BizID == 300 && t.StatusID == 255).FirstOrDefault();//未检

                        //检定/校准结果
                        this.TestResultSettingPass = calibrationItemSetting.ResultSettings.Where(t => t.BizID == 100 && t.StatusID == 20).FirstOrDefault();//通过
                        this.TestResultSettingUnPass = calibrationItemSetting.ResultSettings.Where(t => t.BizID == 100 && t.StatusID == 30).FirstOrDefault();//不通过
                        this.TestResultSettingNotCal = calibrationItemSetting.ResultSettings.Where(t => t.BizID == 100 && t.StatusID == 255).FirstOrDefault();//未检
                    }
                }
            }

        }

        private void CalItemSetting(object bizID)
        {
            try
            {
                // int.Parse throws on a null or non-numeric parameter, which ends in the catch
                // below.
                int bID = int.Parse(bizID.ToString());
                // Refreshes the shared dialog view model with the current rows and selection
                // before each opening, because the same instance is reused.
                applyCalibrationItemSettingsView.ConfigurationTestResultSettingList = ConfigurationTestResultSettingList;
                applyCalibrationItemSettingsView.SelectedConfiguration = SelectedConfiguration;
                applyCalibrationItemSettingsView.SelectedCalibrationItem = SelectedCalibrationItem;
                applyCalibrationItemSettingsView.BizID = bID;
                // Only 100, 200 and 300 pick a group; any other BizID leaves the dialog's three
                // ResultSetting properties as the previous call set them.
                switch (bID)
                {
                    case 100:
                        applyCalibrationItemSettingsView.ResultSettingPass = this.TestResultSettingPass;
                        applyCalibrationItemSettingsView.ResultSettingUnPass = this.TestResultSettingUnPass;
                        applyCalibrationItemSettingsView.ResultSettingNotCal = this.TestResultSettingNotCal;
                        break;
                    case 200:
                        applyCalibrationItemSettingsView.ResultSettingPass = this.VerificationResultSettingPass;
                        applyCalibrationItemSettingsView.ResultSettingUnPass = this.VerificationResultSettingUnPass;
                        applyCalibrationItemSettingsView.ResultSettingNotCal = this.VerificationResultSettingNotCal;
                        break;
                    case 300:
                        applyCalibrationItemSettingsView.ResultSettingPass = this.CalibrationResultSettingPass;
                        applyCalibrationItemSettingsView.ResultSettingUnPass = this.CalibrationResultSettingUnPass;
                        applyCalibrationItemSettingsView.ResultSettingNotCal = this.CalibrationResultSettingNotCal;
                        break;
                }
                // A true result reloads all settings through Refresh; false or no value leaves the
                // current state as it is.
                var result = _uiVisualizer.ShowDialog("Cal2UI_UserTemplateCenter_ApplyCalibrationItemSettingsView", applyCalibrationItemSettingsView, this);
                if (result.HasValue && result.Value)
                {
                    this.Refresh();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void SelectConclusionCalItem()
        {
            // Does nothing before any non-null configuration has been selected, because the
            // conclusion list is only built in the SelectedConfiguration setter.
            if (ConclusionCalItemList != null && ConclusionCalItemList.Count > 0)
            {
                // Setting the item first binds the conclusion's texts; the mode change then also
                // reaches the dialog view model.
                SelectedCalibrationItem = ConclusionCalItemList.FirstOrDefault();
                IsConclusionMode = true;
            }
        }

        private void SelectCalibrationItem(object obj)
        {
            int index;
            // A non-numeric parameter is ignored, a null one throws, and an index outside
            // CalibrationItemList throws ArgumentOutOfRangeException, which is not caught here.
            if (int.TryParse(obj.ToString(), out index))
            {
                SelectedCalibrationItem = CalibrationItemList[index];
                IsConclusionMode = false;
            }
        }

        #endregion



    }
}
