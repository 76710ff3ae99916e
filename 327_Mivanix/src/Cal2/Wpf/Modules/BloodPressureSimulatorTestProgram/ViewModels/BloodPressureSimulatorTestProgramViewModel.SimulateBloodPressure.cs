/*
 * Runs two calibration routines for a blood pressure simulator: the simulated blood pressure range
 * item and the simulated blood pressure repeatability item. Each routine walks the profile's
 * calibration points in order. For each point it asks the operator to set up the device under
 * test, drives the pressure controller to a target, waits for stability, collects data, vents, and
 * calculates every unit's result for that point. The item result is calculated once all points are
 * done. ProgramStatus is polled between steps, and its Pausing, Redo, Next, Previous and Stopping
 * values move the point index back or forward, or end the routine with false.
 */
using System;
using System.Text;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System.Threading;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;
using Cal2.Core;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.SetPointData;
using System.ComponentModel.Composition;
using Cal2.UserPlugin;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.ViewModels
{
    public partial class BloodPressureSimulatorTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        //电子血压计
        #region 电子血压计
        //模拟血压范围
        private  bool SimulateBloodPressureRangeCalProcess()
        {
            // A pause requested before the routine starts is honoured first; a stop request then
            // ends it without touching the instrument.
            if (ProgramStatus == TestProgramStatus.Pausing)
            {
                SetPauseStatus();             
            }
            if (ProgramStatus == TestProgramStatus.Stopping )
            {
                return false;
            }
            ProgramStatus = TestProgramStatus.Calibrating;
            // Tab index 1 is selected on every unit panel through the dispatcher, because these
            // view model properties feed the UI thread.
            DispatcherInvoke(() =>
            {
                foreach (BloodPressureSimulatorTestPanelViewModel uutPanel in UUTTestPanels)
                {
                    uutPanel.SelectTabIndex = 1;
                }
            });
            // The profile is cast without a check, so this routine needs a
            // BloodPressureSimulatorCalibrationProfile as the active profile.
            var profile = CalibrationProfile as BloodPressureSimulatorCalibrationProfile;
            var testItem = profile.TestItemOfSimulateBloodPressureRange;
            var calPoints = testItem.Points;

            CurrentControlTestItemSetPointCount = calPoints.Count;
            bool isSimulationRisePressure = profile.IsSimulationRisePressure;
            // pointIndex starts at -1 and gains 1 at the top of each pass, so a redo undoes that
            // with pointIndex-- and step--. Going back subtracts 2 from both. Example: at point 2
            // a previous request gives pointIndex 0 and step 0, then step++ and pointIndex += 1
            // land on point 1.
            for (int step = 0, pointIndex = -1; step < calPoints.Count; step++)
            {
                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                }
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }
                ProgramStatus = TestProgramStatus.Calibrating;
                //↑↓不可用
                EnableCollection = true;
                IsReadingSimulatorBloodPressureWaveFormData = false;
                pointIndex += 1;
                // These flags follow the current index: going back is allowed only once past the
                // first point.
                _CanCalPreviousPoint = pointIndex > 0;
                _CanCalNextPoint = pointIndex <= calPoints.Count - 1;
                //记录【标校点】索引
                foreach (BloodPressureSimulatorTestPanelViewModel uutPanel in UUTTestPanels)
                {
                    // Each panel is told which range point is active so its display follows the
                    // loop.
                    uutPanel.SelectSimulateBloodPressureRangeIndex = pointIndex;
                }
                CurrentControlTestItemSetPointIndex = pointIndex;

                // The point is cast to SimulateBloodPressureCalbrationPointInfo because the range
                // item needs its systolic, diastolic, pulse and variable speed fields.
                var calPoint = calPoints[pointIndex] as SimulateBloodPressureCalbrationPointInfo;
                
                for (int uutIndex = 0; uutIndex < UUTTestPanels.Count; uutIndex++)
                {
                    var testData = UUTTestPanels[uutIndex].UUTTestData as JJF1626_2017_TestData;
                    var rangeSetPointDatas = testData?.RangeSetPointData;
                    // Earlier readings for this point are cleared on every pass, so a redo or a
                    // return to this point starts with empty data.
                    rangeSetPointDatas[pointIndex].ClearTestData();
                }

                //当前目标压力
                var currentTargetPressure = double.NaN;
                //设置给仪器施加压力
                var currentUseTargetPressure = double.NaN;

                //↑↓按钮状态传递同时改变图表
                this.UcBloodTestStationPointToolbarViewModel.Updata(profile.TestItemOfSimulateBloodPressureRange.TestItemName, DUTUnit.ToString(), calPoint.BindingSystolicPressure, calPoint.BindingDiastolicPressure, calPoint.BindingPulseRate, false, "", false, "");
                // Status is checked again after the toolbar update, before the blocking operator
                // prompt opens.
                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                }
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }
                // The set point toolbar stays hidden while the prompt is open and is shown again
                // only after the operator confirms.
                IsShowSetPointControlToolbar = false;
                //仪器手动调节模式提示
                var prompt = string.Format("{0}\r\n{1}:{2}{3},{4}:{5}{3},{6}:{7}{8},{9}:{10}{11}",
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_HINT_SETMODE"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SYSTOLICPRESSURE"),
                        calPoint.BindingSystolicPressure,
                        calPoint.Unit,
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DIASTOLICPRESSURE"),
                        calPoint.BindingDiastolicPressure,
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PULSERATE_NIBP"),
                        calPoint.BindingPulseRate,
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TIMES_MIN"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PULSEVOLUME_NIBP"),
                        calPoint.BindingPulseVolume,
                        "cc");

                // A false result from the prompt ends the whole routine with false, leaving the
                // remaining points unrun.
                if(!OpenStepPrompt(prompt, LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_HINT_SETMODE")))
                {
                    return false;
                }                
                IsShowSetPointControlToolbar = true;
                {
                    // The static chart for this point is set up before any pressure is applied.
                    InitStaticChart(pointIndex);
                }
                // The controller moves at high slew rate to reach the starting pressure quickly.
                // Any failed instrument command ends the routine with false.
                if (!SetSlewrate(SlewRateMode.High, null))
                {
                    return false;
                }
                // The station offset is stored in kPa and converted to the unit under test, then
                // rounded to 7 decimals. Example: 1 kPa becomes about 7.50062 when DUTUnit is
                // mmHg.
                var pressureOffset = UnitConverter.TransferUnit((StationSetting as BloodPressureSimulatorStationModeConfigViewModel).BloodPressureOffset, PressureUnit.kPa, DUTUnit);
                pressureOffset = Math.Round((double)pressureOffset, 7);

                if (testItem.IsCustomChangeRateRange)
                {
                    // In rise mode the start point is the lower end (VariableSpeedDown or
                    // diastolic). In fall mode it is the upper end (VariableSpeedUp or systolic).
                    currentTargetPressure = isSimulationRisePressure ? calPoint.VariableSpeedDown : calPoint.VariableSpeedUp;
                }
                else
                {
                    // Without a custom change rate range, the start pressure comes from the
                    // point's diastolic or systolic value through GetTargetPressure, with the
                    // offset, mode argument 1 and a flag that is true only for systolic.
                    currentTargetPressure = isSimulationRisePressure ? GetTargetPressure((double)calPoint.DiastolicPressure, (double)pressureOffset, 1, false) : GetTargetPressure((double)calPoint.SystolicPressure, (double)pressureOffset, 1, true); ;//根据不同NIBP计算方式对不同模式进行不同处理
                }
                                
                // The start value is passed through GetTargetPressure again with mode argument 0,
                // and that result is what the controller is sent.
                currentUseTargetPressure = isSimulationRisePressure ? GetTargetPressure((double)currentTargetPressure, (double)pressureOffset, 0, false) : GetTargetPressure((double)currentTargetPressure, (double)pressureOffset, 0, true);
                if (!SetTargetPressure(new Pressure((double)currentUseTargetPressure, DUTUnit.ToString())))
                {
                    return false;
                }
                
                // Waveform reading is switched on just before the first stability wait and off
                // again on every exit from the point.
                IsReadingSimulatorBloodPressureWaveFormData = true;
                // The first wait holds at the start pressure using the point's pulse rate. A false
                // result from it ends the routine.
                if (!JudgingStability(calPoint.PulseRate, (double)currentTargetPressure, true, true, true))
                {
                    return false;
                }
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }

                // After the first wait, a pause or redo vents and repeats the same point, because
                // the index adjustment cancels the increment at the top of the loop.
                if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                {
                    IsReadingSimulatorBloodPressureWaveFormData = false;
                    Vent();
                    pointIndex--;
                    step--;
                    continue;
                }
                else if (ProgramStatus == TestProgramStatus.CalNextPoint)
                {
                    IsReadingSimulatorBloodPressureWaveFormData = false;
                    Vent();
                    continue;
                }
                else if (ProgramStatus == TestProgramStatus.CollectingData) { }
                else if (ProgramStatus == TestProgramStatus.CalPreviousPoint && pointIndex > 0)
                {
                    IsReadingSimulatorBloodPressureWaveFormData = false;
                    Vent();
                    pointIndex -= 2;
                    step -= 2;
                    continue;
                }
                //20200428修改为：在计算振幅之前再设置最大变换速率
                var maxSlewrate = (StationSetting as BloodPressureSimulatorStationModeConfigViewModel).CustomSlewrate;
                maxSlewrate = UnitConverter.TransferUnit(maxSlewrate, PressureUnit.kPa, DUTUnit);
                maxSlewrate = Math.Round((double)maxSlewrate, 7);

                // Low slew rate mode with that limit makes the controller move slowly between the
                // two pressures, and the amplitude is calculated during this movement.
                if (!SetSlewrate(SlewRateMode.Low, maxSlewrate))
                {
                    return false;
                }
                if (testItem.IsCustomChangeRateRange)
                {
                    // The ramp target in custom mode is the opposite end from the start:
                    // VariableSpeedUp when rising, VariableSpeedDown when falling.
                    currentTargetPressure = isSimulationRisePressure ? calPoint.VariableSpeedUp : calPoint.VariableSpeedDown;
                }
                else
                {
                    // Without custom mode, the ramp target comes from systolic when rising or
                    // diastolic when falling. It becomes the value that the second stability wait
                    // uses.
                    currentTargetPressure = isSimulationRisePressure ? GetTargetPressure((double)calPoint.SystolicPressure, (double)pressureOffset, 1, true) : GetTargetPressure((double)calPoint.DiastolicPressure, (double)pressureOffset, 1, false);
                }
                                
                // The pressure actually commanded is the first unit's range upper limit when
                // rising. When falling it is 0.01 mmHg converted to the unit under test.
                currentUseTargetPressure = isSimulationRisePressure ? ((this.UUTTestPanels[0].UUTInfo as BloodPressureSimulatorInfo).Range).Up.P : Pressure.ConvertTo(new Pressure(0.01, PressureUnit.mmHg.ToString()), DUTUnit).P;
                var isReSetPressure = false;
                // If that commanded value is exactly 0, it is replaced by the rounded 0.01 mmHg
                // equivalent, and isReSetPressure makes the second wait use 0 as its target.
                if (currentUseTargetPressure == 0)
                {
                    currentUseTargetPressure = (double)Math.Round((Pressure.ConvertTo(new Pressure(0.01, PressureUnit.mmHg.ToString()), DUTUnit).P), 7);
                    isReSetPressure = true;
                }
                if (!SetTargetPressure(new Pressure((double)currentUseTargetPressure, DUTUnit.ToString())))
                {
                    return false;
                }
                // A 100 ms pause follows the new target command before the charts are cleared and
                // collection starts.
                Thread.Sleep(100);
                // Each panel's chart points for this item are cleared on the UI thread, so only
                // the ramp's samples are plotted.
                for (int uutIndex = 0; uutIndex < UUTTestPanels.Count; uutIndex++)
                {
                    DispatcherInvoke(() =>
                    {
                        (UUTTestPanels[uutIndex] as BloodPressureSimulatorTestPanelViewModel).ClearChartPointsOfSimulateBloodPressureRangeTestItem();
                    });
                }
                // From here on, status CollectingData marks the collection phase. EnableCollection
                // is set to false for the same span.
                ProgramStatus = TestProgramStatus.CollectingData;
                //↑↓变灰
                EnableCollection = false;
                // Amplitude calculation is on only for the second wait and is switched off right
                // after it, together with waveform reading.
                IsCalculateAmplitude = true;
                // The second wait passes the rise or fall flag and uses either the ramp target or
                // 0 when the commanded pressure was reset.
                if (!JudgingStability(calPoint.PulseRate, isReSetPressure ? 0 : (double)currentTargetPressure, false, isSimulationRisePressure, false))
                {
                    return false;
                }
                
                IsReadingSimulatorBloodPressureWaveFormData = false;
                IsCalculateAmplitude = false;
                
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }

                // After collection, a pause or redo discards the point and repeats it after
                // venting.
                if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                {
                    Vent();
                    pointIndex--;
                    step--;
                    continue;
                }
                else if (ProgramStatus == TestProgramStatus.CalNextPoint) { }
                else if (ProgramStatus == TestProgramStatus.CalPreviousPoint && pointIndex > 0)
                {
                    Vent();
                    pointIndex -= 2;
                    step -= 2;
                    continue;
                }
                // Venting happens before calculation, so the system is released whether or not the
                // manual check below follows.
                Vent();//计算完成后放气

                //计算振幅，基于外置压力计读取的数据
                for (int uutIndex = 0; uutIndex < UUTTestPanels.Count; uutIndex++)
                {
                    var testData = UUTTestPanels[uutIndex].UUTTestData as JJF1626_2017_TestData;
                    var rangeSetPointDatas = testData?.RangeSetPointData;
                    rangeSetPointDatas[pointIndex].Calculate();
                }
                // In manual mode the operator judges the waveform result. The toolbar is hidden
                // and a spoken prompt is given.
                if (profile.IsManuallyDeterminedSimulatedBloodResult)
                {
                    IsShowSetPointControlToolbar = false;
                    IsShowManuallyDeterminedSimulateBloodPressureRangeResult = true;
                    SpeakInformation(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_WAVEFORM_JUDGMENT_PROMPT"));
                    // This loop waits without delay until
                    // IsShowManuallyDeterminedSimulateBloodPressureRangeResult turns false, or a
                    // stop makes the routine return false.
                    while (true)
                    {
                        if (ProgramStatus == TestProgramStatus.Stopping
                          || ProgramStatus == TestProgramStatus.Stopped)
                        {
                            return false;
                        }
                        if (!IsShowManuallyDeterminedSimulateBloodPressureRangeResult)
                        {
                            break;
                        }
                    }
                    IsShowSetPointControlToolbar = true;
                }
            }
            //20171116  模拟血压范围结束一次标定后，自动计算并显示结果
            for (int uutIndex = 0; uutIndex < UUTTestPanels.Count; uutIndex++)
            {
                var testData = UUTTestPanels[uutIndex].UUTTestData as JJF1626_2017_TestData;
                testData?.CalculateSimulateBloodPressureRangeItemResult(new StringBuilder());
            }
            // The slew rate is put back to high after the ramps. If that fails, the routine
            // reports false even though all points finished.
            if (!SetSlewrate(SlewRateMode.High, null))
                return false;
            // Both controller state flags are cleared once the item completes.
            PressureControllerControlState = PressureControllerMeasureState = false;
            return true;
        }
        #endregion

        //模拟血压重复性
        private bool SimulateBloodPressureRepeatabilityCalProcess()
        {
            // The repeatability routine opens with the same pause and stop checks as the range
            // routine.
            if (ProgramStatus == TestProgramStatus.Pausing)
            {
                SetPauseStatus();
            }
            if (ProgramStatus == TestProgramStatus.Stopping )
                return false;
            ProgramStatus = TestProgramStatus.Calibrating;
            // Tab index 2 is selected on every panel for the repeatability view.
            DispatcherInvoke(() =>
            {
                foreach (BloodPressureSimulatorTestPanelViewModel uutPanel in UUTTestPanels)
                {
                    uutPanel.SelectTabIndex = 2;
                }
            });
            var profile = CalibrationProfile as BloodPressureSimulatorCalibrationProfile;
            var testItem = profile.TestItemOfBloodRepeatability;
            var calPoints = testItem.Points;
            // Each unit's repeatability amplitude unit is set once per run: the profile's
            // electrical signal unit when electrical amplitude is enabled, otherwise the pressure
            // unit under test.
            for (int uutIndex = 0; uutIndex < UUTTestPanels.Count; uutIndex++)
            {
                var testData = UUTTestPanels[uutIndex].UUTTestData as JJF1626_2017_TestData;
                testData.RepeatabilityAmplitudeUnit = profile.IsElectricalSignalAmplitude ? profile.ElectricalSignalAmplitudeRangeUnit : DUTUnit.ToString();
            }
            // Point navigation uses the same step and pointIndex scheme as the range item: redo
            // subtracts 1 and previous subtracts 2 from both counters.
            for (int step = 0, pointIndex = -1; step < calPoints.Count; step++)
            {
                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                }
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }
                ProgramStatus = TestProgramStatus.Calibrating;
                //↑↓不可用
                EnableCollection = true;
                IsReadingPressureRepeatabilityWaveFormData = false;
                pointIndex += 1;
                _CanCalPreviousPoint = pointIndex > 0;
                _CanCalNextPoint = pointIndex <= calPoints.Count - 1;
                //记录【标校点】索引
                foreach (BloodPressureSimulatorTestPanelViewModel uutPanel in UUTTestPanels)
                {
                    // Each panel is told which repeatability point is active.
                    uutPanel.SelectPressureRepeatabilityIndex = pointIndex;
                }

                var calPoint = calPoints[pointIndex];
                for (int uutIndex = 0; uutIndex < UUTTestPanels.Count; uutIndex++)
                {
                    var testData = UUTTestPanels[uutIndex].UUTTestData as JJF1626_2017_TestData;
                    var repeatabilitySetPointDatas = testData?.RepeatabilitySetPointData;
                    // This point's earlier repeatability data is cleared for every unit before it
                    // runs again.
                    repeatabilitySetPointDatas[pointIndex].ClearTestData();
                }
                //↑↓按钮状态传递同时改变图表
                this.UcBloodTestStationPointToolbarViewModel.Updata(profile.TestItemOfBloodRepeatability.TestItemName, DUTUnit.ToString(), profile.TestItemOfBloodRepeatability.BindingSystolicPressure, profile.TestItemOfBloodRepeatability.BindingDiastolicPressure, profile.TestItemOfBloodRepeatability.BindingPulseRate, true, calPoint.BindingSetPoint, false, "");
                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                }
                if (ProgramStatus == TestProgramStatus.Stopping)
                    return false;
                IsShowSetPointControlToolbar = false;                
                // The operator prompt shows the item's shared settings, with DUTUnit as the
                // pressure unit and pulse volume in cc.
                var prompt = string.Format("{0}\r\n{1}:{2}{3},{4}:{5}{3},{6}:{7}{8},{9}:{10}{11}",
                         LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_HINT_SETMODE"),
                         LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SYSTOLICPRESSURE"),
                         profile.TestItemOfBloodRepeatability.BindingSystolicPressure,
                         DUTUnit,
                         LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DIASTOLICPRESSURE"),
                         profile.TestItemOfBloodRepeatability.BindingDiastolicPressure,
                         LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PULSERATE_NIBP"),
                         profile.TestItemOfBloodRepeatability.BindingPulseRate,
                         LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TIMES_MIN"),
                         LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PULSEVOLUME_NIBP"),
                         profile.TestItemOfBloodRepeatability.BindingPulseVolume,
                         "cc");
                // If the prompt returns false, the routine ends with false.
                if(!OpenStepPrompt(prompt, LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_HINT_SETMODE")))
                {                    
                    return false;
                }                
                IsShowSetPointControlToolbar = true;
                {
                    // The repeatability chart for this point is set up after the operator
                    // confirms.
                    InitPressureRepeatabilityChart(pointIndex);
                }

                var setPoint = calPoint.SetPoint;

                var pressureOffset = UnitConverter.TransferUnit((StationSetting as BloodPressureSimulatorStationModeConfigViewModel).BloodPressureOffset, PressureUnit.kPa, DUTUnit);
                pressureOffset = Math.Round((double)pressureOffset, 7);

                // The commanded pressure is the point's set point adjusted by the converted offset
                // through GetTargetPressure, with mode argument 0 and the flag true.
                var currentTargetPressure = GetTargetPressure((double)setPoint, (double)pressureOffset, 0, true);

                // Control mode is selected before the target is sent, so the controller actively
                // holds the pressure.
                SetControlPressureMode();

                if (!SetTargetPressure(new Pressure((double)currentTargetPressure,DUTUnit.ToString())))
                {
                    return false;
                }

                // Stability is judged against the raw set point rather than the offset-adjusted
                // command, using the item's pulse rate.
                if (!JudgingStability(profile.TestItemOfBloodRepeatability.PulseRate, (double)setPoint, true, true, true))
                {
                    return false;
                }

                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }

                // Before collection, pause or redo repeats the point, next skips it uncalculated,
                // and previous steps back, each after venting.
                if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                {
                    Vent();
                    pointIndex--;
                    step--;
                    continue;
                }
                else if (ProgramStatus == TestProgramStatus.CalNextPoint)
                {
                    Vent();
                    continue;
                }
                else if (ProgramStatus == TestProgramStatus.CollectingData) { }
                else if (ProgramStatus == TestProgramStatus.CalPreviousPoint && pointIndex > 0)
                {
                    Vent();
                    pointIndex -= 2;
                    step -= 2;
                    continue;
                }
                // Status CollectingData is set, and the controller is switched to measure mode so
                // it reads pressure instead of regulating it.
                ProgramStatus = TestProgramStatus.CollectingData;
                //↑↓变灰
                EnableCollection = false;
                SetMeasurePressureMode();
                // After a 2 second delay in measure mode, waveform reading is switched on.
                Thread.Sleep(2000);
                IsReadingPressureRepeatabilityWaveFormData = true;
                // Collection runs until the reading flag is cleared. The loop polls every 20 ms,
                // returns false on a stop, and breaks out on any navigation request.
                while (IsReadingPressureRepeatabilityWaveFormData)
                {
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return false;
                    }
                    if (ProgramStatus == TestProgramStatus.Pausing ||
                        ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                        ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                        ProgramStatus == TestProgramStatus.CalNextPoint)
                    {
                        break;
                    }
                    Thread.Sleep(20);
                }
                // Control mode is restored before venting and before the outcome of collection is
                // checked.
                SetControlPressureMode();
                //此处修改为：完成模拟血压静态值控制后，且计算完成前放气
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }

                // Here a next request vents and skips calculation. In the range item the point is
                // calculated first.
                if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                {
                    Vent();
                    pointIndex--;
                    step--;
                    continue;
                }
                else if (ProgramStatus == TestProgramStatus.CalNextPoint)
                {
                    Vent();
                    continue;
                }
                else if (ProgramStatus == TestProgramStatus.CalPreviousPoint && pointIndex > 0)
                {
                    Vent();
                    pointIndex -= 2;
                    step -= 2;
                    continue;
                }
                // Venting comes before calculation, once the set point and collection are done.
                Vent();//计算完成后放气

                //读取后，计算测试结果
                for (int uutIndex = 0; uutIndex < UUTTestPanels.Count; uutIndex++)
                {
                    // Each unit's repeatability data for this point is calculated from the
                    // collected readings.
                    var testData = UUTTestPanels[uutIndex].UUTTestData as JJF1626_2017_TestData;
                    var repeatabilitySetPointDatas = testData?.RepeatabilitySetPointData;
                    repeatabilitySetPointDatas[pointIndex].Calculate();
                }
            }
            //20171116  模拟血压重复性结束一次标定后，自动计算并显示结果
            for (int uutIndex = 0; uutIndex < UUTTestPanels.Count; uutIndex++)
            {
                var testData = UUTTestPanels[uutIndex].UUTTestData as JJF1626_2017_TestData;
                testData?.CalculateRepeatabilityItemResult(new StringBuilder());
            }
            // Both controller state flags are cleared before returning true.
            PressureControllerControlState = PressureControllerMeasureState = false;
            return true;
        }
    }
}
