/*
 * Holds one part of a WPF view model for process calibration programs: the bindable flags that
 * drive the screen, the guards on closing and exiting, the profile dialog, and the building and
 * saving of calibration records. OpenCalibrationProfile loads or edits a profile through a dialog.
 * On acceptance it serializes the profile into each stored UUT and reinitializes every panel's
 * test data. BuildAndSaveCalibrationRecord recalculates each panel's data and builds one record
 * per panel under a shared batch number. It can fill record numbers from a user plugin, then saves
 * the records, logs them and opens a follow-up dialog. Pausing and resuming work only through
 * ProgramStatus: SetPauseStatus blocks its thread until another caller, such as
 * ContinueCalibration, moves the status off Paused.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.UserPlugin;
using UserPluginHelper = Cal2.Wpf.Business.Base.UserPlugin.UserPluginHelper;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    public abstract partial class ProcessTestProgramBaseViewModel : TestProgramViewModelBase
    {
        /// <summary>
        /// Read by BuildAndSaveCalibrationRecord to choose the record data type from each panel's
        /// save options, and copied into the profile dialog's data by OpenCalibrationProfile; while
        /// false, records are built as as-found.
        /// </summary>
        public bool IsCalibrationMode
        {
            get => _IsCalibrationMode;
            set => SetPropertyValue(ref _IsCalibrationMode, value, () => IsCalibrationMode);
        }

        /// <summary>
        /// 业务类型
        /// </summary>
        public BusinessType BusinessType
        {
            get => _BusinessType;
            // Overwritten with the business type chosen in the profile dialog each time
            // OpenCalibrationProfile is accepted.
            set => SetPropertyValue(ref _BusinessType, value, () => BusinessType);
        }

        /// <summary>
        /// 业务类型-校验
        /// </summary>
        public bool IsVerificationBizType
        {
            get => _IsVerificationBizType;
            set => SetPropertyValue(ref _IsVerificationBizType, value, () => IsVerificationBizType);
        }

        /// <summary>
        /// 业务类型-检定,性能测试,校准
        /// </summary>
        public bool IsCalibrationBizType
        {
            get => _IsCalibrationBizType;
            set => SetPropertyValue(ref _IsCalibrationBizType, value, () => IsCalibrationBizType);
        }

        /// <summary>
        /// 业务类型-测试
        /// </summary>
        public bool IsTestBizType
        {
            get => _IsTestBizType;
            set => SetPropertyValue(ref _IsTestBizType, value, () => IsTestBizType);
        }

        /// <summary>
        /// 窗体大小改变命令
        /// </summary>
        public IDelegateCommand OnWindowSizeChangedCommand { get; private set; }

        public int WindowWidth
        {
            get => _WindowWidth;
            set
            {
                // The panel width is recomputed only when SetPropertyValue reports a change, and
                // the work is queued on the dispatcher rather than run inside the setter.
                if (SetPropertyValue(ref _WindowWidth, value))
                {
                    DispatcherBeginInvoke(() =>
                    {
                        SetUUTPanelWidth();
                    });
                }
            }
        }

        /// <summary>
        /// 偏差值
        /// </summary>
        public double DeviationValue
        {
            get => _DeviationValue;
            set => SetPropertyValue(ref _DeviationValue, value, () => DeviationValue);
        }

        /// <summary>
        /// 显示偏差值
        /// </summary>
        public bool IsShowDeviationValue
        {
            get => _IsShowDeviationValue;
            set => SetPropertyValue(ref _IsShowDeviationValue, value, () => IsShowDeviationValue);
        }

        /// <summary>
        /// 显示添加队列按钮
        /// </summary>
        public bool IsShowAddUUTTestQueue
        {
            get => _IsShowAddUUTTestQueue;
            set => SetPropertyValue(ref _IsShowAddUUTTestQueue, value, () => IsShowAddUUTTestQueue);
        }

        /// <summary>
        /// 显示生成证书
        /// </summary>
        public bool IsShowBuildCertificate
        {
            get => _IsShowBuildCertificate;
            set => SetPropertyValue(ref _IsShowBuildCertificate, value, () => IsShowBuildCertificate);
        }

        /// <summary>
        /// 显示生成记录
        /// </summary>
        public bool IsShowBuildRecord
        {
            get => _IsShowBuildRecord;
            set => SetPropertyValue(ref _IsShowBuildRecord, value, () => IsShowBuildRecord);
        }

        /// <summary>
        /// 显示上传记录
        /// </summary>
        public bool IsShowUploadRecord
        {
            get => _IsShowUploadRecord;
            set => SetPropertyValue(ref _IsShowUploadRecord, value, () => IsShowUploadRecord);
        }

        /// <summary>
        /// 检定规程
        /// </summary>
        public bool IsJJGStandardType
        {
            get => _IsJJGStandardType;
            set => SetPropertyValue(ref _IsJJGStandardType, value, () => IsJJGStandardType);
        }

        /// <summary>
        /// 显示检定流程
        /// </summary>
        public bool IsShowTestFlow
        {
            get => _IsShowTestFlow;
            set => SetPropertyValue(ref _IsShowTestFlow, value, () => IsShowTestFlow);
        }

        /// <summary>
        /// 显示检定提示
        /// </summary>
        public bool IsShowCalibrationTips
        {
            get => _IsShowCalibrationTips;
            set => SetPropertyValue(ref _IsShowCalibrationTips, value, () => IsShowCalibrationTips);
        }

        /// <summary>
        /// 仅显示开关(检定)
        /// </summary>
        public bool IsSwitchCalibration
        {
            get => _IsSwitchCalibration;
            set => SetPropertyValue(ref _IsSwitchCalibration, value, () => IsSwitchCalibration);
        }

        /// <summary>
        /// 开启开关
        /// </summary>
        public bool IsSwitchOn
        {
            get => _IsSwitchOn;
            set => SetPropertyValue(ref _IsSwitchOn, value, () => IsSwitchOn);
        }

        /// <summary>
        /// 提示未加载标准设备
        /// </summary>
        public bool IsPromptAddReference { get { return this.UsingReferences == null || this.UsingReferences.Count == 0; } }

        /// <summary>
        /// 提示未添加受检件
        /// </summary>
        public bool IsPromptAddUUT { get { return !this.IsPromptAddReference && (this.UUTTestPanels == null || this.UUTTestPanels.Count == 0); } }

        /// <summary>
        /// 提示检定可启动
        /// </summary>
        public bool IsPromptStartCalibration { get { return !this.IsPromptAddReference && !this.IsPromptAddUUT && this.ProgramStatus == TestProgramStatus.NoStartup; } }

        /// <summary>
        /// 显示获取客户录入信息  
        /// </summary>
        public bool IsShowSearchUserUUT
        {
            get => _IsShowSearchUserUUT;
            set => SetPropertyValue(ref _IsShowSearchUserUUT, value, () => IsShowSearchUserUUT);
        }

        /// <summary>
        /// 是否显示浏览进入按钮
        /// </summary>
        public bool IsShowBrowserEntry
        {
            get => _IsShowBrowserEntry;
            set => SetPropertyValue(ref _IsShowBrowserEntry, value, () => IsShowBrowserEntry);
        }

        /// <summary>
        ///是否添加该标签
        /// </summary>
        public bool IsSwitch
        {
            get => _IsSwitch;
            set => SetPropertyValue(ref _IsSwitch, value, () => IsSwitch);
        }

        /// <summary>
        /// 检定提示
        /// </summary>
        public virtual string CalibrationTips
        {
            get
            {
                // Two localized lines joined with CRLF; virtual so a derived program can supply
                // its own tips.
                string calibrationTips = $"{LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CALIBRATIONTIPS1")}\r\n{LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CALIBRATIONTIPS2")}";
                return calibrationTips;
            }
        }

        /// <summary>
        /// 是否可以控制输出源(权限控制)
        /// </summary>
        public bool CanAutoOutputSource
        {
            get
            {
                // True only when the license check for the automatic output-source module, run
                // against the current software version, returns false.
                return !ACalProductInfo.SoftLicense.CheckSubSystemVersion(ACalProductInfo.SoftwareVersion, Dongles.Client.Interfaces.LicenseModuleType.ACALAutoOutputSourceControl, Dongles.Client.Interfaces.WelteNixwareVersion.ACal3);
            }
        }

        /// <summary>
        /// 是温度过程参数配置类型
        /// </summary>
        public bool IsTemperatureProcessType
        {
            get => _IsTemperatureProcessType;
            set => SetPropertyValue(ref _IsTemperatureProcessType, value, () => IsTemperatureProcessType);
        }

        /// <summary>
        /// 激活时加载
        /// </summary>
        protected virtual void ActiveLoaded()
        {
        }

        /// <summary>
        /// 窗体关闭
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnClosingWindow(CancelEventArgs e)
        {
            // In station mode, closing is refused while any station's panel is still calibrating;
            // every station panel is cast to ProcessUUTTestPanelViewModelBase for this test.
            if (IsSupportStation && TestProgramStations != null && TestProgramStations.Any(t => t.UUTPanel != null && (t.UUTPanel as ProcessUUTTestPanelViewModelBase).IsCalibrating))
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CALIBRATIONCONNOTEXIT"));
                e.Cancel = true;
            }
            else if (StartButtonVisibility != Visibility.Visible || ProcessControllerRunState == true)
            {
                // Closing is also refused while the start button is hidden or the process
                // controller reports that it is running; setting e.Cancel keeps the window open.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CALIBRATIONCONNOTEXIT"));
                e.Cancel = true;
            }
            else
            {
                // Calibration is stopped and audio closed before the station cache and instrument
                // reader are released and the base view model is disposed.
                OnStoppingCalibration();
                AudioHelper.PlayerClose();
                if (IsSupportStation)
                {
                    UnRegisterDictionaryCache();
                    CloseInstrumentReader();
                }
                base.Dispose();
                e.Cancel = false;
            }
        }

        /// <summary>
        /// 设置检定的配置文件
        /// </summary>
        protected virtual void SetCalibrationProfile()
        {
            OpenCalibrationProfile();
        }

        /// <summary>
        /// 设置检定的配置文件
        /// </summary>
        public virtual bool OpenCalibrationProfile()
        {
            // Returns false with the current profile untouched when the UUT information fails
            // validation.
            if (!ValidUUTInfo()) return false;

            // Clones the current profile so the exact prior state can be restored if the dialog is
            // cancelled; this stays null when no profile was set.
            TestConfiguration.Profile = CalibrationProfile;
            ProcessCalibrationProfile oldProfile = null;
            if (CalibrationProfile != null)
            {
                oldProfile = CalibrationProfile.Clone() as ProcessCalibrationProfile;
            }

            // The configuration's UUT list is rebuilt from the panels in panel order, so it
            // matches what is currently on screen.
            TestConfiguration.UUTObjects.Clear();
            foreach (var uutPanel in UUTTestPanels)
            {
                TestConfiguration.UUTObjects.Add(uutPanel.UUTInfo);
            }

            //这里如果是集控台传过来的主体受检件
            if ((UUTTestPanels.FirstOrDefault()?.UUTInfo?.UUT?.CalProfileData) != null)
            {
                // A profile stored on the first panel's UUT is deserialized and takes the place of
                // the current one. It receives the test configuration when it carries none.
                var profile = CalibrationProfileBase.GetUUTCalibrationProfile((UUTTestPanels.FirstOrDefault()?.UUTInfo?.UUT?.CalProfileData));
                if (profile.UUTConfiguration == null) profile.UUTConfiguration = TestConfiguration.Configuration;

                // Only a derived profile type is prepared and used here; a plain
                // CalibrationProfileBase result is ignored and the earlier profile stays in place.
                if (profile.GetType() != typeof(CalibrationProfileBase))
                {

                    #region 获取默认检测环境（参考数据）

                    // The profile is stamped with the default environment data, the current time
                    // and the logged-in user's full name as verifier.
                    GlobalDAO.GetEnvironmentInfo(profile);
                    profile.CalibrationDate = DateTime.Now;
                    profile.Verifier = GlobalParam.Instance.LoginUser.FullName;

                    // Under any standard other than JJG, saving as-found data is switched on by
                    // default.
                    if (profile.UUTConfiguration.StandardType != IndustryStandardType.JJG)
                        profile.IsAsFoundSaveOption = true;
                    #endregion

                    TestConfiguration.Profile = profile;
                }
            }

            // The dialog view model is built from TestConfiguration, so it sees whichever profile
            // the steps above selected.
            var profileDataViewModel = new ProcessProfileWindowViewModel(TestConfiguration);
            if (profileDataViewModel.ProfileData != null)
            {
                // The dialog's profile is rebound to the live configuration, and the non-JJG
                // as-found default is applied again, before it becomes TestConfiguration.Profile.
                profileDataViewModel.ProfileData.IsCalibrationMode = IsCalibrationMode;

                if (profileDataViewModel.ProfileData.Profile != null)
                {
                    if (TestConfiguration.Configuration != null)
                    {
                        profileDataViewModel.ProfileData.Profile.UUTConfiguration = TestConfiguration.Configuration;

                        if (TestConfiguration.Configuration.StandardType != IndustryStandardType.JJG)
                            profileDataViewModel.ProfileData.Profile.IsAsFoundSaveOption = true;
                    }
                    TestConfiguration.Profile = profileDataViewModel.ProfileData.Profile;
                }
            }
            //进入配置界面
            var dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UIProcessProfileView", profileDataViewModel, this.View, MyWindow);
            // A null or false dialog result falls through to the restore at the end of the method.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                #region UUT绑定配置文件
                foreach (var item in UUTTestPanels)
                {
                    // Each panel is handled in its own try block, so a conversion or save failure
                    // on one UUT is reported and the other panels are still processed.
                    try
                    {
                        var uut = item.UUTInfo.ConvertToUUT();
                        if (uut != null && !string.IsNullOrEmpty(uut.UUTID))
                        {
                            UUT nuut = UUTDAO.GetDataByUUTID(uut.UUTID);
                            if (nuut != null)
                            {
                                // The profile is binary-serialized onto the UUT only when a UUT
                                // with that ID already exists in storage; UUTs with no ID, or with
                                // no stored row, are skipped.
                                uut.CalProfileData = SerializerFactory.BinarySerialize(profileDataViewModel.ProfileData.Profile).GetBuffer();
                                uut.UpdateDate = DateTime.Now;
                                var iseservce = UUTDAO.Save(uut);
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        ExceptionHelper.HandleException(ex);
                    }
                }

                // Panels re-create their test data and graphs only after CalibrationProfile is
                // updated, so they are rebuilt against the accepted profile.
                CalibrationProfile = TestConfiguration.Profile;
                foreach (var uutPanel in UUTTestPanels)
                {
                    uutPanel.InitializeTestData();
                    uutPanel.InitialGraph();
                }
                #endregion


                BusinessType = profileDataViewModel.ProfileData.BusinessType;
                return true;
            }

            // On cancel both profile references go back to the clone taken at entry, or to null if
            // there was no profile then.
            TestConfiguration.Profile = oldProfile;
            CalibrationProfile = oldProfile;
            return false;
        }

        /// <summary>
        /// 新建检定(存在之前保存打印的数据提示)
        /// </summary>
        public virtual void NewCalibration()
        {
            NewCalibration(true);
        }

        /// <summary>
        /// 新建检定
        /// </summary>
        /// <param name="prompt">是否提示</param>
        public virtual void NewCalibration(bool prompt)
        {
            if (prompt)
            {
                // Any answer other than Yes leaves the current calibration and its panels
                // unchanged.
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SURETONEWCALIBRATION")) !=
                    MessageBoxResult.Yes) return;
            }

            // Panels are cleared before InitializeNewCalibrationStatus runs, so the reset sees an
            // empty panel list.
            if (UUTTestPanels != null) UUTTestPanels.Clear();

            InitializeNewCalibrationStatus();
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        public virtual void SaveCalibrationData()
        {
            // Saves every panel, because BuildAndSaveCalibrationRecord sets IsCheckedSave to true
            // on each of them first.
            BuildAndSaveCalibrationRecord(UUTTestPanels, false);
        }

        /// <summary>
        /// 生成并保存检定记录
        /// </summary>
        /// <param name="uutTestPanels">UUT受检件</param>
        /// <param name="isOnlyBuild">只生成</param>
        /// <returns></returns>
        public virtual bool BuildAndSaveCalibrationRecord(ObservableCollection<UUTTestPanelViewModelBase> uutTestPanels, bool isOnlyBuild)
        {
            // Any exception is reported and turns into a false result, so callers only need to
            // check the returned flag.
            try
            {
                // First pass: every panel is marked for saving, and data from other items is
                // imported and then recalculated, but only when IsValidData passes.
                foreach (var panel in uutTestPanels)
                {
                    panel.IsCheckedSave = true;
                    //数据导入(混合制带功能时使用)
                    panel.ImportOtherItemTestData();
                    if (panel.UUTTestData != null)
                    {
                        panel.UUTTestData.AssignmentData();
                        if (panel.UUTTestData.IsValidData())
                        {
                            panel.UUTTestData.Calculate();
                        }
                    }
                }

                string optType = "";
                RecordNoResponseMsg recordNoResponseMsg = null;
                int planPrintedQuantity = 0;
                // A 14-digit timestamp down to the second, shared by every record built in this
                // call; two calls within the same second get the same batch number.
                string testBatchNo = DateTime.Now.ToString("yyyyMMddHHmmss");
                ObservableCollection<CalibrationRecord> calRecords = new ObservableCollection<CalibrationRecord>();

                foreach (var panel in uutTestPanels)
                {
                    if (!panel.IsCheckedSave) continue;
                    //构建器格记录
                    TestDataType testDataType = TestDataType.AsFound;
                    // Outside calibration mode, or when neither save option is set, the type stays
                    // AsFound. For example, AsLeft on and AsFound off gives AsLeft, and both on
                    // gives AsFoundAndAsLeft.
                    if (IsCalibrationMode)
                    {
                        if (panel.IsAsFoundSaveOption && !panel.IsAsLeftSaveOption)
                        {
                            testDataType = TestDataType.AsFound;
                        }
                        else if (!panel.IsAsFoundSaveOption && panel.IsAsLeftSaveOption)
                        {
                            testDataType = TestDataType.AsLeft;
                        }
                        else if (panel.IsAsFoundSaveOption && panel.IsAsLeftSaveOption)
                        {
                            testDataType = TestDataType.AsFoundAndAsLeft;
                        }
                    }

                    // optType keeps the label of the last built panel whose type ID matches a
                    // case. It names the single system-log entry written for the whole batch.
                    switch (testDataType.ID)
                    {
                        case 10:
                            optType = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_ASFOUNDCALIBRATION");
                            break;

                        case 20:
                            optType = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_ASLEFTCALIBRATION");
                            break;

                        case 30:
                            optType = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_ASFOUNDASLEFTCALIBRATION");
                            break;
                    }

                    // Only panels whose record builds successfully are counted, stamped and
                    // collected. Their audit status is cleared, and the batch number and remark
                    // are copied onto the record.
                    bool isBuilder = panel.BuildCalibrationRecord(testDataType);
                    if (isBuilder)
                    {
                        //检定记录批次号
                        panel.CalRecord.CalibrationInfo.AuditStatus = null;
                        panel.CalRecord.TestBatchNo = testBatchNo;
                        panel.CalRecord.CalibrationInfo.Remark = panel.CalRemark;
                        calRecords.Add(panel.CalRecord);
                        planPrintedQuantity++;
                        // The data is assigned and recalculated again after the record is built,
                        // when it is still valid.
                        if (panel.UUTTestData != null && panel.UUTTestData.IsValidData())
                        {
                            panel.UUTTestData.AssignmentData();
                            panel.UUTTestData.Calculate();
                        }
                    }
                }

                // When no record was built, nothing is saved or logged and the method returns
                // false.
                if (calRecords.Count <= 0)
                {
                    return false;
                }

                if (UserPluginProfile.EnabledGetRecordNo)
                {
                    // The number of records requested equals every built record, including any
                    // that already carry a record number.
                    recordNoResponseMsg = UserPluginHelper.GetRecordNo(TestConfiguration.UUTType, planPrintedQuantity);
                    if (recordNoResponseMsg != null && recordNoResponseMsg.IsSuccess)
                    {
                        int index = 0;   // 报错时从报错的后一个开始编号，防止在获取时的记录行数为0时重复编号
                        foreach (var panel in uutTestPanels)
                        {
                            // Numbers are handed out in panel order, only to built records that
                            // have no number yet; if the plugin returns fewer numbers than needed,
                            // the remaining records keep an empty number.
                            if (!panel.IsCheckedSave || !calRecords.Contains(panel.CalRecord)) continue;
                            if (string.IsNullOrEmpty(panel.CalRecord.CalibrationInfo.RecordNo))
                            {
                                // 加判断条件，防止使用联网时可能存在的返回无法连接配置文件的问题
                                if (index < recordNoResponseMsg.RecordNoList.Count)
                                    panel.CalRecord.CalibrationInfo.RecordNo = recordNoResponseMsg.RecordNoList[index++];
                            }
                        }
                    }
                }

                bool result = true;
                // With isOnlyBuild set, records stay on each panel's CalRecord unsaved and the
                // method returns true.
                if (!isOnlyBuild)
                {
                    // Records are saved as one collection; on success the save panel closes before
                    // logging and the follow-up dialog.
                    if (CalibrationDataBAO.Save(calRecords))
                    {
                        IsOpenSavePanel = false;

                        #region 保存系统日志

                        if (GlobalParam.Instance.IsRecordSystemLog)
                        {
                            SystemLog log = new SystemLog();
                            string optUUTName = LanguageHelper.Instance.GetString("Module_Class_TestCenter");
                            // The logged device name comes from the first record's UUT type only,
                            // and the single log entry lists every record's number and ID.
                            string optDevice = UUTTypeHelper.GetUUTType(calRecords[0].UUTConfiguration.UUTTypeID).Name;
                            List<string> recordNoSet = new List<string>();
                            List<string> recordIDSet = new List<string>();
                            foreach (var record in calRecords)
                            {
                                recordNoSet.Add(record.CalibrationInfo.RecordNo);
                                recordIDSet.Add(record.RecordID);
                            }
                            log = SystemLog.CreateLog(optUUTName, optDevice, optType, recordNoSet, new List<string>(), recordIDSet);
                            SystemLogDAO logDao = new SystemLogDAO();
                            logDao.AddLog(log);
                        }

                        #endregion 保存系统日志

                        // The result of the finishing-options dialog is not used; the method still
                        // returns true.
                        var model = new Pro_OperationOptionsOnFinishingTestViewModel(this, uutTestPanels);
                        bool? dialogResult = ModuleManager.Instance.ShowView(this._uiVisualizer, "OperationOptionsOnFinishingTestView",
                            model, this.View, MyWindow);
                    }
                    else
                    {
                        // A failed save only changes the result; no log entry is written and no
                        // dialog is shown.
                        result = false;
                    }
                    // The audio player is stopped after every save attempt, whether it succeeded
                    // or failed, but not after a build-only call.
                    AudioHelper.PlayerStop();
                }
                return result;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }

        /// <summary>
        /// 点击或改变数据录入状态
        /// </summary>
        protected virtual void OpenDataInputPanel()
        {
            // Entering the collecting state resets each panel's value confirmation once; later
            // calls while already collecting leave the flags alone.
            if (ProgramStatus != TestProgramStatus.CollectingData)
            {
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    UUTTestPanels[i].IsConfirmUUTValue = false;
                }

                ProgramStatus = TestProgramStatus.CollectingData;
            }

            // Each call toggles the input panel, so the same command both opens and closes it.
            IsOpenDataInputPanel = !IsOpenDataInputPanel;
        }

        public virtual void OpenSavePanel()
        {
            // Every panel is marked for saving and valid data is recalculated before either path
            // runs.
            foreach (var panel in UUTTestPanels)
            {
                panel.IsCheckedSave = true;
                //(Use In 混合制)
                if (panel.UUTTestData != null && panel.UUTTestData.IsValidData()) panel.UUTTestData.Calculate();
            }

            // When the calibration mode is not set in the profile, the save panel is toggled so
            // the user can choose save options; otherwise all panels are saved at once.
            if (!GlobalParam.Instance.SetCalibrationModeInProfile)
            {
                IsOpenSavePanel = !IsOpenSavePanel;
            }
            else
            {
                SaveCalibrationData();
            }
        }

        /// <summary>
        /// 退出
        /// </summary>
        protected virtual void Exit()
        {
            // Live data is stopped and the component disposed only after the station check. This
            // means a refused exit leaves the live data running.
            if (IsSupportStation && TestProgramStations != null && TestProgramStations.Any(t => t.UUTPanel != null && (t.UUTPanel as ProcessUUTTestPanelViewModelBase).IsCalibrating))
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CALIBRATIONCONNOTEXIT"));
            }
            else
            {
                // Live data is stopped before the TDAP component is disposed, and both steps run
                // only when a helper exists.
                if (TDAPComponentHelper != null)
                {
                    StopGetLiveData();
                    TDAPComponentHelper.DisposeComponent();
                }
                this.RaiseCloseRequest(true);
            }
        }

        public void ConfirmDataInput()
        {
            bool b = true;
            // The parameterless overload always sends the focus-clearing message.
            ConfirmDataInput(true);
        }

        /// <summary>
        /// 确认录入数据
        /// </summary>
        public void ConfirmDataInput(bool sendMsg)
        {
            if (sendMsg)
            {
                // The focus-clearing message is sent only while data is being collected with the
                // input panel open.
                if (ProgramStatus == TestProgramStatus.CollectingData && IsOpenDataInputPanel)
                {
                    var msg = new ClearDataInputFocusMessage();
                    SendMessage(msg.Key, msg);
                }
            }
            //解决数据录入：只有最后一次录入的TextBox的LostFocuse事件才会被调用
            //其他TextBox的值没有改变
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                // Both flags are set on every panel; each panel must be a
                // ProcessUUTTestPanelViewModelBase for the second loop.
                UUTTestPanels[i].IsConfirmUUTValue = true;
            }

            for (var i = 0; i < UUTTestPanels.Count; i++)
            {
                (UUTTestPanels[i] as ProcessUUTTestPanelViewModelBase).IsClickSaveValueCommand = true;
            }
        }

        /// <summary>
        /// 暂停检定
        /// </summary>
        void PauseCalibration()
        {
            //Set pausing status, then set paused status after finished.
            ProgramStatus = TestProgramStatus.Pausing;
        }

        /// <summary>
        /// 设置暂停状态
        /// </summary>
        protected virtual void SetPauseStatus()
        {
            //如果是调试模式则依然允许开启检定
            try
            {
                // Outside test mode, a stopping or stopped program returns without pausing; errors
                // from reading the test-mode flag are logged and do not stop the method.
                if (!SystemTestDevice.IsTestMode)
                {
                    if (ProgramStatus == TestProgramStatus.Stopping ||
                        ProgramStatus == TestProgramStatus.Stopped)
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            // The same stop check runs again for every mode, so a program being stopped is never
            // switched to Paused.
            if (ProgramStatus == TestProgramStatus.Stopping ||
                        ProgramStatus == TestProgramStatus.Stopped)
            {
                return;
            }
            ProgramStatus = TestProgramStatus.Paused;
            // Blocks the calling thread, checking every 300 ms, until another caller changes
            // ProgramStatus; calling this on the UI thread would freeze the window for that time.
            while (ProgramStatus == TestProgramStatus.Paused)
            {
                Thread.Sleep(300);
            }
        }

        /// <summary>
        /// 继续检定
        /// </summary>
        void ContinueCalibration()
        {
            // Moving the status to Calibrating ends the wait loop in SetPauseStatus.
            ProgramStatus = TestProgramStatus.Calibrating;
        }
    }
}
