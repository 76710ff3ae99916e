/*
 * Runs the pressure calibration page's record lifecycle: picking the calibration profile, starting
 * a new calibration, building and saving calibration records, and moving the point-by-point test
 * state. InitializePressureCalibrationProfile starts from the configured profile, swaps in the
 * derived profile stored on the first UUT when there is one, and then marks the profile as-found
 * or as-left. BuildAndSaveCalibrationRecord is the central save path. In station mode it first
 * stores station UUTs and refreshes the shared suggestion caches. It then recalculates each
 * panel's test data and builds one record per checked panel under a shared batch number, computes
 * uncertainty, fills plugin record numbers, and saves, logs, uploads and opens the finish-options
 * view as settings allow. Virtual hooks let derived pages add steps. The navigation commands clear
 * data-input focus, set ProgramStatus and close the input panel when the working controller link
 * is real.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.Entity.Validation;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Cal2.Core.Extensions;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.Wpf.Business.Uncertainty;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.TestSolutions;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Newtonsoft.Json;
using Cal2.DataAccess;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// PressureTestProgramBaseViewModel 压力校准页面基类
    /// </summary>
    public abstract partial class PressureTestProgramBaseViewModel
    {
        #region Method - InitializePressureCalibrationProfile

        /// <summary>
        /// 初始化压力校准Profile
        /// </summary>
        /// <returns>要初始化的压力校准Profile</returns>
        protected virtual PressureCalibrationProfile InitializePressureCalibrationProfile()
        {
            // Starts from the page's current profile; the block below may replace it with the
            // profile saved on the first UUT, so only the first panel's UUT decides.
            if (CalibrationProfile != null)
            {
                // Assigning here means that, when no UUT profile applies, the returned profile is
                // the page's current one.
                TestConfiguration.Profile = CalibrationProfile;
            }
            //如果当前配置方案Profile被使用过，则需要重新生成Profile
            if (UUTTestPanels != null &&
                UUTTestPanels.Count > 0 &&
                UUTTestPanels[0].UUTInfo.UUT != null &&
                UUTTestPanels[0].UUTInfo.UUT.CalProfileData != null)
            {
                //获取UUT存储的校准Profile
                CalibrationProfileBase uutCalibrationProfile =
                    CalibrationProfileBase.GetUUTCalibrationProfile(UUTTestPanels[0].UUTInfo.UUT.CalProfileData);
                // Only a derived profile type replaces the configured one; a stored profile that
                // comes back as the plain base type is ignored and the configured profile stays.
                if (uutCalibrationProfile.GetType() != typeof(CalibrationProfileBase))
                {
                    //获取环境信息并设置到Profile中
                    CalibrationRecord lastRecord =
                        CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(TestConfiguration.Configuration.UUTTypeID,
                                                                             TestConfiguration.Configuration.ID);
                    // The environment-range flag is copied from the last record of this UUT type
                    // and configuration; with no previous record, or one without CalibrationInfo,
                    // the stored profile keeps its own value.
                    if (lastRecord != null && lastRecord.CalibrationInfo != null)
                        uutCalibrationProfile.IsEnvironmentRange = lastRecord.CalibrationInfo.IsEnvironmentRange;
                    // Environment data, today's date and the logged-in user are written onto the
                    // reused profile so it does not keep the values from the calibration it was
                    // saved with.
                    GlobalDAO.GetEnvironmentInfo(uutCalibrationProfile);
                    uutCalibrationProfile.CalibrationDate = DateTime.Now;
                    uutCalibrationProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                    // The UUT's profile becomes the active one for the whole test configuration,
                    // not just for the first panel.
                    TestConfiguration.Profile = uutCalibrationProfile;
                }
            }

            // Runs on every path, so the save-option flags are set on whichever profile ended up
            // in TestConfiguration.
            SetProfileSaveOption();

            // The as-cast gives null when the active profile is not a PressureCalibrationProfile,
            // so callers must handle a null result.
            return TestConfiguration.Profile as PressureCalibrationProfile;
        }

        /// <summary>
        /// Does nothing and returns false unless the calibration mode is set in the profile;
        /// otherwise it sets one save-option flag and returns true, even when there is no profile
        /// to set it on.
        /// </summary>
        private bool SetProfileSaveOption()
        {
            var ret = false;
            // Only one flag is ever set to true here and neither is cleared, so a flag set earlier
            // on the same profile stays set.
            if (GlobalParam.Instance.SetCalibrationModeInProfile)
            {
                // Decides as-left versus as-found: true means as-left.
                var isAsLeft = SetIntelRProfileSaveOption();
                if (TestConfiguration.Profile != null)
                {
                    if (isAsLeft)
                    {
                        TestConfiguration.Profile.IsAsLeftSaveOption = true;
                    }
                    else
                    {
                        // False from the helper, including when calibration mode is off, falls
                        // back to as-found.
                        TestConfiguration.Profile.IsAsFoundSaveOption = true;
                    }
                }
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Returns true only in calibration mode, and then by one of two rules: the station-mode
        /// settings, or any panel already holding valid as-found data.
        /// </summary>
        private bool SetIntelRProfileSaveOption()
        {
            var ret = false;
            if (IsCalibrationMode)
            {
                // In station mode the decision rests on the business-type settings alone, and
                // panel data is not looked at.
                if (!TestConfiguration.UsingTraditionalModel && IsSupportStation)
                {
                    // All three conditions must hold; if any is false the method returns false
                    // without checking panels.
                    if (CanSetBizType && IsShowBizType && IsStationSaveAsLeft)
                        return ret = true;
                }
                else
                {
                    // In traditional mode one panel with valid as-found data is enough. For
                    // example, with three panels where only the second has valid as-found data,
                    // the loop stops at the second and the result is as-left.
                    foreach (var panel in UUTTestPanels)
                    {
                        // The null-conditional chain turns a missing record or missing as-found
                        // data into false instead of throwing.
                        if (panel.CalRecord?.AsFoundData?.IsValidData() ?? false)
                        {
                            ret = true;
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        #endregion

        #region ShowingPressureProfile / ApplyingPressureProfile

        /// <summary>
        /// 显示配置Profile的窗口之前的操作
        /// </summary>
        /// <param name="profileViewModel">配置窗体的视图模型</param>
        protected virtual void ShowingPressureProfile(PressureProfileWindowViewModel profileViewModel)
        {
        }

        /// <summary>
        /// 改变配置方案之前的操作
        /// </summary>
        /// <param name="profileViewModel">配置窗体的视图模型</param>
        protected virtual void ApplyingPressureProfile(PressureProfileWindowViewModel profileViewModel)
        {
        }

        #endregion

        #region NewCalibrationCommand

        /// <summary>
        /// The parameterless form always asks the user before clearing.
        /// </summary>
        public virtual void NewCalibration()
        {
            NewCalibration(true);
        }

        public virtual void NewCalibration(bool prompt)
        {
            // With prompt false the current panels are cleared at once, with no confirmation.
            if (prompt)
            {
                // Any answer other than Yes, including closing the dialog, leaves the current
                // calibration as it is.
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SURETONEWCALIBRATION")) !=
                    MessageBoxResult.Yes) return;
            }

            if (UUTTestPanels != null)
            {
                // Panels are removed before the readers are reset and the status is
                // re-initialized, so later steps see an empty panel list.
                UUTTestPanels.Clear();
            }

            if (AutoReaderVmList != null)
            {
                // Each auto reader drops its current DUT so no reading stays tied to a removed
                // panel.
                AutoReaderVmList.ForEach(t => t.ClearDut());
            }

            InitializeNewCalibrationStatus();
        }

        #endregion

        #region SaveCalibrationDataCommand

        /// <summary>
        /// Hook that runs after the panel data is recalculated and before any record is built, so
        /// an override can still change the panels or their IsCheckedSave flags.
        /// </summary>
        protected virtual void BeforeSaveCalibrationData()
        {
        }

        /// <summary>
        /// Hook that runs only after the database save succeeds, and before the traditional-mode
        /// options view opens.
        /// </summary>
        protected virtual void AfterSaveCalibrationData(bool isNormalFinish)
        {
        }

        /// <summary>
        /// Saves every current panel. Only station mode reports the outcome in a message box;
        /// traditional mode relies on the options view that opens inside the save.
        /// </summary>
        public virtual void SaveCalibrationData()
        {
            // The result is not checked here; on failure the error handling inside
            // BuildAndSaveCalibrationRecord is the only feedback.
            if (TestConfiguration.UsingTraditionalModel || !IsSupportStation)
            {
                BuildAndSaveCalibrationRecord(UUTTestPanels, false);
            }
            else
            {
                string noticeMsg;
                if (BuildAndSaveCalibrationRecord(UUTTestPanels, false))
                {
                    noticeMsg = LanguageHelper.Instance.GetString("LANG_COMMON_SAVESUCCESSFULLY");
                }
                else
                {
                    noticeMsg = LanguageHelper.Instance.GetString("LANG_COMMON_SAVEFAILED");
                }
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    noticeMsg);
            }
        }

        /// <summary>
        /// Builds a record per checked panel and, unless isOnlyBuild is true, saves them and runs
        /// logging, upload and the finish UI. Returns true when records were built and, if saving,
        /// stored; returns false with no records, on a failed save, or on any exception.
        /// </summary>
        public virtual bool BuildAndSaveCalibrationRecord(
            System.Collections.ObjectModel.ObservableCollection<UUTTestPanelViewModelBase> uutTestPanels,
            bool isOnlyBuild, bool isNormalFinish = false)
        {
            var ret = false;
            try
            {
                #region IL New

                // Station mode does extra work before the records are built: it saves each chosen
                // station's UUT and customer data and refreshes the suggestion lists.
                if (!TestConfiguration.UsingTraditionalModel && IsSupportStation)
                {
                    var uutList = new System.Collections.Generic.List<UUT>();
                    foreach (PressureTestProgramStationViewModel station in TestProgramStations)
                    {
                        // Because && binds tighter than ||, a station is chosen when there is only
                        // one station, or when one panel is passed and that panel is the
                        // station's, or when several panels are passed, the station's panel is
                        // among them and the station is enabled. In the single-panel case a
                        // disabled station's panel is still included.
                        if (TestProgramStations.Count == 1 ||
                            TestProgramStations.Count > 1 && uutTestPanels.Count == 1 &&
                            uutTestPanels.Contains(station.UUTPanel) ||
                            TestProgramStations.Count > 1 && uutTestPanels.Count > 1 &&
                            uutTestPanels.Contains(station.UUTPanel) && station.Enabled)
                        {
                            // Flags the station's UUT as temporary before its data is copied into
                            // the panel.
                            station.UUT.IsTemporaryUUT = true;
                            // Customer data is saved per station only when station UUT saving is
                            // switched off.
                            if (!GlobalParam.Instance.IsSaveStationUUT)
                            {
                                SaveCustomer(station.UUT);
                            }
                            // Copies the station's UUT fields into the panel so the record built
                            // later carries them; a retest flag left from an earlier run is
                            // cleared at the same time.
                            station.UpdateUUTPanelUUTInfo();
                            station.UUTPanel.IsRetest = false;

                            // The caches are changed through the dispatcher, since the method may
                            // run off the UI thread and the caches feed bound lists.
                            DispatcherInvoke(() =>
                            {
                                // Each field is added only when non-empty and not already present,
                                // so the caches hold distinct values and repeated saves of the
                                // same UUT add nothing.
                                if (!string.IsNullOrEmpty(station.UUT.Name) &&
                                    !UUTNameListCache.Contains(station.UUT.Name))
                                {
                                    UUTNameListCache.Add(station.UUT.Name);
                                }
                                if (!string.IsNullOrEmpty(station.UUT.Model) &&
                                    !UUTModelListCache.Contains(station.UUT.Model))
                                {
                                    UUTModelListCache.Add(station.UUT.Model);
                                }
                                if (!string.IsNullOrEmpty(station.UUT.ManufacturerName) &&
                                    !UUTManufacturerNameListCache.Contains(station.UUT.ManufacturerName))
                                {
                                    UUTManufacturerNameListCache.Add(station.UUT.ManufacturerName);
                                }
                                if (!string.IsNullOrEmpty(station.UUT.InstallLocation) &&
                                    !UUTInstallLocationListCache.Contains(station.UUT.InstallLocation))
                                {
                                    UUTInstallLocationListCache.Add(station.UUT.InstallLocation);
                                }
                                if (!string.IsNullOrEmpty(station.UUT.InstallMode) &&
                                    !UUTInstallModeListCache.Contains(station.UUT.InstallMode))
                                {
                                    UUTInstallModeListCache.Add(station.UUT.InstallMode);
                                }
                                if (!string.IsNullOrEmpty(station.UUT.ConnectionType) &&
                                    !UUTConnectionTypeListCache.Contains(station.UUT.ConnectionType))
                                {
                                    UUTConnectionTypeListCache.Add(station.UUT.ConnectionType);
                                }
                                if (!string.IsNullOrEmpty(station.UUT.OtherInformation) &&
                                    !UUTOtherInformationListCache.Contains(station.UUT.OtherInformation))
                                {
                                    UUTOtherInformationListCache.Add(station.UUT.OtherInformation);
                                }
                            });

                            // Only stations in DUT association mode with a non-empty UUT ID send
                            // their UUT to the UUT store.
                            if (station.DUTAssociationMode && !string.IsNullOrEmpty(station.UUT.UUTID))
                            {
                                uutList.Add(station.UUT);
                            }
                        }
                    }

                    if (uutList.Count > 0)
                    {
                        //更新用户自定义字段
                        try
                        {
                            // The hook sees the UUT list before it is stored, so custom fields can
                            // be filled in first.
                            DataProcessBeforeSave(uutList);
                            UUTDAO.Save(uutList);
                        }
                        catch
                        {
                            // ignored
                        }
                    }

                    // Customers are re-read after the per-station customer saves, so the name
                    // lists below include newly added ones.
                    CustomerListCache = CustomerDAO.GetData();
                    foreach (PressureTestProgramStationViewModel station in TestProgramStations)
                    {
                        // Only enabled stations get refreshed lists; disabled ones keep the lists
                        // they had.
                        if (station.Enabled)
                        {
                            // Each list is a new collection copied from the cache, so stations do
                            // not share one collection instance with the cache.
                            station.UUTNameList =
                                new System.Collections.ObjectModel.ObservableCollection<string>(UUTNameListCache);
                            station.SetCustomerNameList(CustomerListCache);

                            station.UUTModelList =
                                new System.Collections.ObjectModel.ObservableCollection<string>(UUTModelListCache);
                            station.UUTManufacturerNameList =
                                new System.Collections.ObjectModel.ObservableCollection<string>(
                                    UUTManufacturerNameListCache);
                            station.UUTInstallLocationList =
                                new System.Collections.ObjectModel.ObservableCollection<string>(
                                    UUTInstallLocationListCache);
                            station.UUTInstallModeList =
                                new System.Collections.ObjectModel.ObservableCollection<string>(UUTInstallModeListCache);
                            station.UUTConnectionTypeList =
                                new System.Collections.ObjectModel.ObservableCollection<string>(
                                    UUTConnectionTypeListCache);
                            station.UUTOtherInformationList =
                                new System.Collections.ObjectModel.ObservableCollection<string>(
                                    UUTOtherInformationListCache);
                            // The gauge archive is pushed to an auto reader only when
                            // synchronization is on and the flag shows the caches changed; the
                            // flag is cleared after the loop, so all enabled readers get the push
                            // in the same pass.
                            if (GlobalParam.Instance.AutomaticSynchronizationEnabled && station.IsAutoReader &&
                                _IsStationListCacheChanged)
                            {
                                station.AutoReader.SetGageArchive(UUTManufacturerNameListCache, UUTNameListCache);
                            }
                        }
                    }
                    _IsStationListCacheChanged = false;
                }

                #endregion

                foreach (UUTTestPanelViewModelBase panel in uutTestPanels)
                {
                    // Every passed panel is marked for saving, so the skip at the build loop only
                    // applies if ImportOtherItemTestData or the BeforeSaveCalibrationData hook
                    // clears the flag.
                    panel.IsCheckedSave = true;
                    panel.ImportOtherItemTestData();

                    if (panel.UUTTestData != null)
                    {
                        // Valid data is recalculated now so results are current when the record is
                        // built; invalid data is not calculated and is marked as still in
                        // calibration.
                        if (panel.UUTTestData.IsValidData())
                        {
                            panel.UUTTestData.Calculate();
                        }
                        else
                        {
                            panel.UUTTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                        }
                    }
                }

                BeforeSaveCalibrationData();

                // Reassigned for each built panel, so the system log uses the message of the last
                // panel processed.
                string SaveOptionMessage = "";
                Cal2.UserPlugin.RecordNoResponseMsg response = null;
                int recordsCount = 0;

                // One timestamp down to the second is taken before the loop, so every record saved
                // in this call shares the same batch number.
                string batchID = DateTime.Now.ToString("yyyyMMddHHmmss");
                ObservableCollection<CalibrationRecord> CalibrationRecords = new ObservableCollection<CalibrationRecord>();
                foreach (UUTTestPanelViewModelBase CalibrationPanel in uutTestPanels)
                {
                    if (!CalibrationPanel.IsCheckedSave)
                    {
                        continue;
                    }

                    TestDataType saveOption = TestDataType.AsFound;
                    // Outside calibration mode the save option stays as-found. In calibration
                    // mode, a panel with neither flag set also stays as-found.
                    if (IsCalibrationMode)
                    {
                        if (CalibrationPanel.IsAsFoundSaveOption && !CalibrationPanel.IsAsLeftSaveOption)
                        {
                            saveOption = TestDataType.AsFound;
                        }
                        else if (!CalibrationPanel.IsAsFoundSaveOption && CalibrationPanel.IsAsLeftSaveOption)
                        {
                            saveOption = TestDataType.AsLeft;
                        }
                        else if (CalibrationPanel.IsAsFoundSaveOption && CalibrationPanel.IsAsLeftSaveOption)
                        {
                            saveOption = TestDataType.AsFoundAndAsLeft;
                        }
                    }
                    // The log message is picked by the option's ID; an ID outside these three
                    // cases keeps the message from the previous panel.
                    switch (saveOption.ID)
                    {
                        case 10:
                            SaveOptionMessage = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_ASFOUNDCALIBRATION");
                            break;
                        case 20:
                            SaveOptionMessage = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_ASLEFTCALIBRATION");
                            break;
                        case 30:
                            SaveOptionMessage = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_ASFOUNDASLEFTCALIBRATION");
                            break;
                    }

                    // A panel whose record fails to build is left out of the save and of the
                    // record count, without any message.
                    if (CalibrationPanel.BuildCalibrationRecord(saveOption))
                    {
                        // The audit status is cleared unless the auditor can be set and is shown
                        // and an auditor name was entered.
                        if (!(CanSetVerifierAndAuditor && IsShowAuditor) ||
                            string.IsNullOrEmpty(CalibrationPanel.CalRecord.CalibrationInfo.Auditor))
                        {
                            CalibrationPanel.CalRecord.CalibrationInfo.AuditStatus = null;
                        }
                        CalibrationPanel.CalRecord.TestBatchNo = batchID;
                        CalibrationPanel.CalRecord.CalibrationInfo.Remark = CalibrationPanel.CalRemark;
                        // The record's business type is copied into its test data, which may be
                        // absent.
                        if (CalibrationPanel.CalRecord.TestData != null)
                        {
                            CalibrationPanel.CalRecord.TestData.BusinessType = CalibrationPanel.CalRecord.CalibrationInfo.BusinessType;
                        }
                        CalibrationRecords.Add(CalibrationPanel.CalRecord);
                        // Counts only built records, so the plugin is asked for exactly as many
                        // record numbers as there are records.
                        recordsCount++;
                        if (CalibrationPanel.UUTTestData != null && CalibrationPanel.UUTTestData.IsValidData())
                        {
                            // Recalculated again after the build, so the panel's display matches
                            // the saved data.
                            CalibrationPanel.UUTTestData.Calculate();
                        }
                    }
                }

                // Uncertainty is computed for all built records together before the empty check,
                // so it also runs on an empty collection.
                if (!GlobalParam.Instance.IsEnableNewUncertaintySystem)
                    TemperatureMeasuringUncertaintyBAO.CalculateTestDataUncertainty(CalibrationRecords);
                else
                    TemperatureMeasuringUncertaintyBAO.AutoCalculateTestDataUncertainty(CalibrationRecords);

                // Returns false before any plugin call, save or UI when no panel produced a
                // record; the finally block still refreshes commands.
                if (CalibrationRecords.Count <= 0) return false;

                if (UserPluginProfile.EnabledGetRecordNo)
                {
                    // Asks the user plugin for record numbers in one call for all built records.
                    response = UserPluginHelper.GetRecordNo(TestConfiguration.UUTType, recordsCount);

                    if (response != null && response.IsSuccess)
                    {
                        int index = 0;
                        foreach (UUTTestPanelViewModelBase CalibrationPanel in uutTestPanels)
                        {
                            // Walks the panels in order and skips those whose record was not
                            // built, so numbers map to records in panel order.
                            if (!CalibrationPanel.IsCheckedSave || !CalibrationRecords.Contains(CalibrationPanel.CalRecord))
                            {
                                continue;
                            }

                            // Existing record numbers are kept. The index moves on only when a
                            // number is used. For example, with three records where the second
                            // already has a number and three numbers are returned, the first
                            // record gets number 0, the third gets number 1, and number 2 is not
                            // used.
                            if (string.IsNullOrEmpty(CalibrationPanel.CalRecord.CalibrationInfo.RecordNo))
                            {
                                // When the plugin returns fewer numbers than needed, the remaining
                                // records keep an empty record number.
                                if (index < response.RecordNoList.Count)
                                    CalibrationPanel.CalRecord.CalibrationInfo.RecordNo = response.RecordNoList[index++];
                            }
                        }
                    }
                }

                // Success is set before saving, so an only-build call returns true here with
                // records built but nothing stored.
                ret = true;

                if (!isOnlyBuild)
                {
                    // Every step below (log, upload, notification, hook, options view) runs only
                    // when the database save succeeds.
                    if (CalibrationDataBAO.Save(CalibrationRecords))
                    {
                        // The save panel is closed once the data is stored.
                        IsOpenSavePanel = false;

                        #region Save SystemLog

                        if (GlobalParam.Instance.IsRecordSystemLog)
                        {
                            var log = new SystemLog();
                            string moduleName = LanguageHelper.Instance.GetString("Module_Class_TestCenter");
                            // The task name comes from the first record's UUT type, which assumes
                            // all records in the batch share it.
                            string taskName = UUTTypeHelper.GetUUTType(CalibrationRecords[0].UUTConfiguration.UUTTypeID).Name;
                            var RecordsNoList = new System.Collections.Generic.List<string>();
                            var RecordsId = new System.Collections.Generic.List<string>();
                            foreach (CalibrationRecord CalibrationRecord in CalibrationRecords)
                            {
                                // Record numbers and IDs are collected in the same order, so
                                // entries in the two lists match by position.
                                RecordsNoList.Add(CalibrationRecord.CalibrationInfo.RecordNo);
                                RecordsId.Add(CalibrationRecord.RecordID);
                            }

                            log = SystemLog.CreateLog(
                                moduleName,
                                taskName,
                                SaveOptionMessage,
                                RecordsNoList,
                                new System.Collections.Generic.List<string>(),
                                RecordsId);

                            var logDAO = new SystemLogDAO();
                            logDAO.AddLog(log);
                        }

                        #endregion

                        // Upload needs a normal finish, plus either the global auto-upload setting
                        // or the full plugin and station auto-upload settings.
                        if ((GlobalParam.Instance.IsAutoUploadRecordAfterCalibration ||
                            (UserPluginProfile.Enabled && UserPluginProfile.EnabledUploadRecord &&
                            !TestConfiguration.UsingTraditionalModel && IsSupportStation && GlobalParam.Instance.AutoUploadCalData))
                            && isNormalFinish)
                        {
                            ObservableCollection<UUTTestPanelViewModelBase> UploadPanels = new ObservableCollection<UUTTestPanelViewModelBase>();
                            if (!TestConfiguration.UsingTraditionalModel && IsSupportStation &&
                                GlobalParam.Instance.AutoUploadCalData)
                            {
                                // With pass-only upload, the as-left result is used when as-left
                                // data exists and the as-found result only as a fallback. So a
                                // panel whose as-left failed is skipped even if its as-found
                                // passed.
                                if (GlobalParam.Instance.OnlyAutoUploadCalPassData)
                                {
                                    foreach (UUTTestPanelViewModelBase panel in uutTestPanels)
                                    {
                                        if (panel.CalRecord?.AsLeftData != null)
                                        {
                                            if (panel.CalRecord.AsLeftData.TestResult == CalibrationRecordTestItemStatus.Pass)
                                            {
                                                UploadPanels.Add(panel);
                                            }
                                        }
                                        else if (panel.CalRecord?.AsFoundData != null)
                                        {
                                            if (panel.CalRecord.AsFoundData.TestResult == CalibrationRecordTestItemStatus.Pass)
                                            {
                                                UploadPanels.Add(panel);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Without the pass-only filter, or when only the global
                                    // auto-upload setting applies, all passed panels are uploaded,
                                    // including ones whose record was not built.
                                    UploadPanels = uutTestPanels;
                                }
                            }
                            else
                            {
                                UploadPanels = uutTestPanels;
                            }

                            if (UploadPanels.Count > 0)
                            {
                                OperationOptionsOnFinishingTestViewModel UploadRecordViewModel =
                                    new OperationOptionsOnFinishingTestViewModel(this, UploadPanels);
                                // The upload runs at once through the options view model's
                                // command, without showing that view.
                                UploadRecordViewModel.UploadRecordCommand.Execute(null);
                            }
                        }

                        // Tells listeners the test has finished; the null-conditional call means
                        // nothing happens when no handler is attached.
                        NotifyAIRTestStatusChanged?.Invoke(null, new Device.Base.InstrumentRecognizer.AIRTaskEventArgs(Device.Base.InstrumentRecognizer.AIRTestStatus.FinishTest));

                        AfterSaveCalibrationData(isNormalFinish);

                        // Only traditional mode opens the finish-options view after saving. The
                        // opening flag is held true while ShowView runs and is reset in both catch
                        // blocks if it throws.
                        if (TestConfiguration.UsingTraditionalModel || !IsSupportStation)
                        {
                            IsSavePanelOpening = true;
                            OperationOptionsOnFinishingTestViewModel ovm = new OperationOptionsOnFinishingTestViewModel(this, uutTestPanels);
                            ModuleManager.Instance.ShowView(_uiVisualizer, "OperationOptionsOnFinishingTestView", ovm, this.View, this.MyWindow);
                            IsSavePanelOpening = false;
                        }
                    }
                    else
                    {
                        ret = false;
                    }
                    // Playback stops after every save attempt, whether it succeeded or failed, but
                    // not for only-build calls.
                    AudioHelper.PlayerStop();
                }
            }
            catch (DbEntityValidationException ex)
            {
                // Entity validation failures are shown as one line per failing property, in the
                // form property:message; if no property messages are gathered, nothing is shown.
                if (ex.EntityValidationErrors != null && ex.EntityValidationErrors.Count() > 0)
                {
                    StringBuilder errors = new StringBuilder();
                    foreach (var errorResult in ex.EntityValidationErrors)
                    {
                        if (errorResult.ValidationErrors?.Count() > 0)
                        {
                            foreach (var validationError in errorResult.ValidationErrors)
                            {
                                errors.AppendLine(validationError.PropertyName + ":" + validationError.ErrorMessage);
                            }
                        }
                    }

                    string errorstr = errors.ToString();
                    if (!string.IsNullOrEmpty(errorstr))
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_DATABASEERROR"), errorstr);
                    }
                }

                // Both exception paths reset the save-panel flag and return false, so a throw
                // inside the finish UI also counts as a failed save.
                IsSavePanelOpening = false;
                ret = false;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                IsSavePanelOpening = false;
                ret = false;
            }
            finally
            {
                // Command availability is re-checked on the UI thread after every outcome, since
                // saving changes state that command CanExecute checks depend on.
                DispatcherInvoke(() => {
                    CommandManager.InvalidateRequerySuggested();
                });
            }
            return ret;
        }

        /// <summary>
        /// Hook that gets the station UUTs just before they are stored; a throw here is swallowed
        /// and the UUTs are then not stored.
        /// </summary>
        public virtual void DataProcessBeforeSave(System.Collections.Generic.List<UUT> uuts)
        {
        }

        /// <summary>
        /// Stores the current data of every panel, checked or not, using the page-level save flags;
        /// unlike the full save it does no calculation, logging or UI.
        /// </summary>
        protected virtual void SaveCurrentTestDataStatus()
        {
            TestDataType saveOption = TestDataType.AsFound;
            if (IsCalibrationMode)
            {
                // The page flags are checked in a fixed order: as-found first, then as-left, then
                // both. The first one set wins, and as-found is the default.
                if (IsAsFoundSaveOption) saveOption = TestDataType.AsFound;
                else if (IsAsLeftSaveOption) saveOption = TestDataType.AsLeft;
                else if (IsAsFoundAsLeftSaveOption) saveOption = TestDataType.AsFoundAndAsLeft;
            }

            ObservableCollection<CalibrationRecord> CalibrationRecords = new ObservableCollection<CalibrationRecord>();
            foreach (UUTTestPanelViewModelBase CalibrationPanel in UUTTestPanels)
            {
                // A panel with no record yet gets one built; an existing record only has its data
                // refreshed for the chosen option.
                if (CalibrationPanel.CalRecord == null) CalibrationPanel.BuildCalibrationRecord(saveOption);
                else CalibrationPanel.SetCalRecordData(saveOption);

                // Added even when building failed, so the collection can hold a null record.
                CalibrationRecords.Add(CalibrationPanel.CalRecord);
            }

            // The save result is ignored; nothing in this method reports success or failure.
            CalibrationDataBAO.Save(CalibrationRecords);
        }

        /// <summary>
        /// Copies the as-found results into the as-left data of each checked panel and saves those
        /// records.
        /// </summary>
        public void LoadAsFoundToAsLeft()
        {
            ObservableCollection<CalibrationRecord> CalibrationRecords = new ObservableCollection<CalibrationRecord>();
            foreach (UUTTestPanelViewModelBase CalibrationPanel in UUTTestPanels)
            {
                // Only checked panels that already have a record with as-found data take part;
                // others are left unchanged.
                if (CalibrationPanel.IsCheckedSave && CalibrationPanel.CalRecord != null && CalibrationPanel.CalRecord.AsFoundData != null)
                {
                    // The as-found data is turned into bytes and loaded back, so AsLeftData is
                    // built from those bytes instead of being assigned the as-found object.
                    byte[] byteDate = CalibrationPanel.CalRecord.AsFoundData.BuildData();
                    CalibrationPanel.CalRecord.AsLeftData = TestDataBase.LoadData(byteDate);
                    // Mapping runs only when the bytes loaded into data; a record with a null
                    // AsLeftData is still added and saved.
                    if (CalibrationPanel.CalRecord.AsLeftData != null) CalibrationPanel.CalRecord.AsLeftData.DataMapping();
                    CalibrationRecords.Add(CalibrationPanel.CalRecord);
                }
            }

            if (CalibrationRecords.Count > 0)
            {
                if (CalibrationDataBAO.Save(CalibrationRecords))
                {
                    #region Save SystemLog

                    // Logged with the as-left message, because the saved records now carry as-left
                    // data.
                    if (GlobalParam.Instance.IsRecordSystemLog)
                    {
                        var log = new SystemLog();
                        string moduleName = LanguageHelper.Instance.GetString("Module_Class_TestCenter");
                        string taskName = UUTTypeHelper.GetUUTType(CalibrationRecords[0].UUTConfiguration.UUTTypeID).Name;
                        var RecordsNoList = new System.Collections.Generic.List<string>();
                        var RecordsId = new System.Collections.Generic.List<string>();
                        foreach (CalibrationRecord CalibrationRecord in CalibrationRecords)
                        {
                            RecordsNoList.Add(CalibrationRecord.CalibrationInfo.RecordNo);
                            RecordsId.Add(CalibrationRecord.RecordID);
                        }

                        log = SystemLog.CreateLog(
                            moduleName,
                            taskName,
                            LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_ASLEFTCALIBRATION"),
                            RecordsNoList,
                            new System.Collections.Generic.List<string>(),
                            RecordsId);

                        var logDAO = new SystemLogDAO();
                        logDAO.AddLog(log);
                    }

                    #endregion
                }
            }
            else
            {
                // Shown when no panel qualified; when the save itself fails, no message appears.
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_PLEASESELECTUUT");
            }
        }

        #endregion

        #region OpenDataInputPanelCommand

        /// <summary>
        /// 打开数据输入面板
        /// </summary>
        protected virtual void OpenDataInputPanel()
        {
            // Acts only when switching into data collection; calling it while already collecting
            // does nothing.
            if (ProgramStatus != TestProgramStatus.CollectingData)
            {
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    // Clears each panel's confirmed flag so values must be confirmed again in the
                    // new collection phase.
                    UUTTestPanels[i].IsConfirmUUTValue = false;
                }
                ProgramStatus = TestProgramStatus.CollectingData;
            }
        }

        #endregion

        #region OpenSavePanelCommand

        public virtual void OpenSavePanel()
        {
            // All panels are marked for saving and their valid data recalculated before the panel
            // opens or the save starts.
            foreach (UUTTestPanelViewModelBase panel in UUTTestPanels)
            {
                panel.IsCheckedSave = true;
                if (panel.UUTTestData != null && panel.UUTTestData.IsValidData()) panel.UUTTestData.Calculate();
            }
            // Without profile-driven calibration mode, the command only toggles the save panel;
            // with it, the data is saved at once.
            if (!GlobalParam.Instance.SetCalibrationModeInProfile)
            {
                IsOpenSavePanel = !IsOpenSavePanel;
            }
            else
            {
                SaveCalibrationData();
            }
        }

        #endregion

        #region ExitCommand

        protected virtual void Exit()
        {
            RaiseCloseRequest(true);
        }

        #endregion

        #region CalNextPointCommand

        /// <summary>
        /// Moves the test on to the next point by setting the status that the running calibration
        /// loop responds to.
        /// </summary>
        private void CalNextPoint()
        {
            // The input focus is cleared before the status changes, but only if the input panel is
            // open during collection.
            if (ProgramStatus == TestProgramStatus.CollectingData &&
                IsOpenDataInputPanel)
            {
                var msg = new ClearDataInputFocusMessage();
                SendMessage(msg.Key, msg);
            }
            ProgramStatus = TestProgramStatus.CalNextPoint;

            // The input panel is closed only when the working controller has a non-virtual
            // communication link; with no controller or a virtual one it stays open.
            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
            {
                IsOpenDataInputPanel = false;
            }
        }

        #endregion

        #region CalPreviousPointCommand

        /// <summary>
        /// Same sequence as moving to the next point, but sets the status for going back one point.
        /// </summary>
        private void CalPreviousPoint()
        {
            if (ProgramStatus == TestProgramStatus.CollectingData &&
                IsOpenDataInputPanel)
            {
                var msg = new ClearDataInputFocusMessage();
                SendMessage(msg.Key, msg);
            }
            ProgramStatus = TestProgramStatus.CalPreviousPoint;

            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
            {
                IsOpenDataInputPanel = false;
            }
        }

        #endregion

        #region EndAutoCalibrationCommand

        /// <summary>
        /// Hook for ending automatic calibration; the base page does nothing.
        /// </summary>
        public virtual void EndAsc()
        {
        }

        #endregion

        #region Bool OtherUUTDataValid()

        /// <summary>
        /// Checks station UUT data before the test: true only when at least one station is enabled
        /// and every enabled station has a UUT with a UUT type, a tolerance level that is not NaN,
        /// and valid range and accuracy.
        /// </summary>
        public virtual bool OtherUUTDataValid()
        {
            // Disabled stations pass the All check automatically. For example, two valid enabled
            // stations and one disabled station with no UUT gives true, while all stations
            // disabled gives false through Any.
            bool ret =
                TestProgramStations.Any(t => t.Enabled) &&
                TestProgramStations.All(
                    t => t.Enabled
                             ? (t.UUT != null &&
                                t.UUT.CurrentUUTType != null &&
                                !Double.IsNaN(t.UUT.ToleranceLevelSelectedItem) &&
                                t.UUT.IsValialRange() &&
                                t.UUT.IsValialAccuracy())
                             : true);

            return ret;
        }
        #endregion

        #region RedoCalCurrentPointCommand

        /// <summary>
        /// Same sequence as the other point commands, but sets the status that repeats the current
        /// point.
        /// </summary>
        private void RedoCurrentPoint()
        {
            if (ProgramStatus == TestProgramStatus.CollectingData &&
                IsOpenDataInputPanel)
            {
                var msg = new ClearDataInputFocusMessage();
                SendMessage(msg.Key, msg);
            }
            ProgramStatus = TestProgramStatus.RedoCalCurrentPoint;

            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
            {
                IsOpenDataInputPanel = false;
            }

        }

        #endregion

        #region ConfirmDataInputCommand

        /// <summary>
        /// Reverse calibration profiles go to the ReverseCalDataInput hook; otherwise values are
        /// confirmed with the focus-clearing message.
        /// </summary>
        public void ConfirmDataInput()
        {
            // Reads CalibrationProfile directly, so it must be set before this command runs.
            if (!CalibrationProfile.IsConverselyCalibration)
            {
                ConfirmDataInput(true);
            }
            else
            {
                ReverseCalDataInput();
            }
        }

        /// <summary>
        /// With sendMsg false, focus is left alone and only the panel flags are set.
        /// </summary>
        public void ConfirmDataInput(bool sendMsg)
        {
            if (sendMsg)
            {
                if (ProgramStatus == TestProgramStatus.CollectingData &&
                    IsOpenDataInputPanel)
                {
                    var msg = new ClearDataInputFocusMessage();
                    SendMessage(msg.Key, msg);
                }
            }
            // Every panel is marked as confirmed, whether or not it has a value.
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                UUTTestPanels[i].IsConfirmUUTValue = true;
            }
        }

        /// <summary>
        /// Hook for confirming input in reverse calibration; the base page does nothing.
        /// </summary>
        public virtual void ReverseCalDataInput()
        {

        }

        #endregion

        #region Method - PauseCalibration

        /// <summary>
        /// 暂停校准
        /// </summary>
        protected void PauseCalibration()
        {
            // Pausing is only a status change; the calibration loop has to notice it and stop.
            ProgramStatus = TestProgramStatus.Pausing;
        }

        #endregion
    }
}
