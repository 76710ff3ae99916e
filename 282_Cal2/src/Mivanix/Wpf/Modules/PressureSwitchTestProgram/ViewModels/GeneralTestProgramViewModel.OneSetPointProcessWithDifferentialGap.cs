/*
 * Runs a pressure-switch calibration over every test point of CalibrationProfile and stores the
 * results in each unit-under-test panel. It first moves the reference pressure out of the span of
 * the set points. For each point it then approaches the set point and runs CycleCount cycles. Each
 * cycle has an up stroke and a down stroke, and each stroke waits until all switches act or the
 * pressure overshoots the target. Between the strokes it can restore the work pressure, and after
 * each cycle it calculates the results. Progress is shared with the rest of the view model through
 * PointIndex, CycleIndex, CurrentSetPoint, CurrentStroke and ProgramStatus. The method returns
 * false on a stop request, a failed slew-rate change, a failed wait or a timeout, and true once
 * every point is done.
 */
using System;
using Cal2.Device.Interfaces.Base;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Utils;
using Cal2.Wpf.Modules.UUT.Views;
using Cal2.MetrologyBase;
using Cal2.DataAccess;
using System.Collections.Generic;
using System.Linq;
using Cal2.Util;
using Cal2.DomainModel.Calibration;

namespace Cal2.Wpf.Modules.PressureSwitchTestProgram.ViewModels
{
	public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
	{
        private bool OneSetPointProcessWithDifferentialGap(double diff, bool isMaxDifferentialGapProcess)
        {
            bool isDryRun = false;          //【试运行】状态
            bool isWorkPressureStaticControlEnable = true;      //工作压力静态控制使能

            // The controller is read once here and later passed to SetTargetPressureLowSpeed and
            // PauseLowSpeedControl. A missing or virtual controller is also checked again before
            // every pressure move.
            var pressureController = base.WorkingPressureController?.CommInstance as IPressureController;
            if (pressureController == null || pressureController.IsVirtualed)
            {
                isWorkPressureStaticControlEnable = false;
            }

            // These shake-check settings and the two action-value objects below are only declared
            // here. The stroke waits use itemCheckTimeout and checkPeriod.
            int checkShakeTimes = 5;                            //检查抖动次数
            TimeSpan checkShakePeriod = TimeSpan.FromMilliseconds(200);     //检查抖动周期
            // This limit bounds each wait for the switches to act. If five minutes pass without an
            // action or an overshoot, the whole method returns false.
            TimeSpan itemCheckTimeout = TimeSpan.FromMinutes(5);        //项目检查超时时间
            TimeSpan checkPeriod = TimeSpan.FromMilliseconds(10);

            object asc_SwitchPanel_ActionedSwitchValue = null;                     //上升行程时压力开关触点动作
            object desc_SwitchPanel_ActionedSwitchValue = null;                    //下降行程时压力开关触点动作

            var calibrationRange = CalibrationProfile.Range;
            var calibratedUnit = calibrationRange.Unit.Name;
            // controlDiff is set from each point's SetPointTolerance and sets the approach
            // margins. Twice it is the near-pressure margin and a tenth of it is the closeness
            // tolerance; for example, a tolerance of 2 gives margins of 4 and 0.2.
            var controlDiff = 0.0;

            // Clears the switch states before any stroke is known, so values from a previous run
            // are not read as actions.
            ResetAllSwitchStatus(PressureSwitchTestStroke.Unknown);

            // The span of the set points runs from the lowest to the highest. With set points 10,
            // 20 and 30 the active range is 10..30, and a reading of 15 lies inside it.
            var Pressures = CalibrationProfile.TestProgramPoints.Select(item => item.SetPoint).ToList();
            var activeRange = new PressureRange(Pressures.Min(), Pressures.Max(), calibratedUnit);
            // If the reference already sits inside the set-point span, the first up stroke could
            // start past a switch point. The pressure is therefore driven toward zero at the low
            // slew rate until the reading leaves the span.
            if (activeRange.Contains(RealReferencePressure))
            {
                if (!SetSlewrate(SlewRateMode.Low))
                    return false;
                var fromPressure = ZERO_PRESSURE;
                if (!SetTargetPressure(fromPressure))
                    return false;
                if (!WaitRealReferencePressureUntil(pressure => !activeRange.Contains(pressure)))
                {
                    return false;
                }
            }

            #region 预置动作区间
            var lstStroke = Pressure.Empty;

            var fromPressure2 = RealReferencePressure;

            // Works out the first up-stroke information from the current reading and the list of
            // set points. Later calls derive each stroke from the one before.
            var _upDownTestPressureRange = _StrokeHelper.CalculateStrokeInfo(TestStroke.Up, fromPressure2.P, Pressures);
            CurrentStroke = _upDownTestPressureRange;

            // This pause and stop check runs once before the point loop. A stop here ends the run
            // before any point is measured.
            if (ProgramStatus == TestProgramStatus.Pausing)
            {
                SetPauseStatus();
            }
            if (ProgramStatus == TestProgramStatus.Stopping)
            {
                return false;
            }
            #endregion

            for (int pointIndex = 0; pointIndex < CalibrationProfile.TestProgramPoints.Count; pointIndex++)     //校准点
            {
                PointIndex = pointIndex;
                CycleIndex = -1;

                // Each test point must be a SwitchCalibrationPointInfo, because its
                // SetPointTolerance is read on the next line without a null check.
                var setpoint = CalibrationProfile.TestProgramPoints[pointIndex] as SwitchCalibrationPointInfo;
                controlDiff = setpoint.SetPointTolerance;
                ProgramStatus = TestProgramStatus.Calibrating;

                //通过压力设定选择开关通路
                bool passthrough = true;
                // passthrough starts true. For the BELLEMEX multiplex switch, it stays true only
                // if the instance also reports its channel count automatically.
                if (passthrough && WorkingPressureMultiplexSwitch?.CommInstance is ITestPressureSwitchOfBELLEMEX)
                {
                    if (WorkingPressureMultiplexSwitch?.CommInstance is IPressureSwitchOfChannelCount
                        && ((WorkingPressureMultiplexSwitch?.CommInstance as IPressureSwitchOfChannelCount).IsAutoGetChannelCount))
                    {
                        passthrough = true;
                    }
                    else
                    {
                        passthrough = false;
                    }
                }
                // HighAndLow points always turn off passthrough and are handled by
                // CalibrateHighLowSetpoint further down.
                if (passthrough && (setpoint.Type == PressureSwitchSetPointControlType.HighAndLow))
                {
                    passthrough = false;
                }
                // When passthrough holds, IsSwitch is cleared on the UI dispatcher.
                if (passthrough)
                {
                    DispatcherInvoke(new Action(() =>
                    {
                        if (IsSwitch)
                        {
                            // IsSwitch is checked on the UI dispatcher and cleared there, so
                            // the binding only changes on the UI thread.
                            DispatcherInvoke(new Action(() =>
                            {
                                IsSwitch = false;
                            }));
                        }
                    }));
                }

                CurrentSetPoint = CalibrationProfile.TestProgramPoints[pointIndex];
                GetWorkingSolutionDevice(CurrentSetPoint);

                // HighAndLow points have their own routine. When it succeeds, the loop moves to
                // the next point and skips the cycle procedure below. When it fails, a pending
                // pause or stop is handled, and without a stop the point falls through to the
                // normal procedure.
                var sssetpoint = CurrentSetPoint as PressureSwitchHighLowCalibrationPointInfo;
                if ((sssetpoint != null) && (sssetpoint.Type == PressureSwitchSetPointControlType.HighAndLow))
                {
                    if (isDryRun == false)
                    {
                        if (CalibrateHighLowSetpoint(sssetpoint))
                        {
                            continue;
                        }
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            SetPauseStatus();
                        }
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return false;
                        }
                    }
                }

                fromPressure2 = Pressure.Empty;
                var realTargetPressure = Pressure.Empty;

                // Recomputes the up-stroke information from the previous stroke before the first
                // approach to this point.
                _upDownTestPressureRange = _StrokeHelper.CalculateStrokeInfo(TestStroke.Up, _upDownTestPressureRange);
                CurrentStroke = _upDownTestPressureRange;

                // Without a real controller, no pressure is moved. Both controller state flags are
                // cleared instead, so the stroke waits below rely only on the readings.
                if ((WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed) || isDryRun)
                {
                    PressureControllerStableState = false;
                    PressureControllerControlState = false;
                }
                else
                {
                    if (!SetSlewrate(SlewRateMode.Low))
                        return false;

                    // Asks for an approach pressure near the set point, with twice the tolerance
                    // as margin. The boolean result is not checked, so realTargetPressure keeps
                    // whatever the out parameter returns.
                    _StrokeHelper.TryGetSlewRateLowNearPressure(out realTargetPressure, _upDownTestPressureRange, CurrentSetPoint.SetPoint, controlDiff * 2, calibrationRange);
                    //设定值变化速率定制
                    if (CalibrationProfile is PressureSwitchCalibrationProfile)
                    {
                        var calibrationProfile = CalibrationProfile as PressureSwitchCalibrationProfile;
                        // If the profile uses a custom change-rate range, a target from the near
                        // end of the point's ChangeRateLow..ChangeRateHigh range replaces the
                        // approach pressure. This happens only when the helper finds one.
                        if (calibrationProfile.IsCustomChangeRateRange && (CalibrationProfile.TestProgramPoints[pointIndex] is SwitchCalibrationPointInfo))
                        {
                            var realChangingRateRangeLocal = new PressureRange(setpoint.ChangeRateLow, setpoint.ChangeRateHigh, calibratedUnit);
                            Pressure fromPressureLocal = Pressure.Empty;
                            if (_StrokeHelper.TryGetStrokeNearEndPressure(out fromPressureLocal, _upDownTestPressureRange, realChangingRateRangeLocal))
                            {
                                realTargetPressure = fromPressureLocal;
                            }
                        }
                    }
                    fromPressure2 = RealReferencePressure;
                    SetTargetPressure(realTargetPressure);
                    // The approach is skipped when the reading is already within a tenth of the
                    // tolerance of the target. Otherwise the two waits need the reading to reach
                    // the target and then settle back to it, so an overshoot must recover before
                    // the cycles start.
                    if (!_SwitchHelper.IsRealReferencePressureCloseToTarget(realTargetPressure, controlDiff * 0.1))
                    {
                        if (!WaitRealReferencePressureUntil(pressure => pressure.P >= realTargetPressure.P))
                        {
                            return false;
                        }
                        if (!WaitRealReferencePressureUntil(pressure => pressure.P <= realTargetPressure.P))
                        {
                            return false;
                        }
                    }
                }

                // Each cycle records one up stroke and one down stroke for every panel. The data
                // slot is point-major: the slot is pointIndex * CycleCount + cycleIndex.
                for (var cycleIndex = 0; cycleIndex < CycleCount; cycleIndex++)     //循环测试
                {
                    // CycleIndex is shown as a 1-based value, while the loop counter stays
                    // 0-based.
                    CycleIndex = (cycleIndex + 1);

                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return false;
                    }

                    // Sets Calibrating again after a possible pause, so the check below sees
                    // Pausing only for a pause asked for during the panel assignment.
                    ProgramStatus = TestProgramStatus.Calibrating;

                    //为每个Panel分配SetPoint -- 防止被修改数据(修改数据后,点击其他点,能看到修改的数据)
                    for (var unitIndex = 0; unitIndex < UUTTestPanels.Count; unitIndex++)
                    {
                        var unitTestPanel = UUTTestPanels[unitIndex];
                        var unitTestData = unitTestPanel.UUTTestData as JJG544_2011_TestData;        //获得一台UUT对象

                        // Each panel's UUTTestData must be a JJG544_2011_TestData, because the
                        // as-cast result is indexed directly. For example, with CycleCount 3,
                        // pointIndex 1 and cycleIndex 2, the slot is 1*3+2 = 5.
                        unitTestPanel.SelectedPressureSetPointData = unitTestData.PressureData[(pointIndex * CycleCount) + cycleIndex];
                    }


                    // A pause asked for at this point repeats the same cycle. The counter is
                    // decremented and the loop's increment restores it, so the pause is handled by
                    // the check at the top of the loop.
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        cycleIndex--;
                        continue;
                    }

