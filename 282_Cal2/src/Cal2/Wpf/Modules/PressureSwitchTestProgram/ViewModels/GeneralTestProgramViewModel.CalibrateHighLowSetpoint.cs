/*
 * Runs a pressure switch through CycleCount ascending and descending strokes around its high and
 * low setpoints, using the working pressure controller and the reference pressure it reports. Each
 * stroke first moves quickly to a point near the setpoint. It then sweeps at middle or low speed
 * toward a far target while polling every switch panel with anti-shake checks. If the pressure
 * passes the far target before all switches act, low-speed control is paused and
 * AskForModifyChangeRateRange sets whether that stroke is repeated. After each cycle every panel's
 * test data is assigned and calculated. Any failed controller command or wait aborts with false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Cal2.DataAccess;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.Utils;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT;

namespace Cal2.Wpf.Modules.PressureSwitchTestProgram.ViewModels {
    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel {

        /// <summary>
        /// pointInfo is passed by ref to AskForModifyChangeRateRange, so a changed change-rate
        /// range or tolerance is picked up by later retries and strokes within this call.
        /// </summary>
        private bool CalibrateHighLowSetpoint(PressureSwitchHighLowCalibrationPointInfo pointInfo) {
            // With no controller, or a virtual comm instance, nothing is driven and the point
            // counts as calibrated.
            if (WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed)
                return true;

            var pressureController = WorkingPressureController.CommInstance as IPressureController;

            // The rated range is the default control range; when the controller reports its
            // setpoint limits as on, SetPointRange replaces it. Its ends feed lowerBounds.
            var controlRange = pressureController.RatedRange;
            if (pressureController.GetSetPointLimitsState()) {
                controlRange = pressureController.SetPointRange;
            }
            var switchProfile = CalibrationProfile as PressureSwitchCalibrationProfile;
            var highSetpoint = pointInfo.HighSetPoint;
            var lowSetpoint = pointInfo.LowSetPoint;
            // PointIndex is read once, so each panel's data slot stays fixed for this point while
            // the cycles run.
            var pointIndex = PointIndex;
            var controlUnit = CalibrationProfile.Range.Unit.Name;

            double controlDiff = 0.0;
            // Spans the two setpoints in the profile's unit and is used only to check whether the
            // reference pressure already lies between them.
            var calibRange = new PressureRange(highSetpoint, lowSetpoint, controlUnit);
            var targetPressure = MetrologyBase.Pressure.Empty;
            var fromPressure = MetrologyBase.Pressure.Empty;
            // Anti-shake takes 5 readings 200 ms apart. Each sweep wait gives up after 5 minutes,
            // polling every 10 ms.
            var checkShakeTimes = 5;
            var checkShakePeriod = TimeSpan.FromMilliseconds(200);
            var timeOut = TimeSpan.FromMinutes(5);
            var detectInterval = TimeSpan.FromMilliseconds(10);
            // These receive, through an out parameter, the switch value for each panel found by
            // the anti-shake check, kept separately for the ascending and descending strokes.
            var asc_SwitchPanel_ActionedSwitchValue = null as Dictionary<PressureSwitchTestPanelViewModel, SwitchValue>;
            var desc_SwitchPanel_ActionedSwitchValue = null as Dictionary<PressureSwitchTestPanelViewModel, SwitchValue>;
            // These are the candidate end pressures for the sweep target: both ends of the profile
            // range, both ends of the control range, and vacuum.
            var lowerBounds = new List<double> { CalibrationProfile.Range.Down.P, CalibrationProfile.Range.Up.P, controlRange.Down.P, controlRange.Up.P, VACUUM_PRESSURE.P };

            //驱动测试
            ResetAllSwitchStatus(PressureSwitchTestStroke.Unknown);

            ProgramStatus = TestProgramStatus.Calibrating;

            // When the pressure starts between the setpoints, it is driven at high slew rate
            // toward zero until it leaves the band. This makes the first ascending stroke start
            // outside the band.
            if (calibRange.Contains(RealReferencePressure)) {
                if (!SetSlewrate(SlewRateMode.High))
                    return false;

                targetPressure = ZERO_PRESSURE;

                if (!SetTargetPressure(targetPressure))
                    return false;

                if (!WaitRealReferencePressureUntil(p => !calibRange.Contains(p))) {
                    return false;
                }
            }

            // The first stroke is computed from the current reference pressure toward the high
            // setpoint. Each cycle then derives its stroke from the previous one.
            var stroke = _StrokeHelper.CalculateStrokeInfo(TestStroke.Asc, RealReferencePressure.P, new List<double> { highSetpoint });
            CurrentStroke = stroke;

            for (int loopIndex = 0; loopIndex < CycleCount; loopIndex++) {
                CycleIndex = loopIndex + 1;

                for (var i = 0; i < UUTTestPanels.Count; ++i) {              //调试为当前测试点数据显示，关联到界面，可根据需求更改
                    var testData = UUTTestPanels[i].UUTTestData as JJG544_2011_TestData;
                    // Data is laid out point by point, then cycle by cycle. For example, with
                    // pointIndex 2, CycleCount 3 and loopIndex 1, slot 2*3+1 = 7 is selected.
                    UUTTestPanels[i].SelectedPressureSetPointData = testData.PressureData[pointIndex * CycleCount + loopIndex];
                }

                bool shouldRetryCurrentPoint = false;

                stroke = _StrokeHelper.CalculateStrokeInfo(TestStroke.Asc, stroke);
                CurrentStroke = stroke;

                // The tolerance sets the windows used below. With a tolerance of 0.05, the fast
                // approach stops 0.1 short of the setpoint, and the movement and settle checks use
                // 0.005.
                controlDiff = pointInfo.HighSetPointTolerance;

                ResetAllSwitchStatus(stroke);

                // The stroke repeats only when AskForModifyChangeRateRange sets
                // shouldRetryCurrentPoint.
                do {
                    shouldRetryCurrentPoint = false;

                    if (!SetSlewrate(SlewRateMode.High))
                        return false;

                    // This is the fast-approach target near the high setpoint, offset by twice the
                    // tolerance within the profile range.
                    _StrokeHelper.TryGetSlewRateLowNearPressure(out targetPressure, stroke, highSetpoint, controlDiff * 2.0, CalibrationProfile.Range);

                    {
                        //如果开关支持自定义特殊的速率变化范围，则重新获取
                        if (switchProfile.IsCustomChangeRateRange) {
                            // With a custom change-rate range, its near end replaces the computed
                            // approach target, but only when TryGetStrokeNearEndPressure succeeds.
                            var range = pointInfo.HighSetPointChangeRateRange;
                            var targetPressure2 = MetrologyBase.Pressure.Empty;

                            if (_StrokeHelper.TryGetStrokeNearEndPressure(out targetPressure2, stroke, range)) {
                                targetPressure = targetPressure2;
                            }
                        }
                    }

                    //慢速控制前的初始化

                    fromPressure = RealReferencePressure;

                    if (!SetTargetPressure(targetPressure))
                        return false;

                    // The waits are skipped if the pressure is already within 0.1 × tolerance of
                    // the target. Otherwise the code first waits for the controller to react
                    // (unstable, or moved away from fromPressure) and then waits for it to settle
                    // or arrive. Without the first wait, a still-stable controller would end the
                    // second wait at once.
                    if (!_SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure, controlDiff * 0.1)) {
                        if (!WaitRealReferencePressureUntil(p => !_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureFarFromSource(fromPressure, controlDiff * 0.1))) {
                            return false;
                        }
                        if (!WaitRealReferencePressureUntil(p => _SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure, controlDiff * 0.1))) {
                            return false;
                        }
                    }

                    // Switch states are cleared again after the fast approach, so actions during
                    // the approach are not counted.
                    ResetAllSwitchStatus(stroke);

                    if (!SetSlewrate(SlewRateMode.Middle))
                        return false;

                    // The sweep target is picked from lowerBounds, at least 0.1 × tolerance away
                    // from the current pressure, in the direction of the stroke.
                    _StrokeHelper.TryGetSlewRateLowFarPressure_FarFromCurrent(out targetPressure, stroke, RealReferencePressure.P, lowerBounds, controlUnit, controlDiff * 0.1);

                    {
                        //如果开关支持自定义特殊的速率变化范围，则重新获取
                        if (switchProfile.IsCustomChangeRateRange) {
                            var range = pointInfo.HighSetPointChangeRateRange;
                            var targetPressure2 = MetrologyBase.Pressure.Empty;

                            // The far end of the custom change-rate range overrides the sweep
                            // target, but only when TryGetStrokeFarEndPressure succeeds.
                            if (_StrokeHelper.TryGetStrokeFarEndPressure(out targetPressure2, stroke, range)) {
                                targetPressure = targetPressure2;
                            }
                        }
                    }

                    // Whichever target was chosen passes through ZeroTargetPressureHandle before
                    // it is sent.
                    targetPressure = ZeroTargetPressureHandle(targetPressure);

                    //慢速控制前的初始化

                    fromPressure = RealReferencePressure;

                    if (!SetTargetPressureLowSpeed(pressureController,  targetPressure, stroke))
                        return false;

                    // The sweep start is confirmed before polling switches, so the
                    // went-through-target check compares against a pressure the controller has
                    // actually left.
                    if (!WaitRealReferencePressureUntil(p => !_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureFarFromSource(fromPressure, controlDiff * 0.1))) {
                        return false;
                    }

                    // Each ReferenceTuple pairs a check with its last result. After the wait, this
                    // shows which condition ended it.
                    var isAllSwitchActioned = new ReferenceTuple<IsAllSwitchActionedWithSwitchValueAntiShakeHandleHandle, bool>(this.IsAllSwitchActionedAntiShake, false);
                    var isRealPressureWentThroughTarget = new ReferenceTuple<Func<MetrologyBase.Pressure, MetrologyBase.Pressure, bool>, bool>(this._SwitchHelper.IsRealReferencePressureWentThroughTarget, false);

                    // Switch action is checked first and returns early. The went-through check
                    // therefore runs only while some switch has not acted.
                    if (!WaitRealReferencePressureUntil(p => {
                        isAllSwitchActioned.Item2 = isAllSwitchActioned.Item1(pressureController, checkShakeTimes, checkShakePeriod, out asc_SwitchPanel_ActionedSwitchValue);

                        if (isAllSwitchActioned.Item2)
                            return true;

                        isRealPressureWentThroughTarget.Item2 = isRealPressureWentThroughTarget.Item1(fromPressure, targetPressure);

                        if (isRealPressureWentThroughTarget.Item2)
                            return true;

                        return false;
                    }, timeOut, detectInterval, true)) {
                        return false;
                    }

                    // This is true only when the pressure passed the far target without every
                    // switch acting. Sweeping is paused before AskForModifyChangeRateRange is
                    // called.
                    if (isRealPressureWentThroughTarget.Item2) {
                        PauseLowSpeedControl(pressureController);

                        // ask set point change rate range
                        AskForModifyChangeRateRange(out shouldRetryCurrentPoint, ref pointInfo, stroke);
                    }
                } while (shouldRetryCurrentPoint);

                // The descending stroke mirrors the ascending one, using the low setpoint,
                // LowSetPointTolerance and LowSetPointChangeRateRange.
                stroke = _StrokeHelper.CalculateStrokeInfo(TestStroke.Desc, stroke);
                CurrentStroke = stroke;

                controlDiff = pointInfo.LowSetPointTolerance;

                ResetAllSwitchStatus(stroke);

                do {
                    shouldRetryCurrentPoint = false;

                    if (!SetSlewrate(SlewRateMode.High))
                        return false;

                    // This is the fast-approach target near the low setpoint, offset by twice the
                    // low tolerance.
                    _StrokeHelper.TryGetSlewRateLowNearPressure(out targetPressure, stroke, lowSetpoint, controlDiff * 2.0, CalibrationProfile.Range);

                    {
                        //如果开关支持自定义特殊的速率变化范围，则重新获取
                        if (switchProfile.IsCustomChangeRateRange) {
                            var range = pointInfo.LowSetPointChangeRateRange;
                            var targetPressure2 = MetrologyBase.Pressure.Empty;

                            if (_StrokeHelper.TryGetStrokeNearEndPressure(out targetPressure2, stroke, range)) {
                                targetPressure = targetPressure2;
                            }
                        }
                    }

                    //慢速控制前的初始化


                    fromPressure = RealReferencePressure;

                    if (!SetTargetPressure(targetPressure))
                        return false;

                    // This is the same two-step react-then-settle wait as in the ascending stroke,
                    // skipped when the pressure is already close to the target.
                    if (!_SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure, controlDiff * 0.1)) {
                        if (!WaitRealReferencePressureUntil(p => !_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureFarFromSource(fromPressure, controlDiff * 0.1))) {
                            return false;
                        }
                        if (!WaitRealReferencePressureUntil(p => _SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure, controlDiff * 0.1)))

                            return false;
                    }

                    ResetAllSwitchStatus(stroke);

                    if (!SetSlewrate(SlewRateMode.Middle))
                        return false;

                    // This is the far target for the descending sweep, chosen from the same
                    // lowerBounds and at least 0.1 × the low tolerance away.
                    _StrokeHelper.TryGetSlewRateLowFarPressure_FarFromCurrent(out targetPressure, stroke, RealReferencePressure.P, lowerBounds, controlUnit, controlDiff * 0.1);

                    {
                        //如果开关支持自定义特殊的速率变化范围，则重新获取
                        if (switchProfile.IsCustomChangeRateRange) {
                            var range = pointInfo.LowSetPointChangeRateRange;
                            var targetPressure2 = MetrologyBase.Pressure.Empty;

                            if (_StrokeHelper.TryGetStrokeFarEndPressure(out targetPressure2, stroke, range)) {
                                targetPressure = targetPressure2;
                            }
                        }
                    }

                    targetPressure = ZeroTargetPressureHandle(targetPressure);

                    //慢速控制前的初始化

                    fromPressure = RealReferencePressure;

                    // The controller and stroke are passed so the low-speed sweep runs in the
                    // descending direction.
                    if (!SetTargetPressureLowSpeed(pressureController, targetPressure, stroke))
                        return false;

                    if (!WaitRealReferencePressureUntil(p => !_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureFarFromSource(fromPressure, controlDiff * 0.1))) {
                        return false;
                    }

                    // These are the same ReferenceTuple types as in the ascending stroke, written
                    // with full namespace qualification.
                    var isAllSwitchActioned = new DomainModel.Calibration.CalibrationPoint.ReferenceTuple<IsAllSwitchActionedWithSwitchValueAntiShakeHandleHandle, bool>(this.IsAllSwitchActionedAntiShake, false);
                    var isRealPressureWentThroughTarget = new DomainModel.Calibration.CalibrationPoint.ReferenceTuple<Func<MetrologyBase.Pressure, MetrologyBase.Pressure, bool>, bool>(this._SwitchHelper.IsRealReferencePressureWentThroughTarget, false);

                    if (!WaitRealReferencePressureUntil(p => {
                        isAllSwitchActioned.Item2 = isAllSwitchActioned.Item1(pressureController, checkShakeTimes, checkShakePeriod, out desc_SwitchPanel_ActionedSwitchValue);

                        if (isAllSwitchActioned.Item2)
                            return true;

                        isRealPressureWentThroughTarget.Item2 = isRealPressureWentThroughTarget.Item1(fromPressure, targetPressure);

                        if (isRealPressureWentThroughTarget.Item2)
                            return true;

                        return false;
                    }, timeOut, detectInterval, true)) {
                        return false;
                    }

                    // This runs only if the low setpoint sweep overshot without all switches
                    // acting. The controller is then paused and a retry may be requested.
                    if (isRealPressureWentThroughTarget.Item2) {
                        PauseLowSpeedControl(pressureController);
                        // ask set point change rate range
                        AskForModifyChangeRateRange(out shouldRetryCurrentPoint, ref pointInfo, stroke);
                    }
                } while (shouldRetryCurrentPoint);

                // Data is assigned and calculated after both strokes of every cycle, so the
                // results refresh once per cycle.
                for (var i = 0; i < UUTTestPanels.Count; ++i) {
                    var uutTestPanel = UUTTestPanels[i];
                    var testData = uutTestPanel.UUTTestData;

                    testData.AssignmentData();
                    testData.Calculate();
                }

            }

            // This is reached after every cycle completes. With a CycleCount of zero, only the
            // initial reset and band exit run before true is returned.
            return true;
        }
    }
}
