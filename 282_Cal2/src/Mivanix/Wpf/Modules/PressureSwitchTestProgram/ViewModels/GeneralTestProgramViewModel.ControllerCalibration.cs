/*
 * Runs pressure-switch adjustment and calibration for the panels of a test program.
 * AdjustmentProcess polls until the program is stopping and logs each change of switch status per
 * panel. StartPressureControllerCalibrationProcess drives the controller point by point and cycle
 * by cycle. It hands device commands to a background worker thread through paired queues and two
 * AutoResetEvents, while a second thread watches ProgramStatus and queues stop commands.
 * ManualProcessWithDifferentialGap and OpenDataInputPanel share _ActionedPressureSwitchTestPanels,
 * the list of finished panels that both consult before showing the operator's switch-action dialog
 * for a panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.Modules.PressureSwitchTestProgram.ViewModels
{
    public partial class GeneralTestProgramViewModel : Cal2.Wpf.Modules.TestProgramBase.ViewModels.PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Sets the status to Adjusting, clears every panel's switch state, then blocks the calling
        /// thread in a 100 ms polling loop until ProgramStatus becomes Stopping. Each pass mirrors
        /// the controller's control and stable state and appends any new switch status to the
        /// panel's list. On exit the panels are cleared again.
        /// </summary>
        public override void AdjustmentProcess()
        {
            

            this.ProgramStatus = Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Adjusting;
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                // Every entry in UUTTestPanels is expected to be a
                // PressureSwitchTestPanelViewModel; the members used next are read without a null
                // check.
                PressureSwitchTestPanelViewModel sptpvm = this.UUTTestPanels[i] as PressureSwitchTestPanelViewModel;

                sptpvm.SwitchValue = null;
                // A new collection is assigned rather than the old one cleared, so the list starts
                // empty and the numbering at the append below restarts at 1.
                sptpvm.SwitchValueList = new System.Collections.ObjectModel.ObservableCollection<Cal2.MetrologyBase.Electricity.SwitchActionValue>();
                
                if (sptpvm.WorkingMultimeter != null)
                {
                    Cal2.Device.Interfaces.Electrics.IMultimeter m = sptpvm.WorkingMultimeter.CommInstance as Cal2.Device.Interfaces.Electrics.IMultimeter;
                    m.ClearSwitchStatus();
                }

                if (this.EnabledParallelCollector)
                {
                    // Picks the board channel whose Positioin matches the panel's selected channel
                    // and resets its OriginalStatus to Unknown; First throws if no channel
                    // matches.
                    Cal2.Device.Base.ParallelCollectorChannelParameterInfo panelSelectedChannelInfo = sptpvm.SelectedParallelCollectorBoardParameterInfo.ChannelInfoList.Where(
                        p => p.Positioin == sptpvm.SelectedParallelCollectorChannelParameterInfo.Positioin).First();

                    Cal2.Device.Base.ParallelCollectorChannelInfo pcci = panelSelectedChannelInfo.ChannelDataInfo;
                    pcci.OriginalStatus = Cal2.MetrologyBase.Electricity.SwitchStatus.Unknown;
                }
            }


            // The only exit is ProgramStatus becoming Stopping, checked after each 100 ms sleep,
            // so a stop is seen within about one sleep.
            while (true)
            {
                System.Threading.Thread.Sleep(100);
                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping)
                {
                    break;
                }
                //判定压力动态控制器在控制状态
                if (this.RealControllerValue.ControlMode == Cal2.MetrologyBase.MeasureValue.PressureControlMode.Control
                    || this.RealControllerValue.ControlMode == Cal2.MetrologyBase.MeasureValue.PressureControlMode.Control)
                {
                    // PressureControllerControlState is true only while the controller reports
                    // ControlMode Control.
                    this.PressureControllerControlState = true;
                }
                else
                {
                    this.PressureControllerControlState = false;
                }


                //判定压力动态控制器稳定状态
                this.PressureControllerStableState = this.RealControllerValue.StableState;


                // Past the skip test below, SwitchValue is always non-null, because either it was
                // non-null to begin with or the null case hits continue.
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    PressureSwitchTestPanelViewModel sptpvm = this.UUTTestPanels[i] as PressureSwitchTestPanelViewModel;

                    //没有动作时将不会触发此距离
                    if (sptpvm.WorkingMultimeter == null
                        || sptpvm.SwitchValue == null
                        || !sptpvm.SwitchValue.IsOccurred)
                    {
                        // Panels are skipped when there is no new action, unless a parallel
                        // collector or multiplex switch is in use and a switch value exists.
                        if ((!this.EnabledParallelCollector && !this.EnabledPressureMultiplexSwitch) || sptpvm.SwitchValue == null)
                            continue;
                    }
                    //根据开关动作状态判断是否是重复的输入
                    if (sptpvm.SwitchValueList.Count == 0
                        || sptpvm.SwitchValueList.Last().Status != sptpvm.SwitchValue.Status2)
                    {
                        // The new status is compared with the status of the last list entry, so
                        // repeated reads of the same status add nothing. Only the first action or
                        // a change adds an entry. The append is passed to DispatcherInvoke rather
                        // than done on this polling thread.
                        this.DispatcherInvoke(new System.Action(() =>
                        {
                            Cal2.MetrologyBase.Pressure p = null;
                            // With the multiplex switch the L pressure is used, otherwise
                            // ActionPressure2. Either is converted to the unit of the UUT's range.
                            // The entry gets number Count + 1, so with two entries the new one is
                            // 3, and its text is the rounded value, a space and the unit.
                            if(this.EnabledPressureMultiplexSwitch)
                                p = Cal2.MetrologyBase.Pressure.ConvertTo(sptpvm.SwitchValue.ActionPressure2L, (sptpvm.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo).Range.Unit);
                            else
                                p = Cal2.MetrologyBase.Pressure.ConvertTo(sptpvm.SwitchValue.ActionPressure2, (sptpvm.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo).Range.Unit);

                            sptpvm.SwitchValueList.Add(
                                new Cal2.MetrologyBase.Electricity.SwitchActionValue(sptpvm.SwitchValueList.Count + 1, sptpvm.SwitchValue.Status2, RoundPressureReferenceData(p.P) + " " + p.Unit));
                        }));

                    }
                }
            }


            // The same reset as at the start, so nothing collected during adjustment carries into
            // the next run.
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                PressureSwitchTestPanelViewModel sptpvm = this.UUTTestPanels[i] as PressureSwitchTestPanelViewModel;

                sptpvm.SwitchValue = null;
                sptpvm.SwitchValueList = new System.Collections.ObjectModel.ObservableCollection<Cal2.MetrologyBase.Electricity.SwitchActionValue>();

                if (sptpvm.WorkingMultimeter != null)
                {
                    Cal2.Device.Interfaces.Electrics.IMultimeter m = sptpvm.WorkingMultimeter.CommInstance as Cal2.Device.Interfaces.Electrics.IMultimeter;
                    m.ClearSwitchStatus();
                }

                if (this.EnabledParallelCollector)
                {
                    Cal2.Device.Base.ParallelCollectorChannelParameterInfo panelSelectedChannelInfo = sptpvm.SelectedParallelCollectorBoardParameterInfo.ChannelInfoList.Where(
                        p => p.Positioin == sptpvm.SelectedParallelCollectorChannelParameterInfo.Positioin).First();

                    Cal2.Device.Base.ParallelCollectorChannelInfo pcci = panelSelectedChannelInfo.ChannelDataInfo;
                    pcci.OriginalStatus = Cal2.MetrologyBase.Electricity.SwitchStatus.Unknown;
                }
            }
        }

        /// <summary>
        /// The getter recomputes the backing field on every read. It is true when
        /// CalibrationProfile is a PressureSwitchCalibrationProfile with
        /// IsCalibrationModeConfigEnabled false. It is false when that flag is set or the profile
        /// is another type.
        /// </summary>
        public bool IsUseControllerAutoCalibrate
        {
            get
            {
                Cal2.DomainModel.Calibration.Profiles.PressureSwitchCalibrationProfile p = this.CalibrationProfile as Cal2.DomainModel.Calibration.Profiles.PressureSwitchCalibrationProfile;
                if (p != null)
                {
                    _IsUseControllerAutoCalibrate = !p.IsCalibrationModeConfigEnabled;
                }
                else
                {
                    _IsUseControllerAutoCalibrate = false;
                }

                // The nullable backing field is assigned on both branches just above, so .Value
                // cannot throw here.
                return _IsUseControllerAutoCalibrate.Value;
            }
            set
            {
                _IsUseControllerAutoCalibrate = value;
            }
        }

        /// <summary>
        /// 压力控制器标定过程
        /// </summary>
        /// <param name="pstpvm">压力开关测试面板</param>
        /// <returns>是否成功</returns>
        public bool StartPressureControllerCalibrationProcess(PressureSwitchTestPanelViewModel pstpvm, bool isMaxDifferentialGapProcess)
        {
            // A null panel returns false before any queue, event or thread is created.
            if (pstpvm == null) return false;

            // Fresh queues per run. InvokeHandleCalibrationEvent enqueues a handler and its args
            // together, and HandleCalibrationEvent dequeues them as a pair, so the two queues must
            // stay the same length.
            _CalibrationEventQueue = new System.Collections.Generic.Queue<CalibrationEventHandler>();
            _CalibrationEventArgsQueue = new System.Collections.Generic.Queue<Cal2.Wpf.Modules.TestProgramBase.Entities.CalibrationEventArgs>();

            // _IsHandleCalibrationEvent is the run flag shared by this method, the worker and the
            // status watcher. Once it is false every loop here ends and the waits on
            // _WaitCalibrationProcessEvent are skipped.
            _IsHandleCalibrationEvent = true;
            // _WaitHandleCalibrationEvent wakes the worker when work is queued.
            // _WaitCalibrationProcessEvent is set by handlers that report back to this thread:
            // Process_GetSwitchValue, Process_SetSwitchAutoMeasureStop and EnterStopingStatus.
            // Each Set releases one WaitOne.
            _WaitHandleCalibrationEvent = new System.Threading.AutoResetEvent(false);
            _WaitCalibrationProcessEvent = new System.Threading.AutoResetEvent(false);
            //初始化事件参数
            Cal2.Wpf.Modules.TestProgramBase.Entities.CalibrationEventArgs e = new Cal2.Wpf.Modules.TestProgramBase.Entities.CalibrationEventArgs();
            // One args object is shared by every handler of the run. Handlers write readings into
            // it on the worker thread, and this thread reads them after waiting.
            e.CommInstance = this.WorkingPressureController.CommInstance as Cal2.Device.Interfaces.Pressure.IPressureSwitchAutoMeasure;
            e.CalibrationProfile = this.CalibrationProfile;
            e.UUTTestPanel = pstpvm;


            //启动标定方法
            System.Threading.Thread thHandleCalibrationEvent = new System.Threading.Thread(HandleCalibrationEvent);
            // Both threads are background threads, so neither keeps the process alive if this
            // method never reaches its cleanup.
            thHandleCalibrationEvent.IsBackground = true;
            thHandleCalibrationEvent.Start();

            // The watcher gets the same args object so the stop commands it queues address the
            // same device and panel.
            System.Threading.Thread thProgramStatus = new System.Threading.Thread(CatchProgramStatus);
            thProgramStatus.IsBackground = true;
            thProgramStatus.Start(e);


            //执行标定过程
            for (int pointIndex = 0; _IsHandleCalibrationEvent && pointIndex < e.CalibrationProfile.TestProgramPoints.Count; pointIndex++)
            {

                // PointIndex is 0-based and CycleIndex is -1 until the first cycle starts, after
                // which it is 1-based.
                this.PointIndex = pointIndex;
                this.CycleIndex = -1;
                this.ProgramStatus = Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Calibrating;


                Vent();


                // The message shows the point number as pointIndex + 1, so point 0 is shown as 1,
                // with the set point and its unit.
                this.DispatcherInvoke(new System.Action(() => {
                    string sSceneSetPoint = string.Format(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CHANGESETPOINT"),
                        (pointIndex + 1), e.CalibrationProfile.TestProgramPoints[pointIndex].SetPoint, e.CalibrationProfile.TestProgramPoints[pointIndex].Unit);
                    Cal2.Wpf.ModuleBase.ACalMessageBox.ShowInfo(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), sSceneSetPoint);
                }));

                this.CurrentSetPoint = e.CalibrationProfile.TestProgramPoints[pointIndex];
                GetWorkingSolutionDevice(this.CurrentSetPoint);

                // Only when a multimeter or the parallel collector can supply switch values does
                // the code wait for a reference reading. Otherwise e.OriginalStatus keeps whatever
                // it held before.
                if (pstpvm.WorkingMultimeter != null || this.EnabledParallelCollector)
                {
                    if (pstpvm.WorkingMultimeter != null)
                    {
                        Cal2.Device.Interfaces.Electrics.IMultimeter m = pstpvm.WorkingMultimeter.CommInstance as Cal2.Device.Interfaces.Electrics.IMultimeter;
                        m.ClearSwitchStatus();
                    }

                    pstpvm.SwitchValue = null;
                    pstpvm.FirstSwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus.Unknown;
                    // This blocks until the panel receives a switch value or calibration stops.
                    // That value's current status becomes the reference original status for the point.
                    while (true)
                    {
                        // Polls every 200 ms and ends early if the run flag is cleared, leaving
                        // OriginalStatus unchanged in that case.
                        System.Threading.Thread.Sleep(200);
                        if (!_IsHandleCalibrationEvent)
                            break;
                        if (pstpvm.SwitchValue != null)
                        {
                            e.OriginalStatus = pstpvm.SwitchValue.CurrentStatus;
                            break;
                        }
                    }
                }

                // Stays true for the whole point and is reset once the point's auto-measure has
                // stopped.
                this.IsUnknownRealControllerValueTargetPressurePressureStringValue = true;

                // Range then start are queued in that order and run in that order on the worker.
                // This thread does not wait for either because neither handler sets
                // _WaitCalibrationProcessEvent.
                InvokeHandleCalibrationEvent(Process_SetSwitchPressureRange, e);
                InvokeHandleCalibrationEvent(Process_SetSwitchAutoMeasureStart, e);

                for (int cyclesIndex = 0; _IsHandleCalibrationEvent && cyclesIndex < this.CycleCount; cyclesIndex++)
                {
                    this.CycleIndex = cyclesIndex + 1;

                    Cal2.DomainModel.Calibration.TestData.JJG544_2011_TestData tdJJG544 = pstpvm.UUTTestData as Cal2.DomainModel.Calibration.TestData.JJG544_2011_TestData;
                    // Test data is laid out point by point, CycleCount entries each. For example,
                    // CycleCount 3, point 1 and cycle 2 select entry 1 × 3 + 2 = 5.
                    pstpvm.SelectedPressureSetPointData = tdJJG544.PressureData[pointIndex * this.CycleCount + cyclesIndex];

                    // NaN means no action of that kind yet. Odd actions are tracked in Previous
                    // and Current, even actions in Even.
                    double actionedPressurePrevious = double.NaN;
                    double actionedPressureCurrent = double.NaN;
                    double actionedPressureEven = double.NaN;
                    bool isHalfCalibrationSuccess = false;   //半圈标定成功
                    bool isCalibrationSuccess = false; //整圈标定成功

                    // A cycle ends only when both flags are true or the run is stopped. A stop
                    // leaves the last readings, possibly NaN, to be stored below.
                    while (_IsHandleCalibrationEvent && !(isHalfCalibrationSuccess && isCalibrationSuccess))
                    {
                        System.Threading.Thread.Sleep(10);

                        // Queues a read and blocks until Process_GetSwitchValue signals. The wait
                        // is skipped once the run flag is clear so a stop cannot leave this thread
                        // blocked.
                        InvokeHandleCalibrationEvent(Process_GetSwitchValue, e);
                        if (_IsHandleCalibrationEvent)
                            _WaitCalibrationProcessEvent.WaitOne();

                        if (!e.IsOccurred)
                            continue;

                        //记录两次动作压力，判断计算差值是否**小于标定误差**/**除数**
                        if (e.IsOddNumberAction)
                        {
                            // Previous is loaded from the last value of the same parity, so every
                            // comparison below is between two successive odd actions or two
                            // successive even actions.
                            actionedPressurePrevious = actionedPressureCurrent;
                            actionedPressureCurrent = e.ActionPressure;
                        }
                        else
                        {
                            actionedPressurePrevious = actionedPressureEven;
                            actionedPressureEven = e.ActionPressure;
                        }

                        // The first odd and the first even action only seed their values; no
                        // comparison is made until a second one of that parity arrives.
                        if (!double.IsNaN(actionedPressurePrevious))
                        {
                            // The tolerance is taken from the UUT at this point's set point,
                            // passed as both arguments.
                            double scopeTolerance = (e.UUTTestPanel.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo).GetTolerance(
                                e.CalibrationProfile.TestProgramPoints[pointIndex].SetPoint, e.CalibrationProfile.TestProgramPoints[pointIndex].SetPoint);

                            double divisor = (e.CalibrationProfile as Cal2.DomainModel.Calibration.Profiles.PressureSwitchCalibrationProfile).ControllerAutoCalibrationSwitchToleranceDivide;


                            double temp = System.Math.Abs(e.ActionPressure - actionedPressurePrevious);
                            // The threshold is the tolerance divided by the profile's divisor. For
                            // example, a tolerance of 0.02 and a divisor of 4 give 0.005, so odd
                            // actions at 1.003 and 1.006 differ by 0.003 and pass. With a divisor
                            // of 0 and a positive tolerance the threshold is infinite.
                            double p = scopeTolerance / divisor;
                            //判断差值是否小于误差除以除数
                            if (temp < p)
                            {
                                //判定第一过程标志位
                                if (e.IsOddNumberAction)
                                {
                                    // An odd pass sets the half flag. An even pass counts only
                                    // after it, so the order must be odd pass then even pass. Any
                                    // failing pair clears both flags and the sequence starts over.
                                    isHalfCalibrationSuccess = true;
                                }
                                //判断第二过程标志位
                                else
                                {
                                    if (isHalfCalibrationSuccess)
                                    {
                                        isCalibrationSuccess = true;
                                    }
                                }
                            }
                            else
                            {
                                isHalfCalibrationSuccess = false;
                                isCalibrationSuccess = false;
                            }
                        }
                    }

                    // StopNarrow is sent once per point, after the first cycle converges.
                    if (cyclesIndex == 0)
                    {
                        InvokeHandleCalibrationEvent(Process_SetSwitchAutoMeasureStopNarrow, e);
                    }

                    // The last odd pressure is stored as the high switching value and the last
                    // even one as the low value. They go into the max or min differential gap
                    // fields by the flag, then the entry assigns and recalculates.
                    tdJJG544 = e.UUTTestPanel.UUTTestData as Cal2.DomainModel.Calibration.TestData.JJG544_2011_TestData;
                    Cal2.DomainModel.Calibration.SetPointData.RoundTripPressureSwitchSetPointData rtpsspd = tdJJG544.PressureData[pointIndex * this.CycleCount + cyclesIndex];
                    if (isMaxDifferentialGapProcess)
                    {
                        rtpsspd.HighSwitchingValueOfMaxDifferentialGap = actionedPressureCurrent;
                        rtpsspd.LowSwitchingValueOfMaxDifferentialGap = actionedPressureEven;
                    }
                    else
                    {
                        rtpsspd.HighSwitchingValueOfMinDifferentialGap = actionedPressureCurrent;
                        rtpsspd.LowSwitchingValueOfMinDifferentialGap = actionedPressureEven;
                    }
                    rtpsspd.AssignmentData();
                    rtpsspd.Calculate();
                }

                // Unlike start, this handler signals back, so the point does not finish until the
                // device has been told to stop.
                InvokeHandleCalibrationEvent(Process_SetSwitchAutoMeasureStop, e);
                if (_IsHandleCalibrationEvent)
                    _WaitCalibrationProcessEvent.WaitOne();

                this.IsUnknownRealControllerValueTargetPressurePressureStringValue = false;

                Cal2.DomainModel.Calibration.TestData.TestDataBase tdb = pstpvm.UUTTestData;
                // The whole test data set is recalculated after every point, not only once at the
                // end.
                tdb.Calculate();
            }


            // The closing vent command is queued and waited for while the run is still active.
            InvokeHandleCalibrationEvent(Process_SetControllerVent, e);


            if (_IsHandleCalibrationEvent)
                _WaitCalibrationProcessEvent.WaitOne();

            // The worker's state is captured before shutdown and is the return value. It can be
            // false if a stop already ended the worker's loop.
            bool isAlive = thHandleCalibrationEvent.IsAlive;
            _IsHandleCalibrationEvent = false;
            // Clearing the flag and setting the event lets a waiting worker see the flag and leave
            // its loop. After a 1 ms pause, any thread still running is aborted.
            _WaitHandleCalibrationEvent.Set();

            System.Threading.Thread.Sleep(1);

            if (thHandleCalibrationEvent.IsAlive)
            {
                thHandleCalibrationEvent.Abort();
            }

            if (thProgramStatus.IsAlive)
            {
                thProgramStatus.Abort();
            }

            return isAlive;
        }


        /// <summary>
        /// Both locks are taken in the same order as the worker takes them, and handler and args
        /// are enqueued together. If the worker is busy, the Set leaves the AutoResetEvent
        /// signaled, so its next WaitOne returns at once and the item is not missed.
        /// </summary>
        void InvokeHandleCalibrationEvent(CalibrationEventHandler method, Cal2.Wpf.Modules.TestProgramBase.Entities.CalibrationEventArgs e)
        {
            lock (_CalibrationEventQueue)
            {
                lock (_CalibrationEventArgsQueue)
                {
                    _CalibrationEventQueue.Enqueue(method);
                    _CalibrationEventArgsQueue.Enqueue(e);
                }
            }

            _WaitHandleCalibrationEvent.Set();
        }

        /// <summary>
        /// Runs queued handlers one at a time in FIFO order on this thread, then sleeps on
        /// _WaitHandleCalibrationEvent until more work or shutdown. Any exception ends the worker.
        /// It is logged only when the program is not Finished, Stopped or Stopping, which covers
        /// the abort at shutdown.
        /// </summary>
        private void HandleCalibrationEvent()
        {
            try
            {
                while (_IsHandleCalibrationEvent)
                {
                    while (_CalibrationEventQueue.Count > 0)
                    {
                        CalibrationEventHandler ceh;
                        lock (_CalibrationEventQueue)
                        {
                            ceh = _CalibrationEventQueue.Dequeue();
                        }

                        Cal2.Wpf.Modules.TestProgramBase.Entities.CalibrationEventArgs ceas;
                        lock (_CalibrationEventArgsQueue)
                        {
                            ceas = _CalibrationEventArgsQueue.Dequeue();
                        }
                        // The handler runs outside both locks, so other threads can keep queueing
                        // while it executes.
                        ceh(ceas);
                    }

                    _WaitHandleCalibrationEvent.WaitOne();
                }
            }
            catch (Exception ex)
            {
                //当程序状态停止时，线程终止发出的异常触发不做理会
                if (this.ProgramStatus != Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Finished
                    && this.ProgramStatus != Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopped
                    && this.ProgramStatus != Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }


        /// <summary>
        /// Polls ProgramStatus every 10 ms and acts once per change; the NoStartup seed makes the
        /// first status seen count as a change. Pausing does nothing. Stopping queues stop, vent
        /// and EnterStopingStatus in that order. Any other status sets the worker's event. The loop
        /// ends when the run flag is cleared.
        /// </summary>
        private void CatchProgramStatus(object arg)
        {
            Cal2.Wpf.Modules.TestProgramBase.Entities.CalibrationEventArgs e = arg as Cal2.Wpf.Modules.TestProgramBase.Entities.CalibrationEventArgs;

            bool isFinished = true;
            Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus ps = Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.NoStartup;

            while (_IsHandleCalibrationEvent)
            {
                if (this.ProgramStatus != ps)
                {
                    ps = this.ProgramStatus;
                    isFinished = false;
                }

                if (!isFinished)
                {
                    if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Pausing)
                    {
                    }
                    else if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping)
                    {
                        InvokeHandleCalibrationEvent(Process_SetSwitchAutoMeasureStop, e);
                        InvokeHandleCalibrationEvent(Process_SetControllerVent, e);
                        InvokeHandleCalibrationEvent(EnterStopingStatus, null);
                    }
                    else
                    {
                        EnterCalibratingStatus(null);
                    }
                    isFinished = true;
                }

                //设置检测多长时间查询指令
                System.Threading.Thread.Sleep(10);
            }
        }


        /// <summary>
        /// Blocks the calling thread until _WaitHandleCalibrationEvent is next set.
        /// </summary>
        void EnterPausingStatus(Cal2.Wpf.Modules.TestProgramBase.Entities.CalibrationEventArgs e)
        {
            _WaitHandleCalibrationEvent.WaitOne();
        }

        /// <summary>
        /// Runs on the worker as the last item queued on a stop. It clears the run flag so every
        /// loop ends, wakes the worker so it exits, then releases the calibrating thread if it is
        /// waiting for a result. It ignores its argument, which is null here.
        /// </summary>
        void EnterStopingStatus(Cal2.Wpf.Modules.TestProgramBase.Entities.CalibrationEventArgs e)
        {
            _IsHandleCalibrationEvent = false;
            _WaitHandleCalibrationEvent.Set();

            System.Threading.Thread.Sleep(1);
            //发送完成信息
            _WaitCalibrationProcessEvent.Set();
        }

        void EnterCalibratingStatus(Cal2.Wpf.Modules.TestProgramBase.Entities.CalibrationEventArgs e)
        {
            _WaitHandleCalibrationEvent.Set();
        }

        /// <summary>
        /// The lower bound and unit come from the profile, but the upper bound is replaced by the
        /// value from PressureRangeUpperTargetPressureHandle.
        /// </summary>
        private void Process_SetSwitchPressureRange(Cal2.Wpf.Modules.TestProgramBase.Entities.CalibrationEventArgs e)
        {
            Cal2.Device.Interfaces.Pressure.IPressureSwitchAutoMeasure psswd = e.CommInstance;
            Cal2.MetrologyBase.PressureRange pr = new Cal2.MetrologyBase.PressureRange(e.CalibrationProfile.Range.Down.P, e.CalibrationProfile.Range.Up.P, e.CalibrationProfile.Range.Unit);
            pr.Up = this.PressureRangeUpperTargetPressureHandle();
            psswd.SetSwitchPressureRange(pr);
        }

        /// <summary>
        /// This is the only device command here that signals _WaitCalibrationProcessEvent, which
        /// lets the caller wait until auto-measure has stopped.
        /// </summary>
        private void Process_SetSwitchAutoMeasureStop(Cal2.Wpf.Modules.TestProgramBase.Entities.CalibrationEventArgs e)
        {
            Cal2.Device.Interfaces.Pressure.IPressureSwitchAutoMeasure psswd = e.CommInstance;
            psswd.SetSwitchAutoMeasureStop();

            _WaitCalibrationProcessEvent.Set();
        }

        private void Process_SetSwitchAutoMeasureStart(Cal2.Wpf.Modules.TestProgramBase.Entities.CalibrationEventArgs e)
        {
            Cal2.Device.Interfaces.Pressure.IPressureSwitchAutoMeasure psswd = e.CommInstance;
            psswd.SetSwitchAutoMeasureStart();
        }

        private void Process_SetSwitchAutoMeasureStopNarrow(Cal2.Wpf.Modules.TestProgramBase.Entities.CalibrationEventArgs e)
        {
            Cal2.Device.Interfaces.Pressure.IPressureSwitchAutoMeasure psswd = e.CommInstance;
            psswd.SetSwitchAutoMeasureStopNarrow();
        }


        /// <summary>
        /// Shifts the last status and pressure into the Old fields, then takes Status2 and
        /// ActionPressure2, converted to the profile range unit. The signal is sent even when
        /// SwitchValue is null, so the waiting thread is released and e keeps its previous values.
        /// </summary>
        private void Process_GetSwitchValue(Cal2.Wpf.Modules.TestProgramBase.Entities.CalibrationEventArgs e)
        {
            PressureSwitchTestPanelViewModel pstpvm = e.UUTTestPanel as PressureSwitchTestPanelViewModel;
            if (pstpvm.SwitchValue != null)
            {
                e.ActionStatusOld = e.ActionStatus;
                e.ActionPressureOld = e.ActionPressure;
                e.ActionStatus = pstpvm.SwitchValue.Status2;
                e.ActionPressure = Cal2.MetrologyBase.Pressure.ConvertTo(pstpvm.SwitchValue.ActionPressure2, e.CalibrationProfile.Range.Unit).P;
                
            }

            _WaitCalibrationProcessEvent.Set();
        }

        private void Process_SetControllerVent(Cal2.Wpf.Modules.TestProgramBase.Entities.CalibrationEventArgs e)
        {
        }


        /// <summary>
        /// Low-speed pausing is used only with a real controller, not when none is set or it is
        /// virtual. The method returns false as soon as Stopping is seen. It returns true once
        /// every panel is in _ActionedPressureSwitchTestPanels or test mode is active.
        /// </summary>
        private bool ManualProcessWithDifferentialGap(double diff, bool isMaxDifferentialGapProcess)
        {
            bool isEnableLowSpeedControl = true;
            Cal2.Device.Interfaces.Pressure.IPressureController pc = this.WorkingPressureController?.CommInstance as Cal2.Device.Interfaces.Pressure.IPressureController;
            if (pc == null || pc.IsVirtualed)
            {
                isEnableLowSpeedControl = false;
            }
            // A switch action counts only after STABLE_FILTER_COUNT confirmations. Each
            // confirmation waits for the action, pauses low-speed control, waits 500 ms and checks
            // again. If the action is gone, control resumes and c is set to 0. The loop increment
            // then makes it 1, so four more confirmations are needed.
            int STABLE_FILTER_COUNT = 5;
            TimeSpan delayOfJudgmentSwitchActionResults = TimeSpan.FromMilliseconds(500);

            // The list is created here and is the one OpenDataInputPanel consults later.
            _ActionedPressureSwitchTestPanels = new List<PressureSwitchTestPanelViewModel>();
            this.ProgramStatus = Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Calibrating;

            //执行标定过程
            GetWorkingSolutionDevice(this.CurrentSetPoint);
            ResetAllSwitchStatus(Cal2.MetrologyBase.PressureSwitchTestStroke.Unknown);

            // Repeats full passes over the panels until the finished list holds one entry per
            // panel. In test mode it breaks out at once and the method still returns true.
            do
            {
                //判定仿真模式时退出
                if (Cal2.Device.Base.SystemTestDevice.IsTestMode)
                    break;

                if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping)
                    return false;

                for (int index = 0; index < this.UUTTestPanels.Count; index++)
                {
                    PressureSwitchTestPanelViewModel pstpvm = this.UUTTestPanels[index] as PressureSwitchTestPanelViewModel;

                    //判定仿真模式时退出
                    if (Cal2.Device.Base.SystemTestDevice.IsTestMode)
                        break;
                    if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping)
                        return false;

                    // A panel with no multimeter, no parallel collector and no multiplex switch
                    // cannot report an action, so it is marked finished without measuring.
                    if (pstpvm.WorkingMultimeter == null && !this.EnabledParallelCollector && !this.EnabledPressureMultiplexSwitch)
                    {
                        //添加完成队列
                        if (!_ActionedPressureSwitchTestPanels.Contains(pstpvm))
                            _ActionedPressureSwitchTestPanels.Add(pstpvm);

                        continue;
                    }
                    Cal2.MetrologyBase.Electricity.SwitchValue ssv = null;

                    bool flag = true;
                    TimeSpan delay_of_judgment_realtest_pressure_stable = TimeSpan.FromMilliseconds(100);
                    for (int c = 0; c < STABLE_FILTER_COUNT; c ++)
                    {
                        // If the wait fails, the panel is left for the next pass of the outer
                        // loop.
                        if (!WaitRealReferencePressureUntil(p => pstpvm.IsSwitchActioned(out ssv), delay_of_judgment_realtest_pressure_stable, delay_of_judgment_realtest_pressure_stable, false))
                        {
                            flag = false;
                            break;
                        }

                        if (isEnableLowSpeedControl)
                        {
                            PauseLowSpeedControl(pc);
                        }
                        System.Threading.Thread.Sleep(delayOfJudgmentSwitchActionResults);

                        //防止开关反复动作导致测试失败
                        if (!pstpvm.IsSwitchActioned(out ssv))
                        {
                            if (isEnableLowSpeedControl)
                            {
                                ContinueLowSpeedControl(pc);
                            }
                            c = 0;
                        }
                    }

                    if(!flag)
                    {
                        continue;
                    }

                    //已在完成队列中则跳过
                    if (_ActionedPressureSwitchTestPanels.Contains(pstpvm))
                        continue;

                   

                    // The operator's dialog result, IsValidTestData and a full finished list must
                    // all hold to leave the panel loop. The break exits only the for, and the
                    // do-while condition then ends the outer loop.
                    bool isCalibrated = ShowInputSwitchActionInfoDialog(pstpvm);

                     if (  isCalibrated && IsValidTestData(pstpvm, _ActionedPressureSwitchTestPanels) && _ActionedPressureSwitchTestPanels.Count == this.UUTTestPanels.Count)
                     {
                         break;
                     }
                     else
                     {
                        // Otherwise the panel's switch state is reset and low-speed control
                        // resumes so the next action can be caught.
                        ResetSwitchStatus(pstpvm);

                        if (isEnableLowSpeedControl)
                        {
                            ContinueLowSpeedControl(pc);
                        }

                        System.Threading.Thread.Sleep(100);
                     }
                }
            } while (!(_ActionedPressureSwitchTestPanels.Count == this.UUTTestPanels.Count));

            // Environment readings are stored into the profile only on the normal path; a stop
            // returns earlier.
            Cal2.DataAccess.GlobalDAO.GetEnvironmentRealInfo(this.CalibrationProfile);

            return true;
        }

        /// <summary>
        /// Relies on _ActionedPressureSwitchTestPanels having been created by
        /// ManualProcessWithDifferentialGap. Each panel not yet finished gets the current reference
        /// pressure, defaulting to an Off switch value if it has none, and its dialog is shown. The
        /// loop stops once every panel is finished.
        /// </summary>
        protected override void OpenDataInputPanel()
        {
            Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus testProgramStartupStatus = this.ProgramStatus;
            base.OpenDataInputPanel();

            // The reference pressure is read once, so every panel in this pass gets the same
            // value.
            Cal2.MetrologyBase.Pressure p = this.RealReferencePressure;

            foreach (var item in this.UUTTestPanels)
            {
                PressureSwitchTestPanelViewModel pstpvm = item as PressureSwitchTestPanelViewModel;
                //已在完成队列中则跳过
                if (_ActionedPressureSwitchTestPanels.Contains(pstpvm))
                    continue;

                if (pstpvm.OccurringSwitchValue == null)
                {
                    pstpvm.OccurringSwitchValue = new Cal2.MetrologyBase.Electricity.SwitchValue()
                    {
                        CurrentStatus = Cal2.MetrologyBase.Electricity.SwitchStatus.Off,
                        CurrentStatusL = Cal2.MetrologyBase.Electricity.SwitchStatus.Off,
                    };
                }
                pstpvm.OccurringSwitchValue.ActionPressure2 = p;

                // The switch's current status becomes the panel's first status before its dialog
                // opens.
                pstpvm.FirstSwitchStatus = pstpvm.OccurringSwitchValue.CurrentStatus;

                bool isCalibrated = ShowInputSwitchActionInfoDialog(pstpvm);

                if (isCalibrated)
                {
                    if (IsValidTestData(pstpvm, _ActionedPressureSwitchTestPanels))
                        if (_ActionedPressureSwitchTestPanels.Count == this.UUTTestPanels.Count)
                            break;
                }
                else
                    continue;

            }

            //收集数据状态时恢复原程序状态
            if (this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.CollectingData)
            {
                // The status is restored only if it is CollectingData here; any other status set
                // meanwhile, such as Stopping, is kept.
                this.ProgramStatus = testProgramStartupStatus;
            }
        }
    }
}
