/*
 * Runs one calibration cycle of static pressure error points: an ascending pass over all set
 * points, then a descending pass in reverse order. At each point it drives the pressure controller
 * to the set point, waits until either the controller or the reference reports stable pressure,
 * then opens the data input panel and waits for every UUT panel to confirm a reading. The
 * confirmed reference and UUT values are then written into each UUT's round-trip set-point record
 * and recalculated. Throughout, the shared ProgramStatus is polled so that the UI can stop, pause,
 * redo the current point, or jump to the previous or next point mid-cycle. The index fields, the
 * stroke and the stability flags are published through properties that the rest of the view model
 * reads.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.Views;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.ViewModels
{
    public partial class BloodPressureSimulatorTestProgramViewModel : PressureTestProgramBaseViewModel
    {
		#region Test

        /// <summary>
        /// Returns without collecting when the status is Stopping, when the profile has no points,
        /// when pressure control reports Error, or at any stop check inside the loops. Otherwise it
        /// returns after both strokes have visited every point. Position is tracked by pointIndex,
        /// which is the point's position in the list, and by pointCount, which counts how many
        /// points of the stroke have been handled so far; the navigation commands move both
        /// together.
        /// </summary>
        private void CalibrateIndicatorErrorPointsForCurrentCycle()
        {
            //设置暂停时的状态值
            if (ProgramStatus == TestProgramStatus.Pausing)
            {
                // Pausing is handled before anything else, so that a pause requested between
                // cycles takes effect before the first point is controlled.
                SetPauseStatus();
            }

            //设置急停时的状态值
            if (ProgramStatus == TestProgramStatus.Stopping)
            {
                return;
            }

            // The points come from the static pressure error test item of the blood pressure
            // simulator profile; the same list is walked forward and then backward.
            var calibrationProfile = CalibrationProfile as BloodPressureSimulatorCalibrationProfile;
            var pointInfos = calibrationProfile.TestItemOfStaticPressureError.Points;
            if (pointInfos == null)
            {
                // A profile without a point list gives an empty cycle; no stroke is run and no
                // data is touched.
                return;
            }

            // Ascending always runs before descending. The descending shortcut below copies
            // ascending values, so it relies on this order.
            var strokes = new[] { TestStroke.Asc, TestStroke.Desc };

            for (int strokeIndex = 0; strokeIndex < strokes.Length; strokeIndex++)
            {
                TestStroke stroke = strokes[strokeIndex]; 
                // CurrStroke is set before any point of the stroke is processed, so code that
                // reads it during the stroke sees the right direction.
                CurrStroke = stroke;

                int pointCount = 0;
                // Ascending starts one before index 0 and descending starts one past the last
                // index, because each iteration moves the index before using it.
                int pointIndex = -1;
                if (stroke == TestStroke.Desc)
                {
                    // 对于DescendingStroke，从后向前把所有点测完
                    pointIndex = pointInfos.Count;
                }

                // pointCount is incremented before the comparison, so the body runs Count times
                // unless the navigation branches below lower pointCount to repeat or revisit
                // points.
                while ((pointCount = pointCount + 1) <= pointInfos.Count)
                {
                    if (stroke == TestStroke.Asc)
                    {
                        // Ascending: index 0 has no previous point and the last index has no next
                        // point. With 4 points at index 0, previous is false and next is true.
                        pointIndex++;
                        _CanCalPreviousPoint = pointIndex > 0;
                        _CanCalNextPoint = pointIndex < pointInfos.Count - 1;
                    }
                    else
                    {
                        // Descending walks from high to low index, so the "previous" point is the
                        // higher index and the "next" point is the lower one. The flags are
                        // mirrored to match.
                        pointIndex--;
                        _CanCalPreviousPoint = pointIndex < pointInfos.Count - 1;
                        _CanCalNextPoint = pointIndex > 0;
                    }

                    // The PointIndex property, not the local variable, feeds the record index
                    // formula used below. It is therefore refreshed on every iteration, including
                    // after a back-step.
                    PointIndex = pointIndex;

                    // Refreshes the toolbar with the item name, the DUT unit and the current
                    // point's binding set point before control starts.
                    UcBloodTestStationPointToolbarViewModel.Updata(calibrationProfile.TestItemOfStaticPressureError.TestItemName, DUTUnit.ToString(),
                        "", "", "", false, "", true, pointInfos[pointIndex].BindingSetPoint);

                    // 如果是过亚量程的情况下，到第二个下行点，且在第一个上行点采集之后，自动为下行点赋值。
                    if (stroke == TestStroke.Desc && pointCount == 1 && !calibrationProfile.IsOverPressure && ProgramStatus != TestProgramStatus.CalPreviousPoint)
                    {
                        // The first descending point is the top of the range, which was just
                        // measured as the last ascending point. When the profile is not
                        // over-pressure and the user did not navigate back into it, each UUT's
                        // descending values are copied from its ascending values instead of
                        // controlling and collecting again.
                        for (var j = 0; j < UUTTestPanels.Count; j++)
                        {
                            // Records are laid out point-major with cycles next to each other, and
                            // CycleIndex is offset by one. With PointIndex 2, CycleCount 3 and
                            // CycleIndex 1, the index is 2*3+1-1 = 6.
                            var roundTripSetPointData = GetRoundTripSetPointData(UUTTestPanels[j].UUTTestData, PointIndex * CycleCount + CycleIndex - 1);
                            roundTripSetPointData.DescRefValue = roundTripSetPointData.AscRefValue;
                            roundTripSetPointData.DescRefValueString = DecimalDigitsRound.Round(roundTripSetPointData.DescRefValue, roundTripSetPointData.TestData.ReferenceDecimalDigits);
                            roundTripSetPointData.DescUUTValue = roundTripSetPointData.AscUUTValue;
                            roundTripSetPointData.DescUUTValueString = DecimalDigitsRound.Round(roundTripSetPointData.DescUUTValue, roundTripSetPointData.TestData.UUTDecimalDigits);

                            // Called after the values are assigned and before Calculate, in the
                            // same order as the normal write-back at the end of the loop.
                            roundTripSetPointData.AssignmentData();

                            roundTripSetPointData.Calculate();

                            // The descending copy is stamped as finished at the moment of copying,
                            // because no separate measurement takes place.
                            roundTripSetPointData.FinishTestDate = DateTime.Now;
                        }
                    }
                    else
                    {
                        //设置暂停时的状态值
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            // Status is checked again for every point, so pause and stop requests
                            // take effect between points as well as at the start of the cycle.
                            SetPauseStatus();
                        }

                        //设置急停时的状态值
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }

                        //开启数据输入界面
                        if (CalibrationProfile.IsReferenceJudgeStable)
                        {
                            // With a real, non-virtual device in use, the input panel is closed
                            // while pressure is controlled. It is reopened only when collection
                            // starts. Which device counts depends on whether the reference judges
                            // stability.
                            if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                                IsOpenDataInputPanel = false;
                        }
                        else
                        {
                            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                                IsOpenDataInputPanel = false;

                        }
                        //正在校准
                        PressureControllerControlState = false;
                        // Both flags are cleared so that the waits below cannot pass on stale
                        // stability from the previous point.
                        PressureControllerStableState = false;
                        ProgramStatus = TestProgramStatus.Calibrating;

                        //当前检测点
                        CurrentSetPoint = pointInfos[pointIndex];
                        // The manual control target is the set point shifted by
                        // ManualControlPressureDiff; the manual panel itself is hidden.
                        ManualControlPressureValue = CurrentSetPoint.SetPoint + ManualControlPressureDiff;

                        IsShowManualControlPressurePanel = false;

                        // Resets the counter that is kept for the current point.
                        testPointCount = 0;

                        //试验的类型
                        for (var j = 0; j < UUTTestPanels.Count; j++)
                        {
                            // Focusing has to run on the UI dispatcher. The same input box
                            // receives focus once per panel, so with several UUTs this is repeated
                            // with no other effect.
                            DispatcherInvoke(new Action(() => 
                            {
                                var bloodpressureStationView = MyWindow as BloodPressureSimulatorTestProgramStationView;
                                bloodpressureStationView.ucCalDataInput.TxtDataInputPanelFocus.Focus();
                                FocusManager.SetFocusedElement(bloodpressureStationView.DataInputFlyout, bloodpressureStationView.ucCalDataInput.TxtDataInputPanelFocus);
                            }));

                            // Every panel starts unconfirmed with its value defaulted to the set
                            // point. The collection wait later blocks until all of them are
                            // confirmed again.
                            UUTTestPanels[j].IsConfirmUUTValue = false;
                             UUTTestPanels[j].UUTValue = CurrentSetPoint.SetPoint;
                        }
                        for (var j = 0; j < UUTTestPanels.Count; j++)
                        {
                            // Binds each panel to its record for this point and cycle using the
                            // same index formula.
                            UUTTestPanels[j].SelectedPressureSetPointData = GetRoundTripSetPointData(UUTTestPanels[j].UUTTestData, PointIndex * CycleCount + CycleIndex - 1);
                            
                            if (stroke == TestStroke.Asc)
                            {
                                // The start time is stamped only on the ascending pass, so a
                                // record's start covers both strokes; the finish time is cleared
                                // until a value is written.
                                UUTTestPanels[j].SelectedPressureSetPointData.StartTestDate = DateTime.Now;
                                UUTTestPanels[j].SelectedPressureSetPointData.FinishTestDate = default(DateTime?);
                            }
                        }

                        //设备求解
                        GetWorkingSolutionDevice(CurrentSetPoint);
                        // With a virtual reference there is no live reading, so the displayed
                        // reference pressure is seeded with the nominal set point.
                        if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                        {
                            RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);
                        }

                        //压力控制器控制算法
                        //控制到指定压力点
                        var targetPressure = new Pressure(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit.Name);
                        // The target is built in the profile range's unit. Skip moves to the next
                        // point without collecting, and Error abandons the whole cycle.
                        var controlStatus = ExecuteControlPressure(targetPressure, 200);

                        if (controlStatus == ControlPressureStatus.Skip)
                        {
                            // continue skips collection; the loop header advances to the next
                            // point in the stroke direction.
                            continue;
                        }
                        if (controlStatus == ControlPressureStatus.Error)
                        {
                            return;
                        }

                        // NaN marks "not yet set", so the first UUT's tolerance always seeds both
                        // the minimum and the maximum.
                        double tmpReferenceAbsTolerance = double.NaN;
                        double tmpReferenceAbsTolerance_Max = double.NaN;
                        //到目标压力之后，开始判定是否采集，或者输入
                        PressureRange referencePressureRange = PressureRange.Empty;

                        //torleranceMin
                        for (var j = 0; j < UUTTestPanels.Count; j++)
                        {
                            // Takes the tightest and loosest tolerance over all UUTs at this set
                            // point. With tolerances 0.5, 0.3 and 0.8, the minimum is 0.3 and the
                            // maximum is 0.8. The range kept is the last panel's range.
                            var uutInfo = UUTTestPanels[j].UUTInfo as BloodPressureSimulatorInfo;
                            referencePressureRange = uutInfo.Range;
                            var tmpValue = uutInfo.GetTolerance(CurrentSetPoint.SetPoint, double.NaN);
                            if (double.IsNaN(tmpReferenceAbsTolerance) || tmpReferenceAbsTolerance > tmpValue)
                                tmpReferenceAbsTolerance = tmpValue;
                            if (double.IsNaN(tmpReferenceAbsTolerance_Max) || tmpReferenceAbsTolerance_Max < tmpValue)
                                tmpReferenceAbsTolerance_Max = tmpValue;
                        }
                        //Control Reference Only, While Indicator controller isn't Stable, to Continue Waiting
                        //To Stable Reference at least "3" Times
                        var currentRetryTimes = 0;
                        // Set when stability is lost during the post-stability delay, which makes
                        // the whole wait run again.
                        var isRetryFromReferenceInstance = false;

                        do
                        {

                            // Without reference judging, stability comes from the controller's own
                            // stable flag. With it, stability comes from collected reference data.
                            // In both modes the wait is skipped entirely for a missing or virtual
                            // device.
                            if (!CalibrationProfile.IsReferenceJudgeStable)
                            {
                                if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                                {
                                    // Counts consecutive stable readings of the controller,
                                    // starting from zero for each wait.
                                    currentRetryTimes = 0;
                                    var instrument = WorkingPressureController;
                                    do
                                    {
                                        if (ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return;
                                        }
                                        if (ProgramStatus == TestProgramStatus.Pausing
                                                || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                                || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData)
                                        {
                                            // Any user navigation or a switch into collecting ends
                                            // the wait early. The status checks after the outer
                                            // loop then decide what happens.
                                            break;
                                        }
                                        // 等待过程中，如果切换压力单位，显示仪器的压力会自动转换单位。但是current压力还是老的压力。导致判定假稳。
                                        DispatcherSleeper.Sleep(0.1);
                                        // A single snapshot is used for the checks below, so one
                                        // iteration sees a consistent reading.
                                        var realControllerValue = RealControllerValue;
                                        // In a do-while, continue jumps to the loop condition. A
                                        // null or faulted reading therefore keeps waiting without
                                        // changing the counter.
                                        if (realControllerValue == null) continue;

                                        if (realControllerValue.IsFault)
                                        {
                                            continue;
                                        }
                                        // 如果实际为输出模式，将界面的标志为设置为输出模式，否则只能控制一次。
                                        if (realControllerValue.ControlMode == PressureControlMode.Control ||
                                            realControllerValue.ControlMode == PressureControlMode.Vent)
                                        {
                                            // Seeing the device in control or vent mode marks it
                                            // as actively controlling, so the UI flag follows the
                                            // real mode.
                                            PressureControllerControlState = true;
                                        }

                                        if (!realControllerValue.StableState)
                                        {
                                            // Any unstable reading resets the run, so the exit
                                            // needs three stable readings in a row. That is about
                                            // 0.3 s at the 0.1 s poll rate.
                                            currentRetryTimes = 0;
                                        }
                                        else
                                        {
                                            currentRetryTimes++;
                                        }
                                        PressureControllerStableState = realControllerValue.StableState;

                                    }
                                    // Leaves only when the latest reading is stable, at least
                                    // three consecutive stable polls have been seen, and the
                                    // reference is within the loosest UUT tolerance of the set
                                    // point.
                                    while (RealControllerValue == null || !RealControllerValue.StableState ||
                                            currentRetryTimes < 3 || !IsReferencePressureCloseToCurrentSetPoint(tmpReferenceAbsTolerance_Max));
                                }
                            }
                            else
                            {
                                if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                                {
                                    // The stability band is a percentage of the last UUT's range
                                    // span. A span of 300 with StabilityParameter 0.05 gives 300 *
                                    // 0.0005 = 0.15.
                                    double referenceAbsTolerance = referencePressureRange.GetSpan() * (CalibrationProfile.StabilityParameter * 0.01);
                                    // A new collector is created for each point, so samples from
                                    // the previous point never count toward this one's stability.
                                    BalanceInstance = new DataCollector(referenceAbsTolerance, CalibrationProfile.LimitDataSize, new TimeSpan(0, 0, CalibrationProfile.LimitCollectionTime));
                                    
                                    do
                                    {
                                        if (ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return;
                                        }
                                        if (ProgramStatus == TestProgramStatus.Pausing
                                            || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                            || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData)
                                        {
                                            break;
                                        }

                                        // 等待过程中，如果切换压力单位，显示仪器的压力会自动转换单位。但是current压力还是老的压力。导致判定假稳。
                                        DispatcherSleeper.Sleep(0.1);
                                        var realControllerValue = RealControllerValue;

                                        if (realControllerValue == null) continue;

                                        if (realControllerValue.IsFault)
                                        {
                                            continue;
                                        }
                                        // 如果实际为输出模式，将界面的标志为设置为输出模式，否则只能控制一次。
                                        if (realControllerValue.ControlMode == PressureControlMode.Control ||
                                            realControllerValue.ControlMode == PressureControlMode.Control)
                                        {
                                            PressureControllerControlState = true;
                                        }
                                        // Stability here is judged on the reference data against
                                        // the tightest UUT tolerance, not on the controller's own
                                        // flag.
                                        PressureControllerStableState = IsStableByReferenceJudge(tmpReferenceAbsTolerance);
                                    }
                                    // Leaves once reference-judged stability holds and the
                                    // reference is within the loosest UUT tolerance of the set
                                    // point.
                                    while (RealControllerValue == null || !PressureControllerStableState || 
                                            RealControllerValue == null || !IsReferencePressureCloseToCurrentSetPoint(tmpReferenceAbsTolerance_Max));
                                }
                            }


                            // Cleared before each pass, so the outer loop repeats only when the
                            // delay below sets it again.
                            isRetryFromReferenceInstance = false;
                            ////To Stable Reference at least "3" Times
                            if (PressureControllerStableState)
                            {
                                //到稳定之后进行延迟处理
                                if (!CalibrationProfile.IsReferenceJudgeStable)
                                {
                                    // A zero or negative delay means no settling time: the thread
                                    // only yields and pumps pending dispatcher work once.
                                    if (GlobalParam.Instance.DelayAfterStablity <= 0)
                                    {
                                        Thread.Sleep(0);
                                        Dispatcher.CurrentDispatcher.DoEvents();
                                    }
                                    else
                                    {
                                        // Waits DelayAfterStablity seconds after stability while
                                        // pumping the dispatcher about every 30 ms. It still
                                        // honours stop and navigation requests.
                                        var startTime = DateTime.Now;
                                        do
                                        {
                                            if (ProgramStatus == TestProgramStatus.Stopping)
                                            {
                                                return;
                                            }
                                            if (ProgramStatus == TestProgramStatus.Pausing
                                                || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                                || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData)
                                            {
                                                break;
                                            }
                                            Thread.Sleep(0);
                                            Thread.Sleep(30);

                                            Dispatcher.CurrentDispatcher.DoEvents();
                                            //修改设定压力点后等待几分钟,有个设定压力点的过场时间。如果实际压力点还未达该点就记录了数据
                                            //如果在过程中设备的稳定性发生改变,则退回到第一个while循环,否则直接退出。
                                            if (!RealControllerValue.StableState)
                                            {
                                                // Losing stability during the delay restarts the
                                                // whole stability wait rather than collecting on a
                                                // pressure that is still moving.
                                                isRetryFromReferenceInstance = true;
                                                PressureControllerStableState = RealControllerValue.StableState;
                                                break;
                                            }
                                        }
                                        while ((DateTime.Now - startTime).TotalSeconds < GlobalParam.Instance.DelayAfterStablity);
                                    }
                                }
                            }
                            else
                            {
                                //用户停止则退出方法，恢复初始状态
                                while (ProgramStatus != TestProgramStatus.Stopping && ProgramStatus != TestProgramStatus.Pausing
                                    && ProgramStatus != TestProgramStatus.RedoCalCurrentPoint && ProgramStatus != TestProgramStatus.CalPreviousPoint
                                    && ProgramStatus != TestProgramStatus.CalNextPoint && ProgramStatus != TestProgramStatus.CollectingData)
                                {
                                    // Reached when no stability was reached, for example a missing
                                    // or virtual device. With no real device to wait on, it breaks
                                    // at once and moves on to collection.
                                    if (!CalibrationProfile.IsReferenceJudgeStable)
                                    {
                                        if (WorkingPressureController == null || WorkingPressureController.CommInstance == null || WorkingPressureController.CommInstance.IsVirtualed)
                                        {
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        if (WorkingReference == null || WorkingReference.CommInstance == null || WorkingReference.CommInstance.IsVirtualed)
                                        {
                                            break;
                                        }
                                    }


                                    // Otherwise it idles at 0.2 s intervals until the user stops,
                                    // pauses, navigates or starts collecting.
                                    DispatcherSleeper.Sleep(0.2);
                                    continue;
                                }
                            }
                        }
                        while (isRetryFromReferenceInstance);

                        // The status is read again after the wait because any of the loops above
                        // may have been left through a user request.
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                        // Pause and redo step both counters back by one, so that the loop header
                        // returns to the same point. Ascending at index 3 becomes 2, then the
                        // header advances it back to 3.
                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            //退回当前检测点
                            if (stroke == TestStroke.Asc)
                                pointIndex--;
                            else pointIndex++;

                            pointCount--;
                            continue;
                        }
                        // The loop header advances to the next point and this point is left
                        // uncollected.
                        if (ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                            //采集当前数据，下一个点
                            continue;
                        }
                        if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            //采集当前数据，上一个点
                            if (stroke == TestStroke.Asc)
                            {
                                if (pointIndex > 0)
                                {
                                    // Stepping back by two lets the header's single advance land
                                    // on the previous point. Ascending index 3 and count 4 become
                                    // 1 and 2, then 2 and 3. At the first point of the stroke, the
                                    // request falls through to collection instead.
                                    pointIndex -= 2;
                                    pointCount -= 2;
                                    continue;
                                }
                            }
                            else if (pointIndex < pointInfos.Count - 1)
                            {
                                pointIndex += 2;
                                pointCount -= 2;
                                continue;
                            }
                        }
                        #region Collect Data, While In Normal State
                        //数据采集
                        if (ProgramStatus != TestProgramStatus.CollectingData)
                        {
                            // Confirmations are cleared only when collection starts fresh. If the
                            // status was already CollectingData, readings confirmed earlier are
                            // kept.
                            for (var j = 0; j < UUTTestPanels.Count; j++)
                            {
                                UUTTestPanels[j].IsConfirmUUTValue = false;
                            }
                        }

                        // Setting CollectingData here makes the stability loops above break at
                        // once if this point is entered again.
                        ProgramStatus = TestProgramStatus.CollectingData;

                        // The flag is forced to false for every UUT below, so the input panel
                        // always opens.
                        var isAllUUTInputed = true;
                        for (var j = 0; j < UUTTestPanels.Count; j++)
                        {
                            var singleUUTTestPanel = UUTTestPanels[j] as BloodPressureSimulatorTestPanelViewModel;

                            // Fetches this point's record, which may already hold values from an
                            // earlier visit.
                            var ccuPoint = GetRoundTripSetPointData(UUTTestPanels[j].UUTTestData, PointIndex * CycleCount + CycleIndex - 1);

                            // Defaults the reading to the set point, then replaces it with a
                            // stored value if one exists.
                            singleUUTTestPanel.UUTValue = CurrentSetPoint.SetPoint;
                            // 取待测量的显示精度。
                            int dataDigits = DecimalDigitsRound.GetDataDigits((singleUUTTestPanel.UUTInfo as BloodPressureSimulatorInfo).Resolution);

                            isAllUUTInputed = false;
                            if (stroke == TestStroke.Asc)
                            {
                                if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                                {
                                    // The reference reading is shared, so only the first UUT sets
                                    // it. It uses the stored reference value for this stroke, or
                                    // the set point when none is stored yet.
                                    if (j == 0)
                                    {
                                        RealReferencePressure = double.IsNaN(ccuPoint.AscRefValue) ?
                                                                    new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) :
                                                                    new Pressure(ccuPoint.AscRefValue, CurrentSetPoint.Unit);
                                    }
                                }

                                // A value stored from an earlier visit is shown again, so
                                // revisiting a point keeps the previous entry.
                                if (!double.IsNaN(ccuPoint.AscUUTValue))
                                {
                                    singleUUTTestPanel.UUTValue = ccuPoint.AscUUTValue;
                                }
                            }
                            else
                            {
                                if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                                {
                                    if (j == 0)
                                    {
                                        RealReferencePressure = double.IsNaN(ccuPoint.DescRefValue) ?
                                                                    new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) :
                                                                    new Pressure(ccuPoint.DescRefValue, CurrentSetPoint.Unit);
                                    }
                                }

                                if (!double.IsNaN(ccuPoint.DescUUTValue))
                                {
                                    singleUUTTestPanel.UUTValue = ccuPoint.DescUUTValue;
                                }
                            }

                            if (!string.IsNullOrEmpty(singleUUTTestPanel.DutStaticPressureInputUnit) &&
                                !singleUUTTestPanel.DutStaticPressureInputUnit.Equals(DUTUnit.ToString()))
                            {
                                // When a panel enters values in a unit other than the DUT unit,
                                // the displayed value is converted and rounded to the digits of
                                // the UUT resolution. With a resolution of 0.01, two digits are
                                // kept.
                                var currentPressure = UnitConverter.TransferUnit(singleUUTTestPanel.UUTValue, DUTUnit,
                                    Unit.GetUnit(singleUUTTestPanel.DutStaticPressureInputUnit));
                                
                                singleUUTTestPanel.DutStaticPressureInputValue = DecimalDigitsRound.RoundDouble(currentPressure, dataDigits);
                            }
                            else
                            {
                                // When the units match, or no input unit is set, the value is
                                // shown unchanged.
                                singleUUTTestPanel.DutStaticPressureInputValue = singleUUTTestPanel.UUTValue;
                            }
                        }

                        if (!isAllUUTInputed)
                        {
                            // The panel is initialised before it is opened, so it shows the values
                            // just prepared.
                            InitDataInputPanel();
                            IsOpenDataInputPanel = true;
                        }

                        // Polls every 0.2 s until every panel is confirmed. Meanwhile it keeps the
                        // control and stability flags updated for display.
                        isAllUUTInputed = true;
                        do
                        {
                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return;
                            }
                            if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                                // Leaving here skips the confirmation check. The status checks
                                // below then route the point.
                                break;
                            }
                            // 等待过程中，如果切换压力单位，显示仪器的压力会自动转换单位。但是current压力还是老的压力。导致判定假稳。
                            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                // Only a live, non-faulted reading in control mode marks the
                                // controller as controlling.
                                if (RealControllerValue != null && !RealControllerValue.IsFault)
                                {
                                    if (RealControllerValue.ControlMode == PressureControlMode.Control)
                                    {
                                        PressureControllerControlState = true;
                                    }
                                }
                            }
                            if (!CalibrationProfile.IsReferenceJudgeStable)
                            {
                                // 如果采集参考压力源值
                                if (RealControllerValue != null)
                                    PressureControllerStableState = RealControllerValue.StableState;
                            }
                            else
                            {
                                // Reference-judged stability is read only when a collector exists;
                                // one is created only during the reference wait above.
                                if (BalanceInstance != null)
                                    PressureControllerStableState = IsStableByReferenceJudge(tmpReferenceAbsTolerance);
                            }
                            
                            DispatcherSleeper.Sleep(0.2);

                            isAllUUTInputed = true;
                            // One unconfirmed panel is enough to keep waiting.
                            for (var j = 0; j < UUTTestPanels.Count; j++)
                            {
                                if (!UUTTestPanels[j].IsConfirmUUTValue)
                                {
                                    isAllUUTInputed = false;
                                    break;
                                }
                            }
                        }
                        while (isAllUUTInputed == false);
                        //添加环境实测值
                        GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);
                        #endregion

                        // The environment reading is recorded after the wait even when it was left
                        // by navigation. Pause or redo then repeats this point by the same
                        // back-step as above.
                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            //退回当前检测点
                            if (stroke == TestStroke.Asc)
                                pointIndex--;
                            else pointIndex++;

                            pointCount--;
                            continue;
                        }
                        // The reading is confirmed but not written, and the header moves on to the
                        // next point.
                        if (ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                            //采集当前数据，下一个点
                            continue;
                        }
                        // The same two-step back move is used as before; at the first point of the
                        // stroke, the confirmed values are written instead.
                        if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            //采集当前数据，上一个点
                            if (stroke == TestStroke.Asc)
                            {
                                if (pointIndex > 0)
                                {
                                    pointIndex -= 2;
                                    pointCount -= 2;
                                    continue;
                                }
                            }
                            else if (pointIndex < pointInfos.Count - 1)
                            {
                                pointIndex += 2;
                                pointCount -= 2;
                                continue;
                            }
                        }

                        // Writes the confirmed readings into each UUT's record for this point and
                        // cycle. The stroke decides whether the ascending or descending fields are
                        // filled.
                        for (var j = 0; j < UUTTestPanels.Count; j++)
                        {
                            var roundTripSetPointData = GetRoundTripSetPointData(UUTTestPanels[j].UUTTestData, PointIndex * CycleCount + CycleIndex - 1); 

                            if (stroke == TestStroke.Asc)
                            {
                                // Every UUT receives the same shared reference pressure together
                                // with its own confirmed UUT value. Each is rounded to its own
                                // configured number of digits.
                                roundTripSetPointData.AscRefValue = RealReferencePressure.P;
                                roundTripSetPointData.AscRefValueString = DecimalDigitsRound.Round(roundTripSetPointData.AscRefValue, roundTripSetPointData.TestData.ReferenceDecimalDigits);
                                roundTripSetPointData.AscUUTValue = UUTTestPanels[j].UUTValue;
                                roundTripSetPointData.AscUUTValueString = DecimalDigitsRound.Round(roundTripSetPointData.AscUUTValue, roundTripSetPointData.TestData.UUTDecimalDigits);
                            }
                            else
                            {
                                // Descending values go into their own fields, so the ascending
                                // values for this point stay intact.
                                roundTripSetPointData.DescRefValue = RealReferencePressure.P;
                                roundTripSetPointData.DescRefValueString = DecimalDigitsRound.Round(roundTripSetPointData.DescRefValue, roundTripSetPointData.TestData.ReferenceDecimalDigits);
                                roundTripSetPointData.DescUUTValue = UUTTestPanels[j].UUTValue;
                                roundTripSetPointData.DescUUTValueString = DecimalDigitsRound.Round(roundTripSetPointData.DescUUTValue, roundTripSetPointData.TestData.UUTDecimalDigits);
                            }

                            // AssignmentData runs before Calculate, in the same order as in the
                            // descending shortcut.
                            roundTripSetPointData.AssignmentData();

                            roundTripSetPointData.Calculate();

                            // The finish time is updated on each stroke, so after the descending
                            // pass it marks the end of the round trip.
                            roundTripSetPointData.FinishTestDate = DateTime.Now;                                
                        }
                    }
                }
            }
        }
        #endregion
    }
}
