/*
 * Command handlers for a temperature calibration test program: editing the task and its strategy,
 * forcing or stopping data collection, re-reading single readings, viewing and exporting records,
 * and tearing the window down. Task and strategy edits open modal sub-windows, copy the accepted
 * result into CalibrationTask and save it through CalibrationTaskDataDAO. Collection control
 * mostly works by setting CurrentPointCalibrateProcess after a confirmation question, and manual
 * re-reads set it too. Re-reads run on background threads and return values to the UI thread
 * through DispatcherBeginInvoke, using IsCollecting and IsCanManualCollectData to block
 * overlapping requests. DUTTestPanelList, CurrentSetPoint and the shared devices tie the handlers
 * together.
 */
using System.Threading.Tasks;
using System.Threading;
using System.Linq;
using Cal2.Device.Base;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DynamicDataDisplay;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.DataCenter.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Windows.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Modules.UUT;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.UUT.Views;
using Cal2.Util;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.Device.Interfaces;
using System.Diagnostics;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        #region Virtual Methods

        /// <summary>
        /// Reloads the task with its solution config and DUT records and shows the edit dialog. An
        /// accepted edit is applied in one of two ways: a task that is not running is swapped out
        /// whole, and a running task only takes the new UUT list. Any exception is passed to
        /// ExceptionHelper, and changes made before the failure stay in place.
        /// </summary>
        public virtual void ConfigCalibrationTask()
        {
            try
            {
                var calTask = CalibrationTaskDataDAO.GetTaskByID(CalibrationTask.TaskID, loadTestSolutionConfig: true, loadDUTRecords: true);
                var viewModel = new NewTemperatureCalTaskViewModel(calTask, false, IsContinueRunningTask(), IsCollectProgram());
                var result = ShowSubWindow(_uiVisualizer, "Cal2UINewTemperatureCalTaskView", viewModel);

                // ShowSubWindow returns a nullable bool, so both null and false count as cancel,
                // and then nothing is reloaded or saved.
                if (result.HasValue && result.Value)
                {
                    if (!IsContinueRunningTask())
                    {
                        // The shared device is released before the task object is replaced, so the
                        // lock is given up while the old task is still current.
                        ReleaseSharingDevice();
                        var newTask = CalibrationTaskDataDAO.GetTaskByID(CalibrationTask.TaskID,
                                                                      loadTestSolutionConfig: true,
                                                                      loadDUTRecords: true);
                        // The current ChannelConfigInfo is carried onto the reloaded task in place
                        // of whatever the reloaded copy holds.
                        var channelConfigInfo = CalibrationTask.ChannelConfigInfo;
                        CalibrationTask = newTask;
                        CalibrationTask.ChannelConfigInfo = channelConfigInfo;

                        // Both are rebuilt from the newly assigned CalibrationTask, so they must
                        // run after the assignment above.
                        InitialCalibrationStrategy();
                        InitialCalibrationTask();
                    }
                    else
                    {
                        // Running-task path: the live CalibrationTask object is kept, and only its
                        // UUT list and the channel profile of the current set point change.
                        var newTask = CalibrationTaskDataDAO.GetTaskByID(CalibrationTask.TaskID, loadTestSolutionConfig: true, loadDUTRecords: true);

                        // The profile is looked up by the current set point's solution ID and the
                        // device ID of the multiplex switch this program works with.
                        var channelProfile = CalibrationTask.GetChannelProfile(
                            CurrentSetPoint.SubscribedTestSolution.SolutionID,
                            GetMyWorkingMultiSwitch().CommInstance.DeviceID);

                        // Starts with every non-null UUT of the running task; the loop below
                        // removes those still in the edited task, which leaves the removed ones.
                        // Example: running {1,2,3}, edited {2,3,4} leaves {1}.
                        var currentUUtList = CalibrationTask.UUTList.Where(t => t != null).ToList();

                        foreach (var id in newTask.UUTList.Select(t1 => t1.UUTID))
                        {
                            // An ID added by the edit does not exist in the running task, so it
                            // gives a null uut here and removes nothing from currentUUtList.
                            var uut = CalibrationTask.UUTList.Where(t => t.UUTID == id).FirstOrDefault();
                            currentUUtList.Remove(currentUUtList.Where(t => t.UUTID == id).FirstOrDefault());
                        }

                        // Any channel linked to a removed UUT is unlinked. Sub-channels are
                        // scanned only when the channel itself was not cleared, either because it
                        // has no instrument or because its instrument is still in the task.
                        foreach (var channelProfile1 in channelProfile.AllChannels)
                        {
                            if (channelProfile1.AssociateInstrument != null &&
                                currentUUtList.Any(
                                    t => t.UUTID == channelProfile1.AssociateInstrument?.InstrumentID))
                                channelProfile1.AssociateInstrument = null;
                            else if (channelProfile1.SubChannelProfile != null)
                            {
                                foreach (var subChannelProfile in channelProfile1.SubChannelProfile)
                                {
                                    // A sub-channel with no instrument gives a null ID through ?.,
                                    // which matches no UUTID, so it is left alone.
                                    if (currentUUtList.Any(
                                        t => t.UUTID == subChannelProfile.AssociateInstrument?.InstrumentID))
                                    {
                                        subChannelProfile.AssociateInstrument = null;
                                    }
                                }
                            }
                        }

                        // The UUT list is replaced only after the profile has been cleaned, and
                        // the cleaned profile is then stored back under the same solution ID.
                        CalibrationTask.UUTList = newTask.UUTList;
                        CalibrationTask.SetChannelProfile(CurrentSetPoint.SubscribedTestSolution.SolutionID, channelProfile);

                        // The panels are rebuilt from the new UUT list before the set point's
                        // channel profile is re-applied, and the task is saved only after both.
                        InitDUTTestPanel();
                        InitializeCurrentSetPointChannelProfile();

                        CalibrationTaskDataDAO.Save(CalibrationTask);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 显示校准配置窗口
        /// </summary>
        private void ConfigCalibrationStrategy()
        {
            try
            {
                // The strategy is initialised before it is read, and the current set point's unit
                // is written into it before the dialog opens.
                InitialCalibrationStrategy();
                var strategy = CalibrationTask.CalStrategySettings;
                strategy.TemperatureUnitStr = CurrentSetPoint.Unit;
                var vm = new NewTemperatureCalStrategyViewModel(this, strategy);
                var result = ShowSubWindow(_uiVisualizer, "Cal2UI_Temperature_CalStrategy_Edit_View", vm);
                if (result.HasValue && result.Value)
                {
                    // The dialog was given this program, so the accepted task is read back from
                    // its TestProgramBase.
                    CalibrationTask = vm.TestProgramBase.CalibrationTask;
                    // HART process values are set only when the dialog showed the HART setting.
                    if (vm.TemperatureUUTCalParameter!=null && vm.TemperatureUUTCalParameter.IsShowHartSetting)
                    {
                        CalibrationTask.SetHARTTransmitterProcessValue();
                    }
                    // The accepted strategy values are copied into the current set point's
                    // solution profile, so the profile holds the same second-control and
                    // reference-stability settings as the task.
                    CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.IsEnableAutoSecondControlTemperature = CalibrationTask.CalStrategySettings.IsEnableAutoSecondControlTemperature;
                    CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.AutoSecondControlTemperatureLimitValue.Value = CalibrationTask.CalStrategySettings.AutoSecondControlTemperatureLimitValue;
                    CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.WaitingTimeBeforeJudgeReferenceStability = CalibrationTask.CalStrategySettings.WaitingTimeBeforeJudgeReferenceStability;
                    CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.JudgeReferenceStabilityDurationTimeLimit = CalibrationTask.CalStrategySettings.JudgeReferenceStabilityDurationTimeLimit;
                    // The collect-finished countdown and broadcast interval also come from the
                    // accepted strategy.
                    CollectDataFinishedCountDownSeconds = CalibrationTask.CalStrategySettings.CountdownSeconds;
                    CollectDataFinishedBroadcastInterval = CalibrationTask.CalStrategySettings.BroadcastInterval;
                    CalibrationTaskDataDAO.Save(CalibrationTask);
                }
                // The dialog view model is disposed after both OK and cancel, but not when an
                // exception skips this line.
                vm.Dispose();
                vm = null;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// 强制读取数据
        /// </summary>
        public virtual void ForceCollectData()
        {
            // Only one branch runs, checked in this order: the over-temperature test, then
            // cooling, then normal control. Each branch asks a question with Yes as its default
            // result and vitalTipCountDownSecond as its countdown, and takes Yes or OK as consent.
            if (!RunningOverTemperatureTest)
            {
                if (!RunningCooling)
                {
                    // While data is already being collected or forced, or the point is over,
                    // nothing is asked and the data collection panel is opened instead.
                    if (CurrentPointCalibrateProcess != SetPointCalibrateProcess.ForceCollectingData && CurrentPointCalibrateProcess != SetPointCalibrateProcess.CollectingData && CurrentPointCalibrateProcess != SetPointCalibrateProcess.Over)
                    {
                        MessageBoxResult r = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SKIP_TEMPERATURE_CONTROL_CAL_MSG"), MessageBoxResult.Yes, vitalTipCountDownSecond);
                        if (r == MessageBoxResult.Yes || r == MessageBoxResult.OK)
                        {
                            // The force is signalled by the process state, while the hidden button
                            // and ProgramStatus show it in the UI.
                            CollectDataButtonVisibility = Visibility.Collapsed;
                            ProgramStatus = TemperatureTestProgramStatus.CollectingData;
                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.ForceCollectingData;
                        }
                    }
                    else
                    {
                        IsOpenDataCollectionPanel = true;
                    }
                }
                else
                {
                    MessageBoxResult r = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONFIRM_SKIP_COOLING_TEST"), MessageBoxResult.Yes, vitalTipCountDownSecond);
                    if (r == MessageBoxResult.Yes || r == MessageBoxResult.OK)
                    {
                        CurrentPointCalibrateProcess = SetPointCalibrateProcess.ForceSkipCooling;
                    }
                }
            }
            else
            {
                MessageBoxResult r = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONFIRM_SKIP_OVERTEMPERATURE_TEST"), MessageBoxResult.Yes, vitalTipCountDownSecond);
                if (r == MessageBoxResult.Yes || r == MessageBoxResult.OK)
                {
                    CurrentPointCalibrateProcess = SetPointCalibrateProcess.ForceSkipOverTemperature;
                }
            }
        }

        /// <summary>
        /// 强制结束读取数据，取消这个终温点检测
        /// </summary>
        public virtual void StopCollectData()
        {
            // After consent, the point's process is set to StopCollectingData and the collect
            // button is shown again.
            MessageBoxResult result = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SKIP_TEMPERATURE_CONTROL_STOPCAL_MSG"), MessageBoxResult.Yes, vitalTipCountDownSecond);
            if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
            {
                CurrentPointCalibrateProcess = SetPointCalibrateProcess.StopCollectingData;
                CollectDataButtonVisibility = Visibility.Visible;

                // In sharing mode the current point's shared device is unlocked as well, so other
                // programs can use it.
                if (IsEnabledDeviceSharingMode)
                {
                    UnLockCurrentPointSharingDevice();
                }
            }
        }
        /// <summary>
        /// Hook that returns true here; derived classes can override it.
        /// </summary>
        public virtual bool BeforeOpenDataCollectionPanel()
        {
            return true;
        }

        /// <summary>
        /// Empty hook for derived classes.
        /// </summary>
        protected virtual void Skip()
        {

        }
        /// <summary>
        /// Empty hook for derived classes.
        /// </summary>
        protected virtual void SwitchTetsPoint()
        {

        }
        /// <summary>
        /// Empty hook for derived classes.
        /// </summary>
        protected virtual void SwitchTestSequence()
        {

        }
        #endregion

        #region Temp Test Program Commands
        // Calibration Data
        private void EditCalRemark()
        {
            // Builds one note per DUT panel, keyed by its binding sequence number, in panel order.
            var noteList = DUTTestPanelList.Select(t => new DUTNoteInfo(t.UUTInfo.BindingSequenceNumber, t.CalRemark));
            var vm = new CalibrationRemarkViewModel(noteList.ToList());
            var result = ShowSubWindow(_uiVisualizer,"Cal2UI_TestProgram_CalibrationRemarkView", vm);

            if (result.HasValue && result.Value)
            {
                // Notes are written back by index, so the dialog's NoteList must keep the same
                // order and count as DUTTestPanelList.
                for (var i = 0; i < vm.NoteList.Count; i++)
                {
                    DUTTestPanelList[i].CalRemark = vm.NoteList[i].Note;
                }
            }
        }

        private void ShowCalibrationRecord()
        {
            // All records of this temperature task are loaded first.
            var list = CalibrationDataDAO.GetCalibrationRecordByTemperatureTaskID(CalibrationTask.TaskID);
            // With more than 15 records a selection dialog comes first, and with 15 or fewer they
            // open straight away. Example: 16 records open the dialog; 15 go to the data viewer.
            if (list.Count > 15)
            {
                var view = new SelectCalRecordsViewModel(list, false, LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTDATALIST"),
                    LanguageHelper.Instance.GetString("LANG_BUTTON_VIEW"));
                view.InitDataViewModeConfig(false);
                var result = _uiVisualizer.ShowDialog("Cal2UI_SelectCalRecords_View", view, MyViewWindow);
                if (result.HasValue && result.Value)
                {
                    // An empty selection ends the command without showing anything.
                    if (view.SelectedCalibrationRecordList == null ||
                        view.SelectedCalibrationRecordList.Count == 0) return;
                    list = view.SelectedCalibrationRecordList;
                    // Export ends the command without opening the viewer. If only the selected
                    // records are not wanted, all records of the first selected record's task are
                    // reloaded and exported.
                    if (view.IsExportRecord)
                    {

                        if (!view.IsExportSelectedRecord)
                        {
                            list = CalibrationDataDAO.GetCalibrationRecordByTemperatureTaskID(list[0].TemperatureTaskID);
                        }
                        ExportRecord(list.ToList());
                        return;
                    }
                }
                else
                {
                    // Cancel disposes the selection view model and returns.
                    view.Dispose();
                    return;
                }
            }

            if (list != null && list.Count > 0)
            {
                // The viewer type comes from the data program named in the task's data processor
                // definition, resolved through the view-model locator; when that fails, the
                // command returns quietly.
                var dataProcessorTypeName = CalibrationTask.CalConfiguration.DataProcessorDefinition.DataProgram;
                object dataViewModel;
                if (!ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(dataProcessorTypeName, out dataViewModel))
                    return;
                var dataModel = dataViewModel as DataProgramViewModelBase;
                // The viewer is opened with saving turned off.
                dataModel.CanSavedReacord = false;
                if (list.All(
                    t =>
                    t.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass &&
                    t.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass))
                {
                    dataModel.IsEnableEditSelectItem = false;
                }
                // The viewer is filled from the records, shown modally and disposed once it
                // closes.
                dataModel.CreateByCalibrationRecord(list);
                ShowSubWindow(_uiVisualizer, dataModel.View, dataModel);
                dataModel.Dispose();
            }
            else
            {
                ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_NO_CAL_DATA"),vitalTipCountDownSecond);
            }
        }

        private void ExportRecord()
        {
            // Loads every record of the task and opens the selection dialog in export mode.
            var list = CalibrationDataDAO.GetCalibrationRecordByTemperatureTaskID(CalibrationTask.TaskID);
            if (list != null && list.Count > 0)
            {
                var window = new SelectCalRecordsViewModel(list, false, LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTRECORD"),
                    LanguageHelper.Instance.GetString("LANG_BUTTON_EXPORT"), true);

                var result = _uiVisualizer.ShowDialog("Cal2UI_SelectCalRecords_View", window, MyViewWindow);

                if (result.HasValue && result.Value)
                {
                    if (window.SelectedCalibrationRecordList == null ||
                      window.SelectedCalibrationRecordList.Count == 0) return;
                    // Merge mode asks for one target path and builds a single certificate workbook
                    // from all selected records; cancelling the file dialog exports nothing.
                    if (window.IsMergeSingleFile)
                    {
                        var saveFilwDialog = new SaveFileDialog();
                        saveFilwDialog.Filter = "All Files|*.*";

                        if (saveFilwDialog.ShowDialog() == DialogResult.OK)
                        {
                            var savedPath = saveFilwDialog.FileName;
                            CertificateExcelBuilder.BuildAndSave(window.SelectedCalibrationRecordList, savedPath);
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
                        }
                    }
                    else
                    {
                        // Otherwise the helper exports the selection, with the program window as
                        // owner.
                        CalibrationRecordHelper.ExportRecord(window.SelectedCalibrationRecordList.ToList(), MyViewWindow);
                    }
                }
            }
            else
            {
                // Unlike the viewer command, the no-data message here uses a fixed countdown of 5.
                ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_NO_CAL_DATA"), 5);
            }
        }

        private void ExportRecord(List<CalibrationRecord> recordList)
        {
            // Returns at once on null or empty input; otherwise the export runs on a thread-pool
            // task and the caller does not wait for it.
            if (recordList == null || recordList.Count == 0) return;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // A single record uses the single-record overload and more than one use the
                    // list overload, both with a null owner.
                    if (recordList.Count == 1)
                    {
                        CalibrationRecordHelper.ExportRecord(recordList[0], null);
                    }
                    else
                    {
                        CalibrationRecordHelper.ExportRecord(recordList.ToList(), null);
                    }
                }
                catch (Exception ex)
                {
                    // Nothing awaits the task, so exceptions are handled inside it; otherwise they
                    // would go unnoticed.
                    ExceptionHelper.HandleException(ex);
                }
            });
        }

        private void TemperatureConversion()
        {
            TemperatureSensorConversionToolHelper.OpenConversion();
        }

        #endregion

        public virtual void CloseTestProgram()
        {
            // Closing is refused while the task runs, and the user is told to stop it first.
            if (IsTaskRunning())
            {
                ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TASK_RUNNING_STOP_FIRST"),minorTipCountDownSecond);
                return;
            }
            // Resources are released before the manager closes the window.
            DisposeWindow();
            TemperatureCalTaskManager.Instance.CloseTestProgramWindow(this);
        }

        public virtual void DisposeWindow()
        {
            // Releases recognizers, then DUT panels, then runs the stop-calibration step, and
            // finally unsubscribes every handler from SVPositionChanged.
            DisposeRecognizerList();
            DisposeDUTTestPanelList();
            OnStoppingCalibration();
            if (SVPositionChanged != null)
            {
                // GetInvocationList returns a separate array, so removing handlers while looping
                // over it is allowed.
                var invocationList = SVPositionChanged.GetInvocationList();
                if (invocationList != null && invocationList.Count() > 0)
                {
                    foreach (var invocation in invocationList)
                    {
                        SVPositionChanged -= invocation as Action<int>;
                    }
                }
            }
        }

        public void DisposeDUTTestPanelList()
        {
            if (DUTTestPanelList == null) return;
            // Panels are released in parallel. Each panel drops its chart points and its link back
            // to this view model before being disposed, and the list itself stays in place.
            DUTTestPanelList.AsParallel().ForAll(p =>
                                                     {
                                                         p.ChartPoint?.Clear();
                                                         p.ChartPoint = null;
                                                         p.TestProgramVM = null;
                                                         p.Dispose();
                                                     });
        }

        private void DisposeRecognizerList()
        {
            if (WorkingInstrumentRecognizerList != null)
            {
                // Null entries are skipped, and the list itself is not cleared.
                foreach (RecognizerInfo recognizer in WorkingInstrumentRecognizerList)
                {
                    if (recognizer != null)
                    {
                        recognizer.Dispose();
                    }
                }
            }
        }
        #region Program Commands


        /// <summary>
        /// Switch the data source mode that adjust or original.
        /// </summary>
        public IDelegateCommand SwitchDataModeCommand { get; private set; }
        public virtual void SwitchDataMode()
        {
            // Toggles between original and adjusted data display.
            IsShowWithOriginalData = !IsShowWithOriginalData;
        }

        /// <summary>
        /// Save manual adjusted collect data to standard data panel and dut test panel
        /// </summary>
        private void SaveManualCollectData()
        {
            // All is used only to visit every panel: the lambda always returns true. Each non-null
            // CollectDataList commits its manual edits through AssignmentData.
            StdTestPanelList.All(t =>
                                     {
                                         if (t.CollectDataList != null) t.CollectDataList.AssignmentData();
                                         return true;
                                     });
            if (DUTTestPanelList != null) DUTTestPanelList.All(t =>
                                   {
                                       if (t.CollectDataList != null) t.CollectDataList.AssignmentData();
                                       return true;
                                   });
            // The save is recorded, and when every panel has a recognizer it also counts as
            // clicking OK on the collection panel.
            IsSaveManualCollectData = true;
            if (AllTestPanelWithRecognizer) IsCollectionPanelClickOk = true;
        }

        protected virtual void ResetManualCollectData()
        {
            // Rebuilds the collect data for the current set point.
            InitCollectData(CurrentSetPoint);
        }

        /// <summary>
        /// 手动重读校准数据
        /// </summary>
        public virtual void ManualCollectDutData(object obj)
        {
            var collectObj = obj as CollectionDataBase;
            // Requests that are not collection rows, or whose row is already being re-read, are
            // ignored; IsCollecting is set before the thread starts, so a second click is
            // rejected.
            if (collectObj == null || collectObj.IsCollecting) return;
            var currentPanel = collectObj.currentTestPanel as TemperatureDUTTestPanel;
            // 重新读回来的数据要保存在原始数据里
            collectObj.IsCollecting = true;
            IsCanManualCollectData = false;
            // The process is saved here and restored in finally, so the point returns to its
            // earlier process after the re-read.
            SetPointCalibrateProcess _currentCalProcess = CurrentPointCalibrateProcess;
            Thread collectThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    CurrentPointCalibrateProcess = SetPointCalibrateProcess.ForceCollectingDUTData;
                    CollectionDataBase electricy = null;
                    // In multichannel mode the channel whose ID matches the row is read; otherwise
                    // the whole panel is read.
                    if (currentPanel.IsEnableMultichannel)
                        electricy = ReadDutElectricy(collectObj,currentPanel.ChannelInfos.Where(t => t.ID == collectObj.ID).FirstOrDefault());
                    else
                        electricy = ReadDutElectricy(currentPanel);

                    var image = ReadDutImage(currentPanel, electricy);
                    if (image != null)
                    {
                        // The new reading is added on the UI thread and takes the row's
                        // temperature, index and ID, so it lines up with the row that was re-read.
                        DispatcherBeginInvoke(new Action(() =>
                        {
                            image.TemperatureValue = collectObj.TemperatureValue;
                            image.CollectionIndex = collectObj.CollectionIndex;
                            image.ID = collectObj.ID;
                            currentPanel.CollectDataList.Add(image);
                        }));
                    }
                    // The electrical reading is recorded even when no image value was produced.
                    AddCollectionDataInfo(electricy);
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    // The process is restored on the worker thread, while the UI flags are cleared
                    // on the UI thread.
                    CurrentPointCalibrateProcess = _currentCalProcess;
                    DispatcherBeginInvoke(new Action(() =>
                    {
                        collectObj.IsCollecting = false;
                        IsCanManualCollectData = true;
                    }));
                }
            }));
            collectThread.IsBackground = true;
            collectThread.Start();
        }

        /// <summary>
        /// 手动重读基准数据
        /// </summary>
        private void ManualCollectReferenceData(object obj)
        {
            var collectObj = obj as CollectionDataBase;
            // Same guard as the DUT re-read, but the process state is left unchanged here.
            if (collectObj == null || collectObj.IsCollecting) return;
            // 重新读回来的数据要保存在原始数据里
            collectObj.IsCollecting = true;
            IsCanManualCollectData = false;
            Thread collectThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    // The lock lets only one thread at a time read the standard value through this
                    // method.
                    lock (_mcrdLock)
                    {
                        var image = ReadStandardValue(false);
                        if (image != null)
                        {
                            DispatcherBeginInvoke(new Action(() =>
                            {
                                // Only the collection index is copied from the row onto the new
                                // standard reading.
                                image.CollectionIndex = collectObj.CollectionIndex;
                                StandardTestDataPanel.CollectDataList.Add(image);
                            }));
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    DispatcherBeginInvoke(new Action(() =>
                    {
                        collectObj.IsCollecting = false;
                        IsCanManualCollectData = true;
                    }));
                }
            }));
            collectThread.IsBackground = true;
            collectThread.Start();
        }
        #endregion

        #region DUTCollectionData Panel Commands

        private void CollectionPanelClickOk()
        {
            // Sets the flag that the collection panel's OK was clicked.
            IsCollectionPanelClickOk = true;
        }
        private void CollectionPanelClickRedo()
        {
            // Sets the flag that the collection panel's Redo was clicked.
            IsCollectionPanelClickRedo = true;
        }
        private void CollectionPanelSwitchDataMode(object obj)
        {
            // Anything other than a toggle button is ignored; IsChecked is nullable, and its value
            // is passed on unchanged.
            var button = obj as ToggleButton;
            if (button == null)
                return;
            IsOriginalData = button.IsChecked;
        }
        #endregion

        #region 误差图
        private void ShowErrorChart()
        {
            // Toggles the error chart.
            IsShowErrorChart = !IsShowErrorChart;
        }

        private void ModifyUUTIndex(object info)
        {
            if (DUTTestPanelList == null) return;
            var v = info.ToString();
            // "Last" stops at 1 and "Next" stops at the panel count. Example: with 3 panels at
            // index 3, "Next" keeps 3. Any other value only refreshes the panels.
            if (v == "Last" && SelectedErrorChartUUTIndex > 1)
            {
                SelectedErrorChartUUTIndex -= 1;
            }
            else if (v == "Next" && SelectedErrorChartUUTIndex < DUTTestPanelList.Count)
            {
                SelectedErrorChartUUTIndex += 1;
            }

            // Only the panel whose sequence number equals the index is shown and redrawn, so
            // sequence numbers are expected to run from 1 to the panel count.
            foreach (var panel in DUTTestPanelList)
            {
                if (panel.UUTInfo.SequenceNumber == SelectedErrorChartUUTIndex)
                {
                    panel.IsShowChart = true;
                    panel.RefreshGraph();
                }
                else panel.IsShowChart = false;
            }
        }
        #endregion
    }
}
