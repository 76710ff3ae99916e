/*
 * Runs one calibration session for the process test program, from setup to the saved result.
 * InitializeTestProgram wires the commands, resolves the devices and reference standards, and
 * builds one UUT test panel per UUT object or calibration record. StartCalibration runs the
 * permission, reference, UUT, channel and profile checks, marks the UUTs as in calibration, and
 * starts Calibrate on a background thread. Calibrate resets the test data, validates the hardware,
 * starts the reference-reading, UUT-reading and procedure threads, and then polls the procedure
 * thread. StopCalibration aborts those threads, closes the hardware through OnStoppingCalibration,
 * and after a normal finish builds and saves the record on the dispatcher. ProgramStatus is the
 * state these threads share: Stopping makes the polling loop return, and Finished leads to a
 * normal stop.
 */
using Cal2.Core.Extensions;
using Cal2.Core.Extensions;
using Cal2.Core;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.Wpf.Modules.TestSolutions.Views;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using CalneVia.Windows.Drawing;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Others;
using Cal2.Exceptions;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Core.Interfaces;
using Cal2.Util;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Core.Services;
using ACalAPIService;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    /// <summary>
    ///     标准源主控流程测试程序基类，包括如下功能：
    ///     1.显示参考标准及被校产品列表
    ///     2.校准过程自动程控
    ///     3.校准过程数据自动采集
    ///     4.根据校准数据自动生成结论
    /// </summary>
    public abstract partial class ProcessTestProgramBaseViewModel : TestProgramViewModelBase
    {
        /// <summary>
        /// Must run before the window is used, because the commands, device lists, profile and
        /// panels are all created here; the order of steps below matters where later steps read
        /// values set by earlier ones.
        /// </summary>
        public override void InitializeTestProgram()
        {
            // 默认以量校准模式为启动模式
            if (TestConfiguration != null && TestConfiguration.Configuration != null &&
                TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
            {
                // Only JJG-standard configurations take the mode from the global setting; every
                // other standard, and a missing configuration, starts in calibration mode.
                this.IsCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
            }
            else
            {
                this.IsCalibrationMode = true;
            }

            this.AddUUTCommand = new DelegateCommand(AddUUT);
            this.OnWindowSizeChangedCommand = new DelegateCommand<SizeChangedEventArgs>(OnWindowSizeChanged);
            this.OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);
            this.ActiveLoadedCommand = new DelegateCommand(ActiveLoaded);
            // The second argument gates the command, so StartCalibration can run only while
            // CanStartCalibration is true; the other commands built with a predicate work the same
            // way.
            this.StartCalibrationCommand = new DelegateCommand(StartCalibration, () => CanStartCalibration);
            this.StopCalibrationCommand = new DelegateCommand(StopCalibration);
            PauseCalibrationCommand = new DelegateCommand(PauseCalibration);

            this.ContinueCalibrationCommand = new DelegateCommand(ContinueCalibration);

            this.CalibrationProfileCommand = new DelegateCommand(SetCalibrationProfile);
            this.SelectReferenceCommand = new DelegateCommand(SelectReference);

            this.SelectMeasurementStandardCommand = new DelegateCommand(SelectMeasurementStandard);
            this.NewCalibrationCommand = new DelegateCommand(NewCalibration, () => CanNewCalibration);

            this.OpenSavePanelCommand = new DelegateCommand(OpenSavePanel, () => CanSaveCalibrationData);

            this.ExitCommand = new DelegateCommand(Exit);

            this.ScanUUTCommand = new DelegateCommand(ScanUUT, () => CanScanUUT);
            this.NewUUTCommand = new DelegateCommand(NewUUT);
            this.BatchNewUUTCommand = new DelegateCommand(BatchNewUUT);
            this.ShowPendingUUTWindowCommand = new DelegateCommand(ShowPendingUUTWindow);
            this.AddUUTTestQueueCommand = new DelegateCommand(AddUUTTestQueue);
            this.ClearUUTPanelsCommand = new DelegateCommand(ClearUUTPanels, () => CanClearUUTPanels);
            this.ConfirmDataInputCommand = new DelegateCommand(ConfirmDataInput);
            this.OpenDataInputPanelCommand = new DelegateCommand(OpenDataInputPanel);

            this.ViewUserUUTCommand = new DelegateCommand(ViewUserUUT);
            this.OpenBrowserCommand = new DelegateCommand(OpenBrowser);
            this.SaveCalibrationCommand = new DelegateCommand(SaveCalibrationData, () => CanSaveInSavePanel);
            // Cancelling the save uses the same OpenSavePanel handler as OpenSavePanelCommand, but
            // without the CanSaveCalibrationData gate.
            this.CancelSaveCommand = new DelegateCommand(OpenSavePanel);
            this.CalRemarkCommand = new DelegateCommand(EditCalRemark, () => CanNewCalibration);
            this.SelectWizardDUTCommand = new DelegateCommand(SelectWizardDUT);
            this.DoubleEditWizardUUTCommand = new DelegateCommand(DoubleEditWizardUUT);
            this.ShowTipsCommand = new DelegateCommand(ShowTips);
            // The manual process control panel can be opened only while IsCalibratingStatus
            // reports a running calibration.
            this.ShowManualControlProcessPanelCommand = new DelegateCommand(ShowManualControlProcessPanel, () => IsCalibratingStatus());
            this.ExecuteResetControlProcessCommand = new DelegateCommand(ExecuteResetControlProcess);
            this.ExecuteManualControlProcessCommand = new DelegateCommand(ExecuteManualControlProcess);
            this.ManualControlTemperatureLargeUpCommand = new DelegateCommand(ManualControlTemperatureLargeUp);
            this.ManualControlTemperatureLargeDownCommand = new DelegateCommand(ManualControlTemperatureLargeDown);
            this.ManualControlTemperatureSmallUpCommand = new DelegateCommand(ManualControlTemperatureSmallUp);
            this.ManualControlTemperatureSmallDownCommand = new DelegateCommand(ManualControlTemperatureSmallDown);
            this.MuiltiChannelSettingCommand = new DelegateCommand(MuiltiChannelSetting);
            this.TDAPDUTSettingsCommand = new DelegateCommand(TDAPDUTCalibrationSettings);

            // Called before WorkingCheckSource is read on the next line and inside
            // InitializeUsingSolutionDevices.
            GetSolutionDeviceByInterfaces();
            this.IsShowSource = WorkingCheckSource != null;
            // Starts with an empty reference list, which InitializeUsingSolutionDevices then
            // replaces with either the configured references or ones built from the working
            // devices.
            UsingReferences = new ObservableCollection<ConfigurableDevice>();
            InitializeUsingSolutionDevices();// 包括获取使用的参考标准

            // A profile that is already set is kept. Otherwise the configuration's profile is
            // used, and the result is null if that profile is not a ProcessCalibrationProfile,
            // because 'as' does not throw.
            if (CalibrationProfile == null)
                this.CalibrationProfile = TestConfiguration.Profile as ProcessCalibrationProfile;

            // The authority checks below query the running application through its IApp interface.
            IApp IApp = Application.Current as IApp;

            IsShowBuildCertificate = IApp.HasAuthority("Auth_Module_Class_DataCenter_BuildCert");
            // Uploading needs all three conditions: build-record visibility, the backup-record
            // authority and a specific product company value.
            IsShowUploadRecord = IsShowBuildRecord && IApp.HasAuthority("Auth_Module_Class_DataCenter_BackupRecord") &&
                ACalProductInfo.Company == CompanyName.mimenex;

            IsVerificationBizType = true;

            // The search and browser entries appear only when the plugin profile enables them and
            // the configured entry program exists on disk.
            IsShowSearchUserUUT = UserPluginProfile.Enabled &&
                            UserPluginProfile.EnabledSerachUserUUT &&
                            File.Exists(UserPluginProfile.EntryProgram);

            IsShowBrowserEntry = UserPluginProfile.EnabledBrowser &&
                            File.Exists(UserPluginProfile.BrowserAppEntry);

            IsShowAddUUTTestQueue = IApp.HasAuthority("Auth_Module_Class_TestCenter_UUTTestQueue") &&
                                ACalProductInfo.IsShowCalibrationFunction &&
                                !ACalProductInfo.OnlyAccessTaskManagement;

            // The current configuration is wrapped in a one-item collection because the loader
            // takes a collection.
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { this.TestConfiguration.Configuration });
            // Subscribed before InitializeUUTTestPanel, so the handler sees every panel added
            // during initialization.
            UUTTestPanels.CollectionChanged += UUTTestPanels_CollectionChanged;
            InitializeUUTTestPanel();

            InitializeNewCalibrationStatus();
            InitChannelProfile();

            // Station mode adds its own setup only after all of the shared initialization above
            // has completed.
            if (IsSupportStation)
            {
                InitializeStationTestProgram();
            }
        }

        /// <summary>
        /// If the configuration explicitly specifies a non-empty reference list, that list and its
        /// measurement reference ID are used. Otherwise the references are built from the working
        /// check source and the working multimeter, and MeasurementReferenceDeviceID is left
        /// unchanged.
        /// </summary>
        protected virtual void InitializeUsingSolutionDevices()
        {
            UsingSolutionDevices = TestConfiguration.TestSolution.GetUsingSolutionDevices(TestConfiguration.UUTType);
            UsingMeasurementStandards = TestConfiguration.UsingMeasurementStandards;

            if (TestConfiguration.IsUsingSpecifiedReference == true && TestConfiguration.UsingReferences != null && TestConfiguration.UsingReferences.Count > 0)
            {
                UsingReferences = TestConfiguration.UsingReferences;
                MeasurementReferenceDeviceID = TestConfiguration.MeasurementReferenceDeviceID;
            }
            else
            {
                UsingReferences = new ObservableCollection<ConfigurableDevice>();
                if (WorkingCheckSource != null && WorkingCheckSource.LabDeviceInfo != null)
                {
                    AddRefereneceLabDevice(UsingReferences, new ObservableCollection<LabDevice>() { WorkingCheckSource.LabDeviceInfo });
                }
                // The multimeter is added only when it is a different object from the check
                // source, so a device that serves both roles appears once rather than twice.
                if (WorkingMultimeter != null && WorkingMultimeter != WorkingCheckSource && WorkingMultimeter.LabDeviceInfo != null)
                {
                    AddRefereneceLabDevice(UsingReferences, new ObservableCollection<LabDevice>() { WorkingMultimeter.LabDeviceInfo });
                }
            }
        }

        /// <summary>
        /// Converts lab devices into configurable devices and appends only those that have a
        /// communication instance that is not virtual. A null result from the DAO adds nothing,
        /// items already in the target are kept, and no duplicate check is made.
        /// </summary>
        protected void AddRefereneceLabDevice(ObservableCollection<ConfigurableDevice> targetDevices,
            ObservableCollection<LabDevice> newDevices)
        {
            ObservableCollection<ConfigurableDevice> result = LabDeviceDAO.GetConfigurableDevices(newDevices);
            if (result != null)
            {
                foreach (ConfigurableDevice item in result)
                {
                    if (item.CommInstance != null && !item.CommInstance.IsVirtualed)
                    {
                        targetDevices.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the panels from scratch. UUT objects take priority over calibration records,
        /// and if both are empty the collection stays empty. With three UUT objects the panels get
        /// sequence numbers 1, 2 and 3 before the sequencing service is applied to the whole
        /// collection.
        /// </summary>
        public virtual void InitializeUUTTestPanel()
        {
            UUTTestPanels.Clear();
            int seqNumber = 0;
            if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0)
            {
                foreach (var ubi in TestConfiguration.UUTObjects)
                {
                    UUTTestPanelViewModelBase panel = CreateUUTTestPanel(ubi);
                    // Pre-increment, so the first panel gets 1 rather than 0.
                    panel.SequenceNumber = ++seqNumber;
                    UUTTestPanels.Add(panel);
                }
            }
            else if (TestConfiguration.CalibrationRecords != null && TestConfiguration.CalibrationRecords.Count > 0)
            {
                foreach (var record in TestConfiguration.CalibrationRecords)
                {
                    UUTTestPanelViewModelBase panel = CreateUUTTestPanel(record);
                    panel.SequenceNumber = ++seqNumber;
                    UUTTestPanels.Add(panel);
                }
            }
            // Runs even when no panels were added, so an empty collection is passed to the
            // sequencing service as well.
            SequencingService.SetCollectionSequence(UUTTestPanels);
        }

        public virtual void InitDataInputPanel()
        {
        }

        /// <summary>
        /// Returns the program to NoStartup with zero cycles and no set point; the as-found save
        /// option is on by default, the flow chart is shown and tips are hidden.
        /// </summary>
        public virtual void InitializeNewCalibrationStatus()
        {
            ProgramStatus = TestProgramStatus.NoStartup;
            CycleIndex = CycleCount = 0;
            CurrentSetPoint = null;
            
            IsAsFoundSaveOption = true;
            IsShowTestFlow = true;
            IsShowCalibrationTips = false;
            IsShowTipButton = false;
        }

        public virtual bool IsExistUUTTestPanel(UUTBaseInfo ubi)
        {
            // Panels whose UUTID is null or empty never match, and neither does a null ubi.UUTID,
            // so a UUT without an ID is never reported as existing. The comparison is ordinal and
            // case-sensitive.
            int iCount = UUTTestPanels.Count(t => (t.UUTInfo.UUTID != null && t.UUTInfo.UUTID != "") &&
                                                  t.UUTInfo.UUTID.Equals(ubi.UUTID));
            return iCount > 0;
        }

        /// <summary>
        /// Refreshes the prompt properties whose values depend on the reference list.
        /// </summary>
        private void UsingReferences_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged("IsPromptAddReference");
            RaisePropertyChanged(() => IsPromptAddUUT);
            RaisePropertyChanged(() => IsPromptStartCalibration);
        }

        /// <summary>
        ///     激活窗口时，是否启动校准模式
        /// </summary>
        public virtual void OnActivatedWindow()
        {
            // With nothing to calibrate this returns before clearing firstActivated, so a later
            // activation can still auto-start.
            if (TestConfiguration == null || UUTTestPanels == null || UUTTestPanels.Count == 0) return;

            // Auto-start happens at most once per window and never for data center entry; the flag is
            // cleared only when auto-start actually runs.
            if (!firstActivated) return;

            if (TestConfiguration.CallEntry != TestProgramConfiguration.TestProgramCallEntry.DataCenter)
            {
                // The flag is cleared before starting, so an activation that arrives while the
                // start is in progress does not launch a second run.
                firstActivated = false;

                if (IsSupportStation)
                {
                    StartStationCalibration();
                }
                else
                {
                    StartCalibration();
                }
            }
        }

        protected virtual void SelectReference()
        {
            TesSolutionLabDeviceViewModel vm = new TesSolutionLabDeviceViewModel(UsingReferences, MeasurementReferenceDeviceID);
            ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_SystemConfiguration_TesSolutionLabDeviceView", vm, View, MyWindow);
            // The measurement reference ID is read back from the view model right after ShowView
            // returns, so a choice made in the view replaces the current ID.
            MeasurementReferenceDeviceID = vm.MeasurementReferenceDeviceID;
        }

        /// <summary>
        /// On confirmation the selection is replaced: every standard that was offered is removed
        /// from both the ID list and the info list, and then the dialog's list is added to both.
        /// Cancelling, or a null result list, leaves both lists unchanged. Exceptions go to
        /// ExceptionHelper.
        /// </summary>
        protected virtual void SelectMeasurementStandard()
        {
            try
            {
                // The info list is loaded lazily on first use and reused afterwards, so later
                // calls start from the edited list.
                if (UsingMeasurementStandardInfos == null)
                {
                    UsingMeasurementStandardInfos = GetUsingMeasurementStandars().ToList();
                }

                // The dialog gets a copy, so the removal loop below iterates a collection that it
                // does not modify while it removes entries from UsingMeasurementStandardInfos.
                ObservableCollection<MeasurementStandardInfo> usingInfo = new ObservableCollection<MeasurementStandardInfo>(UsingMeasurementStandardInfos);

                TestSolutionMeasurementStandardMode vm = new TestSolutionMeasurementStandardMode(usingInfo)
                {
                    Title = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_MEASUREMENT_STANDARD_USED"),
                    UUTTypeID = TestConfiguration.UUTType.UUTTypeID
                };

                bool? result = _uiVisualizer.ShowDialog("TeatSolutionMeasurementStandard", vm);
                if (result.HasValue && result.Value)
                {
                    if (vm.TestSolutionMStandarInfoList != null)
                    {
                        if (usingInfo != null)
                        {
                            foreach (var item in usingInfo)
                            {
                                if (UsingMeasurementStandards.Contains(item.ID)) {
                                    UsingMeasurementStandards.Remove(item.ID);
                                }
                                if (UsingMeasurementStandardInfos.Exists(t => t.ID == item.ID))
                                {
                                    // Removes one matching entry for each offered item, so
                                    // duplicates in the offered list remove the same number of
                                    // duplicates here.
                                    UsingMeasurementStandardInfos.Remove(UsingMeasurementStandardInfos.Where(t => t.ID == item.ID).FirstOrDefault());
                                }
                            }
                        }
                        foreach (MeasurementStandardInfo item in vm.TestSolutionMStandarInfoList)
                        {
                            UsingMeasurementStandards.Add(item.ID);
                            UsingMeasurementStandardInfos.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        #region Show Visibility
        /// <summary>
        /// 启动校准过程
        /// </summary>
        public bool IsStartCalibration
        {
            get
            {
                return this._IsStartCalibration;
            }
            set
            {
                // Set to true once the main thread starts, and cleared both by
                // OnStoppingCalibration and in the finally block of StopCalibration.
                SetPropertyValue(ref this._IsStartCalibration, value, IsStartCalibrationField);
            }
        }
        #endregion

        #region  校准过程

        /// <summary>
        ///     启动校准
        /// </summary>
        public virtual void StartCalibration()
        {
            // The checks run in a fixed order: password, references, UUT info, channel profile,
            // calibration profile, then profile validity. Any failure returns before UUT statuses
            // change or threads start.
            if (GlobalParam.Instance.ProfileParameterDisplay.IsPasswordRequiredInCalibration)
            {
                // 进中需要权限校验！
                if (!PermissionHelper.PermissionValidation(MyViewWindow.Title, null))
                {
                    return;
                }
            }

            string refID = null;

            if (!GlobalParam.Instance.IsEnableReferenceUnnecessary)//启用设置无需参考标准
            {
                // When references are required and none are configured, the user is asked to
                // choose some; cancelling, or choosing none, aborts the start.
                if (UsingReferences == null || UsingReferences.Count == 0)
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION",
                        "LANG_MODULE_TESTPROGRAME_CONFIG_REFERENCES_BEFORE_STARTCAL");
                    UsingReferences = TesSolutionLabDeviceViewModel.SelectReferences(_uiVisualizer, out refID);
                    if (UsingReferences == null || UsingReferences.Count == 0) return;
                    MeasurementReferenceDeviceID = refID;
                }
            }

            if (ValidUUTInfo() == false) return;

            // Channels are configured automatically first, and the start is refused with an error
            // if the resulting channel profile is invalid.
            if (IsNeedInitTestPanelChannelProfile)
            {
                AutoConfigDUTChannel();
                if (!IsValidChannelProfile)
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FAILED_SET_CHANNEL"));
                    return;
                }
            }

            // 如果未设置校准配置，则弹窗选择
            bool flag = OpenCalibrationProfile();
            // Returns when no calibration profile is set and the user does not choose one in the
            // dialog.
            if (!flag) return;

            #region 有效性判断：参考标准选择、校准配置是否可用，和主控软件绑定，一旦绑定无法解决，暂时放这儿
            //参考标准选择、校准配置是否可用
            if (!IsValidCalibrationProfile()) return;
            #endregion

            try
            {
                // 受检对象状态设置！标记为【受检中】
                List<string> uutIDList = UUTTestPanels?.Select(t => t.UUTInfo?.UUTID).Where(t => !string.IsNullOrEmpty(t)).Distinct().ToList();
                // Null and empty IDs are skipped and duplicates are removed, so panels with IDs A,
                // A and an empty string give [A]. A failure is only logged, so the calibration
                // still starts.
                UUTDAO.UpdateCalStatus(uutIDList, UUTCalStatus.InCalibration);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }

            //更灵活的方式实现多线程调用相同的方法
            calibrationMainThread = new Thread(new ThreadStart(Calibrate));
            // As a background thread it does not keep the process alive. It gets the UI culture,
            // so localized strings built on it match the interface language.
            calibrationMainThread.IsBackground = true;
            calibrationMainThread.Name = "calibrationMainThread";
            LanguageHelper.Instance.SetNonUIThreadCulture(calibrationMainThread);
            calibrationMainThread.Start();

            // Set on the calling thread after Start, so Calibrate may already be running when the
            // flag changes.
            IsStartCalibration = true;
        }

        /// <summary>
        ///     启动参考线程、受检对象读数线程、校准流程控制线程，并启动计时器以自动更新UI
        /// </summary>
        public virtual void Calibrate()
        {
            try
            {
                IsShowTestFlow = false;// 开始校准，自动隐藏流程图
                ProcessControllerRunState = true;// 程控引擎是否启动
                IsShowTipButton = true;// 过程提示信息
                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_INITIALIZATIONTESTSTATUS"));
                //初始化校准
                InitializeCalibration();
                ReferenceAccuracy accuracy = null;
                // The accuracy comes from the reference whose device ID matches
                // MeasurementReferenceDeviceID. If none matches, null accuracy is passed to every
                // panel.
                ConfigurableDevice checkSource = UsingReferences.FirstOrDefault(t =>
                    t.LabDeviceInfo != null && t.LabDeviceInfo.DeviceID.Equals(MeasurementReferenceDeviceID));
                if (checkSource != null && checkSource.LabDeviceInfo != null)
                {
                    accuracy = checkSource.LabDeviceInfo.PressureGauge_AccuracyObject;
                }
                foreach (UUTTestPanelViewModelBase panel in UUTTestPanels)
                {
                    panel.SetReferenceAccuracyOfTestData(accuracy);
                }
                //验证并初始化试验系统
                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_VERIFICATEANDINITIALIZATIONTESTDEVICE"));
                // A hardware validation failure ends the run as an abnormal stop and returns
                // before any reading thread is started.
                if (!ValidateAndInitializeTestSolution())
                {
                    StopCalibration(false);
                    return;
                }
                //定义参考读数线程
                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_STARTREADREFERANCELIVEDATATHREAD"));
                OpenReadCheckSourceLiveDataThread();
                //定义被校产品读数线程
                uutLiveDataThread = new Thread(new ThreadStart(ReadUUTLiveData));
                uutLiveDataThread.IsBackground = true;
                uutLiveDataThread.Name = "UUTReadLiveDataThread";
                LanguageHelper.Instance.SetNonUIThreadCulture(uutLiveDataThread);
                uutLiveDataThread.Start();
                //定义校准流程控制线程
                BeforeCalibrationProcess();
                calibrationProcedureThread = new Thread(new ThreadStart(CalibrationProcess));
                calibrationProcedureThread.IsBackground = true;
                calibrationProcedureThread.Name = "CalibrationProcedureThread";
                LanguageHelper.Instance.SetNonUIThreadCulture(calibrationProcedureThread);
                calibrationProcedureThread.Start();
                //初始化校准时间
                FinishTestDate = null;
                TestElapsedTime = "";
                StartTestDate = DateTime.Now;
                RaiseSetFocusRequest();
                Thread.Sleep(100);

                // Polls every 100 ms. A Stopping status means StopCalibration is already in
                // progress elsewhere, so this thread returns without calling it again.
                while (calibrationProcedureThread.IsAlive &&
                       calibrationProcedureThread.ThreadState != System.Threading.ThreadState.Stopped)
                {
                    Thread.Sleep(100);
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                }

                // After the procedure ends, Finished leads to a normal stop that saves the record.
                // Any status other than Stopping or Stopped leads to an abnormal stop, and a run
                // that is already stopped needs nothing more.
                if (ProgramStatus == TestProgramStatus.Finished)
                {
                    StopCalibration(true);
                }
                else if (ProgramStatus != TestProgramStatus.Stopping && ProgramStatus != TestProgramStatus.Stopped)
                {
                    StopCalibration(false);
                }
            }
            catch (MachineException) // 主机报错停止校准线程
            {
                // A machine exception stops the run without logging, whereas other exceptions are
                // logged first.
                StopCalibration(false);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                StopCalibration(false);
            }
        }

        /// <summary>
        /// Virtual, so a derived program can read reference data in its own way; the thread handle
        /// is kept so that StopCalibration can abort it.
        /// </summary>
        public virtual void OpenReadCheckSourceLiveDataThread()
        {
            readCheckSourceLiveDataThread = new Thread(new ThreadStart(ReadCheckSourceLiveData));
            readCheckSourceLiveDataThread.IsBackground = true;
            readCheckSourceLiveDataThread.Name = "ReadCheckSourceLiveDataThread";
            LanguageHelper.Instance.SetNonUIThreadCulture(readCheckSourceLiveDataThread);
            readCheckSourceLiveDataThread.Start();
        }

        /// <summary>
        ///     停止校准
        /// </summary>
        protected virtual void StopCalibration()
        {
            StopCalibration(false);
        }

        /// <summary>
        ///     停止校准
        /// </summary>
        /// <param name="normalFinished">是否成功完成校准</param>
        protected virtual void StopCalibration(bool normalFinished)
        {
            // Stopping is set first so that the polling loop in Calibrate sees it and exits.
            if (!normalFinished)
            {
                ProgramStatus = TestProgramStatus.Stopping;
            }
            try
            {

                #region 停止进程
                // 停止相关线程：主线程、数据监控等
                OnStoppingCalibration();

                if (readCheckSourceLiveDataThread != null)
                {
                    readCheckSourceLiveDataThread.Abort();
                }
                if (uutLiveDataThread != null)
                {
                    uutLiveDataThread.Abort();
                }
                if (calibrationProcedureThread != null)
                {
                    calibrationProcedureThread.Abort();
                }
                // When this runs from Calibrate itself, the abort targets the calling thread. The
                // ThreadAbortException is caught below and the finally block still runs.
                if (!normalFinished)
                {
                    // 如果是正常完成的，会导致后续的代码执行还没执行完，因此主线程不能Abort
                    calibrationMainThread.Abort();
                }

                if (normalFinished)
                {
                    RaiseSetFocusRequest();
                    Thread.Sleep(100);
                }
                #endregion
            }
            catch (ThreadAbortException)//线程中断异常不需要提示
            {

            }
            catch (UserException)//用户抛出的对话框异常不需要提醒
            {
            }
            catch (MachineException)//硬件抛出的异常信息不需要提醒
            {

            }
            catch (Exception ex)
            {
                DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowError(ex.Message + ex.StackTrace);
                }));

                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // A normal completion leaves the Finished status unchanged; only abnormal stops
                // end in Stopped.
                if (!normalFinished) ProgramStatus = TestProgramStatus.Stopped;//主线程中断

                IsStartCalibration = false;

                FinishTestDate = DateTime.Now;
                IsShowTestFlow = true;
                IsShowCalibrationTips = false;
                IsOpenAutomaticConfigChannel = false;
                if (normalFinished)
                {
                    // Music and record saving run on the dispatcher. A music failure is swallowed
                    // so that the record is still built and saved.
                    DispatcherInvoke(new Action(() =>
                    {
                        //检打完成后播放自定义的音乐
                        try
                        {
                            AudioHelper.PlayMusic();
                        }
                        catch { }
                        
                        BuildAndSaveCalibrationRecord(UUTTestPanels, false);
                    }));
                }
                // When the business type can be set, the station save options go back to as-found
                // only.
                if (CanSetBizType)
                {
                    IsStationSaveAsFound = true;
                    IsStationSaveAsLeft = false;
                }

            }
        }

        //子类重载该方法，可以在校准停止过程中增加其他操作
        public virtual void OnStoppingCalibration()
        {
            try
            {
                // 关闭所有硬件
                foreach (ConfigurableDevice item in UsingSolutionDevices)
                {
                    if (item.CommInstance != null && item.CommInstance.Online && !item.CommInstance.IsVirtualed)
                    {
                        item.CommInstance.Close();
                    }
                }

                foreach (UUTTestPanelViewModelBase panel in UUTTestPanels)
                {
                    panel.CloseDevice();
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }

            // Clears the live readings and display strings, so no values from the previous run
            // remain on screen.
            RealOutputSource = RealElectricOutputSource = CurrentMultimeterValue = PhysicalQuantity.Empty;
            MultimeterValueCollection.Clear();
            RealOutputSourceItemStr = RealOutputSourceCJCStr = string.Empty;
            IsOpenDataInputPanel = false;
            IsStartCalibration = false;
            ProcessControllerRunState=false;
            IsShowOpenDataInputPanelButton = false;
            IsShowTipButton = false;
        }

        /// <summary>
        ///     初始化校准
        /// </summary>
        public virtual void InitializeCalibration()
        {
            // Without a calibration profile only the status, counters and set point are reset; the
            // panels keep their data.
            ProgramStatus = TestProgramStatus.Initializing;
            CycleIndex = CycleCount = 0;
            ChannelIndex = 0;
            CurrentSetPoint = null;

            if (CalibrationProfile != null)
            {
                InitDefaultSaveOptions();

                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    UUTTestPanels[i].InitializeTestData();
                    UUTTestPanels[i].UUTTestData.Initialize();
                    // Each run gets fresh test data with a new GUID and NaN readings, so values
                    // from the previous run are not carried into the new record.
                    UUTTestPanels[i].UUTTestData.ID = Cal2Guid.NewGuid();
                    UUTTestPanels[i].RefValue =
                        UUTTestPanels[i].UUTValue = double.NaN;
                    UUTTestPanels[i].UUTValueString = "";
                    UUTTestPanels[i].InitialGraph();
                }

                // The cycle count comes from the profile. The first set point becomes current, or
                // null if the profile has no points.
                CycleCount = CalibrationProfile.Cycles;
                CycleInfoVisibility = Visibility.Visible;

                CurrentSetPoint = CalibrationProfile.Points.FirstOrDefault();
            }
        }

        protected virtual bool ValidateAndInitializeTestSolution()
        {
            // In system test mode every check and device initialization below is skipped.
            if (SystemTestDevice.IsTestMode) return true; // 系统调试模式不验证和初始化检测装置

            if (!ValidTestSolutionDeviceOnlineStatus()) return false;

            foreach (ConfigurableDevice device in UsingSolutionDevices)
            {
                if (!device.CommInstance.IsVirtualed)
                {
                    if (device.CommInstance != null)
                    {
                        try
                        {
                            // Reception is stopped and the asynchronous handler is registered and
                            // then unregistered, leaving the device idle. Devices that do not
                            // implement these calls throw NotImplementedException, which is
                            // ignored.
                            device.CommInstance.StopDataRecieve();
                            device.CommInstance.RegisterAsyncReceivedHandler();
                            device.CommInstance.StopDataRecieve();
                            device.CommInstance.UnRegisiterAsyncReceivedHandler();

                        }
                        catch (NotImplementedException) { }
                    }

                    // Any device that implements IBuzzer has its buzzer switched off before the
                    // run.
                    if (device.CommInstance is IBuzzer)
                    {
                        (device.CommInstance as IBuzzer).SetBuzzerState(false);
                    }
                }
            }

            // The check source is initialized before the multimeter, and the first failure returns
            // false, so the multimeter is not touched when the check source fails.
            if (!InitializeWorkingCheckSource()) return false;

            if (!InitializeWorkingMultimeter()) return false;

            return true;
        }
        #endregion
    }
}
