/*
 * Drives the calibration of one indicator temperature point as a polling state machine held in
 * CurrentPointCalibrateProcess. IndicatorPointCalibrationProcess sends the set point to the
 * controller and then loops; on each pass it dispatches on the current state and moves it through
 * field stability, control-deviation checks, optional second control, heat preservation, a
 * pre-collection stability check and data collection. Stability is judged by two DataCollector
 * instances: dataCollector, built by BeginDataCollector over the controller temperature, and
 * dataCollectorForStablity, filled with reference readings by GetReferenceSteadyState. States that
 * read the reference may first lock a shared device and always release it in a finally block. The
 * switch never moves the state out of CollectingData or ForceCollectingData itself; the loop ends
 * when the state becomes Over, when the controller is seized, or when the task stops.
 */
using System;
using Cal2.DomainModel.Calibration;
using System.Collections.Generic;
using System.Text;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using System.Threading;
using Cal2.Wpf.Modules.TemperatureCalBase.Helper;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel;
using System.Reflection;
using Cal2.Wpf.Helpers;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using System.IO.Ports;
using Cal2.Device.Interfaces;
using Cal2.Device.Base;
using Cal2.Util;
using Cal2Chart;
using System.Windows.Media;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using dto = ACalAPIService.DtoConverters;
using System.Windows.Documents;
using Cal2.Wpf.Modules.TemperatureCalBase.Views;
using System.Xml.Serialization;
using Cal2.Wpf.Modules.TestSolutions;
using Cal2.Wpf.ModuleBase.Views;
using LanguageHelper = Cal2.Wpf.ModuleBase.Localization.LanguageHelper;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract partial class TemperatureTestProgramViewModelBase : Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        //正在读取标准表时候需要设置的标志位，
        //主要为阻塞采集数据。
        protected bool isReadingStandardTemperature = false;

        /// <summary>
        /// Rolling stability judge over the controller temperature. BeginDataCollector replaces it,
        /// StopDataCollector clears it, and the main loop also clears it when the deviation check
        /// fails. BeforeCalFluctuationLimits treats null as "restart control timing".
        /// </summary>
        protected DataCollector dataCollector = null;
        /// <summary>
        /// Filled with reference readings only inside GetReferenceSteadyState. The
        /// JudgeControlDeviation and JudgingStableBeforeCollectingData states set it back to null
        /// in their finally blocks.
        /// </summary>
        protected DataCollector dataCollectorForStablity = null;






        /// <summary>
        /// States passed to DataCollectionSync before collecting data when task sync is on. Each
        /// get builds a new list, so a change made to one returned list is never seen by a later
        /// caller.
        /// </summary>
        protected List<SetPointCalibrateProcess> BeforeDataCollectionSyncCalPorcess
        {
            get
            {
                return new List<SetPointCalibrateProcess>() { SetPointCalibrateProcess.SetTemperature, SetPointCalibrateProcess.DelayAfterSetTemperature,
                    SetPointCalibrateProcess.IsTemperatureControllerSeized, SetPointCalibrateProcess.BeforeCalFluctuationLimits, 
                    SetPointCalibrateProcess.SecondControlTemperature};
            }
        }

        /// <summary>
        /// States passed to DataCollectionSync after a point is saved, in the Over branch of the
        /// main loop. Like the list above, a new list is built on every access.
        /// </summary>
        protected List<SetPointCalibrateProcess> AfterDataCollectionSyncCalPorcess
        {
            get
            {
                return new List<SetPointCalibrateProcess>() { SetPointCalibrateProcess.SaveData, SetPointCalibrateProcess.Over,
                    SetPointCalibrateProcess.StopCollectingData, SetPointCalibrateProcess.ForceCollectingData};
            }
        }

























        /// <summary>
        /// Names of the two collect steps of an indicator point, as SinglePointCollectProcessMethodOfIndicator
        /// gives them to IndicatorCollectDataProcess.
        /// </summary>
        protected const string AUTO_COLLECT_DATA_PROCESS_OF_INDICATOR = "AutoCollectDataProcessOfIndicator";
        /// <summary>
        /// Companion name to the auto-collect constant. Only the names are declared here; which one
        /// is used is decided by the overriding property below.
        /// </summary>
        protected const string MANUAL_COLLECT_DATA_PROCESS_OF_INDICATOR = "ManualCollectDataProcessOfIndicator";

        /// <summary>
        /// Name of the method that IndicatorCollectDataProcess looks up by reflection on the
        /// runtime type and invokes with the point as its only argument. A derived class overrides
        /// this to return a method name that takes one GeneralTemperatureTaskCalPointInfo.
        /// </summary>
        public virtual string SinglePointCollectProcessMethodOfIndicator
        {
            get { return ""; }
        }









        #region 校准主要流程

        /// <summary>
        /// 指示表温度点校准过程
        /// </summary>
        /// <param name="point">校准点</param>
        /// <returns></returns>
        public virtual SetPointCalibrationReturnType IndicatorPointCalibrationProcess(GeneralTemperatureTaskCalPointInfo point)
        {
            // Logs the start of the point before any control is attempted, so the history shows
            // the point even if the first control request fails.
            AddProcessInfo(
                this.CreateGeneralProcessInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_INDICATORCALIBRATION"),
                string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_STARTONEPOINTCALIBRATION"),
                GetTemperatureString(point.BindingCalPointTemperature))),
                false);

            //初始化当期点的校准参数
            InitTestPanelPointCalParameter(point);

            // Stays None unless a state sets it. Leaving the loop because the task stopped, or
            // through the catch block, therefore returns whatever value was last assigned.
            SetPointCalibrationReturnType res = SetPointCalibrationReturnType.None;

            CollectDataButtonVisibility = Visibility.Visible;
            IsShowTemperatureControllerPanel = false;

            AddCalProcessInfo(CalProcessStateType.Start, "", true);
            AddCalProcessInfo(CalProcessStateType.TestSolution, "", true);

            // The point's target temperature. It is sent to the controller once before the loop
            // and is used as the reference for the null/empty test in the SetTemperature state.
            Temperature settingTemperature = point.BindingCalPointTemperature;
            //控制温度
            if (!FullSpeedAutoControlTemperature(settingTemperature, false))
            {
                res = SetPointCalibrationReturnType.Exception;
                return SetPointCalibrationReturnType.Exception;
            }
            // Records the value actually sent to the controller. SecondControlTemperature builds
            // its corrected target from this figure and overwrites it, so repeated second controls
            // build on each other.
            point.ReallySetTempearture = settingTemperature;

            // If the caller has already set ForceCollectingData, the state is kept, and the first
            // pass of the loop goes straight to forced collection after control has been
            // requested.
            if (CurrentPointCalibrateProcess != SetPointCalibrateProcess.ForceCollectingData)
            {
                ProgramStatus = TemperatureTestProgramStatus.ControllingTemperature;
                //第一步：等待温度达到温度场
                CurrentPointCalibrateProcess = SetPointCalibrateProcess.SetTemperature;
            }

            //在温度曲线显示设置温度线
            DispatcherInvoke(() =>
            {
                //添加设置值线条
                AddMarkLine(setValueLineName, point.BindingCalPointTemperature.Value, "", targetSetPointLineBrush);
            });

            // Start of the waiting period that BeforeCalFluctuationLimits measures against
            // DelayMinutesBeforeJudgeBalance. Many later states reset it to restart that wait.
            PointCalDelayBeginTime = DateTime.Now;

            //判断温度达到温度场稳定时间
            DelayMinutesBeforeJudgeBalance = DelayMinutesBeforeJudegBalance(CurrentCalibrationParameter.FluctuateMinutes);

            //温度场稳定开始的时间
            DateTime beforeCalFluctuateBeginTime = DateTime.MinValue;

            //保温开始的时间
            DateTime heatPreservationBeginTime = DateTime.Now;

            //JudgingStableBeforeCollectingData状态下达不到标准的计数器 
            int timeForJudgingStableBeforeCollectingData = 0;
            //每次标准达不到时保温的分钟数
            double TimeForJudgingStableBeforeCollectingData = 5;

            // Each pass handles one state and then checks for Over or seizure. The finally block
            // at the bottom runs after every pass, including passes left by continue, so the panel
            // and collection flags are cleared each time round.
            while (true)
            {
                try
                {
                    // Pauses before every pass, so states are polled instead of being driven by
                    // events.
                    DispatcherSleeper.Sleep(0.9);

                    // Stopping the task exits the loop with the current res, and the point is not
                    // saved.
                    if (!IsContinueRunningTask())
                        break;

                    #region swicth
                    switch (CurrentPointCalibrateProcess)
                    {
                        case SetPointCalibrateProcess.SetTemperature:
                        case SetPointCalibrateProcess.DelayAfterSetTemperature:
                            {
                                if (!IsOpenDataCollectionPanel)
                                {
                                    IsOpenDataCollectionPanel = true;
                                }

                                PointCalDelayBeginTime = DateTime.Now;
                                //在控温阶段开始采集数据（目的是为了等待温度稳定进而控制交流采样时标准表才能采集温度）
                                BeginDataCollector(CurrentCalibrationParameter.ControlFluctuationLimits.Value, TimeSpan.FromMinutes(CurrentCalibrationParameter.FluctuateMinutes));
                                // With no current temperature or an empty target, the state does
                                // not change. The next pass then builds a fresh collector and
                                // tests again, so the method waits here until a reading exists.
                                if (CurrentTemperature == null || settingTemperature.IsEmpty())
                                {
                                    break;
                                }

                                AddCalProcessInfo(CalProcessStateType.TemperatureControlling, "", true);

                                //由于Tr100中点击Force后可能会重新跳入此方法进行控温，
                                //为保证和Tr100的流程一致，如果用户第二次进入此方法则直接进入稳定等待阶段。
                                if (CurrentGroupIndex > 1 && EnabledContinueCollection)
                                {
                                    CurrentPointCalibrateProcess = SetPointCalibrateProcess.JudgingStableBeforeCollectingData;
                                }
                                else
                                {
                                    CurrentPointCalibrateProcess = SetPointCalibrateProcess.BeforeCalFluctuationLimits;
                                }
                            }
                            break;
                        case SetPointCalibrateProcess.IsTemperatureControllerSeized:
                            {
                                // Seizure ends the method. The check after the switch breaks out
                                // of the loop, and the method returns Redo.
                                res = SetPointCalibrationReturnType.Redo;
                            }
                            break;
                        case SetPointCalibrateProcess.BeforeCalFluctuationLimits:
                            {
                                //如果没有启动控温对象则进入此分支
                                if (dataCollector == null)
                                {
                                    CurrentPointCalibrateProcess = SetPointCalibrateProcess.DelayAfterSetTemperature;
                                    break;
                                }

                                // Any unstable pass clears the start of the stable window, so the
                                // 60-second countdown below needs the collector to stay stable
                                // without a break.
                                if (!dataCollector.IsStable)
                                {
                                    beforeCalFluctuateBeginTime = DateTime.MinValue;
                                }

                                // Stability is only judged after the delay from
                                // DelayMinutesBeforeJudegBalance has passed since
                                // PointCalDelayBeginTime. Before then the state is left unchanged.
                                if ((DateTime.Now - PointCalDelayBeginTime) > TimeSpan.FromMinutes(DelayMinutesBeforeJudgeBalance))
                                {
                                    if (dataCollector.IsStable)
                                    {
                                        if (beforeCalFluctuateBeginTime == DateTime.MinValue)
                                            beforeCalFluctuateBeginTime = DateTime.Now;

                                        var timeSpan = DateTime.Now - beforeCalFluctuateBeginTime;
                                        //倒计时为60秒
                                        if (timeSpan <= TimeSpan.FromSeconds(60))
                                            continue;

                                        //记录流程到日志
                                        AddCalProcessInfo(CalProcessStateType.TemperatureFieldStable, "", true);

                                        // Only in Indicator mode is the current temperature
                                        // compared with the controller set temperature before the
                                        // reference is checked. Other data sources go straight to
                                        // JudgeControlDeviation.
                                        if (CurrentTemperatureDataSource == TemperatureDataSource.Indicator)
                                        {
                                            // With no current reading, the state is left as is and
                                            // the test is repeated on a later pass.
                                            if (CurrentTemperature == null || CurrentTemperature.IsEmpty())
                                                break;

                                            double dvalue = (CurrentTemperature - ControllerSetTemperature).Value;

                                            double tolerancevalue = CurrentCalibrationParameter.AllowableControlDeviation.Value;

                                            //记录到日志
                                            AddControlDeviationInfo(CalProcessStateType.JudgeControlDeviation, false, CurrentTemperature,
                                                ControllerSetTemperature, dvalue, tolerancevalue);

                                            // Example: current 100.3 and controller set 100.0 give
                                            // a deviation of 0.3. With a tolerance of 0.2, the
                                            // collector is dropped, and the next pass restarts
                                            // control timing through the null-collector branch
                                            // above.
                                            if (Math.Abs(dvalue) > tolerancevalue)
                                            {
                                                dataCollector = null;
                                                break;
                                            }
                                        }

                                        CurrentPointCalibrateProcess = SetPointCalibrateProcess.JudgeControlDeviation;
                                    }
                                }
                            }
                            break;
                        case SetPointCalibrateProcess.JudgeControlDeviation:
                            {
                                // The shared device is only locked when reading the reference
                                // requires it. Otherwise the lock counts as already held.
                                bool IsLockSharingDevice = IsLockSharingDeviceWhenReadingReference() == true ? LockSharingDevice() : true;
                                // If the lock is not available, a waiting message is logged and
                                // the state is usually kept, so the lock is tried again on the
                                // next pass. It returns to field-stability timing only when the
                                // controller collector has become unstable meanwhile.
                                if (!IsLockSharingDevice)
                                {
                                    AddProcessRecordInfo(CalProcessStateType.TemperatureControlling,
                                        LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_WAITING_COLLECTION_DEVICE"),
                                        "", true, TimeSpan.FromHours(100).TotalSeconds);

                                    if (!dataCollector.IsStable)
                                    {
                                        beforeCalFluctuateBeginTime = DateTime.MinValue;
                                        PointCalDelayBeginTime = DateTime.Now;
                                        CurrentPointCalibrateProcess = SetPointCalibrateProcess.BeforeCalFluctuationLimits;
                                    }

                                    break;
                                }

                                try
                                {
                                    // The device stays locked while the reference is compared,
                                    // because isReleaseMeter is false.
                                    if (!IsWithinAllowableControlDeviation(CurrentSetPoint.BindingCalPointTemperature, false))
                                    {
                                        if (!IsContinueRunningTask())
                                            break;

                                        // Out of tolerance: only after more than 90 minutes since
                                        // beforeCalFluctuateBeginTime is a second control offered,
                                        // and then only if the reference is steady. A reference
                                        // that is not steady leaves the state unchanged, so the
                                        // check repeats on the next pass.
                                        if ((DateTime.Now - beforeCalFluctuateBeginTime) > TimeSpan.FromMinutes(90))
                                        {
                                            bool isStable = this.GetReferenceSteadyState();

                                            if (isStable)
                                            {
                                                CurrentPointCalibrateProcess = SetPointCalibrateProcess.SecondControlTemperature;
                                            }
                                        }
                                        else
                                        {
                                            //控制时间做累加，直到1.5小时后还不满足条件，则提示用户是否强制杯具
                                            beforeCalFluctuateBeginTime = DateTime.MinValue;//重新计数控制温度时间
                                            PointCalDelayBeginTime = DateTime.Now;//重新计数控制温度时间
                                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.BeforeCalFluctuationLimits;//可以跳到第一步重新判定n分钟控温的分支
                                        }
                                    }
                                    else
                                    {
                                        // Within tolerance: a steady reference moves on to heat
                                        // preservation. An unsteady reference restarts the control
                                        // timing from BeforeCalFluctuationLimits.
                                        bool isStable = this.GetReferenceSteadyState();

                                        if (isStable)
                                        {
                                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.HeatPreservationTime;
                                        }
                                        else
                                        {
                                            //控制时间做累加，直到1.5小时后还不满足条件，则提示用户是否强制杯具
                                            beforeCalFluctuateBeginTime = DateTime.MinValue;//重新计数控制温度时间
                                            PointCalDelayBeginTime = DateTime.Now;//重新计数控制温度时间
                                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.BeforeCalFluctuationLimits;//可以跳到第一步重新判定n分钟控温的分支
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                finally
                                {
                                    // Runs whether the comparison succeeded, failed or threw, so
                                    // the device is released and the reference collector is
                                    // discarded before the next state. The empty catch means an
                                    // exception here leaves the state as it was.
                                    dataCollectorForStablity = null;
                                    UnLockCurrentPointSharingDevice();
                                }

                            }
                            break;
                        case SetPointCalibrateProcess.SecondControlTemperature:
                            {
                                bool isSetStandSuccess = true;
                                // The corrected target shifts the last value sent to the
                                // controller by the reference's error. Example: target 100.0, last
                                // set 100.0 and reference 99.6 give 100.0 + 100.0 − 99.6 = 100.4.
                                Temperature secondCTemeper =
                                    (point.ReallySetTempearture + point.BindingCalPointTemperature - StandardTemperature) as Temperature;

                                // The dialog shows the reference, the deviation and the tolerance,
                                // and offers the corrected target rounded to
                                // ControllerDisplayDecimals. The user can change that target
                                // before confirming.
                                SecondControlTempMessageBoxViewModel dialog = new SecondControlTempMessageBoxViewModel()
                                {
                                    //文本内容：当前温度控制器温度值与标准温度值有较大偏差，是否需要二次控温>
                                    //在具体应用场景中，标准温度为{0}，控制偏差为{1}，偏差允许范围为{2}。
                                    //<是否需要进行二次控温？
                                    ContentText = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SECONDARY_TEMPERATURE_CONTROL_MSG"),
                                    "", ""),
                                    RefTemperatureString = StandardTemperature.ToString(ControllerDisplayDecimals),
                                    ControlDeviationString = (StandardTemperature - point.BindingCalPointTemperature).ToString(ControllerDisplayDecimals),
                                    ToleranceOfControlDeviationString = "±" + CurrentCalibrationParameter.AllowableControlDeviation,
                                    Value = DecimalDigitsRound.RoundDouble(secondCTemeper.Value, ControllerDisplayDecimals),
                                    Unit = secondCTemeper.Unit.Display,
                                    Decimals = ControllerDisplayDecimals
                                };

                                var result = ShowModalQuestion(dialog, MessageBoxResult.No, 0);

                                // Yes, OK and None all count as acceptance. Any other answer keeps
                                // the current controller setting and restarts the control wait
                                // from DelayAfterSetTemperature.
                                if (result != MessageBoxResult.Yes && result != MessageBoxResult.OK && result != MessageBoxResult.None)
                                {
                                    CurrentPointCalibrateProcess = SetPointCalibrateProcess.DelayAfterSetTemperature;

                                    beforeCalFluctuateBeginTime = DateTime.MinValue;//重新计数控制温度时间
                                    PointCalDelayBeginTime = DateTime.Now;//重新计数控制温度时间

                                    AddProcessInfo(this.CreateGeneralProcessInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_SECONDCONTORL"),
                                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_USERCHOOSENOSECONDTEMPERATURECONTROL")), false); break;

                                }
                                
                                // Takes the value as left in the dialog, so an edited target
                                // replaces the computed one. The computed unit is kept.
                                secondCTemeper.Value = dialog.Value;
                                
                                // In developer mode, or with no controller connection, nothing is
                                // sent to the controller. The new target is still recorded, and
                                // the control wait still restarts.
                                if (!TemperatureCalTaskManager.Instance.IsDeveloperMode)
                                {
                                    if (WorkingTemperatureController != null
                                        && WorkingTemperatureController.CommInstance != null
                                        && WorkingTemperatureController.CommInstance.IsExist())
                                        isSetStandSuccess = FullSpeedAutoControlTemperature(secondCTemeper, false);
                                }

                                point.ReallySetTempearture = secondCTemeper;

                                // After a second control, the full sequence restarts from building
                                // a new collector. The field-stability timers are reset so the new
                                // target gets a full settling period.
                                CurrentPointCalibrateProcess = SetPointCalibrateProcess.DelayAfterSetTemperature;
                               
                                beforeCalFluctuateBeginTime = DateTime.MinValue;//重新计数控制温度时间
                                PointCalDelayBeginTime = DateTime.Now;//重新计数控制温度时间

                                AddProcessInfo(this.CreateGeneralProcessInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_SECONDCONTORL"),
                                    LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SETSECONDTARGETTEMPERATURE") + GetTemperatureString(point.ReallySetTempearture)), false);

                                AddSecondControlCalProcessInfo();
                            }
                            break;
                        case SetPointCalibrateProcess.HeatPreservationTime:
                            {
                                // Draws the limit lines every pass while in this state, before
                                // heat preservation is judged.
                                DrawUpDownLineBeforeCalibrating();

                                if (CurrentCalibrationParameter.EnableHeatPreservation)
                                {
                                    // With heat preservation enabled, the state depends on how
                                    // unstable the controller collector is. Large instability
                                    // restarts control, mild instability extends the hold, and
                                    // stability waits for the countdown to reach zero.
                                    if (!dataCollector.IsStable)
                                    {
                                        // Example: a limit of 0.02 and an actual fluctuation of
                                        // 0.07 exceed 3 × 0.02 = 0.06, so the field counts as lost
                                        // and control timing restarts.
                                        if (dataCollector.ActualFluctuateValue > (3 * dataCollector.LimitFluctuateValue))
                                        {
                                            beforeCalFluctuateBeginTime = DateTime.MinValue;//重新计数控制温度时间
                                            PointCalDelayBeginTime = DateTime.Now;//重新计数控制温度时间
                                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.BeforeCalFluctuationLimits;
                                            AddCalProcessInfo(CalProcessStateType.TemperatureKeepingDelay, "", true);
                                            break;
                                        }
                                        else
                                        {
                                            // For mild instability, the hold is extended by 30
                                            // seconds at most once every 15 seconds, measured from
                                            // heatPreservationBeginTime.
                                            if ((DateTime.Now - heatPreservationBeginTime) >= TimeSpan.FromSeconds(15))
                                            {
                                                HeatPreservationExpandTimeSpan += TimeSpan.FromSeconds(30);
                                                heatPreservationBeginTime = DateTime.Now;
                                                AddCalProcessInfo(CalProcessStateType.TemperatureKeepingDelay, "", true);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //当保温时间到之后再进行稳定性的判读
                                        if (HeatPreservationCountdown <= TimeSpan.Zero)
                                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.JudgingStableBeforeCollectingData;
                                    }
                                }
                                //此处判断是不具备保温的条件时，使用的算法
                                else
                                {
                                    // Without heat preservation, the method moves straight to the
                                    // reference check before collecting.
                                    CurrentPointCalibrateProcess = SetPointCalibrateProcess.JudgingStableBeforeCollectingData;
                                }
                            }
                            break;
                        case SetPointCalibrateProcess.JudgingStableBeforeCollectingData:
                            {
                                // Same locking rule as JudgeControlDeviation. When the lock fails,
                                // only the controller collector is consulted, in the else branch
                                // below.
                                bool IsLockSharingDevice = IsLockSharingDeviceWhenReadingReference() == true ? LockSharingDevice() : true;
                                if (IsLockSharingDevice)
                                {
                                    ProgramStatus = TemperatureTestProgramStatus.JudgingStableBeforCollectingData;

                                    try
                                    {
                                        // An unsteady reference sends the point back to heat
                                        // preservation for a further
                                        // TimeForJudgingStableBeforeCollectingData (5) minutes.
                                        bool isStable = this.GetReferenceSteadyState();
                                        if (!isStable)
                                        {
                                            AddCalProcessInfo(CalProcessStateType.JudgingStableBeforCollectingData, "", true);
                                            HeatPreservationTimeSpan = (TimeSpan.FromMinutes(TimeForJudgingStableBeforeCollectingData));
                                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.HeatPreservationTime;
                                            break;
                                        }

                                        // The reference's absolute distance from the point target
                                        // decides whether collection can begin. Example: reference
                                        // 99.95, target 100.0 and tolerance 0.1 give 0.05, which
                                        // passes.
                                        double referenceTemperatureOffset = Math.Abs((StandardTemperature - CurrentSetPoint.BindingCalPointTemperature).Value);
                                        bool deviationLessThanTolerance = (referenceTemperatureOffset <= CurrentCalibrationParameter.AllowableControlDeviation.Value);
                                        if (deviationLessThanTolerance)
                                        {
                                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.CollectingData;
                                            // Collection uses the measuring fluctuation limit
                                            // instead of the control limit, over a 100-hour
                                            // window, so the collector covers the whole collection
                                            // phase.
                                            BeginDataCollector(CurrentCalibrationParameter.MeasuringFluctuationLimits.Value, TimeSpan.FromHours(100));
                                        }
                                        else
                                        {
                                            // This counter is local to the method, so failures add
                                            // up across passes of the same point. The fourth
                                            // out-of-tolerance result resets it and asks for a
                                            // second control, and earlier ones add another
                                            // 5-minute hold.
                                            timeForJudgingStableBeforeCollectingData++;

                                            if (timeForJudgingStableBeforeCollectingData > 3)
                                            {
                                                timeForJudgingStableBeforeCollectingData = 0;
                                                CurrentPointCalibrateProcess = SetPointCalibrateProcess.SecondControlTemperature;
                                            }
                                            else
                                            {
                                                HeatPreservationTimeSpan = (TimeSpan.FromMinutes(TimeForJudgingStableBeforeCollectingData));
                                                CurrentPointCalibrateProcess = SetPointCalibrateProcess.HeatPreservationTime;
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        dataCollectorForStablity = null;
                                        UnLockCurrentPointSharingDevice();
                                    }
                                }
                                else
                                {
                                    // Without the lock, the reference cannot be checked. Only
                                    // instability of the controller collector changes the state,
                                    // and otherwise the lock is retried on the next pass.
                                    if (!dataCollector.IsStable)
                                    {
                                        AddCalProcessInfo(CalProcessStateType.JudgingStableBeforCollectingData, "", true);
                                        HeatPreservationTimeSpan = (TimeSpan.FromMinutes(TimeForJudgingStableBeforeCollectingData));
                                        CurrentPointCalibrateProcess = SetPointCalibrateProcess.HeatPreservationTime;
                                    }
                                }
                            }
                            break;
                        case SetPointCalibrateProcess.CollectingData:
                            {
                                //数据采集之前同步任务
                                if (GlobalParam.Instance.IsEnableTaskSync && CalibrationTask.CalStrategySettings.IsCheckedTaskSync)
                                {
                                    // Runs before every collection attempt, including passes that
                                    // then fail to get the lock.
                                    DataCollectionSync(BeforeDataCollectionSyncCalPorcess, TemperatureTestProgramStatus.TaskSyncBeforeCollecting);
                                }

                                ProgramStatus = TemperatureTestProgramStatus.WaittingCollectionDevice;

                                if (IsLockSharingDeviceWhenCollectingData())
                                {
                                    if (!LockSharingDevice())
                                    {
                                        // If the device is busy, continue restarts the loop, so
                                        // the next pass repeats the sync and the lock attempt.
                                        continue;
                                    }
                                }

                                // Waits in 200 ms steps while a reference reading is in progress.
                                // A task stop here only leaves this wait; the check after it then
                                // leaves the switch.
                                while (isReadingStandardTemperature)
                                {
                                    if (!IsContinueRunningTask())
                                        break;

                                    Thread.Sleep(200);
                                }

                                if (!IsContinueRunningTask())
                                    break;

                                ProgramStatus = TemperatureTestProgramStatus.CollectingData;

                                // The state stays CollectingData unless the invoked collect method
                                // changes it. Otherwise this call is made again on each later
                                // pass.
                                IndicatorCollectDataProcess(CurrentSetPoint);
                            }
                            break;
                        case SetPointCalibrateProcess.ForceCollectingData:
                            {
                                //数据采集之前同步任务
                                if (GlobalParam.Instance.IsEnableTaskSync && CalibrationTask.CalStrategySettings.IsCheckedTaskSync)
                                {
                                    // The forced path repeats the normal collection steps but
                                    // skips every stability and deviation check and logs that the
                                    // data was forced.
                                    DataCollectionSync(BeforeDataCollectionSyncCalPorcess, TemperatureTestProgramStatus.TaskSyncBeforeCollecting);
                                }

                                ProgramStatus = TemperatureTestProgramStatus.WaittingCollectionDevice;

                                //使用外部采集器进行数据采集过程中Noused掉通讯口下所有备份方式下的设备
                                if (IsLockSharingDeviceWhenCollectingData())
                                {
                                    if (!LockSharingDevice())
                                    {
                                        continue;
                                    }
                                }

                                while (isReadingStandardTemperature)
                                {
                                    if (!IsContinueRunningTask())
                                        break;

                                    Thread.Sleep(200);
                                }

                                if (!IsContinueRunningTask())
                                    break;

                                ProgramStatus = TemperatureTestProgramStatus.CollectingData;

                                AddCalProcessInfo(CalProcessStateType.CollectingData,
                                    LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_FORCECALDATA"));

                                IndicatorCollectDataProcess(CurrentSetPoint);
                            }
                            break;
                        case SetPointCalibrateProcess.StopCollectingData:
                            {
                                AddCalProcessInfo(CalProcessStateType.CollectingData,
                                    LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_COLLECTINGDATASTOP"));

                                // Stopping collection returns to field-stability judging with a
                                // fresh control collector, so collection can only resume after the
                                // field settles again.
                                CurrentPointCalibrateProcess = SetPointCalibrateProcess.BeforeCalFluctuationLimits;

                                BeginDataCollector(CurrentCalibrationParameter.ControlFluctuationLimits.Value,
                                    TimeSpan.FromMinutes(CurrentCalibrationParameter.FluctuateMinutes));
                            }
                            break;
                    }
                    #endregion

                    // Over ends the point. Scanning stops, the shared device and the collector are
                    // released, and the point's data is saved before any post-save sync.
                    if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.Over)
                    {
                        //处理读取完温度数据之后会继续读取
                        StopSimpleDAQScan();
                        UnLockCurrentPointSharingDevice();
                        StopDataCollector();
                        res = SaveOnePointData();

                        if (GlobalParam.Instance.IsEnableTaskSync && CalibrationTask.CalStrategySettings.IsCheckedTaskSync)
                        {
                            // During the post-save sync, the state is briefly set to SaveData and
                            // then restored to Over. Only a result of Save triggers the sync.
                            if (res == SetPointCalibrationReturnType.Save)
                            {
                                CurrentPointCalibrateProcess = SetPointCalibrateProcess.SaveData;
                                DataCollectionSync(AfterDataCollectionSyncCalPorcess, TemperatureTestProgramStatus.TaskSyncAfterCollecting);
                                CurrentPointCalibrateProcess = SetPointCalibrateProcess.Over;
                            }
                        }

                        if (!IsContinueRunningTask())
                            break;

                        // Over-temperature runs only after a save, when both the trip set point
                        // change and the calibration setting allow it.
                        if (IsChangingTripSetPoint && CurrentCalibrationParameter.EnableOverTemperature)
                        {
                            ExecuteOverTemperature(point);
                        }
                        AddCalProcessInfo(CalProcessStateType.Finished, "", true);

                        break;
                    }
                    else if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.IsTemperatureControllerSeized)
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // Any other exception is logged, and the loop is left with the current res. A
                    // ThreadAbortException is not logged, but it still leaves the loop.
                    if (!(ex is ThreadAbortException))
                        Cal2Logger.Instance.Exception(ex);

                    break;
                }
                finally
                {
                    // These collection-panel flags are cleared after every pass, not only when the
                    // method ends.
                    IsOpenDataCollectionPanel = false;
                    IsAutoCollectDataFinished = false;
                    IsStartCollectDataFinishedCountDown = false;
                    IsCollectionPanelClickOk = false;
                    IsCollectionPanelClickRedo = false;

                    EnableManualCollectData = false;
                    EnableAutoCollectData = false;

                    IsSaveManualCollectData = false;
                }
            }

            return res;
        }

        /// <summary>
        /// 开始数据采集器
        /// </summary>
        /// <param name="fluctuationLimits">波动限</param>
        /// <param name="timeSpan">波动时间</param>
        public void BeginDataCollector(double fluctuationLimits, TimeSpan timeSpan)
        {
            // The collector judges stability of whatever values are added to it over the given
            // window. Replacing it discards all earlier samples.
            dataCollector = new DataCollector(fluctuationLimits, timeSpan);

            //默认加进去一个值
            if (CurrentTemperature != null && !CurrentTemperature.IsEmpty())
            {
                // Seeds the new collector with the current controller reading, rounded to the
                // display decimals, so judging does not start from an empty collector when a
                // reading exists.
                dataCollector.Add(DecimalDigitsRound.RoundDouble(CurrentTemperature.Value, ControllerDisplayDecimals));
            }

            // A new collector starts as not stable, and StartStateTime marks when this stability
            // period began.
            IsStableOfTemperatureController = false;

            StartStateTime = DateTime.Now;
        }

        public void StopDataCollector()
        {
            // Clears the controller collector. Branches that test it for null restart control
            // timing, and GetReferenceSteadyState then reports not stable for non-Indicator
            // sources.
            dataCollector = null;
            IsStableOfTemperatureController = false;
        }

        //获取标准值是否稳定
        public bool GetReferenceSteadyState()
        {
            bool rstStandardTemperatureState = false;

            //只有在 标准作为测量结果标准或者容器作为测量值时，读标准值采集器稳定状态
            if (CurrentTemperatureDataSource == TemperatureDataSource.Indicator)
            {
                // In Indicator mode, a separate collector is filled from fresh reference readings
                // using the control fluctuation limit. The numeric and boolean arguments are
                // passed to DataCollector as they stand.
                dataCollectorForStablity = new DataCollector(CurrentCalibrationParameter.ControlFluctuationLimits.Value,
                    9, TimeSpan.FromMinutes(1), true);

                // MinValue makes the first pass read the external cold-junction temperature at
                // once. Later reads happen at most every 15 seconds.
                DateTime LastTime = DateTime.MinValue;

                do
                {
                    if (!IsContinueRunningTask())
                        break;

                    if (CoolTestDataPanel.IsNeedConfigChannel)
                    {
                        if ((DateTime.Now - LastTime).TotalSeconds >= 15)
                        {
                            ReadExternalCJCTemperature();
                            LastTime = DateTime.Now;
                        }
                    }

                    //读取表面法铂电阻温度计值
                    ReadStandardValue(false);
                    // Readings are added until the collector reports it is full. A task stop ends
                    // the loop early, and the result then comes from a partly filled collector.
                    dataCollectorForStablity.Add(StandardTemperature.Value);
                }
                while (!dataCollectorForStablity.IsFull());

                rstStandardTemperatureState = dataCollectorForStablity.IsStable;
            }
            //如果温度源为传感器时就使用dataCollector进行该状态的判断
            else
            {
                // For other data sources, the controller collector decides. A null collector
                // counts as not stable.
                if (dataCollector != null)
                    rstStandardTemperatureState = dataCollector.IsStable;
            }

            //采集完稳定准确的值以后记录对比的结果包括容差和实际值差距，
            AddControlDeviationInfo(CalProcessStateType.JudgeControlDeviation, true, StandardTemperature,
                CurrentSetPoint.BindingCalPointTemperature, 
                Math.Abs((StandardTemperature - CurrentSetPoint.BindingCalPointTemperature).Value),
                CurrentCalibrationParameter.AllowableControlDeviation.Value);

            return rstStandardTemperatureState;
        }

        //计算达到温度场稳定时间
        public double DelayMinutesBeforeJudegBalance(double fluctuateMinutes)
        {
            // Example: fluctuateMinutes 2 gives 0.6^0 × 1.5 = 1.5, 3 gives 0.6 × 1.5 = 0.9, and 1
            // gives 1.5 / 0.6 = 2.5, each rounded to two decimals.
            double rst = Math.Round(Math.Pow(0.6, fluctuateMinutes - 2) * 1.5, 2);

            return rst;
        }

        /// <summary>
        /// Compares the reference with the set point against AllowableControlDeviation. Developer
        /// mode always passes. isReleaseMeter releases the shared device after each reference
        /// reading and locks it again before a retry; by default the device stays locked.
        /// </summary>
        public bool IsWithinAllowableControlDeviation(Temperature setPoint, bool isReleaseMeter = false)
        {
            bool rst;

            if (TemperatureCalTaskManager.Instance.IsDeveloperMode)
            {
                rst = true;
            }
            else
            {
                // When the standard panel needs no channel configuration, one reading decides the
                // result with no retries. Note that && binds tighter than ||, so the reading is
                // taken for an auto-reading Thermometer or for any Indicator.
                if (!StandardTestDataPanel.IsNeedConfigChannel)
                {
                    bool rstVar = false;
                    if (StandardTestDataPanel.ReferenceFeature == TemperatureReferenceFeature.Thermometer
                        && StandardTestDataPanel.SupportAutoReadingReference || StandardTestDataPanel.ReferenceFeature == TemperatureReferenceFeature.Indicator)
                    {
                        //读取标准值(需要等待标准值稳定)
                        ReadStandardValue(false);

                        double problemValue = Math.Abs((StandardTemperature - setPoint).Value);
                        rstVar = (problemValue <= CurrentCalibrationParameter.AllowableControlDeviation.Value);

                        AddControlDeviationInfo(CalProcessStateType.JudgeControlDeviation, true, StandardTemperature,
                            setPoint, problemValue, CurrentCalibrationParameter.AllowableControlDeviation.Value);
                    }
                    else
                    {
                        // Other reference kinds cannot be read here, so the deviation counts as
                        // acceptable.
                        rstVar = true;
                    }

                    rst = rstVar;
                    return rst;
                }

                // Counts retries. From the second attempt on, the reading is requested with its
                // flag set to true, or, for a Reference source, the multichannel collector is
                // asked to delay first.
                int delayIndex = 0;
                do
                {
                    if (!IsContinueRunningTask())
                    {
                        rst = false;
                        break;
                    }

                    //如果温度源为外部温度源
                    if (CurrentTemperatureDataSource != TemperatureDataSource.Reference)
                    {
                        if (!StandardTestDataPanel.IsNeedConfigChannel)
                        {
                            rst = true;
                            break;
                        }
                        else
                        {
                            if (CoolTestDataPanel.IsNeedConfigChannel)
                            {
                                //读取冷端热电阻温度计值
                                ReadExternalCJCTemperature();
                            }
                            //读取表面法铂电阻温度计值
                            ReadStandardValue(delayIndex > 0 ? true : false);

                            if (isReleaseMeter)
                            {
                                UnLockCurrentPointSharingDevice();
                            }
                        }
                    }
                    //针对H80多通道温度采集器(RB-134)下如果偏差超过范围延迟几秒重新判断
                    else
                    {
                        if (delayIndex > 0)
                        {
                            // For a Reference source, no new reading is requested here. The shared
                            // multichannel collector is delayed before each retry so the next
                            // comparison uses a newer value.
                            SharingDevice device = SharingDeviceManager.Instance.FindSharingDevice(this.WorkingMultiChannelTemperatureCollector);
                            device.DelayOfMultiTemperatureCollector(StandardTestDataPanel.ChannelInfo);
                        }
                    }

                    // With no reference value, the user is asked whether to retry. Yes re-takes
                    // the lock if it was released (polling until it is free or the task stops) and
                    // repeats the attempt; any other answer stops the calibration and returns
                    // false.
                    if (StandardTemperature == null || StandardTemperature.IsEmpty())
                    {
                        var result = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FAILED_COLLECTREFVALUE"), MessageBoxResult.Yes, 0);
                        if (result == MessageBoxResult.Yes)
                        {
                            if (isReleaseMeter)
                            {
                                while (true)
                                {
                                    if (!IsContinueRunningTask())
                                        break;

                                    if (!LockSharingDevice())
                                    {
                                        DispatcherSleeper.Sleep(0.9);
                                        continue;
                                    }
                                    break;
                                }

                            }

                            continue;
                        }
                        else
                        {
                            this.StopCalibration(false, true, false);
                            rst = false;

                            break;
                        }
                    }
                    else
                    {

                        AddControlDeviationInfo(CalProcessStateType.JudgeControlDeviation, true, StandardTemperature, setPoint,
                            Math.Abs((StandardTemperature - setPoint).Value), CurrentCalibrationParameter.AllowableControlDeviation.Value);

                        // Example: reference 100.04, set point 100.0 and tolerance 0.05 give 0.04,
                        // which passes.
                        double problemValue = Math.Abs((StandardTemperature - setPoint).Value);

                        if (problemValue <= CurrentCalibrationParameter.AllowableControlDeviation.Value)
                        {
                            rst = true;
                            break;
                        }
                        else
                        {
                            // Only a GeneralTemperatureSensor reference is retried. delayIndex
                            // goes 0, 1, 2, 3, so it gets at most four comparisons, and any other
                            // reference fails at the first out-of-tolerance value.
                            if (delayIndex >= 3 || this.StandardTestDataPanel.ReferenceFeature != TemperatureReferenceFeature.GeneralTemperatureSensor)
                            {
                                rst = false;
                                break;
                            }
                            else
                            {
                                delayIndex++;
                                continue;
                            }
                        }
                    }
                } while (true);
            }

            return rst;
        }

        //指示表下的温度点采集数据过程
        public virtual void IndicatorCollectDataProcess(GeneralTemperatureTaskCalPointInfo point)
        {
            // For a typical-measurement item, the collection panel is opened before the collect
            // method runs.
            if (CurrentCalibrationItem.Type == TemperatureCalibrationItemType.TypicalMeasurement)
            {
                IsOpenDataCollectionPanel = true;
            }
            // Invokes the named method on the runtime type with the point as its only argument. A
            // method that does not match the name and argument cannot be found, and the failure
            // surfaces as an exception to the caller.
            this.GetType().InvokeMember(SinglePointCollectProcessMethodOfIndicator, BindingFlags.InvokeMethod, null, this, new object[] { point });
        }
        #endregion
    }
}
