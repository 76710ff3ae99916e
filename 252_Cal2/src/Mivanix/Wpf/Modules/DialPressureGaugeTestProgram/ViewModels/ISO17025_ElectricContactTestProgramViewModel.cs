/*
 * Runs one calibration cycle of an electric-contact pressure gauge test over a slice of the
 * profile's points, for every gauge panel at once. It makes an ascending pass and, unless the
 * profile is one-way, a descending pass. At each point it drives the pressure controller to the
 * set point or waits for the reference to settle near it, then gathers gauge readings either by
 * automatic reading or by manual entry. The reference and gauge values go into each panel's test
 * data at [PointIndex][CycleIndex - 1] and are calculated there. ProgramStatus, which the UI also
 * changes, is polled throughout: Stopping ends the cycle, while pause, redo, previous and next
 * move the stpi and pointLoopCount counters to repeat, step back or go on.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    public partial class ISO17025_ElectricContactTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        #region Methods

        /// <summary>
        /// Blocks until every point in the range is handled or the status says stop, polling and
        /// sleeping all the way. startPointIndex and endpointIndex pick the points from the
        /// profile; when start is greater than end, the local index runs backwards through the
        /// stored data. isNegative only matters for a compound range, where it chooses which half's
        /// over-pressure flag decides whether the top descending point is measured or copied.
        /// </summary>
        private void CalibratePointsForCurrentCycle(int startPointIndex, int endpointIndex, bool isNegative = false)
        {
            //执行暂停状态
            if (ProgramStatus == TestProgramStatus.Pausing)
            {
                // A pending pause is handled before any work. A stop request then ends the cycle
                // before any point data is touched.
                SetPauseStatus();
            }

            if (ProgramStatus == TestProgramStatus.Stopping)
            {
                return;
            }

            var calProfile = CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile;
            // The profile is cast without a check, so this method assumes an electric-contact
            // profile. A null point list ends the cycle quietly. An empty list runs each stroke's
            // while loop zero times.
            ObservableCollection<CalibrationPointInfo> points = calProfile.GetPoints(startPointIndex, endpointIndex);

            //设置为空时返回
            if (points == null)
            {
                return;
            }

            //获取测试方向
            TestStroke[] tss = null;
            // One-way division gives a single stroke that holds the enum's default value, so only
            // one pass runs. Otherwise the ascending pass always comes before the descending one.
            if (calProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
            {
                tss = new TestStroke[1];
            }
            else
            {
                tss = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };
            }

            for (int testStrokeIndex = 0; testStrokeIndex < tss.Length; testStrokeIndex++)
            {
                TestStroke ts = tss[testStrokeIndex];
                // CurrStroke exposes the active direction to the rest of the view model while this
                // pass runs.
                CurrStroke = ts;

                //实际设定点的循环次数
                int pointLoopCount = 0;

                //设置点的循环
                int stpi = -1;
                // stpi starts just outside the list so the first step lands on the first point of
                // the stroke. Ascending goes from -1 to 0; descending goes from Count to Count -
                // 1.
                if (ts == TestStroke.Desc)
                {
                    stpi = points.Count;
                }

                // pointLoopCount counts handled points, not loop passes. Every repeat or step-back
                // rewinds it together with stpi, so the stroke still ends after Count points are
                // counted. For example, with 5 points, a redo at the third point takes the count
                // from 3 back to 2, and the next pass makes it 3 again.
                while ((++pointLoopCount) <= points.Count)
                {
                    if (ts == TestStroke.Asc)
                    {
                        stpi++;
                        // In the ascending stroke, stepping back is only allowed from the second
                        // point on.
                        _CanCalPreviousPoint = stpi > 0;
                        _CanCalNextPoint = stpi < points.Count;
                    }
                    else
                    {
                        //如果设置双向相同就不进行降压校准
                        if (DefaultDescEqualAsc)
                        {
                            // When descending readings default to the ascending ones, the whole
                            // descending stroke is skipped. Storing an ascending point already
                            // copies its values into the descending fields.
                            break;
                        }

                        stpi--;
                        // In the descending stroke, stepping back means moving up again, so it is
                        // not allowed on the first descending point.
                        _CanCalPreviousPoint = stpi < points.Count - 1;
                        _CanCalNextPoint = stpi >= 0;
                    }

                    // Turns the local index into the row of the test data. For example, with start
                    // 0 and end 4, stpi 2 gives row 2. With start 5 and end 2, stpi 1 gives row 4,
                    // so reversed ranges are stored from the top down.
                    PointIndex = startPointIndex > endpointIndex ? startPointIndex - stpi : stpi + startPointIndex;

                        //降压第一点（满量程点）直接沿用升压数据
                        if (ts == TestStroke.Desc && pointLoopCount == 1 &&
                            ((!calProfile.IsOverPressure && !calProfile.IsComRange) ||
                             (calProfile.IsComRange &&
                              ((!calProfile.IsOverPressure2 && isNegative) || (!calProfile.IsOverPressure && !isNegative)))) && (ProgramStatus!=TestProgramStatus.CalPreviousPoint))
                    {
                        // The first descending point is reused from the ascending data rather than
                        // measured. This happens only when no over-pressure step applies to the
                        // range or half being run, and only if the user did not just step back
                        // onto it; stepping back makes it a real measurement.
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            var dpgTestData = UUTTestPanels[i].UUTTestData as ISO17025_DialPressureGauge_TestData;
                            // CycleIndex is 1-based, so cycle 1 is stored in column 0 of the
                            // point's row.
                            var setpointData = dpgTestData.PressureDataFinalResult[PointIndex][CycleIndex - 1];
                            setpointData.DescRefValue = setpointData.AscRefValue;

                            if (CalibrationProfile.IsTapping)
                            {
                                // With tapping, both tapped and not-tapped ascending readings are
                                // mirrored into the descending fields.
                                setpointData.DescNotTappedValue = setpointData.AscNotTappedValue;
                                setpointData.DescTappedValue = setpointData.AscTappedValue;
                            }
                            else
                            {
                                    var asetpointData = setpointData;
                                    // Without tapping, the single tapped ascending reading is used
                                    // for the not-tapped ascending reading and for both descending
                                    // readings.
                                    setpointData.AscNotTappedValue = setpointData.DescTappedValue = setpointData.AscTappedValue;
                                    var dsetpointData = asetpointData;
                                    dsetpointData.DescNotTappedValue = setpointData.AscTappedValue;
                            }
                            // Values are assigned before Calculate so the calculation sees the
                            // copied readings. The finish date marks the point as done without any
                            // pressure being applied.
                            setpointData.AssignmentData();
                            //计算
                            setpointData.Calculate();
                            setpointData.FinishTestDate = DateTime.Now;
                        }
                    }
                    else
                    {
                        // The manual input panel is closed while a real device handles the point.
                        // The device that counts is the controller when the controller judges
                        // stability, and the reference otherwise. With virtual devices the panel
                        // state is left as it is.
                        if (!CalibrationProfile.IsReferenceJudgeStable)
                        {
                            if (WorkingPressureController != null)
                            {
                                if (WorkingPressureController.CommInstance != null)
                                {
                                    if (!WorkingPressureController.CommInstance.IsVirtualed)
                                    {
                                        IsOpenDataInputPanel = false;
                                    }
                                }
                            }
                        }
                        else //支持自动比对下监视计必须有效否则才是手动录入点
                        {
                            if (WorkingReference != null)
                            {
                                if (WorkingReference.CommInstance != null)
                                {
                                    if (!WorkingReference.CommInstance.IsVirtualed)
                                    {
                                        IsOpenDataInputPanel = false;
                                    }
                                }
                            }
                        }

                        //显示当前校准设定点
                        PressureControllerControlState = PressureControllerStableState = false;

                        //执行暂停状态
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            // A second pause and stop check runs after the indicators reset, just
                            // before the status moves to Calibrating.
                            SetPauseStatus();
                        }

                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }

                        // From here the point is in progress. CurrentSetPoint is the list entry at
                        // stpi, not at PointIndex.
                        ProgramStatus = TestProgramStatus.Calibrating;
                        CurrentSetPoint = points[stpi];
                        //手动控压指定的压力值
                        ManualControlPressureValue = CurrentSetPoint.SetPoint + ManualControlPressureDiff;
                        // The manual pressure panel stays hidden until stabilisation ends. The
                        // manual target is set just above as the set point plus
                        // ManualControlPressureDiff.
                        IsShowManualControlPressurePanel = false;
                        // Clears the per-point counter used elsewhere in the view model.
                        testPointCount = 0;

                        //20130103 Dial表控压修改
                        DialControlSetPoint = CurrentSetPoint.SetPoint;

                        //初始化UUTValue
                        if (WorkingReference == null || WorkingReference.CommInstance == null || !WorkingReference.CommInstance.IsVirtualed)
                        {
                            // With a real or missing reference, each panel's readings are reset to
                            // the set point rounded to the gauge's resolution, and the entry
                            // strings are emptied. Confirmations are cleared so the later wait
                            // loop needs a fresh confirm from every panel.
                            for (int i = 0; i < UUTTestPanels.Count; i++)
                            {
                                //清除UUT确认状态
                                UUTTestPanels[i].IsConfirmUUTValue = false;
                                    var uutInfo = UUTTestPanels[i].UUTInfo as ElectricContactPressureGaugeInfo;
                                    double v =
                                    DecimalDigitsRound.RoundDoubleDataByResolution(CurrentSetPoint.SetPoint, uutInfo.Resolution,
                                                                                      GlobalParam.Instance.DialPressureGauge
                                                                                                 .DefaultEstimatedAccuracy);
                                    (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).UUTValue = v;
                                    (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).NotTappedUUTValue = v;
                                    (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).TappedUUTValue = v;
                                    (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).NotTappedUUTValueString =
                                        "";
                                    (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).TappedUUTValueString =
                                        "";
                                    (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).DescNotTappedUUTValueString =
                                        "";
                                    (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).DescTappedUUTValueString =
                                        "";
                            }
                        }

                        //设定器和设定值
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            var dpgTestData = UUTTestPanels[i].UUTTestData as ISO17025_DialPressureGauge_TestData;
                            // Each panel's selection points at the same cell that will receive
                            // this point's results, so the UI shows the row being measured.
                            UUTTestPanels[i].SelectedPressureSetPointData = dpgTestData.PressureDataFinalResult[PointIndex][CycleIndex - 1];

                            //记录开始时间
                            if (ts == TestStroke.Asc)
                            {
                                // Only the ascending pass stamps the start time and clears the
                                // finish time. The descending pass keeps the ascending start, so
                                // one record spans both strokes.
                                UUTTestPanels[i].SelectedPressureSetPointData.StartTestDate = DateTime.Now;
                                UUTTestPanels[i].SelectedPressureSetPointData.FinishTestDate = null;
                            }
                        }

                        //将工作压力标准器输出设定值
                        GetWorkingSolutionDevice(CurrentSetPoint);
                        //在虚拟标准器状态时，设定参考压力为实际目标压力
                        if (WorkingReference != null && WorkingReference.CommInstance != null &&
                            WorkingReference.CommInstance.IsVirtualed)
                        {
                            // With a virtual reference there is no measured pressure, so the
                            // reference reading is taken as the set point itself.
                            RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);
                        }

                        //执行暂停状态
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            // A pause here repeats the same point. Stepping stpi and
                            // pointLoopCount back by one is undone by the next pass's increments,
                            // so the same index and count come round again.
                            if (ts == TestStroke.Asc) stpi--;
                            else stpi++;
                            pointLoopCount--;
                            continue;
                        }

                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }

                        //设定压力值
                        if ((WorkingPressureController != null) && (!WorkingPressureController.CommInstance.IsVirtualed))
                        {
                            // The target is built in the range unit of the profile, and the
                            // controller is asked to reach it before any stability wait.
                            var pressure = new Pressure(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit.Name);

                            //等待控制到设定点正负3%范围之内
                            try
                            {
                                SetTargetPressure(pressure);
                            }
                            catch (PressureControllerSetPressureException ex)
                            {
                                // Only the out-of-range control failure offers to skip the point. Answering
                                // No ends the cycle, and any other failure type propagates.
                                if (ex.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange)
                                {
                                    // res stays None unless the question returns a result. Only an
                                    // explicit Yes skips the point; any other answer ends the
                                    // cycle.
                                    var res = MessageBoxResult.None;
                                    DispatcherInvoke(new Action(() =>
                                        {
                                            string message = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");

                                            res = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
                                        }));
                                    if (res == MessageBoxResult.Yes)
                                    {
                                        // Skipping works because stpi has already moved to this
                                        // point and the counters are not rewound. The next pass
                                        // takes the following point, and this point's stored
                                        // readings stay as they were.
                                        continue;
                                    }

                                    return;
                                }
                                throw ex;
                            }

                            // After one second, a single direct read of the controller fills
                            // RealControllerValue. The polling loops below then have a value at
                            // once.
                            Thread.Sleep(1000);

                            //同意合格给控压设备刷新一次数据
                            var tmpValue = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                            // The live pressure is converted into the profile's range unit so
                            // later comparisons with the set point use one unit.
                            tmpValue.CurrentPressure = new Pressure(
                                UnitConverter.TransferUnit(tmpValue.CurrentPressure.P,
                                                           tmpValue.CurrentPressure.Unit,
                                                           CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);
                            RealControllerValue = tmpValue;
                        }

                        //所有被检表在当前点的最小及最大允差
                        double tmp2AccuracyAll = double.NaN;
                        double tmp2AccuracyAllMax = double.NaN;
                        // Finds the tightest and loosest tolerance across all gauges at this set
                        // point, with NaN meaning "not set yet". For example, tolerances of 0.16,
                        // 0.25 and 0.1 give a minimum of 0.1, used for stability, and a maximum of
                        // 0.25, used for closeness to the set point.
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                                var uutInfo = UUTTestPanels[i].UUTInfo as ElectricContactPressureGaugeInfo;
                                var uutAccuracy = uutInfo.GetTolerance(CurrentSetPoint.SetPoint, double.NaN);
                            if (double.IsNaN(tmp2AccuracyAll) || tmp2AccuracyAll > uutAccuracy) tmp2AccuracyAll = uutAccuracy;
                            if (double.IsNaN(tmp2AccuracyAllMax) || tmp2AccuracyAllMax < uutAccuracy) tmp2AccuracyAllMax = uutAccuracy;
                        }
                        // Set by the dwell loop when pressure drifts out of stability. Setting it
                        // makes the whole stabilisation wait run again.
                        bool stableRetestState = false;
                        do
                        {
                            //使用参考压力源进行压力稳定性判断

                            if (!CalibrationProfile.IsReferenceJudgeStable)
                            {
                                if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                                {
                                    // Counts consecutive stable readings. Any unstable reading
                                    // sets it back to zero.
                                    int stableCount = 0;
                                    do
                                    {
                                        if (ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return;
                                        }

                                        // Leaves the wait when the user pauses, redoes, steps back
                                        // or forward, or when data collection has already started.
                                        // The status dispatch after stabilisation then decides
                                        // what to do.
                                        if (!(ProgramStatus != TestProgramStatus.Pausing && ProgramStatus != TestProgramStatus.RedoCalCurrentPoint &&
                                            ProgramStatus != TestProgramStatus.CalPreviousPoint && ProgramStatus != TestProgramStatus.CalNextPoint) || ProgramStatus == TestProgramStatus.CollectingData)
                                        {
                                            break;
                                        }

                                        //等待进入稳定状态

                                        Cal2.Util.DispatcherSleeper.Sleep(0.1);

                                        if (RealControllerValue != null)
                                        {
                                            //校准仪主机故障时不更新状态
                                            if (RealControllerValue.IsFault)
                                            {
                                                // In a do-while, continue jumps to the loop
                                                // condition. A fault therefore leaves the indicators
                                                // and the counter unchanged but can still end the
                                                // wait if the last reading met it.
                                                continue;
                                            }

                                            if (RealControllerValue.ControlMode == PressureControlMode.Control ||
                                                RealControllerValue.ControlMode == PressureControlMode.Control)
                                            {
                                                // The control indicator is only turned on in this
                                                // loop, never cleared. It was reset to false when
                                                // the point began.
                                                PressureControllerControlState = true;
                                            }

                                            // Stability needs three stable polls in a row. At 0.1
                                            // s per poll, that is about 0.3 s of steady readings;
                                            // one unstable reading starts the count again.
                                            if (!RealControllerValue.StableState)
                                                stableCount = 0;
                                            else
                                                stableCount++;

                                            PressureControllerStableState = RealControllerValue.StableState;
                                        }
                                    }
                                    while (RealControllerValue == null || !RealControllerValue.StableState || stableCount < 3);
                                }
                            }
                            else //使用监视计在比对压力设备需要等待
                            {
                                // Reference-judged stability runs only against a real reference. A
                                // virtual or missing reference goes straight on with the stable
                                // flag still false.
                                if (WorkingReference != null && WorkingReference.CommInstance != null &&
                                                !WorkingReference.CommInstance.IsVirtualed)
                                {
                                    do
                                    {
                                        if (ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return;
                                        }

                                        if (!(ProgramStatus != TestProgramStatus.Pausing && ProgramStatus != TestProgramStatus.RedoCalCurrentPoint &&
                                            ProgramStatus != TestProgramStatus.CalPreviousPoint && ProgramStatus != TestProgramStatus.CalNextPoint) || ProgramStatus == TestProgramStatus.CollectingData)
                                        {
                                            break;
                                        }

                                        //等待进入稳定状态

                                        Cal2.Util.DispatcherSleeper.Sleep(0.1);

                                        if (RealControllerValue != null)
                                        {
                                            //校准仪主机故障时不更新状态
                                            if (RealControllerValue.IsFault)
                                            {
                                                continue;
                                            }

                                            if (RealControllerValue.ControlMode == PressureControlMode.Control ||
                                                RealControllerValue.ControlMode == PressureControlMode.Control)
                                            {
                                                PressureControllerControlState = true;
                                            }

                                            // While the reference approaches the set point, the
                                            // stable indicator is held false. The loop ends once
                                            // the reference is within the loosest gauge tolerance.
                                            PressureControllerStableState = false;
                                        }
                                    }
                                    while (RealControllerValue == null || !IsReferencePressureCloseToCurrentSetPoint(tmp2AccuracyAllMax));

                                    // 初始化预热稳定数据收集器
                                    BalanceInstance = new DataCollector(tmp2AccuracyAll / CalibrationProfile.Stability,
                                                                        CalibrationProfile.LimitCountCapacity,
                                                                        new TimeSpan(0, 0, CalibrationProfile.LimitTimeCapacity));

                                    // Before this loop a new collector is built. Its first
                                    // argument is the tightest tolerance divided by the profile's
                                    // Stability; its count and time limits come from the profile,
                                    // the time in whole seconds. For example, a tolerance of 0.1
                                    // and a Stability of 10 give 0.01.
                                    do
                                    {
                                        if (ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return;
                                        }

                                        if (!(ProgramStatus != TestProgramStatus.Pausing && ProgramStatus != TestProgramStatus.RedoCalCurrentPoint &&
                                            ProgramStatus != TestProgramStatus.CalPreviousPoint && ProgramStatus != TestProgramStatus.CalNextPoint) || ProgramStatus == TestProgramStatus.CollectingData)
                                        {
                                            break;
                                        }

                                        //等待进入稳定状态

                                        Cal2.Util.DispatcherSleeper.Sleep(0.1);

                                        if (RealControllerValue != null)
                                        {
                                            //校准仪主机故障时不更新状态
                                            if (RealControllerValue.IsFault)
                                            {
                                                continue;
                                            }

                                            if (RealControllerValue.ControlMode == PressureControlMode.Control ||
                                                RealControllerValue.ControlMode == PressureControlMode.Control)
                                            {
                                                PressureControllerControlState = true;
                                            }

                                            // Stability is judged from the reference against the
                                            // tightest tolerance, and the loop waits until that
                                            // judgement is true.
                                            PressureControllerStableState = IsStableByReferenceJudge(tmp2AccuracyAll);
                                        }
                                    }
                                    while (RealControllerValue == null || PressureControllerStableState == false);
                                }
                            }

                            //进入稳定时将dwell time设置为稳定等待时间
                            stableRetestState = false;
                            // The dwell after stability applies only when the controller judged
                            // stability. Reference-judged points go straight to data collection.
                            if (PressureControllerStableState)
                            {
                                //等待进入稳定状态后的等待时间
                                if (!CalibrationProfile.IsReferenceJudgeStable)
                                {
                                    // With no dwell configured, it only yields and pumps the
                                    // dispatcher once.
                                    if (GlobalParam.Instance.DelayAfterStablity <= 0)
                                    {
                                        Thread.Sleep(0);
                                        DispatcherExtensions.DoEvents(Dispatcher.CurrentDispatcher);
                                    }
                                    else
                                    {
                                        // The dwell runs in 30 ms steps for DelayAfterStablity
                                        // seconds. Every step checks the status and the
                                        // controller's stable flag.
                                        var t = DateTime.Now;
                                        TimeSpan tmpSpan;
                                        do
                                        {
                                            if (ProgramStatus == TestProgramStatus.Stopping)
                                            {
                                                return;
                                            }

                                            if (!(ProgramStatus != TestProgramStatus.Pausing && ProgramStatus != TestProgramStatus.RedoCalCurrentPoint &&
                                                 ProgramStatus != TestProgramStatus.CalPreviousPoint && ProgramStatus != TestProgramStatus.CalNextPoint) || ProgramStatus == TestProgramStatus.CollectingData)
                                            {
                                                break;
                                            }

                                            Thread.Sleep(0);
                                            Thread.Sleep(30);
                                            DispatcherExtensions.DoEvents(Dispatcher.CurrentDispatcher);

                                            //如果延时等待时间已经稳定不住则再稳定等待一次
                                            if (!RealControllerValue.StableState)
                                            {
                                                // Losing stability during the dwell clears the
                                                // stable indicator and sends the outer loop back to
                                                // wait for stability again.
                                                stableRetestState = true;
                                                PressureControllerStableState = RealControllerValue.StableState;
                                                break;
                                            }

                                            // Elapsed time is measured from the dwell start, so a
                                            // dwell of 2 seconds ends on the first check at or
                                            // past 2 s.
                                            tmpSpan = DateTime.Now - t;
                                        }
                                        while (tmpSpan.TotalSeconds < GlobalParam.Instance.DelayAfterStablity);
                                    }
                                }
                            }
                            else
                            {
                                // Reached when stability was never reached, for example because of
                                // virtual devices or a status interruption. With instrument
                                // recognition on, it waits in 200 ms steps until the status
                                // changes.
                                while (ProgramStatus != TestProgramStatus.Stopping && ProgramStatus != TestProgramStatus.Pausing && ProgramStatus != TestProgramStatus.RedoCalCurrentPoint &&
                                      ProgramStatus != TestProgramStatus.CalPreviousPoint && ProgramStatus != TestProgramStatus.CalNextPoint && ProgramStatus != TestProgramStatus.CollectingData)
                                {
                                    // For manual entry, a virtual or missing device means there is
                                    // nothing to wait for. The loop ends at once and the point
                                    // goes straight to data entry.
                                    if (!EnabledInstrumentReconginer)
                                    {
                                        if (!CalibrationProfile.IsReferenceJudgeStable)
                                        {
                                            if (WorkingPressureController == null || WorkingPressureController.CommInstance == null ||
                                                WorkingPressureController.CommInstance.IsVirtualed)
                                            {
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            if (WorkingReference == null || WorkingReference.CommInstance == null ||
                                                 WorkingReference.CommInstance.IsVirtualed)
                                            {
                                                break;
                                            }
                                        }
                                    }

                                    Thread.Sleep(200);
                                }
                            }
                        } while (stableRetestState);

                        //执行暂停状态
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                        else if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            // Pause or redo after stabilisation repeats this point from the start,
                            // including setting pressure again.
                            if (ts == TestStroke.Asc)  stpi--;
                            else stpi++;
                            pointLoopCount--;
                            continue;
                        }
                        else if (ProgramStatus == TestProgramStatus.CalNextPoint)
                        { }
                        else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            // Stepping back moves stpi two places against the stroke, and the
                            // loop's own step brings it one forward. For example, ascending stpi 3
                            // becomes 1 and then 2, and pointLoopCount 4 becomes 2 and then 3. At
                            // the first point of the stroke there is nothing to go back to, so the
                            // current point is collected.
                            if (ts == TestStroke.Asc)
                            {
                                if (stpi > 0)
                                {
                                    stpi = stpi - 2;
                                    pointLoopCount -= 2;
                                    continue;
                                }
                            }
                            else
                            {
                                if (stpi < points.Count - 1)
                                {
                                    stpi = stpi + 2;
                                    pointLoopCount -= 2;
                                    continue;
                                }
                            }
                        }

                        //清除UUT确认状态
                        if (ProgramStatus != TestProgramStatus.CollectingData)
                        {
                            // If the status is already CollectingData, earlier confirmations are
                            // kept so the point can be accepted without confirming again.
                            for (int i = 0; i < UUTTestPanels.Count; i++)
                            {
                                UUTTestPanels[i].IsConfirmUUTValue = false;
                            }
                        }

                        //进入收集数据状态
                        ProgramStatus = TestProgramStatus.CollectingData;

                        //显示手动控压面板
                        ShowManualControlPressurePanelForReverseCalibration();

                        #region 20130103 Dial表控压修改
                        //初始化UUTValue
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                                // Each panel's reading starts at the set point rounded to the
                                // gauge resolution. Stored readings that are not NaN then replace
                                // it, so a revisited point shows its earlier values.
                                var uutInfo = UUTTestPanels[i].UUTInfo as ElectricContactPressureGaugeInfo;
                                double v =
                                    DecimalDigitsRound.RoundDoubleDataByResolution(CurrentSetPoint.SetPoint, uutInfo.Resolution,
                                                                                   GlobalParam.Instance.DialPressureGauge.
                                                                                       DefaultEstimatedAccuracy);
                            var pgTestData = UUTTestPanels[i].UUTTestData as ISO17025_DialPressureGauge_TestData;
                            // The same cell that the results will be written to is read here for
                            // its earlier values.
                            var setpointData = pgTestData.PressureDataFinalResult[PointIndex][CycleIndex - 1];
                            (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).UUTValue = v;
                            (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).NotTappedUUTValue = v;
                            (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).TappedUUTValue = v;
                            if (ts == TestStroke.Asc)
                            {
                                if ((WorkingReference != null && WorkingReference.CommInstance != null &&
                                     WorkingReference.CommInstance.IsVirtualed))
                                {
                                    if (i == 0)
                                    {
                                        // With a virtual reference, the first panel's stored
                                        // reference value, or the set point if none is stored,
                                        // becomes the reference shown. Later panels do not change
                                        // it.
                                        RealReferencePressure = double.IsNaN(setpointData.AscRefValue)
                                                                    ? new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit)
                                                                    : new Pressure(setpointData.AscRefValue, CurrentSetPoint.Unit);
                                    }
                                }
                                if (CalibrationProfile.IsTapping)
                                {
                                    // With tapping, the two ascending readings prefill separately.
                                    // Without it, only the tapped value is used as the single
                                    // reading.
                                    if (!double.IsNaN(setpointData.AscNotTappedValue))
                                        (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).NotTappedUUTValue =
                                        setpointData.AscNotTappedValue;
                                    if (!double.IsNaN(setpointData.AscTappedValue))
                                        (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).TappedUUTValue =
                                        setpointData.AscTappedValue;
                                }
                                else
                                {
                                    if (!double.IsNaN(setpointData.AscTappedValue))
                                        (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).UUTValue =
                                        setpointData.AscTappedValue;
                                }

                            }
                            else
                            {
                                if ((WorkingReference != null && WorkingReference.CommInstance != null &&
                                     WorkingReference.CommInstance.IsVirtualed))
                                {
                                    if (i == 0)
                                    {
                                        RealReferencePressure = double.IsNaN(setpointData.DescRefValue)
                                                                    ? new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit)
                                                                    : new Pressure(setpointData.DescRefValue, CurrentSetPoint.Unit);
                                    }
                                }

                                if (CalibrationProfile.IsTapping)
                                {
                                    // Descending prefill falls back to the ascending reading when
                                    // no descending value exists yet. The gauge then starts from
                                    // what it read on the way up.
                                    if (!double.IsNaN(setpointData.DescNotTappedValue))
                                        (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).NotTappedUUTValue =
                                        setpointData.DescNotTappedValue;
                                    else if (!double.IsNaN(setpointData.AscNotTappedValue))
                                        (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).NotTappedUUTValue =
                                        setpointData.AscNotTappedValue;
                                    if (!double.IsNaN(setpointData.DescTappedValue))
                                        (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).TappedUUTValue =
                                        setpointData.DescTappedValue;
                                    else if (!double.IsNaN(setpointData.AscTappedValue))
                                        (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).TappedUUTValue =
                                        setpointData.AscTappedValue;
                                }
                                else
                                {
                                    if (!double.IsNaN(setpointData.DescTappedValue))
                                        (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).UUTValue =
                                        setpointData.DescTappedValue;
                                    else if (!double.IsNaN(setpointData.AscTappedValue))
                                        (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).UUTValue =
                                        setpointData.AscTappedValue;
                                }
                            }

                            // In DUT targeting, the gauge reading is fixed at the rounded value
                            // and shown as text using the test data's decimal digits. This happens
                            // when the reference is virtual or the method is plain DUTTargeting;
                            // DUTTargetingWithFix with a real reference leaves the strings as they
                            // are.
                            if (calProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix ||
                                calProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting)
                            {
                                // 虚拟比对状态或自动追踪下固定显示设定点
                                if ((WorkingReference != null && WorkingReference.CommInstance != null &&
                                    WorkingReference.CommInstance.IsVirtualed)
                                    || CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting)
                                {
                                    if (CalibrationProfile.IsTapping)
                                    {
                                        (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).NotTappedUUTValueString =
                                    DecimalDigitsRound.Round((UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).NotTappedUUTValue,
                                                             UUTTestPanels[i].UUTTestData.UUTDecimalDigits);
                                        (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).TappedUUTValueString =
                                           DecimalDigitsRound.Round((UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).TappedUUTValue,
                                                             UUTTestPanels[i].UUTTestData.UUTDecimalDigits);
                                    }
                                    else
                                        (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).TappedUUTValueString =
                                            DecimalDigitsRound.Round((UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).UUTValue,
                                                                 UUTTestPanels[i].UUTTestData.UUTDecimalDigits);
                                }
                            }
                        }
                        #endregion


                        //如果仪表未连接则使用手动输入
                        if (!EnabledInstrumentReconginer)
                        {
                            // Without instrument recognition, readings are typed in. The dial
                            // control is initialised before the input panel opens.
                            InitDialControl();
                            IsOpenDataInputPanel = true;
                        }
                        //否则尝试自动采集示值
                        else
                        {
                            // With instrument recognition, readings are taken automatically, and
                            // the wait below still needs each panel's confirmation.
                            AutoReadUUTValue();
                        }

                        //等待确认状态
                        bool allIsConfirmDataInput = true;
                        // Waits in 0.2 s steps until every panel has confirmed its reading, while
                        // keeping the control and stable indicators current. With no panels, it
                        // ends after one pass.
                        do
                        {
                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return;
                            }

                            //如果上一点确认过来那么该点没有确认状态继续收集数据
                            if (ProgramStatus == TestProgramStatus.Pausing
                                || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                || ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                                break;
                            }

                            // Only a real controller can turn the control indicator on during data
                            // entry, and faulted readings are ignored.
                            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                //如果仍然稳定则改变为已控制状态
                                if (RealControllerValue != null && !RealControllerValue.IsFault)
                                {
                                    if (RealControllerValue.ControlMode == PressureControlMode.Control)
                                    {
                                        PressureControllerControlState = true;
                                    }
                                }
                            }

                            // The stable indicator follows the same judge used for stabilisation:
                            // the controller's own flag, or the reference collector when one was
                            // built for this point.
                            if (!CalibrationProfile.IsReferenceJudgeStable)
                            {
                                if (RealControllerValue != null)
                                    PressureControllerStableState = RealControllerValue.StableState;
                            }
                            else //支持比对判断稳定时
                            {
                                if (BalanceInstance != null)
                                    PressureControllerStableState = IsStableByReferenceJudge(tmp2AccuracyAll);
                            }

                            Cal2.Util.DispatcherSleeper.Sleep(0.2);
                            // Assumes all panels are confirmed until one is found unconfirmed. One
                            // unconfirmed panel keeps the loop going.
                            allIsConfirmDataInput = true;
                            for (int i = 0; i < UUTTestPanels.Count; i++)
                            {
                                if (!UUTTestPanels[i].IsConfirmUUTValue)
                                {
                                    allIsConfirmDataInput = false;
                                    break;
                                }
                            }
                        } while (!allIsConfirmDataInput);

                        //读取环境条件
                        GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);

                        //执行暂停状态
                        if (ProgramStatus == TestProgramStatus.Pausing
                                || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            // Environment conditions are read even for a point that is then
                            // repeated. Pause or redo here repeats the point after data entry.
                            if (ts == TestStroke.Asc) stpi--;
                            else stpi++;
                            pointLoopCount--;
                            continue;
                        }
                        else if (ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                            // Going to the next point runs its confirmation step, then falls
                            // through so this point's readings are still stored.
                            GoNextPointConfirmDataInput(ts);
                        }
                        else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            if (ts == TestStroke.Asc)
                            {
                                if (stpi > 0)
                                {
                                    // Stepping back after data entry discards the readings shown
                                    // for this point. It uses the same two-step rewind, and at the
                                    // first point of the stroke it falls through to storing.
                                    stpi = stpi - 2;
                                    pointLoopCount -= 2;
                                    continue;
                                }
                            }
                            else
                            {
                                if (stpi < points.Count - 1)
                                {
                                    stpi = stpi + 2;
                                    pointLoopCount -= 2;
                                    continue;
                                }
                            }
                        }

                        // Writes the final readings into each panel's cell and recalculates. This
                        // is the only place where measured, not copied, values reach the test
                        // data.
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            var pgTestData = UUTTestPanels[i].UUTTestData as ISO17025_DialPressureGauge_TestData;
                            var setpointData = pgTestData.PressureDataFinalResult[PointIndex][CycleIndex - 1];

                            if (ts == TestStroke.Asc)
                            {
                                // DUTTargetingWithFix records the set point as the reference
                                // value. The other methods record the reference pressure read at
                                // the moment of storing.
                                if (calProfile.CalibrationMethod != PressureCalibrationMethod.DUTTargetingWithFix)
                                {
                                    setpointData.AscRefValue = RealReferencePressure.P;
                                }
                                else
                                {
                                    setpointData.AscRefValue = CurrentSetPoint.SetPoint;
                                }

                                if (CalibrationProfile.IsTapping)
                                {
                                    setpointData.AscNotTappedValue = (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).
                                        NotTappedUUTValue;
                                    setpointData.AscTappedValue = (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).
                                        TappedUUTValue;
                                }
                                else
                                {
                                    // Without tapping, the one reading fills both the tapped and
                                    // not-tapped ascending fields, so calculations that expect
                                    // both still have values.
                                    var aSetpointData = setpointData;
                                    setpointData.AscTappedValue =
                                       (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).UUTValue;
                                    aSetpointData.AscNotTappedValue = setpointData.AscTappedValue;
                                }

                                // When descending defaults to ascending, the ascending values are
                                // copied into the descending fields now, because the descending
                                // stroke will not run.
                                if (DefaultDescEqualAsc)
                                {
                                    setpointData.DescRefValue = setpointData.AscRefValue;
                                    if (CalibrationProfile.IsTapping)
                                    {
                                        setpointData.DescNotTappedValue = setpointData.AscNotTappedValue;
                                        setpointData.DescTappedValue = setpointData.AscTappedValue;
                                    }
                                    else
                                    {
                                        var dSetpointData = setpointData;
                                        setpointData.DescTappedValue = setpointData.AscTappedValue;
                                        dSetpointData.DescNotTappedValue = setpointData.AscTappedValue;
                                    }
                                }
                            }
                            else
                            {
                                if (calProfile.CalibrationMethod != PressureCalibrationMethod.DUTTargetingWithFix)
                                {
                                    setpointData.DescRefValue = RealReferencePressure.P;
                                }
                                else
                                {
                                    setpointData.DescRefValue = CurrentSetPoint.SetPoint;
                                }

                                if (CalibrationProfile.IsTapping)
                                {
                                    setpointData.DescNotTappedValue = (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).
                                        NotTappedUUTValue;
                                    setpointData.DescTappedValue = (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).
                                        TappedUUTValue;
                                }
                                else
                                {
                                    var dSetpointData = setpointData;
                                    setpointData.DescTappedValue =
                                       (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).UUTValue;
                                    dSetpointData.DescNotTappedValue = setpointData.DescTappedValue;
                                }
                            }
                            // Values are assigned before Calculate. The finish time is stamped on
                            // every store, so the descending store gives the final finish time of
                            // a two-way point.
                            setpointData.AssignmentData();
                            //计算
                            setpointData.Calculate();
                            setpointData.FinishTestDate = DateTime.Now;

                        }

                        // Over-pressure is only checked after an ascending point of a two-way
                        // profile is stored, using the global row index. The profile decides
                        // whether that row needs it before the next point.
                        if ((ts == TestStroke.Asc) && (calProfile.DivisionMethod != CalibrationPointDivisionMethod.OneWay))
                        {
                            //如果设置了起始压力则在上升点前且是第一级那么要执行起始压力切换
                            if (CalibrationProfile.RequiredExecuteOverPressureOfJJG(PointIndex))
                            {
                                ExecuteOverPressure();
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
