/*
 * Runs the whole calibration sequence for a pressure controller under test as one long blocking
 * method, driving bound view-model state while it walks the profile's test items in a fixed order.
 * It resets panels, timers and flags, then puts a communicating device under test into measure
 * mode. It then runs the indicator-error and stability cycles and, when the control items need it,
 * switches the reference into fast reading. Control stability with overshoot, stable duration time
 * and control response time follow, each through its own per-cycle point routine. Pause and stop
 * are checked between phases, and every return still passes through the finally block, which
 * closes fast reading, vents the device under test and clears the shared control state.
 */
using System;
using System.ComponentModel.Composition;
using System.Text;
using System.Threading;
using System.Windows;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.PressureControllerTestProgram.Views;

namespace Cal2.Wpf.Modules.PressureControllerTestProgram.ViewModels
{
    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Blocks the calling thread for the whole run, with sleeps and polling loops. Message
        /// boxes and grid focus are sent through DispatcherInvoke. The phases share CycleIndex,
        /// PointIndex, CycleCount, PointCount and CurrentControlTestItem, which each phase
        /// overwrites before calling its point routine.
        /// </summary>
        public override void CalibrationProcess()
        {
            try
            {
                if (!this.DUTTestPanel.CanAutoCommunication)
                    EnableEnterDUTControlStatus = true; //掉电保护后需要设置此属性为true，其余情况无影响
                // At the start the enter-stable control for the device under test is shown and the
                // exit control is hidden. The control response phase sets this same pair again.
                EnterDUTStableStatusVisibility = Visibility.Visible;
                ExitDUTStableStatusVisibility = Visibility.Collapsed;
                // The cast uses as, so a profile of another type gives null. The next line then
                // throws, and the catch block logs the error and ends the run.
                PressureControllerCalibrationProfile profile = this.CalibrationProfile as PressureControllerCalibrationProfile;
                DelayCollectSeconds = profile.ControlTestItemDelayCollectSecond;
                this.IsOpenCycleStabilityDataPanel = false;

                // Elapsed times and flags are cleared so a repeated run does not keep values from
                // the one before.
                this.DUTControlElapsedTime = this.DUTStableElapsedTime = TimeSpan.Zero;
                this.IsCalibrationControlFunction = this.StartControlStabilityReadingData = this.StartCheckStability = this.IsShowDUTPressureControllerToolbar = this.IsShowSetPointControlToolbar = false;

                DUTPressureController = DUTTestPanel.DUTPressureController;
                DUTPressureControllerStableState = DUTPressureControllerControlState = false;

                IsShowExportProccessData = false;

                // testData belongs to the device-under-test panel. It receives the business type
                // and profile here, and every Calculate call further down works on it.
                JJG1107_2015_TestData testData = this.DUTTestPanel.UUTTestData as JJG1107_2015_TestData;
                // An unknown business type falls back to Verification, so testData always has a
                // known type before the calculations.
                if (!this.BusinessType.IsUnknown())
                {
                    testData.BusinessType = this.BusinessType;
                } else {
                    testData.BusinessType = BusinessType.Verification;
                }
                testData.Profile = profile;
                PressureControllerInfo temInfo = this.DUTTestPanel.UUTInfo as PressureControllerInfo;
                // Copies the configured work medium into the device-under-test info before any
                // points are taken.
                temInfo.WorkMeidum = TestConfiguration.WorkMedium;
                // Starts the test timer for every UUT panel, not only the device under test. The
                // finish date is stamped on the same panels at the end.
                for (int len = 0; len < UUTTestPanels.Count; len++)
                {
                    JJG1107_2015_TestData tempUUTTestData = UUTTestPanels[len].UUTTestData as JJG1107_2015_TestData;
                    tempUUTTestData.InitializeTestTimer();
                }
                // In test mode no mode command is sent to hardware. Virtual devices and devices
                // without a communication instance are also skipped.
                if (!SystemTestDevice.IsTestMode)
                {
                    if (DUTPressureController != null && DUTPressureController.CommInstance != null && !DUTPressureController.CommInstance.IsVirtualed)
                    {
                        //只有通过通讯的设备，才可以对其进行模式设置
                        int retryNum = 0;
                        // Up to four attempts are made. On success retryNum holds the index of the
                        // attempt that worked (0 to 3), so only a full failure leaves it at 4. For
                        // example, success on the third try leaves 2, and the check below does not
                        // fire.
                        for (; retryNum < 4; retryNum++)
                        {
                            if ((DUTPressureController.CommInstance as IPressureController).SetMeasureMode())
                            {
                                break;
                            }
                        }
                        if (retryNum == 4)
                        {
                            DispatcherInvoke(() =>
                            {
                                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_SETMEASUREMODEERROR_DUT");
                            });
                            // Returning here still runs the finally block, which vents the device
                            // and resets the toolbar state.
                            return;
                        }
                    }
                }


                // Tolerances are computed once the profile is set on testData, before any point is
                // measured.
                testData.CalculateTolerance();

                //进行示值误差和稳定性检定
                if (profile.TestItemOfStability.IsShowTestItem || profile.TestItemOfIndicatorError.IsShowTestItem)
                {
                    ProgramStatus = TestProgramStatus.Calibrating;
                    this.IsShowSetPointControlToolbar = true;
                    this.IsExpandPressureControllerPanel = true;
                    IsHideTestSystemPanel = true;
                    // The indicator-error item stays the current item even when only stability is
                    // shown, and PointCount is taken from its points.
                    CurrentControlTestItem = profile.TestItemOfIndicatorError;
                    FunctionTabIndex = 0;
                    // When only stability is shown, one cycle is run, and the break at the end of
                    // the loop also stops after the first pass.
                    if (profile.TestItemOfIndicatorError.IsShowTestItem)
                        CycleCount = profile.TestItemOfIndicatorError.Cycles;
                    else
                        CycleCount = 1;
                    PointCount = profile.TestItemOfIndicatorError.Points.Count;
                    for (int cycleIndex = 0; cycleIndex < CycleCount; cycleIndex++)
                    {
                        // Pause is handled before the stop check, so a run that is Stopping once
                        // SetPauseStatus returns ends here, before the next cycle.
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            this.SetPauseStatus();
                        }
                        if (ProgramStatus == TestProgramStatus.Stopping)
                            return;

                        // CycleIndex counts from 1 for display. PointIndex is set to -1 so that no
                        // point counts as current before the routine starts.
                        CycleIndex = cycleIndex + 1;
                        PointIndex = -1;

                        // On a compound range with points in ascending order and more than one
                        // negative point, the negative and positive parts get separate calls. With
                        // 3 negative points out of 7, the first call is given start 2 and end 0,
                        // and the second start 3 and end 6.
                        if (profile.Range.RangeType == PressureRangeType.Compound && profile.isPointsInAscOrder(profile.TestItemOfIndicatorError) && profile.TestItemOfIndicatorError.NegativeSetPointNumber > 1)
                        {
                            CalibrateIndicatorErrorPointsForCurrentCycle(profile.TestItemOfIndicatorError.NegativeSetPointNumber - 1, 0);
                            CalibrateIndicatorErrorPointsForCurrentCycle(profile.TestItemOfIndicatorError.NegativeSetPointNumber, profile.TestItemOfIndicatorError.Points.Count - 1);
                        }
                        else
                        {
                            CalibrateIndicatorErrorPointsForCurrentCycle(0, profile.TestItemOfIndicatorError.Points.Count - 1);
                        }

                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            this.SetPauseStatus();
                        }
                        if (ProgramStatus == TestProgramStatus.Stopping)
                            return;

                        // Stability is run only during the first cycle. The loop polls every 0.1 s
                        // until the stability panel closes. Stopping returns at once, and pausing
                        // leaves the wait so the pause check after the loop can handle it.
                        if (cycleIndex == 0 && profile.TestItemOfStability.IsShowTestItem)
                        {
                            //进行稳定性检定
                            IsOpenDataInputPanel = false;
                            IsOpenCycleStabilityDataPanel = true;
                            do
                            {
                                if (ProgramStatus == TestProgramStatus.Stopping)
                                    return;
                                if (ProgramStatus == TestProgramStatus.Pausing)
                                {
                                    break;
                                }
                                DispatcherSleeper.Sleep(0.1);//结束稳定性检定后会自动关闭稳定性检定界面
                            } while (IsOpenCycleStabilityDataPanel);
                        }
                        // When indicator error is not shown, the outer loop ends after the first
                        // cycle, which is the one that ran stability.
                        if (profile.TestItemOfIndicatorError.IsShowTestItem == false) break;
                    }
                    // Once all cycles are done, each UUT panel's data is assigned and its
                    // measurement error computed. The StringBuilder passed in is new and is not
                    // read afterwards.
                    foreach (PressureControllerTestPanelViewModel item in UUTTestPanels)
                    {
                        (item.UUTTestData as JJG1107_2015_TestData).AssignmentData();
                        (item.UUTTestData as JJG1107_2015_TestData).CalculateMeasurementError(new StringBuilder());
                    }

                    // Clears the data input panel, the live controller value and the control and
                    // stable flags before the control phases.
                    IsOpenDataInputPanel = false;
                    RealControllerValue = null;
                    PressureControllerStableState = PressureControllerControlState = false;
                }

