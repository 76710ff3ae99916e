/*
 * Drives a space temperature and humidity field test from a WPF view model. The commands open
 * configuration dialogs, start a background calibration thread, or stop the run. Calibrate walks
 * the Pending set points of CalibrationTask.CalProfile in order. On the first point it opens the
 * field test device, registers this view model in a per-device blend manager kept in
 * TempFieldCalTaskManager.Instance.BlendTaskDictionary, writes channel profiles, and starts
 * GetAllChannelData, which polls that manager every second to update corrected channel readings,
 * min/max values and chart lines. For each point, ExecuteSinglePointCalibrationProcess waits for
 * the temperature to settle, reads Cycles samples into DUTPanel.TestData and saves a
 * CalibrationRecord. ProgramStatus is the shared signal between the UI and both worker threads,
 * and StopCalibration tears the run down.
 */
using Cal2.Device.Base.TempFieldTestDevice;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.DynamicDataDisplay.Cal2Chart2D.Line;
using Cal2.DynamicDataDisplay.Cal2Chart2D.Point;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase.Temperatures;
using Cal2.SpaceModel;
using Cal2.Util;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.TempFieldTestProgram.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using System;
using System.Collections.Generic;
using Cal2.Wpf.Business.Base.DataClass;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows.Media;
using Cal2.Windows.Mvvm;
using Microsoft.Win32;
using Cal2.Core.Services;
using Cal2.Windows.Interfaces;
using Cal2.Device.Interfaces.TempFieldTest;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Metro.Controls;
using System.Windows.Controls;
using Cal2.Device.Interfaces.Base;
using Cal2.DataAccess.Config;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.SetPointData.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
namespace Cal2.Wpf.Modules.TempFieldTestProgram
{
    /// <summary>
    /// Temperature测试程序视图模型基类
    /// </summary>
    public abstract class TempFieldTestProgramViewModeBase : TestProgramViewModelBase
    {
        #region 命令 StartCalibrationCommand StopCalibrationCommand ConfigCalibrationTaskCommand MuiltiChannelSettingCommand VerifyChannelCommand
        /// <summary>
        /// 启动测试命令
        /// </summary>
        public IDelegateCommand StartCalibrationCommand { get; private set; }
        /// <summary>
        /// 停止测试命令
        /// </summary>
        public IDelegateCommand StopCalibrationCommand { get; private set; }
        /// <summary>
        /// 设置数据检定任务命令
        /// </summary>
        public IDelegateCommand ConfigCalibrationTaskCommand { get; private set; }
        /// <summary>
        /// 设置测量通道命令
        /// </summary>
        public IDelegateCommand MuiltiChannelSettingCommand { get; private set; }

        /// <summary>
        /// 切换测量通道命令
        /// </summary>
        public IDelegateCommand VerifyChannelCommand { get; private set; }

        /// <summary>
        /// 强制采集当前数据命令
        /// </summary>
        public IDelegateCommand CollectDataCommand { get; private set; }

        /// <summary>
        /// 编辑说明
        /// </summary>
        public IDelegateCommand CalRemarkCommand { get; private set; }

        /// <summary>
        /// Opens the stored calibration records of this task in the data program view named by the
        /// task configuration, with saving disabled.
        /// </summary>
        public IDelegateCommand ShowCalibrationRecordCommand { get; private set; }

        public IDelegateCommand TemperatureConversionCommand { get; private set; }

        /// <summary>
        /// Brings the window of this task to the front through TempFieldCalTaskManager.
        /// </summary>
        public IDelegateCommand ActivateTemperatureTestProgramCommand { get; private set; }

        public IDelegateCommand CloseTestProgramCommand { get; private set; }

        /// <summary>
        /// Opens the test solution editor for the current set point, or for the profile when no set
        /// point is current.
        /// </summary>
        public IDelegateCommand ConfigCurrentTestSolutionCommand { get; private set; }

        /// <summary>
        /// Cuts short the wait before the next sample while data is being collected, unlike
        /// CollectDataCommand, which ends the balancing wait.
        /// </summary>
        public IDelegateCommand ForceCollectCurrentDataCommand { get; private set; }

        /// <summary>
        /// Written by the ProgramStatus setter: true in every state except Stopping and Finished.
        /// </summary>
        public bool IsStopCalibration
        {
            get
            {
                return _IsStopCalibration;
            }
            set
            {
                SetPropertyValue(ref _IsStopCalibration, value, "IsStopCalibration");
            }
        }

        /// <summary>
        /// False in this class; it is virtual, and the IsRunning and IsVerifyingChannel setters
        /// raise change notification for it so an override that depends on those states is re-read.
        /// </summary>
        public virtual bool IsShowVerifyChannelButton
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Kept opposite to StopButtonVisibility by the ProgramStatus setter.
        /// </summary>
        public Visibility StartButtonVisibility
        {
            get
            {
                return _StartButtonVisibility;
            }
            set
            {
                SetPropertyValue(ref _StartButtonVisibility, value, "StartButtonVisibility");
            }
        }

