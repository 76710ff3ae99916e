/*
 * Drives a temperature calibration program's task setup, its temperature control and its record
 * upload from the view model. InitializeTestProgram sets up commands, status and calibration mode.
 * InitialCalibrationTask then loads each point's test solution, picks the current set point,
 * rebuilds the DUT test panels and starts a fresh task log, and the configuration dialogs rerun it
 * after the user confirms. Automatic temperature control opens the working controller's
 * communication and checks the set point against control ranges cached in shared fields. It then
 * drives the controller on a separate thread. Rate changes go into a locked list that one
 * background thread drains, so only the newest value is sent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Temperatures.SolutionDevice;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Modules.TemperatureCalBase.Helper;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TemperatureCalBase.Views;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using System.Collections.Concurrent;
using Cal2.Wpf.Modules.TestSolutions.Views;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System.Threading;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.UserPlugs.UserPlugsBase;
using System.Windows.Controls;
using Cal2.Device.Interfaces.MultiMedia;
using System.ComponentModel.Composition;
using Cal2.Wpf.Business.ViewModels;
using System.Windows.Threading;
using Cal2.Util;
using Cal2.DomainModel.Calibration.TCalTaskLog;
using System.Data.SqlTypes;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        #region Test Solution Configuration

        /// <summary>
        /// Config current test solution
        /// </summary>
        public void ConfigCurrentTestSolution()
        {
            // Any exception from the dialog, the reload or the reinitialization goes to
            // ExceptionHelper instead of escaping to the caller.
            try
            {
                NewTestSolutionConfigurationViewModel viewModel = null;

                // A current set point takes precedence: its own subscribed test solution is
                // edited, and it is stamped with the task's UUT type ID before the dialog opens.
                if (this.CurrentSetPoint != null)
                {
                    this.CurrentSetPoint.SubscribedTestSolution.UUTTypeID = this.CalibrationTask.UUTType.UUTTypeID;
                    viewModel = new NewTestSolutionConfigurationViewModel(this.CurrentSetPoint.SubscribedTestSolution);
                }
                else
                {
                    // Without a current set point, the profile-level test solution is used only
                    // outside advanced config mode; otherwise viewModel stays null.
                    if (!this.CalibrationTask.CalProfile.IsAdvancedConfigMode && this.CalibrationTask.CalProfile.SubscribedTestSolution != null)
                    {
                        this.CalibrationTask.CalProfile.SubscribedTestSolution.UUTTypeID = this.CalibrationTask.UUTType.UUTTypeID;
                        viewModel = new NewTestSolutionConfigurationViewModel(this.CalibrationTask.CalProfile.SubscribedTestSolution);
                    }
                }

                bool? result = ShowSubWindow(_uiVisualizer, "Cal2UI_TestSolutions_NewTestSolutionConfigurationView", viewModel);

                // Only an explicit OK reloads anything. The sharing device is released first, then
                // the task is re-read from storage with both flags true, so InitialCalibrationTask
                // rebuilds points and panels from the saved configuration rather than the
                // in-memory task.
                if (result.HasValue && result.Value)
                {
                    ReleaseSharingDevice();
                    this.CalibrationTask = CalibrationTaskDataDAO.GetTaskByID(CalibrationTask.TaskID, true, true);
                    InitialCalibrationTask();
                }
            }
            catch (Exception exception)
            {
                ExceptionHelper.HandleException(exception);
            }
            finally
            {
                // Raised in finally so the sharing-mode text and tooltip refresh whether the
                // dialog was confirmed, cancelled or threw.
                RaisePropertyChanged("DeviceSharingModeStr");
                RaisePropertyChanged("DeviceSharingModeToolTip");
            }
        }

        #endregion

        #region ConfigParameter

        /// <summary>
        /// 变更检定点配置参数
        /// </summary>
        private void ConfigControlTemperatureParameter()
        {
            // The settings are cloned so the dialog edits a copy; cancelling leaves
            // CalibrationTask.CalSetting unchanged.
            TemperatureCalibrationSettings temperatureCalibrationSettings = CloneHelper.CloneSerialiableObject(CalibrationTask.CalSetting);
            NewTemperatureUUTCalParameterViewModel calParameterViewModel = new NewTemperatureUUTCalParameterViewModel(CalibrationTask.UUTType, CalibrationTask.CalConfiguration, temperatureCalibrationSettings, false);
            calParameterViewModel.IsControlParameterEditMode = true;
            // The HART section is shown only when the task calibrates a HART transmitter, and the
            // same flag later decides whether the process value is pushed.
            calParameterViewModel.IsShowHartSetting = CalibrationTask.IsCalibrationHARTTransmitter();
            bool? result = ShowSubWindow(_uiVisualizer, "Cal2UI_Temperature_UUTCalParameter_Edit_View", calParameterViewModel);
            if (result.HasValue && result.Value)
            {
                // The task's settings are replaced only when the dialog returned a parameter with
                // a non-null setting.
                if (calParameterViewModel.UUTParameter != null && calParameterViewModel.UUTParameter.CalibrationSetting != null)
                {
                    CalibrationTask.CalSetting = calParameterViewModel.UUTParameter.CalibrationSetting;
                    // Reinitialization runs only after a successful save. If the save fails, the
                    // points and panels stay as they were, while CalSetting already holds the new
                    // value.
                    if (CalibrationTaskDataDAO.Save(CalibrationTask))
                    {
                        //保存成功后，重新初始化标准维护信息
                        ReleaseSharingDevice();
                        InitialCalibrationTask();
                        // The HART process value is set after InitialCalibrationTask, so it
                        // applies to the rebuilt task state.
                        if (calParameterViewModel.IsShowHartSetting)
                            CalibrationTask.SetHARTTransmitterProcessValue();
                    }
                }
            }

            // Disposed on every path, whether the dialog was confirmed or cancelled.
            calParameterViewModel.Dispose();
            calParameterViewModel = null;
        }
        #endregion

        #region DataCollectionPanel
        private void OpenCollectionPanel()
        {
            //能打开采集区即表明显示数据采集区
            IsOpenDataCollectionPanel = true;
        }
        #endregion

        #region Temperature control

        /// <summary>
        /// 自动控温
        /// </summary>
        private void ExecuteAutoControlTemperature()
        {
            // Developer mode skips all hardware control.
            if (TemperatureCalTaskManager.Instance.IsDeveloperMode)
                return;

            // Nothing happens unless the controller has communication capability and its comm
            // instance can be created. The port is then initialized from the current config and
            // opened; if opening fails, an error is shown and no control starts.
            if (HasCommunicationCapability(WorkingTemperatureController))
            {
                if (WorkingTemperatureController.CreateCommInstance())
                {
                    WorkingTemperatureController.CommInstance.InitializeCommunication(WorkingTemperatureController.CurrentCommunicationConfig);
                    if (!WorkingTemperatureController.CommInstance.Open())
                    {
                        ShowModalError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_COMMUNICATION_ANOMALY"));
                        return;
                    }
                    // Set only after the port opened successfully.
                    IsExistAvailableTempController = true;

                    // The requested value comes from CustomSetPointTemperature but takes its unit
                    // from the current set point's bound temperature. Every range below is
                    // converted into that same unit before comparison.
                    var _setPoint = new Temperature(CustomSetPointTemperature, this.CurrentSetPoint.BindingCalPointTemperature.Unit);

                    // Devices implementing IAdaptiveCommandDevice skip all range checks.
                    if (!(WorkingTemperatureController.CommInstance is IAdaptiveCommandDevice))
                    {
                        // Ranges are fetched only when ControlTemperatureRange is null or empty.
                        // Once filled, the ranges cached in these fields are reused by later
                        // calls.
                        if (ControlTemperatureRange == null || ControlTemperatureRange.IsEmpty())
                        {
                            // With no communicating thermostat, the controller's rated and
                            // set-point ranges are used; otherwise the thermostat's temperature
                            // field ranges are used. A null range from the device leaves the field
                            // as it was.
                            if (!HasCommunicationCapability(WorkingThermostat))
                            {
                                TemperatureRange temperatureRange1 =
                                    (WorkingTemperatureController.CommInstance as ITemperatureController).RatedControlRange;
                                if (temperatureRange1 != null)
                                    ControlTemperatureRange =
                                        temperatureRange1.ToOtherUnit(this.CurrentSetPoint.BindingCalPointTemperature.Unit)
                                                         as TemperatureRange;

                                temperatureRange1 =
                                        (WorkingTemperatureController.CommInstance as ITemperatureController).SetPointRange;
                                if (temperatureRange1 != null)
                                    ControlSetPointTemperatureRange =
                                        temperatureRange1.ToOtherUnit(this.CurrentSetPoint.BindingCalPointTemperature.Unit)
                                                         as TemperatureRange;
                            }
                            else
                            {
                                TemperatureRange temperatureRange2 = (WorkingThermostat.CommInstance as ITemperatureField).GetTemperatureFieldRatedRange();
                                if (temperatureRange2 != null)
                                    ControlTemperatureRange =
                                        temperatureRange2.ToOtherUnit(this.CurrentSetPoint.BindingCalPointTemperature.Unit)
                                                         as TemperatureRange;

                                temperatureRange2 = (WorkingThermostat.CommInstance as ITemperatureField).GetTemperatureFieldSetPointRange();
                                if (temperatureRange2 != null)
                                    ControlSetPointTemperatureRange =
                                        temperatureRange2.ToOtherUnit(this.CurrentSetPoint.BindingCalPointTemperature.Unit)
                                                         as TemperatureRange;
                            }
                        }
                        // Checked again because the device may have returned no usable range.
                        if (ControlTemperatureRange == null || ControlTemperatureRange.IsEmpty())
                        {
                            ShowModalError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_UNABLE_OBTAIN_TEMPERATURE_CONTROL_RANGE"));
                            return;
                        }
                        // Example with a control range of 0 to 100 and a set-point range of -20 to
                        // 150 in the same unit: 50 passes. 120 lies outside the control range but
                        // inside the set-point range, so the user is asked and No cancels. 200
                        // lies outside both and is refused with an error.
                        if (!this.ControlTemperatureRange.Contains(_setPoint))
                        {
                            if (ControlSetPointTemperatureRange != null && !ControlSetPointTemperatureRange.IsEmpty() && ControlSetPointTemperatureRange.Contains(_setPoint))
                            {
                                // The message shows the control range, and the default answer
                                // passed is No.
                                MessageBoxResult result = ShowModalQuestion((string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EXCEEDING_TEMPERATURE_CONTROL_SETPONTRANGE"), ControlTemperatureRange.ToString())),
                                                                            MessageBoxResult.No, 10);
                                if (result == MessageBoxResult.No)
                                {
                                    return;
                                }
                            }
                            else
                            {
                                ShowModalError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EXCEEDING_TEMPERATURE_CONTROL_RANGE"));
                                return;
                            }
                        }
                    }

                    // The control call runs on a new thread, so this method returns before the
                    // controller reaches the set point.
                    Thread tempControllerThread = new Thread(() =>
                    {
                        try
                        {
                            bool controlResult = false;
                            // IsLimitingControlRate chooses between ramping at
                            // ControlTemperatureRate and full-speed control.
                            if (IsLimitingControlRate)
                                controlResult = AutoControlTemperature(_setPoint, ControlTemperatureRate);
                            else
                                controlResult = FullSpeedAutoControlTemperature(_setPoint, true);
                            if (controlResult)
                            {
                                // For fixed-point comparison and fixed-point recalibration items,
                                // the point's really-set temperature is left untouched; other item
                                // types record the value just reached.
                                if (CurrentCalibrationItem.Type !=
                                    TemperatureCalibrationItemType.FixedPointComparisonCalibration &&
                                    CurrentCalibrationItem.Type != TemperatureCalibrationItemType.FixedPointRecalibration)
                                {
                                    CurrentSetPoint.ReallySetTempearture = _setPoint;
                                }
                                // The process entry is added only when control reported success. A
                                // false result or an exception on this thread produces no message.
                                AddCalProcessInfo(CalProcessStateType.TemperatureControlling, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATURE_CONTROL_MANUALLY"), false);
                            }
                        }
                        catch
                        {

                        }
                    });
                    tempControllerThread.Start();
                }
            }

        }

        /// <summary>
        /// 设置工位温度为待机温度
        /// </summary>
        protected void SetStandbyTemperature()
        {
            // In developer mode no device is touched; the controlling flag is simply cleared.
            if (TemperatureCalTaskManager.Instance.IsDeveloperMode)
            {
                IsControllingTemperature = false;
                return;
            }
            if (HasCommunicationCapability(WorkingTemperatureController))
            {
                if (WorkingTemperatureController.CreateCommInstance())
                {
                    WorkingTemperatureController.CommInstance.InitializeCommunication(WorkingTemperatureController.CurrentCommunicationConfig);
                    if (!WorkingTemperatureController.CommInstance.Open())
                    {
                        ShowModalError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_COMMUNICATION_ANOMALY"));
                        return;
                    }
                    IsExistAvailableTempController = true;
                    // IsControllingTemperature is cleared only if the controller confirms the
                    // switch to measure mode; if SetMeasureMode returns false, the flag stays set.
                    if ((WorkingTemperatureController.CommInstance as ITemperatureController).SetMeasureMode())
                        IsControllingTemperature = false;
                }
            }
        }

        /// <summary>
        /// 控温速率ComboBox下拉框发生变化事件
        /// </summary>
        private void ControlTemperatureRateChanged()
        {
            // Rate changes are ignored unless a rate is selected, the controller panel is shown,
            // the program is running and rate limiting is on.
            if (ControlTemperatureRate == null || !IsShowTemperatureControllerPanel || !IsRunning)
                return;
            if (!IsLimitingControlRate)
                return;
            // Every selected value is queued under the lock, even while a worker is still applying
            // an earlier one.
            lock (ControlTemperatureRateList)
            {
                ControlTemperatureRateList.Add(ControlTemperatureRate.Value);
            }
            // At most one worker thread runs at a time; a live worker picks up the value just
            // queued.
            if (null != controlTemperatureRateThread && controlTemperatureRateThread.IsAlive)
                return;
            controlTemperatureRateThread = new Thread(() =>
            {
                double value = 0.0;
                // Each pass takes only the newest queued value and discards the rest. For example,
                // while a slow SetControlTemperatureRate call applies 1.0, the user picks 2.0 and
                // then 0.5; the next pass sends 0.5 and skips 2.0. The loop ends when the task
                // should not continue or the queue is empty.
                while (true)
                {
                    if (!IsContinueRunningTask())
                        return;
                    if (ControlTemperatureRateList.Count == 0)
                        return;
                    lock (ControlTemperatureRateList)
                    {
                        value = ControlTemperatureRateList.LastOrDefault();
                        ControlTemperatureRateList.Clear();
                    }
                    // The selected quantity is cloned so its value can be replaced without
                    // changing the bound ControlTemperatureRate, while its other properties such
                    // as the unit are kept.
                    var quantity = CloneHelper.CloneObject(ControlTemperatureRate) as PhysicalQuantity;
                    quantity.Value = value;
                    SetControlTemperatureRate(quantity);
                }
            });
            // As a background thread it does not keep the process alive. Its culture is set so
            // that localized strings read on this thread match the UI language.
            controlTemperatureRateThread.IsBackground = true;
            controlTemperatureRateThread.Name = "controlTemperatureRateThread";
            LanguageHelper.Instance.SetNonUIThreadCulture(controlTemperatureRateThread);
            controlTemperatureRateThread.Start();
        }

        /// <summary>
        /// 切换控温模式
        /// </summary>
        public void ControlModelChanged()
        {
            // Switching to limited mode reapplies the selected rate. Switching to full speed
            // re-targets the current set point's bound temperature at full speed, and this call
            // runs on the calling thread.
            if (IsLimitingControlRate)
            {
                SetControlTemperatureRate(ControlTemperatureRate);
                return;
            }
            FullSpeedAutoControlTemperature(CurrentSetPoint.BindingCalPointTemperature,false);
        }

        #endregion

        #region Calibration Part

        /// <summary>
        /// 打开检定曲线区
        /// </summary>
        private void ExpandBriefView()
        {
            IsExpandBriefView = true;
            // The brief view gets a fixed height of 600 while expanded; ShrinkBriefView sets NaN,
            // which WPF treats as automatic sizing.
            BriefViewHeight = 600;
        }

        /// <summary>
        /// 保存检定日志
        /// </summary>
        private void SaveCalibrationLogs()
        {

        }

        /// <summary>
        /// 显示历史日志窗口
        /// </summary>
        private void ShowHistoryLogs()
        {
            // The log header is loaded with its detail flag set. A missing header, a null
            // collection and an empty collection all end in the same no-log notice.
            TemperatureTaskLogHeader logTask = TemperatureTaskLogHeaderDataDAO.GetTaskLogByTaskID(this.CalibrationTask.TaskID, true);
            if (logTask == null || logTask.TempTaskProcessInfos == null || logTask.TempTaskProcessInfos.Count == 0)
            {
                ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_NOCALLOG"));
                return;
            }
            var vm = new TemperatureTaskHistoryLogsViewModel(logTask);
            // The dialog result is not used.
            bool? result = ShowSubWindow(_uiVisualizer, "Cal2UITemperatureTaskHistoryLogsView", vm);
            if (result.HasValue && result.Value)
            { }
        }
        #endregion

        #region ShowSingleCollectionLog

        private void ShowSingleCollectionLog(object obj)
        {
            // Anything that is not a CollectionDataBase is ignored, and so is a collection still
            // in progress.
            var collectionData = obj as CollectionDataBase;
            if (collectionData == null || collectionData.IsCollecting)
                return;
            IsShowCollectingLogs = true;
            // The last log whose cycle index and channel description both match is selected; if
            // none matches, SelectedCollectingLog becomes null.
            SelectedCollectingLog =
                CollectingLogs.LastOrDefault(
                    t =>
                    t.CycleIndex == collectionData.CollectionIndex &&
                    t.ChannelName == collectionData.currentTestPanel.ChannelInfo.Description);
        }

        #endregion

        #region TemperatureControllerMessage

        private void GetTemperatureControllerMessage()
        {
            // No controller means no message at all, while a controller without communication
            // capability gets a process entry saying so.
            if (WorkingTemperatureController == null)
                return;
            if (!HasCommunicationCapability(WorkingTemperatureController))
            {
                AddProcessInfo(CreateGeneralProcessInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_CONTROLLERINFO"), LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_TEMPERATURECONTROLLERCANTCOMMUNICATION")), false);
                return;
            }
            // Status is read from the blend task registered for this controller; if there is no
            // entry, nothing is logged.
            if (TemperatureCalTaskManager.Instance.BlendTaskDictionary.ContainsKey(WorkingTemperatureController))
            {
                var textTooltip = new StringBuilder();
                TemperatureControllerProcessValue newTemperature =
                    TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController].CurrentTemperature;
                // One line each for control state, compressor, stability and stir speed, all taken
                // from the blend task's CurrentTemperature snapshot.
                textTooltip.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLSTATUS") + ":{0}", newTemperature.ControlState.ToString()));
                textTooltip.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_ISCOMPRESSORON") + ":{0}", newTemperature.IsCompressor.ToString()));
                textTooltip.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_ISSTABLE") + ":{0}", newTemperature.IsStable.ToString()));
                textTooltip.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_STIRSPEED") + ":{0}", newTemperature.StirSpeed.ToString()));
                // The rate line depends on which interface the blend task's comm instance
                // implements, tested in this order: slew rate value per minute, percent, then PWM.
                // The first match wins, and none adds no rate line. It is appended without a
                // trailing line break.
                if (TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController].WorkingTemperatureController.CommInstance is ITemperatureSlewrateValue)
                    textTooltip.Append(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATURE_CONTROL_RATE") + ":{0}/min",
                     (TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController].WorkingTemperatureController.CommInstance as ITemperatureSlewrateValue).GetSlewrateValue().ToString()));
                else if (TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController].WorkingTemperatureController.CommInstance is ITemperatureSlewratePercent)
                    textTooltip.Append(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATURE_CONTROL_RATE") + ":{0}%",
                        (TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController].WorkingTemperatureController.CommInstance as ITemperatureSlewratePercent).GetSlewratePercent().ToString()));
                else if (TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController].WorkingTemperatureController.CommInstance is ITemperatureSlewratePWM)
                    textTooltip.Append(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATURE_CONTROL_RATE") + ":{0}PWM",
                        (TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController].WorkingTemperatureController.CommInstance as ITemperatureSlewratePWM).GetSlewratePWM().ToString()));
                // The assembled text is added as a general process entry under the controller-info
                // title.
                AddProcessInfo(CreateGeneralProcessInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_CONTROLLERINFO"), textTooltip.ToString()), false);
            }
        }
        #endregion

        #region DashboardCommand
        /// <summary>
        /// 收起
        /// </summary>
        private void ShrinkBriefView()
        {
            IsExpandBriefView = false;
            BriefViewHeight = double.NaN;
        }
        #endregion

        #region CalibrationDashboardCommand

        /// <summary>
        /// 恢复默认视图
        /// </summary>
        private void SetDefaultView()
        {
            // Resets the dashboard layout first, then brings this task's program window back to
            // the front.
            TemperatureCalTaskManager.Instance.DashboardViewModel.SetDefaultView();
            TemperatureCalTaskManager.Instance.ActivateTestProgramWindow(CalibrationTask);
        }
        #endregion

        #region ShowCalProcessLogs
        /// <summary>
        /// 显示检定过程记录
        /// </summary>
        private void ShowCalProcessLogs()
        {
            // The view model is kept in LogViewModel, and the window key comes from its View
            // property rather than a fixed name.
            LogViewModel = new TemperatureTaskCalProcessLogsViewModel(CalibrationTask, CurrentCalibrationItem,
                                                                         this.CurrentSetPoint, CalProcessLogsFileName);
            bool? result = ShowSubWindow(_uiVisualizer, LogViewModel.View, LogViewModel);
            if (result.HasValue && result.Value)
            { }

        }
        #endregion

        #region 记录上传
        /// <summary>
        /// 上传记录
        /// </summary>
        private void UploadRecords()
        {
            try
            {
                #region 加入记录的ID

                // One record ID per DUT test panel, in panel order.
                List<string> dataIDList = new List<string>();
                foreach (TemperatureDUTTestPanel testpanel in this.DUTTestPanelList)
                {
                    dataIDList.Add(testpanel.CalRecord.RecordID);
                }

                #endregion

                ObservableCollection<CalibrationDataView> recordList = CalibrationDataViewDAO.GetViewDataByDataID(dataIDList);

                #region 判断已经备份的记录，是否需要重新备份

                // Only the first record that is already backed up and uploaded triggers the
                // question, so the user answers once for the whole batch. Any answer other than
                // Yes cancels the upload.
                for (int i = 0; i < recordList.Count; i++)
                {
                    if (!string.IsNullOrEmpty(recordList[i].RecordBackupPath) && recordList[i].UploadStatus == true)
                    {
                        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                        LanguageHelper.Instance.GetString(
                                                            "LANG_MODULE_CERTIFICATE_FILESBACKUPALREADYEXISTS")) !=
                            MessageBoxResult.Yes)
                        {
                            return;
                        }
                        break;
                    }
                }

                #endregion

                #region 检查记录结果是否是经过检定

                // A single record still InCalibration blocks the whole upload. The question box
                // here only informs, and its answer is ignored.
                for (int i = 0; i < recordList.Count; i++)
                {
                    if (recordList[i].TestResultStatus == CalibrationRecordTestItemStatus.InCalibration)
                    {
                        ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                    LanguageHelper.Instance.GetString(
                                                        "LANG_MODULE_CERTIFICATE_CONTAINSNORESULTDATA"));
                        return;
                    }
                }

                #endregion

                #region Upload

                // The progress dialog performs the backup and reports BackupSuccessCount.
                var backupFileProgressViewModel = new BackupFileProgressViewModel(recordList);

                bool? result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_BackupFileProgressView",
                                                        backupFileProgressViewModel);

                if (result.HasValue && (bool)result)
                {
                    // A negative success count is shown as zero. Example: 5 records with 3
                    // successes report 3 succeeded and 2 failed; a count of -1 reports 0 and 5.
                    int successCount = backupFileProgressViewModel.BackupSuccessCount;
                    if (successCount < 0)
                        successCount = 0;
                    if (UserPluginProfile.PopupAfterFinishUploadRecord)
                    {
                        ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION")
                                                             ,
                                                             string.Format(
                                                                 LanguageHelper.Instance.GetString(
                                                                     "LANG_MODULE_DATACENTER_BACKUP_FINISH"),
                                                                 successCount,
                                                                 (recordList.Count - successCount)), 3);
                    }
                    // The upload is logged against every record in the list, whether or not each
                    // one succeeded.
                    CalibrationRecordHelper.AddCalRecordLog(recordList.ToList(), "LANG_MODULE_CERTIFICATE_UPLOADRECORD");
                }
                else
                {
                    // When the dialog does not confirm, an error is shown unless
                    // BackupSuccessCount is -1.
                    if (backupFileProgressViewModel.BackupSuccessCount != -1)
                        ACalMessageBox.ShowResxError("LANG_MODULE_CERTIFICATE_UPLOADERROR");
                }
                #endregion
            }
            catch (Exception exception)
            {
                // Failures are only logged here; no message reaches the user.
                Cal2Logger.Instance.Exception(exception);
            }
        }
        #endregion

        #region Override Methods

        /// <summary>
        /// Commands, status, the alarm helper and the active view key are set, and the calibration
        /// mode is decided, before InitialCalibrationTask runs.
        /// </summary>
        public override void InitializeTestProgram()
        {
            InitializeCommand();
            ProgramStatus = TemperatureTestProgramStatus.NoStartup;
            AlarmHelper = new AlarmBeepHelper(Name);
            ModuleManager.Instance.CurrentModuleActivatedViewKey = "TemperatureTestProgramViewBase";

            #region 初始化检定流程是否是检定模式

            //如果是JJG规程，并且配置了可检定模式的话，初始化是否采用检定模式（默认采用检定数据）
            if (CalibrationTask.CalConfiguration != null && CalibrationTask.CalConfiguration.StandardType == IndustryStandardType.JJG)
            {
                //使用了“检定数据”切换开关后，设定默认列表使用检定数据
                IsCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
            }
            else
            {
                // Without a configuration, or with a non-JJG standard, calibration mode is always
                // on; under JJG it follows the global switch.
                IsCalibrationMode = true;
            }

            #endregion
            InitialCalibrationTask();
        }

        public virtual void InitialCalibrationTask()
        {
            #region 设置检定点的测试设备配置
            bool isAscCalibration;
            // Each indicator item overwrites IsShowSecondReference and EnabledContinueCollection,
            // so with several indicator items the last one decides both.
            foreach (var calItem in CalibrationTask.CalProfile.TestItems)
            {
                if (calItem is TemperatureIndicatorCalibrationItem)
                {
                    //判断是否是加强抽检模式
                    if ((calItem as TemperatureIndicatorCalibrationItem).STDCollectionMode ==
                        DomainModel.STDCollectionMode.Strengthen)
                    {
                        IsShowSecondReference = true;
                    }
                    else
                    {
                        IsShowSecondReference = false;
                    }
                    //是否启用 是否支持持续采集模式
                    if ((calItem as TemperatureIndicatorCalibrationItem).EnabledContinueCollection)
                    {
                        EnabledContinueCollection = true;
                    }
                    else
                    {
                        EnabledContinueCollection = false;
                    }
                }
                foreach (var testPoint in calItem.Points)
                {
                    // Each point's test solution loads its device configuration from the global
                    // configurable device list before any set point is chosen.
                    testPoint.SubscribedTestSolution.LoadConfig(TestConfigurationGlobal.AllConfigurableDeviceList);
                    // EnableInstrumentRecognizer is only OR-ed here and not reset in this method.
                    // One fixed-point collect point with a recognizer-capable device turns it on,
                    // and it stays on through later calls of this method.
                    if (calItem.Type == TemperatureCalibrationItemType.FixedPointCollectCalibration)
                        EnableInstrumentRecognizer = EnableInstrumentRecognizer || testPoint.SubscribedTestSolution.SolutionDeviceList.Any(t => t.CommInstance != null && t.CommInstance is IInstrumentRecognizer);
                }
            }


            // The next point to calibrate is taken. If there is none, the profile's last set point
            // is used so that CurrentSetPoint is still populated.
            this.CurrentSetPoint = this.GetNextCalibrationPoint(out isAscCalibration) as GeneralTemperatureTaskCalPointInfo;

            if (this.CurrentSetPoint == null)
            {
                this.CurrentSetPoint = CalibrationTask.CalProfile.GetLastSetPoint();
            }
            // The panels are built after the loop above because the panel type depends on
            // EnableInstrumentRecognizer.
            InitDUTTestPanel();
            IsAscCalibration = isAscCalibration;
            //设置当前显示的检定项
            InitializeTestItemProfile();

            // The set point state and its channel configuration are restored after the test item
            // profile is chosen.
            InitCurrentSetPoint(true);
            RecoverCurrentSetPointChannelConfig();
            #endregion

            #region 初始化检定日志

            // The log is reset last, after the points and panels exist.
            InitialCalibrationTaskLog();
            #endregion
        }

        /// <summary>
        /// Builds a new panel collection and swaps it in as a whole, so bindings see one
        /// replacement instead of item-by-item additions.
        /// </summary>
        public virtual void InitDUTTestPanel()
        {
            ObservableCollection<TemperatureDUTTestPanel> testPanelList = new ObservableCollection<TemperatureDUTTestPanel>();
            foreach (TemperatureUUTInfo uutInfo in CalibrationTask.UUTList)
            {
                TemperatureDUTTestPanel testpanel = null;
                // Webcam panels are used whenever instrument recognition is enabled for the task.
                if (EnableInstrumentRecognizer)
                    testpanel = new TemperatureDUTWebcamTestPanel(uutInfo, this, this.tdType);
                else
                    testpanel = new TemperatureDUTTestPanel(uutInfo, this, this.tdType);

                // Thermometers and indicator-type UUTs need no channel configuration.
                if (uutInfo.UUTType.IsThermometer || uutInfo.UUTType.UUTTypeID == UUTTypeConstant.T_INDICATOR)
                    testpanel.IsNeedConfigChannel = false;

                //设置该被检器件是否是温度变送器
                testpanel.IsTDAPDevice = uutInfo.IsTDAPDevice;
                testPanelList.Add(testpanel);
            }
            DUTTestPanelList = testPanelList;
            // When that area is visible, the error-chart selection is set to 1, and the first
            // panel's chart is shown and refreshed.
            if (ConSTCollapsedVisibility == Visibility.Visible)
            {
                SelectedErrorChartUUTIndex = 1;
                this.DUTTestPanelList.FirstOrDefault().IsShowChart = true;
                this.DUTTestPanelList.FirstOrDefault().RefreshGraph();
            }
        }

        /// <summary>
        /// 为数据采集的采集时间句柄设置数值
        /// </summary>
        public void UpdateCollectionBinding()
        {
            if (CurrentCalibrationItem != null)
            {
                // A new collection replaces the old one; with no current item, the previous
                // binding is kept.
                CollectionTimesBinding = new ObservableCollection<string>();
                // Entries are 1-based text: Cycles of 3 gives "1", "2", "3", and 0 gives an empty
                // list.
                for (int i = 0; i < CurrentCalibrationItem.Cycles; i++)
                {
                    string temp = (i + 1).ToString();
                    CollectionTimesBinding.Add(temp);
                }
            }
        }

        public virtual void InitialCalibrationTaskLog()
        {
            // Replaces any previous log with an empty header and an empty process info collection.
            CalibrationTaskLog = new TemperatureTaskLogHeader();
            CalibrationTaskLog.TempTaskProcessInfos = new TempTaskProcessInfoCollection();
        }

        #endregion
    }
}
