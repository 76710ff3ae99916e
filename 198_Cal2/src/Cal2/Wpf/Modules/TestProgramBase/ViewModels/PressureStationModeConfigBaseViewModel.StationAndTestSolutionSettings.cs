/*
 * Reads and writes the station's options in the INI file at StationConfigFilePath, and edits the
 * measurement standards and reference devices of the current calibration solution before storing
 * them back on that solution and its subscription record. Switches are stored under "Common" as
 * "1"/"0" strings, and each DUT query field's policy is stored as a comma-separated triple under
 * DUT_FILED_QUERY_SETTING_SECTION. InitializeQueryFieldSettings must run before
 * LoadQueryFieldSettings, because loading reads each setting's FieldItem before any null check.
 * LoadStationSettings and SaveStationSettings call, in order, the GetDomainStationSetting hook,
 * the window command settings and the auditor map. The solution-side methods fill
 * TestSolutionMStandarInfoList and the reference groups, and SaveTestSolutionConfig copies them
 * back before building the XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    /// <summary>
    /// 检测站工位模式设置的视图模型
    /// </summary>
    public partial class PressureStationModeConfigBaseViewModel : ViewModel
    {
        #region 方法
        #region　获取站点配置信息
        /// <summary> 获取站点配置的DomainModel信息 </summary>
        protected virtual void GetDomainStationSetting()
        {

        }
        #endregion

        #region 查询DUT配置参数
        /// <summary>
        /// 字段视图不可见时重置为不复制
        /// </summary>
        private void FieldVisibilityChange(StationFieldConfig config)
        {
            // A null config is ignored; otherwise only the copy flag is touched, and the field's
            // other settings stay as they are.
            if (config != null)
                config.IsCopy = false;
        }

        /// <summary>
        /// 初始化查询字段策略配置项
        /// </summary>
        private void InitializeQueryFieldSettingOptions()
        {
            // Each option pairs an enum value with localized text; the order of the items is the
            // order of the choices in the list.
            QueryNoResultActionOptions = new ObservableCollection<QueryNoResultActionOption> 
            {
                new QueryNoResultActionOption
                {
                    // Display names are resolved when this method runs, so later text lookups
                    // depend on calling it again.
                    Value = FieldNoResultAction.KeepExisting,
                        DisplayName = LanguageHelper.Instance.GetString(
                            "LANG_AUTOMATICCOLLECTION_KEEP_EXISTING")
                }
                ,
                new QueryNoResultActionOption
                {
                    Value = FieldNoResultAction.ClearField,
                        DisplayName = LanguageHelper.Instance.GetString(
                            "LANG_AUTOMATICCOLLECTION_CLEAR_FIELD")
                }
            };
            QueryDifferentResultActionOptions = new ObservableCollection<QueryDifferentResultActionOption> 
            {
                new QueryDifferentResultActionOption
                {
                    Value = FieldDifferentResultAction.Replace,
                        DisplayName = LanguageHelper.Instance.GetString(
                            "LANG_AUTOMATICCOLLECTION_REPLACE_DIRECTLY")
                }
                ,
                new QueryDifferentResultActionOption
                {
                    Value = FieldDifferentResultAction.Ask,
                        DisplayName = LanguageHelper.Instance.GetString(
                            "LANG_AUTOMATICCOLLECTION_ASK_BEFORE_REPLACE")
                }
            };
        }

        /// <summary>
        /// 初始化查询字段策略选项值
        /// </summary>
        private void InitializeQueryFieldSettings()
        {
            // Each of the 17 properties gets a new setting that carries only its FieldItem; every
            // other member keeps its default until LoadQueryFieldSettings parses a valid INI entry
            // over it.
            IndicatorInfoQueryFieldSetting = CreateQueryFieldSetting(
                QueryFieldItem.IndicatorInfo);
            ConsignationNoQueryFieldSetting = CreateQueryFieldSetting(
                QueryFieldItem.ConsignationNo);
            SampleNoQueryFieldSetting = CreateQueryFieldSetting(
                QueryFieldItem.SampleNo);
            DUTNoQueryFieldSetting = CreateQueryFieldSetting(
                QueryFieldItem.DUTNo);
            CustomerQueryFieldSetting = CreateQueryFieldSetting(
                QueryFieldItem.Customer);
            UUTNameQueryFieldSetting = CreateQueryFieldSetting(
                QueryFieldItem.UUTName);
            ManufacturerQueryFieldSetting = CreateQueryFieldSetting(
                QueryFieldItem.Manufacturer);
            FactoryNoQueryFieldSetting = CreateQueryFieldSetting(
                QueryFieldItem.FactoryNo);
            DUTModelQueryFieldSetting = CreateQueryFieldSetting(
                QueryFieldItem.DUTModel);
            ReserveNoOneQueryFieldSetting = CreateQueryFieldSetting(
                QueryFieldItem.ReserveNoOne);
            ReserveNoTwoQueryFieldSetting = CreateQueryFieldSetting(
                QueryFieldItem.ReserveNoTwo);
            ServiceConditionQueryFieldSetting = CreateQueryFieldSetting(
                QueryFieldItem.ServiceCondition);
            CalFeeQueryFieldSetting = CreateQueryFieldSetting(
                QueryFieldItem.CalFee);
            DUTInstallLocationQueryFieldSetting = CreateQueryFieldSetting(
                QueryFieldItem.DUTInstallLocation);
            DUTInstallModeQueryFieldSetting = CreateQueryFieldSetting(
                QueryFieldItem.DUTInstallMode);
            ConnectionTypeQueryFieldSetting = CreateQueryFieldSetting(
                QueryFieldItem.ConnectionType);
            OtherInformationQueryFieldSetting = CreateQueryFieldSetting(
                QueryFieldItem.OtherInformation);
        }

        /// <summary>
        /// 创建查询字段设置实例
        /// </summary>
        /// <param name="fieldItem">字段项</param>
        /// <returns></returns>
        private QueryFieldSetting CreateQueryFieldSetting(
            QueryFieldItem fieldItem)
        {
            // FieldItem also names the INI key, because load and save both use
            // FieldItem.ToString() as the key.
            return new QueryFieldSetting() { FieldItem = fieldItem };
        }


        /// <summary>
        /// 获取全部查询字段设置
        /// </summary>
        /// <returns></returns>
        private IEnumerable<QueryFieldSetting> GetAllQueryFieldSettings()
        {
            // This list is the only source that load and save iterate, so a setting created in
            // InitializeQueryFieldSettings but missing here is never read or written.
            return new List<QueryFieldSetting>()
            {
                IndicatorInfoQueryFieldSetting,
                ConsignationNoQueryFieldSetting,
                SampleNoQueryFieldSetting,
                DUTNoQueryFieldSetting,
                CustomerQueryFieldSetting,
                UUTNameQueryFieldSetting,
                ManufacturerQueryFieldSetting,
                FactoryNoQueryFieldSetting,
                DUTModelQueryFieldSetting,
                ReserveNoOneQueryFieldSetting,
                ReserveNoTwoQueryFieldSetting,
                ServiceConditionQueryFieldSetting,
                CalFeeQueryFieldSetting,
                DUTInstallLocationQueryFieldSetting,
                DUTInstallModeQueryFieldSetting,
                ConnectionTypeQueryFieldSetting,
                OtherInformationQueryFieldSetting
            };
        }

        /// <summary>
        /// 加载查询字段设置
        /// </summary>
        protected void LoadQueryFieldSettings()
        {
            // A null entry in the list would throw on setting.FieldItem before
            // TryParseQueryFieldSetting could reject it, which is why the settings have to be
            // created first.
            foreach (var setting in GetAllQueryFieldSettings())
            {
                // The key is the enum member's name, read from the query-setting section of the
                // station file.
                var text = INIFile.ReadINIValue(StationConfigFilePath,
                                                DUT_FILED_QUERY_SETTING_SECTION,
                                                setting.FieldItem.ToString());
                // The parse result is ignored: an entry that is missing, empty or malformed leaves
                // the setting with whatever values it already had.
                TryParseQueryFieldSetting(text, setting);
            }
        }

        /// <summary>
        /// 把字符串转换为查询字段设置
        /// <param name="value">待转换的字符串</param>
        /// <param name="setting">转换得到的设置</param>
        /// <returns>是否转换成功</returns>
        /// </summary>
        public static bool TryParseQueryFieldSetting(string value,
                                                     QueryFieldSetting setting)
        {
            // Rejects the input before any split, so a null setting or an empty text changes
            // nothing.
            if (setting == null || string.IsNullOrEmpty(value))
                return false;

            // The expected text is "participate,noResultAction,differentResultAction"; for example
            // "1,0,1" splits into three integer parts.
            var parts = value.Split(',');
            // Fewer than three parts is a failure; any parts after the third are ignored, so
            // "1,0,1,9" parses the same as "1,0,1".
            if (parts.Length < 3)
                return false;

            int participate, policy1, policy2;
            // Every part is parsed and both actions are checked with Enum.IsDefined before
            // anything is assigned, so a failure leaves the setting untouched and an integer that
            // matches no enum member is refused.
            if (!(int.TryParse(parts[0], out participate)
                  && int.TryParse(parts[1], out policy1)
                  && int.TryParse(parts[2], out policy2)
                  && Enum.IsDefined(typeof(FieldNoResultAction), policy1)
                  && Enum.IsDefined(typeof(FieldDifferentResultAction), policy2)))
                return false;

            // Only exactly 1 means participating; 0, 2 or -1 all give false.
            setting.IsParticipateQuery = participate == 1;
            setting.NoQueryResultAction = (FieldNoResultAction)policy1;
            // The casts are safe here because Enum.IsDefined has already confirmed that both
            // integers are defined members.
            setting.DifferentQueryResultAction = (FieldDifferentResultAction)policy2;
            return true;
        }

        /// <summary>
        /// 保存查询字段设置
        /// </summary>
        protected void SaveQueryFieldSettings()
        {
            foreach (var setting in GetAllQueryFieldSettings())
            {
                // Unlike loading, saving skips a null setting instead of throwing.
                if (setting == null)
                    continue;

                // Writes the same triple that TryParseQueryFieldSetting reads: a participating
                // setting whose actions cast to 0 and 1 is stored as "1,0,1".
                string text = string.Format("{0},{1},{2}", setting.IsParticipateQuery ? "1" : "0",
                                            (int)setting.NoQueryResultAction, (int)setting.DifferentQueryResultAction);

                INIFile.WriteINIValue(StationConfigFilePath,
                                      DUT_FILED_QUERY_SETTING_SECTION,
                                      setting.FieldItem.ToString(), text);
            }
        }

        #endregion

        #region 站点属性配置



        /// <summary>
        /// 加载站点设置
        /// </summary>
        protected virtual void LoadStationSettings()
        {
            // Two default rules are used: a "!= \"0\"" test makes a missing or empty key mean
            // true, as for these first two switches, and a "== \"1\"" test makes it mean false.
            BusinessTypeVisibility = INIFile.ReadINIValue(StationConfigFilePath, "Common", "BusinessTypeVisibility") != "0";
            GlobalConfigBusinessType = INIFile.ReadINIValue(StationConfigFilePath, "Common", "GlobalConfigBusinessType") != "0";
            EnableSettingAdjustTypeAtStation = INIFile.ReadINIValue(StationConfigFilePath, "Common", "EnableSettingAdjustTypeAtStation") == "1";
            IsCalPlaceDisplayOnToolbar = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsCalPlaceDisplayOnToolbar") == "1";
            // This is reset before the read, so only a stored "1" turns adjustment on; any other
            // text leaves it off.
            IsPerformAdjustment = false;
            var isPerformAdjustment = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsPerformAdjustment");
            if (isPerformAdjustment.Equals("1")) IsPerformAdjustment = true;
            WorkMediumVisibility = INIFile.ReadINIValue(StationConfigFilePath, "Common", "WorkMediumVisibility") == "1";
            QueryDUTByDUTModule = INIFile.ReadINIValue(StationConfigFilePath, "Common", "QueryDUTByDUTModule") == "1";
            // GetDomainStationSetting has an empty body here; it runs after the INI values are
            // read, so a subclass that overrides it sees the loaded switches.
            GetDomainStationSetting();
            // The status-bar switches and the auditor map are read from the same "Common" section
            // after the main switches.
            LoadWindowCommandSettings();
            LoadAuditor();
        }

        /// <summary>
        /// 保存站点设置
        /// </summary>
        protected virtual bool SaveStationSettings()
        {
            // Any exception from a write or from the calls below goes to ExceptionHelper and makes
            // the method return false; keys written before the failure stay written.
            try
            {
                // Each switch is written as "1" or "0", the form that LoadStationSettings compares
                // against.
                INIFile.WriteINIValue(StationConfigFilePath, "Common", "BusinessTypeVisibility", BusinessTypeVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, "Common", "GlobalConfigBusinessType", GlobalConfigBusinessType ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, "Common", "IsPerformAdjustment", IsPerformAdjustment ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, "Common", "EnableSettingAdjustTypeAtStation", EnableSettingAdjustTypeAtStation ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, "Common", "WorkMediumVisibility", WorkMediumVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, "Common", "QueryDUTByDUTModule", QueryDUTByDUTModule ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, "Common", "IsCalPlaceDisplayOnToolbar", IsCalPlaceDisplayOnToolbar ? "1" : "0");
                // The same hook that loading calls is called on saving, before the status-bar and
                // auditor values are written.
                GetDomainStationSetting();
                SaveWindowCommandSettings();
                // Passing the current Auditor stores it under the logged-in user and rewrites the
                // whole Auditor key.
                SaveAuditor(Auditor);
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }
        #endregion
        #region 界面命令设置


        /// <summary> 初始化设置状态栏的设置 </summary>
        public void LoadWindowCommandSettings()
        {
            // Every status-bar switch uses the "!= \"0\"" test, so each is shown unless its key is
            // explicitly "0".
            IsShowCalDate = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsShowCalDate") != "0";
            IsShowVerifier = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsShowVerifier") != "0";
            IsShowAuditor = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsShowAuditor") != "0";
            IsShowBusinessType = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsShowBusinessType") != "0";
            IsShowBizType = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsShowBizType") != "0";
            IsShowWindowCommandEnvironmentInfo = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsShowWindowCommandEnvironmentInfo") != "0";
            IsShowWindowCommandWorkMedium = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsShowWindowCommandWorkMedium") != "0";
            IsShowWindowCommandCalPlace = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsShowWindowCommandCalPlace") != "0";

        }

        /// <summary> 保存状态栏的设置 </summary>
        public void SaveWindowCommandSettings()
        {
            // Writes the same keys that LoadWindowCommandSettings reads, as "1" or "0".
            INIFile.WriteINIValue(StationConfigFilePath, "Common", "IsShowCalDate", IsShowCalDate ? "1" : "0");
            INIFile.WriteINIValue(StationConfigFilePath, "Common", "IsShowVerifier", IsShowVerifier ? "1" : "0");
            INIFile.WriteINIValue(StationConfigFilePath, "Common", "IsShowAuditor", IsShowAuditor ? "1" : "0");
            INIFile.WriteINIValue(StationConfigFilePath, "Common", "IsShowBusinessType", IsShowBusinessType ? "1" : "0");
            INIFile.WriteINIValue(StationConfigFilePath, "Common", "IsShowBizType", IsShowBizType ? "1" : "0");
            INIFile.WriteINIValue(StationConfigFilePath, "Common", "IsShowWindowCommandEnvironmentInfo", IsShowWindowCommandEnvironmentInfo ? "1" : "0");
            INIFile.WriteINIValue(StationConfigFilePath, "Common", "IsShowWindowCommandWorkMedium", IsShowWindowCommandWorkMedium ? "1" : "0");
            INIFile.WriteINIValue(StationConfigFilePath, "Common", "IsShowWindowCommandCalPlace", IsShowWindowCommandCalPlace ? "1" : "0");
        }


        /// <summary> 加载审核人的相关信息 </summary>
        public void LoadAuditor()
        {
            // The map and the current auditor are reset first, so reloading never keeps entries
            // from an earlier read.
            if (Auditors == null) { Auditors = new Dictionary<string, string>(); } else { Auditors.Clear(); }
            Auditor = string.Empty;
            //校核人
            var sAuditor = INIFile.ReadINIValue(StationConfigFilePath, "Common", "Auditor");
            // With no stored value the map stays empty and Auditor stays an empty string.
            if (!string.IsNullOrEmpty(sAuditor))
            {
                // The stored value is a list of "user-auditor" pairs joined by '|'; for example
                // "A-B|C-D" becomes {A: B, C: D}.
                var arrayAuditor = sAuditor.Split('|');
                if (arrayAuditor.Length <= 0) return;
                foreach (var item in arrayAuditor)
                {
                    // A pair must split into exactly two parts, so an entry whose user or auditor
                    // text holds a '-' (such as "A-B-C") is skipped.
                    var single = item.Split('-');
                    // When a user appears more than once, the first pair wins and later pairs are
                    // dropped.
                    if (single != null && single.Length == 2 && !Auditors.ContainsKey(single[0]))
                    {
                        Auditors.Add(single[0], single[1]);
                    }
                }
                // The logged-in user's full name is the lookup key; without a matching entry
                // Auditor stays empty.
                if (Auditors.ContainsKey(GlobalParam.Instance.LoginUser.FullName))
                    Auditor = Auditors[GlobalParam.Instance.LoginUser.FullName];
            }
        }

        /// <summary> 保存审核人 </summary>
        public void SaveAuditor(string auditor)
        {
            // The map is not cleared here, so entries that LoadAuditor read for other users are
            // kept and written back.
            if (Auditors == null) { Auditors = new Dictionary<string, string>(); }
            Auditor = auditor;
            // Only the logged-in user's entry is inserted or overwritten.
            if (Auditors.ContainsKey(GlobalParam.Instance.LoginUser.FullName))
            {
                Auditors[GlobalParam.Instance.LoginUser.FullName] = Auditor;
            }
            else
            {
                Auditors.Add(GlobalParam.Instance.LoginUser.FullName, Auditor);
            }
            // All pairs are joined back into the "user-auditor|user-auditor" form; for example {A:
            // B} plus the logged-in user C choosing D gives "A-B|C-D".
            INIFile.WriteINIValue(StationConfigFilePath, "Common", "Auditor", string.Join("|", Auditors.Select(t => t.Key + "-" + t.Value)));
        }
        #endregion

        #region 测试方案使用的计量标准气瓶,负载,清洁气体……
        /// <summary>
        /// 初始化测试方案使用的计量标准
        /// </summary>
        private void InitTestSolutionMeasureStandar()
        {
            // The list is built in a local collection and assigned to the property only after
            // filtering and sequencing.
            var result = new ObservableCollection<MeasurementStandardInfo>();
            if (CurrentCalibrationSolution.UsingMeasurementStandardInfos != null)
            {
                foreach (var item in CurrentCalibrationSolution.UsingMeasurementStandardInfos)
                {
                    // Each stored ID is loaded from the database; IDs that return no record are
                    // left out.
                    var model = MeasurementStandarDAO.GetMeasurementStandarInfoByID(item);
                    if (model != null)
                    {
                        // A standard is listed only when its UUTTypeID text, split on non-digit
                        // characters, lists the current UUT type ID as a whole ID.
                        // IDs that fail to load are skipped silently.
                        if (model.UUTTypeID.Split(model.UUTTypeID.Where(c => !char.IsDigit(c)).Distinct().ToArray(), StringSplitOptions.RemoveEmptyEntries)
                            .Contains(TestConfiguration.UUTType.UUTTypeID.ToString()))
                        {
                            result.Add(model);
                        }
                    }
                }
            }
            // Sequence numbers are set on the filtered list before it is assigned.
            SequencingService.SetCollectionSequence(result);
            TestSolutionMStandarInfoList = result;
        }
        /// <summary>
        /// 添加测试方案的计量标准
        /// </summary>
        public void AddMeasurementStandar()
        {
            try
            {
                // The management dialog starts from the current list, in list mode, and uses the
                // current UUT type ID as a string.
                var measurementStandarManageViewModel =
                    new MeasurementStandardManagementViewModel(TestSolutionMStandarInfoList)
                    {
                        IsListMode = true,
                        UUTTypeID = TestConfiguration.UUTType.UUTTypeID.ToString(),
                        Title = LanguageHelper.Instance.
                        GetString("LANG_MODULESETTINGS_MEASUREMENT_STANDARD_USED")
                    };
                var result = _uiVisualizer.ShowDialog("MeasurementStandarManagementView",
                                                      measurementStandarManageViewModel, MyViewWindow);
                // ShowDialog returns a nullable bool; only an explicit true replaces the list, and
                // a cancel or a null result keeps the old one.
                if (result.HasValue && result.Value)
                {
                    // The whole list is replaced by the dialog's selection and given new sequence
                    // numbers.
                    var listAll = measurementStandarManageViewModel.GetSelectedItems();
                    SequencingService.SetCollectionSequence(listAll);
                    TestSolutionMStandarInfoList = listAll;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 编辑测试方案的计量标准
        /// </summary>
        public void EditMeasurementStandar()
        {
            try
            {
                // With nothing selected, editing does nothing.
                if (SelectedMStandarInfo == null) return;
                // The edit view model is built from the selected standard with SaveChangedToDB
                // set; after confirmation this method only reconciles the in-memory list.
                var measurementStandarEditViewModel =
                    new NewMeasurementStandardViewModel(SelectedMStandarInfo) { SaveChangedToDB = true };
                var result = _uiVisualizer.ShowDialog("MeasurementStandarEditView",
                                                      measurementStandarEditViewModel, MyViewWindow);
                if (result.HasValue && result.Value)
                {
                    RefreshMeasurementStandar();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 删除测试方案的计量标准
        /// </summary>
        public void DeleteMeasurementStandar()
        {
            try
            {
                if (SelectedMStandarInfo == null) return;
                // The standard is removed only after the user answers Yes to the localized
                // question.
                if (
                    ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION",
                                                   "LANG_MODULE_UUT_DELETEMESSAGE") == System.Windows.MessageBoxResult.Yes)
                {
                    // Removal matches by reference, and the list is refreshed only when the item
                    // was actually in it.
                    if (TestSolutionMStandarInfoList.Remove(SelectedMStandarInfo))
                    {
                        RefreshMeasurementStandar();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 双击编辑测试方案的计量标准
        /// </summary>
        public void DoubleEditMeasurementStandar()
        {
            // A double click goes through the same selection check and dialog as
            // EditMeasurementStandar.
            EditMeasurementStandar();
        }

        /// <summary>
        /// 重新从数据库中刷新数据
        /// </summary>
        private void RefreshMeasurementStandar()
        {
            // The selected standard is merged into the list by ID: a null list becomes a one-item
            // list, a missing ID is appended, and an existing ID only takes the selected item's
            // IsSelect value.
            if (SelectedMStandarInfo != null)
            {
                if (TestSolutionMStandarInfoList == null)
                {
                    TestSolutionMStandarInfoList = new ObservableCollection<MeasurementStandardInfo>
                        {
                            SelectedMStandarInfo
                        };
                }
                else
                {
                    if (!TestSolutionMStandarInfoList.Any(t => t.ID == SelectedMStandarInfo.ID))
                    {
                        TestSolutionMStandarInfoList.Add(SelectedMStandarInfo);
                    }
                    else
                    {
                        // Any has just confirmed a match with this ID, so FirstOrDefault returns
                        // an item; matching is by ID, not by reference.
                        TestSolutionMStandarInfoList.Where(t => t.ID == SelectedMStandarInfo.ID).FirstOrDefault().IsSelect = SelectedMStandarInfo.IsSelect;
                    }
                }
            }
            // Sequencing is skipped for a null or empty list.
            if (TestSolutionMStandarInfoList != null && TestSolutionMStandarInfoList.Count > 0)
            {
                SequencingService.SetCollectionSequence(TestSolutionMStandarInfoList);
            }

        }
        #endregion

        #region 试验方案使用的设备
        /// <summary>
        /// 初始化试验方案使用的设备
        /// </summary>
        private void InitTestSolutionUsingReference()
        {
            // The solution counts as a pressure solution when its type equals
            // TestSolutionType.Pressure.ID; only then are reference groups read from it.
            IsPressureTestSolution = CurrentCalibrationSolution.SolutionType == TestSolutionType.Pressure.ID;

            SettingWorkMediumBeforeCal = CurrentCalibrationSolution.SettingWorkMediumBeforeCal;

            IsUsingSpecifiedReferences = CurrentCalibrationSolution.IsUsingSpecifiedReferences;

            IsAddInnerModuleInfo = CurrentCalibrationSolution.IsAddInnerModuleInfo;

            // Without specified references, neither the groups nor the group view model are set up
            // here.
            if (IsUsingSpecifiedReferences)
            {
                // The raw reference IDs are kept because they also seed the default group below.
                var usingReferences = CurrentCalibrationSolution.LoadReferenceConfig();

                //保证界面上【使用的设备实验室设备】显示和数据库一致
                CurrentCalibrationSolution.UsingReferences = UsingReferences = LabDeviceDAO.GetConfigurableDevices(usingReferences);

                if (IsPressureTestSolution)
                {
                    UsingReferenceGroups = CurrentCalibrationSolution.UsingReferenceGroups;

                    // All is true for an empty collection, so a pressure solution with no groups
                    // also gets a default group.
                    if (UsingReferenceGroups.All(t => !t.IsDefaultGroup))
                    {
                        //添加默认项
                        var defaultGroup = UsingPressureReferenceGroup.CreateDefaultGroup();
                        // The default group takes MeasurementReferenceDeviceID before
                        // SpecifiedReferencesConfig clears that field, so this order matters.
                        defaultGroup.MeasurementReferenceDeviceID = MeasurementReferenceDeviceID;
                        defaultGroup.UsingReferenceIDs = new ObservableCollection<string>(usingReferences);

                        UsingReferenceGroups.Add(defaultGroup);
                    }
                }
                // Non-pressure solutions reach this call with whatever groups were already set;
                // the call fills in any that are missing.
                SpecifiedReferencesConfig();
            }
        }

        /// <summary>
        /// 指定实验室设备进行检测,进行相关设置
        /// </summary>
        private void SpecifiedReferencesConfig()
        {
            // Makes sure the group view model always gets at least one group and a non-null device
            // list.
            if (UsingReferenceGroups == null || UsingReferenceGroups.Count == 0)
                UsingReferenceGroups = new ObservableCollection<UsingPressureReferenceGroup>
                    {
                        UsingPressureReferenceGroup.CreateDefaultGroup()
                    };
            if (UsingReferences == null) UsingReferences = new ObservableCollection<ConfigurableDevice>();
            // The group view model is built on the same collections that SaveTestSolutionConfig
            // later stores on the solution.
            TestSolutionUsingLabDeviceGroupViewModel = new TesSolutionUsingRefrenceGroupViewModel(UsingReferenceGroups, UsingReferences);

            // Cleared after the groups are built; unless it is changed later,
            // SaveTestSolutionConfig stores this empty value.
            MeasurementReferenceDeviceID = "";

        }
        #endregion

        #region 保存

        /// <summary> 保存站点的详细设置到XML中 </summary>
        private bool SaveTestSolutionConfig()
        {
            try
            {
                // View-model values are copied onto the solution first, because
                // BuildReferenceConfigXML below reads them from the solution.
                CurrentCalibrationSolution.WorkMedium = WorkMedium;
                CurrentCalibrationSolution.StationNumber = StationNumber;
                CurrentCalibrationSolution.PressureStationInfomation = PressureStationInfomation;
                CurrentCalibrationSolution.StationLayoutMethod = StationLayoutMethod;

                CurrentCalibrationSolution.IsUsingSpecifiedReferences = IsUsingSpecifiedReferences;
                CurrentCalibrationSolution.IsAddInnerModuleInfo = IsAddInnerModuleInfo;
                CurrentCalibrationSolution.UsingReferences = UsingReferences;
                CurrentCalibrationSolution.UsingReferenceGroups = UsingReferenceGroups;
                CurrentCalibrationSolution.MeasurementReferenceDeviceID = MeasurementReferenceDeviceID;
                // When specified references are off, setting the work medium before calibration is
                // turned off in both the view model and the solution.
                if (CurrentCalibrationSolution.IsUsingSpecifiedReferences)
                    CurrentCalibrationSolution.SettingWorkMediumBeforeCal = SettingWorkMediumBeforeCal;
                else
                {
                    SettingWorkMediumBeforeCal = false;
                    CurrentCalibrationSolution.SettingWorkMediumBeforeCal = false;
                }
                //计量标准器
                CurrentCalibrationSolution.UsingMeasurementStandardInfos = new List<string>();
                if (TestSolutionMStandarInfoList != null)
                {
                    foreach (var item in TestSolutionMStandarInfoList)
                    {
                        CurrentCalibrationSolution.UsingMeasurementStandardInfos.Add(item.ID);
                    }
                }

                // The reference XML is built only after every reference-related field has been
                // assigned.
                CurrentCalibrationSolution.ReferenceConfigXML = CurrentCalibrationSolution.BuildReferenceConfigXML();

                // The device configuration XML is rebuilt only when an auto-reader device is set;
                // otherwise the solution keeps its existing device XML.
                if (autoReaderDevice != null)
                {
                    //解决MES仪表出错问题：
                    //备注：重新加载测试方案使用的通信设备,把重新加载的设备赋值给自动读取的仪表,
                    //保证保存XML时删除已经删除的自动读取仪表(自动读取仪表可能会被选择为【MES检测软件数据交换仪器】)
                    CurrentCalibrationSolution.LoadConfig(TestConfigurationGlobal.AllConfigurableDeviceList);

                    //防止在【管理方案】中修改过串口配置而导致自动读取使用的设备(autoReaderDevice)中的串口配置也发生改变
                    CurrentCalibrationSolution.TestSolution.NonVirtualDeviceList.ForEach(t =>
                        {
                            // Devices are matched by ID, and the auto-reader's communication
                            // config is put back on the reloaded device.
                            if (t.ID == autoReaderDevice.ID)
                                t.CurrentCommunicationConfig = autoReaderDevice.CurrentCommunicationConfig;
                        });

                    // Built after the communication config is restored, so the XML holds the
                    // auto-reader's settings.
                    CurrentCalibrationSolution.SolutionDeviceConfigXML = CurrentCalibrationSolution.BuildConfigXML();
                }

                // The subscription is looked up by the solution's SubScriptionID; with no record,
                // nothing is written to the database, but the solution object is still updated.
                var currentSub = TestSolutionSubScriptionDAO.GetTestSolutionSubScription(CurrentCalibrationSolution.SubScriptionID);
                if (currentSub != null)
                {
                    currentSub.ReferenceConfigXML = CurrentCalibrationSolution.ReferenceConfigXML;
                    if (autoReaderDevice != null)
                    {
                        currentSub.SolutionDeviceConfigXML = CurrentCalibrationSolution.SolutionDeviceConfigXML;
                    }
                    // The update time is local time.
                    currentSub.UpdateDate = DateTime.Now;
                    currentSub.Operator = "";
                    var app = Application.Current as IApp;
                    // Operator is taken from the application object cast to IApp; if
                    // Application.Current is not an IApp, this line throws and the catch returns
                    // false.
                    currentSub.Operator = app.LoginUser;
                }

                //只修改当前定制的测试方案的设置
                if (currentSub != null)
                    TestSolutionSubScriptionDAO.Save(currentSub);
                // This also returns true when no subscription record was found and nothing was
                // saved.
                return true;
            }
            catch (Exception ex)
            {
                // Errors from any step, including the database save, are passed to ExceptionHelper
                // and reported as false.
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }

        #endregion


        #endregion
    }
}
