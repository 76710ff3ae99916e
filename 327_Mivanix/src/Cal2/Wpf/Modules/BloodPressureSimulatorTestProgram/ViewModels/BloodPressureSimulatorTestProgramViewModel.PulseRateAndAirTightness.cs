/*
 * Runs the pulse-rate error item and the air-tightness item of a blood pressure simulator
 * calibration, and records results into each panel's JJF1626_2017_TestData. Each step polls the
 * shared ProgramStatus, which UI commands change while a step runs. Pausing calls SetPauseStatus,
 * Stopping makes the step return false, and the redo, previous and next statuses rewind or advance
 * the point counters. Pressure is applied with SetTargetPressure in control mode and awaited until
 * stable. The code then switches to measure mode while AirTightnessTestBlockingCountdown pumps a
 * dispatcher frame and shows the remaining time as mm:ss.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DynamicDataDisplay;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MeasureValue = Cal2.MetrologyBase.MeasureValue;

namespace Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.ViewModels {
    public partial class BloodPressureSimulatorTestProgramViewModel : PressureTestProgramBaseViewModel {

        #region 脉率误差试验

        /// <summary>
        /// Steps through every point of TestItemOfPulseRateError.Points, pressurizing and then
        /// collecting waveform data for each. Returns false on stop, on a cancelled prompt, or when
        /// setting or stabilizing pressure fails. Returns true after all points are calculated and
        /// the item result has been computed for every panel.
        /// </summary>
        private bool SimulateBloodPressurePlusRateErrorCalProcess() {
            if (ProgramStatus == TestProgramStatus.Pausing) {
                SetPauseStatus();
            }
            if (ProgramStatus == TestProgramStatus.Stopping) {
                return false;
            }
            ProgramStatus = TestProgramStatus.Calibrating;

            // Panel properties are bound to the UI, so the tab switch is marshalled through
            // DispatcherInvoke.
            DispatcherInvoke(() => {
                foreach (var item in UUTTestPanels) {
                    ((BloodPressureSimulatorTestPanelViewModel)item).SelectTabIndex = 3;
                }
            });

            var calibrationProfile = CalibrationProfile as BloodPressureSimulatorCalibrationProfile;
            var point = calibrationProfile.TestItemOfPulseRateError.Points;
            // count bounds the loop and pointIndex selects the point, and the two always move
            // together. Redo subtracts one from each so the next pass re-enters the same point;
            // previous subtracts two. Example: at pointIndex 2 and count 3, CalPreviousPoint
            // leaves 0 and 1, and the increments at the top of the loop make them 1 and 2, so
            // point 1 runs next.
            int count = 0;
            int pointIndex = -1;
            while (++count <= point.Count) {
                if (ProgramStatus == TestProgramStatus.Pausing) {
                    SetPauseStatus();
                }
                if (ProgramStatus == TestProgramStatus.Stopping) {
                    return false;
                }
                ProgramStatus = TestProgramStatus.Calibrating;
                EnableCollection = true;
                IsReadingPulseRateErrorWaveFormData = false;
                // pointIndex is incremented here, before anything reads it, so the first pass uses
                // index 0 and the previous-point command is allowed from the second point on.
                _CanCalPreviousPoint = ++pointIndex > 0;
                _CanCalNextPoint = pointIndex <= point.Count - 1;
                foreach (var item in UUTTestPanels) {
                    ((BloodPressureSimulatorTestPanelViewModel)item).SelectPulseRateErrorIndex = pointIndex;
                }
                var setPointInfo = point[pointIndex];
                //清空表库
                for (int index = 0; index < UUTTestPanels.Count; index++) {
                    // Old readings of this point are cleared on every panel, so a redone or
                    // revisited point starts with no data.
                    var pointData = (UUTTestPanels[index].UUTTestData as JJF1626_2017_TestData)?.PulseRateErrorSetPointData;
                    pointData[pointIndex].ClearTestData();
                }

                UcBloodTestStationPointToolbarViewModel.Updata(calibrationProfile.TestItemOfPulseRateError.TestItemName, DUTUnit.ToString(), calibrationProfile.TestItemOfPulseRateError.BindingSystolicPressure, calibrationProfile.TestItemOfPulseRateError.BindingDiastolicPressure, setPointInfo.BindingSetPoint, false);

                //更新显示脉率误差数据采集时间
                TimeSpan testTime = TimeSpan.FromSeconds(((BloodPressureSimulatorStationModeConfigViewModel)StationSetting).PulseRateErrorTestTime);
                // Uses only the Minutes and Seconds components, e.g. 90 s gives "01:30"; whole
                // hours are not shown.
                PulseRateErrorTestTimeDisplay = string.Format("{0:D2}:{1:D2}", testTime.Minutes, testTime.Seconds);
                // Placeholder until the countdown callback sees waveform data for this point.
                PulseRateErrorWaveformCount = "---";
                if (ProgramStatus == TestProgramStatus.Pausing) {
                    SetPauseStatus();
                }
                if (ProgramStatus == TestProgramStatus.Stopping) {
                    return false;
                }

                IsShowSetPointControlToolbar = false;
                // The first line is the localized heading. It is followed by systolic and
                // diastolic pressure in the DUT unit, the set-point pulse rate in times per
                // minute, and the pulse volume in cc. Placeholder {3} is used twice for the unit.
                string prompt = string.Format("{0}\r\n{1}:{2}{3},{4}:{5}{3},{6}:{7}{8},{9}:{10}{11}",
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_HINT_SETMODE"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SYSTOLICPRESSURE"),
                    calibrationProfile.TestItemOfPulseRateError.BindingSystolicPressure,
                    DUTUnit.ToString(),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DIASTOLICPRESSURE"),
                    calibrationProfile.TestItemOfPulseRateError.BindingDiastolicPressure,
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PULSERATE_NIBP"),
                    setPointInfo.BindingSetPoint,
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TIMES_MIN"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PULSEVOLUME_NIBP"),
                    calibrationProfile.TestItemOfPulseRateError.BindingPulseVolume,
                    "cc");
                // Cancelling the operator prompt ends the whole item with false.
                if (!OpenStepPrompt(prompt, LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_HINT_SETMODE"))) {
                    return false;
                }
                IsShowSetPointControlToolbar = true;
                //初始化图表
                InitPulsRateErrorChart(pointIndex);

                var realTargetValue = calibrationProfile.TestItemOfPulseRateError.ReferencePressure;
                // The configured offset is stored in kPa, so it is converted to the DUT unit and
                // rounded to 7 decimals before GetTargetPressure combines it with the reference
                // pressure.
                var controlDiff = Math.Round(UnitConverter.TransferUnit(((BloodPressureSimulatorStationModeConfigViewModel)StationSetting).BloodPressureOffset, PressureUnit.kPa, DUTUnit), 7);
                var pressureValue = GetTargetPressure(realTargetValue, controlDiff, 0, true);
                SetControlPressureMode();
                //设置目标气压，打开气压平台（参考平台除外）控制
                if (!SetTargetPressure(new Pressure(pressureValue, DUTUnit.ToString()))) {
                    return false;
                }
                //等待气压稳定
                if (!JudgingStability(setPointInfo.SetPoint, realTargetValue, true)) {
                    return false;
                }
                if (ProgramStatus == TestProgramStatus.Stopping) {
                    return false;
                }
                // The status left behind by the stability wait decides the branch. Pause and redo
                // vent and repeat this point. Next vents and moves on without collecting, because
                // pointIndex already points here and the loop increments it. CollectingData falls
                // through to collection, as does previous on the first point, where there is
                // nothing to go back to.
                if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint) {
                    Vent();
                    --pointIndex;
                    --count;
                    continue;
                } else if (ProgramStatus == TestProgramStatus.CalNextPoint) {
                    Vent();
                    continue;
                } else if (ProgramStatus == TestProgramStatus.CollectingData) {
                    //启动数据采集命令
                } else if (ProgramStatus == TestProgramStatus.CalPreviousPoint) {
                    if (pointIndex > 0) {
                        Vent();
                        pointIndex -= 2;
                        count -= 2;
                        continue;
                    }
                }

                // Measure mode stops pressurizing. The 2 s sleep lets the pressure settle before
                // waveform capture starts.
                ProgramStatus = TestProgramStatus.CollectingData;
                EnableCollection = false;
                SetMeasurePressureMode();     //停止加压
                Thread.Sleep(2000);

                //开始采集脉率误差的波形数据
                IsReadingPulseRateErrorWaveFormData = true;

                //等待倒计时
                AirTightnessTestBlockingCountdown(((BloodPressureSimulatorStationModeConfigViewModel)StationSetting).PulseRateErrorTestTime, (time) => {
                    PulseRateErrorTestTimeDisplay = time;
                    var data = (UUTTestPanels[0].UUTTestData as JJF1626_2017_TestData).PulseRateErrorSetPointData[pointIndex].WaveformData;
                    if (data != null && data.Count > 0) {
                        var num = data.Count + 2;
                        PulseRateErrorWaveformCount = num.ToString();
                    }
                });

                //停止采集波形数据
                IsReadingPulseRateErrorWaveFormData = false;

                // Returns to control mode after capture. Unlike the earlier check, CalNextPoint
                // does nothing here: it falls through to venting and calculating, so the point
                // just measured still gets its result.
                SetControlPressureMode();
                if (ProgramStatus == TestProgramStatus.Stopping) {
                    return false;
                }
                if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint) {
                    Vent();
                    --pointIndex;
                    --count;
                    continue;
                } else if (ProgramStatus == TestProgramStatus.CalNextPoint) {
                } else if (ProgramStatus == TestProgramStatus.CalPreviousPoint) {
                    if (pointIndex > 0) {
                        Vent();
                        pointIndex -= 2;
                        count -= 2;
                        continue;
                    }
                }
                // Each panel's result for this point is calculated only after venting.
                Vent();

                for (int index = 0; index < UUTTestPanels.Count; index++) {
                    var pointData = (UUTTestPanels[index].UUTTestData as JJF1626_2017_TestData)?.PulseRateErrorSetPointData;
                    pointData[pointIndex].Calculate();
                }
            }

            // After the last point, the item result is computed per panel; the StringBuilder
            // passed in is not read afterwards.
            for (int index = 0; index < UUTTestPanels.Count; index++) {
                (UUTTestPanels[index].UUTTestData as JJF1626_2017_TestData)?.CalculatePulseRateErrorItemResult(new System.Text.StringBuilder());
            }
            // Both controller state flags are cleared once the item finishes normally.
            PressureControllerControlState = PressureControllerMeasureState = false;
            return true;
        }

        #endregion

        #region 气密性检查

        /// <summary>
        /// Automatic air-tightness check. It prompts the operator, pressurizes to
        /// AirTightnessSetPoint and waits for stability, then switches to measure mode. It waits
        /// AirTightnessStableDuration, records the reference pressure as the initial value, and
        /// waits AirTightnessTestDuration. It records the end value and vents. Returns false on a
        /// cancelled prompt, a failed pressure command, or any interrupting status during either
        /// countdown.
        /// </summary>
        private bool AirTightnessAutoCalProcess() {
            if (ProgramStatus == TestProgramStatus.Pausing) {
                SetPauseStatus();
            }
            if (ProgramStatus == TestProgramStatus.Stopping) {
                return false;
            }
            ProgramStatus = TestProgramStatus.Calibrating;
            IsShowSetPointControlToolbar = false;
            // The panels are switched to the air-tightness tab on the UI dispatcher.
            DispatcherInvoke(() => {
                foreach (var item in UUTTestPanels) {
                    ((BloodPressureSimulatorTestPanelViewModel)item).SelectTabIndex = 4;
                }
            });

            //打开设定值试验点工具栏之前的提示
            string prompt = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_AIRTIGHTNESS_PROMPT1");
            if (!OpenStepPrompt(prompt, prompt)) {
                return false;
            }

            //初始化图表
            InitPressureChartOfAirTightnessTestItem();
            //初始化等待时间
            TimeSpan stable = TimeSpan.FromMinutes(((BloodPressureSimulatorStationModeConfigViewModel)StationSetting).AirTightnessStableDuration);
            TimeSpan test = TimeSpan.FromMinutes(((BloodPressureSimulatorStationModeConfigViewModel)StationSetting).AirTightnessTestDuration);
            AirTightnessStableDurationDisplay = string.Format("{0:D2}:{1:D2}", stable.Minutes, stable.Seconds);
            AirTightnessTestDurationDisplay = string.Format("{0:D2}:{1:D2}", test.Minutes, test.Seconds);
            //准备参数
            var uutInfo = UUTTestPanels[0].UUTInfo as BloodPressureSimulatorInfo;
            var calibrationProfile = CalibrationProfile as BloodPressureSimulatorCalibrationProfile;
            // Number of decimals implied by the UUT resolution, used when rounding the recorded
            // pressures.
            int digit = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
            //获取稳定判断值
            var controlDiff = ((BloodPressureSimulatorStationModeConfigViewModel)StationSetting).ControlDiffOfStable;
            controlDiff = Math.Round(UnitConverter.TransferUnit(controlDiff, PressureUnit.kPa, DUTUnit), 7);

            var targetValue = new Pressure(calibrationProfile.AirTightnessSetPoint.SetPoint, calibrationProfile.AirTightnessSetPoint.Unit);
            // IsReferencePressureCloseToCurrentSetPoint compares against CurrentSetPoint, so it
            // must be set before the stability loops.
            CurrentSetPoint = new CalibrationPointInfo(targetValue);
            if (!SetTargetPressure(targetValue)) {
                return false;
            }
            // Live data is read and charted from now on, but not saved until the stabilization
            // countdown is over.
            IsReadingLiveDataOfAirTightnessTestItem = true;
            IsSavingLiveDataOfAirTightnessTestItem = false;
            var groundTmp = uutInfo.Range;
            //获取允差
            var qianChaTmp = uutInfo.GetTolerance(targetValue.P, double.NaN);
            var stableJudgeVal = qianChaTmp;
            var tolerance = qianChaTmp;
            // Stability is judged either by the controller's own flag or by the reference
            // readings. Each loop waits only when the matching device exists and is not virtual;
            // otherwise the code goes straight to the countdown. Pause, redo, previous and next
            // break out early, and the countdown then returns false at once for those statuses.
            if (!CalibrationProfile.IsReferenceJudgeStable) {
                if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && WorkingPressureController.CommInstance.IsVirtualed == false) {
                    // Counts consecutive polls reporting StableState; any unstable poll resets it
                    // to 0. The loop exits after 3 in a row while the reference pressure is close
                    // to the set point.
                    int stableIndex = 0;
                    do {
                        if (ProgramStatus == TestProgramStatus.Stopping) {
                            return false;
                        }
                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint) {
                            break;
                        }
                        if (ProgramStatus == TestProgramStatus.CollectingData) {
                            break;
                        }
                        // Pauses between polls so the loop does not spin while waiting for new
                        // controller readings.
                        DispatcherSleeper.Sleep(0.1);
                        if (RealControllerValue == null) {
                            // A missing or faulted reading skips the update without resetting
                            // stableIndex, and the loop condition keeps waiting.
                            continue;
                        }
                        if (RealControllerValue.IsFault) {
                            continue;
                        }
                        if (RealControllerValue.ControlMode == MeasureValue.PressureControlMode.Control) {
                            PressureControllerControlState = true;
                        }
                        if (RealControllerValue.StableState) {
                            stableIndex++;
                        } else {
                            stableIndex = 0;
                        }
                        PressureControllerStableState = RealControllerValue.StableState;
                    } while (!(RealControllerValue != null && RealControllerValue.StableState && stableIndex >= 3) || IsReferencePressureCloseToCurrentSetPoint(tolerance) == false);
                }
            } else {
                if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed == false) {
                    // Instability limit as a percentage of the UUT range span, e.g. span 40 ×
                    // StabilityParameter 0.5 % = 0.2. It is given to a new DataCollector together
                    // with the configured data size and collection time in seconds.
                    double unStableLimit = groundTmp.GetSpan() * (CalibrationProfile.StabilityParameter * 0.01);
                    BalanceInstance = new DataCollector(unStableLimit, CalibrationProfile.LimitDataSize, new TimeSpan(0, 0, CalibrationProfile.LimitCollectionTime));
                    do {
                        if (ProgramStatus == TestProgramStatus.Stopping) {
                            return false;
                        }
                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint) {
                            break;
                        }
                        if (ProgramStatus == TestProgramStatus.CollectingData) {
                            break;
                        }
                        DispatcherSleeper.Sleep(0.1);
                        if (RealControllerValue == null) {
                            continue;
                        }
                        if (RealControllerValue.IsFault) {
                            continue;
                        }
                        if (RealControllerValue.ControlMode == MeasureValue.PressureControlMode.Control) {
                            PressureControllerControlState = true;
                        }
                        // Here stability comes from IsStableByReferenceJudge rather than the
                        // controller flag, and a single stable poll is enough.
                        PressureControllerStableState = IsStableByReferenceJudge(stableJudgeVal);
                    } while (!(RealControllerValue != null && PressureControllerStableState == true && RealControllerValue != null) || IsReferencePressureCloseToCurrentSetPoint(tolerance) == false);
                }
            }

            // Measure mode stops the controller from adding pressure, so any drop during the test
            // comes from the UUT rather than being compensated.
            PressureControllerStableState = false;
            SetMeasurePressureMode();
            // Stabilization wait in seconds. It returns false on stop, pause, redo, previous or
            // next.
            if (!AirTightnessTestBlockingCountdown(((BloodPressureSimulatorStationModeConfigViewModel)StationSetting).AirTightnessStableDuration * 60, (time) => {
                AirTightnessStableDurationDisplay = time;
            })) {
                return false;
            }

            //清空图表
            for (int index = 0; index < UUTTestPanels.Count; index++) {
                DispatcherInvoke(() => {
                    ((BloodPressureSimulatorTestPanelViewModel)UUTTestPanels[index]).ClearChartPointsOfAirTightnessTestItem();
                });
            }

            // From here the live readings are saved as test data.
            IsSavingLiveDataOfAirTightnessTestItem = true;
            foreach (BloodPressureSimulatorTestPanelViewModel uutPanel in UUTTestPanels) {
                var uutData = uutPanel.UUTTestData as JJF1626_2017_TestData;
                uutData.AirTighnessTestDuration = calibrationProfile.AirTightnessTestDuration;
                // The initial value is the reference pressure at the start of the test window,
                // rounded to the UUT's resolution digits.
                uutData.InitialPressureValueOfAirTighness = DecimalDigitsRound.Round(RealReferencePressure.P, digit);

                //加上允许漏气量
                double allowableLeakageAmount = (double)uutInfo.BloodPressureSimulatorExtendInfo.GasTightness.Value * calibrationProfile.AirTightnessTestDuration * 0.001;
                DispatcherInvoke(() => {
                    uutPanel.InitChartMarkLineOfAirTightnessTestItem(RealReferencePressure.P, RealReferencePressure.P - allowableLeakageAmount);
                });
            }

            // Test window countdown; any interruption returns false before an end value is
            // written.
            if (!AirTightnessTestBlockingCountdown(((BloodPressureSimulatorStationModeConfigViewModel)StationSetting).AirTightnessTestDuration * 60, (time) => {
                AirTightnessTestDurationDisplay = time;
            })) {
                return false;
            }

            foreach (BloodPressureSimulatorTestPanelViewModel uutPanel in UUTTestPanels) {
                JJF1626_2017_TestData uutData = uutPanel.UUTTestData as JJF1626_2017_TestData;
                // The end value is the reference pressure when the test window finishes, rounded
                // like the initial value.
                uutData.EndPressureValueOfAirTighness = DecimalDigitsRound.Round(RealReferencePressure.P, digit);
            }

            // Stops reading and saving live data before venting and clearing the controller flags.
            IsReadingLiveDataOfAirTightnessTestItem = false;
            IsSavingLiveDataOfAirTightnessTestItem = false;
            Vent();
            PressureControllerControlState = PressureControllerMeasureState = false;
            return true;
        }

        /// <summary>
        /// UUT漏气手动查处来
        /// </summary>
        private bool AirTightnessManualCalProcess() {
            if (ProgramStatus == TestProgramStatus.Pausing) {
                SetPauseStatus();
            }
            if (ProgramStatus == TestProgramStatus.Stopping) {
                return false;
            }
            ProgramStatus = TestProgramStatus.Calibrating;
            IsShowSetPointControlToolbar = false;
            DispatcherInvoke(() => {
                foreach (var item in UUTTestPanels) {
                    ((BloodPressureSimulatorTestPanelViewModel)item).SelectTabIndex = 4;
                }
            });

            //打开设定值试验点工具栏之前的提示
            string prompt = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_AIRTIGHTNESS_PROMPT2");
            if (!OpenStepPrompt(prompt, prompt)) {
                return false;
            }

            var calibrationProfile = CalibrationProfile as BloodPressureSimulatorCalibrationProfile;
            foreach (BloodPressureSimulatorTestPanelViewModel uutPanel in UUTTestPanels) {
                // The panel inputs are prefilled with the DUT unit, the profile duration, and the
                // set point as both initial and end pressure.
                uutPanel.AirTighnessDataInputUnit = DUTUnit.Name;
                uutPanel.AirTighnessTestDuration = calibrationProfile.AirTightnessTestDuration;
                uutPanel.InitialPressureValueOfAirTighness = uutPanel.EndPressureValueOfAirTighness = calibrationProfile.AirTightnessSetPoint.BindingSetPoint;
            }

            // The loop below waits only on this flag, so the method returns true only after the
            // confirm handler clears it.
            IsOpenAirTightnessDataInputPanel = true;
            do {
                if (ProgramStatus == TestProgramStatus.Pausing) {
                    SetPauseStatus();
                }
                if (ProgramStatus == TestProgramStatus.Stopping) {
                    return false;
                }
            } while (IsOpenAirTightnessDataInputPanel);
            return true;
        }

        /// <summary>
        /// Copies the operator's entries from each panel into its test data and closes the input
        /// panel. Entries in the DUT unit are copied as typed. Entries in another unit are parsed,
        /// converted to the DUT unit and rounded to the resolution digits, e.g. 100 kPa becomes
        /// about 750.06 when the DUT unit is mmHg. A panel whose entries do not parse is skipped
        /// and keeps its previous values.
        /// </summary>
        private void ConfirmInputAirTightnessTestData() {
            // Clearing this flag ends the waiting loop in AirTightnessManualCalProcess.
            IsOpenAirTightnessDataInputPanel = false;
            foreach (BloodPressureSimulatorTestPanelViewModel uutPanel in UUTTestPanels) {
                var uutData = uutPanel.UUTTestData as JJF1626_2017_TestData;
                uutData.AirTighnessTestDuration = uutPanel.AirTighnessTestDuration;
                if (uutPanel.AirTighnessDataInputUnit.Equals(DUTUnit.Name)) {
                    uutData.InitialPressureValueOfAirTighness = uutPanel.InitialPressureValueOfAirTighness;
                    uutData.EndPressureValueOfAirTighness = uutPanel.EndPressureValueOfAirTighness;
                } else {
                    double initTmp;
                    double endTmp;
                    if (!double.TryParse(uutPanel.InitialPressureValueOfAirTighness, out initTmp) || !double.TryParse(uutPanel.EndPressureValueOfAirTighness, out endTmp)) {
                        continue;
                    }
                    var uutInfo = uutPanel.UUTInfo as BloodPressureSimulatorInfo;
                    int digit = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                    var transferedVal = UnitConverter.TransferUnit(initTmp, Unit.GetUnit(uutPanel.AirTighnessDataInputUnit), DUTUnit);
                    uutData.InitialPressureValueOfAirTighness = DecimalDigitsRound.Round(transferedVal, digit);
                    transferedVal = UnitConverter.TransferUnit(endTmp, Unit.GetUnit(uutPanel.AirTighnessDataInputUnit), DUTUnit);
                    uutData.EndPressureValueOfAirTighness = DecimalDigitsRound.Round(transferedVal, digit);
                }
            }
        }
        #endregion

        /// <summary>
        /// Blocks the caller for totalSeconds by pushing a nested DispatcherFrame on the current
        /// thread's dispatcher, so that dispatcher keeps processing while it waits. A 10 ms timer
        /// refreshes the display, and a negative duration returns false immediately. Returns true
        /// when the time runs out and false if stop, pause, redo, previous or next is seen first. A
        /// zero duration shows "00:00" on the first tick and returns true.
        /// </summary>
        public bool AirTightnessTestBlockingCountdown(double totalSeconds, Action<string> updateDisplay) {
            if (totalSeconds < 0) return false;

            DateTime startTime = DateTime.Now;
            var completedNormally = true;
            DispatcherFrame frame = new DispatcherFrame();

            var timer = new System.Windows.Threading.DispatcherTimer(TimeSpan.FromMilliseconds(10), System.Windows.Threading.DispatcherPriority.Normal, (s, e) => {
                if (ProgramStatus == TestProgramStatus.Stopping) {
                    completedNormally = false;
                    ((System.Windows.Threading.DispatcherTimer)s).Stop();
                    frame.Continue = false;
                    return;
                }
                if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint) {
                    completedNormally = false;
                    ((System.Windows.Threading.DispatcherTimer)s).Stop();
                    frame.Continue = false;
                    return;
                }
                // Remaining time is measured against the wall clock rather than counted ticks, so
                // late timer ticks do not stretch the wait.
                double elapsedTime = (DateTime.Now - startTime).TotalSeconds;
                double finalTime = Math.Max(totalSeconds - elapsedTime, 0);

                // Both parts are truncated, e.g. 79.6 s remaining gives 1 minute and 19 seconds,
                // shown as "01:19".
                int minutes = (int)(finalTime / 60);
                int seconds = (int)(finalTime % 60);
                updateDisplay(string.Format("{0:D2}:{1:D2}", minutes, seconds));

                if (finalTime <= 0) {
                    ((System.Windows.Threading.DispatcherTimer)s).Stop();
                    frame.Continue = false;
                }
            }, Dispatcher.CurrentDispatcher);
            timer.Start();
            // Returns only after a tick sets frame.Continue to false.
            Dispatcher.PushFrame(frame);
            return completedNormally;
        }

        /// <summary>
        /// 参考平台的压力值是否接近当前设定值
        /// </summary>
        /// <param name="maxTolerance">最大允差</param>
        /// <returns></returns>
        public override bool IsReferencePressureCloseToCurrentSetPoint(double maxTolerance) {
            var range = (UUTTestPanels[0].UUTInfo as BloodPressureSimulatorInfo).Range;
            if (CurrentSetPoint != null && RealReferencePressure != null) {
                Pressure val = new Pressure(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit.Name);
                double tolerance = CalibrationProfile.AllowDeviationParameter * 0.01 * range.GetSpan();
                if (CalibrationProfile.IsEnableNegativeAllowDeviationParameter && (CurrentSetPoint.SetPoint < 0)) {
                    tolerance = CalibrationProfile.NegativeAllowDeviationParameter * 0.01 * range.GetSpan();
                }
                return (Math.Abs((val - RealReferencePressure).P) <= tolerance);
            }
            return false;
        }

        #region private methods

        /// <summary>
        /// For each panel, the simulate-blood chart for the point is built on the dispatcher. Two
        /// writers are set up, one for the range item and one for the amplitude item, differing in
        /// the final flag.
        /// </summary>
        public void InitStaticChart(int index) {
            foreach (BloodPressureSimulatorTestPanelViewModel uutPanel in UUTTestPanels) {
                DispatcherInvoke(() => {
                    uutPanel.InitSimulateBloodChart(index);
                });
                uutPanel.InitWriter(index, BloodPressureSimulatorItemType.SimulateBloodPressureRange, false);
                uutPanel.InitWriter(index, BloodPressureSimulatorItemType.SimulateBloodPressureRangeAmplitude, true);
            }
        }

        /// <summary>
        /// For each panel, the repeatability chart for the point is built on the dispatcher and its
        /// PressureRepeatability writer is initialized.
        /// </summary>
        public void InitPressureRepeatabilityChart(int index) {
            foreach (BloodPressureSimulatorTestPanelViewModel uutPanel in UUTTestPanels) {
                DispatcherInvoke(() => {
                    uutPanel.InitPressureRepeatabilityChart(index);
                });
                uutPanel.InitWriter(index, BloodPressureSimulatorItemType.PressureRepeatability, false);
            }
        }
        #endregion
    }
}
