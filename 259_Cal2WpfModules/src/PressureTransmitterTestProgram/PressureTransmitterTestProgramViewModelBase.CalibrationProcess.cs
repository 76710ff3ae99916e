/*
 * Runs one full calibration pass over every test panel. It stamps each panel's start time and
 * clears its finish time. HART panels reading PV get their multimeter's unit set to the range
 * unit, and A11 transmitters are switched to their minimum communication cycle. It then calibrates
 * every profile point for each profile cycle, checking for pause or stop before and after each
 * cycle. Finish dates and the Finished status are set only when all cycles complete. Any other
 * exit leaves the status as it was and logs unexpected exceptions.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Exceptions;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System;
using System.Text;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.ViewModels;
using System.Windows.Threading;
using System.Threading;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces;
using System.Timers;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram
{
    public abstract partial class PressureTransmitterTestProgramViewModelBase : PressureTestProgramBaseViewModel
    {
        #region Public Methods

        public override void CalibrationProcess()
        {
            try
            {
                // Status is set first so that the pause and stop checks and the exception filter
                // below see an active run.
                ProgramStatus = TestProgramStatus.Calibrating;

                // Each run creates a new 100 ms timer in the shared field and attaches the
                // validity handler to that new instance.
                updateUUTLiveDataValidityTimerThread = new System.Timers.Timer(100);
                updateUUTLiveDataValidityTimerThread.Elapsed += UpdateUUTLiveDataValidityTimerThread_Elapsed;

                var profile = CalibrationProfile;

                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    UUTTestPanels[i].UUTTestData.StartTestDate = DateTime.Now;
                    // Finish date is cleared here and set again only after the last cycle, so a
                    // stopped or failed run keeps it null.
                    UUTTestPanels[i].UUTTestData.FinishTestDate = null;
                    InitializeSetPointTestTime(UUTTestPanels[i].UUTTestData);
                }
                // Modify off-hart transmitter unit to match standard unit
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    PressureTransmitterTestPanelViewModelBase panel = UUTTestPanels[i] as PressureTransmitterTestPanelViewModelBase;

                    // The unit is changed only for HART panels tracking PV whose multimeter link
                    // is real rather than virtual and implements IHARTTransmitter; other panels
                    // are left as they are.
                    if (panel.IsHARTDevice)
                    {
                        panel.IsHARTProcessEnable = false;

                        var pressureTransmitterInfo = panel.UUTInfo as PressureTransmitterInfo;
                        if (pressureTransmitterInfo.HARTProcessItem == HART.PV)
                        {
                            if (panel.WorkingMultimeter != null &&
                                panel.WorkingMultimeter.CommInstance != null &&
                                panel.WorkingMultimeter.CommInstance.IsVirtualed == false)
                            {
                                IHARTTransmitter DMM = panel.WorkingMultimeter.CommInstance as IHARTTransmitter;

                                if (DMM != null)
                                    DMM.SetHARTParameter(@"Unit", pressureTransmitterInfo.Range.Unit.ToString());
                            }
                        }
                    }
                }

                IA11PressureTransmitter a11Transmitter = null;
                bool a11CycleAnnounced = false;
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    var panel = UUTTestPanels[i] as PressureTransmitterTestPanelViewModelBase;
                    if (panel.TransmitterCommType == PressureTransmitterCommType.A11)
                    {
                        a11Transmitter = panel.WorkingMultimeter.CommInstance as IA11PressureTransmitter;

                        // The cycle read here is kept on the transmitter object itself. A zero
                        // cycle means the transmitter is not switched and the global delay is not
                        // touched.
                        a11Transmitter.OriginalCommunicationCycle = a11Transmitter.GetCommunicationCycle();

                        if (a11Transmitter.OriginalCommunicationCycle != TimeSpan.Zero)
                        {
                            a11Transmitter.SetCommunicationCycle(a11Transmitter.MinCommunicationCycle);

                            // Each switched A11 transmitter overwrites this global value, so with
                            // several the last one wins. The cast drops fractions, for example 2.9
                            // s becomes 2.
                            GlobalParam.Instance.DelayAfterStablity = (int)a11Transmitter.DelayedDataCollectionTime.TotalSeconds;

                            if (!a11CycleAnnounced)
                                DispatcherInvoke(delegate
                                {
                                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_POPUPCONTENT"));
                                });

                            // Every A11 transmitter whose communication cycle is nonzero is
                            // switched; the change is announced only once.
                            a11CycleAnnounced = true;
                        }
                    }
                }

                // With zero cycles the loop is skipped and the run goes straight to stamping
                // finish dates and Finished.
                CycleCount = profile.Cycles;
                PointCount = profile.Points.Count;

                for (int cycleIndex = 0; cycleIndex < CycleCount; cycleIndex++)
                {
                    //Pausing or not
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        // Once pausing is handled, the stop check still runs, so a stop requested
                        // during the pause exits before the next cycle starts.
                        SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        // Returning here skips the finish stamps, so status stays Stopping and
                        // FinishTestDate stays null.
                        return;
                    }

                    // CycleIndex is exposed 1-based, and PointIndex is reset to -1 before any
                    // point of this cycle runs.
                    CycleIndex = cycleIndex + 1;
                    PointIndex = -1;

                    // The full point range is passed as first and last index, for example 0 to 2
                    // for a three-point profile.
                    CalibratePointsForCurrentCycle(0, profile.Points.Count - 1, false);

                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                }

                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    UUTTestPanels[i].UUTTestData.FinishTestDate = DateTime.Now;
                }

                // This is the only place in this method that sets Finished.
                ProgramStatus = TestProgramStatus.Finished;
            }
            catch (UserException)
            {
            }
            catch (Exception ex)
            {
                // Exceptions raised after the run finished or while it is stopping are dropped
                // without logging; in every other state they are logged.
                if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        #endregion
    }
}
