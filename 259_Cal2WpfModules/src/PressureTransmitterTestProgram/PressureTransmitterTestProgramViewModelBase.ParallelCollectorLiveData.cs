/*
 * Reads transmitter outputs during a pressure calibration and writes them into the test panels.
 * ReadParallelCollectorUUTLiveData is a polling loop. While the program is still running and a
 * target pressure is active, it takes one snapshot of the parallel collector's board data per
 * pass. It then copies a reference value and a UUT value into each eligible panel.
 * ReadPressureMultiplexSwitchUUTData handles one panel at one set point through a multiplex switch
 * and a multimeter: it switches the channel, flags the panel as collecting, and then either
 * simulates a reading into the round-trip set point data or hands over to DelayedDataCollection.
 * Both methods share ProgramStatus, CurrentSetPoint, RealReferencePressure and the panels'
 * RefValue/UUTValue fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using Cal2.Device.Base;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Wpf.Modules.DataCenter;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram
{
    public abstract partial class PressureTransmitterTestProgramViewModelBase : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// The read parallel collector u u t live data.
        /// </summary>
        public override void ReadParallelCollectorUUTLiveData()
        {
            // The loop exits only through the else branch (status Finished, Stopping or Stopped)
            // or through the two early-return catches. Each pass first sleeps 100 ms, so panels
            // refresh at most about ten times a second, plus the read time.
            while (true)
            {
                // The status is checked once per pass. A stop requested in the middle of a pass
                // takes effect on the next iteration.
                if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopping && ProgramStatus != TestProgramStatus.Stopped)
                {
                    Thread.Sleep(100);
                    try
                    {
                        // Values are only read while a target pressure exists: manual adjustment
                        // has started, a calibration set point is selected, or exercising is
                        // running with an exercise set point. Otherwise the pass just sleeps.
                        if ((this.IsStartAdjustment == true || this.CurrentSetPoint != null) || (this.ProgramStatus == TestProgramStatus.Exercising && this.CurrentExerciseSetPoint != null))
                        {
                            // A missing or virtual collector skips the whole pass without touching
                            // any panel.
                            if (WorkingParallelCollector.CommInstance != null &&
                                WorkingParallelCollector.CommInstance.IsVirtualed == false)
                            {
                                IParallelCollector testDevice = WorkingParallelCollector.CommInstance as IParallelCollector;

                                // The list starts empty so test mode, which never queries the
                                // hardware, still has a non-null list. In live mode it is replaced
                                // by one board snapshot that every panel in this pass reads from.
                                List<ParallelCollectorBoardInfo> boards = new List<ParallelCollectorBoardInfo>();

                                if (SystemTestDevice.IsTestMode == false)
                                {
                                    boards = (WorkingParallelCollector.CommInstance as IParallelCollector).GetAllBoardInfo();
                                }

                                // Each panel is cast to the pressure transmitter panel type. A
                                // failed cast throws to the general catch below, which ends this
                                // pass but not the loop.
                                foreach (UUTTestPanelViewModelBase panel in UUTTestPanels)
                                {
                                    var pcPanel = (PressureTransmitterTestPanelViewModelBase)panel;
                                    // TDAP panels are skipped by this collector entirely.
                                    if (pcPanel.IsTDAPDevice == true)
                                        continue;

                                    if (SystemTestDevice.IsTestMode == true)
                                    {
                                        // The simulated reading is the active target plus a random
                                        // offset in [0, 0.01), rounded to 4 decimals. For example,
                                        // set point 10 with NextDouble 0.37 gives 10.0037. Manual
                                        // adjustment takes priority over the set point, and the
                                        // set point over the exercise set point.
                                        var r = new Random(DateTime.Now.Millisecond);
                                        double value = 0;
                                        if (IsStartAdjustment)
                                            value = Math.Round(this.ManualControlPressureValue + r.NextDouble() * 0.01, 4);
                                        else if (CurrentSetPoint != null) value = Math.Round(CurrentSetPoint.SetPoint + r.NextDouble() * 0.01, 4);
                                        else if (ProgramStatus == TestProgramStatus.Exercising && CurrentExerciseSetPoint != null) value = Math.Round(CurrentExerciseSetPoint.SetPoint + r.NextDouble() * 0.01, 4);

                                        var UUTInfo = pcPanel.UUTInfo as PressureTransmitterInfo;

                                        // For electric-signal transmitters, both the reference and
                                        // the simulated value pass through PressureToEMF, so the
                                        // panel shows the expected electrical output instead of
                                        // pressure.
                                        if (UUTInfo.IsElectricSignalData)
                                        {
                                            pcPanel.RefValue = UUTInfo.PressureToEMF(this.RealReferencePressure.P);
                                            pcPanel.UUTValue = UUTInfo.PressureToEMF(value);
                                            pcPanel.UUTValueString = pcPanel.UUTValue.ToString();
                                        }
                                        else
                                        {
                                            pcPanel.RefValue = this.RealReferencePressure.P;
                                            pcPanel.UUTValue = value;
                                            pcPanel.UUTValueString = value.ToString();
                                        }
                                    }
                                    else
                                    {
                                        PressureTransmitterInfo UUTInfo = pcPanel.UUTInfo as PressureTransmitterInfo;
                                        // The digit count comes from the UUT resolution. The
                                        // reference is shown with one more decimal than the UUT:
                                        // with digits 3, RefValueString uses "F4" and
                                        // UUTValueString uses "F3".
                                        int digits = DecimalDigitsRound.GetDataDigits(UUTInfo.Resolution);

                                        if (UUTInfo.TransmitterType.UUTTypeID == SubUUTTypeConstant.P_TRANSMITTER_GENERAL)
                                        {
                                            try
                                            {
                                                // The reference pressure is converted to the
                                                // transmitter's expected electrical output before
                                                // rounding, so RefValue is comparable with the
                                                // channel reading.
                                                pcPanel.RefValue = DecimalDigitsRound.RoundDouble(UUTInfo.PressureToEMF(this.RealReferencePressure.P), digits + 1);

                                                // A NaN reference keeps the previous RefValueString
                                                // text, while RefValue itself still holds the NaN.
                                                if (double.IsNaN(pcPanel.RefValue) == false)
                                                    pcPanel.RefValueString = pcPanel.RefValue.ToString(string.Format("F{0}", digits + 1));

                                                // The channel is located by the selected board's
                                                // position and then the selected channel's position.
                                                // If either is missing, First throws. The inner
                                                // catch swallows this, so this panel keeps its old
                                                // values and the other panels still update.
                                                if (pcPanel.SelectedParallelCollectorBoardParameterInfo.MeasureType.ID ==
                                                    ParallelCollectorDUTMeasureType.Type_12V_Transmitter.ID)
                                                {
                                                    // For the 12 V transmitter measure type with panel
                                                    // unit "mV", the channel value is scaled by 1000
                                                    // (0.0125 becomes 12.5). Any other unit or measure
                                                    // type uses the raw channel value.
                                                    if (pcPanel.UUTUnitString == "mV")
                                                    {
                                                        pcPanel.UUTValue = boards.Where(t =>
                                                            t.Position == pcPanel.SelectedParallelCollectorBoardParameterInfo.Positioin).First()
                                                            .ChannelInfoList.Where(p =>
                                                                p.Positioin ==
                                                                pcPanel.SelectedParallelCollectorChannelParameterInfo.Positioin)
                                                            .First().Value*1000;
                                                    }
                                                    else
                                                    {
                                                        pcPanel.UUTValue = boards.Where(t =>
                                                            t.Position == pcPanel.SelectedParallelCollectorBoardParameterInfo.Positioin)
                                                            .First()
                                                            .ChannelInfoList.Where(p =>
                                                                p.Positioin ==
                                                                pcPanel.SelectedParallelCollectorChannelParameterInfo.Positioin)
                                                            .First().Value;
                                                    }
                                                }
                                                else
                                                {
                                                    pcPanel.UUTValue = boards.Where(t =>
                                                        t.Position == pcPanel.SelectedParallelCollectorBoardParameterInfo.Positioin)
                                                        .First()
                                                        .ChannelInfoList.Where(p =>
                                                            p.Positioin ==
                                                            pcPanel.SelectedParallelCollectorChannelParameterInfo.Positioin)
                                                        .First().Value;

                                                }

                                                // The UUT text uses exactly the resolution's digit
                                                // count, one fewer than the reference text.
                                                pcPanel.UUTValueString = pcPanel.UUTValue.ToString(string.Format("F{0}", digits));
                                            }
                                            catch
                                            {
                                                // ignored
                                            }
                                        }

                                            #region Hart

                                        else if (UUTInfo.TransmitterType.UUTTypeID == SubUUTTypeConstant.P_TRANSMITTER_HART)
                                        {
                                            // HART panels are only refreshed here when the process
                                            // item is LOOP. For any other item, nothing is
                                            // written. The lookup and scaling match the general
                                            // branch.
                                            if (UUTInfo.HARTProcessItem == HART.LOOP)
                                            {
                                                try
                                                {
                                                    pcPanel.RefValue = DecimalDigitsRound.RoundDouble(UUTInfo.PressureToEMF(this.RealReferencePressure.P), digits + 1);

                                                    if (double.IsNaN(pcPanel.RefValue) == false)
                                                        pcPanel.RefValueString = pcPanel.RefValue.ToString(string.Format("F{0}", digits + 1));

                                                    if (pcPanel.SelectedParallelCollectorBoardParameterInfo.MeasureType.ID ==
                                                        ParallelCollectorDUTMeasureType.Type_12V_Transmitter.ID)
                                                    {
                                                        if (pcPanel.UUTUnitString == "mV")
                                                        {
                                                            pcPanel.UUTValue = boards.Where(t =>
                                                                t.Position ==
                                                                pcPanel.SelectedParallelCollectorBoardParameterInfo.Positioin)
                                                                .First()
                                                                .ChannelInfoList.Where(p =>
                                                                    p.Positioin ==
                                                                    pcPanel.SelectedParallelCollectorChannelParameterInfo.Positioin)
                                                                .First().Value*1000;
                                                        }
                                                        else
                                                        {
                                                            pcPanel.UUTValue = boards.Where(t =>
                                                                t.Position ==
                                                                pcPanel.SelectedParallelCollectorBoardParameterInfo.Positioin)
                                                                .First()
                                                                .ChannelInfoList.Where(p =>
                                                                    p.Positioin ==
                                                                    pcPanel.SelectedParallelCollectorChannelParameterInfo.Positioin)
                                                                .First().Value;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        pcPanel.UUTValue = boards.Where(t =>
                                                                t.Position ==
                                                                pcPanel.SelectedParallelCollectorBoardParameterInfo.Positioin)
                                                                .First()
                                                                .ChannelInfoList.Where(p =>
                                                                    p.Positioin ==
                                                                    pcPanel.SelectedParallelCollectorChannelParameterInfo.Positioin)
                                                                .First().Value;

                                                    }

                                                    pcPanel.UUTValueString = pcPanel.UUTValue.ToString(string.Format("F{0}", digits));
                                                }
                                                catch
                                                {
                                                    // ignored
                                                }

                                            }
                                        }

                                            #endregion Hart

                                            #region Local

                                        else if (UUTInfo.TransmitterType.UUTTypeID ==
                                                 SubUUTTypeConstant.P_TRANSMITTER_LOCALREAD_4_20MA)
                                        {
                                            // Local-read 4–20 mA panels are skipped, moving on to
                                            // the next panel without writing any values.
                                            continue;
                                        }

                                            #endregion Local

                                            #region Raising Pressure Standard

                                        else if (UUTInfo.TransmitterType.UUTTypeID ==
                                                 SubUUTTypeConstant.P_TRANSMITTER_RAISING_PRESSURE_STANDARD)
                                        {
                                        }

                                            #endregion Raising Pressure Standard
                                    }
                                }
                            }
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        // A thread abort ends the polling method immediately.
                        return;
                    }
                    catch (UserException)
                    {
                        // A UserException also ends polling for good rather than retrying on the
                        // next pass.
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Any other exception is passed to the logger here, and the loop carries
                        // on with its next pass.
                        if (!(ProgramStatus == TestProgramStatus.Finished ||
                              ProgramStatus == TestProgramStatus.Stopped) ||
                            !(ProgramStatus == TestProgramStatus.Stopping))
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }
                }
                else return;
            }
        }

        /// <summary>
        /// Collects one panel's reading at the current set point through the multiplex switch. The
        /// dpgData argument receives ascending or descending results in test mode, chosen by
        /// currStroke. In live mode, collection is delegated to DelayedDataCollection with the same
        /// stroke.
        /// </summary>
        private void ReadPressureMultiplexSwitchUUTData(PressureTransmitterTestPanelViewModelBase panel,
            RoundTripPressureTransmitterSetPointData dpgData, TestStroke currStroke)
        {
            // TDAP panels are not handled by this method.
            if (panel.IsTDAPDevice == true)
                return;

            // Nothing happens without a real, non-virtual multimeter connection on the panel.
            if (panel.WorkingMultimeter != null && panel.WorkingMultimeter.CommInstance != null && panel.WorkingMultimeter.CommInstance.IsVirtualed == false)
            {
                // If UUTInfo is not a PressureTransmitterInfo, the as-cast yields null and the
                // next line throws.
                PressureTransmitterInfo UUTInfo = panel.UUTInfo as PressureTransmitterInfo;
                int digits = DecimalDigitsRound.GetDataDigits(UUTInfo.Resolution);

                if (UUTInfo.TransmitterType.UUTTypeID == SubUUTTypeConstant.P_TRANSMITTER_GENERAL)
                {
                    // The general branch additionally requires the connection to be an IMultimeter
                    // that reports itself online. Otherwise the method returns silently.
                    IMultimeter testDevice = panel.WorkingMultimeter.CommInstance as IMultimeter;
                    if (testDevice != null && testDevice.Online == true)
                    {
                        if (SystemTestDevice.IsTestMode == true)
                        {
                            #region Test mode
                            // The switch channel must be selected before any wait or reading. In
                            // this branch a failure stops the calibration, whereas the HART, local
                            // and raising-standard branches just return.
                            if (this.SetPressureMultiplexSwitchChannel(panel) == false)
                            {
                                StopCalibration(false);
                                return;
                            }
                            // The panel is flagged as collecting before the settling wait starts.
                            panel.IsCollectingData = true;
                            // The delay in seconds is turned into 100 ms ticks; any fractional
                            // part is dropped by the int cast first. For example, 3 gives 30 ticks
                            // (about 3 s), and 2.5 gives 20 ticks. Zero or less skips the wait.
                            var counter = ((int)PJBCHCollectDelayTime * 1000) / 100;
                            while (counter > 0)
                            {
                                counter--;
                                System.Threading.Thread.Sleep(100);
                                // Status is polled on every tick, so pause, stop and next-point
                                // requests are seen within about 100 ms.
                                if (this.ProgramStatus == TestProgramStatus.Pausing)
                                {
                                    SetPauseStatus();
                                }

                                // Stopping during the wait returns without writing any data into
                                // dpgData.
                                if (this.ProgramStatus == TestProgramStatus.Stopping)
                                {
                                    return;
                                }

                                // A next-point request hands the current stroke to
                                // GoNextPointConfirmDataInput and skips the simulated reading.
                                if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                                {
                                    GoNextPointConfirmDataInput(currStroke);
                                    return;
                                }
                            }
                            // Same simulated-value rule as the live loop: target plus a random
                            // offset below 0.01, rounded to 4 decimals.
                            var r = new Random(DateTime.Now.Millisecond);
                            double value = 0;
                            if (IsStartAdjustment)
                                value = Math.Round(this.ManualControlPressureValue + r.NextDouble() * 0.01, 4);
                            else if (CurrentSetPoint != null)
                                value = Math.Round(CurrentSetPoint.SetPoint + r.NextDouble() * 0.01, 4);
                            else if (ProgramStatus == TestProgramStatus.Exercising && CurrentExerciseSetPoint != null)
                                value = Math.Round(CurrentExerciseSetPoint.SetPoint + r.NextDouble() * 0.01, 4);

                            if (UUTInfo.IsElectricSignalData)
                            {
                                panel.RefValue = UUTInfo.PressureToEMF(this.RealReferencePressure.P);
                                panel.UUTValue = UUTInfo.PressureToEMF(value);
                                panel.UUTValueString = panel.UUTValue.ToString();
                            }
                            else
                            {
                                panel.RefValue = this.RealReferencePressure.P;
                                panel.UUTValue = value;
                                panel.UUTValueString = value.ToString();
                            }

                            // On the ascending stroke, the reference pressure, its EMF equivalent
                            // and the UUT value go into the Asc fields.
                            if (currStroke == TestStroke.Asc)
                            {
                                dpgData.AscRefValue = this.RealReferencePressure.P;
                                dpgData.AscRefEMF = UUTInfo.PressureToEMF(dpgData.AscRefValue);
                                dpgData.AscUUTValue = panel.UUTValue;

                                // With DefaultDescEqualAsc set, the ascending results are copied
                                // into the Desc fields, so one ascending pass completes the round
                                // trip for this point.
                                if (DefaultDescEqualAsc)
                                {
                                    dpgData.DescRefValue = dpgData.AscRefValue;
                                    dpgData.DescRefEMF = dpgData.AscRefEMF;
                                    dpgData.DescUUTValue = dpgData.AscUUTValue;
                                }
                            }
                            else
                            {
                                // On the descending stroke, only the Desc fields are written; the
                                // Asc values from the earlier pass stay.
                                dpgData.DescRefValue = this.RealReferencePressure.P;
                                dpgData.DescRefEMF = UUTInfo.PressureToEMF(dpgData.DescRefValue);
                                dpgData.DescUUTValue = panel.UUTValue;
                            }

                            // These are called in this order once the stroke fields are set, and
                            // FinishTestDate records when this point's simulated data was
                            // completed.
                            dpgData.AssignmentData();
                            dpgData.Calculate();
                            dpgData.FinishTestDate = DateTime.Now;
                            #endregion
                        }
                        else
                        {
                            #region Normal
                            // Transmitters with a pressure output signal are not read through the
                            // multimeter, so the method returns before switching any channel.
                            if (UUTInfo.OutputSignal.Type == SignalType.Pressure)
                            {
                                return;
                            }
                            if (this.SetPressureMultiplexSwitchChannel(panel) == false)
                            {
                                StopCalibration(false);
                                return;
                            }

                            panel.IsCollectingData = true;

                            string unit = UUTInfo.OutputSignal.Unit;

                            // The measuring gear is changed only for electric-signal data when it
                            // does not match the unit. That means the gear is neither current nor
                            // voltage, or it is current while the upper-cased unit contains "V"
                            // (for example "mV"), or it is voltage while the unit is exactly "mA".
                            if (UUTInfo.IsElectricSignalData &&
                                ((!(testDevice.PresentMeasuringGear is CurrentMeasuringGear) &&
                                  !(testDevice.PresentMeasuringGear is VoltageMeasuringGear)) ||
                                 (testDevice.PresentMeasuringGear is CurrentMeasuringGear &&
                                  unit.ToUpper().Contains("V")) ||
                                 (testDevice.PresentMeasuringGear is VoltageMeasuringGear &&
                                  unit.ToUpper() == "MA")))
                            {
                                bool bSetMG = false;
                                // The target gear is derived from the output unit. On failure, a
                                // localized prompt is stored on the panel and shown asynchronously
                                // on the UI thread. The method then returns without collecting,
                                // and the calibration is left running.
                                bSetMG = testDevice.SetMeasureGear(MeasuringGearBase.ParseByUnit(UUTInfo.OutputSignal.Unit));

                                if (bSetMG == false)
                                {
                                    panel.NoSupportMultimeterPrompt =
                                        LanguageHelper.Instance.GetString(
                                            "LANG_MODULE_TESTPROGRAME_SETMEASUREMENTTYPEFAILED");
                                    DispatcherBeginInvoke(
                                        new Action(
                                            () =>
                                                ACalMessageBox.ShowError(panel
                                                    .NoSupportMultimeterPrompt)));
                                    return;
                                }
                            }

                            // The settling wait and the actual multimeter read for this stroke
                            // happen inside DelayedDataCollection.
                            DelayedDataCollection(currStroke);
                            #endregion
                        }
                    }
                }

                    #region  Hart

                else if (UUTInfo.TransmitterType.UUTTypeID == SubUUTTypeConstant.P_TRANSMITTER_HART)
                {
                    // In test mode, HART panels get no simulated data here. In live mode, a failed
                    // channel switch returns without collecting.
                    if (SystemTestDevice.IsTestMode == true)
                    {
                    }
                    else
                    {
                        if (this.SetPressureMultiplexSwitchChannel(panel) == false)
                        {
                            return;
                        }
                        panel.IsCollectingData = true;
                        DelayedDataCollection(currStroke);
                    }
                }

                #endregion

                #region Local

                else if (UUTInfo.TransmitterType.UUTTypeID == SubUUTTypeConstant.P_TRANSMITTER_LOCALREAD_4_20MA)
                {
                    // Local-read 4–20 mA panels follow the same pattern as HART: no test-mode
                    // data, and a switch failure just returns.
                    if (SystemTestDevice.IsTestMode == true)
                    {
                    }
                    else
                    {
                        if (this.SetPressureMultiplexSwitchChannel(panel) == false)
                        {
                            return;
                        }

                        panel.IsCollectingData = true;
                        DelayedDataCollection(currStroke);
                    }
                }

                #endregion

                #region Raising Pressure Standard

                else if (UUTInfo.TransmitterType.UUTTypeID == SubUUTTypeConstant.P_TRANSMITTER_RAISING_PRESSURE_STANDARD)
                {
                    // Raising-pressure-standard panels also follow the HART pattern: in live mode
                    // they switch the channel, flag collecting, and delegate to
                    // DelayedDataCollection.
                    if (SystemTestDevice.IsTestMode == true)
                    {
                    }
                    else
                    {
                        if (this.SetPressureMultiplexSwitchChannel(panel) == false)
                        {
                            return;
                        }

                        panel.IsCollectingData = true;
                        DelayedDataCollection(currStroke);
                    }
                }

                #endregion
            }
        }
    }
}
