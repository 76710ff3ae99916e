/*
 * Runs one calibration of a pressure regulator with flowmeter as a fixed sequence of up to four
 * stages: the high-pressure gauge, an optional low-pressure gauge, the first flowmeter and an
 * optional second flowmeter. Before most stages it reads the shared ProgramStatus to handle a
 * pause, return on a stop, or poll while the solenoid valve is being set. Each stage sets
 * CurrentCal, switches the data tab, shows the tip image and sets every panel's data format. It
 * then hands control to CalibrationOnePressureDevice or CalibrationOneFlowDevice. The controller
 * is vented between stages, and a background thread reads live flow once the flow stages begin.
 */
using System;
using System.Threading;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.Calibration.SetPointData.PressureRegulatorWithFlowmeter;
using Cal2.DomainModel.Calibration.TestData.PressureRegulatorWithFlowmeter;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.Modules.UUT;
using Cal2.Exceptions;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.TestData;
using System.Linq;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.ViewModels
{
    public partial class GeneralTestProgramViewModel
        : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// custom calirate process
        /// </summary>
        public override void CalibrationProcess()
        {
            // Only the auto-switch check below reads this variable; the cast leaves it null when
            // the profile is of another type.
            PressureRegulatorWithFlowmeterCalibrationProfile calibrationProfile;
            // Set only in the vent step before the flow stages, where it is used to put the
            // controller into measure mode.
            IPressureController controller = null;

            try
            {
                #region 校准压力1 - 高压
                // The pause check comes before the stop checks, so a stop set while SetPauseStatus
                // runs is still seen by the checks below.
                if (this.ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                }

                if (this.ProgramStatus == TestProgramStatus.Stopping)
                {
                    return;
                }

                this.IsShowStandardInstrumentPanel = true;

                // Polls every 300 ms while the status stays SetSolenoidValve; the status it ends
                // on may be a stop, so the second check also covers Stopped.
                while (this.ProgramStatus == TestProgramStatus.SetSolenoidValve)
                {
                    Thread.Sleep(300);
                }

                if (this.ProgramStatus == TestProgramStatus.Stopping ||
                     this.ProgramStatus == TestProgramStatus.Stopped)
                {
                    return;
                }

                //自动切换压力控制器()

                calibrationProfile = this.CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
                // Auto module switching is prepared only for a real, online controller outside
                // test mode. The module mode is initialised first, then the current control module
                // is read back when manual switching is allowed.
                if (calibrationProfile != null && calibrationProfile.IsAutoSwitchPressureModule)
                {
                    if (!SystemTestDevice.IsTestMode)
                    {
                        //控制器不为空, 连接成功
                        if (this.WorkingPressureController != null &&
                           this.WorkingPressureController.CommInstance != null &&
                           !this.WorkingPressureController.CommInstance.IsVirtualed &&
                           this.WorkingPressureController.CommInstance.Online)
                        {
                            if (this.WorkingPressureController.CommInstance is ISwitchPressureModule)
                                (this.WorkingPressureController.CommInstance as ISwitchPressureModule).InitialPressureModuleMode();
                            if (this.IsAllowControllerSwitchControlModule)
                                this.ControllerCurrentControlModule = (this.WorkingPressureController.CommInstance as IManualSwitchControlPressureModule).GetCurrentControlModuleInfo();
                        }
                    }
                }

                // CurrentCal High marks the stage the shared calibration routines work on; the
                // finally block restores this same value.
                this.ProgramStatus = TestProgramStatus.Calibrating;
                // The set-point toolbar is hidden while the tab and tip image change and shown
                // again before the stage runs.
                this.IsShowSetPointControlToolbar = false;

                this.SwitchCurrentDataTabByIndex(0, 0);
                this.CurrentCal = CalibrationType.High;

                OpenTipImage(false);

                this.IsShowSetPointControlToolbar = true;

                //switch to high pressure module
                if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                {
                    // With auto switching enabled and a device that supports it, the controller
                    // moves to its high-pressure module; the shown control module is refreshed
                    // only if that switch reports success.
                    if ((this.CalibrationProfile as Cal2.DomainModel.Calibration.Profiles.PressureRegulatorWithFlowmeterCalibrationProfile).IsAutoSwitchPressureModule &&
                            this.WorkingPressureController.CommInstance is ISwitchPressureModule)
                    {
                        if ((this.WorkingPressureController.CommInstance as ISwitchPressureModule).SwitchToHighPressureModule())
                        {
                            if (this.IsAllowControllerSwitchControlModule)
                                this.ControllerCurrentControlModule = (this.WorkingPressureController.CommInstance as IManualSwitchControlPressureModule).GetCurrentControlModuleInfo();
                        }
                    }

                    //check controller high guage
                    if ((this.CalibrationProfile as Cal2.DomainModel.Calibration.Profiles.PressureRegulatorWithFlowmeterCalibrationProfile).IsCalibrateHighPressureGuage)
                    {
                        // The controller unit is set from the profile's first range only when the
                        // high-pressure gauge is being calibrated.
                        if (this.WorkingPressureController.CommInstance is IPressureController)
                            (this.WorkingPressureController.CommInstance as IPressureController).SetPressureControllerUnit(this.CalibrationProfile.Range.Unit.Name);
                    }
                }

                if ((this.CalibrationProfile as Cal2.DomainModel.Calibration.Profiles.PressureRegulatorWithFlowmeterCalibrationProfile).IsCalibrateHighPressureGuage)
                {
                    // The reference gets its own unit only when it is a separate object from the
                    // controller; when both are the same, the controller unit set above already
                    // applies.
                    if (WorkingReference != null && this.WorkingPressureController != this.WorkingReference)
                    {
                        //制定参考器
                        if (WorkingReference.CommInstance is IPressureGauge &&
                            !WorkingReference.CommInstance.IsVirtualed)
                            (WorkingReference.CommInstance as IPressureGauge).SetPressureUnit(this.CalibrationProfile.Range.Unit.Name);
                    }
                }

                // Resets each UUT's test data before any stage runs: the start date becomes now,
                // the finish date is cleared, and every set point's dates and elapsed time are
                // cleared, removing values left from an earlier run.
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    if ((this.CalibrationProfile as Cal2.DomainModel.Calibration.Profiles.PressureRegulatorWithFlowmeterCalibrationProfile).IsCalibrateHighPressureGuage)
                    {
                        InnerDevice_PressureGauge_TestData highTestData = (UUTTestPanels[i].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).HighTestData;

                        highTestData.StartTestDate = DateTime.Now;
                        highTestData.FinishTestDate = null;

                        // All is used only as a loop; each lambda returns true, so every item is
                        // visited. The chained assignment clears both the set point's
                        // StartTestDate and its final result's FinishTestDate.
                        highTestData.SetPointResult.All(spFinalResult =>
                        {
                            spFinalResult.SetPointDataList.All(spData =>
                            {
                                PressureRegulatorWithFlowmeterSetPointFinalResult finalResultData = spFinalResult;
                                RoundTripPressureRegulatorWithFlowmeterSetPointData setPointData = spData;
                                setPointData.StartTestDate = finalResultData.FinishTestDate = null;
                                spData.TestElapsedTime = "";
                                return true;
                            });
                            return true;
                        });
                    }

                    // Low data is reset here as well, before the high stage starts, so both stages
                    // begin cleared. This branch casts the panel to
                    // PressureRegulatorWithFlowmeterTestPanelViewModel before reading UUTTestData.
                    if (IsCalibrateLowPressureGuage)
                    {
                        InnerDevice_PressureGauge_TestData lowTestData = (((PressureRegulatorWithFlowmeterTestPanelViewModel)UUTTestPanels[i])
                                    .UUTTestData as JJF1328_2011_WithFlowmeter_TestData).LowTestData;
                        lowTestData.StartTestDate = DateTime.Now;
                        lowTestData.FinishTestDate = null;

                        lowTestData.SetPointResult.All(spFinalResult =>
                        {
                            spFinalResult.SetPointDataList.All(spData =>
                            {
                                PressureRegulatorWithFlowmeterSetPointFinalResult finalResultData = spFinalResult;
                                RoundTripPressureRegulatorWithFlowmeterSetPointData setPointData = spData;
                                setPointData.StartTestDate = finalResultData.FinishTestDate = null;
                                spData.TestElapsedTime = "";
                                return true;
                            });
                            return true;
                        });
                    }
                }

                this.UpdateCurrentUUTString();

                // Data formats are set on each panel after CurrentCal and the tab are chosen, and
                // this is repeated before every stage.
                for (int i = 0; i < this.UUTTestPanels.Count; i++)
                {
                    ((PressureRegulatorWithFlowmeterTestPanelViewModel)this.UUTTestPanels[i]).SetUUTDataFormat();
                }

                // Runs the high-pressure set points. The checks after the vent use the status that
                // this call leaves to decide whether the next stage runs.
                this.CalibrationOnePressureDevice();

                this.IsOpenDataInputPanel = false;

                // After the high stage the controller vents; GetVentPressure is read 100 ms later
                // and passed to JudgeVentFinish.
                if (WorkingPressureController != null &&
                WorkingPressureController.CommInstance != null &&
                WorkingPressureController.CommInstance is Cal2.Device.Interfaces.Pressure.IPressureController)
                {
                    (WorkingPressureController.CommInstance as Cal2.Device.Interfaces.Pressure.IPressureController).Vent();
                    Thread.Sleep(100);
                    Cal2.MetrologyBase.Pressure ventingPressure = (WorkingPressureController.CommInstance as Cal2.Device.Interfaces.Pressure.IPressureController).GetVentPressure();
                    JudgeVentFinish(ventingPressure);
                }
                #endregion

                #region 校准压力2 - 低压
                // The same pause, stop and valve-wait sequence used before the high stage is
                // repeated between stages.
                if (this.ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                }

                if (this.ProgramStatus == TestProgramStatus.Stopping)
                {
                    return;
                }

                while (this.ProgramStatus == TestProgramStatus.SetSolenoidValve)
                {
                    Thread.Sleep(300);
                }

                if (this.ProgramStatus == TestProgramStatus.Stopping ||
                    this.ProgramStatus == TestProgramStatus.Stopped)
                {
                    return;
                }

                // The low stage runs only when requested, using tab arguments (1, 2) instead of
                // the high stage's (0, 0).
                if (this.IsCalibrateLowPressureGuage)
                {
                    this.ProgramStatus = TestProgramStatus.Calibrating;
                    this.CurrentCal = CalibrationType.Low;
                    this.IsShowSetPointControlToolbar = false;

                    this.SwitchCurrentDataTabByIndex(1, 2);

                    this.OpenTipImage(false);

                    this.IsShowSetPointControlToolbar = true;
                    this.UpdateCurrentUUTString();

                    // Which device decides whether the input panel closes depends on the profile:
                    // the controller when IsReferenceJudgeStable is false, otherwise the
                    // reference. In both cases the panel closes only when that device is not
                    // virtual.
                    if (!CalibrationProfile.IsReferenceJudgeStable)
                    {
                        if (this.WorkingPressureController != null &&
                            this.WorkingPressureController.CommInstance != null &&
                            !this.WorkingPressureController.CommInstance.IsVirtualed)
                        {
                            this.IsOpenDataInputPanel = false;
                        }
                    }
                    else
                    {
                        if (this.WorkingReference != null &&
                            this.WorkingReference.CommInstance != null &&
                            !this.WorkingReference.CommInstance.IsVirtualed)
                        {
                            this.IsOpenDataInputPanel = false;
                        }
                    }



                    // adjust pressure controller measure range
                    if (this.WorkingPressureController != null &&
                        !this.WorkingPressureController.CommInstance.IsVirtualed)
                    {
                        // Switches to the lower pressure module only if one exists, then pauses
                        // 2.5 s only after a successful switch, before the controller unit is set.
                        // This stage sets both controller and reference units from Range2.
                        if ((this.CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile).IsAutoSwitchPressureModule &&
                            this.WorkingPressureController.CommInstance is ISwitchPressureModule)
                        {
                            if ((this.WorkingPressureController.CommInstance as ISwitchPressureModule).IsLowerPressureModuleExist())
                            {
                                if ((this.WorkingPressureController.CommInstance as ISwitchPressureModule).SwitchToLowerPressureModule())
                                {
                                    if (this.IsAllowControllerSwitchControlModule)
                                        this.ControllerCurrentControlModule = (this.WorkingPressureController.CommInstance as IManualSwitchControlPressureModule).GetCurrentControlModuleInfo();
                                    Thread.Sleep(2500);
                                }
                            }
                        }

                        //set controller unit
                        if (this.WorkingPressureController.CommInstance is IPressureController)
                            (this.WorkingPressureController.CommInstance as IPressureController).SetPressureControllerUnit((this.CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile).Range2.Unit.Name);
                    }

                    // Applies the same separate-device rule as the high stage, this time using
                    // Range2's unit for the reference.
                    if (this.WorkingReference != null &&
                    this.WorkingPressureController != this.WorkingReference)
                    {
                        //set reference unit
                        if (WorkingReference.CommInstance is IPressureGauge &&
                            !WorkingReference.CommInstance.IsVirtualed)
                            (WorkingReference.CommInstance as IPressureGauge).SetPressureUnit((this.CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile).Range2.Unit.Name);
                    }

                    for (int i = 0; i < this.UUTTestPanels.Count; i++)
                    {
                        ((PressureRegulatorWithFlowmeterTestPanelViewModel)this.UUTTestPanels[i]).SetUUTDataFormat();
                    }

                    // Runs the low-pressure set points. The status checks that follow sit inside
                    // this branch, because when the low stage is skipped, the checks just before
                    // it have already run.
                    this.CalibrationOnePressureDevice();

                    this.IsOpenDataInputPanel = false;

                    if (this.ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }

                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }

                    while (this.ProgramStatus == TestProgramStatus.SetSolenoidValve)
                    {
                        Thread.Sleep(300);
                    }

                    if (this.ProgramStatus == TestProgramStatus.Stopping ||
                        this.ProgramStatus == TestProgramStatus.Stopped)
                    {
                        return;
                    }
                }
                #endregion

                #region 流量标准器
                // Vents the controller again before the flow stages. Measure mode is set only if
                // JudgeVentFinish returns true; otherwise the controller stays as vented.
                if (WorkingPressureController != null &&
                   WorkingPressureController.CommInstance != null &&
                   WorkingPressureController.CommInstance is IPressureController)
                {
                    controller = WorkingPressureController.CommInstance as IPressureController;
                    (WorkingPressureController.CommInstance as IPressureController).Vent();
                    Thread.Sleep(100);
                    Cal2.MetrologyBase.Pressure ventingPressure = (WorkingPressureController.CommInstance as IPressureController).GetVentPressure();
                    if (this.JudgeVentFinish(ventingPressure))
                        controller.SetMeasureMode();
                }

                this.IsOpenDataInputPanel = false;

                // Swaps the visible panels from the pressure instruments to the flow standard
                // instrument.
                this.IsShowPressureControllerPanel = false;
                this.IsShowStandardInstrumentPanel = false;
                this.IsShowFlowStandardInstrumentPanel = true;

                // Live flow is read on a background thread only for a real flow reference. Being a
                // background thread, it does not keep the process alive. The UI language culture
                // is applied to it before Start.
                if (WorkingFlowReference != null &&
                    WorkingFlowReference.CommInstance != null &&
                    !WorkingFlowReference.CommInstance.IsVirtualed)
                {
                    readLiveFlowThread = new Thread(new ThreadStart(ReadReferenceLiveFlow));
                    readLiveFlowThread.IsBackground = true;
                    readLiveFlowThread.Name = "ReferenceReadLiveFlowThread";
                    LanguageHelper.Instance.SetNonUIThreadCulture(readLiveFlowThread);
                    readLiveFlowThread.Start();
                }

                this.ProgramStatus = TestProgramStatus.Calibrating;
                this.CurrentCal = CalibrationType.Flowmeter1;
                // Hidden for the flow stages; nothing in this method shows it again.
                this.IsShowEndAscButton = false;
                this.IsShowSetPointControlToolbar = false;

                // Flowmeter 1 uses tab arguments (2, 1) and flowmeter 2 uses (3, 3).
                this.SwitchCurrentDataTabByIndex(2, 1);

                this.OpenTipImage(false);

                this.IsShowSetPointControlToolbar = true;
                this.UpdateCurrentUUTString();

                for (int i = 0; i < this.UUTTestPanels.Count; i++)
                {
                    ((PressureRegulatorWithFlowmeterTestPanelViewModel)this.UUTTestPanels[i]).SetUUTDataFormat();
                }

                // The flow stages use CalibrationOneFlowDevice and close the flowmeter input
                // panel, instead of the pressure routine and its panel.
                this.CalibrationOneFlowDevice();
                this.IsOpenFlowmeterDataInputPanel = false;

                if (this.ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                }

                if (this.ProgramStatus == TestProgramStatus.Stopping)
                {
                    return;
                }

                while (this.ProgramStatus == TestProgramStatus.SetSolenoidValve)
                {
                    Thread.Sleep(300);
                }

                if (this.ProgramStatus == TestProgramStatus.Stopping ||
                    this.ProgramStatus == TestProgramStatus.Stopped)
                {
                    return;
                }

                // The second flowmeter stage runs only when IsCalibrateFlowmeter2 is set. After
                // it, only the stop states are checked, with no pause or valve wait, since only
                // the finish steps follow.
                if (IsCalibrateFlowmeter2)
                {
                    this.ProgramStatus = TestProgramStatus.Calibrating;
                    this.CurrentCal = CalibrationType.Flowmeter2;
                    this.IsShowSetPointControlToolbar = false;

                    this.SwitchCurrentDataTabByIndex(3, 3);

                    this.OpenTipImage(false);

                    this.IsShowSetPointControlToolbar = true;
                    this.UpdateCurrentUUTString();

                    for (int i = 0; i < this.UUTTestPanels.Count; i++)
                    {
                        ((PressureRegulatorWithFlowmeterTestPanelViewModel)this.UUTTestPanels[i]).SetUUTDataFormat();
                    }

                    this.CalibrationOneFlowDevice();
                    this.IsOpenFlowmeterDataInputPanel = false;

                    if (this.ProgramStatus == TestProgramStatus.Stopping ||
                        this.ProgramStatus == TestProgramStatus.Stopped)
                    {
                        return;
                    }
                }

                // OpenTipImage gets true only here, after all stages; every earlier call passes
                // false.
                OpenTipImage(true);

                // The finish date goes on each UUT's top-level test data, while the start dates
                // above were set on its high and low parts.
                for (int i = 0; i < this.UUTTestPanels.Count; i++)
                {
                    JJF1328_2011_WithFlowmeter_TestData testData = this.UUTTestPanels[i].UUTTestData as JJF1328_2011_WithFlowmeter_TestData;
                    testData.FinishTestDate = DateTime.Now;
                }

                // Finished is set only on this path; any return above leaves the status at
                // whatever stop state caused it.
                this.ProgramStatus = TestProgramStatus.Finished;
                this.CurrentUUTString = "---";
                this.IsShowFlowStandardInstrumentPanel = false;
                #endregion
            }
            catch (UserException)
            {
            }
            catch (Exception ex)
            {
                #region exception
                // A UserException is swallowed without logging. Other exceptions are logged only
                // if the run was not already finished, stopped or stopping, so errors raised
                // during a stop are not logged.
                if (this.ProgramStatus != TestProgramStatus.Finished &&
                    this.ProgramStatus != TestProgramStatus.Stopped &&
                    this.ProgramStatus != TestProgramStatus.Stopping)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                #endregion
            }
            finally
            {
                #region
                // Runs on every exit, including the early returns from the stop checks, so
                // CurrentCal always ends as High.
                this.CurrentCal = CalibrationType.High;
                #endregion
            }
        }
    }
}
