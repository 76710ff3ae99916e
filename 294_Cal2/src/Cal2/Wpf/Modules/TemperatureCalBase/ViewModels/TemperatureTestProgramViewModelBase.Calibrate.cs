/*
 * Runs a temperature calibration task and keeps a live temperature feed beside it. Calibrate loops
 * over the calibration points from the strategy. For each point it checks device configuration and
 * selects the point. On the first point only, it locks shared devices, builds the chart, starts a
 * monitoring thread and may verify channels. It then hands the point to
 * ExecuteSinglePointCalibrationProcess and acts on the Save, Redo or Stop result.
 * GetPresentTemperature runs on that background thread about every two seconds and reads,
 * simulates and checks temperatures. The two threads share CurrentSetPoint,
 * CurrentPointCalibrateProcess, CurrentTemperature and CurrentTemperatureDataSource.
 */
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading;
using System.Windows;
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TemperatureCalBase.Views;
using Cal2.Wpf.Modules.TestProgramBase;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using System.Diagnostics;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        #region Calibration process

        #region 执行校准任务

        /// <summary>
        /// Drives the whole run from preflight checks to the final StopCalibration. Dialogs that
        /// need the UI thread go through DispatcherInvoke. Every exit path calls StopCalibration,
        /// except a ThreadAbortException: a normal loop exit, the early return, and any other
        /// exception all reach it.
        /// </summary>
        public virtual void Calibrate()
        {
            IsRunning = true;
            // Set by SetNextCalibrationPoint; when it fails, this flag decides between ending the
            // run and skipping to the next point.
            bool stopClibration = false;
            // Gates the one-time setup: device locking, chart, monitoring thread and channel
            // verification run only for the first point that is successfully set.
            bool firstSetPoint = true;
            bool isAsc = false;
            // Keeps the compressor warning below to at most one showing per run.
            bool hasStopCompressor = false;
            CurrentTemperatureDataSource = TemperatureDataSource.Unkown;

            //清空标准温度
            StandardTemperature = null;
            // Started before any validation, so it is already running while the configuration
            // prompt below is open.
            taskTimerThread.Start();
            try
            {
                // Prepared before the first GetNextCalibrationPoint query below, which the
                // preflight and the loop both depend on.
                InitialCalibrationStrategy();

                // A run needs both a pending point and at least one DUT panel whose UUT is marked
                // as calibrating. If either is missing, the user is offered task configuration
                // (default answer No).
                bool nextCalPoint = GetNextCalibrationPoint(out isAsc) != null;
                int calibratingCount = DUTTestPanelList.Count(t => t.UUTInfo.IsCalibrating);
                if (!nextCalPoint || calibratingCount == 0)
                {
                    DispatcherInvoke(() =>
                    {
                        if (ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TASK_CONFIG_REQUIREMENT_MSG"), MessageBoxResult.No) == MessageBoxResult.Yes)
                        {
                            ConfigCalibrationTask();
                        }
                    });
                    // Rechecked because ConfigCalibrationTask may have added points or changed
                    // which DUTs calibrate; if still missing, the run stops as not completed.
                    nextCalPoint = GetNextCalibrationPoint(out isAsc) != null;
                    calibratingCount = DUTTestPanelList.Count(t => t.UUTInfo.IsCalibrating);
                    if (!nextCalPoint || calibratingCount == 0)
                    {
                        StopCalibration(false, true);
                        return;
                    }
                }
                // isCompleted becomes true only when the points run out. isRerun carries a Redo
                // result into the next iteration so the point keeps its original start date.
                bool isCompleted = false;
                bool isRerun = false;
                // One iteration per calibration point. The loop ends by break on point exhaustion,
                // user refusal, a failed step, a Stop/Exception/None result or cancellation.
                while (true)
                {
                    StartTestDate = DateTime.Now;
                    // Environment information is refreshed at the start of every point and once
                    // more after the loop.
                    GlobalDAO.GetEnvironmentRealInfo(CalibrationTask.CalProfile);

                    //获取下一个校准点
                    var calibrationPoint = GetNextCalibrationPoint(out isAsc);
                    // No further point means every point was handled, which is the only path that
                    // marks the run completed.
                    if (calibrationPoint == null)
                    {
                        isCompleted = true;
                        break;
                    }

                    // The cast uses as, and setPoint is dereferenced without a check. A point of
                    // another type therefore throws into the general catch, which stops the run as
                    // not completed.
                    var setPoint = calibrationPoint as GeneralTemperatureTaskCalPointInfo;
                    IsAscCalibration = isAsc;
                    //正在进行过温保护试验状态设为False
                    RunningOverTemperatureTest = false;
                    ProgramStatus = TemperatureTestProgramStatus.Initializing;
                    CurrentPointCalibrateProcess = SetPointCalibrateProcess.Initialize;
                    SelectedListViewTabIndex = 0;
                    SelectedDefaultViewTabIndex = 0;

                    // Any non-virtual device of the point's test solution without a communication
                    // config must be configured first. Refusing, or leaving one still
                    // unconfigured, ends the run.
                    if (setPoint.SubscribedTestSolution.NonVirtualDeviceList.Count(t => t.CurrentCommunicationConfig == null) > 0)
                    {
                        if (ShowModalQuestion(setPoint.SubscribedTestSolution.Name, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONFIG_SOLUTION_BEFORE_CAL")) == MessageBoxResult.Yes)
                        {
                            DispatcherInvoke(() =>
                            {
                                ConfigCurrentTestSolution();
                            });
                            if (setPoint.SubscribedTestSolution.NonVirtualDeviceList.Count(t => t.CurrentCommunicationConfig == null) > 0)
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }

                    // On failure, stopClibration chooses: true ends the run, false skips this
                    // point and continue queries the next one.
                    if (!SetNextCalibrationPoint(setPoint, out stopClibration))
                    {
                        if (stopClibration)
                            break;
                        continue;
                    }
                    else
                    {
                        nextCalPoint = true;
                    }

                    if (!this.IsContinueRunningTask())
                        break;

                    // One-time setup, done on the first point that passes SetNextCalibrationPoint.
                    if (firstSetPoint)
                    {
                        //检测初始化全局设备环境
                        if (!ValidateAndInitializeTestSolution())
                        {
                            break;
                        }
                        //校验测试通道
                        EnabledDeviceSharingMode = CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.EnabledDeviceShareStrategy;
                        // The lock loop only runs when the collector or multimeter can
                        // communicate. Each pass either proceeds without locking or tries
                        // LockSharingDevice, waiting 1 s after a miss. Proceeding without a lock
                        // needs both IsEnableOccupySharingDevice and sharing mode. After 3 misses
                        // the user is asked. Any answer but Yes resets the count for another 3
                        // tries, while Yes leaves it at 3 and ends the run.
                        if (HasCommunicationCapability(WorkingMultiChannelTemperatureCollector) || HasCommunicationCapability(WorkingMultimeter))
                        {
                            int reRunCount = 0;
                            do
                            {
                                if (IsEnableOccupySharingDevice())
                                {
                                    if (this._EnabledDeviceSharingMode)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        if (LockSharingDevice())
                                            break;
                                        Thread.Sleep(1000);
                                        reRunCount++;
                                    }
                                }
                                else
                                {
                                    Thread.Sleep(1000);
                                    reRunCount++;
                                }
                                if (reRunCount >= 3)
                                {
                                    if (ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_COLLECTOR_CONFLICT_MSG"), MessageBoxResult.No, HEAT_PRESERVATION_EXTENDED_TIME_S) != MessageBoxResult.Yes)
                                    {
                                        reRunCount = 0;
                                    }
                                }
                            } while (reRunCount < 3);

                            // reRunCount only stays at 3 when the user answered Yes to the
                            // conflict prompt, so this exit abandons the run.
                            if (reRunCount >= 3)
                            {
                                break;
                            }
                        }
                        
                        InitializeChart();
                        if (!InitializeCurrentSetPointChannelProfile())
                            break;

                        
                        // Hook that lets derived classes veto the run before the first point; the
                        // base always allows it.
                        if (!BeforeCalibratingFirstSetPoint())
                        {
                            break;
                        }

                        if (!this.IsContinueRunningTask())
                            break;

                        //开启搅拌机获取实时温度线程
                        if (TemperatureCalTaskManager.Instance.BlendTaskDictionary.ContainsKey(WorkingTemperatureController))
                        {
                            TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController].StartGetProcessTemperature();

                        }
                                                
                        //开启环境模块监控线程
                        getTemperatureThread = new Thread(GetPresentTemperature);
                        getTemperatureThread.IsBackground = true;
                        getTemperatureThread.Name = "getTemperatureThread";
                        LanguageHelper.Instance.SetNonUIThreadCulture(getTemperatureThread);
                        getTemperatureThread.Start();

                        // Blocks while the shared controller is still held at another setpoint.
                        JudgeContinueRunningInBlender();
       
                        // && binds tighter than ||, so verification is offered when both
                        // lock-while-collecting and channel verification are required, or whenever
                        // any DUT panel is a TDAP device on its own.
                        if (IsLockSharingDeviceWhenCollectingData()
                            && IsNeedVerifyChannelSettings(CurrentSetPoint) ||
                            DUTTestPanelList.Any(t => t.IsTDAPDevice))
                        {
                            MessageBoxResult result = MessageBoxResult.OK;
                            // Yes is the default. The third argument is passed through unchanged,
                            // and either Yes or OK starts verification.
                            result = this.ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_WEATHER_VERIFY_CHANNEL")
                                , MessageBoxResult.Yes, 29);
                            if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
                            {
                                ProgramStatus = TemperatureTestProgramStatus.ChannelVerifing;
                                int reRunCount = 0;
                                bool continueVerify = true;
                                // Retries the lock every 0.7 s. After 3 misses, an answer other
                                // than Yes resets the count, while Yes sets continueVerify to
                                // false. Cancellation also leaves the loop, and both cases end the
                                // run below.
                                while (!LockSharingDevice())
                                {
                                    DispatcherSleeper.Sleep(0.7);
                                    if (!this.IsContinueRunningTask())
                                        break;
                                    reRunCount++;
                                    if (reRunCount >= 3)
                                    {
                                        if (ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_COLLECTOR_CONFLICT_MSG"), MessageBoxResult.No, HEAT_PRESERVATION_EXTENDED_TIME_S) != MessageBoxResult.Yes)
                                        {
                                            reRunCount = 0;
                                        }
                                        else
                                        {
                                            continueVerify = false;
                                            break;
                                        }
                                    }

                                }
                                if (!continueVerify)
                                    break;
                                if (!this.IsContinueRunningTask())
                                    break;
                                // IsVerifyingChannel is raised only around the verification call,
                                // and the shared device is unlocked straight after it.
                                IsVerifyingChannel = true;
                                VerifyCollectDataProcess(CurrentSetPoint);
                                IsVerifyingChannel = false;
                                UnLockCurrentPointSharingDevice();
                            }
                        }
                        firstSetPoint = false;
                    }
                    else 
                    {
                        // Later points skip the one-time setup but still wait for the controller
                        // and reload the channel profile. Reference information is copied from the
                        // standard panels so each point records the same standard. Reference2 is
                        // copied only when a second panel with a reference exists.
                        JudgeContinueRunningInBlender();

                        if (!InitializeCurrentSetPointChannelProfile())
                            break;
                        CurrentSetPoint.ReferenceFeature = StandardTestDataPanel.ReferenceFeature;
                        CurrentSetPoint.Reference = StandardTestDataPanel.Reference;
                        if(StandardTestDataPanel2 != null && StandardTestDataPanel2.Reference != null)
                        {
                            CurrentSetPoint.Reference2 = StandardTestDataPanel2.Reference;

                        }
                    }
                    
                    if (!this.IsContinueRunningTask())
                        break;

                    //校准当前设定点
                    if (!BeforeCalibratingSetPoint())
                    {
                        break;
                    }
                    SetSetPointRunState(this.CurrentSetPoint);

                    // Points the monitoring thread at the reference standard. This also lets
                    // GetPresentTemperature copy the controller reading into CurrentTemperature
                    // and read the standard each cycle.
                    CurrentTemperatureDataSource = this._EnabledDeviceSharingMode ? TemperatureDataSource.Reference : TemperatureDataSource.Reference;
                    if (!SetCurrentSetPointControlParameter())
                        break;

                    // Shown only for the thermostat whose ID equals this fixed value, once it can
                    // communicate and a point's target exceeds 40 °C. hasStopCompressor limits the
                    // warning to the first such point.
                    if (!hasStopCompressor && WorkingThermostat != null && WorkingThermostat.CommInstance != null && WorkingThermostat.ID == "43DD536E73F741A1B6EFDF69FDEDD371")
                    {
                        if (CurrentSetPoint.BindingCalPointTemperature > new Temperature(40,Selbera.Domain.Thermology.TemperatureUnit.C))
                        {
                            ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_WARN_CLOSE_COMPRESSOR"));
                            hasStopCompressor = true;
                        }
                    }
                    // A normal point gets a fresh start date. A rerun keeps its earlier start date
                    // and clears the finish date so it is set again.
                    if (!isRerun)
                        CurrentSetPoint.StartTestDate = DateTime.Now;
                    else
                    {
                        isRerun = false;
                        CurrentSetPoint.FinishTestDate = null;
                    }
                    // Stop, Exception and None end the run. Save raises the point-completed event,
                    // Redo flags the next iteration as a rerun, and any other value simply moves
                    // on.
                    var setPointResult = ExecuteSinglePointCalibrationProcess(CurrentCalibrationItem, CurrentSetPoint);
                    if (setPointResult == SetPointCalibrationReturnType.Stop ||
                        setPointResult == SetPointCalibrationReturnType.Exception ||
                        setPointResult == SetPointCalibrationReturnType.None)
                        break;
                    if (setPointResult == SetPointCalibrationReturnType.Save)
                    {
                        OnOnePointCalibrationCompleted();
                    }
                    else if (setPointResult == SetPointCalibrationReturnType.Redo)
                    {
                        isRerun = true;
                    }
                    
                    if (!this.IsContinueRunningTask())
                        break;
                }

                GlobalDAO.GetEnvironmentRealInfo(CalibrationTask.CalProfile);

                //如果校准任务为已完成任务并且启用了自动上传，校准结束后自动上传记录
                if (CalibrationTask.Status == TemperatureCalTaskStatus.Finished
                    && GlobalParam.Instance.IsAutoUploadRecordAfterCalibration)
                {
                    UploadRecords();
                }

                // Reached on every loop exit. isCompleted is true only when
                // GetNextCalibrationPoint returned null.
                StopCalibration(isCompleted, true);
            }
            catch (ThreadAbortException)
            {
                //忽略
            }
            catch (Exception ex)
            {
                // Stops the run as not completed before logging, so a logging failure cannot leave
                // it running.
                StopCalibration(false, true);
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Asks the blend task which temperature the controller currently holds. When that
        /// temperature is not empty and differs from this point's target, the controller is held
        /// elsewhere. The method shows the held value, marks the program as waiting, and polls once
        /// a second until WaitingTemperatureController returns false. Example: target 50 °C,
        /// controller held at 30 °C, so this thread waits.
        /// </summary>
        public void JudgeContinueRunningInBlender()
        {
            if (HasCommunicationCapability(WorkingTemperatureController))
            {
                Temperature temperature = TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController].SetCurrentPoint();
                if (!PhysicalQuantity.IsEmpty(temperature) && CurrentSetPoint.BindingCalPointTemperature != temperature)
                {
                    this.ProgramStatus = TemperatureTestProgramStatus.WaitTemperatureController;
                    this.CurrentPointCalibrateProcess = SetPointCalibrateProcess.IsTemperatureControllerSeized;
                    this.ReallySetTempearture = temperature.ToString();
                    this.ControllerSetTemperature = temperature;
                    CurrentTemperatureDataSource = this._EnabledDeviceSharingMode ? TemperatureDataSource.Reference : TemperatureDataSource.Reference;
                    IsControllingTemperature = true;
                    do
                    {
                        Thread.Sleep(1000);
                    }
                    while (TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController].WaitingTemperatureController(CurrentSetPoint.BindingCalPointTemperature, IsAscCalibration));
                }
            }
        }

        /// <summary>
        /// Base version always allows the first point; derived classes override it to add checks.
        /// </summary>
        public virtual bool BeforeCalibratingFirstSetPoint()
        {
            return true;
        }

        /// <summary>
        /// Clears DUT selection, then checks the point against the controller ranges. A prompt
        /// appears only when the setpoint is outside ControlTemperatureRange but inside
        /// ControlSetPointTemperatureRange, and answering No vetoes the point. Example: control
        /// range -40..150, setpoint range -50..160. A setpoint of 155 prompts, while 200 or 20 pass
        /// silently. An empty range skips its test.
        /// </summary>
        public virtual bool BeforeCalibratingSetPoint()
        {
            DUTTestPanelList.ForEach(t => t.IsSelected = false);

            var setPointTemperature = Temperature.Parse(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);
            if (!ControlTemperatureRange.IsEmpty()
                && !ControlTemperatureRange.Contains(setPointTemperature))
            {
                if (!ControlSetPointTemperatureRange.IsEmpty()
                    && ControlSetPointTemperatureRange.Contains(setPointTemperature))
                {
                    var messageResult = ShowModalQuestion(
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EXCEEDING_TEMPERATURE_CONTROL_SETPONTRANGE"), ControlTemperatureRange),
                        MessageBoxResult.No);

                    if (messageResult == MessageBoxResult.No)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Monitoring loop run on getTemperatureThread. Each cycle reads or simulates the
        /// controller temperature and reads the standard when required. It then adds a chart point,
        /// checks over-temperature, feeds the stability collector and refreshes deviation and
        /// fluctuation. It exits when IsContinueRunningTask is false, on an auto-standby
        /// over-temperature stop, or on an exception.
        /// </summary>
        public virtual void GetPresentTemperature()
        {
            Stopwatch watch = new Stopwatch();
            try
            {
                // Counts consecutive cycles without a controller reading; any good reading resets
                // it to 0.
                int reConnTimes = 0;
                _ChartStartTime = DateTime.Now;
                // Holds the last simulated target value; NaN means no target has been seen yet in
                // developer mode.
                double originalSeconds = double.NaN;
                // Looked up once per thread. A null blend task means controller readings are
                // skipped for the whole thread's life.
                var blendTask = TemperatureCalTaskManager.Instance.BlendTaskDictionary.ContainsKey(WorkingTemperatureController)
                    ? TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController]
                    : null;
                if(this.MeteorologicalDeviceFunctionEnable)
                {
                    DUTTestPanelList.ForEach(t => t.ChartStartTime = _ChartStartTime);
                }

                while (true)
                {
                    if (!IsContinueRunningTask())
                        break;
                    // The cycle is paced to about 2 s. The stopwatch is restarted after the sleep,
                    // so it measures only the previous cycle's work. Example: work took 350 ms, so
                    // the next sleep is 1650 ms. If work took 1950 ms, the sleep is clamped to 100
                    // ms. The first cycle sleeps the full 2000 ms because the watch has not
                    // started.
                    int msec = (int)(2000 - watch.ElapsedMilliseconds);
                    if (msec < 100)
                        msec = 100;
                    Thread.Sleep(msec);
                    watch.Restart();

                    //如果存在正在生成的实时曲线
                    if (RealTemperatureLine != null || SecondaryTemperatureLine != null)
                    {
                        TemperatureControllerProcessValue temperatureValue = null;
                        //正在调试模式下，模拟显示各种温度
                        if ((TemperatureCalTaskManager.Instance.IsDeveloperMode))
                        {
                            double checkTemperature = 0;
                            double checkCurrentTemperature = 0;
                            if (CurrentSetPoint != null)
                            {
                                if (double.IsNaN(originalSeconds))
                                {
                                    originalSeconds = CurrentSetPoint.ReallySetTempearture.Value;
                                }
                                // When the target changes, a scan in 0.0001 steps looks for the
                                // curve position s within 0.1 of the current temperature, capped
                                // at 1,000,000 steps. _ChartStartTime is back-dated by s*20
                                // seconds so the curve continues from there. Example: current 51,
                                // new target 100 gives s ≈ 2, so the start moves 40 s back.
                                if(Math.Abs(originalSeconds - CurrentSetPoint.ReallySetTempearture.Value) > 0.001)
                                {
                                    double stepTemperature = 0.1;
                                    double stepSeconds = 0.0001;
                                    double currentSeconds = 0;
                                    double maxSecondes = 1000000;
                                    double currentTimes = 0;
                                    while (Math.Abs((-Math.Pow(0.7, currentSeconds) + 1) * CurrentSetPoint.ReallySetTempearture.Value - CurrentTemperature.Value) > stepTemperature 
                                        && currentTimes < maxSecondes)
                                    {
                                        currentTimes++;
                                        currentSeconds += stepSeconds;
                                    }
                                    _ChartStartTime = DateTime.Now - TimeSpan.FromSeconds(currentSeconds * 20);
                                    originalSeconds = CurrentSetPoint.ReallySetTempearture.Value;
                                }
                                var tempSpan = DateTime.Now - _ChartStartTime;
                                checkCurrentTemperature = (-Math.Pow(0.7 , tempSpan.TotalSeconds/20) + 1) * CurrentSetPoint.ReallySetTempearture.Value;
                                checkTemperature = checkCurrentTemperature + (new Random()).NextDouble() / 3;
                            }
                            else
                            {
                                // Without a set point, checkCurrentTemperature is still 0, so this
                                // yields sin(0)*100 = 0 plus noise below 1/15.
                                checkTemperature = Math.Sin(checkCurrentTemperature) * 100 + (new Random()).NextDouble() / 15;//测试表示使用

                            }
                            // Simulated readings always count as stable and controlling.
                            IsStableOfTemperatureController = true;
                            IsControllingOfTemperatureController = true;
                            ControllerMeasureTemperature = new Temperature(checkTemperature, Unit.Parse(CurrentSetPoint.Unit));
                            CurrentTemperature = ControllerMeasureTemperature;
                        }
                        else
                        {
                            //获取温控器实时温度
                            if (IsExistAvailableTempController && blendTask != null)
                            {
                                try
                                {
                                    //获取实时采集数据
                                    temperatureValue = blendTask.CurrentTemperature;
                                }
                                catch (ThreadAbortException)
                                {
                                    // The abort is rethrown so the outer handler ends the thread.
                                    // Other read errors are only logged and leave temperatureValue
                                    // null, which counts as a missed reading.
                                    throw;
                                }
                                catch (Exception ex)
                                {
                                    if (!(ex is ThreadAbortException))
                                        Cal2Logger.Instance.Exception(ex);
                                }
                                
                                // A missed reading empties both temperatures and skips the rest of
                                // the cycle. From the third consecutive miss, each further miss
                                // drops the earliest 3 s from the stability collector.
                                if (temperatureValue == null || temperatureValue.MeasureTemperature == null)
                                {
                                    reConnTimes++;
                                    CurrentTemperature = ControllerMeasureTemperature = Temperature.Empty;
                                    if (reConnTimes >= 3 && dataCollector != null)
                                        dataCollector.RemoveEarliestData(TimeSpan.FromSeconds(3));
                                    continue;
                                }
                                reConnTimes = 0;
                                // Converted to the unit of the point's target. It becomes
                                // CurrentTemperature only when the data source is Reference or the
                                // standard panel needs no channel configuration.
                                ControllerMeasureTemperature = temperatureValue.MeasureTemperature.ToOtherUnit(CurrentSetPoint.BindingCalPointTemperature.Unit) as Temperature;
                                if (CurrentTemperatureDataSource == TemperatureDataSource.Reference 
                                    || !StandardTestDataPanel.IsNeedConfigChannel)
                                    CurrentTemperature = ControllerMeasureTemperature;
                                
                                // Counts as controlling in the ConstantSlewrate, Keeping and
                                // Controlling states; any other state is false.
                                IsControllingOfTemperatureController = 
                                    (temperatureValue.ControlState == ControllingTemperatureState.ConstantSlewrate ||
                                    temperatureValue.ControlState == ControllingTemperatureState.Keeping ||
                                    temperatureValue.ControlState == ControllingTemperatureState.Controlling);
                                
                            }
                            //获取标准温度
                            if (CurrentTemperatureDataSource == TemperatureDataSource.Reference)
                            {
                                // Skipped in phases named by StopAddChartPoint. The continue then
                                // also skips this cycle's chart point and checks.
                                if (StopAddChartPoint())
                                    continue;
                                // The flag is set only during the standard read, and finally
                                // clears it even when the read throws.
                                isReadingStandardTemperature = true;
                                try
                                {
                                    GetCJCTemperatureOfPointCalibrationProcess();
                                    ReadStandardValue(false);
                                }
                                finally
                                {
                                    isReadingStandardTemperature = false;
                                }
                                
                            }
                        }

                        // An empty or NaN temperature skips charting and all the checks below for
                        // this cycle.
                        if (CurrentTemperature == null || double.IsNaN(CurrentTemperature.Value))
                        {
                            continue;
                        }

                        AddChartPoint();

                        // Over-temperature logs the event and starts the alarm if it is not
                        // already sounding. With auto-standby on, it stops calibration and ends
                        // this thread. Otherwise the alarm is stopped on every cycle that is not
                        // over temperature, or that has no profile.
                        if (CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile != null &&
                            CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.IsOverTemperature(CurrentTemperature))
                        {
                            string statusStr = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EXECUTEOVERTEMPPROTECTION");
                            AddCalibrateProcessLog(statusStr);
                            Cal2Logger.Instance.Info(statusStr);
                            if (!AlarmHelper.IsAlarming)
                                AlarmHelper.StartAlarm();
                            if (CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.IsAutoStandbyWhenOverTemperature)
                            {
                                statusStr = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_OVERTEMPPROTECTION_AUTOSTOP");
                                AddCalibrateProcessLog(statusStr);
                                Cal2Logger.Instance.Info(statusStr);
                                StopCalibration(false, false, true);
                                return;
                            }
                        }
                        else
                        {
                            AlarmHelper.StopAlarm();
                        }
                    }

                    //绘制波动上下限
                    if(!RunningOverTemperatureTest || CurrentCalibrationParameter.IsOverTemperatureNeedWaitingStability)
                    {
                        if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.BeforeCalFluctuationLimits || CurrentPointCalibrateProcess == SetPointCalibrateProcess.HeatPreservationTime)
                        {
                            DrawUpDownLineBeforeCalibrating();
                        }
                        else if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.CollectingData)
                        {
                            DrawUpDownLineCalibrating();
                        }
                    }
                    //增加快速波动计算
                    if (dataCollector != null && !(CurrentTemperature == null || CurrentTemperature.IsEmpty()))
                    {
                        dataCollector.Add(DecimalDigitsRound.RoundDouble(CurrentTemperature.Value, ControllerDisplayDecimals));
                        IsStableOfTemperatureController = dataCollector.IsStable;
                    }
                    UpdateFluctuationAndControlDeviation();
                }
            }
            catch (ThreadAbortException)
            {
                //忽略
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                watch.Stop();
                watch = null;
            }
        }

        /// <summary>
        /// Returns true when this cycle must not read the standard or add a chart point. That
        /// covers Initialize, CapturingSwitchAction and ForceCollectingDUTData. CollectingData and
        /// ForceCollectingData are included unless the indicator's collect method is manual.
        /// Example: automatic collection while CollectingData skips the cycle, while manual
        /// collection still charts.
        /// </summary>
        public virtual bool StopAddChartPoint()
        {
            if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.Initialize)
                return true;
            if (SinglePointCollectProcessMethodOfIndicator != MANUAL_COLLECT_DATA_PROCESS_OF_INDICATOR)
            {
                if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.CollectingData ||
                CurrentPointCalibrateProcess == SetPointCalibrateProcess.ForceCollectingData)
                    return true;
            }
            if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.CapturingSwitchAction)
                return true;
            if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.ForceCollectingDUTData)
                return true;
            return false;
        }

        /// <summary>
        /// Deviation is the current temperature minus the point's target, in the target's unit.
        /// Example: 50.12 against 50.00 gives 0.12. It is updated only under the same data-source
        /// rule that lets CurrentTemperature carry the controller reading. Fluctuation is published
        /// only once the collector is full.
        /// </summary>
        protected virtual void UpdateFluctuationAndControlDeviation()
        {
            if (CurrentSetPoint == null)
                return;
            if (CurrentTemperatureDataSource == TemperatureDataSource.Reference || !StandardTestDataPanel.IsNeedConfigChannel)
            {
                //当前偏差
                if (CurrentTemperature != null && !CurrentTemperature.IsEmpty())
                {
                    CurrentControlDeviationValue = (CurrentTemperature - CurrentSetPoint.BindingCalPointTemperature).Value;
                    CurrentControlDeviation = GetTemperatureString(CurrentControlDeviationValue, CurrentSetPoint.Unit);
                }
            }
            //当前波动度
            if (dataCollector != null && dataCollector.IsFull())
            {
                CurrentFluctuationValue = dataCollector.ActualFluctuateValue;
                CurrentFluctuation = GetTemperatureString(dataCollector.ActualFluctuateValue, CurrentSetPoint.Unit);
            }
        }

        /// <summary>
        /// Computes the deviation from StandardTemperature instead of CurrentTemperature and
        /// records it in the deviation history. It applies only when the source is Reference and
        /// the standard panel needs channel configuration.
        /// </summary>
        [Obsolete("已弃用，需要时则取出")]
        private void UpdateControlDeviation()
        {
            if (CurrentSetPoint == null)
                return;
            //当前偏差
            if (CurrentTemperatureDataSource == TemperatureDataSource.Reference && StandardTestDataPanel.IsNeedConfigChannel)
            {
                if (StandardTemperature != null && !StandardTemperature.IsEmpty())
                {
                    CurrentControlDeviationValue = (StandardTemperature - CurrentSetPoint.BindingCalPointTemperature).Value;
                    CurrentControlDeviation = GetTemperatureString(CurrentControlDeviationValue, CurrentSetPoint.Unit);

                    SetCurrentControlDeviationHistoryInfo(CurrentControlDeviation);
                }
            }
        }

        /// <summary>
        /// The limit text shows the measuring fluctuation limit while collecting data and the
        /// control fluctuation limit otherwise. The unit string of the set point is appended to it.
        /// </summary>
        protected virtual void UpdateMeasuringFluctuation()
        {
            if (CurrentSetPoint != null && CurrentCalibrationParameter != null)
            {
                if (this.ProgramStatus == TemperatureTestProgramStatus.CollectingData)
                CurrentFluctuationLimitStr = CurrentCalibrationParameter.MeasuringFluctuationLimits.Value.ToString() + CurrentSetPoint.Unit;
                else
                    CurrentFluctuationLimitStr = CurrentCalibrationParameter.ControlFluctuationLimits.Value.ToString() + CurrentSetPoint.Unit;
            }
        }

        #region 校准时间相关属性

        private DateTime? _StartTestDate;
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? StartTestDate
        {
            get { return _StartTestDate; }
            set
            {
                // Elapsed time is recomputed whenever the start date changes and both dates are
                // set with the finish not before the start. Example: 10:00:00 to 10:05:07.250
                // gives "00:05:07.250". A finish before the start leaves the previous text
                // unchanged.
                if (SetPropertyValue(ref _StartTestDate, value, () => StartTestDate))
                {
                    if (_StartTestDate != null && _FinishTestDate != null && (_FinishTestDate.Value - _StartTestDate.Value).TotalMilliseconds >= 0)
                    {
                        var span = _FinishTestDate.Value - _StartTestDate.Value;
                        TestElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}",
                            span.Hours, span.Minutes, span.Seconds, span.Milliseconds);
                    }
                }
            }
        }

        private DateTime? _FinishTestDate;
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? FinishTestDate
        {
            get { return _FinishTestDate; }
            set
            {
                // Mirrors the start-date setter, so the elapsed text is correct whichever date is
                // set last.
                if (SetPropertyValue(ref _FinishTestDate, value, () => FinishTestDate))
                {
                    if (_StartTestDate != null && _FinishTestDate != null && (_FinishTestDate.Value - _StartTestDate.Value).TotalMilliseconds >= 0)
                    {
                        var span = _FinishTestDate.Value - _StartTestDate.Value;
                        TestElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}",
                            span.Hours, span.Minutes, span.Seconds, span.Milliseconds);
                    }
                }
            }
        }

        private string _TestElapsedTime;
        /// <summary>
        /// 耗时
        /// </summary>
        public string TestElapsedTime
        {
            get { return _TestElapsedTime; }
            set
            {
                SetPropertyValue<string>(ref _TestElapsedTime, value, () => TestElapsedTime);
            }
        }

        private TimeSpan _TestElapsedTimeSpan;
        /// <summary>
        /// 耗时
        /// </summary>
        public TimeSpan TestElapsedTimeSpan
        {
            get { return _TestElapsedTimeSpan; }
            set
            {
                SetPropertyValue(ref _TestElapsedTimeSpan, value, () => TestElapsedTimeSpan);
            }
        }

        private bool _EnabledStateTime;
        public bool EnabledStateTime
        {
            get { return _EnabledStateTime; }
            set
            {
                SetPropertyValue(ref _EnabledStateTime, value, () => EnabledStateTime);
            }
        }

        #endregion


        #endregion


        #endregion
    }
}
