/*
 * Runs the live-data side of a pressure transmitter test: it fills each unit-under-test panel with
 * a reference value and a unit-under-test reading, either from a connected instrument, from stored
 * round-trip results, or from the current set point. ReadUUTLiveData is the entry point, and it
 * hands off to a polling loop that reads multimeters, A11, HART, Profibus or Foundation Fieldbus
 * devices every 100 ms until the program is finishing or stopped. OpenDataInputPanel and
 * GoNextPointConfirmDataInput pre-fill panel values when no usable instrument is present. They
 * look up stored stroke values through GetRoundTripSetPointData, which derived classes override.
 * The panels, the program status, CurrentSetPoint and RealReferencePressure are shared by all of
 * these methods, so the loop and the UI thread read and write the same panel properties.
 */
using System;
using System.ComponentModel.Composition;
using Cal2.Core;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Transmitter;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.DomainModel;
using System.Threading;
namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram
{

    public abstract partial class PressureTransmitterTestProgramViewModelBase : PressureTestProgramBaseViewModel
    {
        #region 变送器余辉参数
        /// <summary>
        /// Pre-fills and confirms every panel's value before moving to the next point. Each panel
        /// first gets a value derived from the current set point. A stored ascending or descending
        /// reading for the same round-trip slot then replaces it when one exists, and the panel is
        /// finally marked confirmed.
        /// </summary>
        private void GoNextPointConfirmDataInput(TestStroke currStroke)
        {
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                PressureTransmitterTestPanelViewModelBase testPanel = this.UUTTestPanels[i] as PressureTransmitterTestPanelViewModelBase;
                PressureTransmitterInfo tinfo = testPanel.UUTInfo as PressureTransmitterInfo;
                // IsCollectingData stays true only while this loop body rewrites the panel's
                // values, and is cleared again at the end of the iteration.
                testPanel.IsCollectingData = true;
                // Electric-signal units show values converted with PressureToEMF. In the other
                // branch RefValue is left as it was, and only the set point and its unit are
                // shown.
                if (tinfo.IsElectricSignalData)
                {
                    testPanel.RefValue = tinfo.PressureToEMF(this.RealReferencePressure.P);
                    testPanel.UUTValue = tinfo.PressureToEMF(this.CurrentSetPoint.SetPoint);
                    testPanel.UUTValueString = testPanel.UUTValue.ToString();
                    testPanel.UUTUnitString = tinfo.OutputSignal.Unit;
                }
                else
                {
                    testPanel.UUTValue = this.CurrentSetPoint.SetPoint;
                    testPanel.UUTValueString = testPanel.UUTValue.ToString();
                    testPanel.UUTUnitString = this.CurrentSetPoint.Unit;
                }
                // The slot index gives each point a block of CycleCount slots. For example,
                // PointIndex 2, CycleCount 3 and CycleIndex 1 gives 2*3+1-1 = 6, the first slot of
                // point 2's block. The base GetRoundTripSetPointData returns null, so a derived
                // class must supply the record.
                RoundTripPressureTransmitterSetPointData sp = GetRoundTripSetPointData(this.UUTTestPanels[i].UUTTestData, this.PointIndex * this.CycleCount + this.CycleIndex - 1);
                // On the up stroke, only a stored ascending value (not NaN) replaces the set-point
                // default. Stored values are shown in the output-signal unit even when the default
                // used the set point's unit.
                if (currStroke == TestStroke.Up)
                {
                    if (!double.IsNaN(sp.AscUUTValue))
                    {
                        testPanel.UUTValue = sp.AscUUTValue;
                        testPanel.UUTValueString = testPanel.UUTValue.ToString();
                        testPanel.UUTUnitString = tinfo.OutputSignal.Unit;
                    }
                }
                else
                {
                    // On the down stroke, the stored descending value wins. If that is NaN, the
                    // ascending value of the same slot is used. If both are NaN, the set-point
                    // default remains.
                    if (!double.IsNaN(sp.DescUUTValue))
                    {
                        testPanel.UUTValue = sp.DescUUTValue;
                        testPanel.UUTValueString = testPanel.UUTValue.ToString();
                        testPanel.UUTUnitString = tinfo.OutputSignal.Unit;
                    }
                    else
                    {
                        if (!double.IsNaN(sp.AscUUTValue))
                        {
                            testPanel.UUTValue = sp.AscUUTValue;
                            testPanel.UUTValueString = testPanel.UUTValue.ToString();
                            testPanel.UUTUnitString = tinfo.OutputSignal.Unit;
                        }
                    }
                }
                // The value is confirmed whether or not a stored reading was found.
                testPanel.IsConfirmUUTValue = true;
                testPanel.IsCollectingData = false;
            }
        }
        #endregion

        /// <summary>
        /// Reports whether the live reference pressure is within the allowed deviation of the
        /// current set point. The allowed deviation is a percentage of the first panel's pressure
        /// range span.
        /// </summary>
        public override bool IsReferencePressureCloseToCurrentSetPoint(double maxTolerance)
        {
            // The range is read before the null checks, so UUTTestPanels must hold at least one
            // panel whose UUTInfo casts to PressureGaugeInfo.
            PressureRange range = (this.UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;
            if (this.CurrentSetPoint != null && this.RealReferencePressure != null)
            {
                Pressure newPressure = new Pressure(this.CurrentSetPoint.SetPoint, this.CalibrationProfile.Range.Unit.Name);
                // AllowDeviationParameter is a percentage of span. For example, 0.5 with a span of
                // 100 gives 0.5*0.01*100 = 0.5 in range units.
                double allowDeviation = this.CalibrationProfile.AllowDeviationParameter * 0.01 * range.GetSpan();
                // For negative set points, a separate percentage replaces the normal one, but only
                // when the profile enables it.
                if (this.CalibrationProfile.IsEnableNegativeAllowDeviationParameter && this.CurrentSetPoint.SetPoint < 0)
                {
                    allowDeviation = this.CalibrationProfile.NegativeAllowDeviationParameter * 0.01 * range.GetSpan();
                }
                // The set point is wrapped as a Pressure in the calibration profile's unit before
                // the reference pressure is subtracted from it. The absolute difference is then
                // compared with the allowed deviation.
                return Math.Abs((newPressure - this.RealReferencePressure).P) <= allowDeviation;
            }
            // With no current set point or no reference reading, the pressure never counts as
            // close.
            return false;
        }

        /// <summary>
        /// Empty hook that derived classes can override to set up per-set-point timing in the test
        /// data.
        /// </summary>
        protected virtual void InitializeSetPointTestTime(TestDataBase td)
        { }

        /// <summary>
        /// Returns the stored round-trip record for a slot index. The base returns null, so both
        /// pre-fill methods depend on a derived override.
        /// </summary>
        protected virtual RoundTripPressureTransmitterSetPointData GetRoundTripSetPointData(TestDataBase td, int setPointIndex)
        {
            return null;
        }

        /// <summary>
        /// After the base class has handled the panel, decides whether manual data input is needed.
        /// A panel with a real, valid multimeter is confirmed straight away. Every other panel gets
        /// a value pre-filled the same way GoNextPointConfirmDataInput does it.
        /// </summary>
        protected override void OpenDataInputPanel()
        {
            base.OpenDataInputPanel();
            // With the instrument recognizer enabled, none of the per-panel handling below runs.
            if (!this.EnabledInstrumentReconginer)
            {
                // Starts true and is cleared by any non-TDAP panel that lacks a usable instrument.
                // The input panel is opened when it ends up false.
                bool ifOpenInputPanel = true;
                for (int i = 0; i < this.UUTTestPanels.Count; i++)
                {
                    PressureTransmitterTestPanelViewModelBase testPanel = this.UUTTestPanels[i] as PressureTransmitterTestPanelViewModelBase;
                    PressureTransmitterInfo tinfo = testPanel.UUTInfo as PressureTransmitterInfo;
                    // A multimeter counts here only if its communication instance exists, is not
                    // virtual and the panel reports it as valid.
                    if (testPanel.WorkingMultimeter != null && testPanel.WorkingMultimeter.CommInstance != null && !testPanel.WorkingMultimeter.CommInstance.IsVirtualed && testPanel.IsValidMultimeter)
                    {
                        testPanel.IsConfirmUUTValue = true;
                    }
                    else
                    {
                        // Same set-point default as in GoNextPointConfirmDataInput: EMF for
                        // electric-signal units, the raw set point otherwise.
                        if (tinfo.IsElectricSignalData)
                        {
                            testPanel.UUTValue = tinfo.PressureToEMF(this.CurrentSetPoint.SetPoint);
                            testPanel.UUTValueString = testPanel.UUTValue.ToString();
                            testPanel.UUTUnitString = tinfo.OutputSignal.Unit;
                        }
                        else
                        {
                            testPanel.UUTValue = this.CurrentSetPoint.SetPoint;
                            testPanel.UUTValueString = testPanel.UUTValue.ToString();
                            testPanel.UUTUnitString = this.CurrentSetPoint.Unit;
                        }
                        // Same slot index and the same up/down fallback rules as
                        // GoNextPointConfirmDataInput, but the stroke comes from CurrStroke.
                        RoundTripPressureTransmitterSetPointData sp = GetRoundTripSetPointData(this.UUTTestPanels[i].UUTTestData, this.PointIndex * this.CycleCount + this.CycleIndex - 1);
                        if (this.CurrStroke == TestStroke.Up)
                        {
                            if (!double.IsNaN(sp.AscUUTValue))
                            {
                                testPanel.UUTValue = sp.AscUUTValue;
                                testPanel.UUTValueString = testPanel.UUTValue.ToString();
                                testPanel.UUTUnitString = tinfo.OutputSignal.Unit;
                            }
                        }
                        else
                        {
                            if (!double.IsNaN(sp.DescUUTValue))
                            {
                                testPanel.UUTValue = sp.DescUUTValue;
                                testPanel.UUTValueString = testPanel.UUTValue.ToString();
                                testPanel.UUTUnitString = tinfo.OutputSignal.Unit;
                            }
                            else
                            {
                                if (!double.IsNaN(sp.AscUUTValue))
                                {
                                    testPanel.UUTValue = sp.AscUUTValue;
                                    testPanel.UUTValueString = testPanel.UUTValue.ToString();
                                    testPanel.UUTUnitString = tinfo.OutputSignal.Unit;
                                }
                            }
                        }
                        // Only non-TDAP panels without a live instrument require the operator to
                        // type a value.
                        if (!testPanel.IsTDAPDevice)
                            ifOpenInputPanel = false;
                    }
                    // TDAP panels never force the input panel open. Their value counts as
                    // confirmed only once live data has been flowing for longer than
                    // liveDataLimitTime.
                    if (testPanel.IsTDAPDevice)
                    {
                        testPanel.IsConfirmUUTValue = (testPanel.LiveDataTime > liveDataLimitTime);
                    }

                }
                // The input panel's open state is left untouched while the multiplex switch panel
                // is shown or a parallel collector is enabled.
                if (!this.IsShowPressureMultiplexSwitchPanel && !this.EnabledParallelCollector)
                    this.IsOpenDataInputPanel = !ifOpenInputPanel;
            }
        }

        /// <summary>
        /// Picks the live-data source. The parallel collector is used whenever one is set;
        /// otherwise the multimeter polling loop runs. Both are skipped while the instrument
        /// recognizer is enabled.
        /// </summary>
        public override void ReadUUTLiveData()
        {
            if (this.EnabledInstrumentReconginer)
                return;
            if (this.WorkingParallelCollector != null)
            { this.ReadParallelCollectorUUTLiveData(); return; }
            else
            { this.ReadMultimeterUUTLiveData(); return; }
        }


        /// <summary>
        /// Polling loop that runs until the program status leaves the running states. Each pass
        /// sleeps 100 ms and then refreshes every panel from its device or from simulated test-mode
        /// values. Exceptions are caught per pass so that one bad read does not end the loop.
        /// </summary>
        public override void ReadMultimeterUUTLiveData()
        {
            while (true)
            {
                // Exits once the status is Finished, Stopping or Stopped. The check runs before
                // the sleep, so a stop request ends the loop within one pass.
                if (!(this.ProgramStatus != TestProgramStatus.Finished && this.ProgramStatus != TestProgramStatus.Stopping) || this.ProgramStatus == TestProgramStatus.Stopped)
                    return;
                // Sets the polling interval: at most one round of device reads about every 100 ms.
                Thread.Sleep(100);
                try
                {
                    // Panels are refreshed only during manual adjustment, when a current set point
                    // exists, or while exercising with an exercise set point.
                    if (!(!this.IsStartAdjustment && this.CurrentSetPoint == null) || this.ProgramStatus == TestProgramStatus.Exercising && this.CurrentExerciseSetPoint != null)
                    {
                        foreach (PressureTransmitterTestPanelViewModelBase testPanel in this.UUTTestPanels)
                        {
                            // Re-checked for each panel, so a stop raised during a long device
                            // read skips the remaining panels.
                            if (!(this.ProgramStatus != TestProgramStatus.Finished && this.ProgramStatus != TestProgramStatus.Stopping) || this.ProgramStatus == TestProgramStatus.Stopped)
                            {
                                break;
                            }
                            PressureTransmitterInfo tinfo = testPanel.UUTInfo as PressureTransmitterInfo;
                            // The digit count derived from the unit's resolution sets the display
                            // precision. UUT values use dataDigits decimals and reference values
                            // one more. For example, with 3 digits the formats are "F3" and "F4".
                            int dataDigits = DecimalDigitsRound.GetDataDigits(tinfo.Resolution);
                            // TDAP panels only get the reference pressure here. Their UUT value is
                            // not read in this loop.
                            if (testPanel.IsTDAPDevice)
                            {
                                testPanel.RefValue = this.RealReferencePressure.P;
                                if (!double.IsNaN(testPanel.RefValue))
                                    testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));
                            }
                            else if (testPanel.IsValidMultimeter)
                            {
                                #region 打印测试消息
                                // In test mode, no device is read. A simulated reading is built
                                // instead, and the loop continues to the next panel.
                                if (SystemTestDevice.IsTestMode)
                                {
                                    // The seed comes from the current millisecond, so panels
                                    // handled within the same millisecond get the same random
                                    // offset.
                                    Random currRandom = new Random(DateTime.Now.Millisecond);
                                    double tvalue = 0;
                                    // The simulated value is the active target plus up to 0.01,
                                    // rounded to 4 decimals. For example, a set point of 10 may
                                    // give 10.0063. The manual pressure takes priority, then the
                                    // current set point, then the exercise set point; if none
                                    // applies, the value stays 0.
                                    if (this.IsStartAdjustment)
                                        tvalue = Math.Round(this.ManualControlPressureValue + currRandom.NextDouble() * 0.01, 4);
                                    else if (this.CurrentSetPoint != null)
                                        tvalue = Math.Round(this.CurrentSetPoint.SetPoint + currRandom.NextDouble() * 0.01, 4);
                                    else if (this.ProgramStatus == TestProgramStatus.Exercising && this.CurrentExerciseSetPoint != null)
                                        tvalue = Math.Round(this.CurrentExerciseSetPoint.SetPoint + currRandom.NextDouble() * 0.01, 4);
                                    // With the multiplex switch enabled, only the reference value
                                    // is refreshed, and only while the panel is unconfirmed. The
                                    // simulated UUT value is not written.
                                    if (this.EnabledPressureMultiplexSwitch)
                                    {
                                        if (!testPanel.IsConfirmUUTValue)
                                        {
                                            if (tinfo.IsElectricSignalData)
                                                testPanel.RefValue = tinfo.PressureToEMF(this.RealReferencePressure.P);
                                            else
                                                testPanel.RefValue = this.RealReferencePressure.P;
                                        }
                                    }
                                    else
                                    {
                                        if (tinfo.IsElectricSignalData)
                                        {
                                            testPanel.RefValue = tinfo.PressureToEMF(this.RealReferencePressure.P);
                                            testPanel.UUTValue = tinfo.PressureToEMF(tvalue);
                                            testPanel.UUTValueString = testPanel.UUTValue.ToString();
                                        }
                                        else
                                        {
                                            testPanel.RefValue = this.RealReferencePressure.P;
                                            testPanel.UUTValue = tvalue;
                                            testPanel.UUTValueString = tvalue.ToString();
                                        }
                                    }
                                    // Skips the real-device code below for this panel.
                                    continue;
                                }
                                #endregion

                                // Virtual communication instances are never polled as real
                                // devices.
                                if (testPanel.WorkingMultimeter != null && testPanel.WorkingMultimeter.CommInstance != null && !testPanel.WorkingMultimeter.CommInstance.IsVirtualed)
                                {
                                    // The cast gives null for devices that are not fieldbus
                                    // transmitters. Each later use null-checks it or casts it
                                    // again.
                                    var currDevice = testPanel.WorkingMultimeter.CommInstance as IFieldbusTransmitter;
                                    // For A11 communication, the panel's 64-bit address is
                                    // selected on the shared device before the online check, so
                                    // the check and reads go to this panel's transmitter.
                                    if (testPanel.TransmitterCommType == PressureTransmitterCommType.A11)
                                    {
                                        var currA11 = currDevice as IA11PressureTransmitter;
                                        if (currA11 != null)
                                        {
                                            currA11.CurrentAddress64 = testPanel.Address64;
                                        }
                                    }
                                    // The direct online check applies without the multiplex
                                    // switch, or with exactly one UUT when HART remote
                                    // communication is off.
                                    if (!this.EnabledPressureMultiplexSwitch || (this.UUTTestPanels.Count == 1 && !this.EnabledPressureMultiplexSwitch_HARTRemoteComm))
                                    {
                                        if (currDevice != null && !this.IsShowPressureMultiplexSwitchPanel)
                                        {
                                            // An offline transmitter stops the whole run, not just
                                            // this panel.
                                            if (!currDevice.IsTransmitterOnline(tinfo.TransmitterType.UUTTypeID))
                                            {
                                                this.DispatcherInvoke(() =>
                                                {
                                                    ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_TRANSIMTTERDEVICEOFFLINE");
                                                });
                                                // The error box is shown synchronously on the UI
                                                // thread first. The status is then set to Stopping,
                                                // so this loop exits on its next check while the
                                                // matching stop method is queued asynchronously.
                                                this.ProgramStatus = TestProgramStatus.Stopping;
                                                this.DispatcherBeginInvoke(() =>
                                                {
                                                    if (this.IsStartAdjustment) StopAdjustment(); else StopCalibration();
                                                });
                                                // Leaves the panel loop. The outer status check then
                                                // returns because the status is now Stopping.
                                                break;
                                            }
                                        }
                                    }
                                    // With fieldbus remote communication, each panel's transmitter
                                    // is checked by its own communication address through the
                                    // transmission-capable interface.
                                    if (this.EnabledPressureMultiplexSwitch_FieldbusRemoteComm)
                                    {
                                        var realDevice = testPanel.WorkingMultimeter.CommInstance as IFieldbusTransmitterWithTransmission;
                                        if (!realDevice.IsTransmitterOnline(tinfo.TransmitterType.UUTTypeID, testPanel.CommAddress))
                                        {
                                            this.DispatcherInvoke(() =>
                                            {
                                                ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_TRANSIMTTERDEVICEOFFLINE");
                                            });
                                            this.ProgramStatus = TestProgramStatus.Stopping;
                                            this.DispatcherBeginInvoke(() =>
                                            {
                                                if (this.IsStartAdjustment) StopAdjustment(); else StopCalibration();
                                            });
                                            break;
                                        }
                                    }
                                    // The branch is chosen by the transmitter type ID. Each branch
                                    // sets RefValue and, when a reading is available, UUTValue. An
                                    // empty reading leaves the panel's previous values in place.
                                    if (tinfo.TransmitterType.UUTTypeID == 10030010)
                                    {
                                        if (testPanel.TransmitterCommType == PressureTransmitterCommType.A11)
                                        {
                                            var realDevice = currDevice as IA11PressureTransmitter;
                                            if (realDevice != null)
                                            {
                                                realDevice.CurrentAddress64 = testPanel.Address64;
                                                // The address is set again right before the read
                                                // because the same device instance serves every A11
                                                // panel.
                                                var readPressureValue = realDevice.GetA11MeasurementValue();
                                                if (!readPressureValue.IsEmpty())
                                                {
                                                    testPanel.RefValue = this.RealReferencePressure.P;
                                                    if (!double.IsNaN(testPanel.RefValue))
                                                        testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));

                                                    // The A11 reading is converted into the unit's range
                                                    // unit and rounded to dataDigits.
                                                    testPanel.UUTValue = DecimalDigitsRound.RoundDouble(Pressure.ConvertTo(readPressureValue, tinfo.Range.Unit).P, dataDigits);
                                                    testPanel.UUTValueString = testPanel.UUTValue.ToString(string.Format("F{0}", dataDigits));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            var realDevice = testPanel.WorkingMultimeter.CommInstance as IMultimeter;
                                            if (realDevice != null && realDevice.Online)
                                            {
                                                // With more than one UUT on the multiplex switch,
                                                // only the reference (as EMF) is refreshed, and only
                                                // until the panel is confirmed. The multimeter is
                                                // not read.
                                                if (this.EnabledPressureMultiplexSwitch_MoreThenOneUUT)
                                                {
                                                    if (!testPanel.IsConfirmUUTValue)
                                                    {
                                                        testPanel.RefValue = DecimalDigitsRound.RoundDouble(tinfo.PressureToEMF(this.RealReferencePressure.P), dataDigits + 1);
                                                        if (!double.IsNaN(testPanel.RefValue))
                                                            testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));
                                                    }
                                                }
                                                else
                                                {
                                                    // A single multimeter reading supplies the UUT
                                                    // value. The reference pressure is converted to EMF
                                                    // so that both values are in the output signal's
                                                    // terms.
                                                    var readValue = realDevice.GetMeasurementValue();
                                                    if (!readValue.IsEmpty())
                                                    {
                                                        testPanel.RefValue = DecimalDigitsRound.RoundDouble(tinfo.PressureToEMF(this.RealReferencePressure.P), dataDigits + 1);
                                                        if (!double.IsNaN(testPanel.RefValue))
                                                            testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));
                                                        // The multimeter value is stored without rounding.
                                                        // Only its display string is limited to dataDigits
                                                        // decimals.
                                                        testPanel.UUTValue = readValue.Value;
                                                        testPanel.UUTValueString = testPanel.UUTValue.ToString(string.Format("F{0}", dataDigits));
                                                    }
                                                }

                                            }
                                        }
                                    }
                                    else if (tinfo.TransmitterType.UUTTypeID == 10030020)
                                    {
                                        // With more than one UUT, only the reference is shown. It
                                        // is in pressure units when the HART process item is PV,
                                        // and in EMF otherwise.
                                        if (this.EnabledPressureMultiplexSwitch_MoreThenOneUUT)
                                        {
                                            if (tinfo.HARTProcessItem.ID == Cal2.DomainModel.HART.PV.ID)
                                            {
                                                testPanel.RefValue = this.RealReferencePressure.P;
                                                if (!double.IsNaN(testPanel.RefValue))
                                                    testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));
                                            }
                                            else
                                            {
                                                testPanel.RefValue = DecimalDigitsRound.RoundDouble(tinfo.PressureToEMF(this.RealReferencePressure.P), dataDigits + 1);
                                                if (!double.IsNaN(testPanel.RefValue))
                                                    testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));
                                            }
                                        }
                                        else
                                        {
                                            // Stays empty when neither HART interface is
                                            // available, so the panel is not updated.
                                            PhysicalQuantity readValue = PhysicalQuantity.Empty;

                                            if (this.EnabledPressureMultiplexSwitch_HARTRemoteComm)
                                            {
                                                // Remote HART reads go through the program-level
                                                // WorkingMultimeter and are addressed by the panel's
                                                // HART identifier, not through the panel's own
                                                // device.
                                                var realDevice = this.WorkingMultimeter.CommInstance as IHartTransmitterRemoteComm;
                                                if (realDevice != null)
                                                    readValue = readValue = realDevice.GetHARTProcessValue(testPanel.HartIdentifier, tinfo.HARTProcessItem.GetXmasValue());
                                            }
                                            else
                                            {
                                                var realDevice = currDevice as IHARTTransmitter;
                                                if (realDevice != null)
                                                    readValue = realDevice.GetHARTProcessValue(tinfo.HARTProcessItem.ID);
                                            }
                                            // For the PV item, the reading is converted from its
                                            // reported unit to the range unit. Other items are
                                            // stored as read and paired with an EMF reference.
                                            if (!readValue.IsEmpty())
                                            {
                                                if (tinfo.HARTProcessItem.ID == Cal2.DomainModel.HART.PV.ID)
                                                {
                                                    testPanel.RefValue = this.RealReferencePressure.P;
                                                    if (!double.IsNaN(testPanel.RefValue))
                                                        testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));
                                                    testPanel.UUTValue = DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(readValue.Value, PressureUnit.Parse(readValue.Unit.Display), tinfo.Range.Unit), dataDigits);
                                                    testPanel.UUTValueString = testPanel.UUTValue.ToString(string.Format("F{0}", dataDigits));
                                                }
                                                else
                                                {
                                                    testPanel.RefValue = DecimalDigitsRound.RoundDouble(tinfo.PressureToEMF(this.RealReferencePressure.P), dataDigits + 1);
                                                    if (!double.IsNaN(testPanel.RefValue))
                                                        testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));
                                                    testPanel.UUTValue = readValue.Value;
                                                    testPanel.UUTValueString = testPanel.UUTValue.ToString(string.Format("F{0}", dataDigits));
                                                }
                                            }
                                        }
                                    }
                                    else if (tinfo.TransmitterType.UUTTypeID == 10030030)
                                    {
                                        // Type 10030030 reads the trimmed-value parameter. Remote
                                        // communication addresses the transmitter by CommAddress,
                                        // multiple UUTs get the reference only, and otherwise the
                                        // panel's own Profibus device is read.
                                        if (this.EnabledPressureMultiplexSwitch_FieldbusRemoteComm)
                                        {
                                            var realDevice = currDevice as IFieldbusTransmitterWithTransmission;
                                            // The parameter ID is fetched before the null check
                                            // and is used only when the device cast succeeds.
                                            int profibusID = Cal2.DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID;
                                            if (realDevice != null)
                                            {
                                                PhysicalQuantity readValue = realDevice.GetProcessValue(tinfo.TransmitterType.UUTTypeID, testPanel.CommAddress, profibusID);
                                                if (!readValue.IsEmpty())
                                                {
                                                    testPanel.RefValue = this.RealReferencePressure.P;
                                                    if (!double.IsNaN(testPanel.RefValue))
                                                        testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));
                                                    testPanel.UUTValue = DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(readValue.Value, PressureUnit.Parse(readValue.Unit.Display), tinfo.Range.Unit), dataDigits);
                                                    testPanel.UUTValueString = testPanel.UUTValue.ToString(string.Format("F{0}", dataDigits));
                                                }

                                            }
                                        }
                                        else if (this.EnabledPressureMultiplexSwitch_MoreThenOneUUT)
                                        {
                                            // Only the reference pressure is shown for this panel.
                                            // No device read is made.
                                            testPanel.RefValue = this.RealReferencePressure.P;
                                            if (!double.IsNaN(testPanel.RefValue))
                                                testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));
                                        }
                                        else
                                        {
                                            // For a direct Profibus read, the device's reported
                                            // unit is converted to the range unit and the value is
                                            // rounded to dataDigits.
                                            var realDevice = currDevice as IProfibusTransmitter;
                                            if (realDevice != null)
                                            {
                                                var readValue = realDevice.GetProfibusProcessValue(Cal2.DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID);
                                                if (!readValue.IsEmpty())
                                                {
                                                    testPanel.RefValue = this.RealReferencePressure.P;
                                                    if (!double.IsNaN(testPanel.RefValue))
                                                        testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));

                                                    testPanel.UUTValue = DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(readValue.Value, PressureUnit.Parse(readValue.Unit.Display), tinfo.Range.Unit), dataDigits);
                                                    testPanel.UUTValueString = testPanel.UUTValue.ToString(string.Format("F{0}", dataDigits));
                                                }

                                            }
                                        }
                                    }
                                    else if (tinfo.TransmitterType.UUTTypeID == 10030040)
                                    {
                                        // Type 10030040 follows the same three-way pattern, but
                                        // reads the Foundation Fieldbus primary value.
                                        if (this.EnabledPressureMultiplexSwitch_FieldbusRemoteComm)
                                        {
                                            var realDevice = currDevice as IFieldbusTransmitterWithTransmission;
                                            if (realDevice != null)
                                            {
                                                var readValue = realDevice.GetProcessValue(tinfo.TransmitterType.UUTTypeID, testPanel.CommAddress, Cal2.DomainModel.FoundationFieldbus.PRIMARY_VALUE.ID);
                                                if (!readValue.IsEmpty())
                                                {
                                                    testPanel.RefValue = this.RealReferencePressure.P;
                                                    if (!double.IsNaN(testPanel.RefValue))
                                                        testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));
                                                    testPanel.UUTValue = DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(readValue.Value, PressureUnit.Parse(readValue.Unit.Display), tinfo.Range.Unit), dataDigits);
                                                    testPanel.UUTValueString = testPanel.UUTValue.ToString(string.Format("F{0}", dataDigits));
                                                }

                                            }
                                        }
                                        else if (this.EnabledPressureMultiplexSwitch_MoreThenOneUUT)
                                        {
                                            testPanel.RefValue = this.RealReferencePressure.P;
                                            if (!double.IsNaN(testPanel.RefValue))
                                                testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));
                                        }
                                        else
                                        {
                                            // For a direct Foundation Fieldbus read, the reading
                                            // is converted and rounded just as in the Profibus
                                            // branch.
                                            var realDevice = currDevice as IFFTransmitter;
                                            if (realDevice != null)
                                            {
                                                var readValue = realDevice.GetFFProcessValue(Cal2.DomainModel.FoundationFieldbus.PRIMARY_VALUE.ID);
                                                if (!readValue.IsEmpty())
                                                {
                                                    testPanel.RefValue = this.RealReferencePressure.P;
                                                    if (!double.IsNaN(testPanel.RefValue))
                                                        testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));
                                                    testPanel.UUTValue = DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(readValue.Value, PressureUnit.Parse(readValue.Unit.Display), tinfo.Range.Unit), dataDigits);
                                                    testPanel.UUTValueString = testPanel.UUTValue.ToString(string.Format("F{0}", dataDigits));
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    // A thread abort ends the polling loop at once.
                    return;
                }
                catch (UserException)
                {
                    // A UserException also ends the loop, rather than being logged and retried.
                    return;
                }
                catch (Exception ex)
                {
                    // Other errors are ignored while the program is finishing or stopping.
                    // Otherwise they are logged and polling resumes on the next pass after the 100
                    // ms sleep.
                    if (this.ProgramStatus == TestProgramStatus.Finished || this.ProgramStatus == TestProgramStatus.Stopped || this.ProgramStatus == TestProgramStatus.Stopping) { }
                    else
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }
    }
}
