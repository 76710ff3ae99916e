/*
 * Drives automatic switch-point calibration of electric-contact pressure gauges through a pressure
 * controller that can measure switch actions itself. StartPressureControllerCalibrationProcess is
 * the entry point: it rebuilds two parallel queues and two AutoResetEvents, then starts two
 * background threads. One runs queued commands one at a time, and the other watches program
 * status. It then walks every electric-contact set point: it drives the controller to a start
 * pressure, queues the switch range and auto-measure start, and queues switch reads until action
 * pressures repeat within tolerance, writing them into the panel's test data. The calibration
 * thread blocks on _WaitCalibrationProcessEvent after queuing commands, and
 * _IsHandleCalibrationEvent is the shared flag that ends every loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.ComponentModel.Composition;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Base;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.Utils;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Entities;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    public partial class ISO17025_ElectricContactTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        #region AntiShake

        /// <summary>
        /// Returns true only when every panel reports its switch actioned and still does so through
        /// checkShakeTimes further checks spaced checkShakePeriod apart; for example, 3 checks at
        /// 100 ms add 300 ms of confirmation. Whatever the outcome, the action value of every panel
        /// that currently reports actioned is recorded.
        /// </summary>
        private bool IsAllSwitchActionedAntiShake(IPressureController pressureController, int checkShakeTimes, TimeSpan checkShakePeriod, int pointIndex,
            TestStroke currentStroke, bool isThreeAdjustment, bool isUpper)
        {
            bool result = false;
            // Confirmation only starts once all panels have actioned at the same time; otherwise
            // result stays false and low-speed control is left untouched.
            if (IsAllSwitchActioned(RealReferencePressure))
            {
                result = true;
                // Pausing holds the pressure during the sleeps below, so a contact that stays
                // switched can be told from one that bounces back.
                PauseLowSpeedControl(pressureController);
                for (int i = 0; i < checkShakeTimes; i++)
                {
                    Thread.Sleep(checkShakePeriod);
                    if (!IsAllSwitchActioned(RealReferencePressure))
                    {
                        result = false;
                        // One failed recheck counts as a bounce; resuming low-speed control lets
                        // the sweep carry on before the next attempt.
                        ContinueLowSpeedControl(pressureController);
                        break;
                    }
                }
            }

            // Runs even when the confirmation failed, so panels that did switch get their value
            // written for this point, stroke and adjustment side.
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                ISO17025_ElectricContactTestPanelViewModel stpvm = UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel;
                List<Pressure> acpSorted;
                bool actioned = stpvm.IsSwitchActioned(out acpSorted);
                if (actioned)
                {
                    WriteDownSwitchActionValue(stpvm, pointIndex, currentStroke, isThreeAdjustment, isUpper);
                }
            }

            return result;
        }

        /// <summary>
        /// Stops at the first panel that has not actioned and returns false; with no panels the
        /// result is true.
        /// </summary>
        private bool IsAllSwitchActioned(Pressure realReferencePressure)
        {
            bool result = true;
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                ISO17025_ElectricContactTestPanelViewModel stpvm = UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel;
                List<Pressure> acpSorted;
                bool actioned = stpvm.IsSwitchActioned(out acpSorted);
                if (!actioned)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        #endregion

        #region Protected Method

        protected override PressureCalibrationProfile InitializePressureCalibrationProfile()
        {
            // If the base profile is not an ElectricContactPressureGaugeCalibrationProfile, the
            // as-cast yields null, and null is what the method returns.
            ElectricContactPressureGaugeCalibrationProfile result = base.InitializePressureCalibrationProfile() as ElectricContactPressureGaugeCalibrationProfile;
            if (result != null)
            {
                result.CanControllerAutoCalibration = false;
                // Auto calibration is enabled only when all four hold: a working controller
                // exists, its connection is not virtual, it implements IPressureSwitchAutoMeasure
                // and the controller is also listed in AllMultimeters.
                if (WorkingPressureController != null &&
                    !WorkingPressureController.CommInstance.IsVirtualed &&
                    WorkingPressureController.CommInstance is IPressureSwitchAutoMeasure &&
                    AllMultimeters.Contains(WorkingPressureController))
                {
                    result.CanControllerAutoCalibration = true;
                }
            }
            return result;
        }
        #endregion

        #region 控制全行程

        /// <summary>
        /// Resets the switch status of the relevant panels, then blocks, polling every 200 ms with
        /// no timeout, until switch readings are present and FirstSwitchStatus can be set.
        /// Multiplex mode takes every panel; otherwise only panels with a working multimeter take
        /// part. With no panels, All is true at once and the wait ends immediately.
        /// </summary>
        private void ResetAllSwitchStatus(bool isUpper)
        {
            List<ISO17025_ElectricContactTestPanelViewModel> pstpList = null;
            if (EnabledPressureMultiplexSwitch)
                pstpList = UUTTestPanels
                    .Select(p => p as ISO17025_ElectricContactTestPanelViewModel)
                    .ToList();
            else
                pstpList = UUTTestPanels
                    .Select(p => p as ISO17025_ElectricContactTestPanelViewModel)
                    .Where(p => p.WorkingMultimeter != null)
                    .ToList();

            pstpList.ForEach(p => { p.ResetSwitchStatus(); });

            if (EnabledPressureMultiplexSwitch)
            {
                bool isAllPanelStatusCheck = true;
                ElectricContactPressureGaugeCalibrationProfile ccp = CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile;
                if (ccp != null)
                {
                    // Only the three-adjustment type seeds FirstSwitchStatus from the live
                    // contact; other types, or a profile of another class, leave it Unknown.
                    if (ccp.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                    {
                        isAllPanelStatusCheck = false;
                    }
                }

                if (isAllPanelStatusCheck)
                {
                    while (true)
                    {
                        if (pstpList.All(p => p.SwitchValue != null))
                        {
                            pstpList.ForEach(p => p.FirstSwitchStatus = MetrologyBase.Electricity.SwitchStatus.Unknown);
                            break;
                        }
                        else
                        {
                            Thread.Sleep(200);
                        }
                    }
                }
                else
                {
                    // The lower stroke (isUpper false) reads CurrentStatus and the upper stroke
                    // CurrentStatusL; in each case FirstSwitchStatus receives the bitwise
                    // complement (~) of that status.
                    if (isUpper == false)
                    {
                        while (true)
                        {
                            if (pstpList.All(p => p.SwitchValue != null))
                            {
                                pstpList.ForEach(p => p.FirstSwitchStatus = ~p.SwitchValue.CurrentStatus);
                                break;
                            }
                            else
                            {
                                Thread.Sleep(200);
                            }
                        }
                    }
                    if (isUpper == true)
                    {
                        while (true)
                        {
                            if (pstpList.All(p => p.SwitchValue != null))
                            {
                                pstpList.ForEach(p => p.FirstSwitchStatus = ~p.SwitchValue.CurrentStatusL);
                                break;
                            }
                            else
                            {
                                Thread.Sleep(200);
                            }
                        }
                    }
                }
            }
            else
            {
                // 判断所有状态都不为未知状态
                while (true)
                {
                    // Without the multiplex switch, a reading is accepted only once its
                    // CurrentStatus is no longer Unknown, so the complement stored below comes
                    // from a known state.
                    if (pstpList.All(p => p.SwitchValue != null && p.SwitchValue.CurrentStatus != MetrologyBase.Electricity.SwitchStatus.Unknown))
                    {
                        pstpList.ForEach(p => p.FirstSwitchStatus = ~p.SwitchValue.CurrentStatus);
                        break;
                    }
                    else
                    {
                        Thread.Sleep(200);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Asks the operator on the UI dispatcher whether to retry pressure control; isRetryControl
        /// becomes true only for a Yes answer, and result is read after DispatcherInvoke returns.
        /// </summary>
        private void AskForModifyChangeRateRange(out bool isRetryControl)
        {
            isRetryControl = false;
            System.Windows.MessageBoxResult result = System.Windows.MessageBoxResult.Yes;
            DispatcherInvoke((Action)(() =>
            {
                result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PRESSURETOSETPOINT_RETRY"));
            }));
            if (result == System.Windows.MessageBoxResult.Yes)
            {
                isRetryControl = true;
            }
        }

        #region StartPressureControllerCalibration

        /// <summary>
        /// Runs the whole controller-driven calibration for one panel and returns false on a null
        /// panel, a profile of another type, a failed parameter check or a stop request. Otherwise
        /// it returns whether the event-handler thread was still running when the set points were
        /// done. That can be false once a queued stop has ended the thread.
        /// </summary>
        public bool StartPressureControllerCalibrationProcess(ISO17025_ElectricContactTestPanelViewModel pstpvm)
        {
            if (pstpvm == null) return false;

            #region 初始化事件
            // New queues and events on every run mean nothing queued by an earlier run is carried
            // over to this one.
            _CalibrationEventQueue = new Queue<CalibrationEventHandler>();
            _CalibrationEventArgsQueue = new Queue<CalibrationEventArgs>();

            _IsHandleCalibrationEvent = true;
            // With AutoResetEvent, a Set that arrives before the matching WaitOne is remembered
            // once, so a signal raised while the waiter is still busy is not lost.
            _WaitHandleCalibrationEvent = new AutoResetEvent(false);
            _WaitCalibrationProcessEvent = new AutoResetEvent(false);
            #endregion

            #region 初始化参数e
            CalibrationEventArgs e = new CalibrationEventArgs();
            // The as-cast yields null when the controller's connection does not implement
            // IPressureSwitchAutoMeasure, and every Process_ handler here dereferences it.
            e.CommInstance = WorkingPressureController.CommInstance as IPressureSwitchAutoMeasure;
            e.CalibrationProfile = CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile;
            e.UUTTestPanel = pstpvm;
            #endregion

            #region 处理事件线程Handle
            // The handler thread executes queued commands in order; the status thread watches
            // ProgramStatus and feeds stop commands into the same queue. Both are background
            // threads, so they do not keep the process alive.
            Thread eventHandlerThread = new Thread(HandleCalibrationEvent);
            eventHandlerThread.IsBackground = true;
            eventHandlerThread.Start();

            Thread statusWatchThread = new Thread(CatchProgramStatus);
            statusWatchThread.IsBackground = true;
            statusWatchThread.Start(e);
            #endregion

            ElectricContactPressureGaugeCalibrationProfile eCalProfile = e.CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile;
            if (eCalProfile == null) return false;

            // The loop also ends as soon as a stop handled on the worker thread clears
            // _IsHandleCalibrationEvent.
            for (int pointIndex = 0; this._IsHandleCalibrationEvent && pointIndex < eCalProfile.ElectricContactSetPointNumber; pointIndex++)
            {
                // A pause is served by SetPauseStatus before the point begins; a stop request
                // returns false without measuring the point.
                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                }
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }

                ProgramStatus = TestProgramStatus.Calibrating;

                double highActionPressureNew, lowActionPressureNew;
                // Three-adjustment measures each point twice: pass 0 uses ElectricContactSetPoints
                // and pass 1 uses ElectricContactUpperLimitSetPoints, with the same
                // pre-measurement steps for each.
                if (eCalProfile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                {
                    for (int recount = 0; recount < 2; recount++)
                    {
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            SetPauseStatus();
                        }
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return false;
                        }

                        if (recount == 0)
                        {
                            // An info box shown through the UI dispatcher names the next set
                            // point, unit and panel, adding SW1 when the multiplex switch is
                            // enabled, before the device is driven.
                            DispatcherInvoke((Action)(() =>
                            {
                                string msgInfo = string.Format(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_ELECTRICCONTACTPRESSURE_TIPINFO"),
                                    eCalProfile.ElectricContactSetPoints[pointIndex].SetPoint,
                                    eCalProfile.ElectricContactSetPoints[pointIndex].Unit,
                                    pstpvm.PanelName,
                                    EnabledPressureMultiplexSwitch ? "SW1" : "");
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msgInfo);
                            }));
                        }
                        else if (recount == 1)
                        {
                            DispatcherInvoke((Action)(() =>
                            {
                                string msgInfo = string.Format(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_ELECTRICCONTACTPRESSURE_TIPINFO"),
                                         eCalProfile.ElectricContactUpperLimitSetPoints[pointIndex].SetPoint,
                                         eCalProfile.ElectricContactUpperLimitSetPoints[pointIndex].Unit,
                                         pstpvm.PanelName,
                                         EnabledPressureMultiplexSwitch ? "SW1" : "");
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msgInfo);
                            }));
                        }

                        // 参数检测
                        if (!BeforeGetControlerCalActionValue(e, pstpvm, pointIndex))
                        {
                            return false;
                        }

                        ISO17025_DialPressureGauge_TestData cutd = e.UUTTestPanel.UUTTestData as ISO17025_DialPressureGauge_TestData;
                        // Rows are interleaved two per set point: pointIndex 2 writes row 4 on
                        // recount 0 and row 5 on recount 1.
                        var sp = cutd.ElectricContactPressureData[pointIndex * 2 + recount];
                        sp.StartTestDate = DateTime.Now;
                        sp.FinishTestDate = null;

                        // Returns once both action pressures repeat within tolerance, or when
                        // handling stops, in which case a value can still be NaN.
                        GetControlerCalActionValue(e, out highActionPressureNew, out lowActionPressureNew);
                        sp.AscSwitchingValue = highActionPressureNew;
                        // The Str fields hold copies rounded to ReferenceDecimalDigits, while the
                        // doubles keep full precision for AssignmentData and Calculate.
                        sp.AscSwitchingValueStr = DecimalDigitsRound.Round(sp.AscSwitchingValue, cutd.ReferenceDecimalDigits);
                        sp.DescSwitchingValue = lowActionPressureNew;
                        sp.DescSwitchingValueStr = DecimalDigitsRound.Round(sp.DescSwitchingValue, cutd.ReferenceDecimalDigits);
                        sp.AssignmentData();
                        sp.Calculate();
                        sp.FinishTestDate = DateTime.Now;
                    }
                }
                else
                {
                    // 参数检测
                    if (!BeforeGetControlerCalActionValue(e, pstpvm, pointIndex))
                    {
                        return false;
                    }

                    ISO17025_DialPressureGauge_TestData cutd = e.UUTTestPanel.UUTTestData as ISO17025_DialPressureGauge_TestData;
                    // Other adjustment types use one data row per set point, so the row index
                    // equals pointIndex.
                    var sp = cutd.ElectricContactPressureData[pointIndex];
                    sp.StartTestDate = DateTime.Now;
                    sp.FinishTestDate = null;

                    GetControlerCalActionValue(e, out highActionPressureNew, out lowActionPressureNew);
                    sp.AscSwitchingValue = highActionPressureNew;
                    sp.AscSwitchingValueStr = DecimalDigitsRound.Round(sp.AscSwitchingValue, cutd.ReferenceDecimalDigits);
                    sp.DescSwitchingValue = lowActionPressureNew;
                    sp.DescSwitchingValueStr = DecimalDigitsRound.Round(sp.DescSwitchingValue, cutd.ReferenceDecimalDigits);
                    sp.AssignmentData();
                    sp.Calculate();
                    sp.FinishTestDate = DateTime.Now;
                }

                // Stopping auto-measure is queued, and this thread waits until
                // Process_SetSwitchAutoMeasureStop signals the process event; the flag check skips
                // the wait once a stop has ended handling.
                InvokeHandleCalibrationEvent(Process_SetSwitchAutoMeasureStop, e);
                if (_IsHandleCalibrationEvent) _WaitCalibrationProcessEvent.WaitOne();
                IsUnknownRealControllerValueTargetPressurePressureStringValue = false;
                TestDataBase tdb = pstpvm.UUTTestData;
                // Recalculates the panel's whole test data after each point so results derived
                // from all rows include the new one.
                tdb.Calculate();
            }

            // Venting is queued after all points and waited on through the same process event
            // before the worker threads are shut down.
            InvokeHandleCalibrationEvent(Process_SetControllerVent, e);
            if (_IsHandleCalibrationEvent) _WaitCalibrationProcessEvent.WaitOne();

            // Liveness is captured before shutdown, because the flag change below lets the handler
            // thread exit on its own.
            bool handlerThreadWasAlive = eventHandlerThread.IsAlive;
            _IsHandleCalibrationEvent = false;
            // Setting the event wakes the handler from WaitOne so it sees the cleared flag; the 1
            // ms sleep gives it a chance to exit before Abort is used on any thread still running.
            _WaitHandleCalibrationEvent.Set();
            Thread.Sleep(1);
            if (eventHandlerThread.IsAlive)
            {
                eventHandlerThread.Abort();
            }
            if (statusWatchThread.IsAlive)
            {
                statusWatchThread.Abort();
            }
            return handlerThreadWasAlive;
        }

        /// <summary>
        /// Prepares one set point: sets a high slew rate, drives to the start pressure and waits
        /// until it is reached or stable, takes a baseline switch status, then queues the range
        /// setting and auto-measure start. Returns false if the slew rate or target cannot be set
        /// or a stop is seen while waiting for pressure. The wait for a switch reading has no stop
        /// check or timeout.
        /// </summary>
        private bool BeforeGetControlerCalActionValue(CalibrationEventArgs e, ISO17025_ElectricContactTestPanelViewModel pstpvm, int pointIndex)
        {
            #region 设置控制器的压力变化速度
            if (!SetSlewrate(SlewRateMode.High, null))
            {
                return false;
            }
            #endregion

            #region 是否使用设定点启动控制比较压力控制器实际压力值
            // The start pressure is zero when the range contains it, otherwise the nearer range
            // limit; for example, a 0.1 to 1.6 range gives 0.1 and a -1 to -0.1 range gives -0.1.
            Pressure currentTargetPressure = ZERO_PRESSURE;
            if (!CalibrationProfile.Range.Contains(currentTargetPressure))
            {
                double nearestPressure = _StrokeHelper.GetTheNearestOne(currentTargetPressure.P,
                    new List<double>() { CalibrationProfile.Range.Down.P, CalibrationProfile.Range.Up.P });
                currentTargetPressure = new Pressure(nearestPressure, CalibrationProfile.Range.Unit.Name);
            }

            // 处理无效的目标压力值
            currentTargetPressure = InvalidRangeTargetPressureHandle(currentTargetPressure);

            // 处理真空的目标压力值
            currentTargetPressure = VacuumTargetPressureHandle(currentTargetPressure);

            if (!SetTargetPressure(currentTargetPressure))
            {
                return false;
            }

            // Short pause before the first live read; the reading is converted to the profile
            // range unit before it becomes RealControllerValue.
            Thread.Sleep(100);
            PressureControllerMeasureValue reLiveData = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
            reLiveData.CurrentPressure = new Pressure(UnitConverter.TransferUnit(
                reLiveData.CurrentPressure.P,
                reLiveData.CurrentPressure.Unit,
                e.CalibrationProfile.Range.Unit), e.CalibrationProfile.Range.Unit.Name);

            RealControllerValue = reLiveData;

            // Polls every 100 ms. Either a stable controller or a reference pressure within 1% of
            // span counts as arrived; for example, span 1.6 gives a 0.016 window. Test mode skips
            // the wait entirely.
            while (true)
            {
                if (SystemTestDevice.IsTestMode) break;

                // 判断是否Stop
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }

                // 判断是否达到点附近的状态
                if (_SwitchHelper.IsRealControllerStable() ||
                    _SwitchHelper.IsRealReferencePressureCloseToTarget(currentTargetPressure,
                    CalibrationProfile.Range.GetSpan() * (0.01)))
                {
                    (WorkingPressureController.CommInstance as IPressureController).SetMeasureMode();
                    break;
                }

                Thread.Sleep(100);
            }

            #endregion

            // 设定待测试的开关的类型 = 测试档位
            CurrentSetPoint = e.CalibrationProfile.TestProgramPoints[pointIndex];
            // Selects the working devices for the new set point before the switch baseline is
            // read.
            GetWorkingSolutionDevice(CurrentSetPoint);
            // 万用表启动测量
            if (pstpvm.WorkingMultimeter != null ||
                this.EnabledParallelCollector)
            {
                if (pstpvm.WorkingMultimeter != null)
                    (((IMultimeter)pstpvm.WorkingMultimeter.CommInstance)).ClearSwitchStatus();
                // SwitchValue is cleared, so the loop below only ends when a new reading is
                // assigned; OriginalStatus keeps that reading's status as the baseline.
                pstpvm.SwitchValue = null;
                pstpvm.FirstSwitchStatus = MetrologyBase.Electricity.SwitchStatus.Unknown;
                while (true)
                {
                    Thread.Sleep(200);
                    if (pstpvm.SwitchValue != null)
                    {
                        e.OriginalStatus = pstpvm.SwitchValue.CurrentStatus;
                        break;
                    }
                }
            }

            #region 设置开关档位
            // The flag is set before the range and start commands and cleared again in the caller
            // after the point's auto-measure stop has been processed.
            IsUnknownRealControllerValueTargetPressurePressureStringValue = true;
            // Both commands are only queued, not awaited: the handler runs them in order, so the
            // range is set before auto-measure starts, while this method returns straight away.
            InvokeHandleCalibrationEvent(Process_SetSwitchPressureRange, e);
            #endregion

            #region 开始开关动作自动测试
            InvokeHandleCalibrationEvent(Process_SetSwitchAutoMeasureStart, e);
            #endregion

            return true;
        }

        /// <summary>
        /// Queues switch reads until the latest odd-numbered (high) and even-numbered (low) action
        /// pressures each repeat within tolerance of the previous action of the same parity, and
        /// returns the most recent values. The first action of each parity only seeds the
        /// comparison.
        /// </summary>
        private void GetControlerCalActionValue(CalibrationEventArgs e, out double highActionPressureNew, out double lowActionPressureNew)
        {
            double highActionPressureOld = double.NaN;
            highActionPressureNew = double.NaN;
            lowActionPressureNew = double.NaN;

            bool isSecond = false;
            bool isThird = false;

            double minDiff, maxDiff;
            // Both limits below are divided by this profile value, so raising it lowers them.
            double comparePara = ((e.CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile).ControllerAutoCalibrationSwitchToleranceDivide);
            ElectricContactPressureGaugeInfo ecpgInfo = e.UUTTestPanel.UUTInfo as ElectricContactPressureGaugeInfo;
            // The span comes from the gauge's own range in its UUT info, not from the calibration
            // profile range.
            double Span = Math.Abs(ecpgInfo.Range.Up.P - ecpgInfo.Range.Down.P);

            while (_IsHandleCalibrationEvent && (!isSecond || !isThird))
            {
                Thread.Sleep(10);
                // Each read is queued and then waited on through _WaitCalibrationProcessEvent, so
                // reads run one at a time, in order with other queued commands.
                InvokeHandleCalibrationEvent(Process_GetSwitchValue, e);
                if (_IsHandleCalibrationEvent) _WaitCalibrationProcessEvent.WaitOne();
                // No new action since the last read, so nothing changes and the loop polls again.
                if (!e.IsOccurred) continue;

                // Odd-numbered actions update the high value and even ones the low value;
                // highActionPressureOld holds the previous value of whichever kind just arrived.
                if (e.IsOddNumberAction)
                {
                    highActionPressureOld = highActionPressureNew;
                    highActionPressureNew = e.ActionPressure;
                }
                else
                {
                    highActionPressureOld = lowActionPressureNew;
                    lowActionPressureNew = e.ActionPressure;
                }
                if (double.IsNaN(highActionPressureOld)) continue;

                // OptimizedMagnetism gauges need the change to lie strictly between 0.5% and 4% of
                // span; for example, span 1.6 and divisor 2 give 0.004 < diff < 0.032.
                if (ecpgInfo.InstrumentType == ElectricContactPressureGaugeType.OptimizedMagnetism)
                {
                    // 正LevelWavePercent 取0.5% 反LevelWavePercent 取4%
                    minDiff = Math.Round(Span * 0.5 * 0.01, 8);
                    maxDiff = Math.Round(Span * 4 * 0.01, 8);

                    if (Math.Abs(e.ActionPressure - highActionPressureOld) > (minDiff / comparePara) &&
                        Math.Abs(e.ActionPressure - highActionPressureOld) < (maxDiff / comparePara))
                    {
                        // A matching high action sets isSecond; a matching low action sets isThird
                        // only after that. Any miss resets both, so the two matches must come
                        // without a miss between them.
                        if (e.IsOddNumberAction)
                        {
                            isSecond = true;
                        }
                        else
                        {
                            if (isSecond)
                            {
                                isThird = true;
                            }
                        }
                    }
                    else
                    {
                        isSecond = false;
                        isThird = false;
                    }
                }
                else
                {
                    // 正负LevelWavePercent 取精度
                    minDiff = Math.Round(Span * ecpgInfo.Accuracy.FSPercent * 0.01, 8);

                    // Other gauge types accept a change below the accuracy share of span; for
                    // example, 1.6 %FS on span 1.6 with divisor 2 gives diff < 0.0128.
                    if (Math.Abs(e.ActionPressure - highActionPressureOld) < (minDiff / comparePara))
                    {
                        if (e.IsOddNumberAction)
                        {
                            isSecond = true;
                        }
                        else
                        {
                            if (isSecond)
                            {
                                isThird = true;
                            }
                        }
                    }
                    else
                    {
                        isSecond = false;
                        isThird = false;
                    }
                }
            }
        }

        /// <summary>
        /// Enqueues the handler and its argument under both locks so the two queues stay
        /// index-aligned for the consumer, then wakes the handler thread.
        /// </summary>
        private void InvokeHandleCalibrationEvent(CalibrationEventHandler method, CalibrationEventArgs e)
        {
            lock (_CalibrationEventQueue)
            {
                lock (_CalibrationEventArgsQueue)
                {
                    _CalibrationEventQueue.Enqueue(method);
                    _CalibrationEventArgsQueue.Enqueue(e);
                }
            }
            // Because the Set comes after the enqueue, a handler that is draining or about to wait
            // still sees the new item.
            _WaitHandleCalibrationEvent.Set();
        }

        /// <summary>
        /// Worker-thread loop: drains the queue, running each handler on this thread in enqueue
        /// order, then waits on _WaitHandleCalibrationEvent for more work or shutdown. Since
        /// handlers run here one at a time, a slow device call delays everything queued after it.
        /// </summary>
        private void HandleCalibrationEvent()
        {
            try
            {
                while (_IsHandleCalibrationEvent)
                {
                    while (_CalibrationEventQueue.Count > 0)
                    {
                        CalibrationEventHandler cehd;
                        lock (_CalibrationEventQueue)
                        {
                            cehd = _CalibrationEventQueue.Dequeue();
                        }

                        // Dequeuing under each lock in turn waits out a producer holding both, so
                        // a handler and its argument come out as the pair they went in as.
                        CalibrationEventArgs ce;
                        lock (_CalibrationEventArgsQueue)
                        {
                            ce = _CalibrationEventArgsQueue.Dequeue();
                        }

                        cehd(ce);
                    }

                    _WaitHandleCalibrationEvent.WaitOne();
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including the abort raised when
                // StartPressureControllerCalibrationProcess aborts this thread, end the loop; they
                // are logged only if the program is not finished, stopped or stopping.
                if (ProgramStatus != TestProgramStatus.Finished &&
                    ProgramStatus != TestProgramStatus.Stopped &&
                    ProgramStatus != TestProgramStatus.Stopping)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        /// <summary>
        /// Status thread: polls ProgramStatus every 10 ms and acts once per change. Stopping queues
        /// auto-measure stop, vent and EnterStopingStatus in that order; Pausing does nothing here;
        /// any other new status wakes the handler thread. Nothing happens while the status stays
        /// NoStartup.
        /// </summary>
        private void CatchProgramStatus(object arg)
        {
            CalibrationEventArgs e = arg as CalibrationEventArgs;
            bool isAllStatusChecked = true;

            TestProgramStatus lastProgramStatus = TestProgramStatus.NoStartup;
            while (_IsHandleCalibrationEvent)
            {
                if (ProgramStatus != lastProgramStatus)
                {
                    lastProgramStatus = ProgramStatus;
                    isAllStatusChecked = false;
                }

                if (!isAllStatusChecked)
                {
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                    }
                    else if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        InvokeHandleCalibrationEvent(Process_SetSwitchAutoMeasureStop, e);
                        InvokeHandleCalibrationEvent(Process_SetControllerVent, e);
                        InvokeHandleCalibrationEvent(EnterStopingStatus, null);
                    }
                    else
                    {
                        EnterCalibratingStatus(null);
                    }
                    isAllStatusChecked = true;
                }

                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Blocks the calling thread until the next Set of _WaitHandleCalibrationEvent.
        /// </summary>
        private void EnterPausingStatus(CalibrationEventArgs e)
        {
            _WaitHandleCalibrationEvent.WaitOne();
        }

        /// <summary>
        /// Queued last on a stop, so it runs on the handler thread after auto-measure stop and
        /// vent. Clearing the flag ends the handler, status and calibration loops, and the process
        /// event releases the calibration thread if it is blocked in WaitOne.
        /// </summary>
        private void EnterStopingStatus(CalibrationEventArgs e)
        {
            _IsHandleCalibrationEvent = false;
            _WaitHandleCalibrationEvent.Set();
            Thread.Sleep(1);
            _WaitCalibrationProcessEvent.Set();
        }

        /// <summary>
        /// Only wakes the handler thread so any queued work resumes.
        /// </summary>
        private void EnterCalibratingStatus(CalibrationEventArgs e)
        {
            _WaitHandleCalibrationEvent.Set();
        }

        #region 执行异步按键事件

        /// <summary>
        /// Sends the profile's range to the device as the switch search range, with its upper limit
        /// replaced by PressureRangeUpperTargetPressureHandle; the lower limit and unit stay the
        /// profile's.
        /// </summary>
        private void Process_SetSwitchPressureRange(CalibrationEventArgs e)
        {
            IPressureSwitchAutoMeasure ipsam = e.CommInstance;
            PressureRange ccprg = new PressureRange(
                e.CalibrationProfile.Range.Down.P,
                e.CalibrationProfile.Range.Up.P,
                e.CalibrationProfile.Range.Unit);

            ccprg.Up = PressureRangeUpperTargetPressureHandle();

            ipsam.SetSwitchPressureRange(ccprg);
        }

        /// <summary>
        /// Signalling the process event here is what releases the calibration thread waiting after
        /// each set point.
        /// </summary>
        private void Process_SetSwitchAutoMeasureStop(CalibrationEventArgs e)
        {
            IPressureSwitchAutoMeasure ipsam = e.CommInstance;
            ipsam.SetSwitchAutoMeasureStop();
            _WaitCalibrationProcessEvent.Set();
        }

        /// <summary>
        /// Sends no signal, so callers queue it without waiting.
        /// </summary>
        private void Process_SetSwitchAutoMeasureStart(CalibrationEventArgs e)
        {
            IPressureSwitchAutoMeasure ipsam = e.CommInstance;
            ipsam.SetSwitchAutoMeasureStart();
        }

        #endregion

        #endregion
    }
}