        /// <summary>
        /// Hiding the Stop button also hides the collect-data button, so that button can only be
        /// visible while a run is in progress.
        /// </summary>
        public Visibility StopButtonVisibility
        {
            get
            {
                return _StopButtonVisibility;
            }
            set
            {
                // The collect-data button is touched only when the value actually changes, not on
                // every assignment.
                if (SetPropertyValue(ref _StopButtonVisibility, value, "StopButtonVisibility"))
                {
                    if (value != Visibility.Visible)
                    {
                        CollectDataButtonVisibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Made visible by ExecuteSinglePointCalibrationProcess when balancing begins, and
        /// collapsed again through StopButtonVisibility when the run ends.
        /// </summary>
        public Visibility CollectDataButtonVisibility
        {
            get
            {
                return _CollectDataButtonVisibility;
            }
            set
            {
                SetPropertyValue(ref _CollectDataButtonVisibility, value, "CollectDataButtonVisibility");
            }
        }

        public Visibility StopCollectDataButtonVisibility
        {
            get
            {
                return _StopCollectDataButtonVisibility;
            }
            set
            {
                SetPropertyValue(ref _StopCollectDataButtonVisibility, value, () => StopCollectDataButtonVisibility);
            }
        }

        public Visibility ConfigChannelVisibility
        {
            get
            {
                return _ConfigChannelVisibility;
            }
            set
            {
                SetPropertyValue(ref _ConfigChannelVisibility, value, () => ConfigChannelVisibility);
            }
        }

        /// <summary>
        /// Always Collapsed and raises no change notification, so a binding to it never updates.
        /// </summary>
        public Visibility TemperatureFieldTestButtonVisibility
        {
            get
            {
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// ConfigCalibrationTask inverts this flag instead of setting it to true, so every
        /// confirmed edit raises a change notification even when one was raised before.
        /// </summary>
        public bool IsCalibrationTaskChanged
        {
            get
            {
                return _IsCalibrationTaskChanged;
            }
            set
            {
                SetPropertyValue(ref _IsCalibrationTaskChanged, value, () => IsCalibrationTaskChanged);
            }
        }

        /// <summary>
        /// Called first in InitializeTestProgram; until then every command property is null.
        /// ForceCollectData and ForceCollectCurrentData differ: the first ends the balancing phase,
        /// the second ends the current sampling interval.
        /// </summary>
        protected virtual void InitializeCommand()
        {
            StartCalibrationCommand = new DelegateCommand(StartCalibration);
            StopCalibrationCommand = new DelegateCommand(HandleStopCalibration);
            ConfigCalibrationTaskCommand = new DelegateCommand(ConfigCalibrationTask);
            ActivateTemperatureTestProgramCommand = new DelegateCommand(ActivateTemperatureTestProgram);
            MuiltiChannelSettingCommand = new DelegateCommand(MuiltiChannelSetting);
            VerifyChannelCommand = new DelegateCommand(VerifyChannelData);
            // Acts only in BalancingTemperature, so pressing it in any other state does nothing.
            CollectDataCommand = new DelegateCommand(ForceCollectData);
            CalRemarkCommand = new DelegateCommand(EditCalRemark);
            ShowCalibrationRecordCommand = new DelegateCommand(ShowCalibrationRecord);
            TemperatureConversionCommand = new DelegateCommand(TemperatureConversion);
            CloseTestProgramCommand = new DelegateCommand(CloseTestProgram);
            ConfigCurrentTestSolutionCommand = new DelegateCommand(ConfigCurrentTestSolution);

            // Acts only in CollectingData; it sets IsForceCollectData, which the sampling
            // countdown polls.
            ForceCollectCurrentDataCommand = new DelegateCommand(ForceCollectCurrentData);
        }

        /// <summary>
        /// 关闭程序界面
        /// </summary>
        private void CloseTestProgram(object obj)
        {
            // IsTaskRunning also counts Stopping as running, so the window cannot be closed while
            // a stop is still in progress.
            if (IsTaskRunning())
            {
                // The message closes by itself after minorTipCountDownSecond, which is 5 seconds.
                ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TASK_RUNNING_STOP_FIRST"), minorTipCountDownSecond);
            }
            else 
                TempFieldCalTaskManager.Instance.CloseTestProgramWindow(this);
        }
        /// <summary>
        ///温度单位转换
        /// </summary>
        private void TemperatureConversion(object obj)
        {
            TemperatureSensorConversionToolHelper.OpenConversion();
        }

        /// <summary>
        /// Countdown lengths, in seconds, passed to ShowModalInfo; the minor one is used when
        /// closing is refused.
        /// </summary>
        protected int vitalTipCountDownSecond = 9;
        protected int minorTipCountDownSecond = 5;
        /// <summary>
        /// Records are looked up by TaskID. The view model is resolved through IViewModelLocator
        /// using the DataProgram name from the task's data processor definition, and only the first
        /// record is loaded into it.
        /// </summary>
        private void ShowCalibrationRecord(object obj)
        {
            //第一步 通过TemperatureTaskID查找检定任务对应的检定数据的批次编号
            ObservableCollection<CalibrationRecord> collection = CalibrationDataDAO.GetCalibrationRecordByTemperatureTaskID(CalibrationTask.TaskID);
            //对数据库查询得到的数据进行判断
            if (collection != null && collection.Count > 0)
            {
                //通过检定程序界面查找数据的action，Name用来区分不同项目的检定，例如Thermocouple，如果Name相同的话可以合并显示
                string proogramName = CalibrationTask.CalConfiguration.DataProcessorDefinition.DataProgram;
                object DataProgram = null;
                // When no view model is registered under that name, the method returns without any
                // message to the user.
                if (!ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(proogramName, out DataProgram))
                {
                    return;
                }

                DataProgramBase.ViewModels.DataProgramViewModelBase program = DataProgram as DataProgramBase.ViewModels.DataProgramViewModelBase;
                // Records shown from here cannot be saved again through this view.
                program.CanSavedReacord = false;
                // Item selection is locked only when every record already has a final Pass or
                // UnPass result; a single record still in calibration keeps it editable.
                if (collection.All(t => t.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || t.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass))
                {
                    program.IsEnableEditSelectItem = false;
                }
                program.CreateByCalibrationRecord(collection.FirstOrDefault());
                //显示界面
                ShowSubWindow(_uiVisualizer, program.View, program);

            }
            else
            {
                // Shown for 5 seconds when the task has no stored records.
                ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_NO_CAL_DATA"), 5);
            }
        }

        /// <summary>
        /// Wraps the DUT name and its current remark as the single entry of a note list, because
        /// the remark dialog edits a list of notes.
        /// </summary>
        private void EditCalRemark(object obj)
        {
            string s = Log.ToString();
            DUTNoteInfo info = new DUTNoteInfo(DUTPanel.UUTInfo.UUTName, DUTPanel.CalRemark);
            //弹出备注对话框
            CalibrationRemarkViewModel viewmodel = new CalibrationRemarkViewModel(new List<DUTNoteInfo>() { info });
            //显示
            bool? result = ShowSubWindow(_uiVisualizer, "Cal2UI_TestProgram_CalibrationRemarkView", viewmodel);
            // ShowSubWindow returns a nullable bool; only an explicit true, meaning the dialog was
            // confirmed, writes the note back.
            if (result.HasValue && result.Value)
            {
                // The list holds exactly one note, so the first note is the edited remark.
                DUTPanel.CalRemark = viewmodel.NoteList.FirstOrDefault().Note;
            }
        }

        /// <summary>
        /// Setting CollectingData ends the balancing loop in ExecuteSinglePointCalibrationProcess,
        /// because that loop keeps running only while the status is BalancingTemperature or
        /// KeepTemperature. The holding time is skipped as well. When the profile has no enabled
        /// collection parameters, this command or a stop is the only way out of balancing.
        /// </summary>
        private void ForceCollectData(object obj)
        {
            if (ProgramStatus == TemperatureTestProgramStatus.BalancingTemperature)
                ProgramStatus = TemperatureTestProgramStatus.CollectingData;
        }

        private void VerifyChannelData(object obj)
        {
        }

        /// <summary>
        /// The dialog is built from the field model and profile of the task. If it reports a device
        /// initialisation error, the message is shown and nothing changes.
        /// InitializeCurrentSetPointChannelProfile also calls this method, on the dispatcher, when
        /// the stored channels do not fit the model.
        /// </summary>
        private void MuiltiChannelSetting(object obj)
        {
            TempFieldChannelConfigViewModel viewModel = new TempFieldChannelConfigViewModel(this,CalibrationTask.CalProfile.TempFieldModel,CalibrationTask.CalProfile);
            if (viewModel.InitializeDeviceError)
            {
                ShowModalInfo(viewModel.InitializeDeviceErrorMessage);
                return;
            }
            bool? result = ShowSubWindow(_uiVisualizer, "Cal2UI_SpaceTemperatureField_ChannelConfigView", viewModel);
            if (result.HasValue && result.Value)
            {
                // The confirmed channel layout is binary-serialized into ChannelConfigData, which
                // VerifyChannelViews deserializes when ChannelViews is null.
                using (MemoryStream stream = SerializerFactory.BinarySerialize(viewModel.SpacePointsView))
                {
                    // A null or empty stream leaves the previous ChannelConfigData as it was.
                    if (stream != null && stream.Length > 0)
                    {
                        CalibrationTask.CalProfile.ChannelConfigData = stream.GetBuffer();
                    }
                }
                // ChannelViews is replaced and split again, so every view lands in exactly one of
                // the temperature and humidity lists depending on IsTemperaturePoint.
                ChannelViews = viewModel.SpacePointsView;

                TemperatureChannelViews = new ObservableCollection<SpacePointView>(ChannelViews.Where(t => t.IsTemperaturePoint));

                HumidityChannelViews = new ObservableCollection<SpacePointView>(ChannelViews.Where(t => !t.IsTemperaturePoint));

                //保存任务数据

                CalibrationTaskDataDAO.SaveTempFieldTask(CalibrationTask);
            }
        }


        /// <summary>
        /// The task is read by TaskID and handed to the edit dialog. The third argument tells the
        /// dialog whether a run is in progress.
        /// </summary>
        private void ConfigCalibrationTask(object obj)
        {
            try
            {
                //读取任务
                TempFieldCalTask task = CalibrationTaskDataDAO.GetTempFieldCalTaskByID(CalibrationTask.TaskID);
                NewTempFieldCalTaskViewModel viewModel = new NewTempFieldCalTaskViewModel(task, false, IsContinueRunningTask());
                bool? result = ShowSubWindow(_uiVisualizer, "Cal2UINewTempFieldCalTaskView", viewModel);
                // After confirmation the task is read again and assigned to CalibrationTask, whose
                // setter rebuilds the space model. The set point, the device and the DUT panel are
                // then initialised again from the new task.
                if (result.HasValue && result.Value)
                {
                    TempFieldCalTask modifyTask = CalibrationTaskDataDAO.GetTempFieldCalTaskByID(CalibrationTask.TaskID);
                    //保存数据
                    CalibrationTask = modifyTask;
                    InitialCalibrationTask();
                    InitialDUTPanel();
                    // The flag is inverted so listeners see a change on every confirmed edit.
                    IsCalibrationTaskChanged = !IsCalibrationTaskChanged;
                }
            }
            catch (Exception ex)
            {
                // A failure while reading or editing the task is passed to ExceptionHelper and the
                // current task stays in place.
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// 配置当前的测试方案。
        /// </summary>

        private void ConfigCurrentTestSolution(object obj)
        {
            try
            {
                NewTestSolutionConfigurationViewModel viewModel = null;
                // The current set point's solution takes precedence over the profile's solution.
                if (CurrentSetPoint != null)
                {
                    viewModel = new NewTestSolutionConfigurationViewModel(CurrentSetPoint.SubscribedTestSolution);
                }
                else if (CalibrationTask.CalProfile.SubscribedTestSolution != null)
                {
                    viewModel = new NewTestSolutionConfigurationViewModel(CalibrationTask.CalProfile.SubscribedTestSolution);
                }
                //显示,并且重新加载当前选中的任务点对应的方案
                bool? result = ShowSubWindow(_uiVisualizer, "Cal2UI_TestSolutions_NewTestSolutionConfigurationView", viewModel);
                // On confirmation only the task and the set point are reloaded; the DUT panel is
                // kept, unlike in ConfigCalibrationTask.
                if (result.HasValue && result.Value)
                {
                    TempFieldCalTask modifyTask = CalibrationTaskDataDAO.GetTempFieldCalTaskByID(CalibrationTask.TaskID);
                    //保存数据
                    CalibrationTask = modifyTask;
                    InitialCalibrationTask();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Raising IsForceCollectData ends the per-cycle countdown in
        /// ExecuteSinglePointCalibrationProcess, so the next sample is taken at once instead of
        /// after the full interval.
        /// </summary>
        public virtual void ForceCollectCurrentData()
        {

            if (ProgramStatus == TemperatureTestProgramStatus.CollectingData)
                IsForceCollectData = true;
        }
        #endregion

        #region System
        /// <summary>
        /// When the global profile demands a password, the key checked is the UUT type name
        /// followed by the task name, and a failed check starts nothing. Calibrate then runs on a
        /// background thread so the UI stays responsive, and the thread is kept in
        /// calibrationMainThread so StopCalibration can abort it.
        /// </summary>
        private void StartCalibration(object obj)
        {
            if (GlobalParam.Instance.ProfileParameterDisplay.IsPasswordRequiredInCalibration)
            {
                if (!PermissionHelper.PermissionValidation(CalibrationTask.UUTType.Name + CalibrationTask.TaskName))
                {
                    return;
                }
            }
            calibrationMainThread = new Thread(Calibrate);
            // As a background thread it does not keep the process alive after the UI closes.
            calibrationMainThread.IsBackground = true;
            calibrationMainThread.Name = "calibrationMainThread";
            // Lets localized strings read on the worker thread use the UI language.
            LanguageHelper.Instance.SetNonUIThreadCulture(calibrationMainThread);
            calibrationMainThread.Start();

        }

        /// <summary>
        /// Only a run that IsContinueRunningTask still considers active asks the question. A stop
        /// requested by the user passes false for isFinishStop, so the final status is Stopped, and
        /// aborts both worker threads.
        /// </summary>
        private void HandleStopCalibration(object obj)
        {
            //判断正在运行的方法的状态
            if (IsContinueRunningTask())
            {
                //询问用户是否继续放弃当前数据
                MessageBoxResult result = MessageBoxResult.OK;
                DispatcherInvoke(() =>
                {
                    result = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONFIRMATION_WHEN_CLOSE_TASK"));
                });
                // Yes and OK both confirm; any other answer leaves the run going.
                if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
                {
                    StopCalibration(false, true, true);
                }
            }

        }

        /// <summary>
        /// Switching to Stopping first makes IsContinueRunningTask false, so the worker loops exit
        /// at their next check. The ProgramStatus setter also ignores any non-terminal status a
        /// worker thread writes during teardown. Calibrate calls this method from
        /// calibrationMainThread itself and therefore passes false for abortCalibrationMainThread.
        /// </summary>
        protected virtual void StopCalibration(bool isFinishStop, bool abortReadingTemperatureThread, bool abortCalibrationMainThread)
        {
            // A second call while a stop is in progress returns at once, so the teardown runs only
            // once.
            if (isStoppingTestProgram) return;
            try
            {
                isStoppingTestProgram = true;
                ProgramStatus = TemperatureTestProgramStatus.Stopping;
                // Stops the holding-time countdown; the timer is set to null so
                // StartKeepTemperatureTimeSpan creates a fresh one on the next run.
                if (timerThread != null)
                {
                    //停止保持温度计时器
                    timerThread.Stop();
                    timerThread = null;
                }
                IsShowKeepTemperature = false;
                KeepTemperatureTimeSpan = TimeSpan.Zero;
                //进行数据校验线程退
                if (verifyChannelThread != null && verifyChannelThread.IsAlive)
                {
                    verifyChannelThread.Abort();
                }
                else
                {
                    if (abortReadingTemperatureThread)
                    {
                        try
                        {
                            if (getAllChannelDataThread != null && getAllChannelDataThread.IsAlive)
                            {
                                // Exceptions raised while aborting are swallowed so the teardown
                                // continues to OnStoppingCalibration.
                                getAllChannelDataThread.Abort();
                            }
                        }
                        catch
                        {
                        }
                    }
                    if (abortCalibrationMainThread)
                    {
                        try
                        {
                            //测试程序线程退出
                            if (calibrationMainThread != null && calibrationMainThread.IsAlive)
                            {
                                calibrationMainThread.Abort();
                            }
                        }
                        catch
                        {
                        }

                    }


                }

                //关闭设备的通讯，删除自身。
                OnStoppingCalibration();
                // Stopping may move only to a terminal status; Finished marks a run in which every
                // point was completed.
                if (isFinishStop)
                {
                    ProgramStatus = TemperatureTestProgramStatus.Finished;
                }
                else
                {
                    ProgramStatus = TemperatureTestProgramStatus.Stopped;
                }
            }
            catch (Exception ex)
            {
                //捕捉异常，但是状态还是切换到Stop上
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // These resets run even when the teardown throws: no set point stays marked
                // current, IsRunning becomes false and the re-entry guard is cleared.
                SetSetPointRunState(null);
                IsRunning = false;
                isStoppingTestProgram = false;
                EnabledStateTime = false;
                // Clears the sample progress text and countdown shown during collection.
                CollectProcessString = string.Empty;
                CollectTimeSpan = TimeSpan.Zero;
            }
        }
        /// <summary>
        /// 在项目完整结束之前执行的自定义代码。
        /// </summary>
        public virtual void OnStoppingCalibration()
        {
            try
            {
                BlendTempFieldCalTakManager blendManager = TempFieldCalTaskManager.Instance.BlendTaskDictionary[WorkingTempFieldTestDevice];
                if (blendManager.BlendTestProgramViewModelList.Contains(this))
                {
                    DispatcherInvoke(() =>
                    {
                        blendManager.BlendTestProgramViewModelList.Remove(this);
                    });

                    Thread.Sleep(500);

                    // An empty list, or a list whose programs all have IsRunning false, means
                    // nobody else is using the device.
                    if (blendManager.BlendTestProgramViewModelList.Count == 0
                            || !blendManager.BlendTestProgramViewModelList.Any(t => t.IsRunning)
                            )
                    {
                        // Ends the manager's temperature polling before the communication is
                        // closed.
                        blendManager.StopGetProcessTemperature();
                        base.DispatcherInvoke(delegate
                        {
                            TempFieldCalTaskManager.Instance.BlendTaskDictionary.Remove(WorkingTempFieldTestDevice);

                        });
                        //设备锁定解锁 
                        WorkingTempFieldTestDevice.CommInstance.LockKeyboard(false);
                        WorkingTempFieldTestDevice.CommInstance.Close();
                    }
                }
                // Once the manager reports no running task at all, every remaining blend entry is
                // discarded.
                base.DispatcherInvoke(() =>
                {
                    if (!TempFieldCalTaskManager.Instance.HasTaskRunning())
                        TempFieldCalTaskManager.Instance.BlendTaskDictionary.Clear();
                });
                // A pending force request is discarded so it cannot affect the next run.
                IsForceCollectData = false;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #endregion Calibrate

        #region Properties
        /// <summary>
        /// 正在工作的温湿度检定设备
        /// </summary>
        public ConfigurableDevice WorkingTempFieldTestDevice
        {
            get
            {
                return _WorkingMultiChannelTemperatureCollector;
            }
            set
            {
                if (SetPropertyValue(ref _WorkingMultiChannelTemperatureCollector, value, "WorkingTempFieldTestDevice"))
                {
                }
            }
        }
        private ConfigurableDevice _WorkingMultiChannelTemperatureCollector = null;

        /// <summary>
        /// Only the first solution config whose InterfaceID matches is examined. Its first device
        /// is returned, or null when its device list is null or empty; null is also returned when
        /// no config matches.
        /// </summary>
        public virtual ConfigurableDevice GetWorkingInterfaceDevice(NewTestSolution ts, string interfaceID)
        {
            foreach (InterfaceDeviceConfigViewModel deviceViewModel in ts.SolutionConfigs)
            {
                if (deviceViewModel.InterfaceInfo.InterfaceID.Equals(interfaceID))
                {
                    if (deviceViewModel.InterfaceSolutionDevices == null || deviceViewModel.InterfaceSolutionDevices.Count == 0)
                        return null;
                    return deviceViewModel.InterfaceSolutionDevices[0];
                }

            }
            return null;
        }
        /// <summary>
        /// 初始化当前测试点的多通道设备的备份信息。
        /// </summary>
        /// <returns></returns>
        public virtual bool InitializeCurrentSetPointChannelProfile()
        {
            TempFieldCalibrationProfile profile = CalibrationTask.CalProfile;
            ConceptualFieldModelConfig config = profile.TempFieldModel.FieldModelConfig as ConceptualFieldModelConfig;
            if (!VerifyChannelViews())
            {
                DispatcherInvoke(() =>
                {
                    MuiltiChannelSetting(null);
                });
            }
            if (!VerifyChannelViews())
            {
                return false;
            }
            return WriteChannelProfile();
        }
        /// <summary>
        /// 检查数据校验的通道集合是否符合对应的型号的配置要求。
        /// </summary>
        /// <returns></returns>
        public virtual bool VerifyChannelViews()
        {
            if (ChannelViews == null)
            {
                ChannelViews = SerializerFactory.BinaryDeserialize(typeof(ObservableCollection<SpacePointView>), CalibrationTask.CalProfile.ChannelConfigData) as ObservableCollection<SpacePointView>;
                if (ChannelViews != null)
                {
                    TemperatureChannelViews = new ObservableCollection<SpacePointView>(ChannelViews.Where(t => t.IsTemperaturePoint));
                    HumidityChannelViews = new ObservableCollection<SpacePointView>(ChannelViews.Where(t => !t.IsTemperaturePoint));
                }
            }
            ConceptualFieldModelConfig config = CalibrationTask.CalProfile.TempFieldModel.FieldModelConfig as ConceptualFieldModelConfig;
            int count = 0;
            if (IsShowTemperatureData)
                count += config.TemperaturePoints.Count;
            if (IsShowHumidityData)
                count += config.HumidityPoints.Count;
            // Each view must also carry a probe with a channel profile; a missing profile fails
            // the check just like a wrong count.
            return ChannelViews != null && ChannelViews.All(t => t.Probe != null && t.Probe.ChannelProfile != null) && ChannelViews.Count == count;
        }
        /// <summary>
        /// 把通道配置数据写入多通道数据校验设备
        /// </summary>
        /// <returns></returns>
        public virtual bool WriteChannelProfile()
        {
            List<DataAcquisitionChannelInfoBase> profiles = ChannelViews.Select(t => t.Probe.ChannelProfile).Where(t=>t!=null).ToList();
            // With no entry for this device, or an entry whose value is null, nothing is written.
            BlendTempFieldCalTakManager blendManager = WorkingTempFieldTestDevice != null && TempFieldCalTaskManager.Instance.BlendTaskDictionary.ContainsKey(WorkingTempFieldTestDevice) ? TempFieldCalTaskManager.Instance.BlendTaskDictionary[WorkingTempFieldTestDevice] : null;
            if(blendManager == null) return false;

            // SetChannelProfile replaces this builder through its out parameter; on failure its
            // text is shown on the UI thread.
            StringBuilder message = new StringBuilder();
            if (blendManager.SetChannelProfile(profiles, false,this, out message))
            {
                return true;
            }
            else
            {
                DispatcherInvoke(() =>
                {
                    ShowModalInfo(message.ToString());
                });
                return false;
            }
        }
        /// <summary>
        /// Runs once, after the chart is set up and before the acquisition thread starts; returning
        /// false ends Calibrate.
        /// </summary>
        public virtual bool BeforeCalibratingFirstSetPoint()
        {
            return true;
        }

        /// <summary>
        /// GetAllChannelData checks this flag on every loop pass, so clearing it ends the
        /// acquisition loop at its next check.
        /// </summary>
        public void StopGetProcessTemperature()
        {
            isRunningGetAllChannelDataThread = false;
        }

        /// <summary>
        /// 实时获取所有通道的数据的线程
        /// </summary>
        public void GetAllChannelData()
        {
            Stopwatch sw = new Stopwatch();
            try
            {
                //获取
                _ChartStartTime = DateTime.Now;
                int temperatureDigits = DUTPanel.UUTInfo.TemperatureDataDigits;
                int humidityDigits = DUTPanel.UUTInfo.HumidityDataDigits;

                // Marks the last snapshot handled; at first only snapshots taken after the thread
                // started are accepted.
                DateTime startTime = DateTime.Now;
                // The manager is looked up once, and that instance is polled for the whole run.
                BlendTempFieldCalTakManager collector = TempFieldCalTaskManager.Instance.BlendTaskDictionary[WorkingTempFieldTestDevice];
                ConceptualFieldModelConfig config = CalibrationTask.CalProfile.TempFieldModel.FieldModelConfig as ConceptualFieldModelConfig;

                //一直进行循环获取当前数据
                while (isRunningGetAllChannelDataThread)
                {
                    // A stop, or a status outside the running states, ends the loop.
                    if (!IsContinueRunningTask())
                    {
                        break;
                    }
                    Thread.Sleep(1000);

                    sw.Restart();
                    ObservableCollection<ChannelDatasWithTimeTick> allDatas = null;
                    ChannelDatasWithTimeTick lastData = null;
                    if (collector != null)
                    {
                        try
                        {
                            // An abort is rethrown so the outer handler ends the thread. Other
                            // read errors are logged, and the pass is skipped because allDatas
                            // stays null.
                            allDatas = collector.AllChannelData;
                        }
                        catch (ThreadAbortException)
                        {
                            throw;
                        }
                        catch (Exception ex)
                        {
                            if (!(ex is ThreadAbortException))
                                Cal2Logger.Instance.Exception(ex);
                        }

                        #region 根据采集得到的通道数据集合，提取出所有的数据点


                        // No data yet; the loop waits another second.
                        if (allDatas == null || allDatas.Count == 0)
                        {
                            continue;
                        }


                        // Takes the first entry, in collection order, whose time is later than the
                        // last one handled. For example, with the last time at 10:00:00 and
                        // snapshots at 09:59:59, 10:00:01 and 10:00:02, this pass takes 10:00:01
                        // and the next pass takes 10:00:02.
                        lastData = allDatas.FirstOrDefault(t => t.Time > startTime);

                        var times = allDatas.Select(t => t.Time);

                        // Nothing newer than the last snapshot, so the channels keep their current
                        // values.
                        if (lastData == null)
                        {
                            continue;
                        }

                        // Advances the marker so the same snapshot is never handled twice.
                        startTime = lastData.Time;
                        #endregion
                        foreach (var channel in ChannelViews)
                        {
                            // A channel missing from the snapshot, or with an empty reading, keeps
                            // its previous value, minimum and maximum.
                            if (!lastData.AllChannelData.ContainsKey(channel.Probe.ChannelInfoWithBoxNo))
                                continue;
                            PhysicalQuantity quantity = lastData.AllChannelData[channel.Probe.ChannelInfoWithBoxNo];
                            if (quantity == null || quantity.IsEmpty())
                                continue;

                            PhysicalQuantity dataQuantity = PhysicalQuantity.Empty;
                            // The correction is taken for the temperature set point. For example,
                            // a raw 25.134 with a correction of -0.05 and 2 digits gives 25.084,
                            // which rounds to 25.08.
                            if (quantity is Temperature)
                            {
                                PhysicalQuantity correction = channel.Probe.CorrectionValue.GetCorrectionValue(CurrentSetPoint.SetPoint);
                                dataQuantity = PhysicalQuantity.CreateRightInstance(Math.Round(quantity.Value + correction.Value, temperatureDigits), quantity.Unit);
                                // The point on the model diagram is matched by Sign equal to the
                                // channel Tag; an unmatched channel still gets its own value.
                                ConceptualFieldModelTestPointInfo pointInfo = config.TemperaturePoints.FirstOrDefault(t => t.Sign == channel.Tag);
                                if (pointInfo != null)
                                {
                                    // NaN or infinite results show as "---" instead of a number.
                                    if (!double.IsNaN(dataQuantity.Value) && !double.IsInfinity(dataQuantity.Value))
                                        pointInfo.CurrentValueString = Cal2.Util.DecimalDigitsRound.Round(dataQuantity.Value, temperatureDigits) + dataQuantity.Unit.Display;
                                    else
                                        pointInfo.CurrentValueString = "---";
                                }
                            }
                            else if (quantity is Current || quantity is Voltage)
                            {
                                if (channel.Probe is VirtualHumidityProbeView)
                                {
                                    PhysicalQuantity correction = channel.Probe.CorrectionValue.GetCorrectionValue(CurrentSetPoint.HumiditySetPoint);
                                    PhysicalQuantity value = (channel.Probe as VirtualHumidityProbeView).ConverterToHumidity(quantity);
                                    dataQuantity = PhysicalQuantity.CreateRightInstance(Math.Round(value.Value + correction.Value, humidityDigits), "%RH");
                                    ConceptualFieldModelTestPointInfo pointInfo = config.HumidityPoints.FirstOrDefault(t => t.Sign == channel.Tag);
                                    if (pointInfo != null)
                                    {
                                        if (!double.IsNaN(dataQuantity.Value) && !double.IsInfinity(dataQuantity.Value))
                                            pointInfo.CurrentValueString = Cal2.Util.DecimalDigitsRound.Round(dataQuantity.Value, humidityDigits) + "%RH";
                                        else
                                            pointInfo.CurrentValueString = "---";
                                    }
                                }
                                else if (channel.Sensor != null)
                                {
                                    WiredHumidityProbeTechnicalIndicator humidityIndicator = channel.Sensor.TechnicalIndicatorManager.GetTempFieldProbeIndicator() as WiredHumidityProbeTechnicalIndicator;
                                    if (humidityIndicator != null)
                                    {
                                        PhysicalQuantity correction = channel.Probe.CorrectionValue.GetCorrectionValue(CurrentSetPoint.HumiditySetPoint);
                                        PhysicalQuantity value = humidityIndicator.ConverterToHumidity(quantity);
                                        dataQuantity = PhysicalQuantity.CreateRightInstance(Math.Round(value.Value + correction.Value, humidityDigits), "%RH");
                                        ConceptualFieldModelTestPointInfo pointInfo = config.HumidityPoints.FirstOrDefault(t => t.Sign == channel.Tag);
                                        if (pointInfo != null)
                                        {
                                            if (!double.IsNaN(dataQuantity.Value) && !double.IsInfinity(dataQuantity.Value))
                                                pointInfo.CurrentValueString = Cal2.Util.DecimalDigitsRound.Round(dataQuantity.Value, humidityDigits) + "%RH";
                                            else
                                                pointInfo.CurrentValueString = "---";
                                        }
                                    }
                                }

                            }
                            // The corrected value becomes the channel's current reading, which the
                            // balancing check, data collection and the chart all read.
                            channel.CurrentChannelData = dataQuantity;
                            // The first usable value seeds both extremes, which InitializeChart
                            // reset to Empty. For example, readings of 25.1, 25.3 and 25.2 end
                            // with a maximum of 25.3 and a minimum of 25.1.
                            if (channel.MaxValue == null || channel.MaxValue.IsEmpty())
                            {
                                channel.MaxValue = dataQuantity;
                            }
                            else
                            {
                                channel.MaxValue = channel.MaxValue <= dataQuantity ? dataQuantity : channel.MaxValue;
                            }

                            if (channel.MinValue == null || channel.MinValue.IsEmpty())
                            {
                                channel.MinValue = dataQuantity;
                            }
                            else
                            {
                                channel.MinValue = channel.MinValue >= dataQuantity ? dataQuantity : channel.MinValue;
                            }

                        }

                        // All channels of one snapshot share the snapshot time on the chart.
                        AddChartPoint(startTime);
                    }
                }
            }
            catch (ThreadAbortException)
            {

            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }

        }

        /// <summary>
        /// DUT数据面板
        /// </summary>
        public TempFieldDUTPanel DUTPanel
        {
            get
            {
                return _DUTPanel;
            }
            set
            {
                SetPropertyValue(ref _DUTPanel, value, () => DUTPanel);
            }
        }

        #region Calibration

        /// <summary>
        /// Set from the current set point's subscribed solution; GetWorkingInterfaceDevice searches
        /// it for the field test device.
        /// </summary>
        public NewTestSolution WorkingTestSolution
        {
            get
            {
                return _WorkingTestSolution;
            }
            set
            {
                if (SetPropertyValue(ref _WorkingTestSolution, value, "WorkingTestSolution"))
                {
                }
            }
        }
        #endregion

        #region 绘图
        /// <summary>
        /// Diagram of the field model, rebuilt by RefreshSpaceModel whenever CalibrationTask
        /// changes.
        /// </summary>
        public SpaceModel.SpaceModel SpaceModel
        {
            get { return _SpaceModel; }
            set { SetPropertyValue(ref _SpaceModel, value, () => SpaceModel); }
        }

        /// <summary>
        /// Copied from the profile's probe solution list by InitialCalibrationTask.
        /// </summary>
        public ObservableCollection<TempFieldProbeSolution> TempFieldProbeSolutions
        {
            get
            {
                return _TempFieldProbeSolutions;
            }
            set
            {
                SetPropertyValue(ref _TempFieldProbeSolutions, value, "TempFieldProbeSolutions");
            }
        }

        /// <summary>
        /// Set by RefreshSpaceModel. It decides whether temperature channels count in
        /// VerifyChannelViews and whether AddChartPoint draws them.
        /// </summary>
        public bool IsShowTemperatureData
        {
            get
            {
                return _IsShowTemperatureData;
            }
            set
            {
                SetPropertyValue(ref _IsShowTemperatureData, value, "IsShowTemperatureData");
            }
        }

        /// <summary>
        /// The humidity counterpart of IsShowTemperatureData.
        /// </summary>
        public bool IsShowHumidityData
        {
            get
            {
                return _IsShowHumidityData;
            }
            set
            {
                SetPropertyValue(ref _IsShowHumidityData, value, "IsShowHumidityData");
            }
        }

        /// <summary>
        /// Null in this class; it is virtual.
        /// </summary>
        public virtual Type TestDataReflectionType
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// When true, InitialCalibrationTask puts a profile whose points are all Finished back to
        /// Pending so the task can run again.
        /// </summary>
        public bool IsFormDataCenter
        {
            get
            {
                return _IsFormDataCenter;
            }
            set
            {
                SetPropertyValue(ref _IsFormDataCenter, value, "IsFormDataCenter");
            }
        }

        /// <summary>
        /// Stored on each newly created record as JJGCalibrationMode.
        /// </summary>
        public bool IsCalibrationMode
        {
            get
            {
                return _IsCalibrationMode;
            }
            set
            {
                SetPropertyValue(ref _IsCalibrationMode, value, "IsCalibrationMode");
            }
        }
        #endregion

        #endregion

        #region Method Memember

        /// <summary>
        /// The order matters: commands must exist and CalibrationTask must already be set, because
        /// InitialCalibrationTask and InitialDUTPanel dereference it. Tasks under the JJG standard
        /// take the global calibration mode; all other tasks always use calibration mode.
        /// </summary>
        public override void InitializeTestProgram()
        {
            ProgramStatus = TemperatureTestProgramStatus.NoStartup;
            //初始化命令集合
            InitializeCommand();
            InitialCalibrationTask();
            InitialDUTPanel();
            
            if (CalibrationTask.CalConfiguration != null && CalibrationTask.CalConfiguration.StandardType == IndustryStandardType.JJG)
            {
                //JJG设置值,JJG检定模式设置
                IsCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
            }
            else
            {
                IsCalibrationMode = true;
            }
        }
        /// <summary>
        /// 初始化检定任务
        /// </summary>
        public void InitialCalibrationTask()
        {
            //初始化检定任务中的设定点的TestSolution集合。
            foreach (TempFieldCalibrationPointInfo SetPoint in CalibrationTask.CalProfile.Points)
            {
                SetPoint.SubscribedTestSolution.LoadConfig(TestConfigurationGlobal.AllConfigurableDeviceList);
            }
            if (IsFormDataCenter)
            {
                // The reset happens only when every point is Finished; a partly finished profile
                // is left alone.
                if (CalibrationTask.CalProfile.Points.All(t => t is TempFieldCalibrationPointInfo && (t as TempFieldCalibrationPointInfo).Status.ID == TemperatureCalTaskStatus.Finished.ID))
                {
                    // All serves as a loop here: the lambda always returns true, so every point is
                    // visited and reset.
                    CalibrationTask.CalProfile.Points.All(t =>
                    {
                        (t as TempFieldCalibrationPointInfo).Status = TemperatureCalTaskStatus.Pending;
                        return true;
                    });
                }
            }

            // Null when no point is Pending, in which case InitCurrentSetPoint leaves the working
            // solution and device as they were.
            CurrentSetPoint = GetNextCalibrationPoint();
            InitCurrentSetPoint(true);
            //初始化任务校验方案列表
            TempFieldProbeSolutions = new ObservableCollection<TempFieldProbeSolution>(CalibrationTask.CalProfile.ProbeSolutionList);
        }
        /// <summary>
        /// 初始化DUT
        /// </summary>
        public void InitialDUTPanel()
        {
            DUTPanel = new TempFieldDUTPanel(CalibrationTask.DUTInfo, this);
        }

        /// <summary>
        /// 初始化当前测试点。
        /// </summary>
        /// <param name="initializeTestSolution"></param>
        public virtual void InitCurrentSetPoint(bool initializeTestSolution)
        {
            if (CurrentSetPoint != null)
            {
                if (initializeTestSolution)
                {
                    CurrentSetPoint.SubscribedTestSolution.LoadReferenceConfig();
                    WorkingTestSolution = CurrentSetPoint.SubscribedTestSolution.TestSolution;
                    WorkingTempFieldTestDevice = GetWorkingInterfaceDevice(WorkingTestSolution, typeof(ITempFieldTestDevice).Name);
                }
            }
        }
        /// <summary>
        /// 校验，初始化测试方案
        /// </summary>
        /// <returns>返回初始化是否成功，以及相关的初始化错误消息</returns>
        public virtual bool ValidateAndInitializeTestSolution(out StringBuilder initErrorMsg)
        {
            bool isWorkingTempFieldTestDeviceInit = false;
            initErrorMsg = new StringBuilder();
            try
            {
                // CreateCommInstance must succeed before CommInstance is read; the && order
                // guarantees that.
                if (WorkingTempFieldTestDevice != null &&
                        WorkingTempFieldTestDevice.CreateCommInstance() &&
                        !WorkingTempFieldTestDevice.CommInstance.IsVirtualed)
                {
                    WorkingTempFieldTestDevice.CommInstance.InitializeCommunication(WorkingTempFieldTestDevice.CurrentCommunicationConfig);
                    // With no dictionary the flag stays false and the method ends with the
                    // not-found message.
                    if (TempFieldCalTaskManager.Instance.BlendTaskDictionary != null)
                    {

                        // Null means no running program owns this instrument yet, so this program
                        // opens it.
                        ConfigurableDevice deviceCB = TempFieldCalTaskManager.Instance.FindSameTempFieldTestDevice(WorkingTempFieldTestDevice);
                        if (deviceCB == null)
                        {
                            // A port that fails to open, or an instrument that does not answer,
                            // leaves the flag false and ends in the not-found message.
                            if (WorkingTempFieldTestDevice.CommInstance.Open() && WorkingTempFieldTestDevice.CommInstance.IsExist())
                            {
                                ITempFieldTestDevice device = WorkingTempFieldTestDevice.CommInstance as ITempFieldTestDevice;
                                // Returns at once with the firmware message, which replaces the
                                // not-found message.
                                if (device == null || !device.IsSupportDAQScan())
                                {
                                    string msg = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DEVICE_PLEASEUPGRADETHEFIRMWAREVERSION");
                                    initErrorMsg.Append(msg);
                                    return false;
                                }
                                // The LabDevice record is looked up by the configurable device ID
                                // and the code read from the instrument; when none exists, one is
                                // created and saved. If saving fails, LabDeviceInfo stays null,
                                // and CollectCurrentData later copies it as EReference.
                                if (WorkingTempFieldTestDevice.LabDeviceInfo == null)
                                {
                                    string deviceNo = WorkingTempFieldTestDevice.CommInstance.GetDeviceCode();

                                    LabDevice info = LabDeviceDAO.GetLabDeviceByDeviceNo(WorkingTempFieldTestDevice.ID, deviceNo);
                                    if (info != null)
                                    {
                                        WorkingTempFieldTestDevice.LabDeviceInfo = info;
                                    }
                                    else
                                    {
                                        info = WorkingTempFieldTestDevice.CreateLabDeviceInstance();
                                        info.DeviceNo = deviceNo;

                                        if (LabDeviceDAO.Save(info))
                                            WorkingTempFieldTestDevice.LabDeviceInfo = info;
                                    }
                                }
                                isWorkingTempFieldTestDeviceInit = true;

                                // The dictionary and the manager's program list are changed only
                                // on the UI thread.
                                DispatcherInvoke(() =>
                                {
                                    TempFieldCalTaskManager.Instance.BlendTaskDictionary.Add(WorkingTempFieldTestDevice, new BlendTempFieldCalTakManager(WorkingTempFieldTestDevice));
                                    TempFieldCalTaskManager.Instance.BlendTaskDictionary[WorkingTempFieldTestDevice].BlendTestProgramViewModelList.Add(this);
                                });
                            }
                        }
                        else
                        {
                            // Adopting the other program's instance keeps a single dictionary key
                            // per instrument, so later lookups find the existing manager.
                            WorkingTempFieldTestDevice = deviceCB;
                            isWorkingTempFieldTestDeviceInit = true;
                            if (!TempFieldCalTaskManager.Instance.BlendTaskDictionary[WorkingTempFieldTestDevice].BlendTestProgramViewModelList.Contains(this))
                            {
                                DispatcherInvoke(() => TempFieldCalTaskManager.Instance.BlendTaskDictionary[WorkingTempFieldTestDevice].BlendTestProgramViewModelList.Add(this));
                            }
                        }
                    }
                }
            }
            catch
            {
                isWorkingTempFieldTestDeviceInit = false;
            }
            // A null device, or one with a virtual comm instance, skips this branch, so the method
            // returns true with an empty message.
            if (
                WorkingTempFieldTestDevice != null &&
                WorkingTempFieldTestDevice.CreateCommInstance() &&
                !WorkingTempFieldTestDevice.CommInstance.IsVirtualed &&
                !isWorkingTempFieldTestDeviceInit)
            {
                string msg = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DEVICE_NOT_FOUND_TASK_TERMINATED") + ":";
                initErrorMsg.AppendLine(msg);
                initErrorMsg.Append(WorkingTempFieldTestDevice.DeviceNameWithSequenceNumber);

                return false;
            }
            else
            {

                return true;
            }

        }

        /// <summary>
        /// Called from the CalibrationTask setter. A data kind is shown only when at least one
        /// point collects it and the model has points of that kind. For example, when no point sets
        /// IsCollectHumidityData, IsShowHumidityData is false and VerifyChannelViews expects
        /// temperature channels only.
        /// </summary>
        public void RefreshSpaceModel()
        {
            if (CalibrationTask != null && CalibrationTask.CalProfile != null)
            {
                TempFieldCalibrationProfile profile = CalibrationTask.CalProfile;
                ConceptualFieldModelConfig tfmc = profile.TempFieldModel.FieldModelConfig as ConceptualFieldModelConfig;
                this.SpaceModel = ConceptualFieldModelDiagramHelper.GetSpaceModel(tfmc);

                TemperaturePointTags = new ObservableCollection<string>();
                HumidityPointTags = new ObservableCollection<string>();

                // Each profile point is cast to TempFieldCalibrationPointInfo.
                IsShowTemperatureData = profile.Points.Any(t => (t as TempFieldCalibrationPointInfo).IsCollectTemperatureData) && tfmc.TemperaturePoints.Count > 0;
                IsShowHumidityData = profile.Points.Any(t => (t as TempFieldCalibrationPointInfo).IsCollectHumidityData) && tfmc.HumidityPoints.Count > 0;

                // All serves as a loop; the lambda returns true so every Sign is added.
                if(tfmc.TemperaturePoints!=null)
                    tfmc.TemperaturePoints.All(t =>
                        {
                            TemperaturePointTags.Add(t.Sign);
                            return true;
                        });
                if(tfmc.HumidityPoints!=null)
                tfmc.HumidityPoints.All(t =>
                {
                    HumidityPointTags.Add(t.Sign);
                    return true;
                });

            }
            else
            {
                // Without a task the diagram is cleared and both tag lists are emptied.
                this.SpaceModel = null;

                TemperaturePointTags = new ObservableCollection<string>();
                HumidityPointTags = new ObservableCollection<string>();
            }
        }

        /// <summary>
        /// 状态
        /// </summary>
        public TemperatureTestProgramStatus ProgramStatus
        {
            get { return _ProgramStatus; }
            set 
            {
                // This guard keeps a stop from being undone by a worker thread that is still
                // running.
                if (_ProgramStatus == TemperatureTestProgramStatus.Stopping)
                {
                    if (value != TemperatureTestProgramStatus.Stopped
                        && value != TemperatureTestProgramStatus.ProgramException
                        && value != TemperatureTestProgramStatus.Finished
                        && value != TemperatureTestProgramStatus.NoStartup)
                        return;
                }
                if (SetPropertyValue(ref _ProgramStatus, value, "ProgramStatus"))
                {
                    // Running states, including Stopping, show Stop and hide Start. Finished,
                    // Stopped, NoStartup and ProgramException show Start and hide Stop.
                    if (_ProgramStatus != TemperatureTestProgramStatus.Finished && _ProgramStatus != TemperatureTestProgramStatus.Stopped
                        && _ProgramStatus != TemperatureTestProgramStatus.NoStartup && _ProgramStatus != TemperatureTestProgramStatus.ProgramException)
                    {
                        StartButtonVisibility = Visibility.Collapsed;
                        StopButtonVisibility = Visibility.Visible;
                    }
                    else
                    {
                        StartButtonVisibility = Visibility.Visible;
                        StopButtonVisibility = Visibility.Collapsed;
                    }
                    // For example, Stopped yields true, while Stopping and Finished yield false.
                    IsStopCalibration = _ProgramStatus != TemperatureTestProgramStatus.Stopping && _ProgramStatus != TemperatureTestProgramStatus.Finished;
                    try
                    {
                        DispatcherSleeper.Sleep(0);
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// 启用记时
        /// </summary>
        public bool EnabledStateTime
        {
            get
            {
                return _EnabledStateTime;
            }
            set
            {
                SetPropertyValue(ref _EnabledStateTime, value, () => EnabledStateTime);
            }
        }
        /// <summary>
        /// 开始状态时间
        /// </summary>
        public DateTime StartStateTime
        {
            get
            {
                return _StartStateTime;
            }
            set
            {
                SetPropertyValue(ref _StartStateTime, value, () => StartStateTime);
            }
        }

        /// <summary>
        /// 已经过的状态时间
        /// </summary>
        public TimeSpan StateTimeSpan
        {
            get
            {
                return _StateTimeSpan;
            }
            set
            {
                SetPropertyValue(ref _StateTimeSpan, value, () => StateTimeSpan);
            }
        }

        /// <summary>
        /// Holding-time countdown. StartKeepTemperatureTimeSpan sets it to the configured minutes,
        /// and the timer removes one second per tick until zero. For example, a holding time of 5
        /// starts at 00:05:00 and reaches zero after 300 ticks, which moves the point to
        /// CollectingData.
        /// </summary>
        public TimeSpan KeepTemperatureTimeSpan
        {
            get
            {
                return _KeepTemperatureTimeSpan;
            }
            set
            {
                SetPropertyValue(ref _KeepTemperatureTimeSpan, value, () => KeepTemperatureTimeSpan);
            }
        }

        /// <summary>
        /// Also gates KeepTemperatureCountDown, so a tick that arrives after the countdown is
        /// hidden changes nothing.
        /// </summary>
        public bool IsShowKeepTemperature
        {
            get
            {
                return _IsShowKeepTemperature;
            }
            set
            {
                SetPropertyValue(ref _IsShowKeepTemperature, value, () => IsShowKeepTemperature);
            }
        }

        /// <summary>
        /// Seconds left until the next sample; it starts at the profile Interval and drops by one
        /// each second.
        /// </summary>
        public TimeSpan CollectTimeSpan
        {
            get
            {
                return _CollectTimeSpan;
            }
            set
            {
                SetPropertyValue(ref _CollectTimeSpan, value, () => CollectTimeSpan);
            }
        }

        /// <summary>
        /// Shows the sample in progress as cycle/total, for example "2/10".
        /// </summary>
        public string CollectProcessString
        {
            get
            {
                return _CollectProcessString;
            }
            set
            {
                SetPropertyValue(ref _CollectProcessString, value, () => CollectProcessString);
            }
        }
        /// <summary>
        /// 是否正在运行
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return _IsRunning;
            }
            set
            {
                if (SetPropertyValue(ref _IsRunning, value, "IsRunning"))
                    RaisePropertyChanged(() => IsShowVerifyChannelButton);
            }
        }
        /// <summary>
        /// 正在校验数据
        /// </summary>
        public bool IsVerifyingChannel
        {
            get
            {
                return _IsVerifyingChannel;
            }
            set
            {
                if (SetPropertyValue(ref _IsVerifyingChannel, value, "IsVerifyingChannel"))
                    RaisePropertyChanged(() => IsShowVerifyChannelButton);
            }
        }

        /// <summary>
        /// Calibrate sets it to 0, the chart tab named by LISTVIEW_CHART_TABITEM, at the start of
        /// each point.
        /// </summary>
        public int SelectedListViewTabIndex
        {
            get
            {
                return _SelectedListViewTabIndex;
            }
            set
            {
                SetPropertyValue(ref _SelectedListViewTabIndex, value, () => SelectedListViewTabIndex);
            }
        }

        /// <summary>
        /// 当前测试点
        /// </summary>
        public TempFieldCalibrationPointInfo CurrentSetPoint
        {
            get
            {
                return _CurrentSetPoint;
            }
            set
            {
                if (SetPropertyValue(ref _CurrentSetPoint, value, "CurrentSetPoint"))
                {
                }
            }
        }

        /// <summary>
        /// Sign values of the model's temperature points, rebuilt by RefreshSpaceModel.
        /// </summary>
        public ObservableCollection<string> TemperaturePointTags
        {
            get
            {
                return _TemperaturePointTags;
            }
            set
            {
                SetPropertyValue(ref _TemperaturePointTags, value, () => TemperaturePointTags);
            }
        }

        public ObservableCollection<string> HumidityPointTags
        {
            get
            {
                return _HumidityPointTags;
            }
            set
            {
                SetPropertyValue(ref _HumidityPointTags, value, () => HumidityPointTags);
            }
        }

        public bool IsShowChannelData
        {
            get
            {
                return _IsShowChannelData;
            }
            set
            {
                SetPropertyValue(ref _IsShowChannelData, value, () => IsShowChannelData);
            }
        }

        /// <summary>
        /// 当前任务的通道配置消息
        /// </summary>
        public ObservableCollection<SpacePointView> ChannelViews
        {
            get { return _ChannelViews; }
            set { SetPropertyValue(ref _ChannelViews, value, "ChannelViews"); }
        }

        public ObservableCollection<SpacePointView> TemperatureChannelViews
        {
            get { return _TemperatureChannelViews; }
            set { SetPropertyValue(ref _TemperatureChannelViews, value, "TemperatureChannelViews"); }
        }

        public ObservableCollection<SpacePointView> HumidityChannelViews
        {
            get { return _HumidityChannelViews; }
            set { SetPropertyValue(ref _HumidityChannelViews, value, "HumidityChannelViews"); }
        }

        /// <summary>
        /// Set by ForceCollectCurrentData, cleared before and after each sampling wait, and reset
        /// by OnStoppingCalibration.
        /// </summary>
        public bool IsForceCollectData
        {
            get
            {
                return _IsForceCollectData;
            }
            set
            {
                SetPropertyValue(ref _IsForceCollectData, value, () => IsForceCollectData);
            }
        }

        public StringBuilder Log
        {
            get
            {
                return _Log;
            }
            set
            {
                SetPropertyValue(ref _Log, value, () => Log);
            }
        }

        /// <summary>
        /// Assigning this property raises no change notification. The lines are cleared and rebuilt
        /// by InitializeChart and named after channel Tags, which AddChartPoint uses to match
        /// points to lines.
        /// </summary>
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> TemperatureLines
        {
            get
            {
                return _TemperatureLines;
            }
            set
            {
                _TemperatureLines = value;
            }
        }
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> HumidityLines
        {
            get
            {
                return _HumidityLines;
            }
            set
            {
                _HumidityLines = value;
            }
        }

        /// <summary>
        /// Read-only chart window of 100 on the value axis and 30 minutes on the time axis.
        /// </summary>
        public Cal2Chart2DPoint AutoTraceViewSize
        {
            get
            {
                return _AutoTraceViewSize;
            }
        }
        #endregion

        /// <summary>
        /// Returns the first point, in profile order, whose status ID equals Pending's, or null
        /// when none is left. For example, with points Finished, Pending, Pending it returns the
        /// second point, and Calibrate treats null as the end of the task.
        /// </summary>
        protected virtual TempFieldCalibrationPointInfo GetNextCalibrationPoint()
        {
            TempFieldCalibrationPointInfo setPoint = CalibrationTask.CalProfile.Points.FirstOrDefault(t => t is TempFieldCalibrationPointInfo && (t as TempFieldCalibrationPointInfo).Status.ID == TemperatureCalTaskStatus.Pending.ID) as TempFieldCalibrationPointInfo;

            return setPoint;
        }

        /// <summary>
        /// Every mark is cleared first so at most one point is current; passing null leaves none
        /// marked.
        /// </summary>
        private void SetSetPointRunState(TempFieldCalibrationPointInfo cpInfo)
        {
            //先清除全部的标记，防止出现的标记为正在运行的测试点比1还多的问题
            CalibrationTask.CalProfile.Points.All(t =>
            {
                t.IsCurrent = false;
                return true;
            });
            if (cpInfo != null)
                cpInfo.IsCurrent = true;
        }
        /// <summary>
        /// 执行检定相关的操作。
        /// </summary>
        public virtual void Calibrate()
        {
            IsRunning = true;
            // True until the one-time device and acquisition setup has succeeded.
            bool isInitializeNotFound = true;
            try
            {
                #region 校验 Console 校验

                // Without DUT info nothing runs and no stop is performed.
                if (DUTPanel == null || DUTPanel.UUTInfo == null)
                    return;
                #endregion

                bool isFinished = false;
                //开始一直循环。直到当前Profile中的任务点中没有状态是Pending的点，或者被手工停止
                while (true)
                {
                    CurrentSetPoint = GetNextCalibrationPoint();
                    if (CurrentSetPoint == null)
                    {
                        isFinished = true;
                        break;
                    }
                    // Initializing is a running state, so IsContinueRunningTask returns true for
                    // the checks that follow.
                    ProgramStatus = TemperatureTestProgramStatus.Initializing;

                    // Devices still lacking a communication configuration make the user choose
                    // between configuring now and ending the run.
                    if (CurrentSetPoint.SubscribedTestSolution.NonVirtualDeviceList.Count(t => t.CurrentCommunicationConfig == null) > 0)
                    {
                        MessageBoxResult question = MessageBoxResult.Yes;
                        DispatcherInvoke(() =>
                        {

                            question = ShowModalQuestion(CurrentSetPoint.SubscribedTestSolution.Name, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONFIG_SOLUTION_BEFORE_CAL"));
                        });
                        // Any answer other than Yes ends the run.
                        if (question != MessageBoxResult.Yes)
                        {
                            break;
                        }
                        else
                        {
                            DispatcherInvoke(() =>
                            {


                                ConfigCurrentTestSolution(null);
                            });
                            // If the dialog left devices unconfigured, the run ends.
                            if (CurrentSetPoint.SubscribedTestSolution.NonVirtualDeviceList.Count(t => t.CurrentCommunicationConfig == null) > 0)
                            {
                                break;
                            }
                        }
                    }
                    if (isInitializeNotFound)
                    {
                        StringBuilder message = new StringBuilder();
                        // A failed device check shows its message for 10 seconds and ends the run.
                        if (!ValidateAndInitializeTestSolution(out message))
                        {
                            DispatcherInvoke(() =>
                            {
                                ShowModalInfo(message.ToString(), 10);
                            });
                            break;
                        }
                        //初始化通道配置
                        if (!InitializeCurrentSetPointChannelProfile())
                        {
                            break;
                        }

                        // Lines must exist and min/max values must be reset before acquisition
                        // starts filling them.
                        InitializeChart();
                        if (!BeforeCalibratingFirstSetPoint())
                        {
                            break;
                        }

                        //开启实时获取数据的线程
                        if (!IsContinueRunningTask())
                        {
                            break;
                        }

                        // Only a device that was registered, for example a real instrument, has a
                        // manager whose temperature polling must be started.
                        if(TempFieldCalTaskManager.Instance.BlendTaskDictionary.ContainsKey(WorkingTempFieldTestDevice))
                        {
                            TempFieldCalTaskManager.Instance.BlendTaskDictionary[WorkingTempFieldTestDevice].StartGetProcessTemperature();
                        }

                        // Acquisition runs on its own thread so that readings keep arriving while
                        // this thread waits and collects.
                        getAllChannelDataThread = new Thread(GetAllChannelData);
                        getAllChannelDataThread.IsBackground = true;
                        getAllChannelDataThread.Name = "getAllChannelDataThread";
                        LanguageHelper.Instance.SetNonUIThreadCulture(getAllChannelDataThread);
                        getAllChannelDataThread.Start();

                        // Cleared only after every setup step has passed, so the one-time setup
                        // never runs twice in one run.
                        isInitializeNotFound = false;
                    }
                    else
                    {
                        // Later points check and write channel profiles again before they run.
                        if (!InitializeCurrentSetPointChannelProfile())
                        {
                            break;
                        }

                    }

                    //在这里检查，如果当前线程在进行的过程中被要求终止的话，退出。
                    if (!IsContinueRunningTask())
                    {
                        break;
                    }
                    //初始化，然后启动校准的线程
                    SetSetPointRunState(CurrentSetPoint);
                    SelectedListViewTabIndex = 0;
                    // Blocks until the point is balanced, sampled and saved, or until the run is
                    // stopped.
                    SetPointCalibrationReturnType result = ExecuteSinglePointCalibrationProcess(CurrentSetPoint);
                    if (result == SetPointCalibrationReturnType.Save)
                    {
                        //保存数据，并且标记检定任务为已经检定
                        CurrentSetPoint.Status = TemperatureCalTaskStatus.Finished;

                        //保存任务
                        RefreshCalTaskStatus();
                    }
                    //任务完成吗？如果不是的话继续。
                    else
                    {
                        break;
                    }

                    if (!IsContinueRunningTask())
                    {
                        break;
                    }
                }
                // The acquisition thread is aborted, but not this thread, because it is the one
                // making the call.
                StopCalibration(isFinished, true, false);
            }
            catch (ThreadAbortException)
            {


            }
            catch (Exception ex)
            {
                // Other failures are logged and the run is stopped as not finished.
                Cal2Logger.Instance.Exception(ex);
                StopCalibration(false, true, false);
            }

        }

        /// <summary>
        /// Announces the point, then waits in BalancingTemperature until the temperature is within
        /// tolerance, which may include a holding time. It then collects Cycles samples Interval
        /// seconds apart and saves the record. Returns Save only when the data were stored; a run
        /// stopped before collection returns None.
        /// </summary>
        protected virtual SetPointCalibrationReturnType ExecuteSinglePointCalibrationProcess(TempFieldCalibrationPointInfo cpInfo)
        {

            SetPointCalibrationReturnType result = SetPointCalibrationReturnType.None;

            try
            {
                DispatcherInvoke(() =>
                {
                    ShowModalInfo(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_STARTCOLLECTDATA"), CurrentSetPoint.BindingString));

                });
                ProgramStatus = TemperatureTestProgramStatus.BalancingTemperature;
                // The collect-data button lets the user skip the balancing wait.
                CollectDataButtonVisibility = Visibility.Visible;
                TempFieldCalibrationProfile currentProfile = CalibrationTask.CalProfile;
                //检查温度是否符合要求
                if (CalibrationTask.CalProfile.CollectionParameter == null || !CalibrationTask.CalProfile.CollectionParameter.IsEnabledConfig)
                {
                    // The only exits are ForceCollectData or a stop, which changes the status.
                    do
                    {
                        Thread.Sleep(200);
                    } while (ProgramStatus == TemperatureTestProgramStatus.BalancingTemperature);
                }
                else
                {
                    // Tolerance band around the set point. For example, a set point of 40 with a
                    // Fluctuation of 0.5 gives 39.5 to 40.5.
                    TemperatureRangeCollectionParameter para = CalibrationTask.CalProfile.CollectionParameter.GetCollectionParameter(CurrentSetPoint.SetPoint);
                    double minValue = CurrentSetPoint.SetPoint - para.Fluctuation;
                    double maxVlaue = CurrentSetPoint.SetPoint + para.Fluctuation;
                    bool temperatureIsOK = false;

                    do
                    {
                        Thread.Sleep(200);
                        temperatureIsOK = false;
                        // Reads the corrected values that GetAllChannelData keeps writing from its
                        // own thread.
                        List<PhysicalQuantity> temperatures = TemperatureChannelViews.Select(t => t.CurrentChannelData).ToList();


                        if (temperatures != null && temperatures.Count > 0)
                        {
                            // One needs any channel in the band, All needs every channel, and
                            // Center needs the channel tagged as the profile's centre point. For
                            // example, readings of 39.6, 40.2 and 40.7 in a 39.5 to 40.5 band pass
                            // One but fail All.
                            if(para.ProbeNumType == ProbeNumType.One)
                            {
                                temperatureIsOK = temperatures.Any(t => t.Value >= minValue && t.Value <= maxVlaue);

                            }
                            else if(para.ProbeNumType == ProbeNumType.All)
                            {
                                temperatureIsOK = temperatures.All(t => t.Value >= minValue && t.Value <= maxVlaue);
                            }
                            else if(para.ProbeNumType == ProbeNumType.Center)
                            {
                                SpacePointView centerView = TemperatureChannelViews.FirstOrDefault(t => t.Tag == CalibrationTask.CalProfile.TemperatureCenterPoint);
                                if(centerView != null)
                                    temperatureIsOK = centerView.CurrentChannelData.Value >= minValue && centerView.CurrentChannelData.Value <= maxVlaue;
                            }
                        }
                        if (temperatureIsOK)
                        {
                            // The first in-band pass starts the holding countdown. Later passes
                            // every 200 ms reuse the same timer, and once the countdown reaches
                            // zero the point moves to CollectingData.
                            if (para.IsEnabledHoldingTime)
                            {
                                ProgramStatus = TemperatureTestProgramStatus.KeepTemperature;
                                // HoldingTime is given in minutes; any fractional part is dropped
                                // by the cast.
                                StartKeepTemperatureTimeSpan(true, (int)para.HoldingTime);
                                if (KeepTemperatureTimeSpan.TotalSeconds <= 0)
                                {
                                    ProgramStatus = TemperatureTestProgramStatus.CollectingData;
                                    StartKeepTemperatureTimeSpan(false, (int)para.HoldingTime);
                                }
                            }
                            else
                            {
                                ProgramStatus = TemperatureTestProgramStatus.CollectingData;
                                StartKeepTemperatureTimeSpan(false, (int)para.HoldingTime);
                            }
                        }
                        else
                        {
                            // Drifting out of band while holding sets the status back to Balancing
                            // and discards the timer, so the holding time restarts in full.
                            if (para.IsEnabledHoldingTime && ProgramStatus != TemperatureTestProgramStatus.CollectingData)
                            {
                                ProgramStatus = TemperatureTestProgramStatus.BalancingTemperature;
                                StartKeepTemperatureTimeSpan(false, (int)para.HoldingTime);
                            }
                        }
                    } while (ProgramStatus == TemperatureTestProgramStatus.BalancingTemperature || ProgramStatus == TemperatureTestProgramStatus.KeepTemperature);
                }


                // Any other status here, for example Stopping, skips collection and leaves the
                // result None.
                if (ProgramStatus == TemperatureTestProgramStatus.CollectingData)
                {
                    SpaceTemperatureFieldTestDataBase data = DUTPanel.TestData;
                    if (data != null)
                    {
                        // The result block is matched on both set points. Its earlier values and
                        // times are cleared so a rerun starts empty, and each position takes the
                        // correction of its probe at this set point.
                        SpaceTemperatureFieldSetPointFinalResultBase setPoint = data.SetPointDatas.FirstOrDefault(t => t.TemperatureSetPoint == CurrentSetPoint.SetPoint && t.HumiditySetPoint == CurrentSetPoint.HumiditySetPoint);
                        setPoint.Clear();
                        setPoint.ClearCollectionTime();
                        if (setPoint.IsCollectTemperatureData)
                        {
                            foreach (PositionPointDataBase positionData in setPoint.TemperaturePositionPointDatas)
                            {
                                SpacePointView findView = ChannelViews.FirstOrDefault(t => t.Tag == positionData.Tag);
                                if (findView != null)
                                {
                                    positionData.CorrectionValue = findView.Probe.CorrectionValue.GetCorrectionValue(CurrentSetPoint.SetPoint).Value;
                                }
                            }
                        }
                        if (setPoint.IsCollectHumidityData)
                        {
                            foreach (PositionPointDataBase positionData in setPoint.HumidityPositionPointDatas)
                            {
                                SpacePointView findView = ChannelViews.FirstOrDefault(t => t.Tag == positionData.Tag);
                                if (findView != null)
                                {
                                    positionData.CorrectionValue = findView.Probe.CorrectionValue.GetCorrectionValue(CurrentSetPoint.HumiditySetPoint).Value;
                                }
                            }
                        }
                    }
                    // Cycle 0 replaces this with the time of its first sample; each later sample
                    // is stamped from it by cycle times Interval. For example, a first sample at
                    // 10:00:00 with an Interval of 30 stamps cycle 3 as 10:01:30.
                    DateTime startTime = DateTime.Now;
                    for (int i = 0; i < currentProfile.Cycles; i++)
                    {
                        #region 间隔循环 (间隔X秒采集数据X周期),强制循环内的采集方法不会使用全局变量setpoint
                        // Waits the full interval in one-second steps unless
                        // ForceCollectCurrentData cuts it short.
                        CollectTimeSpan = new TimeSpan(0, 0, currentProfile.Interval);
                        IsForceCollectData = false;
                        // Shows the cycle as 1-based, for example "1/10".
                        CollectProcessString = string.Format("{0}/{1}", i + 1, currentProfile.Cycles);
                        do
                        {
                            Thread.Sleep(1000);
                            CollectTimeSpan = CollectTimeSpan.Subtract(new TimeSpan(0, 0, 1));
                        } while (CollectTimeSpan.TotalSeconds > 0 && !IsForceCollectData);
                        IsForceCollectData = false;

                        //采集数据
                        int cycle = i;
                        Thread totalThread = new Thread(() =>
                        {
                            if (cycle == 0)
                                startTime = DateTime.Now;
                            DateTime collectTime = startTime.AddSeconds(cycle * currentProfile.Interval);
                            SetPointData(collectTime, cycle);
                             
                        });
                        // Collection runs on a new thread, which is waited for so that its values
                        // are written before the next cycle and before SaveCurrentPointData runs.
                        totalThread.Start();
                        totalThread.Join();
                        #endregion
                    }
                    // Clears the countdown and progress text once every cycle is done.
                    CollectTimeSpan = TimeSpan.Zero;
                    CollectProcessString = "";
                    // A point counts as saved only when its data is stored; the caller then
                    // marks it Finished.
                    if (SaveCurrentPointData())
                        result = SetPointCalibrationReturnType.Save;
                }

            }
            finally
            {
            }
            return result;

        }

        /// <summary>
        /// Starting only creates a timer when none exists, so the repeated calls made every 200 ms
        /// do not reset the countdown; minutes is used only at that moment. Stopping discards the
        /// timer and hides the countdown.
        /// </summary>
        private void StartKeepTemperatureTimeSpan(bool start, int minutes)
        {
            if (start)
            {
                IsShowKeepTemperature = true;
                if (timerThread == null)
                {
                    KeepTemperatureTimeSpan = new TimeSpan(0, minutes, 0);
                    timerThread = new System.Timers.Timer(1000);
                    timerThread.Elapsed += new ElapsedEventHandler(KeepTemperatureCountDown);
                    timerThread.Start();
                }
            }
            else
            {
                if (timerThread != null)
                {
                    timerThread.Stop();
                    timerThread = null;
                }
                IsShowKeepTemperature = false;
            }
        }
        /// <summary>
        /// Raised by a System.Timers.Timer on a thread-pool thread. Each tick removes one second
        /// while the countdown is shown, and the value never drops below zero.
        /// </summary>
        private void KeepTemperatureCountDown(object sender, ElapsedEventArgs e)
        {
            if (IsShowKeepTemperature)
            {
                if (KeepTemperatureTimeSpan.TotalSeconds > 0)
                    KeepTemperatureTimeSpan = KeepTemperatureTimeSpan.Subtract(new TimeSpan(0, 0, 1));
            }
        }

        /// <summary>
        /// The task becomes Finished when the DUT record has a result, otherwise Calibrating, and
        /// is then saved. The return value reports whether the save succeeded.
        /// </summary>
        protected bool RefreshCalTaskStatus()
        {

            if (DUTPanel.CalRecord != null && DUTPanel.CalRecord.CalibrationInfo.CalibrationResult.HasResult)
                CalibrationTask.Status = TemperatureCalTaskStatus.Finished;
            else
                CalibrationTask.Status = TemperatureCalTaskStatus.Calibrating;
            if (!CalibrationTaskDataDAO.SaveTempFieldTask(CalibrationTask))
                return false;
            return true;
        }

        /// <summary>
        /// Writes the current reading of every position with a matching Tag into slot cycle of its
        /// data list, together with the sample time, sensor and reference device. Each position's
        /// Datas must hold at least Cycles entries.
        /// </summary>
        protected virtual void CollectCurrentData(DateTime collectTime,int cycle)
        {

            BlendTempFieldCalTakManager collector = TempFieldCalTaskManager.Instance.BlendTaskDictionary[WorkingTempFieldTestDevice];
            if (collector == null)
                return;
            // Works on a copy so a replacement of ChannelViews during collection does not disturb
            // the loop.
            ObservableCollection<SpacePointView> channelViews = new ObservableCollection<SpacePointView>(ChannelViews);



            #region 记录数据和采集时间

            SpaceTemperatureFieldTestDataBase testData = DUTPanel.TestData;
            SpaceTemperatureFieldSetPointFinalResultBase setPoint = testData.SetPointDatas.FirstOrDefault(t => t.TemperatureSetPoint == CurrentSetPoint.SetPoint&& t.HumiditySetPoint==CurrentSetPoint.HumiditySetPoint);

            DispatcherInvoke(() =>
            {
                // Collection times are added on the UI thread, in "HH:mm:ss" form.
                setPoint.CollectionTimes.Add(collectTime.ToString("HH:mm:ss"));
            });

            setPoint.EReference = WorkingTempFieldTestDevice.LabDeviceInfo;

            if (setPoint.IsCollectTemperatureData)
            {
                foreach (PositionPointDataBase positionData in setPoint.TemperaturePositionPointDatas)
                {
                    SpacePointView findView = channelViews.FirstOrDefault(t => t.Tag == positionData.Tag);
                    if (findView != null)
                    {
                        positionData.Datas[cycle].CollectionTime = collectTime.ToString("HH:mm:ss");
                        // Stores the latest corrected reading delivered by the acquisition thread,
                        // not a fresh reading from the device.
                        positionData.Datas[cycle].Value = findView.CurrentChannelData.Value;
                        positionData.Sensor = findView.Sensor;
                    }
                }
            }

            if (setPoint.IsCollectHumidityData)
            {
                foreach (PositionPointDataBase positionData in setPoint.HumidityPositionPointDatas)
                {
                    SpacePointView findView = channelViews.FirstOrDefault(t => t.Tag == positionData.Tag);
                    if (findView != null)
                    {
                        positionData.Datas[cycle].CollectionTime = collectTime.ToString("HH:mm:ss");
                        positionData.Datas[cycle].Value = findView.CurrentChannelData.Value;
                        positionData.Sensor = findView.Sensor;
                    }
                }
            }
            #endregion  
        }

        /// <summary>
        /// Hook run for every sample on the collection thread; the base version only records the
        /// current channel values.
        /// </summary>
        protected virtual void SetPointData(DateTime collectTime, int cycle)
        {
            CollectCurrentData(collectTime, cycle);
        }

        /// <summary>
        /// 保存当前温度点的数据到数据库
        /// </summary>
        protected virtual bool SaveCurrentPointData()
        {
            int recordsCount = 0;
            string BatchNO = DateTime.Now.ToString("yyyyMMddHHmmss");
            ObservableCollection<CalibrationRecord> needSave = new ObservableCollection<CalibrationRecord>();
            // If the record fails to build, nothing is saved.
            if (BuildCalibrationRecord(DUTPanel, TestDataType.AsFound))
            {
                DUTPanel.CalRecord.TemperatureTaskID = CalibrationTask.TaskID;
                DUTPanel.CalRecord.CalibrationInfo.AuditStatus = null;
                DUTPanel.CalRecord.TestBatchNo = BatchNO;
                DUTPanel.CalRecord.CalibrationInfo.Remark = DUTPanel.CalRemark;
                needSave.Add(DUTPanel.CalRecord);
                recordsCount++;
            }
            else
                return false;
            // A failed save returns false, so Calibrate ends the run and the point stays Pending.
            if (!CalibrationDataBAO.Save(needSave))
                return false;
            else
            {
                CalibrationTask.DUTRecords = new Dictionary<string, CalibrationRecord>();
                CalibrationTask.DUTRecords.Add(DUTPanel.UUTInfo.UUTID, DUTPanel.CalRecord);
            }
            return true;
        }

        /// <summary>
        /// 将当前测量点的信息保存到CalibrationModel(在没有数据库的情况下)
        /// </summary>
        /// <param name="dutPanel">DUT数据面板</param>
        /// <param name="dataType">测试数据类型</param>
        public virtual bool BuildCalibrationRecord(TempFieldDUTPanel dutPanel, TestDataType dataType)
        {
            try
            {
                if (dutPanel.CalRecord == null)
                {
                    dutPanel.CalRecord = new CalibrationRecord();
                    dutPanel.CalRecord.CreateDate = DateTime.Now;
                    dutPanel.CalRecord.JJGCalibrationMode = IsCalibrationMode;
                }
                CalibrationRecord record = dutPanel.CalRecord;
                record.DataSource = default(CalRecordDataSource);
                record.UUTConfiguration = CalibrationTask.CalConfiguration;
                record.UUTInfo = dutPanel.UUTInfo;
                if (record.CalibrationInfo == null)
                {
                    record.CalibrationInfo = new CalibrationInfo();
                    record.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
                    GlobalDAO.SetCalibrationDefaultValue(record.CalibrationInfo, CalibrationTask.CalConfiguration);
                    record.CalibrationInfo.IsCycleCal = record.UUTInfo.IsCycleCal;
                    // Copies the UUT's calibration interval, or null when it has none.
                    record.CalibrationInfo.CalIntervalValue = record.UUTInfo.CalInterval.HasValue == true ? record.UUTInfo.CalInterval.Value : null;
                    record.CalibrationInfo.CalIntervalDateType = record.UUTInfo.CalIntervalDateType.ID;
                    record.CalibrationInfo.Verifier = CalibrationTask.Verifier;
                    // A missing calibration date, or one before the year 1900 such as a default
                    // DateTime, is replaced by the current time.
                    record.CalibrationInfo.CalibrationDate = CalibrationTask.CalDate!=null && CalibrationTask.CalDate.HasValue?CalibrationTask.CalDate.Value :DateTime.Now;
                    if (record.CalibrationInfo.CalibrationDate.Year < 1900)
                        record.CalibrationInfo.CalibrationDate = DateTime.Now;
                    // The due date is computed only when both the interval value and its date type
                    // are known.
                    if (record.CalibrationInfo.CalIntervalDateTypeObject != null
                            && record.CalibrationInfo.CalIntervalValue != null
                            )
                    {
                        record.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(record.CalibrationInfo.CalibrationDate, record.CalibrationInfo.CalIntervalValue.Value, record.CalibrationInfo.CalIntervalDateTypeObject);
                    }

                    //设置检定证书编号、安装日期
                    record.CalibrationInfo.InstallPerson = string.Empty;
                    record.CalibrationInfo.InstallDate = null;
                    record.CalibrationInfo.VerificationDate = null;
                    record.CalibrationInfo.ReceivedDate = record.UUTInfo.UUT != null ? record.UUTInfo.UUT.ReceiveDate : record.UUTInfo.ReceivedDate;
                    record.CalibrationInfo.CertificateNo = string.Empty;
                    record.CalibrationInfo.Auditor = String.Empty;
                }
                record.CalibrationInfo.Temperature = CalibrationTask.CalProfile.Temperature;
                record.CalibrationInfo.TemperatureUnit = CalibrationTask.CalProfile.TemperatureUnit;
                record.CalibrationInfo.Humidity = CalibrationTask.CalProfile.Humidity;
                record.CalibrationInfo.Atmosphere = CalibrationTask.CalProfile.AtmosphereValue;
                record.CalibrationInfo.AtmosphereUnit = CalibrationTask.CalProfile.AtmosphereUnit;
                record.CalibrationInfo.EnvitonmentTemperatureRange = CalibrationTask.CalProfile.EnvitonmentTemperatureRange;
                record.CalibrationInfo.EnvitonmentHumidityRange = CalibrationTask.CalProfile.EnvitonmentHumidityRange;
                record.CalibrationInfo.EnvitonmentAtmosphereRange = CalibrationTask.CalProfile.EnvitonmentAtmosphereRange;
                record.CalibrationInfo.IsEnvironmentRange = CalibrationTask.CalProfile.IsEnvironmentRange;
                // The solution name is filled in only when the code or the name is still empty.
                if (string.IsNullOrEmpty(record.CalibrationInfo.TestSolutionCode) || string.IsNullOrEmpty(record.CalibrationInfo.TestSolutionName))
                {
                    record.CalibrationInfo.TestSolutionName = CalibrationTask.CalProfile.TestSolution.Name;
                }
                // An Unknow business type is recorded as Verification.
                record.CalibrationInfo.BusinessType = CalibrationTask.BusinessType == BusinessType.Unknow ? BusinessType.Verification : CalibrationTask.BusinessType;
                if (CalibrationTask.CalConfiguration.CalibrationItemList != null)
                {
                    // Keeps only the items whose service condition matches the UUT's.
                    record.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalibrationTask.CalConfiguration.CalibrationItemList.Where(t => t.ServiceCondition.ID == record.UUTInfo.ServiceCondition.ID));
                }

                //数据源：0表示是来自于设备，1：人工输入，2导入文件

                WriteCurrentSetPointDataToTestData(dutPanel, dataType);

                WriteCurrentSetPointOtherTemperatureCalDevicesToRecord(record);

                WriteCurrentSetPointMeasurementStandardToRecord(record);


                try
                {
                    // A failed calculation is logged; the record is still returned as built.
                    CalibrationRecordCalculateHelper.CalculateSpaceTemperatureFieldRecord(record);
                }
                catch(Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

                if (record.CalibrationInfo == null)
                {
                    SnHelper.SetRecordNo(record, null);
                }
                // The laboratory is taken from the logged-in user, and its calibration place from
                // the profile.
                record.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                if(record.CalibrationInfo.LabInfo != null)
                    record.CalibrationInfo.LabInfo.CalPlace = CalibrationTask.CalProfile.CalPlace;

                record.CalibrationInfo.ImportIndustryNorms(CalibrationTask.CalConfiguration.IndustryNorms);

                record.UpdateDate = DateTime.Now;
                record.Operator = GlobalParam.Instance.LoginUser.UserName;
                record.CalibrationInfo.Verifier = CalibrationTask.Verifier;

            }
            catch (Exception ex)
            {
                DispatcherInvoke(() =>
                {
                    ExceptionHelper.HandleException(ex);
                });
                return false;
            }
            return true;
        }

        /// <summary>
        /// The panel's test data becomes the AsFound data whatever dataType is passed.
        /// </summary>
        protected virtual void WriteCurrentSetPointDataToTestData(TempFieldDUTPanel dutPanel, TestDataType dataType)
        {
            dutPanel.CalRecord.AsFoundData = dutPanel.TestData;
        }

        /// <summary>
        /// Merges the current devices by DeviceID: an existing entry is replaced in place, a new
        /// one is appended. For example, a list [A, B] merged with [B', C] becomes [A, B', C].
        /// </summary>
        protected virtual void WriteCurrentSetPointOtherTemperatureCalDevicesToRecord(CalibrationRecord record)
        {
            if (record.CalibrationInfo.CalibrationDeviceList == null)
                record.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
            List<LabDevice> currentDevices = GetCurrentSetPointOtherTemperatureCalDevices();
            if (currentDevices != null)
            {
                foreach (LabDevice device in currentDevices)
                {
                    int deviceIndex = 0;
                    LabDevice existed = record.CalibrationInfo.CalibrationDeviceList.FirstOrDefault(t => t.DeviceID == device.DeviceID);
                    if (existed != null)
                    {
                        deviceIndex = record.CalibrationInfo.CalibrationDeviceList.IndexOf(existed);
                        record.CalibrationInfo.CalibrationDeviceList[deviceIndex] = device;
                    }
                    else
                    {
                        record.CalibrationInfo.CalibrationDeviceList.Add(device);
                    }
                }
            }
        }

        /// <summary>
        /// Only makes sure the standards list exists.
        /// </summary>
        protected virtual void WriteCurrentSetPointMeasurementStandardToRecord(CalibrationRecord record)
        {
            if (record.CalibrationInfo.MeasurementStandarList == null)
                record.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();

        }
        /// <summary>
        /// 获取当前测量点其他温度记录设备
        /// </summary>
        /// <returns></returns>
        public virtual List<LabDevice> GetCurrentSetPointOtherTemperatureCalDevices()
        {
            List<string> devids = CurrentSetPoint.SubscribedTestSolution.LoadReferenceConfig();
            ObservableCollection<ConfigurableDevice> results = LabDeviceDAO.GetConfigurableDevices(devids);
            if (results != null)
                return new List<LabDevice>(results.Select(t => t.LabDeviceInfo));
            return null;
        }

        /// <summary>
        /// Runs on the UI thread. Each channel's readings and min/max values are reset, and a
        /// stored brush string is reused or a random one is created and stored, so a channel keeps
        /// its color across runs. Each channel then gets a line named by its Tag in the temperature
        /// or humidity collection.
        /// </summary>
        protected virtual void InitializeChart()
        {
            DispatcherInvoke(() =>
           {
               TemperatureLines.Clear();
               HumidityLines.Clear();
                foreach (SpacePointView channel in ChannelViews)
               {
                   SpacePointView t = channel;
                   channel.MaxValue = channel.MinValue = t.CurrentChannelData = PhysicalQuantity.Empty;
                   Brush brush;
                   if (string.IsNullOrEmpty(channel.Brush))
                   {
                       brush = new SolidColorBrush(GetRandomColor());
                       channel.Brush = brush.ToString();
                   }
                   else
                   {
                       BrushConverter brushConverter = new BrushConverter();
                       brush = (Brush)brushConverter.ConvertFromString(channel.Brush);
                   }
                   channel.IsShow = true;
                   Cal2Chart2DLine<Cal2Chart2DPoint> line = new Cal2Chart2DLine<Cal2Chart2DPoint>(channel.Tag, new List<Cal2Chart2DPoint>(), new Pen(brush, 1.5));
                   line.IsLastPointVisible = false;
                   if (channel.IsTemperaturePoint)
                       TemperatureLines.Add(line);
                   else
                       HumidityLines.Add(line);

               }
           });
        }

        /// <summary>
        /// Each color component draws from its own generator.
        /// </summary>
        Random randomNum_1 = new Random(Guid.NewGuid().GetHashCode());
        Random randomNum_2 = new Random((int)DateTime.Now.Ticks);
        Random randomNum_3 = new Random(Guid.NewGuid().GetHashCode());

        Cal2Chart2DPoint lastPoint = null;
        /// <summary>
        /// Components are drawn from 0 to 254. When red plus green exceeds 380, blue becomes the
        /// excess, for example 200 and 220 give a blue of 40. The color is then darkened.
        /// </summary>
        public Color GetRandomColor()
        {
            Thread.Sleep(randomNum_1.Next(1));
            int i = randomNum_1.Next(255);
            int j = randomNum_2.Next(255);
            int k = randomNum_3.Next(255);

            k = i + j > 380 ? i + j - 380 : k;
            k = k > 255 ? 255 : k;
            return GetDarkerColor(Color.FromRgb((byte)i, (byte)j, (byte)k));

        }

        /// <summary>
        ///  获取与当前颜色相近的深色系颜色
        /// </summary>
        /// <returns></returns>
        public Color GetDarkerColor(Color color)
        {

            //随机生成0至50的随机数
            int randomNum = new Random(Guid.NewGuid().GetHashCode()).Next(0, 50);
            int r = Math.Abs(Math.Min(color.R - randomNum, 255));
            int g = Math.Abs(Math.Min(color.G - randomNum, 255));
            int b = Math.Abs(Math.Min(color.B - randomNum, 255));

            return Color.FromRgb((byte)r, (byte)g, (byte)b);
        }

        /// <summary>
        /// 图线中添加点
        /// </summary>
        /// <param name="startTime"></param>
        public void AddChartPoint(DateTime startTime)
        {
            if (ChannelViews == null)
                return;
            TimeSpan timeEscape = startTime - _ChartStartTime;
            List<Cal2Chart2DPoint> points = new List<Cal2Chart2DPoint>();
            if (IsShowTemperatureData && TemperatureChannelViews.Count > 0)
            {
                foreach (SpacePointView channel in TemperatureChannelViews)
                {
                    if (channel.CurrentChannelData == null
                        || channel.CurrentChannelData.IsEmpty()
                        || double.IsNaN(channel.CurrentChannelData.Value)
                        || double.IsInfinity(channel.CurrentChannelData.Value))
                        continue;
                    Cal2Chart2DPoint point = new Cal2Chart2DPoint();
                    // Rounded to the UUT's temperature digits so the chart matches the displayed
                    // values.
                    point.YValue = Math.Round(channel.CurrentChannelData.Value, DUTPanel.UUTInfo.TemperatureDataDigits);
                    point.TimeAt = startTime;
                    point.TimeLong = timeEscape;
                    point.Name = channel.Tag;
                    points.Add(point);
                }

                DispatcherInvoke(() =>
                {
                    //添加成功
                    if (points.Count > 0)
                    {
                        foreach (Cal2Chart2DLine<Cal2Chart2DPoint> line in TemperatureLines)
                        {
                            Cal2Chart2DPoint pt = points.FirstOrDefault(t => t.Name == line.Name);
                            if (pt != null)
                            {
                                line.AppendPoints(new List<Cal2Chart2DPoint>() { pt });
                            }
                        }
                    }
                });


            }
            points.Clear();
            if (IsShowHumidityData && HumidityChannelViews.Count > 0)
            {
                foreach (SpacePointView channel in HumidityChannelViews)
                {
                    if (channel.CurrentChannelData == null
                        || channel.CurrentChannelData.IsEmpty()
                        || double.IsNaN(channel.CurrentChannelData.Value)
                        || double.IsInfinity(channel.CurrentChannelData.Value))
                        continue;
                    Cal2Chart2DPoint point = new Cal2Chart2DPoint();
                    point.YValue = Math.Round(channel.CurrentChannelData.Value, DUTPanel.UUTInfo.HumidityDataDigits);
                    point.TimeAt = startTime;
                    point.TimeLong = timeEscape;
                    point.Name = channel.Tag;
                    points.Add(point);
                }
                DispatcherInvoke(() =>
                {
                    //添加成功
                    if (points.Count > 0)
                    {
                        foreach (Cal2Chart2DLine<Cal2Chart2DPoint> line in HumidityLines)
                        {
                            Cal2Chart2DPoint pt = points.FirstOrDefault(t => t.Name == line.Name);
                            if (pt != null)
                            {
                                line.AppendPoints(new List<Cal2Chart2DPoint>() { pt });
                            }
                        }
                    }
                });

            }
        }

        /// <summary>
        /// Falls back to ToString when no task is set.
        /// </summary>
        public override string Name
        {
            get
            {
                if (CalibrationTask == null)
                    return ToString();
                return CalibrationTask.TaskName;
            }
        }

        public override string HeaderTip
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// A changed task rebuilds the diagram, the point tags and the show flags through
        /// RefreshSpaceModel.
        /// </summary>
        public TempFieldCalTask CalibrationTask
        {
            get
            {
                return _CalibrationTask;
            }
            set
            {
                if (SetPropertyValue(ref _CalibrationTask, value, "CalibrationTask"))
                {
                    RefreshSpaceModel();
                }
            }
        }

        public string TaskMessageTitle
        {
            get
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FROM_TASK") + string.Format("{0}", CalibrationTask.TaskName);
            }
        }

        public bool IsReadingBoardInfo
        {
            get
            {
                return _IsReadingBoardInfo;
            }
            set
            {
                SetPropertyValue(ref _IsReadingBoardInfo, value, "IsReadingBoardInfo");
            }
        }

        /// <summary>
        /// 任务是否可以继续运行
        /// </summary>
        public virtual bool IsContinueRunningTask()
        {
            bool isContinue = false;
            if (ProgramStatus != TemperatureTestProgramStatus.Finished
                && ProgramStatus != TemperatureTestProgramStatus.Stopped
                && ProgramStatus != TemperatureTestProgramStatus.Stopping
                && ProgramStatus != TemperatureTestProgramStatus.NoStartup
                && ProgramStatus != TemperatureTestProgramStatus.ProgramException)
            {
                isContinue = true;
            }
            return isContinue;
        }

        /// <summary>
        /// 任务是否正在运行
        /// </summary>
        public virtual bool IsTaskRunning()
        {
            bool isRunning = false;
            if (ProgramStatus != TemperatureTestProgramStatus.Finished
                && ProgramStatus != TemperatureTestProgramStatus.Stopped
                && ProgramStatus != TemperatureTestProgramStatus.NoStartup
                && ProgramStatus != TemperatureTestProgramStatus.ProgramException)
            {
                isRunning = true;
            }
            return isRunning;
        }

        private void ActivateTemperatureTestProgram()
        {
            TempFieldCalTaskManager.Instance.ActivateTestProgramWindow(CalibrationTask);
        }

        /// <summary>
        /// Filled by MEF composition; ShowSubWindow uses it for every dialog of this view model.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        private bool _IsReadingBoardInfo = false;

        private bool _IsCalibrationTaskChanged;

        private bool _IsStopCalibration = false;

        private Visibility _StartButtonVisibility = Visibility.Visible;

        private Visibility _StopButtonVisibility = Visibility.Collapsed;

        private Visibility _CollectDataButtonVisibility = Visibility.Collapsed;

        private Visibility _StopCollectDataButtonVisibility = Visibility.Collapsed;

        private Visibility _ConfigChannelVisibility = Visibility.Visible;

        /// <summary>
        /// Set when acquisition starts, and read by AddChartPoint for the elapsed time.
        /// </summary>
        protected DateTime _ChartStartTime;

        private TempFieldDUTPanel _DUTPanel;

        private NewTestSolution _WorkingTestSolution;

        private SpaceModel.SpaceModel _SpaceModel;

        private ObservableCollection<TempFieldProbeSolution> _TempFieldProbeSolutions;

        private bool _IsShowTemperatureData;

        private bool _IsShowHumidityData;

        private bool _IsFormDataCenter;

        private bool _IsCalibrationMode;

        #region Calibrate

        /// <summary>
        /// Kept so StopCalibration can abort the run it started.
        /// </summary>
        protected Thread calibrationMainThread;
        /// <summary>
        /// 实时获取数据的线程
        /// </summary>
        protected Thread getAllChannelDataThread;
        /// <summary>
        /// 校验线程
        /// </summary>
        protected Thread verifyChannelThread;

        /// <summary>
        /// 保持温度计时器
        /// </summary>
        protected System.Timers.Timer timerThread;

        /// <summary>
        /// Starts as NoStartup, so IsContinueRunningTask is false until Calibrate sets
        /// Initializing.
        /// </summary>
        private TemperatureTestProgramStatus _ProgramStatus = TemperatureTestProgramStatus.NoStartup;

        private bool _EnabledStateTime = false;
        private DateTime _StartStateTime = DateTime.Now;
        private TimeSpan _StateTimeSpan = new TimeSpan(0);
        private TimeSpan _KeepTemperatureTimeSpan = TimeSpan.Zero;
        private bool _IsShowKeepTemperature = false;
        private TimeSpan _CollectTimeSpan = TimeSpan.Zero;
        private string _CollectProcessString = string.Empty;
        #endregion Calibrate

        #region Members
        /// <summary>
        /// Starts true; StopGetProcessTemperature clears it to end the acquisition loop.
        /// </summary>
        protected bool isRunningGetAllChannelDataThread = true;
        #endregion

        #region Data View


        private bool _IsRunning = false;
        private bool _IsVerifyingChannel = false;
        private int _SelectedListViewTabIndex = 0;

        /// <summary>
        /// Re-entry guard of StopCalibration, cleared in its finally block.
        /// </summary>
        private bool isStoppingTestProgram = false;

        #endregion

        #region 采集数据显示
        /// <summary>
        /// Tab indices of the chart and data views; Calibrate selects the chart tab by its value 0.
        /// </summary>
        public const int LISTVIEW_CHART_TABITEM = 0;
        public const int LISTVIEW_DATA_TABITEM = 1;
        private TempFieldCalibrationPointInfo _CurrentSetPoint;
        private ObservableCollection<string> _TemperaturePointTags = new ObservableCollection<string>();
        private ObservableCollection<string> _HumidityPointTags = new ObservableCollection<string>();

        private bool _IsShowChannelData;
        private ObservableCollection<SpacePointView> _ChannelViews;
        private ObservableCollection<SpacePointView> _TemperatureChannelViews;
        private ObservableCollection<SpacePointView> _HumidityChannelViews;

        private bool _IsForceCollectData = false;
        /// <summary>
        /// EditCalRemark reads it.
        /// </summary>
        private StringBuilder _Log = new StringBuilder();
        Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _TemperatureLines = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _HumidityLines = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();

        /// <summary>
        /// 图线的和显示范围
        /// </summary>
        private Cal2Chart2DPoint _AutoTraceViewSize = new Cal2Chart2DPoint()
        {
            YValue = 100,
            TimeLong = new TimeSpan(0, 30, 0),
            TimeAt = new DateTime(new TimeSpan(0, 30, 0).Ticks)
        };
        #endregion

        /// <summary>
        /// Replaced through the CalibrationTask property so the diagram is rebuilt.
        /// </summary>
        private TempFieldCalTask _CalibrationTask;

        /// <summary>
        /// Does no setup; InitializeTestProgram must run after CalibrationTask is assigned.
        /// </summary>
        protected TempFieldTestProgramViewModeBase()
        {
        }
    }
}