                //完成示值误差,稳定性检定项目
                IsFastReadingMode = false;
                //进行稳定时间，上、下冲量，控制稳定性、稳定时间、控制响应时
                if (profile.TestItemOfControlStability.IsShowTestItem || profile.TestItemOfOverUnderShoot.IsShowTestItem || profile.TestItemOfStableDurationTime.IsShowTestItem || profile.TestItemOfControlResponseTime.IsShowTestItem)
                {
                    // Without reference communication the run returns, and the finally block still
                    // vents and resets.
                    if (!this.IsCommuncationReference())
                    {
                        return;
                    }
                    if (!SystemTestDevice.IsTestMode)
                    {
                        if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                        {
                            //只有通过通讯的设备，才可以对其进行模式设置
                            int retryNum = 0;
                            // Same four-attempt pattern as for the device under test, but for the
                            // working pressure controller, with a reference-specific message when
                            // every attempt fails.
                            for (; retryNum < 4; retryNum++)
                            {
                                if ((WorkingPressureController.CommInstance as IPressureController).SetMeasureMode())
                                {
                                    break;
                                }
                            }
                            if (retryNum == 4)
                            {
                                DispatcherInvoke(() =>
                                {
                                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_SETMEASUREMODEERROR_REFERENCE");
                                });
                                return;
                            }
                        }
                        // The fast reading interface is taken from the reference's communication
                        // instance or, if that does not offer it, from its host device. If neither
                        // does, fast reading is not configured.
                        IFastReadingPressure fastReadingReference = WorkingReference.CommInstance as IFastReadingPressure;
                        if (fastReadingReference == null)
                        {
                            if (WorkingReference.CommInstance.HostDevice is IFastReadingPressure)
                            {
                                fastReadingReference = WorkingReference.CommInstance.HostDevice as IFastReadingPressure;
                            }
                        }
                        if (fastReadingReference != null)
                        {
                            IsCalibrationControlFunction = true;
                            IsFastReadingConfiging = true;
                            var tempRange = Cal2.MetrologyBase.PressureRange.Empty;
                            // The range unit comes from the profile unless an adjustment is
                            // running. In that case it comes from the first UUT panel's info, cast
                            // to PressureGaugeInfo.
                            if (!IsStartAdjustment && profile != null)
                                tempRange = profile.Range;
                            else
                                tempRange = (this.UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;
                            // The frequency is 25 when the full-scale accuracy percent is above
                            // 0.01, and 12 otherwise. For example, 0.02 gives 25, while 0.01 falls
                            // under the 0.01000001 threshold and gives 12.
                            fastReadingReference.Frequency = temInfo.Accuracy.FSPercent > 0.01000001 ? 25 : 12;
                            // A false result from SetFastReadingMode shows the firmware message
                            // below, but the run goes on without fast reading.
                            IsFastReadingMode = fastReadingReference.SetFastReadingMode(true, tempRange.Unit);
                            if (_IsFastReadingMode == false)
                            {
                                DispatcherInvoke(() =>
                                {
                                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_PRESSURECONTROLLER_REFERENCEFIRMWARE_VERSIONTOOLOW");
                                });
                            }
                            // The configuring flag is cleared whether or not fast reading was
                            // turned on.
                            IsFastReadingConfiging = false;
                        }
                    }
                }
                // These resets run whether or not any control item is shown, so every path into
                // the control phases starts from the same cleared state.
                IsCalibrationControlFunction = true;
                IsShowExportProccessData = true;
                PressureControllerRunState = false;
                PressureControllerControlState = false;
                PressureControllerStableState = false;
                this.IsExpandPressureControllerPanel = false;
                StartControlStabilityReadingData = StartCheckStability = false;
                // Control stability and overshoot share one set of cycles. The control stability
                // grid gets focus through the dispatcher.
                if (profile.TestItemOfControlStability.IsShowTestItem || profile.TestItemOfOverUnderShoot.IsShowTestItem)
                {
                    IsHideTestSystemPanel = false;
                    this.DispatcherInvoke(() =>
                    {
                        (MyWindow as GeneralTestProgramView).dgTestItemOfControlStability.Focus();
                    });
                    this.IsShowSetPointControlToolbar = false;
                    // The device-under-test toolbar is shown only when the device cannot
                    // communicate automatically, so the operator can drive it by hand.
                    if (!DUTTestPanel.CanAutoCommunication)
                    {
                        this.IsShowDUTPressureControllerToolbar = true;
                    }
                    DUTControlElapsedTime = DUTStableElapsedTime = TimeSpan.Zero;
                    CurrentControlTestItem = profile.TestItemOfControlStability;
                    FunctionTabIndex = 1;
                    // Each control phase resets the chart and its start time, so its plot starts
                    // from this moment.
                    if (chartInstance != null)
                        chartInstance.Init();
                    ChartStartTime = DateTime.Now;
                    // Cycles come from the control stability item. If only overshoot is shown, one
                    // cycle is run.
                    if (profile.TestItemOfControlStability.IsShowTestItem)
                        CycleCount = profile.TestItemOfControlStability.Cycles;
                    else
                        CycleCount = 1;
                    PointCount = profile.TestItemOfControlStability.Points.Count;
                    for (int cycleIndex = 0; cycleIndex < CycleCount; cycleIndex++)
                    {
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            this.SetPauseStatus();
                        }
                        if (ProgramStatus == TestProgramStatus.Stopping)
                            return;

                        CycleIndex = cycleIndex + 1;
                        PointIndex = -1;

                        // Same split into negative and positive calls as in the indicator-error
                        // phase, but with no check on the number of negative points.
                        if (profile.Range.RangeType == PressureRangeType.Compound && profile.isPointsInAscOrder(profile.TestItemOfControlStability))
                        {
                            CalibrateControlStabilityAndOverUnderShootPointsForCurrentCycle(profile.TestItemOfControlStability.NegativeSetPointNumber - 1, 0);
                            CalibrateControlStabilityAndOverUnderShootPointsForCurrentCycle(profile.TestItemOfControlStability.NegativeSetPointNumber, profile.TestItemOfControlStability.Points.Count - 1);
                        }
                        else
                        {
                            CalibrateControlStabilityAndOverUnderShootPointsForCurrentCycle(0, profile.TestItemOfControlStability.Points.Count - 1);
                        }
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            this.SetPauseStatus();
                        }
                        if (ProgramStatus == TestProgramStatus.Stopping)
                            return;
                        // Overshoot is computed only after the first cycle. Control stability is
                        // computed once, after all cycles.
                        if (cycleIndex == 0)
                            testData.CalculateOverUnderShoot(new StringBuilder());
                    }
                    // Reading and stability checks stop before the data is assigned, so no new
                    // readings arrive during the calculation.
                    StartControlStabilityReadingData = StartCheckStability = false;
                    testData.AssignmentData();
                    testData.CalculateControlStability(new StringBuilder());
                }

                if (profile.TestItemOfStableDurationTime.IsShowTestItem)
                {
                    this.DispatcherInvoke(() =>
                    {
                        (MyWindow as GeneralTestProgramView).dgTestItemOfStableDurationTime.Focus();
                    });
                    IsHideTestSystemPanel = false;
                    this.IsShowSetPointControlToolbar = false;
                    if (!DUTTestPanel.CanAutoCommunication)
                    {
                        this.IsShowDUTPressureControllerToolbar = true;
                    }
                    DUTControlElapsedTime = DUTStableElapsedTime = TimeSpan.Zero;
                    CurrentControlTestItem = profile.TestItemOfStableDurationTime;
                    FunctionTabIndex = 1;
                    if (chartInstance != null)
                        chartInstance.Init();
                    ChartStartTime = DateTime.Now;
                    // Stable duration time has no cycle loop, so the cycle display is fixed at one
                    // of one.
                    CycleIndex = 1;
                    CycleCount = 1;
                    PointCount = profile.TestItemOfStableDurationTime.Points.Count;
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        this.SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                        return;


                    if (profile.Range.RangeType == PressureRangeType.Compound && profile.isPointsInAscOrder(profile.TestItemOfStableDurationTime))
                    {
                        CalibrateStableDurationTimePointsForCurrentCycle(profile.TestItemOfStableDurationTime.NegativeSetPointNumber - 1, 0);
                        CalibrateStableDurationTimePointsForCurrentCycle(profile.TestItemOfStableDurationTime.NegativeSetPointNumber, profile.TestItemOfStableDurationTime.Points.Count - 1);
                    }
                    else
                    {
                        CalibrateStableDurationTimePointsForCurrentCycle(0, profile.TestItemOfStableDurationTime.Points.Count - 1);
                    }
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        this.SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                        return;
                    // Data is assigned before the stable duration calculation, and the reading
                    // flags and exit control are cleared afterwards.
                    testData.AssignmentData();
                    testData.CalculateStableDurationTime(new StringBuilder());
                    StartControlStabilityReadingData = StartCheckStability = false;
                    ExitDUTStableStatusVisibility = Visibility.Collapsed;

                }

                if (profile.TestItemOfControlResponseTime.IsShowTestItem)
                {
                    DispatcherInvoke(() =>
                    {
                        // Shows the control response prompt with a countdown argument of 10 before
                        // the phase starts.
                        ACalMessageBox.ShowWarningAndErrorWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLRESPONSETIME_TESTPROMPT"), 10);
                    });
                    this.DispatcherInvoke(() =>
                    {
                        (MyWindow as GeneralTestProgramView).dgTestItemOfControlResponseTime.Focus();
                    });
                    IsHideTestSystemPanel = false;
                    this.IsShowSetPointControlToolbar = false;
                    if (!DUTTestPanel.CanAutoCommunication)
                    {
                        this.IsShowDUTPressureControllerToolbar = true;
                    }

                    DUTControlElapsedTime = DUTStableElapsedTime = TimeSpan.Zero;
                    CurrentControlTestItem = profile.TestItemOfControlResponseTime;
                    FunctionTabIndex = 1;
                    EnterDUTStableStatusVisibility = Visibility.Visible;
                    ExitDUTStableStatusVisibility = Visibility.Collapsed;
                    if (chartInstance != null)
                        chartInstance.Init();
                    ChartStartTime = DateTime.Now;
                    CycleIndex = 1;
                    CycleCount = 1;
                    PointCount = profile.TestItemOfControlResponseTime.Points.Count;
                    // A communicating device under test is vented with up to four attempts, then
                    // given 3 s, then put back into measure mode with up to four attempts.
                    // Failures in either step are not reported here.
                    if (DUTPressureController != null && DUTPressureController.CommInstance != null && !DUTPressureController.CommInstance.IsVirtualed)
                    {
                        IPressureController pc = (IPressureController)DUTPressureController.CommInstance;
                        for (int i = 0; i < 4; i++)
                        {
                            if (pc.Vent())
                            {
                                break;
                            }
                        }
                        // Thread.Sleep blocks the running thread for 3000 ms between venting and
                        // setting measure mode.
                        Thread.Sleep(3000);
                        for (int i = 0; i < 4; i++)
                        {
                            if (pc.SetMeasureMode())
                            {
                                break;
                            }
                        }
                    }
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        this.SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                        return;


                    if (profile.Range.RangeType == PressureRangeType.Compound && profile.isPointsInAscOrder(profile.TestItemOfControlResponseTime))
                    {
                        CalibrateControlResponseTimePointsForCurrentCycle(profile.TestItemOfControlResponseTime.NegativeSetPointNumber - 1, 0);
                        CalibrateControlResponseTimePointsForCurrentCycle(profile.TestItemOfControlResponseTime.NegativeSetPointNumber, profile.TestItemOfControlResponseTime.Points.Count - 1);
                    }
                    else
                    {
                        CalibrateControlResponseTimePointsForCurrentCycle(0, profile.TestItemOfControlResponseTime.Points.Count - 1);
                    }
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        this.SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                        return;

                    // Data is assigned first, then the control response time is computed from it.
                    testData.AssignmentData();
                    testData.CalculateControlResponseTime(new StringBuilder());
                }



                // Finish dates are stamped on every UUT panel only when the run reaches its end.
                // Every early return skips this step.
                for (int len = 0; len < UUTTestPanels.Count; len++)
                {
                    JJG1107_2015_TestData tempUUTTestData = UUTTestPanels[len].UUTTestData as JJG1107_2015_TestData;
                    tempUUTTestData.FinishTestDate = DateTime.Now;
                }
                // Finished is set only on normal completion. Early returns and exceptions leave
                // ProgramStatus as it was.
                ProgramStatus = TestProgramStatus.Finished;
            }
            catch (System.Exception e)
            {
                // Exceptions are logged and not rethrown, and no message is shown to the operator
                // here.
                Cal2Logger.Instance.Exception(e);

            }
            finally
            {
                // Fast reading is closed on every exit path, including the early returns and
                // exceptions.
                CloseFastReading();
                if (DUTPressureController != null && DUTPressureController.CommInstance != null && !DUTPressureController.CommInstance.IsVirtualed)
                {
                    // Venting gets up to four attempts. If a vent throws while the run is not
                    // stopping, the offline message is shown and retrying ends. While stopping,
                    // the exception is ignored and the next attempt is made.
                    for (int i = 0; i < 4; i++)
                    {
                        try
                        {
                            if ((DUTPressureController.CommInstance as IPressureController).Vent())
                            {
                                break;
                            }
                        }
                        catch
                        {
                            if (ProgramStatus != TestProgramStatus.Stopping)
                            {
                                DispatcherInvoke(() =>
                                {
                                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_CONTROLLEROFFLINE_DUT");
                                });
                                break;
                            }
                        }
                    }
                }
                // Clears the shared control, toolbar and timing state on every exit, so the view
                // does not keep showing a finished or aborted phase.
                StartControlStabilityReadingData = StartCheckStability = false;
                IsShowDUTPressureControllerToolbar = false;
                DUTPressureControllerStableState = DUTPressureControllerControlState = false;
                IsHideTestSystemPanel = false;
                CurrentControlTestItem = null;
                CurrentTestItemText = "";
                DUTStableElapsedTime = DUTControlElapsedTime = TimeSpan.Zero;
                ExitDUTStableStatusVisibility = Visibility.Collapsed;
            }
        }
    }
}
