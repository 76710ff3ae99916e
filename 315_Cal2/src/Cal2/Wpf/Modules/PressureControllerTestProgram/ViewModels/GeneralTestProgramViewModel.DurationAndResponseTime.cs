/*
 * Runs two measurement passes for a pressure controller under test. The first measures how long
 * its controlled pressure stays within the reading tolerance, capped at 2 minutes. The second
 * measures how long it takes to go from one step value to the next and settle there. Each pass
 * visits the profile's points on an ascending stroke and then a descending one, and shares
 * view-model state with other code: CurrentSetPoint, PointIndex, the DUT state flags and the data
 * collectors. Every wait polls ProgramStatus, so stop, pause, redo, previous-point and next-point
 * requests made elsewhere can interrupt a point. Results go into the JJG1107_2015_TestData
 * set-point lists at PointIndex, and InitializeTestItemStatus must clear the shared flags before
 * each point.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Business.Base;
using Cal2.Util;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.DomainModel.TestConfiguration;


namespace Cal2.Wpf.Modules.PressureControllerTestProgram.ViewModels
{
    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        #region Test Methods
        /// <summary>
        /// 校准平衡
        /// </summary>
        /// <param name="startPointIndex">起始点</param>
        /// <param name="endpointIndex">终止点</param>
        private void CalibrateStableDurationTimePointsForCurrentCycle(int startPointIndex, int endpointIndex)
        {
            // A pause already requested before the pass starts is handed to SetPauseStatus first;
            // a stop then ends the pass before any point or data is touched.
            if (ProgramStatus == TestProgramStatus.Pausing)
            {
                SetPauseStatus();
            }
            if (ProgramStatus == TestProgramStatus.Stopping)
            {
                return;
            }
            // These `as` casts are used without null checks below, so the method needs the panel
            // and profile to hold exactly these types.
            JJG1107_2015_TestData uutTestData = DUTTestPanel.UUTTestData as JJG1107_2015_TestData;
            PressureControllerInfo dutInfo = DUTTestPanel.UUTInfo as PressureControllerInfo;
            // This one tolerance is used twice: as the band for the balance collector and as the
            // largest max-min spread allowed during the two-minute stability watch.
            double dutReadingTolerance = uutTestData.ToleranceOfReading;//被检设备的测量误差.
            PressureControllerCalibrationProfile profile = CalibrationProfile as PressureControllerCalibrationProfile;
            // Only the stable-duration test item's points between the two indices are used; a null
            // list ends the pass quietly.
            var pointList = profile.GetPoints(profile.TestItemOfStableDurationTime, startPointIndex, endpointIndex);
            if (pointList == null) return;
            // Every point is measured on the rising stroke first and then on the falling stroke.
            TestStroke[] strokeList = new TestStroke[]{ TestStroke.Asc, TestStroke.Desc };
            foreach (TestStroke stroke in strokeList)
            {
                CurrStroke = stroke;
                // i counts visits from 1 to Count, while index is the position in pointList; on
                // Desc it starts at Count so the first decrement lands on the last point. With
                // Count 3, Asc visits indexes 0,1,2 and Desc visits 2,1,0.
                int i = 0;
                int index = -1;
                if (stroke == TestStroke.Desc)
                {
                    index = pointList.Count;
                }
                // The navigation branches below change i and index together, so the loop still
                // ends after Count visits counted from wherever navigation left it.
                while (++i <= pointList.Count) //控制压力，压力到点、稳定、判断是否稳定......C&D
                {
                    if (stroke == TestStroke.Asc)
                    {
                        index++;
                        // These flags tell the operator whether moving back or forward is
                        // possible; on Asc, "previous" means a lower index.
                        _CanCalPreviousPoint = index > 0;
                        _CanCalNextPoint = index < pointList.Count - 1;
                    }
                    else
                    {
                        index--;
                        // On the falling stroke the direction flips, so "previous" is a higher
                        // index and "next" a lower one.
                        _CanCalPreviousPoint = index < pointList.Count - 1;
                        _CanCalNextPoint = index > 0;
                    }
                    // Turns the local index into a position in the full set-point data list. Start
                    // 5, end 2, index 1 gives 4; start 2, end 5, index 1 gives 3.
                    PointIndex = (startPointIndex > endpointIndex) ? startPointIndex - index : index + startPointIndex;
                    // Clears elapsed times, state flags and min/max before each point, so none of
                    // the waits below can finish on values from the last point.
                    InitializeTestItemStatus();
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                    // Setting Calibrating here replaces any navigation or redo request left over
                    // from the last point before the waits start checking ProgramStatus.
                    ProgramStatus = TestProgramStatus.Calibrating;
                    // The first Desc point is the same pointList entry as the last Asc point.
                    // Unless the profile asks for overpressure, it is not measured again; the
                    // rising result is copied instead.
                    if (stroke == TestStroke.Desc && i == 1 && !profile.IsOverPressure)
                    {
                        if (profile.TestItemOfStableDurationTime.IsShowTestItem)
                        {
                            PCStableDurationTimeSetPointData setPointData = uutTestData.StableDurationTimeSetPointDataList[PointIndex];
                            setPointData.DescStableDurationTime = setPointData.AscStableDurationTime;
                            // The display string is kept in step with the copied number at 2
                            // decimals.
                            setPointData.DescStableDurationTimeString = DecimalDigitsRound.Round(setPointData.DescStableDurationTime, 2);
                        }
                    }
                    else
                    {
                        CurrentSetPoint = pointList[index];
                        // Resets the shared test counter and operator confirmation so this point
                        // starts unconfirmed.
                        testPointCount = 0;//测试次数归位
                        DUTTestPanel.IsConfirmUUTValue = false;//清除确认信息
                        DUTTestPanel.UUTValue = CurrentSetPoint.SetPoint;
                        // Only this stroke's result for the point is cleared, so a measured Asc
                        // value survives the Desc visit.
                        uutTestData.StableDurationTimeSetPointDataList[PointIndex].ClearTestData(stroke);
                        DUTTestPanel.SelectedStableDurationTimeSetPointData = uutTestData.StableDurationTimeSetPointDataList[PointIndex];
                        GetWorkingSolutionDevice(CurrentSetPoint);

                        // The control start time is taken before the pressure command is sent, so
                        // the command time counts as part of control.
                        DUTControlStartTime = DateTime.Now;
                        Pressure setpointPress = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);
                        //压力源控制压力并等待压力到点
                        if (DUTPressureController != null && DUTPressureController.CommInstance != null && !DUTPressureController.CommInstance.IsVirtualed)
                        {
                            // Skip jumps to the next point and leaves this stroke's data cleared;
                            // Error abandons the whole pass.
                            var status = DUTControlPressure(setpointPress, 1000);
                            if (status == ControlPressureStatus.Skip)
                            {
                                continue;
                            }
                            if (status == ControlPressureStatus.Error) return;
                            // A successful command counts as the controller now controlling.
                            DUTPressureControllerControlState = true;
                        }
                        else
                        {
                            //虚拟控制
                            while (true)
                            {
                                // The virtual wait ends on any stop, pause, redo, navigation or
                                // CollectingData request; that status is acted on only after the
                                // stability wait below.
                                if (ProgramStatus == TestProgramStatus.Stopping
                                || ProgramStatus == TestProgramStatus.Pausing
                                || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                || ProgramStatus == TestProgramStatus.CalNextPoint
                                || ProgramStatus == TestProgramStatus.CollectingData) break;
                                // For a virtual device, only the control-state flag set by other
                                // code ends the wait.
                                if (DUTPressureControllerControlState)//虚拟设备默认已稳定到设定点
                                {
                                    break;
                                }
                                // Polls every 0.2 s while control has not been confirmed.
                                DispatcherSleeper.Sleep(0.2);
                            }
                        }

                        // IsReachedSetpoint is cleared here and read in the loop below, so that
                        // loop cannot finish until other code sets it true again.
                        StartCheckStability = true;
                        IsReachedSetpoint = false;
                        //判断压力是到设定点稳定
                        if (DUTPressureController != null && !DUTPressureController.CommInstance.IsVirtualed)
                        {
                            // The collection time is the last TimeSpan argument, so the profile
                            // value is taken as milliseconds.
                            balanceInstance = new DataCollector(
                                dutReadingTolerance,
                                profile.ControlTestItemStableParamOfLimitDataSize,
                                new TimeSpan(0, 0, 0, 0, profile.ControlTestItemStableParamOfLimitCollectionTime));
                            // Counts stable readings in a row; one unstable reading resets it. For
                            // stable, stable, unstable, stable, stable, stable the count goes
                            // 1,2,0,1,2,3, and only the sixth reading can end the wait.
                            int faultInvalidTimes = 0;
                            do
                            {
                                if (ProgramStatus == TestProgramStatus.Stopping
                                    || ProgramStatus == TestProgramStatus.Pausing
                                    || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                    || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                    || ProgramStatus == TestProgramStatus.CalNextPoint
                                    || ProgramStatus == TestProgramStatus.CollectingData) break;
                                // continue in this do-while goes straight to the loop condition,
                                // so a null or faulted reading leaves the counter and state flags
                                // as they were and the wait goes on.
                                DispatcherSleeper.Sleep(0.1);
                                if (DUTRealControllerValue == null) continue;
                                if (DUTRealControllerValue.IsFault) continue;//忽略压控器故障影响
                                if (DUTRealControllerValue.ControlMode == PressureControlMode.Control 
                                    || DUTRealControllerValue.ControlMode == PressureControlMode.Control)
                                {
                                    // A reading in Control mode sets the control state again, even
                                    // if it was cleared meanwhile.
                                    DUTPressureControllerControlState = true;
                                }
                                if (!DUTRealControllerValue.StableState)
                                    faultInvalidTimes = 0;//如果曾经不稳定
                                else
                                    faultInvalidTimes++;
                                // Stability needs both the controller's own stable flag and a
                                // stable balance collector.
                                DUTPressureControllerStableState = DUTRealControllerValue.StableState && balanceInstance.IsStable;
                                // Even then it is forced false until the set point has been
                                // reached and DelayCollectSeconds have passed since the collect
                                // delay started.
                                if (!IsReachedSetpoint || DelayCollectElapsedTime.TotalSeconds < DelayCollectSeconds)
                                    DUTPressureControllerStableState = false;
                            } while (DUTRealControllerValue == null || !DUTPressureControllerStableState || faultInvalidTimes < 3);
                        }
                        else
                        {
                            //虚拟控制
                            do
                            {
                                // For a virtual device, this loop waits only for the stable flag
                                // that other code sets, or for a status request.
                                if (ProgramStatus == TestProgramStatus.Stopping
                                    || ProgramStatus == TestProgramStatus.Pausing
                                    || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                    || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                    || ProgramStatus == TestProgramStatus.CalNextPoint
                                    || ProgramStatus == TestProgramStatus.CollectingData) break;
                                // Polls every 0.1 s while the virtual stable flag is still false.
                                DispatcherSleeper.Sleep(0.1);
                            } while (!DUTPressureControllerStableState);//虚拟设备默认已稳定（此时 DUTPressureControllerStableState已为真.）
                        }
                        // Marks when stability was reached, taken after the wait ends for any
                        // reason.
                        DUTStableStartTime = DateTime.Now;

                        // A stop ends the whole pass at once, leaving later points and the Desc
                        // stroke unmeasured.
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                        // Pause or redo moves index and i back by one; execution then carries on
                        // below instead of returning to the loop head.
                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (stroke == TestStroke.Asc) index--; else index++;
                            i--;
                        }
                        else if (ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                            // Next point: the loop's own step moves on, and this point keeps its
                            // cleared data.
                            continue;
                        }
                        else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            // Previous point steps back two so that the loop's increment lands one
                            // before the current point: Asc index 2 becomes 0, then 1. At the
                            // first point nothing changes and the measurement goes on.
                            if (stroke == TestStroke.Asc)
                            {
                                if (index > 0)
                                {
                                    index -= 2;
                                    i -= 2;
                                    continue;
                                }
                            }
                            else
                            {
                                // On Desc, "previous" is the higher index: index 0 becomes 2, then
                                // the loop's decrement gives 1.
                                if (index < pointList.Count - 1)
                                {
                                    index += 2;
                                    i += 2;
                                    continue;
                                }
                            }
                        }

                        // Holds up to 120 readings over 2 minutes; this method adds none itself
                        // and only reads Max, Min and IsFull, while
                        // StartControlStabilityReadingData is switched on here.
                        controlStabilityCollector = new TimeSpanDataCollector(120, new TimeSpan(0, 2, 0));
                        StartControlStabilityReadingData = true;
                        //判断控制是否稳定且压力平衡过（后面通过判断平衡的时间来确定）
                        do
                        {
                            //如果停止、暂停、重新校准、校准上一点和下一点则退出循环
                            if (ProgramStatus == TestProgramStatus.Stopping
                            || ProgramStatus == TestProgramStatus.Pausing
                            || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                            || ProgramStatus == TestProgramStatus.CalPreviousPoint
                            || ProgramStatus == TestProgramStatus.CalNextPoint) break;
                            // This request list has no CollectingData, so that status does not end
                            // the two-minute watch.
                            if (DUTPressureController != null && !DUTPressureController.CommInstance.IsVirtualed)
                            {
                                // On a real device, a full balance collector that is no longer
                                // stable ends the watch early; the elapsed capacity becomes the
                                // duration.
                                if (balanceInstance != null && balanceInstance.IsFull() && !balanceInstance.IsStable)
                                {
                                    break;
                                }
                            }
                            // Losing the stable state also ends the watch, so the recorded
                            // duration is how long stability held.
                            if (!DUTPressureControllerStableState)
                            {
                                break;
                            }
                            // Ends once the spread goes past the tolerance: with tolerance 0.05,
                            // max 100.03 and min 99.97 give 0.06, so the watch stops.
                            if (controlStabilityCollector.Max - controlStabilityCollector.Min > dutReadingTolerance)
                            {
                                break;
                            }
                            DispatcherSleeper.Sleep(0.1);
                        } while (!controlStabilityCollector.IsFull());
                        //释放
                        balanceInstance = null;

                        // Status is checked again after the watch, since it may have changed
                        // during those two minutes.
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                        // Same step back as after the stability wait; the duration write below
                        // still runs afterwards.
                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (stroke == TestStroke.Asc) index--; else index++;
                            i--;
                        }
                        else if (ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                            // Next point again skips writing a result for this point.
                            continue;
                        }
                        else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            // Previous point works the same as after the stability wait: two steps
                            // back so the next increment or decrement lands on the neighbour.
                            if (stroke == TestStroke.Asc)
                            {
                                if (index > 0)
                                {
                                    index -= 2;
                                    i -= 2;
                                    continue;
                                }
                            }
                            else
                            {
                                if (index < pointList.Count - 1)
                                {
                                    index += 2;
                                    i += 2;
                                    continue;
                                }
                            }
                        }

                        //时间可能略少于2分钟
                        if (profile.TestItemOfStableDurationTime.IsShowTestItem)
                        {
                            // The duration is the time the collector covered, in minutes, capped
                            // at 2 and otherwise rounded to 2 decimals: 1.4567 gives 1.46, and
                            // 2.01 gives 2.
                            PCStableDurationTimeSetPointData setPointData = uutTestData.StableDurationTimeSetPointDataList[PointIndex];
                            if (stroke == TestStroke.Asc)
                            {
                                setPointData.AscStableDurationTime = controlStabilityCollector.CurrentTimeCapacity.TotalMinutes >= 2 ? 2 : Math.Round(controlStabilityCollector.CurrentTimeCapacity.TotalMinutes, 2);
                                // The string is rounded through DecimalDigitsRound to match the
                                // stored number.
                                setPointData.AscStableDurationTimeString = DecimalDigitsRound.Round(setPointData.AscStableDurationTime, 2);
                            }
                            else
                            {
                                setPointData.DescStableDurationTime = controlStabilityCollector.CurrentTimeCapacity.TotalMinutes >= 2 ? 2 : Math.Round(controlStabilityCollector.CurrentTimeCapacity.TotalMinutes, 2);
                                setPointData.DescStableDurationTimeString = DecimalDigitsRound.Round(setPointData.DescStableDurationTime, 2);
                            }
                        }

                        // The profile decides per PointIndex whether overpressure follows; the
                        // state is reset first so the overpressure run starts from cleared flags.
                        if (stroke == TestStroke.Asc)//上升点才做一次过压测试即可
                        {
                            if (profile.RequiredExecuteOverPressureOfIndicatorItem(profile.TestItemOfStableDurationTime, PointIndex))
                            {
                                InitializeTestItemStatus();
                                ExecuteDUTOverPressure();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 校准控稳时间（不带测试次数 测试1次）
        /// </summary>
        /// <param name="startPointIndex">起始点</param>
        /// <param name="endpointIndex">终止点</param>
        private void CalibrateControlResponseTimePointsForCurrentCycle(int startPointIndex, int endpointIndex)
        {
            // Same entry handling as the duration pass: pause first, then stop ends before any
            // point.
            if (ProgramStatus == TestProgramStatus.Pausing)
            {
                SetPauseStatus();
            }
            if (ProgramStatus == TestProgramStatus.Stopping)
            {
                return;
            }
            // Same casts and tolerance as the duration pass, used here only for the balance
            // collector.
            JJG1107_2015_TestData uutTestData = DUTTestPanel.UUTTestData as JJG1107_2015_TestData;
            PressureControllerInfo dutInfo = DUTTestPanel.UUTInfo as PressureControllerInfo;
            double dutReadingTolerance = uutTestData.ToleranceOfReading;//被检设备的测量误差.
            PressureControllerCalibrationProfile profile = CalibrationProfile as PressureControllerCalibrationProfile;
            // Points come from the control-response-time test item instead, with the same null
            // handling.
            var pointList = profile.GetPoints(profile.TestItemOfControlResponseTime, startPointIndex, endpointIndex);
            if (pointList == null) return;
            TestStroke[] strokeList = new TestStroke[]{ TestStroke.Asc, TestStroke.Desc };
            foreach (TestStroke stroke in strokeList)
            {
                CurrStroke = stroke;
                // Same visit counter and index as the duration pass: Asc runs 0 to Count-1, Desc
                // runs back down.
                int i = 0;
                int index = -1;
                if (stroke == TestStroke.Desc)
                {
                    index = pointList.Count;
                }
                while (++i <= pointList.Count) //控制压力，压力到点、稳定、判断是否稳定......C&D
                {
                    // False means the timed control step has not started; it becomes true just
                    // before the timed command, so other code can tell positioning from timing.
                    IsControlResponseTimeTestItemControlling = false;//压力发生工作没有执行
                    if (stroke == TestStroke.Asc)
                    {
                        index++;
                        _CanCalPreviousPoint = index > 0;
                        _CanCalNextPoint = index < pointList.Count - 1;
                    }
                    else
                    {
                        index--;
                        _CanCalPreviousPoint = index < pointList.Count - 1;
                        _CanCalNextPoint = index > 0;
                    }
                    // Same mapping from local index to the position in the full data list.
                    PointIndex = (startPointIndex > endpointIndex) ? startPointIndex - index : index + startPointIndex;
                    InitializeTestItemStatus();
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }

                    // Unlike the duration pass, every point is measured on both strokes; there is
                    // no copy for the top point.
                    ProgramStatus = TestProgramStatus.Calibrating;
                    CurrentSetPoint = pointList[index];
                    testPointCount = 0;//测试次数归位
                    DUTTestPanel.IsConfirmUUTValue = false;//清除确认信息
                    // Only this stroke's response time is cleared, and the panel is pointed at
                    // this point's data.
                    uutTestData.ControlResponseTimeSetPointDataList[PointIndex].ClearTestData(stroke);
                    DUTTestPanel.SelectedControlResponseTimeSetPointData = uutTestData.ControlResponseTimeSetPointDataList[PointIndex];
                    GetWorkingSolutionDevice(CurrentSetPoint);

                    // Assigned only after the timed step and status checks, just before the result
                    // is written.
                    PCControlResponseTimeSetPointData setPointData;
                    //以下代码是用于确保压力点能够稳定到该级非设定点
                    if (DUTPressureController != null && DUTPressureController.CommInstance != null && !DUTPressureController.CommInstance.IsVirtualed)
                    {
                        // 获取当前点的压力值
                        Double currStepPoint = double.NaN;
                        // Positioning step: on Asc the controller first goes to the point's
                        // StepRangeDown and is then timed to StepRangeUp; on Desc the order is
                        // reversed. The cast assumes the points are StepRangeCalbrationPointInfo.
                        if (stroke == TestStroke.Asc)
                        {
                            currStepPoint = (CurrentSetPoint as StepRangeCalbrationPointInfo).StepRangeDown;
                        }
                        else
                        {
                            currStepPoint = (CurrentSetPoint as StepRangeCalbrationPointInfo).StepRangeUp;
                        }
                        /*控制该级压力，但是不作计时，只为控制至该级压力值*/
                        if (!double.IsNaN(currStepPoint))
                        {
                            // The step value is rounded to 4 decimals before it is sent to the
                            // controller.
                            currStepPoint = Math.Round(currStepPoint, 4);
                            Pressure setpointPress = new Pressure(currStepPoint, CurrentSetPoint.Unit);
                            // Skip and Error work as in the duration pass: go to the next point,
                            // or abandon the pass.
                            var status = DUTControlPressure(setpointPress, 1000);
                            if (status == ControlPressureStatus.Skip)
                            {
                                continue;
                            }
                            if (status == ControlPressureStatus.Error) return;
                            DUTPressureControllerControlState = true;

                            //随着压力值越大，需要更加误差量，才可以认为当前压力点稳定到已经
                            double offerDev = dutInfo.Range.Up.P * 0.01;//允许的误差值
                            //如果当前点压力值为负压的情况下。
                            if (currStepPoint < 0)
                            {
                                // The band allowed for reaching the positioning value is 1% of the
                                // range's upper limit, or for a negative point 1% of the size of
                                // its lower limit. A range of -100 to 1000 gives 10 for positive
                                // points and 1 for negative ones.
                                offerDev = Math.Abs(dutInfo.Range.Down.P * 0.01);
                            }

                            // Consecutive stable readings, reset by any unstable one; the loop
                            // needs three unless the value lands inside the band first.
                            int faultInvalidTimes = 0;
                            do
                            {
                                if (ProgramStatus == TestProgramStatus.Stopping
                                    || ProgramStatus == TestProgramStatus.Pausing
                                    || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                    || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                    || ProgramStatus == TestProgramStatus.CalNextPoint
                                    || ProgramStatus == TestProgramStatus.CollectingData) break;
                                DispatcherSleeper.Sleep(0.1);
                                if (DUTRealControllerValue == null) continue;
                                if (DUTRealControllerValue.IsFault) continue;//忽略压控器故障影响
                                if (DUTRealControllerValue.ControlMode == PressureControlMode.Control 
                                    || DUTRealControllerValue.ControlMode == PressureControlMode.Control)
                                {
                                    DUTPressureControllerControlState = true;
                                }
                                if (!DUTRealControllerValue.StableState)
                                    faultInvalidTimes = 0;//如果曾经不稳定
                                else
                                    faultInvalidTimes++;

                                // Here stability is just the controller's own flag; no balance
                                // collector is used during positioning.
                                DUTPressureControllerStableState = DUTRealControllerValue.StableState;//压控器是否稳定
                                // Being within the band ends positioning at once, whatever the
                                // stable count: step 200 with band 10 and panel value 195 gives 5,
                                // which is less than 10, so the loop breaks.
                                if (Math.Abs(DUTTestPanel.UUTValue - currStepPoint) < offerDev)
                                {
                                    break;
                                }
                            } while (DUTRealControllerValue == null || !DUTRealControllerValue.StableState || faultInvalidTimes < 3);
                        }
                    }

                    // Timed step: targetPressureValue is a shared field, so the target is visible
                    // outside this method.
                    if (DUTPressureController != null && DUTPressureController.CommInstance != null && !DUTPressureController.CommInstance.IsVirtualed)
                    {
                        // 获取当前点的压力值
                        targetPressureValue = double.NaN;
                        if (stroke == TestStroke.Asc)
                        {
                            // Asc is timed upward to StepRangeUp, after positioning at
                            // StepRangeDown.
                            targetPressureValue = (CurrentSetPoint as StepRangeCalbrationPointInfo).StepRangeUp;
                        }
                        else
                        {
                            targetPressureValue = (CurrentSetPoint as StepRangeCalbrationPointInfo).StepRangeDown;
                        }

                        Pressure setpointPress = new Pressure(targetPressureValue, CurrentSetPoint.Unit);
                        // The flag and the start time are set right before the command, so the
                        // response time includes the command and the settling.
                        IsControlResponseTimeTestItemControlling = true;//控稳时间压力发生下工作
                        DUTControlStartTime = DateTime.Now;

                        // On Skip the controlling flag stays true until the next point clears it.
                        var status = DUTControlPressure(setpointPress, 1000);
                        if (status == ControlPressureStatus.Skip)
                        {
                            continue;
                        }
                        if (status == ControlPressureStatus.Error) return;
                        DUTPressureControllerControlState = true;
                    }
                    else
                    {
                        //虚拟控制
                        while (true)
                        {
                            // For a virtual device there is no positioning; the wait ends on a
                            // request or when other code sets the control state.
                            if (ProgramStatus == TestProgramStatus.Stopping
                                || ProgramStatus == TestProgramStatus.Pausing
                                || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                || ProgramStatus == TestProgramStatus.CalNextPoint
                                || ProgramStatus == TestProgramStatus.CollectingData) break;
                            if (DUTPressureControllerControlState)//虚拟设备默认已稳定到设定点
                            {
                                break;
                            }
                            DispatcherSleeper.Sleep(0.1);
                        }

                        IsControlResponseTimeTestItemControlling = true;//控稳时间压力发生下工作
                        // The virtual timing starts only after the control-state wait has ended.
                        DUTControlStartTime = DateTime.Now;
                    }

                    // IsReachedSetpoint is cleared again, so the settle wait below needs other
                    // code to report reaching the new target.
                    StartCheckStability = true;
                    IsReachedSetpoint = false;
                    //判断压力是否到设定点稳定
                    if (DUTPressureController != null && !DUTPressureController.CommInstance.IsVirtualed)
                    {
                        // The balance collector is built as in the duration pass, but this loop
                        // ends on IsReachedSetpoint alone and never reads its IsStable.
                        balanceInstance = new DataCollector(
                            dutReadingTolerance,
                            profile.ControlTestItemStableParamOfLimitDataSize,
                            new TimeSpan(0, 0, 0, 0, profile.ControlTestItemStableParamOfLimitCollectionTime));
                        do
                        {
                            if (ProgramStatus == TestProgramStatus.Stopping
                                || ProgramStatus == TestProgramStatus.Pausing
                                || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                || ProgramStatus == TestProgramStatus.CalNextPoint
                                || ProgramStatus == TestProgramStatus.CollectingData) break;
                            DispatcherSleeper.Sleep(0.1);
                            if (DUTRealControllerValue == null) continue;
                            if (DUTRealControllerValue.IsFault) continue;//忽略压控器故障影响
                            if (DUTRealControllerValue.ControlMode == PressureControlMode.Control 
                                || DUTRealControllerValue.ControlMode == PressureControlMode.Control)
                            {
                                DUTPressureControllerControlState = true;
                            }
                            // Stability here simply mirrors IsReachedSetpoint; the controller's
                            // own stable flag is not used.
                            DUTPressureControllerStableState = IsReachedSetpoint;//压控器是否稳定
                        } while (DUTRealControllerValue == null || !DUTPressureControllerStableState);
                    }
                    else
                    {
                        //虚拟控制
                        do
                        {
                            // The virtual settle wait ends only on the stable flag set by other
                            // code, or on a status request.
                            if (ProgramStatus == TestProgramStatus.Stopping
                                || ProgramStatus == TestProgramStatus.Pausing
                                || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                || ProgramStatus == TestProgramStatus.CalNextPoint
                                || ProgramStatus == TestProgramStatus.CollectingData) break;
                            DispatcherSleeper.Sleep(0.1);
                        } while (!DUTPressureControllerStableState);//虚拟设备默认已稳定（此时 DUTPressureControllerStableState已为真.）
                    }

                    // Same status handling as in the duration pass once the settle wait is over.
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                    // Pause or redo steps index and i back by one; execution then carries on to
                    // the result write below.
                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                    {
                        if (stroke == TestStroke.Asc) index--; else index++;
                        i--;
                    }
                    else if (ProgramStatus == TestProgramStatus.CalNextPoint)
                    {
                        continue;
                    }
                    else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                    {
                        // Previous point steps back two positions, so the loop's next step lands
                        // one before the current point.
                        if (stroke == TestStroke.Asc)
                        {
                            if (index > 0)
                            {
                                index -= 2;
                                i -= 2;
                                continue;
                            }
                        }
                        else
                        {
                            if (index < pointList.Count - 1)
                            {
                                index += 2;
                                i += 2;
                                continue;
                            }
                        }
                    }

                    // The response time is DUTControlElapsedTime in seconds, rounded to 2
                    // decimals: 12.3456 gives 12.35. This method only resets that value and never
                    // updates it, so something else must keep it current.
                    setPointData = uutTestData.ControlResponseTimeSetPointDataList[PointIndex];
                    if (stroke == TestStroke.Asc)
                    {
                        setPointData.AscControlResponseTime = Math.Round(DUTControlElapsedTime.TotalSeconds, 2);
                        setPointData.AscControlResponseTimeString = DecimalDigitsRound.Round(setPointData.AscControlResponseTime, 2);
                    }
                    else
                    {
                        setPointData.DescControlResponseTime = Math.Round(DUTControlElapsedTime.TotalSeconds, 2);
                        setPointData.DescControlResponseTimeString = DecimalDigitsRound.Round(setPointData.DescControlResponseTime, 2);
                    }
                    // As in the duration pass, overpressure runs only on the Asc stroke and only
                    // where the profile asks for it at this PointIndex.
                    if (stroke == TestStroke.Asc)//上升点才做一次过压测试即可
                    {
                        if (profile.RequiredExecuteOverPressureOfIndicatorItem(profile.TestItemOfControlResponseTime, PointIndex))
                        {
                            InitializeTestItemStatus();
                            ExecuteDUTOverPressure();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 重置所有采集状态
        /// </summary>
        private void InitializeTestItemStatus()
        {
            // Both elapsed times go back to zero, and the stable, control, reading and check flags
            // go false, so every wait above starts from a cleared state.
            DUTStableElapsedTime = DUTControlElapsedTime = TimeSpan.Zero;
            DUTPressureControllerStableState = DUTPressureControllerControlState = StartControlStabilityReadingData = StartCheckStability = false;
            // Min and max are set to NaN, not zero, so they hold no pressure value after the
            // reset; the stability display strings are emptied to match.
            MinPressureValue = MaxPressureValue = double.NaN;
            StabilityMinPressureValueString = StabilityMaxPressureValueString = StabilityAveragePressureValueString = "";
        }
        #endregion
    }
}
