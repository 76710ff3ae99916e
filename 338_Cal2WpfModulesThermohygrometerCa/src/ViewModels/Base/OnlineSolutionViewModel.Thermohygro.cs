/*
 * Runs an online thermohygrometer calibration session for one test solution, alongside the rest of
 * the partial view model. StartCalibration checks permission and that a set point exists, then
 * starts Calibrate on a background thread. Calibrate loops over set points until GetNextSetPoint
 * returns null, and ends through StopCalibration. StopCalibration calls DisposeDevice, which puts
 * the generators into standby before it closes their connections. The members share RunningStatus,
 * IsRunning, the three thread fields, DataLines, DigitalDUTPanelList and TestProgramViewModels.
 * The remaining members are UI commands for tasks, communication settings, manual control and
 * chart lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using Cal2.Device.Base.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Thermohygrometer;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.Business;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Program;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DataAccess;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase.Views;
using Cal2.Util;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase;
using System.Threading;
using Cal2.Wpf.Modules.DataProgramBase.Views;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Metro.Controls;
using System.Windows;
using Selbera.DynamicDataDisplay.Controls.Points;
using Selbera.DynamicDataDisplay.Controls.Lines;
using Selbera.DynamicDataDisplay.Controls.Common;
using System.Xml.Linq;
using Selbera.Domain;
using Cal2.DomainModel.Calibration.Profiles;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Base
{
    public partial class OnlineSolutionViewModel : Windows.Mvvm.ViewModel, ILockSharingDeviceViewModel
    {
        /// <summary>
        /// Syncs DataLines with the DUT panels on the dispatcher thread. A shown panel's line
        /// replaces the entry with the same Name, or is added if no entry has it. A hidden panel's
        /// entry is removed by name.
        /// </summary>
        public void RefreshDutDataLine()
        {
            this.DispatcherInvoke(new Action(() =>
            {
                foreach (ThermohygrometerDUTTestPanel digitalDUTTestPanel in this.DigitalDUTPanelList)
                {
                    if (digitalDUTTestPanel.IsShowDataLine)
                    {
                        for (int i = 0; i < this.DataLines.Count; i++)
                        {
                            // If the panel has no DataLine, `?.Name` yields null, which matches
                            // any entry whose Name is null.
                            if (this.DataLines[i].Name == digitalDUTTestPanel.DataLine?.Name)
                            {
                                this.DataLines[i] = digitalDUTTestPanel.DataLine;
                                break;
                            }
                        }
                        // After a replacement the instance is already in the list, so this adds
                        // only lines that were not present. A null DataLine is never added.
                        if (!this.DataLines.Contains(digitalDUTTestPanel.DataLine) && digitalDUTTestPanel.DataLine != null)
                        {
                            this.DataLines.Add(digitalDUTTestPanel.DataLine);
                        }
                    }
                    else
                    {
                        for (int i = this.DataLines.Count - 1; i > 0; i--)
                        {
                            if (this.DataLines[i].Name == digitalDUTTestPanel.DataLine?.Name)
                            {
                                this.DataLines.Remove(this.DataLines[i]);
                                break;
                            }
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// The password check runs only when the profile requires it in calibration. The cancelled
        /// permission dialog returns without touching any state.
        /// </summary>
        public void StartCalibration()
        {
            //检查权限
            if (GlobalParam.Instance.ProfileParameterDisplay.IsPasswordRequiredInCalibration)
            {
                if (!PermissionHelper.PermissionValidation(MyViewWindow.Title))
                {
                    return;
                }
            }
            // This call only confirms that at least one set point exists before a thread is
            // created. Calibrate calls GetNextSetPoint again at the top of its loop.
            CurrentSetPoint = GetNextSetPoint();
            if (CurrentSetPoint == null)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_UNVALID_SETPOINT"));
                return;
            }

            // A background thread does not keep the process alive on exit. Its culture is set
            // through LanguageHelper before Start, because the culture must be set before the
            // thread runs.
            calibrationMainThread = new Thread(Calibrate);
            calibrationMainThread.IsBackground = true;
            calibrationMainThread.Name = "calibrationMainThread";
            LanguageHelper.Instance.SetNonUIThreadCulture(calibrationMainThread);
            calibrationMainThread.Start();
        }

        #region 格式化读取温度线程

        /// <summary>
        /// Calibrate calls this once per set point. The IsAlive checks let the reader threads
        /// started at the first set point keep running instead of being duplicated.
        /// </summary>
        private void StartGetPresentData()
        {
            if (this.getPVDataThread == null || !this.getPVDataThread.IsAlive)
            {
                this.getPVDataThread = new System.Threading.Thread(GetPVData);
                this.getPVDataThread.IsBackground = true;
                this.getPVDataThread.Name = "getPVDataThread";
                LanguageHelper.Instance.SetNonUIThreadCulture(this.getPVDataThread);
                this.getPVDataThread.Start();
            }
            if (this.getREFDataThread == null || !this.getREFDataThread.IsAlive)
            {
                this.getREFDataThread = new System.Threading.Thread(GetREFData);
                this.getREFDataThread.IsBackground = true;
                this.getREFDataThread.Name = "getREFDataThread";
                LanguageHelper.Instance.SetNonUIThreadCulture(this.getREFDataThread);
                this.getREFDataThread.Start();
            }
        }
        #endregion

        /// <summary>
        /// Body of calibrationMainThread. It saves pending communication settings, resets run state
        /// and starts the timer, then verifies the devices. After that it drives one set point per
        /// loop iteration until none is left. Every failure path ends in StopCalibration with
        /// abortMainThread false, because this code already runs on the thread that flag would
        /// abort.
        /// </summary>
        private void Calibrate()
        {
            try
            {
                //保存通讯参数
                if (this.IsOpenCommSettingPanel)
                {
                    SaveCommunicationConfig();
                }

                // Stays false when the loop is left by a device error, so the run ends as Stopped,
                // not Finished.
                bool isFinished = false;

                RunningStatus = SolutionRunningStatusType.Initializing;
                IsRunning = true;
                IsPausing = false;//启动
                RunTime = TimeSpan.Zero;
                timer.Start();

                InitializeChart();

                // If communication fails, the reader threads are stopped (second argument true)
                // and the method returns. No set point has been applied at this point.
                if (!VerifyTestSolutionCommunication())
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_DEVICEINITIALIZEFAILED"));
                    StopCalibration(false, true, false);
                    return;
                }

                // Channel configuration is only verified when a multi-channel collector is part of
                // the solution.
                if (this.WorkingMultiChannelTemperatureCollector != null)
                {
                    if (!VerifyChannelSettingAndConfig())
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FAILED_VERIFY_CHANNEL_CONFIG"));
                        StopCalibration(false, true, false);
                        return;
                    }
                }

                if (this.DigitalDUTPanelList != null && this.DigitalDUTPanelList.Count > 0)
                {
                    // The scan runs with false here, while the UI command overload passes true. A
                    // failed scan stops the run before any set point.
                    if (!AutoScanConfigurableDevices(false))
                    {
                        StopCalibration(false, true, false);
                        return;
                    }

                    // Chart lines of the DUT panels are created on the dispatcher thread.
                    this.DispatcherInvoke(new System.Action(() =>
                    {
                        foreach (ThermohygrometerDUTTestPanel dutPanel in this.DigitalDUTPanelList)
                        {
                            dutPanel.InitChartLine();
                        }
                    }));
                }

                //for crossover
                foreach (var program in TestProgramViewModels)
                {
                    // Updates the environment range info of every program's profile once, before
                    // the first set point.
                    GlobalDAO.UpdateEnvironmentRangeInfo(program.CalibrationTask.CalProfile, false);
                }

                // Each pass takes one set point. GetNextSetPoint returning null is the only path
                // that marks the run as finished.
                while (true)
                {
                    CurrentSetPoint = GetNextSetPoint();
                    if (CurrentSetPoint == null)
                    {
                        isFinished = true;
                        break;
                    }
                    // If the generators cannot be driven to the set point, the loop is abandoned.
                    // StopCalibration below then runs with isFinished still false.
                    if (!SetTargetSetPoint(CurrentSetPoint))
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DEVICEERROR_AUTOSTOP"));
                        break;
                    }

                    #region 设置检测程序的状态

                    // Only stopped or not-started programs are moved to WaitingForControl.
                    // Programs already in another state keep it.
                    foreach (var program in this.TestProgramViewModels)
                    {
                        if (program.ProgramStatus == TestProgramStatusType.Stopped
                            || program.ProgramStatus == TestProgramStatusType.NotStarted)
                            program.ProgramStatus = TestProgramStatusType.WaitingForControl;
                    }
                    #endregion


                    // Reference and present-value reader threads and the DUT panel readers are
                    // started before the programs begin. This way readings flow when program
                    // calibration starts.
                    StartGetPresentData();

                    if (this.DigitalDUTPanelList != null
                        && this.DigitalDUTPanelList.Count > 0)
                    {
                        foreach (ThermohygrometerDUTTestPanel dutPanel in this.DigitalDUTPanelList)
                        {
                            dutPanel.StarReadingData();
                        }
                    }

                    //获取传感器Index
                    GetControllerIndex();

                    //启动数据采集
                    BeginDataCollector();


                    RunningStatus = SolutionRunningStatusType.Running;
                    // Only the programs that belong to the current set point are started. The
                    // others keep the WaitingForControl status set above.
                    foreach (var program in this.CurrentSetPointTestProgramViewModels)
                    {
                        program.StartCalibration();
                    }

                    bool isProgramFinished = false;
                    // Polls with DispatcherSleeper.Sleep(0.5) until every current program reports
                    // IsFinishedCurrentSetPoint. With no current programs, All returns true and
                    // the loop exits after one sleep.
                    do
                    {
                        DispatcherSleeper.Sleep(0.5);

                        isProgramFinished = CurrentSetPointTestProgramViewModels.All<ThermohygrometerTestProgramViewModelBase>(t => t.IsFinishedCurrentSetPoint);
                    } while (!isProgramFinished);
                }
                //正常完成
                StopCalibration(false, true, isFinished);
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                // Any other error stops the run as unfinished, then logs the exception.
                StopCalibration(false, true, false);
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Asks for confirmation only while a run is active and not already stopping. This means a
        /// second stop request during shutdown gets no prompt.
        /// </summary>
        public void HandleStopCalibration()
        {
            if (IsRunning && RunningStatus != SolutionRunningStatusType.Stopping)
            {
                var result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONFIRMATION_WHEN_CLOSE_TASK"));
                if (result == System.Windows.MessageBoxResult.Yes || result == System.Windows.MessageBoxResult.OK)
                {
                    //停止掉Task
                    StopCalibration(true, true, false);
                }
            }
        }

        /// <summary>
        /// Reopens the solution configuration dialog. On confirmation, it rebuilds communication
        /// state around the DUT panels.
        /// </summary>
        public void VerifyCommunication()
        {
            try
            {
                var solutionConfigurationViewModel = new Wpf.Modules.TestSolutions.ViewModels.NewTestSolutionConfigurationViewModel(this.WorkingSolution);
                bool? result = this._uiVisualizer.ShowDialog("Cal2UI_TestSolutions_NewTestSolutionConfigurationView",
                    solutionConfigurationViewModel, MyViewWindow);
                if (result.HasValue && result.Value)
                {
                    //删除DUT
                    foreach (var program in this.TestProgramViewModels)
                    {
                        // DUT panels are removed (true) before the solution, lines and devices are
                        // rebuilt. They are re-added (false) only after
                        // InitializeCommunicableDUTDevice has run.
                        this.InializeDigitalDUTPanelList(program, true);
                    }
                    InitializeWorkingSolution();
                    InitializeCommunicationLines();
                    InitializeCommunicableDUTDevice();
                    //加回DUT
                    foreach (var program in this.TestProgramViewModels)
                    {
                        this.InializeDigitalDUTPanelList(program, false);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Shared shutdown path. abortMainThread aborts calibrationMainThread, so only callers on
        /// other threads pass true. abortReadTempThread stops the reader threads and DUT panel
        /// reading. isFinished chooses the final Finished or Stopped status.
        /// </summary>
        private void StopCalibration(bool abortMainThread, bool abortReadTempThread, bool isFinished)
        {
            // Stopping is set first, so HandleStopCalibration no longer prompts while the shutdown
            // runs.
            RunningStatus = SolutionRunningStatusType.Stopping;

            // Devices go to standby and their connections close before the programs and threads
            // are stopped.
            DisposeDevice();

            timer.Stop();
            try
            {
                foreach (var program in TestProgramViewModels)
                {
                    // Each program is stopped with isFinished passed through. abortMainThread is
                    // also passed on as the program's own abort flag.
                    program.StopCalibration(false, abortMainThread, isFinished);
                }
                if (abortReadTempThread)
                {
                    // The errors from aborting the reader threads or stopping the panels are
                    // swallowed here, so the main-thread abort and the finally block still run.
                    try
                    {
                        if (this.getPVDataThread != null && this.getPVDataThread.IsAlive)
                        {
                            this.getPVDataThread.Abort();
                        }
                        if (this.getREFDataThread != null && this.getREFDataThread.IsAlive)
                        {
                            this.getREFDataThread.Abort();
                        }
                        if (this.DigitalDUTPanelList != null && this.DigitalDUTPanelList.Count > 0)
                        {
                            foreach (ThermohygrometerDUTTestPanel dutPanel in this.DigitalDUTPanelList)
                            {
                                dutPanel.StopReadingData();
                            }
                        }
                    }
                    catch
                    {
                        //　暂时不知为何导致异常
                    }
                }
                // The main thread is aborted last, after programs and readers are stopped.
                if (abortMainThread)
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
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // The finally block runs even if stopping a program throws. It always leaves the
                // view model not running, with all live readings and the current set point
                // cleared.
                if (isFinished)
                    this.RunningStatus = SolutionRunningStatusType.Finished;
                else
                    this.RunningStatus = SolutionRunningStatusType.Stopped;
                this.IsRunning = false;
                this.IsCollectingData = false;
                IsOpenAddUUTMenu = false;
                IsShowThermohygroBoxPanel = false;
                this.CurrentTemperature = null;
                this.CurrentHumidity = null;
                this.CurrentDewpoint = null;
                this.ReferenceTemperature = null;
                this.ReferenceHumidity = null;
                this.ReferenceDewpoint = null;
                CurrentSetPoint = null;
                this.CurrentTestItemProcessBindingString = "";
            }
        }
        /// <summary>
        /// ManualStandby runs first, because it only acts on generators whose connection is still
        /// online. The connections are closed after that. All steps share one try, so an exception
        /// logs and skips the remaining closes and the sharing-device release.
        /// </summary>
        private void DisposeDevice()
        {
            try
            {
                ManualStandby();
                if (this.WorkingTemperatureGenerator != null
                    && this.WorkingTemperatureGenerator.CommInstance != null
                    && this.WorkingTemperatureGenerator.CommInstance.Online)
                    this.WorkingTemperatureGenerator.CommInstance.Close();
                if (this.WorkingHumidityGenerator != null
                    && this.WorkingHumidityGenerator.CommInstance != null
                    && this.WorkingHumidityGenerator.CommInstance.Online)
                    this.WorkingHumidityGenerator.CommInstance.Close();
                if (this.WorkingDewpointGenerator != null
                    && this.WorkingDewpointGenerator.CommInstance != null
                    && this.WorkingDewpointGenerator.CommInstance.Online)
                    this.WorkingDewpointGenerator.CommInstance.Close();
                if (this.WorkingTemperatureReference != null
                    && this.WorkingTemperatureReference.CommInstance != null
                    && this.WorkingTemperatureReference.CommInstance.Online)
                    this.WorkingTemperatureReference.CommInstance.Close();
                if (this.WorkingHumidityReference != null
                    && this.WorkingHumidityReference.CommInstance != null
                    && this.WorkingHumidityReference.CommInstance.Online)
                    this.WorkingHumidityReference.CommInstance.Close();
                if (this.WorkingDewpointReference != null
                    && this.WorkingDewpointReference.CommInstance != null
                    && this.WorkingDewpointReference.CommInstance.Online)
                    this.WorkingDewpointReference.CommInstance.Close();

                // The multi-channel collector is released from the sharing manager for this view
                // model, but only when the manager knows it as a shared device.
                if (this.WorkingMultiChannelTemperatureCollector != null)
                {
                    SharingDevice sharingDevice = SharingDeviceManager.Instance.FindSharingDevice(this.WorkingMultiChannelTemperatureCollector);
                    if (sharingDevice != null)
                    {
                        //清除共享设备占有情况
                        SharingDeviceManager.Instance.ReleaseSharingDeviceTask(new List<ConfigurableDevice>() { this.WorkingMultiChannelTemperatureCollector }, this);
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Forces data collection at the current set point after a countdown question whose preset
        /// result is No. It is refused while the solution is still initializing.
        /// </summary>
        public void CollectData()
        {
            if (this.RunningStatus == SolutionRunningStatusType.Initializing)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_INITIALIZING"));
                return;
            }
            var result = ACalMessageBox.ShowQuestionWithCountDown(
               LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
               LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COLLECTDATA_FORCE"),
               MessageBoxResult.No, 10);
            if (result == System.Windows.MessageBoxResult.Yes || result == System.Windows.MessageBoxResult.OK)
            {
                //lock the channel
                bool isLockSuccess = SharingDeviceManager.Instance.LockSharingDevice(new List<ConfigurableDevice>() { this.WorkingMultiChannelTemperatureCollector }, this);
                foreach (var program in this.CurrentSetPointTestProgramViewModels)
                {
                    // Programs that are not running, or that have already finished this set point,
                    // are left untouched.
                    if (!program.IsRunning || program.IsFinishedCurrentSetPoint)
                    {
                        continue;
                    }
                    // A program already collecting only gets the force flag. Its stability phase
                    // and status are not changed.
                    if (program.IsCollectingData)
                    {
                        program.IsForceCollectData = true;
                    }
                    else
                    {
                        // Stability keeping is ended before the force flag is set, so the program
                        // moves straight to collection. If it needs channels and the lock failed,
                        // it waits as WaitingCollectionDevice instead.
                        program.EndKeepStability();
                        program.IsForceCollectData = true;
                        if (program.IsNeedChannels && !isLockSuccess)
                        {
                            program.ProgramStatus = TestProgramStatusType.WaitingCollectionDevice;

                        }
                        else
                        {
                            program.ProgramStatus = TestProgramStatusType.CollectingData;
                        }
                    }
                }
                // The solution status becomes CollectingData even when no program was changed by
                // the loop.
                RunningStatus = SolutionRunningStatusType.CollectingData;
            }
        }



        public void OpenAddTaskMenu()
        {
            IsOpenAddUUTMenu = !IsOpenAddUUTMenu;
        }

        /// <summary>
        /// The new task is preset to the current UUT type and this solution. The solution is locked
        /// in the dialog, so the task cannot be bound to another one.
        /// </summary>
        public void NewTask()
        {
            var task = new ThermohygrometerCalTask() { UUTType = this.CurrentUUTType };
            task.CalProfile.SubscribedTestSolution = this.WorkingSolution;
            task.CalProfile.TestSolutionID = this.WorkingSolution.SolutionID;
            var newCalTaskVM = new NewThermohygrometerCalTaskViewModel(task, false, this.IsRunning, this.IsOnlySupportHumiditySensor);
            newCalTaskVM.SelectedTestSolution = newCalTaskVM.AvailableTestSolutionList.FirstOrDefault(t => t.ID == this.WorkingSolution.SolutionID);
            newCalTaskVM.IsLockTestSolution = true;
            bool? result = this._uiVisualizer.ShowDialog("Cal2UINewThermohygrometerCalTaskView",
                newCalTaskVM, MyViewWindow);
            if (result.HasValue && result.Value)
            {
                if (AddCalibrationTask(newCalTaskVM.Task))
                {
                }

                // The dialog view model is disposed only on the confirmed path.
                newCalTaskVM.Dispose();
            }
        }

        /// <summary>
        /// Adds the tasks picked in the task list. Tasks whose TaskID is already loaded are skipped
        /// and their names gathered for one message. Each new task is reloaded by ID before it is
        /// added.
        /// </summary>
        public void BrowseTask()
        {
            var view = new TaskListViewModel(this.WorkingSolution.TestSolution, this.CurrentUUTType, this.IsOnlySupportHumiditySensor);
            bool? result = this._uiVisualizer.ShowDialog("Cal2.Wpf.Modules.ThermohygrometerCalBase.Views.TaskListView",
                view, MyViewWindow);
            if (result.HasValue && result.Value)
            {
                string msg = string.Empty;

                foreach (var task in view.SelectedThermohygrometerTaskList)
                {
                    if (this.TestProgramViewModels.Any(t => t.CalibrationTask.TaskID == task.TaskID))
                    {
                        msg += task.TaskName + ",";
                    }
                    else
                        AddCalibrationTask(CalibrationTaskDataDAO.GetThermohygrometerCalTaskByID(task.TaskID));
                }
                if (!string.IsNullOrEmpty(msg))
                {
                    // Substring drops the trailing comma. For example, "A,B," becomes "A,B"
                    // between the two localized fragments.
                    msg = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TASK") + ":" + msg.Substring(0, msg.Length - 1) + LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_EXIST");
                    ACalMessageBox.ShowInfo(msg);
                }
                view.Dispose();
            }
        }

        /// <summary>
        /// Devices are disposed only when the manager actually closed the solution. A refused close
        /// leaves the connections open.
        /// </summary>
        public void CloseTestProgram()
        {
            bool isClosed = OnlineSolutionsManager.Instance.CloseOnlineSolution(this);
            if (isClosed)
            {
                DisposeDevice();
            }
        }

        public void ShowThermohygroBoxControlPanel()
        {
            this.IsShowThermohygroBoxPanel = !this.IsShowThermohygroBoxPanel;
        }

        /// <summary>
        /// Puts each generator into standby. This happens only when the generator exists, has a
        /// connection and communication capability, is online, and its connection implements the
        /// matching controller interface. A generator failing any check is skipped without error.
        /// </summary>
        public void ManualStandby()
        {
            if (this.WorkingTemperatureGenerator != null
                && this.WorkingTemperatureGenerator.CommInstance != null
                && HasCommunicationCapability(this.WorkingTemperatureGenerator)
                && this.WorkingTemperatureGenerator.CommInstance.Online)
            {
                var tempGenerator = this.WorkingTemperatureGenerator.CommInstance as IThermoController;
                if (tempGenerator != null)
                    tempGenerator.StandbyThermoControl();
            }

            if (this.WorkingHumidityGenerator != null
                && this.WorkingHumidityGenerator.CommInstance != null
                && HasCommunicationCapability(this.WorkingHumidityGenerator)
                && this.WorkingHumidityGenerator.CommInstance.Online)
            {
                var humGenerator = this.WorkingHumidityGenerator.CommInstance as IHygroController;
                if (humGenerator != null)
                    humGenerator.StandbyHygroControl();
            }
            if (this.WorkingDewpointGenerator != null
                && this.WorkingDewpointGenerator.CommInstance != null
                && HasCommunicationCapability(this.WorkingDewpointGenerator)
                && this.WorkingDewpointGenerator.CommInstance.Online)
            {
                var dewGenerator = this.WorkingDewpointGenerator.CommInstance as IDewpointController;
                if (dewGenerator != null)
                    dewGenerator.StandbyDewpointControl();
            }
        }

        public void ManualControl()
        {
            // A null manual humidity becomes NaN. ManualTargetTemperature must have a value,
            // because the cast from a nullable without one throws InvalidOperationException.
            double humidity = ManualTargetHumidity == null ? double.NaN : (double)ManualTargetHumidity;
            SetTargetSetPoint(new Temperature((double)ManualTargetTemperature, TemperatureUnit), new Humidity(humidity, HumidityUnit));
        }

        protected void CommunicationSetting()
        {
            this.IsOpenCommSettingPanel = true;
        }

        /// <summary>
        /// For each panel that has a device, its line number and device key are stored on its
        /// UUTInfo. They are copied to the first program panel with the same DutName, and the
        /// search stops at that program. Every program's task is then saved and its auto-collect
        /// status refreshed.
        /// </summary>
        protected void SaveCommunicationConfig()
        {
            foreach (ThermohygrometerDUTTestPanel p in this.DigitalDUTPanelList)
            {
                if (p.CommunicableDUTDevice == null)
                {
                    continue;
                }
                // The line number is stored as a string, or null when the panel has no
                // communication line.
                p.UUTInfo.CommunicationLineNo = p.CommunicationLine?.No.ToString();
                p.UUTInfo.CommunicableDUTDevicePrimaryKey = p.CommunicableDUTDevice?.PrimaryKey;

                foreach (var program in this.TestProgramViewModels)
                {
                    bool isFind = false;
                    foreach (var dutPanel in program.DUTTestPanelList)
                    {
                        if (p.DutName == dutPanel.DutName)
                        {
                            dutPanel.CommunicableDUTDevice = p.CommunicableDUTDevice;
                            dutPanel.CommunicationLine = p.CommunicationLine;
                            isFind = true;
                            break;
                        }
                    }
                    if (isFind)
                    {
                        break;
                    }
                }
            }
            foreach (var program in this.TestProgramViewModels)
            {
                CalibrationTaskDataDAO.SaveThermohygrometerTask(program.CalibrationTask);
                program.RefreshIsAutoCollectProcessStatus();
            }

            this.IsOpenCommSettingPanel = false;
            // Raised because closing the settings panel changes what IsShowAutoReadingPanel
            // reports.
            this.RaisePropertyChanged(() => this.IsShowAutoReadingPanel);
        }

        /// <summary>
        /// Command overload, which scans with true. Calibrate calls the same scan with false.
        /// </summary>
        protected void AutoScanConfigurableDevices()
        {
            AutoScanConfigurableDevices(true);
        }

        /// <summary>
        /// After a Yes answer, the chosen device model is assigned to every DUT panel in
        /// DigitalDUTPanelList.
        /// </summary>
        protected void SetDeviceModeToOtherTestPanel(object obj)
        {
            var communicableDevice = obj as CommunicableDUTDeviceInfo;
            if (obj == null) return;
            var messageResult = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_APPLY_DEVICEMODE"));
            if (messageResult == MessageBoxResult.Yes)
            {
                this.DigitalDUTPanelList.ToList().ForEach((t) =>
                {
                    t.CommunicableDUTDevice = communicableDevice; ;
                });
            }
        }

    }
}