                    GetWorkingSolutionDevice(CurrentSetPoint);

                    //压力开关校准开始
                    var ControlPressureActionedList = new List<int>();
                    var isModifiedChangeRateRangeContinue = false;
                    // The up stroke starts here. Switch states are reset for this stroke so that
                    // only actions during it count.
                    _upDownTestPressureRange = _StrokeHelper.CalculateStrokeInfo(TestStroke.Up, _upDownTestPressureRange);
                    CurrentStroke = _upDownTestPressureRange;
                    ResetAllSwitchStatus(_upDownTestPressureRange);
                    // The up stroke repeats while the operator chooses to continue after changing
                    // the change-rate range following an overshoot.
                    do
                    {
                        isModifiedChangeRateRangeContinue = false;

                        // On a real controller, the far target is chosen at the high slew rate. It
                        // is picked from the range bounds and the maximum rated pressure, away
                        // from the current reading. It is then adjusted for vacuum, for a custom
                        // far-end change-rate pressure, and for zero before the low-speed ramp
                        // starts.
                        if ((WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed) && !isDryRun)
                        {
                            if (!SetSlewrate(SlewRateMode.High))
                                return false;

                            var maxRatedPressureLocal = PressureRangeUpperTargetPressureHandle();

                            var comparedPressures = new List<double> { calibrationRange.Down.P, calibrationRange.Up.P, maxRatedPressureLocal.P };

                            _StrokeHelper.TryGetSlewRateLowFarPressure_FarFromCurrent(out realTargetPressure, _upDownTestPressureRange, RealReferencePressure.P, comparedPressures, calibratedUnit, controlDiff * 0.1);
                            realTargetPressure = VacuumTargetPressureHandle(realTargetPressure);
                            //设定值变化速率定制(上升行程)
                            if (CalibrationProfile is PressureSwitchCalibrationProfile)
                            {
                                var calibrationProfile = CalibrationProfile as PressureSwitchCalibrationProfile;
                                if (calibrationProfile.IsCustomChangeRateRange && (CalibrationProfile.TestProgramPoints[pointIndex] is SwitchCalibrationPointInfo))
                                {
                                    var realChangingRateRangeLocal = new PressureRange(setpoint.ChangeRateLow, setpoint.ChangeRateHigh, calibratedUnit);
                                    Pressure fromPressureLocal = Pressure.Empty;
                                    if (_StrokeHelper.TryGetStrokeFarEndPressure(out fromPressureLocal, _upDownTestPressureRange, realChangingRateRangeLocal))
                                    {
                                        realTargetPressure = fromPressureLocal;
                                    }
                                }

                            }
                            realTargetPressure = ZeroTargetPressureHandle(realTargetPressure);
                            fromPressure2 = RealReferencePressure;
                            SetTargetPressureLowSpeed(pressureController, realTargetPressure, _upDownTestPressureRange);
                            // This wait blocks until the ramp has reached the target pressure.
                            if (!WaitRealReferencePressureUntil(pressure => pressure.P >= realTargetPressure.P))      //等待压力到ParkPoint
                            {
                                return false;
                            }
                        }

                        bool isAllSwitchActionedLocal = false;
                        // Each ReferenceTuple pairs a check with its result flag. The wait's
                        // predicate reads only Item2 of each, and it ends when the switches have
                        // all acted or when the pressure has passed through the target.
                        var isAllSwitchActioned = new ReferenceTuple<IsAllSwitchActionedWithSwitchValueAntiShakeHandleHandle, bool>(IsAllSwitchActionedAntiShake, isAllSwitchActionedLocal);

                        var isRightTargetPressureLocal = false;
                        var isRealPressureWentThroughTarget = new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(_SwitchHelper.IsRealReferencePressureWentThroughTarget, isRightTargetPressureLocal);

                        // The timeout is itemCheckTimeout, polled every checkPeriod. A false
                        // result from the wait is treated as a timeout and aborts the whole run.
                        var switchValueStableWaitTimeout = (!WaitRealReferencePressureUntil(pressure => isAllSwitchActioned.Item2 ||                  //动作完成
                                                                                 isRealPressureWentThroughTarget.Item2,          //进点错误
                                                                                  itemCheckTimeout,
                                                                                  checkPeriod,
                                                                                  true));


                        if (switchValueStableWaitTimeout)
                        {
                            return false;
                        }

                        // An overshoot means the switches did not all act before the pressure
                        // passed the target. The low-speed ramp is held, and the operator may
                        // change the point's change-rate range. That choice sets
                        // isModifiedChangeRateRangeContinue.
                        if (isRealPressureWentThroughTarget.Item2)        //进点错误
                        {
                            //暂停压力控制器设定值变化过程
                            PauseLowSpeedControl(pressureController);

                            AskForModifyChangeRateRange(out isModifiedChangeRateRangeContinue, ref setpoint);

                        }


                        // Before retrying the up stroke, the pressure goes back to the low-slew
                        // near-approach pressure, or to the custom near-end pressure. The waits
                        // run below the target and then back up to it, so the retry starts from
                        // below again.
                        if (isModifiedChangeRateRangeContinue)
                        {
                            //继续实验
                            #region 压力回到起始位置-启用最高速下降
                            if ((WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed) || isDryRun)
                            {
                                PressureControllerStableState = false;
                                PressureControllerControlState = false;
                            }
                            else
                            {
                                if (!SetSlewrate(SlewRateMode.Low))
                                    return false;

                                _StrokeHelper.TryGetSlewRateLowNearPressure(out realTargetPressure, _upDownTestPressureRange, CurrentSetPoint.SetPoint, controlDiff * 2, calibrationRange);
                                //设定值变化速率定制(下降行程)
                                if (CalibrationProfile is PressureSwitchCalibrationProfile)
                                {
                                    var calibrationProfile = CalibrationProfile as PressureSwitchCalibrationProfile;
                                    if (calibrationProfile.IsCustomChangeRateRange && (CalibrationProfile.TestProgramPoints[pointIndex] is SwitchCalibrationPointInfo))
                                    {
                                        var realChangingRateRangeLocal = new PressureRange(setpoint.ChangeRateLow, setpoint.ChangeRateHigh, calibratedUnit);
                                        Pressure fromPressureLocal = Pressure.Empty;
                                        if (_StrokeHelper.TryGetStrokeNearEndPressure(out fromPressureLocal, _upDownTestPressureRange, realChangingRateRangeLocal))
                                        {
                                            realTargetPressure = fromPressureLocal;
                                        }
                                    }
                                }
                                fromPressure2 = RealReferencePressure;
                                SetTargetPressure(realTargetPressure);
                                if (!_SwitchHelper.IsRealReferencePressureCloseToTarget(realTargetPressure, controlDiff * 0.1))
                                {
                                    if (!WaitRealReferencePressureUntil(pressure => pressure.P <= realTargetPressure.P))
                                    {
                                        return false;
                                    }
                                    if (!WaitRealReferencePressureUntil(pressure => pressure.P >= realTargetPressure.P))
                                    {
                                        return false;
                                    }
                                }
                            }
                            #endregion
                        }   //END if (isModifiedChangeRateRange)

                    }   //END do
                    while (isModifiedChangeRateRangeContinue == true);

