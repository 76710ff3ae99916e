/*
 * Runs one complete pressure-switch test process: for each cycle it first moves the reference
 * pressure out of the range where the switches last acted, then tests every set point in order on
 * a rising stroke and in reverse order on a falling stroke. Each point goes through the same
 * sequence. The code resets switch status, pre-positions the controller at low slew rate and then
 * drives toward a far target at middle rate. It then polls until every switch has acted, or until
 * the reference pressure has passed the target without all switches acting. The rising stroke
 * records each point's action value in a per-cycle list, and the falling stroke uses that list as
 * its pre-position target. The method returns false as soon as a stop is requested, a controller
 * call fails, a wait fails, or the operator declines to repeat a stroke; it returns true only
 * after all cycles finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System.ComponentModel.Composition;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase.Electricity;
using Cal2.DataAccess;
using Cal2.Util;
using Cal2.MetrologyBase.MeasureValue;


namespace Cal2.Wpf.Modules.PressureSwitchTestProgram.ViewModels
{
    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {

        /// <summary>
        /// 全程的一个次序。
        /// </summary>
        private bool OneProcessWithDifferentialGap(double diff, bool isMaxDifferentialGapProcess)
        {
            /////////////////////////////////////////////////////////////////////
            // 变量
            //
            /// true 表示不使用压力控制器测试。
            const bool IsNotUsingPressureController = false;

            // Starts true and stays true only when a real, non-virtual controller is present.
            // Every later assignment to this flag sets it to false, which then feeds the
            // controller state properties.
            var contorllerIsVirtualed = true;
            var pressureController = WorkingPressureController?.CommInstance as IPressureController;
            if (pressureController == null ||
                pressureController.IsVirtualed)
            {
                contorllerIsVirtualed = false;
            }

            // Both anti-shake settings are passed unchanged to IsAllSwitchActionedAntiShake on
            // every poll: five checks spaced 200 ms apart.
            const int checkShakeTimes = 5;
            TimeSpan checkShakePeriod = TimeSpan.FromMilliseconds(200);

            // Used only by the switch-action waits: each may poll at 10 ms intervals for up to
            // five minutes before it reports failure.
            TimeSpan timeOut = TimeSpan.FromMinutes(5);
            TimeSpan timeLapse = TimeSpan.FromMilliseconds(10);
            // These receive the per-panel switch values through the out parameter of the
            // anti-shake check. They are captured by the wait lambdas, so each poll overwrites
            // them.
            Dictionary<PressureSwitchTestPanelViewModel, SwitchValue> asc_SwitchPanel_ActionedSwitchValue = null;
            Dictionary<PressureSwitchTestPanelViewModel, SwitchValue> desc_SwitchPanel_ActionedSwitchValue = null;
            // Clears all switch states once before the first cycle, so nothing left from an
            // earlier run counts as an action.
            ResetAllSwitchStatus(PressureSwitchTestStroke.Unknown);
            var pressureRange = CalibrationProfile.Range;
            var pUnit = pressureRange.Unit.Name;


            /// 控制差值。
            double controlDiff = 0;
            /// 记录测试值。
            var actions = new Dictionary<TestStroke, List<Pressure>>
            {
                {TestStroke.Asc, null},
                {TestStroke.Desc, null}
            };

            // CycleIndex is one-based for display, while c_index stays zero-based because it is
            // used to index the stored results. PointIndex of -1 marks that no set point is active
            // yet.
            for (int c_index = 0; c_index < CycleCount; c_index++)
            {
                CycleIndex = c_index + 1;
                PointIndex = -1;
                ProgramStatus = TestProgramStatus.Calibrating;

                var pTempList = new List<double>();

                ///////////////////////////////////////////////////////
                // 拉到接近0位。
                //
                {
                    // In the first cycle the Asc entry is still null, so the range comes from the
                    // profile's set points. In later cycles it holds the action pressures recorded
                    // at the last rising point of the previous cycle.
                    List<Pressure> datalist = null;
                    if (actions.TryGetValue(TestStroke.Asc, out datalist) && datalist != null)
                    {
                        pTempList.AddRange(datalist.Select(p => p.P));
                    }
                    if (pTempList.Count == 0)
                    {
                        // TestProgramPoints must not be empty, because Min and Max on an empty
                        // pTempList throw InvalidOperationException.
                        pTempList.AddRange(CalibrationProfile.TestProgramPoints.Select(p => p.SetPoint));
                    }
                    // Example: recorded pressures 10.2, 10.5 and 10.4 give an active range of 10.2
                    // to 10.5. If the reference reads 10.3, the controller is sent toward zero at
                    // low rate until the reading leaves that range.
                    PressureRange activeRange = new PressureRange(pTempList.Min(), pTempList.Max(), pUnit);
                    if (activeRange.Contains(RealReferencePressure))
                    {
                        // Every failure of SetSlewrate, SetTargetPressure or the wait aborts the
                        // whole process with false, before any point is tested in this cycle.
                        if (!SetSlewrate(SlewRateMode.Low)) return false;
                        var targetPressure = ZERO_PRESSURE;
                        if (!SetTargetPressure(targetPressure)) return false;
                        // 等控压稳定。
                        if (!WaitRealReferencePressureUntil(p => !activeRange.Contains(p)))
                        {
                            return false;
                        }
                    }
                }

                // 第一次爬坡的运动目标更改为设定值，第二次爬坡运动使用改值进行控制。
                var asc_diffList = new List<double>();
                // One slot per set point, filled with NaN. Each rising point overwrites its slot
                // before the falling stroke reads it, because the rising loop only leaves a point
                // after storing its value.
                for (int i = 0; i < CalibrationProfile.TestProgramPoints.Count; i++)
                {
                    asc_diffList.Add(double.NaN);
                }

                {
                    // 计算开始的变量。
                    var realPressure = RealReferencePressure;
                    // The starting stroke is derived from the real pressure and the single value
                    // in pTempList that GetTheNearestOne selects. It is recomputed below once any
                    // pause has been handled.
                    var setPoints = new List<double>() { _StrokeHelper.GetTheNearestOne(realPressure.P, pTempList) };
                    PressureSwitchTestStroke currentStroke = _StrokeHelper.CalculateStrokeInfo(TestStroke.Asc, realPressure.P, setPoints);
                    CurrentStroke = currentStroke;

                    // 暂停处理。
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return false;
                    }

                    // The second CalculateStrokeInfo call takes the stroke just computed rather
                    // than the raw pressure. Its result is the stroke used for every rising point.
                    currentStroke = _StrokeHelper.CalculateStrokeInfo(TestStroke.Asc, currentStroke);
                    CurrentStroke = currentStroke;


                    for (int i_set = 0; i_set < CalibrationProfile.TestProgramPoints.Count; i_set++)
                    {
                        PointIndex = i_set;


                        // Each set point must be a SwitchCalibrationPointInfo: SetPointTolerance
                        // is read without a null check, and its value becomes controlDiff, which
                        // scales every closeness and movement threshold for this point.
                        var setPointInfo = CalibrationProfile.TestProgramPoints[i_set] as SwitchCalibrationPointInfo;
                        controlDiff = setPointInfo.SetPointTolerance;
                        // 暂停处理。
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            // SetPauseStatus runs while the status is Pausing. If the status is
                            // Stopping after that, the method returns false before this point
                            // changes any state.
                            SetPauseStatus();
                        }
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return false;
                        }

                        ProgramStatus = TestProgramStatus.Calibrating;



                        CurrentSetPoint = CalibrationProfile.TestProgramPoints[i_set];

                        // 绑定结果数据。
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            // Results are laid out point-major. Example: with CycleCount 3, point
                            // 2 in cycle index 1 uses PressureData[2*3+1] = PressureData[7]. Each
                            // panel's UUTTestData must be a JJG544_2011_TestData.
                            var testData = UUTTestPanels[i].UUTTestData as JJG544_2011_TestData;
                            UUTTestPanels[i].SelectedPressureSetPointData =
                                testData.PressureData[i_set*CycleCount + c_index];
                        }


                        // 暂停处理。
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            // 不改变当前测试点。
                            i_set--;
                            // Decrementing before continue cancels the loop's increment, so the
                            // same point is tried again on the next pass.
                            continue;
                        }

                        // Called once per point, after the pause check and before any control step
                        // for that point.
                        GetWorkingSolutionDevice(CurrentSetPoint);




                        /////////////////////////////////////////////////////////
                        // 获取前置压力、目标压力。
                        //
                        var fromPressure = Pressure.Empty;
                        var targetPressure = Pressure.Empty;

                        // 流程重复。
                        bool isStrokeRepeatable;

                        // The body repeats only when the reference passed the target without all
                        // switches acting and the operator agreed to retry. Every repeat starts
                        // again from the status reset.
                        do
                        {
                            // 变量准备。
                            isStrokeRepeatable = false;

                            //////////////////////////////////////////////////////////////////
                            // 马上重置，重置前准备退出事件。
                            //
                            ResetAllSwitchStatus(currentStroke);

                            /////////////////////////////////
                            // 控压准备。
                            //
                            //
                            if (WorkingPressureController == null ||
                                WorkingPressureController.CommInstance.IsVirtualed ||
                                IsNotUsingPressureController)
                            {
                                // With no usable controller, both controller state properties are
                                // set false and all pressure control for this point is skipped.
                                // The wait for switch action still runs, so pressure must come
                                // from elsewhere.
                                PressureControllerStableState = contorllerIsVirtualed = false;
                                PressureControllerControlState = contorllerIsVirtualed;
                            }
                            else
                            {
                                // The near target sits controlDiff*2 from the set point on the
                                // side given by the stroke; a tolerance of 0.5 gives a 1.0 margin.
                                // The Try result is not checked, so targetPressure keeps whatever
                                // the helper wrote to it.
                                if (!SetSlewrate(SlewRateMode.Low)) return false;
                                _StrokeHelper.TryGetSlewRateLowNearPressure(out targetPressure,
                                    currentStroke,
                                    CurrentSetPoint.SetPoint,
                                    controlDiff * 2,
                                    CalibrationProfile.Range);
                                if (CalibrationProfile is PressureSwitchCalibrationProfile)
                                {
                                    var saProfile = CalibrationProfile as PressureSwitchCalibrationProfile;
                                    // With a custom change-rate range, the near end of that range
                                    // for the current stroke replaces the computed target. This
                                    // happens only when the helper reports success.
                                    if (saProfile.IsCustomChangeRateRange &&
                                        CalibrationProfile.TestProgramPoints[i_set] is SwitchCalibrationPointInfo)
                                    {
                                        var pRange = new PressureRange(setPointInfo.ChangeRateLow,
                                            setPointInfo.ChangeRateHigh,
                                            pUnit);
                                        var temp = Pressure.Empty;
                                        if (_StrokeHelper.TryGetStrokeNearEndPressure(out temp, currentStroke, pRange))
                                        {
                                            targetPressure = temp;
                                        }
                                    }
                                }

                                // The 100 ms sleep gives the controller time to take the new
                                // target before its live data is read. That data is then converted
                                // into the profile range unit before RealControllerValue is set.
                                SetTargetPressure(targetPressure);
                                System.Threading.Thread.Sleep(100);
                                var pcd = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                                pcd.CurrentPressure = new Pressure(
                                    UnitConverter.TransferUnit(pcd.CurrentPressure.P, pcd.CurrentPressure.Unit,
                                        CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);
                                RealControllerValue = pcd;
                                // The loop is skipped entirely in system test mode. Otherwise it
                                // polls every 100 ms and exits only when the controller reports
                                // stable, when the reference is within controlDiff*0.1 of the
                                // target, or on Stopping. Example: a tolerance of 0.5 gives 0.05.
                                while (!Cal2.Device.Base.SystemTestDevice.IsTestMode) // TEST MODE
                                {


                                    if (ProgramStatus == TestProgramStatus.Stopping)
                                    {
                                        return false;
                                    }

                                    if (
                                        _SwitchHelper.IsRealControllerStable()
                                        || _SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure,
                                            controlDiff*0.1))
                                    {
                                        // 认为压力控制已控到目标压力点了
                                        break;
                                    }
                                    System.Threading.Thread.Sleep(100);
                                }
                            }
                                //
                                //
                                ////////////////////////////////////////////////////////////

                                ////////////////////////////////////////////////////////////////
                                // 等待可供动作的环境压力。
                                //
                                ResetAllSwitchStatus(PressureSwitchTestStroke.Unknown);

                                if (WorkingPressureController != null &&
                                    !WorkingPressureController.CommInstance.IsVirtualed &&
                                    !IsNotUsingPressureController)
                                {
                                    // This phase runs at middle slew rate and aims at a far
                                    // target, so the switch is crossed on the way.
                                    if (!SetSlewrate(SlewRateMode.Middle)) return false;
                                    // 最后一个点放到切换速率范围的低压力端。
                                    if (i_set == CalibrationProfile.TestProgramPoints.Count - 1)
                                    {
                                        // The last rising point has no next set point. Its
                                        // far-target candidates are the range bounds plus the
                                        // value from PressureRangeUpperTargetPressureHandle, and
                                        // the result then passes through
                                        // VacuumTargetPressureHandle.
                                        var tempP = PressureRangeUpperTargetPressureHandle();
                                        var setPList = new List<double>
                                {
                                    CalibrationProfile.Range.Down.P,
                                    CalibrationProfile.Range.Up.P,
                                    tempP.P
                                };

                                        _StrokeHelper.TryGetSlewRateLowFarPressure_FarFromCurrent(out targetPressure,
                                            currentStroke, RealReferencePressure.P, setPList,
                                            CalibrationProfile.Range.Unit.Name, controlDiff * 0.1);
                                        targetPressure = VacuumTargetPressureHandle(targetPressure);
                                    }
                                    else
                                    {
                                        // Index i_set + 1 is valid here because the last index
                                        // took the other branch. Example: set points 10 and 20
                                        // give a halfway candidate of 15, next to the two range
                                        // bounds.
                                        var halfPoint = new Pressure(
                                            (CalibrationProfile.TestProgramPoints[i_set].SetPoint +
                                             CalibrationProfile.TestProgramPoints[i_set + 1].SetPoint) / 2,
                                            CalibrationProfile.TestProgramPoints[i_set].Unit);
                                        var setPList = new List<double>
                                {
                                    CalibrationProfile.Range.Down.P,
                                    CalibrationProfile.Range.Up.P,
                                    halfPoint.P
                                };
                                        // 1、此设定值不能远离设定切换范围;
                                        // 2、切换接近的时候也不能远离设定切换范围。
                                        // 那么就应该取两个所需动作点之间的作为极限点。
                                        _StrokeHelper.TryGetSlewRateLowFarPressure_FarFromCurrent(out targetPressure,
                                            currentStroke, RealReferencePressure.P, setPList,
                                            CalibrationProfile.Range.Unit.Name, controlDiff * 0.1);
                                    }

                                    // 减压启点单独一套筛选方法，因为减压启点与量程范围没有关系。
                                    if (CalibrationProfile is PressureSwitchCalibrationProfile)
                                    {
                                        // A custom change-rate range overrides the far target with
                                        // the far end of that range for the stroke, whatever the
                                        // range bounds are.
                                        var saProfile = CalibrationProfile as PressureSwitchCalibrationProfile;
                                        if (saProfile.IsCustomChangeRateRange &&
                                            CalibrationProfile.TestProgramPoints[i_set] is SwitchCalibrationPointInfo)
                                        {
                                            var pRange = new PressureRange(setPointInfo.ChangeRateLow,
                                                setPointInfo.ChangeRateHigh,
                                                pUnit);
                                            var temp = Pressure.Empty;
                                            if (
                                                _StrokeHelper.TryGetStrokeFarEndPressure(out temp, currentStroke, pRange)
                                                )
                                            {
                                                targetPressure = temp;
                                            }
                                        }
                                    }
                                    // fromPressure is captured right before the low-speed move
                                    // starts. Both the movement wait below and the passed-target
                                    // check measure from this reading.
                                    targetPressure = ZeroTargetPressureHandle(targetPressure);
                                    fromPressure = RealReferencePressure;
                                    SetTargetPressureLowSpeed(pressureController, targetPressure, currentStroke);

                                    // This wait ends once the pressure is moving: either the
                                    // controller is no longer stable, or the reference has left
                                    // fromPressure by more than controlDiff*0.1. A failed wait
                                    // aborts with false.
                                    if (!WaitRealReferencePressureUntil(p =>
                                        // 控制器没有稳定。
                                        (!_SwitchHelper.IsRealControllerStable())
                                        ||
                                        // 由控压器回路动作，转到标准器回路切换动作 故会造成控压波动。
                                        _SwitchHelper.IsRealReferencePressureFarFromSource(fromPressure, controlDiff*0.1))
                                        )
                                    {
                                        return false;
                                    }
                                }
                                ////////////////////////////////////////////////////////////////
                            

                            ////////////////////////////////////////////////////////////////////
                            // 切换动作判定。
                            // 等待所有切换动作。
                            bool isAllActioned = false;
                            // Each ReferenceTuple pairs a check with its last result. The lambda
                            // stores each result in Item2, so after the wait the code can tell
                            // which condition ended it.
                            var isAllSwitchActioned = new ReferenceTuple<IsAllSwitchActionedWithSwitchValueAntiShakeHandleHandle, bool>(
                                IsAllSwitchActionedAntiShake,
                                isAllActioned);

                            bool isRwtt = false;
                            var isRealReferencePwtt = new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(
                                _SwitchHelper.IsRealReferencePressureWentThroughTarget,
                                isRwtt);


                            // The action check runs first and returns early. As a result, the
                            // passed-target flag is true only when the target was crossed while
                            // switches had not all acted in that same poll.
                            var runFlag = WaitRealReferencePressureUntil(p =>
                            {
                                // 判断切换是否动作。
                                isAllSwitchActioned.Item2 = isAllSwitchActioned.Item1(
                                    pressureController, checkShakeTimes, checkShakePeriod,
                                    out asc_SwitchPanel_ActionedSwitchValue);
                                                if (isAllSwitchActioned.Item2) return true;


                                isRealReferencePwtt.Item2 = isRealReferencePwtt.Item1(fromPressure, targetPressure);
                                                if (isRealReferencePwtt.Item2) return true;

                                return false;
                            }, timeOut, timeLapse, true);

                            if (!runFlag)
                            {
                                // 超时
                                return false;
                            }


                            // Passing the target without every switch acting pauses the low-speed
                            // move and asks the operator about the change-rate range. The answer
                            // may replace setPointInfo through ref, and it decides whether the
                            // point is retried or the process ends.
                            if (isRealReferencePwtt.Item2)
                            {
                                PauseLowSpeedControl(pressureController);
                                AskForModifyChangeRateRange(out isStrokeRepeatable, ref setPointInfo);
                                if (!isStrokeRepeatable)
                                {
                                    return false;
                                }
                            }
                            //
                            //
                            //////////////////////////////////////////////////////////////////////
                        } while (isStrokeRepeatable);


                        // 数据1：环境温度
                        // 数据2：环境压力
                        Cal2.DataAccess.GlobalDAO.GetEnvironmentRealInfo(this.CalibrationProfile);


                        // 获取切换前和切换后的压力值。
                        var switchActionPressures = GetSwitchActionPressures();
                        // The Asc entry is overwritten at every rising point. After the loop it
                        // holds only the last point's pressures, which the next cycle uses for its
                        // starting range.
                        actions[TestStroke.Asc] = switchActionPressures;
                        // 平均值差值。
                        asc_diffList[i_set] =
                            PressureDataCalculator.GetAbsMaxValue(switchActionPressures.Select(p => p.P).ToList());

                        // 暂停处理。
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            // 不改变当前测试点。
                            i_set--;
                            // The pause is checked after the results are stored. A retried point
                            // therefore overwrites its own slot and the Asc entry.
                            continue;
                        }
                    }
                }


                ////////////////////////////////////////////////////////////////////////////////////////
                /// 下降阶段
                ////////////////////////////////////////////////////////////////////////////////////////
                {
                    // 计算开始的变量。
                    var currentStroke = CurrentStroke;
                    // The falling stroke is derived from the stroke the rising loop left in
                    // CurrentStroke, not from a fresh pressure reading.
                    currentStroke = _StrokeHelper.CalculateStrokeInfo(TestStroke.Desc, currentStroke);
                    CurrentStroke = currentStroke;

                    // Points are visited from last to first, so the falling stroke meets the set
                    // points in the reverse order of the rising stroke.
                    for (int i_set = CalibrationProfile.TestProgramPoints.Count - 1; i_set >= 0; i_set--)
                    {
                        PointIndex = i_set;


                        var setPointInfo = CalibrationProfile.TestProgramPoints[i_set] as SwitchCalibrationPointInfo;
                        controlDiff = setPointInfo.SetPointTolerance;
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            SetPauseStatus();
                        }

                        if (ProgramStatus == TestProgramStatus.Stopping)
                            return false;

                        // 切换到测试状态。
                        ProgramStatus = TestProgramStatus.Calibrating;

                        // 测试点。
                        CurrentSetPoint = CalibrationProfile.TestProgramPoints[i_set];

                        // 绑定结果数据。
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            var testData = UUTTestPanels[i].UUTTestData as JJG544_2011_TestData;
                            UUTTestPanels[i].SelectedPressureSetPointData =
                                testData.PressureData[i_set*CycleCount + c_index];
                        }


                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            // Incrementing before continue cancels the loop's decrement, so the
                            // same falling point is tried again.
                            i_set ++;
                            // 不改变当前测试点。
                            continue;
                        }


                        GetWorkingSolutionDevice(CurrentSetPoint);


                        ////////////////////////////////////////////////////
                        // 如上同。
                        var fromPressure = Pressure.Empty;
                        var targetPressure = Pressure.Empty;

                        bool isStrokeRepeatable;

                        // For Low-type points, and only when the global work-pressure option is
                        // on, the controller first holds the point's work pressure. During that
                        // move CurrentStroke is temporarily switched to the rising stroke and then
                        // set back to falling.
                        if ((CalibrationProfile.TestProgramPoints[i_set] as SwitchCalibrationPointInfo).Type == Cal2.DomainModel.PressureSwitchSetPointControlType.Low
                            && Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PressureSwitch.IsControlWorkPressure)
                        {
                            // 挖出点放到此处，是为了：提前调压，稳定环境压力。
                            if (WorkingPressureController != null &&
                            !WorkingPressureController.CommInstance.IsVirtualed &&
                            !IsNotUsingPressureController)
                            {
                                if (!SetSlewrate(SlewRateMode.Low)) return false;
                                currentStroke = _StrokeHelper.CalculateStrokeInfo(TestStroke.Asc, currentStroke);
                                CurrentStroke = currentStroke;
                                // 默认的动作之前压力值。
                                targetPressure =
                                    new Pressure(
                                        (CalibrationProfile.TestProgramPoints[i_set] as SwitchCalibrationPointInfo)
                                            .WorkPressure,
                                        CalibrationProfile.Range.Unit.Name);
                                Pressure preTarget = targetPressure;
                                // A work pressure outside the profile range is replaced by
                                // whichever range bound GetTheNearestOne returns. The
                                // stable-or-close wait below still compares against the unclamped
                                // work pressure.
                                if (!CalibrationProfile.Range.Contains(targetPressure))
                                {
                                    double pValue =
                                        _StrokeHelper.GetTheNearestOne(targetPressure.P,
                                            new List<double>
                                            {
                                                CalibrationProfile.Range.Down.P,
                                                CalibrationProfile.Range.Up.P
                                            });
                                    preTarget = new Pressure(pValue, CalibrationProfile.Range.Unit.Name);
                                }
                                SetTargetPressure(preTarget);
                                System.Threading.Thread.Sleep(100);
                                var pcd = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                                pcd.CurrentPressure = new Pressure(
                                    UnitConverter.TransferUnit(pcd.CurrentPressure.P, pcd.CurrentPressure.Unit,
                                        CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);
                                RealControllerValue = pcd;
                                while (!Cal2.Device.Base.SystemTestDevice.IsTestMode) // TEST MODE
                                {


                                    if (ProgramStatus == TestProgramStatus.Stopping)
                                        return false;

                                    if (
                                        _SwitchHelper.IsRealControllerStable()
                                        || _SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure,
                                            controlDiff*0.1))
                                    {
                                        // 认为压力控制已控到目标压力点了
                                        break;
                                    }
                                    System.Threading.Thread.Sleep(100);

                                }

                                // 调压完毕，开始试验时的流程。
                                currentStroke = _StrokeHelper.CalculateStrokeInfo(TestStroke.Desc, currentStroke);
                                CurrentStroke = currentStroke;
                            }
                        }

                        do
                        {
                            //////////////////////////////////////////////////////
                            // 变量准备
                            isStrokeRepeatable = false;

                            //////////////////////////////////////////////////////////////////
                            // 压力调节，和上步骤是同样的处理，其实是为了等切换行程重复判定。

                            ///////////////////////////////////////////////////////////
                            // 马上重置，重置前准备退出事件。
                            //
                            ResetAllSwitchStatus(currentStroke);

                            /////////////////////////////////
                            // 这里涉及到压力控制，所以是这两步骤要在计时开始之前完成。
                            //
                            if (WorkingPressureController == null ||
                                WorkingPressureController.CommInstance.IsVirtualed ||
                                IsNotUsingPressureController)
                            {
                                PressureControllerStableState = contorllerIsVirtualed = false;
                                PressureControllerControlState = contorllerIsVirtualed;
                            }
                            else
                            {
                                // 从狭区到训区。
                                if (!SetSlewrate(SlewRateMode.Low)) return false;
                                // The pre-position target is the rising value for this point,
                                // rounded by RoundDouble to PressureControllerDigitDecimals
                                // places. Falling points therefore start from where the switch
                                // acted on the way up.
                                targetPressure = new Pressure(DecimalDigitsRound.RoundDouble(asc_diffList[i_set],PressureControllerDigitDecimals), CalibrationProfile.Range.Unit.Name);
                                SetTargetPressure(targetPressure);
                                System.Threading.Thread.Sleep(100);
                                var pcd = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                                pcd.CurrentPressure = new Pressure(
                                    UnitConverter.TransferUnit(pcd.CurrentPressure.P, pcd.CurrentPressure.Unit,
                                        CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);
                                RealControllerValue = pcd;
                                while (!Cal2.Device.Base.SystemTestDevice.IsTestMode) // TEST MODE
                                {


                                    if (ProgramStatus == TestProgramStatus.Stopping)
                                        return false;

                                    if (
                                        _SwitchHelper.IsRealControllerStable()
                                        || _SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure,
                                            controlDiff*0.1))
                                    {
                                        // 认为压力控制已控到目标压力点了
                                        break;
                                    }
                                    System.Threading.Thread.Sleep(100);

                                }
                            }

                            //
                            //
                            ////////////////////////////////////////////////////////////////

                            ////////////////////////////////////////////////////////////////
                            // 等待可供动作的环境压力。
                            //
                            ResetAllSwitchStatus(PressureSwitchTestStroke.Unknown);

                            // Far-target selection mirrors the rising stroke: the same middle slew
                            // rate, helper calls and custom-range override. The neighbour used is
                            // the previous set point, because traversal is reversed.
                            if (WorkingPressureController != null &&
                                !WorkingPressureController.CommInstance.IsVirtualed &&
                                !IsNotUsingPressureController)
                            {
                                if (!SetSlewrate(SlewRateMode.Middle)) return false;
                                // 安排第一个点的压力目标点，其余点控制在被测点压力之前。
                                if (i_set == 0)
                                {
                                    // Index 0 is the last point on the falling stroke. Like the
                                    // last rising point, it uses the range bounds and the upper
                                    // handle, followed by VacuumTargetPressureHandle.
                                    var tempP = PressureRangeUpperTargetPressureHandle();
                                    var setPList = new List<double>
                                {
                                    CalibrationProfile.Range.Down.P,
                                    CalibrationProfile.Range.Up.P, 
                                    tempP.P
                                };
                                    _StrokeHelper.TryGetSlewRateLowFarPressure_FarFromCurrent(out targetPressure,
                                        currentStroke, RealReferencePressure.P, setPList,
                                        CalibrationProfile.Range.Unit.Name, controlDiff*0.1);
                                    targetPressure = VacuumTargetPressureHandle(targetPressure);
                                }
                                else
                                {
                                    // Index i_set - 1 is valid because index 0 took the other
                                    // branch. Example: set points 20 and 10 give a halfway
                                    // candidate of 15.
                                    var halfPoint = new Pressure(
                                        (CalibrationProfile.TestProgramPoints[i_set].SetPoint +
                                         CalibrationProfile.TestProgramPoints[i_set - 1].SetPoint)/2,
                                        CalibrationProfile.TestProgramPoints[i_set].Unit);
                                    var setPList = new List<double>
                                {
                                    CalibrationProfile.Range.Down.P,
                                    CalibrationProfile.Range.Up.P, 
                                    halfPoint.P
                                };
                                    // 1、此设定值不能远离设定切换范围;
                                    // 2、切换接近的时候也不能远离设定切换范围。
                                    // 那么就应该取两个所需动作点之间的作为极限点。
                                    _StrokeHelper.TryGetSlewRateLowFarPressure_FarFromCurrent(out targetPressure,
                                        currentStroke, RealReferencePressure.P, setPList,
                                        CalibrationProfile.Range.Unit.Name, controlDiff*0.1);
                                }

                                // 减压启点单独一套筛选方法，因为减压启点与量程范围没有关系。
                                if (CalibrationProfile is PressureSwitchCalibrationProfile)
                                {
                                    var saProfile = CalibrationProfile as PressureSwitchCalibrationProfile;
                                    if (saProfile.IsCustomChangeRateRange &&
                                        CalibrationProfile.TestProgramPoints[i_set] is SwitchCalibrationPointInfo)
                                    {
                                        var pRange = new PressureRange(setPointInfo.ChangeRateLow,
                                            setPointInfo.ChangeRateHigh,
                                            pUnit);
                                        var temp = Pressure.Empty;
                                        if (_StrokeHelper.TryGetStrokeFarEndPressure(out temp, currentStroke, pRange))
                                        {
                                            targetPressure = temp;
                                        }
                                    }
                                }

                                // As on the rising stroke, the zero handle is applied last and
                                // fromPressure is captured before the low-speed move. The wait
                                // then requires movement away from that reading.
                                targetPressure = ZeroTargetPressureHandle(targetPressure);
                                fromPressure = RealReferencePressure;
                                SetTargetPressureLowSpeed(pressureController, targetPressure,
                                    currentStroke);

                                if (!WaitRealReferencePressureUntil(p =>
                                    // 控制器没有稳定。
                                    (!_SwitchHelper.IsRealControllerStable())
                                    ||
                                    // 由控压器回路动作，转到标准器回路切换动作 故会造成控压波动。
                                    _SwitchHelper.IsRealReferencePressureFarFromSource(fromPressure, controlDiff*0.1))
                                    )
                                {
                                    return false;
                                }
                            }
                            //
                            //////////////////////////////////////////////////////////////////


                            ////////////////////////////////////////////////////////////////////
                            // 切换动作判定。
                            // 等待所有切换动作。
                            bool isAllActioned = false;
                            var isAllSwitchActioned = new ReferenceTuple<IsAllSwitchActionedWithSwitchValueAntiShakeHandleHandle, bool>(
                                IsAllSwitchActionedAntiShake,
                                isAllActioned);

                            bool isPwtt = false;
                            var isRealReferencePwtt = new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(
                                _SwitchHelper.IsRealReferencePressureWentThroughTarget,
                                isPwtt);


                            // This is the same stop condition as on the rising stroke, with the
                            // action check first. The falling panel values go into
                            // desc_SwitchPanel_ActionedSwitchValue.
                            var runFlag = WaitRealReferencePressureUntil(p =>
                            {
                                // 判断切换是否动作。
                                isAllSwitchActioned.Item2 = isAllSwitchActioned.Item1(
                                    pressureController, checkShakeTimes, checkShakePeriod,
                                    out desc_SwitchPanel_ActionedSwitchValue);
                                if (isAllSwitchActioned.Item2) return true;


                                isRealReferencePwtt.Item2 = isRealReferencePwtt.Item1(fromPressure, targetPressure);
                                if (isRealReferencePwtt.Item2) return true;

                                return false;
                            }, timeOut, timeLapse, true);

                            if (!runFlag)
                            {
                                // 超时
                                return false;
                            }

                            // If the target was passed without all switches acting, control is
                            // paused and the operator is asked whether to retry. Declining ends
                            // the whole process with false.
                            if (isRealReferencePwtt.Item2)
                            {
                                PauseLowSpeedControl(pressureController);
                                AskForModifyChangeRateRange(out isStrokeRepeatable, ref setPointInfo);
                                if (!isStrokeRepeatable)
                                    return false;
                            }
                            //
                            //
                            //////////////////////////////////////////////////////////////////////
                        } while (isStrokeRepeatable);


                        // 获取切换前和切换后的压力值。
                        var switchActionPressures = GetSwitchActionPressures();
                        // Only the falling stroke's pressures are stored in the Desc entry.
                        // asc_diffList is not updated here.
                        actions[TestStroke.Desc] = switchActionPressures;

                        // 暂停处理。
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            i_set ++;
                            // 不改变当前测试点。
                            continue;
                        }

                        // Each panel's data is assigned and recalculated only after the falling
                        // stroke of a point completes. A point retried because of a pause skips
                        // this step until its retry finishes.
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            var panelViewModel = UUTTestPanels[i];
                            var testData = panelViewModel.UUTTestData;
                            testData.AssignmentData();
                            testData.Calculate();
                        }
                    }
                }
            }

            // Reached only after every cycle has finished both strokes at every point without an
            // abort.
            return true;
        }
    }
}
