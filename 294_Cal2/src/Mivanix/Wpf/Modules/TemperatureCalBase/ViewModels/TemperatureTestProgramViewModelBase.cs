/*
 * Drives a temperature calibration run from a WPF view model: it binds toolbar and panel actions
 * to commands, starts the calibration on a background thread, and tears the run down again.
 * StartCalibration clears per-run state, starts live data when any UUT is a TDAP device, starts a
 * one-second timer and launches Calibrate on a named background thread. StopCalibration is guarded
 * by isStoppingTestProgram. It stops the timers and threads, then calls OnStoppingTestPanels and
 * OnStoppingCalibration to close panels and release the temperature controller, collector,
 * reference and thermostat. Channel verification runs on its own thread between the overridable
 * BeforeVerifyCollectDataProcess and AfterVerifyCollectDataProcess hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.DomainModel;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Interfaces.Base;
using ACalAPIService.DtoConverters;
using System.Windows;
using System.Runtime.CompilerServices;
using Selbera.Domain;
using TCalSettings = Cal2.DomainModel.Calibration.TCalSettings;



namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        /// <summary>
        /// Runs Calibrate; StopCalibration aborts it only when abortCalibrationMainThread is true
        /// and no channel verification thread is alive.
        /// </summary>
        protected Thread calibrationMainThread;
        /// <summary>
        /// Created by VerifyChannelData for each verification; if it is alive when StopCalibration
        /// runs, only this thread is aborted and the timers and other threads are left as they are.
        /// </summary>
        protected Thread verifyChannelThread;
        /// <summary>
        /// Aborted by StopCalibration when abortReadingTemperatureThread is true and it is still
        /// alive.
        /// </summary>
        protected Thread getTemperatureThread;
        /// <summary>
        /// One-second timer that StartCalibration creates, subscribes to TimerThread_Elapsed and
        /// starts; StopCalibration unsubscribes and stops it.
        /// </summary>
        protected System.Timers.Timer timerThread;
        /// <summary>
        /// One-second timer that StartCalibration creates and subscribes to TestTimerThread_Elapsed
        /// without starting it; StopCalibration unsubscribes and stops it.
        /// </summary>
        protected System.Timers.Timer taskTimerThread;

        /// <summary>
        /// Binds every command property to its handler. It is virtual so a derived view model can
        /// add bindings or replace them after calling this.
        /// </summary>
        protected virtual void InitializeCommand()
        {
            StartCalibrationCommand = new DelegateCommand(this.StartCalibration);
            StopCalibrationCommand = new DelegateCommand(this.HandleStopCalibration);

            ConfigCalibrationTaskCommand = new DelegateCommand(this.ConfigCalibrationTask);
            ConfigCalibrationStrategyCommand = new DelegateCommand(this.ConfigCalibrationStrategy);
            ActivateTemperatureTestProgramCommand = new DelegateCommand(this.ActivateTemperatureTestProgram);
            MuiltiChannelSettingCommand = new DelegateCommand(this.MuiltiChannelSetting);
            CommunicationSettingCommand = new DelegateCommand(this.CommunicationSetting);
            VerifyChannelCommand = new DelegateCommand(this.VerifyChannelData);
            CollectDataCommand = new DelegateCommand(this.ForceCollectData);
            StopCollectDataCommand = new DelegateCommand(this.StopCollectData);
            SkipCommand = new DelegateCommand(this.Skip);
            SwitchTetsPointCommand = new DelegateCommand(this.SwitchTetsPoint);
            SwitchTestSequenceCommand = new DelegateCommand(this.SwitchTestSequence);
            CalRemarkCommand = new DelegateCommand(this.EditCalRemark);
            ShowCalibrationRecordCommand = new DelegateCommand(this.ShowCalibrationRecord);
            ExportRecordCommand = new DelegateCommand(this.ExportRecord);
            TemperatureConversionCommand = new DelegateCommand(this.TemperatureConversion);
            CloseTestProgramCommand = new DelegateCommand(this.CloseTestProgram);
            ShowMoniterPanelCommand = new DelegateCommand(this.ShowMoniterPanel);
            ExecuteAutoControlTemperatureCommand = new DelegateCommand(this.ExecuteAutoControlTemperature);
            SetStandbyTemperatureCommand = new DelegateCommand(this.SetStandbyTemperature);
            SwitchDataModeCommand = new DelegateCommand(this.SwitchDataMode);
            SaveManualCollectDataCommand = new DelegateCommand(this.SaveManualCollectData);
            ResetManualCollectDataCommand = new DelegateCommand(this.ResetManualCollectData);
            // Handlers that need the bound CommandParameter are wrapped in Action<object>, so the
            // parameter reaches ManualCollectDutData, ManualCollectReferenceData, ModifyUUTIndex
            // and ShowSingleCollectionLog.
            ManualCollectDUTDataCommand = new DelegateCommand(new Action<object>(this.ManualCollectDutData));
            ManualCollectReferenceDataCommand = new DelegateCommand(new Action<object>(this.ManualCollectReferenceData));
            ControlTemperatureRateChangedCommand = new DelegateCommand(this.ControlTemperatureRateChanged);
            ConfigCurrentTestSolutionCommand = new DelegateCommand(this.ConfigCurrentTestSolution);
            ConfigControlTemperatureParameterCommand = new DelegateCommand(ConfigControlTemperatureParameter);
            ExpandBriefViewCommand = new DelegateCommand(ExpandBriefView);
            ShrinkBriefViewCommand = new DelegateCommand(ShrinkBriefView);
            SetDefaultViewCommand = new DelegateCommand(SetDefaultView);
            CollectionPanelClickOkCommand = new DelegateCommand(CollectionPanelClickOk);
            CollectionPanelClickRedoCommand = new DelegateCommand(CollectionPanelClickRedo);
            // The generic DelegateCommand<object> passes the command parameter straight to the
            // handler, as the Action<object> wrappers above do.
            CollectionPanelSwitchDataModeCommand = new DelegateCommand<object>(CollectionPanelSwitchDataMode);
            ShowErrorChartCommand = new DelegateCommand(ShowErrorChart);
            ModifyUUTIndexCommand = new DelegateCommand(new Action<object>(ModifyUUTIndex));
            SaveCalibrationLogsCommand = new DelegateCommand(this.SaveCalibrationLogs);
            GetTemperatureControllerMessageCommand = new DelegateCommand(GetTemperatureControllerMessage);
            ControlModelChangedCommand = new DelegateCommand(ControlModelChanged);
            ShowHistoryLogsCommand = new DelegateCommand(ShowHistoryLogs);
            ShowSingleCollectionLogCommand = new DelegateCommand(new Action<object>(ShowSingleCollectionLog));
            ShowCalProcessLogsCommand = new DelegateCommand(ShowCalProcessLogs);
            UploadRecordsCommand = new DelegateCommand(UploadRecords);
            SaveCommunicationConfigCommand = new DelegateCommand(SaveCommunicationConfig);
            AutoScanConfigurableDevicesCommand = new DelegateCommand(AutoScanConfigurableDevices);
            SetDeviceModeToOtherTestPanelCommand = new DelegateCommand<object>(SetDeviceModeToOtherTestPanel);
            CommunicationLinesManagementCommand = new DelegateCommand(CommunicationLinesManagement);
            OpenCollectionPanelCommand = new DelegateCommand(OpenCollectionPanel);
        }


        public bool IsStopCalibration
        {
            get { return _IsStopCalibration; }
            set { SetPropertyValue(ref _IsStopCalibration, value, () => IsStopCalibration); }
        }


        public bool EnableManualCollectData
        {
            get { return _EnableManualCollectData; }
            set { SetPropertyValue(ref _EnableManualCollectData, value, () => EnableManualCollectData); }
        }

        public bool EnableAutoCollectData
        {
            get { return _EnableAutoCollectData; }
            set { SetPropertyValue(ref _EnableAutoCollectData, value, () => EnableAutoCollectData); }
        }
        private bool _EnableVerifyCollecteData;
        /// <summary>
        /// Setting this also opens or closes the data collection panel, so both stay in step.
        /// </summary>
        public bool EnableVerifyCollecteData
        {
            get { return _EnableVerifyCollecteData; }
            set
            {

                // Write IsOpenDataCollectionPanel first and only when it differs, so the panel
                // property raises no change for an equal value.
                if (IsOpenDataCollectionPanel != value)
                    IsOpenDataCollectionPanel = value;
                SetPropertyValue(ref _EnableVerifyCollecteData, value, () => EnableVerifyCollecteData);
            }
        }


        public Visibility StartButtonVisibility
        {
            get { return _StartButtonVisibility; }
            set { SetPropertyValue(ref _StartButtonVisibility, value, () => StartButtonVisibility); }
        }

        /// <summary>
        /// When this changes to Hidden or Collapsed, the collect, field test and stop-collect
        /// buttons are collapsed too. Because the cascade is gated on SetPropertyValue's result,
        /// setting the same value again hides nothing.
        /// </summary>
        public Visibility StopButtonVisibility
        {
            get { return _StopButtonVisibility; }
            set
            {
                if (SetPropertyValue(ref _StopButtonVisibility, value, () => StopButtonVisibility))
                {
                    if (value != Visibility.Visible)
                    {
                        CollectDataButtonVisibility = Visibility.Collapsed;
                        TemperatureFieldTestButtonVisibility = Visibility.Collapsed;
                        StopCollectDataButtonVisibility = Visibility.Collapsed;
                    }
                }

            }
        }

        public Visibility CollectDataButtonVisibility
        {
            get { return _CollectDataButtonVisibility; }
            set { SetPropertyValue(ref _CollectDataButtonVisibility, value, () => CollectDataButtonVisibility); }
        }


        public Visibility StopCollectDataButtonVisibility
        {
            get { return _StopCollectDataButtonVisibility; }
            set { SetPropertyValue(ref _StopCollectDataButtonVisibility, value, () => StopCollectDataButtonVisibility); }
        }

        public Visibility SkipWaitingTimeVisibility
        {
            get { return _SkipWaitingTimeVisibility; }
            set { SetPropertyValue(ref _SkipWaitingTimeVisibility, value, () => SkipWaitingTimeVisibility); }
        }

        public Visibility TemperatureFieldTestButtonVisibility
        {
            get { return _TemperatureFieldTestButtonVisibility; }
            set { SetPropertyValue(ref _TemperatureFieldTestButtonVisibility, value, () => TemperatureFieldTestButtonVisibility); }
        }

        public Visibility ConfigChannelVisibility
        {
            get { return _ConfigChannelVisibility; }
            set { SetPropertyValue(ref _ConfigChannelVisibility, value, () => ConfigChannelVisibility); }
        }

        public Visibility SwitchTetsPointVisibility
        {
            get { return _SwitchTetsPointVisibility; }
            set { SetPropertyValue(ref _SwitchTetsPointVisibility, value, () => SwitchTetsPointVisibility); }
        }


        /// <summary>
        /// Checks permission, clears run state, starts the timer and launches Calibrate on a
        /// background thread. It returns without starting anything if the password check fails.
        /// </summary>
        public virtual void StartCalibration()
        {
            // The permission key is the UUT type name followed directly by the task name. A
            // refused validation returns before any state is touched.
            if (GlobalParam.Instance.ProfileParameterDisplay.IsPasswordRequiredInCalibration)
            {
                if (!PermissionHelper.PermissionValidation(CalibrationTask.UUTType.Name + CalibrationTask.TaskName))
                {
                    return;
                }
            }


            // Clear the group index, solution ID, current temperature and the channel reading
            // delay flag left by a previous run before the calibration thread starts reading them.
            CurrentGroupIndex = -1;
            LastSolutionID = string.Empty;
            CurrentTemperature = null;
            this.isAppliedChannelReadingDelay = false;

            // Live data is started only if at least one UUT is a TDAP device. StopCalibration,
            // OnStoppingCalibration and the verification thread use the same test to stop it.
            if (CalibrationTask.UUTList.Any(t => t.IsTDAPDevice))
            {
                StartGetLiveData();
            }

            //开始计时
            timerThread = new System.Timers.Timer(TimeSpan.FromSeconds(1).TotalMilliseconds);
            // StopCalibration removes this handler with a new delegate instance. That works
            // because delegate equality compares the target and method.
            timerThread.Elapsed += new ElapsedEventHandler(TimerThread_Elapsed);
            timerThread.Start();
            // The task timer is wired here but not started in this method.
            taskTimerThread = new System.Timers.Timer(TimeSpan.FromSeconds(1).TotalMilliseconds);
            taskTimerThread.Elapsed += new ElapsedEventHandler(TestTimerThread_Elapsed);

            //开始标定
            calibrationMainThread = new Thread(this.Calibrate);
            // A background thread does not keep the process alive when the application exits.
            calibrationMainThread.IsBackground = true;
            calibrationMainThread.Name = "calibrationMainThread";

            //设置UI线程语言环境
            LanguageHelper.Instance.SetNonUIThreadCulture(calibrationMainThread);
            // The culture is applied before Start, so localized strings read on the calibration
            // thread match the UI language.
            calibrationMainThread.Start();
        }


        /// <summary>
        /// Asks for confirmation on the UI thread and then calls StopCalibration as a user stop
        /// (status Stopped) that aborts both the temperature reading thread and the main thread. It
        /// does nothing if IsContinueRunningTask returns false.
        /// </summary>
        public virtual void HandleStopCalibration()
        {
            if (IsContinueRunningTask())
            {
                MessageBoxResult result = MessageBoxResult.OK;
                // DispatcherInvoke is used so the modal question runs on the UI thread while the
                // answer is still read synchronously here.
                this.DispatcherInvoke(new Action(() =>
                {
                    result = this.ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONFIRMATION_WHEN_CLOSE_TASK"));
                }));
                // Yes and OK both confirm. OK is also the initial value of result, used if the
                // dialog leaves it unchanged.
                if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
                {
                    StopCalibration(false, true, true);
                }
            }

        }

        /// <summary>
        /// 停止标定
        /// </summary>
        /// <param name="isFinishStop">是否结束停止</param>
        /// <param name="abortReadingTemperatureThread">是否停止显示温度线程</param>
        /// <param name="abortCalibrationMainThread">是否停止主线程</param>
        protected virtual void StopCalibration(bool isFinishStop, bool abortReadingTemperatureThread, bool abortCalibrationMainThread = false)
        {
            // Re-entrancy guard: a second stop request made while one is in progress returns at
            // once. The flag is cleared in finally, so a failed stop does not block later stops.
            if (isStoppingTestProgram)
                return;
            try
            {
                isStoppingTestProgram = true;
                ProgramStatus = TemperatureTestProgramStatus.Stopping;

                //正在进行校准通道
                if (verifyChannelThread != null && verifyChannelThread.IsAlive)
                {
                    // In this branch the timers and threads below are left alone, but panels and
                    // devices are still released after the if/else.
                    verifyChannelThread.Abort();
                }
                else
                {
                    if (AlarmHelper.IsAlarming)
                    {
                        // The alarm stops after half the countdown, using integer division: a
                        // minorTipCountDownSecond of 11 gives a delay of 5 seconds.
                        AlarmHelper.AsyDelayStopAlarm(minorTipCountDownSecond / 2);
                    }
                    // The empty catch lets the stop continue when a timer was never created, for
                    // example when StopCalibration runs before StartCalibration.
                    try
                    {
                        timerThread.Elapsed -= new ElapsedEventHandler(TimerThread_Elapsed);
                        timerThread.Stop();

                        taskTimerThread.Elapsed -= new ElapsedEventHandler(TestTimerThread_Elapsed);
                        taskTimerThread.Stop();
                    }
                    catch { }

                    // The callers choose which threads to abort. HandleStopCalibration aborts
                    // both.
                    if (abortReadingTemperatureThread)
                    {
                        try
                        {
                            if (getTemperatureThread != null && getTemperatureThread.IsAlive)
                            {
                                getTemperatureThread.Abort();
                            }
                        }
                        catch { }
                    }

                    if (abortCalibrationMainThread)
                    {
                        try
                        {
                            if (calibrationMainThread != null && calibrationMainThread.IsAlive)
                            {
                                calibrationMainThread.Abort();
                            }
                        }
                        catch { }
                    }
                }
                // Panels are stopped and their communication instances closed before the shared
                // devices are released.
                OnStoppingTestPanels();
                OnStoppingCalibration();
                // A finished run gets Finished and plays a sound on the UI thread, with any audio
                // error ignored. Any other stop ends as Stopped.
                if (isFinishStop)
                {
                    ProgramStatus = TemperatureTestProgramStatus.Finished;
                    this.DispatcherInvoke(new Action(() =>
                    {
                        try
                        {
                            AudioHelper.PlayMusic();
                        }
                        catch { }
                    }));
                }
                else
                {
                    ProgramStatus = TemperatureTestProgramStatus.Stopped;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // This block runs even if stopping threw. It clears the set point run state, stops
                // TDAP live data and resets every running, controlling and display flag, so the
                // view returns to idle.
                SetSetPointRunState(null);
                if (CalibrationTask.UUTList.Any(t => t.IsTDAPDevice))
                {
                    StopGetLiveData();
                }


                IsRunning = false;
                isStoppingTestProgram = false;
                EnabledStateTime = false;
                IsKeepTemperatureStatus = false;
                IsShowTemperatureControllerPanel = false;
                IsStableOfTemperatureController = false;
                IsControllingTemperature = false;
                // "---" is shown in place of a reading once the run has stopped.
                CurrentTemperatureValueString = "---";
                CoolendTemperatureString = "---";
                this.isAppliedChannelReadingDelay = false;
                IsNotNeedChannels = false;
                IsVerifyingChannel = false;
                IsAutoCollectingOneCycleData = false;
                IsShowTemperatureStandardPanel = false;
                IsShowControlDeviationInfo = false;
            }
        }
        /// <summary>
        /// Releases the devices used by this run. listDevice records each device already handled,
        /// so one object serving in several roles is closed at most once.
        /// </summary>
        public virtual void OnStoppingCalibration()
        {
            try
            {
                List<ConfigurableDevice> listDevice = new List<ConfigurableDevice>();
                if (IsExistAvailableTempController)
                {
                    // In developer mode the temperature controller is not handed back or switched,
                    // and it is not added to listDevice.
                    if (!TemperatureCalTaskManager.Instance.IsDeveloperMode)
                    {
                        BlendTemperatureCalTaskManager blendManager = TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController];
                        if (blendManager != null)
                        {
                            // The view model is removed through the dispatcher, and the count is
                            // read afterwards to decide whether this was the last program sharing
                            // the controller.
                            if (blendManager.BlendTestProgramViewModelList.Contains(this))
                            {
                                this.DispatcherInvoke(new Action(() =>
                                {
                                    blendManager.BlendTestProgramViewModelList.Remove(this);
                                }));

                                // Only the last program using the controller applies the
                                // end-of-test operation, stops process temperature reading and
                                // closes the controller.
                                if (blendManager.BlendTestProgramViewModelList.Count == 0 && WorkingTemperatureController.CommInstance != null)
                                {
                                    if (CalibrationTask.CalStrategySettings != null)
                                    {
                                        // Stop puts the controller in measure mode. If it supports
                                        // rapid cooling and is hotter than its enable temperature,
                                        // it enables rapid cooling and targets that temperature.
                                        // For example, a reading of 150 with an enable temperature
                                        // of 80 sets the target to 80, but only if
                                        // SetRapidCoolingMode returns true.
                                        if (CalibrationTask.CalStrategySettings.OperationAfterTestFinished == TCalSettings.TemperatureCalStrategyOperationAfterTestFinished.Stop)
                                        {
                                            (WorkingTemperatureController.CommInstance as ITemperatureController).SetMeasureMode();
                                            if (WorkingTemperatureController.CommInstance is ISupportRapidCooling)
                                            {
                                                ISupportRapidCooling iCommand = WorkingTemperatureController.CommInstance as ISupportRapidCooling;
                                                if (CurrentTemperature != null && !CurrentTemperature.IsEmpty() && CurrentTemperature > iCommand.EnbaleTemperature)
                                                {
                                                    if (iCommand.SetRapidCoolingMode(true))
                                                        (WorkingTemperatureController.CommInstance as ITemperatureController).SetTargetTemperature(iCommand.EnbaleTemperature);
                                                }

                                            }
                                        }
                                        else if (CalibrationTask.CalStrategySettings.OperationAfterTestFinished == TCalSettings.TemperatureCalStrategyOperationAfterTestFinished.SetTargetTemperature)
                                        {
                                            // SetTargetTemperature drives the controller to the
                                            // strategy's final target, read in the set point unit
                                            // of the calibration settings.
                                            Temperature CoolendTemperature = new Temperature(CalibrationTask.CalStrategySettings.FinalTargetTemperature, CalibrationTask.CalSetting.SetPointUnit);
                                            (WorkingTemperatureController.CommInstance as ITemperatureController).SetTargetTemperature(CoolendTemperature);
                                        }
                                    }
                                    blendManager.StopGetProcessTemperature();
                                    this.DispatcherInvoke(new Action(() =>
                                    {
                                        // The controller's entry is removed from the shared
                                        // dictionary on the UI thread.
                                        TemperatureCalTaskManager.Instance.BlendTaskDictionary.Remove(WorkingTemperatureController);
                                    }));
                                    if (WorkingTemperatureController.CommInstance.DeviceCommInstance != null)
                                    {
                                        // Devices implementing ISharingDevice are not closed here;
                                        // their release is left to UnLockSharingDevice and
                                        // ReleaseSharingDevice in finally.
                                        if (!(WorkingTemperatureController.CommInstance is ISharingDevice))
                                        {
                                            WorkingTemperatureController.CommInstance.LockKeyboard(false);
                                            WorkingTemperatureController.CommInstance.Close();
                                        }
                                    }
                                }
                                else
                                {
                                    // Other programs still share the controller, so the blend
                                    // manager is asked to move to its current point instead of
                                    // closing the device.
                                    blendManager.SetCurrentPoint();
                                }
                            }
                        }
                        this.DispatcherInvoke(new Action(() =>
                        {
                            // Once no task is running at all, any remaining blend entries are
                            // cleared.
                            if (!TemperatureCalTaskManager.Instance.HasTaskRunning())
                                TemperatureCalTaskManager.Instance.BlendTaskDictionary.Clear();
                        }));
                        // The controller is recorded even when it was not closed, so the checks
                        // below skip it if it is the same object.
                        listDevice.Add(WorkingTemperatureController);
                    }
                }
                // The collector is closed only if it has a communication instance and was not
                // already handled as the controller.
                if (HasCommunicationCapability(WorkingMultiChannelTemperatureCollector))
                {
                    if (!listDevice.Contains(WorkingMultiChannelTemperatureCollector) && WorkingMultiChannelTemperatureCollector.CommInstance != null)
                    {
                        if (WorkingMultiChannelTemperatureCollector.CommInstance.DeviceCommInstance != null)
                        {
                            if (!(WorkingMultiChannelTemperatureCollector.CommInstance is ISharingDevice))
                            {
                                WorkingMultiChannelTemperatureCollector.CommInstance.LockKeyboard(false);
                                WorkingMultiChannelTemperatureCollector.CommInstance.Close();
                            }
                        }
                        listDevice.Add(WorkingMultiChannelTemperatureCollector);
                    }
                }

                // Virtual references and thermostats are skipped because they have no real
                // connection to close.
                if (WorkingTemperatureReference != null && WorkingTemperatureReference.CommInstance != null && !WorkingTemperatureReference.CommInstance.IsVirtualed)
                {
                    if (WorkingTemperatureReference.CommInstance != null)
                    {
                        if (!listDevice.Contains(WorkingTemperatureReference) && WorkingTemperatureReference.CommInstance.DeviceCommInstance != null)
                        {
                            if (!(WorkingTemperatureReference.CommInstance is ISharingDevice))
                            {
                                WorkingTemperatureReference.CommInstance.LockKeyboard(false);
                                WorkingTemperatureReference.CommInstance.Close();
                            }
                            listDevice.Add(WorkingTemperatureReference);
                        }
                    }
                }
                if (WorkingThermostat != null && WorkingThermostat.CommInstance != null && !WorkingThermostat.CommInstance.IsVirtualed)
                {
                    if (WorkingThermostat.CommInstance != null)
                    {
                        if (!listDevice.Contains(WorkingThermostat) && WorkingThermostat.CommInstance.DeviceCommInstance != null)
                        {
                            if (!(WorkingThermostat.CommInstance is ISharingDevice))
                            {
                                WorkingThermostat.CommInstance.LockKeyboard(false);
                                WorkingThermostat.CommInstance.Close();
                            }
                            listDevice.Add(WorkingThermostat);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // This block always runs: sharing locks are released, and when
                // MeteorologicalDeviceFunctionEnable is set, communicable device data is stopped
                // before the instances are disposed.
                IsControllingTemperature = false;
                if (CalibrationTask.UUTList.Any(t => t.IsTDAPDevice))
                {
                    StopGetLiveData();
                }

                UnLockSharingDevice();
                ReleaseSharingDevice();
                if (MeteorologicalDeviceFunctionEnable)
                {
                    StopCommunicableDevicesData();
                    Thread.Sleep(500);//防止关闭设备后关闭界面仍然在读取数据导致exception
                    DisposeCommInstances();
                }
            }

        }
        /// <summary>
        /// Stops all DUT test panels in parallel, then closes every communication instance and
        /// disposes those that implement IDisposable. Null entries are skipped.
        /// </summary>
        public virtual void OnStoppingTestPanels()
        {
            DUTTestPanelList.AsParallel().ForAll(p => p.StopTestPanel());
            if (this.CommInstanceDictionary != null)
            {
                foreach (var item in this.CommInstanceDictionary)
                {
                    item.Value?.Close();
                    (item.Value as IDisposable)?.Dispose();
                }
            }
        }

        /// <summary>
        /// 校直通道
        /// </summary>
        public virtual void VerifyChannelData()
        {
            // Precondition: the current set point must require channel verification; otherwise the
            // user is told and no thread is created.
            if (!IsNeedVerifyChannelSettings(CurrentSetPoint))
            {
                this.ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CHANNEL_VERIFICATION_UNNECESSARY"));
                return;
            }
            try
            {
                IsVerifyingChannel = true;
                if (TemperatureCalTaskManager.Instance.IsDeveloperMode)//模拟数据
                {
                    // Developer mode shows a simulated reading from 20 up to just under 20.067
                    // (NextDouble() / 15 + 20) in the set point unit.
                    CurrentTemperature = new Temperature(new Random().NextDouble() / 15d + 20d, Unit.Parse(CurrentSetPoint.Unit));
                }
                // Each setup step that returns false ends the thread early. The finally block
                // still runs AfterVerifyCollectDataProcess, which restores the NoStartup status
                // and releases the locks.
                verifyChannelThread = new Thread(() =>
                {
                    try
                    {
                        ProgramStatus = TemperatureTestProgramStatus.Initializing;

                        InitCurrentSetPoint(true);
                        if (!ValidateAndInitializeTestSolution())
                        {
                            return;
                        }

                        if (!InitializeCurrentSetPointChannelProfile())
                            return;

                        if (CalibrationTask.UUTList.Any(t => t.IsTDAPDevice))
                        {
                            StartGetLiveData();
                        }
                        if (!BeforeVerifyCollectDataProcess())
                            return;
                        //在自动采集数据被勾选后，不管是否采集TDAP数据都锁定标准器
                        if (this.IsLockSharingDeviceWhenCollectingData())
                        {
                            ProgramStatus = TemperatureTestProgramStatus.ChannelVerifing;
                            // Polls every 0.7 seconds. The loop ends either when the lock is taken
                            // or when IsTaskRunning turns false, and the channel reading that
                            // follows runs in both cases.
                            while (!LockSharingDevice())
                            {
                                Cal2.Util.DispatcherSleeper.Sleep(0.7);
                                if (!IsTaskRunning())
                                {
                                    break;
                                }
                            }
                        }

                        VerifyCollectDataProcess(CurrentSetPoint);// 读通道
                    }
                    catch (Exception e)
                    {
                        Cal2Logger.Instance.Exception(e);
                    }
                    finally
                    {
                        AfterVerifyCollectDataProcess();
                        if (CalibrationTask.UUTList.Any(t => t.IsTDAPDevice))
                        {
                            StopGetLiveData();
                        }
                    }
                });
                verifyChannelThread.IsBackground = true;
                verifyChannelThread.Name = "verifyChannelThread";

                //设置UI线程语言环境
                LanguageHelper.Instance.SetNonUIThreadCulture(verifyChannelThread);
                verifyChannelThread.Start();
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
        }


        /// <summary>
        /// Hook run before channel reading; returning false skips the reading. The default always
        /// proceeds.
        /// </summary>
        protected virtual bool BeforeVerifyCollectDataProcess()
        {
            return true;
        }

        /// <summary>
        /// Restores the state changed by verification: unlocks the collector keyboard, sets the
        /// status back to NoStartup and releases the sharing device lock.
        /// </summary>
        protected virtual void AfterVerifyCollectDataProcess()
        {
            if (HasCommunicationCapability(WorkingMultiChannelTemperatureCollector))
            {
                WorkingMultiChannelTemperatureCollector.CommInstance.LockKeyboard(false);
            }
            ProgramStatus = TemperatureTestProgramStatus.NoStartup;
            IsVerifyingChannel = false;
            UnLockSharingDevice();
            ReleaseSharingDevice();
        }

        /// <summary>
        /// Toolbar entry point; it passes true so the configuration knows it was opened from the
        /// toolbar.
        /// </summary>
        public void MuiltiChannelSetting()
        {
            MuiltiChannelSetting(true);
        }
        /// <summary>
        /// Restores the set point's channel configuration and the cold-end channel before opening
        /// the acquisition channel configuration, so the dialog starts from current settings.
        /// </summary>
        private void MuiltiChannelSetting(bool isToolbarButton)
        {
            RecoverCurrentSetPointChannelConfig();
            SetCoolendChannelConfig();
            ConfigDataAcquisitionChannel(isToolbarButton);
        }
    }




}