                    //获得环境条件实际值
                    GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);

                    #region 动作后,设定值恢复
                    // lstStroke keeps the reading right after the up stroke finishes, so the
                    // work-pressure detour below can return to it before the down stroke.
                    lstStroke = RealReferencePressure;
                    // Only Low-type points, and only when IsControlWorkPressure is set globally,
                    // make a detour. The pressure goes up to the point's WorkPressure, rounded to
                    // PressureControllerDigitDecimals, and then comes back down to lstStroke.
                    if (((CalibrationProfile.TestProgramPoints[pointIndex] as SwitchCalibrationPointInfo).Type == PressureSwitchSetPointControlType.Low)
                        && (GlobalParam.Instance.PressureSwitch.IsControlWorkPressure))
                    {
                        if ((WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed) && !isDryRun)
                        {
                            if (!SetSlewrate(SlewRateMode.Low))
                                return false;

                            _upDownTestPressureRange = _StrokeHelper.CalculateStrokeInfo(TestStroke.Up, _upDownTestPressureRange);
                            CurrentStroke = _upDownTestPressureRange;

                            realTargetPressure = new Pressure(DecimalDigitsRound.RoundDouble((CalibrationProfile.TestProgramPoints[pointIndex] as SwitchCalibrationPointInfo).WorkPressure,
                                             PressureControllerDigitDecimals), calibratedUnit);

                            var conjecturePressure = realTargetPressure;
                            if (!calibrationRange.Contains(realTargetPressure))
                            {
                                var theResult = _StrokeHelper.GetTheNearestOne(realTargetPressure.P, new List<double> { calibrationRange.Down.P, calibrationRange.Up.P });
                                conjecturePressure = new Pressure(theResult, calibratedUnit);
                            }
                            fromPressure2 = RealReferencePressure;
                            SetTargetPressure(realTargetPressure);
                            if (!_SwitchHelper.IsRealReferencePressureCloseToTarget(realTargetPressure, controlDiff * 0.1))
                            {
                                if (!WaitRealReferencePressureUntil(pressure => pressure.P >= realTargetPressure.P))
                                {
                                    return false;
                                }
                                if (!WaitRealReferencePressureUntil(pressure => pressure.P <= realTargetPressure.P))
                                {
                                    return false;
                                }
                            }
                            // The stroke is switched to Down before the pressure returns to
                            // lstStroke. The waits then go below and back up, matching the falling
                            // direction.
                            _upDownTestPressureRange = _StrokeHelper.CalculateStrokeInfo(TestStroke.Down, _upDownTestPressureRange);
                            CurrentStroke = _upDownTestPressureRange;
                            realTargetPressure = lstStroke;
                            fromPressure2 = RealReferencePressure;
                            SetTargetPressure(realTargetPressure);
                            if (!_SwitchHelper.IsRealReferencePressureCloseToTarget(realTargetPressure, controlDiff * 0.1))
                            {
                                if (!WaitRealReferencePressureUntil(pressure => pressure.P <= realTargetPressure.P))
                                {
                                    return false;
                                }
                                if (!WaitRealReferencePressureUntil(pressure => pressure.P >= realTargetPressure.P))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    #endregion

                    #region 下降过程
                    // The down stroke starts here. It mirrors the up stroke with its comparisons
                    // reversed: the ramp waits until the reading is at or below the far target.
                    _upDownTestPressureRange = _StrokeHelper.CalculateStrokeInfo(TestStroke.Down, _upDownTestPressureRange);
                    CurrentStroke = _upDownTestPressureRange;
                    ResetAllSwitchStatus(_upDownTestPressureRange);
                    do
                    {
                        isModifiedChangeRateRangeContinue = false;

                        if ((WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed) && !isDryRun)
                        {
                            if (!SetSlewrate(SlewRateMode.High))
                                return false;

                            var maxRatedPressureLocal = PressureRangeUpperTargetPressureHandle();

                            var comparedPressures = new List<double> { calibrationRange.Down.P, calibrationRange.Up.P, maxRatedPressureLocal.P };

                            _StrokeHelper.TryGetSlewRateLowFarPressure_FarFromCurrent(out realTargetPressure, _upDownTestPressureRange, RealReferencePressure.P, comparedPressures, calibratedUnit, controlDiff * 0.1);
                            realTargetPressure = VacuumTargetPressureHandle(realTargetPressure);
                            //设定值变化速率定制(下降行程)
                            if (CalibrationProfile is PressureSwitchCalibrationProfile)
                            {
                                var calibrationProfile = CalibrationProfile as PressureSwitchCalibrationProfile;
                                if (calibrationProfile.IsCustomChangeRateRange && (CalibrationProfile.TestProgramPoints[pointIndex] is SwitchCalibrationPointInfo))
                                {
                                    var realChangingRateRangeLocal = new PressureRange(setpoint.ChangeRateLow, setpoint.ChangeRateHigh, calibratedUnit);
                                    Pressure fromPressureLocal = Pressure.Empty;
                                    if (_StrokeHelper.TryGetStrokeFarEndPressure(out fromPressureLocal, _upDownTestPressureRange, realChangingRateRangeLocal))
                                    {
                                        realTargetPressure = fromPressureLocal;
                                    }
                                }

                            }
                            realTargetPressure = ZeroTargetPressureHandle(realTargetPressure);
                            fromPressure2 = RealReferencePressure;
                            SetTargetPressureLowSpeed(pressureController, realTargetPressure, _upDownTestPressureRange);
                            // This wait blocks until the falling ramp has reached the target
                            // pressure.
                            if (!WaitRealReferencePressureUntil(pressure => pressure.P <= realTargetPressure.P))      //等待压力到ParkPoint
                            {
                                return false;
                            }
                        }
                        bool isAllSwitchActionedLocal = false;
                        var isAllSwitchActioned = new ReferenceTuple<IsAllSwitchActionedWithSwitchValueAntiShakeHandleHandle, bool>(IsAllSwitchActionedAntiShake, isAllSwitchActionedLocal);

                        var isRightTargetPressureLocal = false;
                        var isRealPressureWentThroughTarget = new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(_SwitchHelper.IsRealReferencePressureWentThroughTarget, isRightTargetPressureLocal);

                        // The action-or-overshoot wait uses the same timeout and poll period as
                        // the up stroke. A timeout again ends the run with false.
                        var switchValueStableWaitTimeout = (!WaitRealReferencePressureUntil(pressure => isAllSwitchActioned.Item2 ||					//动作完成
                                                                                 isRealPressureWentThroughTarget.Item2,          //进点错误
                                                                                  itemCheckTimeout,
                                                                                  checkPeriod,
                                                                                  true));

                        if (switchValueStableWaitTimeout)
                        {
                            return false;
                        }

                        // An overshoot on the down stroke holds the ramp and offers the same
                        // change to the change-rate range.
                        if (isRealPressureWentThroughTarget.Item2)           //进点错误
                        {
                            //暂停压力控制器设定值变化过程
                            PauseLowSpeedControl(pressureController);

                            AskForModifyChangeRateRange(out isModifiedChangeRateRangeContinue, ref setpoint);
                        }

                        // Before retrying the down stroke, the pressure goes back to the
                        // near-approach pressure. The waits rise to the target and then settle
                        // back down to it, so the falling stroke can run again.
                        if (isModifiedChangeRateRangeContinue)
                        {
                            //继续实验

                            #region 压力回到起始位置-启用最高速下降

                            if ((WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed) || isDryRun)
                            {
                                PressureControllerStableState = false;
                                PressureControllerControlState = false;
                            }
                            else
                            {
                                if (!SetSlewrate(SlewRateMode.Low))
                                    return false;

                                _StrokeHelper.TryGetSlewRateLowNearPressure(out realTargetPressure, _upDownTestPressureRange, CurrentSetPoint.SetPoint, controlDiff * 2, calibrationRange);
                                //设定值变化速率定制(下降行程)
                                if (CalibrationProfile is PressureSwitchCalibrationProfile)
                                {
                                    var calibrationProfile = CalibrationProfile as PressureSwitchCalibrationProfile;
                                    if (calibrationProfile.IsCustomChangeRateRange && (CalibrationProfile.TestProgramPoints[pointIndex] is SwitchCalibrationPointInfo))
                                    {
                                        var realChangingRateRangeLocal = new PressureRange(setpoint.ChangeRateLow, setpoint.ChangeRateHigh, calibratedUnit);
                                        Pressure fromPressureLocal = Pressure.Empty;
                                        if (_StrokeHelper.TryGetStrokeNearEndPressure(out fromPressureLocal, _upDownTestPressureRange, realChangingRateRangeLocal))
                                        {
                                            realTargetPressure = fromPressureLocal;
                                        }
                                    }
                                }
                                fromPressure2 = RealReferencePressure;
                                SetTargetPressure(realTargetPressure);
                                if (!_SwitchHelper.IsRealReferencePressureCloseToTarget(realTargetPressure, controlDiff * 0.1))
                                {
                                    if (!WaitRealReferencePressureUntil(pressure => pressure.P >= realTargetPressure.P))
                                    {
                                        return false;
                                    }
                                    if (!WaitRealReferencePressureUntil(pressure => pressure.P <= realTargetPressure.P))
                                    {
                                        return false;
                                    }
                                }
                            }
                            #endregion

                        }   //END if (isModifiedChangeRateRangeContinue)

                    }   //END do
                    while (isModifiedChangeRateRangeContinue == true);

                    //获得环境条件实际值
                    GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);
                    #endregion

                    //上下行程循环 -- has done

                    for (var unitIndex = 0; unitIndex < UUTTestPanels.Count; unitIndex++)       //计算结果
                    {
                        // After each cycle, each panel copies the measured values into its data
                        // and then calculates, so partial results are visible during the remaining
                        // cycles.
                        var unitTestPanel = UUTTestPanels[unitIndex];
                        var unitTestData = unitTestPanel.UUTTestData;        //获得一台UUT对象

                        unitTestData.AssignmentData();
                        unitTestData.Calculate();
                    }
                }   //END for

                // When all cycles of a point are done, each panel calculates once more, so the
                // point's results cover every cycle.
                for (var unitIndex = 0; unitIndex < UUTTestPanels.Count; unitIndex++)       //计算结果
                {
                    var unitTestPanel = UUTTestPanels[unitIndex];
                    var unitTestData = unitTestPanel.UUTTestData;        //获得一台UUT对象

                    unitTestData.Calculate();
                }
		}	//END for

            // This return is reached only after every test point finished without a stop, a
            // timeout or a failed controller command.
            return true;
        }
    }
}
