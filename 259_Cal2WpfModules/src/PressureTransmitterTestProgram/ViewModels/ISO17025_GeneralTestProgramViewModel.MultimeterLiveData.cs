/*
 * Feeds each device-under-test panel with a live reference value and device reading while a
 * pressure calibration runs, and does the panel-side work of stopping. ReadUUTLiveData sends
 * reading either to a parallel collector or to ReadMultimeterUUTLiveData. That method polls every
 * 100 ms until ProgramStatus is Finished, Stopping or Stopped. On each pass it reads every panel's
 * transmitter over A11, HART, Profibus or Foundation Fieldbus, chosen by type ID, and writes
 * RefValue, UUTValue and their display strings. GoNextPointConfirmDataInput fills panels that have
 * no working multimeter with computed or stored values so they can be confirmed. The stop
 * overrides clear panel flags and close HART remote mode before handing over to the base class,
 * and ProgramStatus is the state they share with the polling loop.
 */
using System;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Windows.Mvvm;
using System.Windows;
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.ViewModels
{
    public partial class ISO17025_GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Prepares every panel for confirming the current point. A panel with a working multimeter
        /// is only flagged for confirmation. Any other panel first gets a nominal value derived
        /// from the set point, and then a stored reading for this point and cycle replaces it when
        /// one exists.
        /// </summary>
        private void GoNextPointConfirmDataInput(TestStroke currStroke)
        {
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                ISO17025_PressureTransmitterTestPanelViewModel panel = UUTTestPanels[i] as ISO17025_PressureTransmitterTestPanelViewModel;
                PressureTransmitterInfo uutInfo = panel.UUTInfo as PressureTransmitterInfo;
                if (!panel.IsValidMultimeter)    //万用表未连接
                {
                    // For an electric-output transmitter, PressureToEMF turns pressures into
                    // signal units. RefValue comes from the measured reference pressure, while
                    // UUTValue comes from the nominal set point.
                    if (uutInfo.IsElectricSignalData)
                    {
                        panel.RefValue = uutInfo.PressureToEMF(RealReferencePressure.P);
                        panel.UUTValue = uutInfo.PressureToEMF(CurrentSetPoint.SetPoint);
                        panel.UUTValueString = panel.UUTValue.ToString();
                        panel.UUTUnitString = uutInfo.OutputSignal.Unit;
                    }
                    else
                    {
                        // For a pressure-output transmitter, the nominal set point is taken as the
                        // reading in the set point's own unit. RefValue is left as it was.
                        panel.UUTValue = CurrentSetPoint.SetPoint;
                        panel.UUTValueString = panel.UUTValue.ToString();
                        panel.UUTUnitString = CurrentSetPoint.Unit;
                    }

                    // PressureData holds CycleCount entries per point, laid out point by point.
                    // With PointIndex 2, CycleCount 3 and CycleIndex 1, the slot is 2*3+1-1 = 6.
                    // The cast assumes the panel's test data is the ISO17025 pressure transmitter
                    // type.
                    RoundTripPressureTransmitterSetPointData spData = (UUTTestPanels[i].UUTTestData as ISO17025_PressureTransmitter_TestData).PressureData[PointIndex * CycleCount + CycleIndex - 1];
                    // NaN in the stored data means nothing was recorded for that stroke. A
                    // recorded value replaces the nominal one set above.
                    if (currStroke == TestStroke.Asc)
                    {
                        if (!double.IsNaN(spData.AscUUTValue))
                        {
                            panel.UUTValue = spData.AscUUTValue;
                            panel.UUTValueString = panel.UUTValue.ToString();
                            panel.UUTUnitString = uutInfo.OutputSignal.Unit;
                        }
                    }
                    else
                    {
                        // On the descending stroke the descending value is preferred.
                        if (!double.IsNaN(spData.DescUUTValue))
                        {
                            panel.UUTValue = spData.DescUUTValue;
                            panel.UUTValueString = panel.UUTValue.ToString();
                            panel.UUTUnitString = uutInfo.OutputSignal.Unit;
                        }
                        else
                        {
                            // When no descending value is stored, the ascending value for the same
                            // point and cycle is reused. The ascending stroke has no matching
                            // fallback to a descending value.
                            if (!double.IsNaN(spData.AscUUTValue))
                            {
                                panel.UUTValue = spData.AscUUTValue;
                                panel.UUTValueString = panel.UUTValue.ToString();
                                panel.UUTUnitString = uutInfo.OutputSignal.Unit;
                            }
                        }
                    }
                }
                else
                {
                    // Panels with a live multimeter keep their polled readings and are only marked
                    // as confirmed. In the multiplex branches the polling loop checks
                    // IsConfirmUUTValue and stops overwriting RefValue once it is set.
                    panel.IsConfirmUUTValue = true;
                }
            }
        }

        /// <summary>
        /// Switches off data collection on every panel before the base stop runs.
        /// </summary>
        protected override void StopCalibration()
        {
            // The foreach casts every element, so every panel must be an
            // ISO17025_PressureTransmitterTestPanelViewModel or the cast throws.
            foreach (ISO17025_PressureTransmitterTestPanelViewModel panel in UUTTestPanels)
            {
                panel.IsCollectingData = false; ;
            }
            base.StopCalibration();
        }

        /// <summary>
        /// Runs while the calibration is stopping. It restores HART processing on the panels and
        /// leaves HART remote mode on the shared multimeter, then runs the base stopping logic
        /// last.
        /// </summary>
        public override void OnStoppingCalibration()
        {
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                ISO17025_PressureTransmitterTestPanelViewModel panel = UUTTestPanels[i] as ISO17025_PressureTransmitterTestPanelViewModel;
                // Only panels that report IsHARTDevice have IsHARTProcessEnable set back to true.
                // The flag is left unchanged on the other panels.
                if (panel.IsHARTDevice)
                {
                    panel.IsHARTProcessEnable = true;
                }
            }
            // Remote mode is closed only when all three hold: no parallel collector is enabled,
            // the working multimeter supports HART calibration, and HART remote communication
            // through the pressure multiplex switch is on. Only the first panel's
            // WorkingMultimeter is consulted, so at least one panel must exist here.
            if (!EnabledParallelCollector && WorkingMultimeterSupportCalHART && EnabledPressureMultiplexSwitch_HARTRemoteComm)
            {
                DomainModel.TestConfiguration.ConfigurableDevice instance = ((ISO17025_PressureTransmitterTestPanelViewModel)UUTTestPanels[0]).WorkingMultimeter;
                // Null or virtual communication instances are skipped, so nothing is sent to
                // hardware in those cases.
                if (instance != null && instance.CommInstance != null && !instance.CommInstance.IsVirtualed)
                {
                    Cal2.Device.Interfaces.Transmitter.IHartTransmitterRemoteComm hartTransmitterRemoteCommInst = instance.CommInstance as Device.Interfaces.Transmitter.IHartTransmitterRemoteComm;
                    // CloseRemoteMode is called only when the instance implements the HART remote
                    // interface and reports SupplyRemoteMode.
                    if (hartTransmitterRemoteCommInst != null && hartTransmitterRemoteCommInst.SupplyRemoteMode)
                        hartTransmitterRemoteCommInst.CloseRemoteMode();
                }
            }

            base.OnStoppingCalibration();
        }

        /// <summary>
        /// Reads nothing at all while the instrument recogniser is enabled. Otherwise a configured
        /// parallel collector takes precedence over the per-panel multimeter path.
        /// </summary>
        public override void ReadUUTLiveData()
        {
            if (EnabledInstrumentReconginer)
            {
                return;
            }
            if (this.WorkingParallelCollector != null)
            {
                ReadParallelCollectorUUTLiveData();
            }
            else
            {
                ReadMultimeterUUTLiveData();
            }
        }

        /// <summary>
        /// Polling loop, usually run off the UI thread, that keeps the panels' reference and device
        /// readings current. It runs until ProgramStatus reaches Finished, Stopping or Stopped.
        /// Each pass sleeps 100 ms and then visits every panel in order. An offline transmitter
        /// ends the loop by setting the status to Stopping.
        /// </summary>
        public override void ReadMultimeterUUTLiveData()
        {
            // The status is tested before every pass, so a stop requested elsewhere ends the loop
            // after at most one more sleep and read cycle.
            while (true
                && (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopping && ProgramStatus != TestProgramStatus.Stopped))
            {
                // The sleep comes first so that passes skipped by continue still wait 100 ms
                // instead of spinning.
                System.Threading.Thread.Sleep(100);
                try
                {
                    // There is nothing to compare against unless one of three holds: manual
                    // adjustment is running, a set point is active, or an exercise set point
                    // exists while exercising. Without one of these the pass is skipped.
                    if (!IsStartAdjustment && CurrentSetPoint == null && !(ProgramStatus == TestProgramStatus.Exercising && CurrentExerciseSetPoint != null))
                    {
                        continue;
                    }
                    // Each element is cast to the ISO17025 panel type by the foreach, as in
                    // StopCalibration.
                    foreach (ISO17025_PressureTransmitterTestPanelViewModel panel in UUTTestPanels)
                    {
                        // The status is checked again for each panel, so a stop that arrives
                        // mid-pass skips the remaining panels' device reads.
                        if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopping && ProgramStatus != TestProgramStatus.Stopped)
                        {
                            PressureTransmitterInfo uutInfo = panel.UUTInfo as PressureTransmitterInfo;
                            // resolutionDigits is the number of decimal places in the unit's resolution.
                            // Readings are shown with resolutionDigits places and the reference with one more;
                            // a resolution of 0.01 gives 2 and 3.
                            int resolutionDigits = Util.DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                            // For a panel with IsTDAPDevice set, only the reference pressure is
                            // refreshed here, formatted one decimal place finer than the
                            // resolution. UUTValue is not touched on this path.
                            if (panel.IsTDAPDevice)
                            {
                                panel.RefValue = RealReferencePressure.P;
                                if (!Double.IsNaN(panel.RefValue))
                                    panel.RefValueString = panel.RefValue.ToString(String.Format("F{0}", resolutionDigits + 1));
                            }
                            else if (panel.IsValidMultimeter)
                            {
                                // In system test mode no hardware is read. A value is simulated
                                // from the active target plus a random offset below 0.01, rounded
                                // to 4 places. For example, set point 10 plus 0.00417 gives
                                // 10.0042. The target is the manual adjustment value first, then
                                // the set point, then the exercise set point.
                                if (Device.Base.SystemTestDevice.IsTestMode)
                                {
                                    Random rnd = new Random(System.DateTime.Now.Millisecond);
                                    double value = 0;
                                    if (IsStartAdjustment)
                                        value = Math.Round(ManualControlPressureValue + rnd.NextDouble() * 0.01, 4);   //再加0.01内的随机数
                                    else if (CurrentSetPoint != null)
                                        value = Math.Round(CurrentSetPoint.SetPoint + rnd.NextDouble() * 0.01, 4);   //再加0.01内的随机数
                                    else if (ProgramStatus == TestProgramStatus.Exercising && CurrentExerciseSetPoint != null)
                                        value = Math.Round(CurrentExerciseSetPoint.SetPoint + rnd.NextDouble() * 0.01, 4);   //再加0.01内的随机数

                                    // With the multiplex switch on, only RefValue is refreshed,
                                    // and only until the panel is confirmed. The simulated value
                                    // is not written to the panel in this case.
                                    if (EnabledPressureMultiplexSwitch)
                                    {
                                        if (!panel.IsConfirmUUTValue)
                                        {
                                            if (uutInfo.IsElectricSignalData)
                                                panel.RefValue = RealReferencePressure.P;
                                            else
                                                panel.RefValue = RealReferencePressure.P;
                                        }
                                    }
                                    else
                                    {
                                        // Without the multiplex switch, electric-output devices
                                        // get both values converted to signal units.
                                        // Pressure-output devices take the reference and the
                                        // simulated value directly.
                                        if (uutInfo.IsElectricSignalData)
                                        {
                                            panel.RefValue = uutInfo.PressureToEMF(RealReferencePressure.P);
                                            panel.UUTValue = uutInfo.PressureToEMF(value);
                                            panel.UUTValueString = panel.UUTValue.ToString();
                                        }
                                        else
                                        {
                                            panel.RefValue = RealReferencePressure.P;
                                            panel.UUTValue = value;
                                            panel.UUTValueString = value.ToString();
                                        }
                                    }
                                }
                                else
                                {
                                    // Real hardware path. A panel with no multimeter, no
                                    // communication instance or a virtual one keeps its previous
                                    // values.
                                    if (panel.WorkingMultimeter != null && panel.WorkingMultimeter.CommInstance != null && !panel.WorkingMultimeter.CommInstance.IsVirtualed)
                                    {
                                        // fieldbusInstance is null when the communication object
                                        // does not implement IFieldbusTransmitter. Every later
                                        // cast from it then yields null, and those reads are
                                        // skipped.
                                        Cal2.Device.Interfaces.Electrics.IFieldbusTransmitter fieldbusInstance = panel.WorkingMultimeter.CommInstance as Device.Interfaces.Electrics.IFieldbusTransmitter;
                                        // For A11 devices the 64-bit address is set before the
                                        // online check, so that the check and later reads target
                                        // this panel's transmitter.
                                        if (panel.TransmitterCommType == PressureTransmitterCommType.A11)
                                        {
                                            Device.Interfaces.Electrics.IA11PressureTransmitter a11PTInstance = fieldbusInstance as Device.Interfaces.Electrics.IA11PressureTransmitter;
                                            if (a11PTInstance != null)
                                            {
                                                a11PTInstance.CurrentAddress64 = panel.Address64;
                                            }
                                        }

                                        // is not Empty and can not read deviceType , prompt error and goto stopping.
                                        if (!EnabledPressureMultiplexSwitch || (UUTTestPanels.Count == 1 && !EnabledPressureMultiplexSwitch_HARTRemoteComm))
                                        {
                                            // This online check runs when the multiplex switch is
                                            // off, or when a single panel is tested without HART
                                            // remote communication.
                                            if (fieldbusInstance != null)
                                            {
                                                if (!fieldbusInstance.IsTransmitterOnline(uutInfo.TransmitterType.UUTTypeID))
                                                {
                                                    // The error is shown through the UI dispatcher.
                                                    // ProgramStatus is set to Stopping so the while
                                                    // condition fails. The matching stop, StopAdjustment
                                                    // during adjustment and StopCalibration otherwise,
                                                    // is queued asynchronously on the UI thread.
                                                    DispatcherInvoke(new Action(() => { ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_TRANSIMTTERDEVICEOFFLINE"); }));
                                                    ProgramStatus = TestProgramStatus.Stopping;
                                                    DispatcherBeginInvoke(new Action(() =>
                                                    {
                                                        if (IsStartAdjustment)
                                                            StopAdjustment();
                                                        else
                                                            StopCalibration();
                                                    }));
                                                    // break leaves only the panel loop. The outer while
                                                    // then sees Stopping and exits.
                                                    break;
                                                }
                                            }
                                        }

                                        #region   Fieldbus

                                        // With fieldbus remote communication through the multiplex
                                        // switch, each panel is checked at its own CommAddress.
                                        // One offline device stops the run the same way as above.
                                        if (EnabledPressureMultiplexSwitch_FieldbusRemoteComm)
                                        {
                                            Cal2.Device.Interfaces.Transmitter.IFieldbusTransmitterWithTransmission fieldbusTransmitRemoteCommInst = panel.WorkingMultimeter.CommInstance as Device.Interfaces.Transmitter.IFieldbusTransmitterWithTransmission;

                                            if (!fieldbusTransmitRemoteCommInst.IsTransmitterOnline(uutInfo.TransmitterType.UUTTypeID, panel.CommAddress))
                                            {
                                                DispatcherInvoke(new Action(() => { ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_TRANSIMTTERDEVICEOFFLINE"); }));
                                                ProgramStatus = TestProgramStatus.Stopping;
                                                DispatcherBeginInvoke(new Action(() =>
                                                {
                                                    if (IsStartAdjustment)
                                                        StopAdjustment();
                                                    else
                                                        StopCalibration();
                                                }));
                                                break;
                                            }
                                        }

                                        #endregion

                                        #region   CAL4700型号

                                        // The branch is picked by the transmitter type ID:
                                        // 10030010, 10030020, 10030030 or 10030040. For any other
                                        // ID no reading is taken and the panel keeps its last
                                        // values.
                                        if (uutInfo.TransmitterType.UUTTypeID == 10030010)  //CAL4700
                                        {
                                            // A11 devices report pressure directly. The reference
                                            // stays in pressure units and is formatted with
                                            // resolutionDigits + 1 places.
                                            if (panel.TransmitterCommType == PressureTransmitterCommType.A11)
                                            {
                                                Device.Interfaces.Electrics.IA11PressureTransmitter a11PTInstance = fieldbusInstance as Device.Interfaces.Electrics.IA11PressureTransmitter;
                                                if (a11PTInstance != null)
                                                {
                                                    a11PTInstance.CurrentAddress64 = panel.Address64;
                                                    // An empty Pressure means no reading arrived, and
                                                    // the panel is left unchanged for this pass.
                                                    Pressure a11PVValue = a11PTInstance.GetA11MeasurementValue();
                                                    if (!a11PVValue.IsEmpty())
                                                    {
                                                        panel.RefValue = RealReferencePressure.P;
                                                        if (!Double.IsNaN(panel.RefValue))
                                                            panel.RefValueString = panel.RefValue.ToString(String.Format("F{0}", resolutionDigits + 1));
                                                        // The reading is converted to the range unit and
                                                        // then rounded to the product's places. For example,
                                                        // 1.23456 in the range unit with resolutionDigits 2
                                                        // becomes 1.23, displayed as "1.23".
                                                        panel.UUTValue = Util.DecimalDigitsRound.RoundDouble(Pressure.ConvertTo(a11PVValue, uutInfo.Range.Unit).P, resolutionDigits);  //用产品小数位数
                                                        panel.UUTValueString = panel.UUTValue.ToString(String.Format("F{0}", resolutionDigits));
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Non-A11 devices of this type are read through the
                                                // multimeter, which measures the electrical output
                                                // signal.
                                                Device.Interfaces.Electrics.IMultimeter multimeterInstance = panel.WorkingMultimeter.CommInstance as Device.Interfaces.Electrics.IMultimeter;
                                                if (multimeterInstance != null)
                                                {
                                                    // When several devices are pressurised together,
                                                    // only the reference is updated, converted to signal
                                                    // units, and only until the panel is confirmed. The
                                                    // device value is not read here.
                                                    if (EnabledPressureMultiplexSwitch_MoreThenOneUUT)   //多台同时打压未选中
                                                    {
                                                        if (!panel.IsConfirmUUTValue)
                                                        {
                                                            // The reference is converted to signal units and
                                                            // rounded to one place finer than the product
                                                            // resolution. For example, with resolutionDigits 3
                                                            // it has 4 places.
                                                            panel.RefValue = Util.DecimalDigitsRound.RoundDouble(uutInfo.PressureToEMF(RealReferencePressure.P), resolutionDigits + 1); ;
                                                            if (!Double.IsNaN(panel.RefValue))
                                                                panel.RefValueString = panel.RefValue.ToString(String.Format("F{0}", resolutionDigits + 1));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Only a non-empty multimeter reading updates the
                                                        // panel. A failed read leaves the previous values in
                                                        // place.
                                                        PhysicalQuantity multimeterValue = multimeterInstance.GetMeasurementValue();
                                                        if (!multimeterValue.IsEmpty())
                                                        {
                                                            panel.RefValue = Util.DecimalDigitsRound.RoundDouble(uutInfo.PressureToEMF(RealReferencePressure.P), resolutionDigits + 1);
                                                            if (!Double.IsNaN(panel.RefValue))
                                                                panel.RefValueString = panel.RefValue.ToString(String.Format("F{0}", resolutionDigits + 1));
                                                            // The multimeter value is stored as read, without
                                                            // unit conversion or rounding. Only its display
                                                            // string is formatted to resolutionDigits places.
                                                            panel.UUTValue = multimeterValue.Value;
                                                            panel.UUTValueString = panel.UUTValue.ToString(String.Format("F{0}", resolutionDigits));
                                                        }
                                                    }
                                                }

                                            }
                                        }

                                        #endregion

                                        #region   CXF4700型号

                                        else if (uutInfo.TransmitterType.UUTTypeID == 10030020)    //CXF4700
                                        {
                                            // Type 10030020 is read over HART. The selected HART
                                            // process item decides whether comparison happens in
                                            // pressure units or in signal units.
                                            if (EnabledPressureMultiplexSwitch_MoreThenOneUUT)   //多台同时打压未选中
                                            {
                                                #region   HART

                                                // The PV item is a pressure, so the reference stays
                                                // in pressure units. Every other item is compared
                                                // after converting the reference with PressureToEMF.
                                                if (uutInfo.HARTProcessItem.ID == DomainModel.HART.PV.ID)  // 1--pressure
                                                {
                                                    panel.RefValue = RealReferencePressure.P;
                                                    if (!Double.IsNaN(panel.RefValue))
                                                        panel.RefValueString = panel.RefValue.ToString(String.Format("F{0}", resolutionDigits + 1));
                                                }
                                                else  // 2--cur 4, 3--cur 48
                                                {
                                                    panel.RefValue = Util.DecimalDigitsRound.RoundDouble(uutInfo.PressureToEMF(RealReferencePressure.P), resolutionDigits + 1); ;
                                                    if (!Double.IsNaN(panel.RefValue))
                                                        panel.RefValueString = panel.RefValue.ToString(String.Format("F{0}", resolutionDigits + 1));
                                                }

                                                #endregion
                                            }
                                            else
                                            {
                                                // The value starts as Empty. If neither HART
                                                // interface is available, the IsEmpty check below
                                                // leaves the panel unchanged.
                                                PhysicalQuantity hartProcessValue = PhysicalQuantity.Empty;
                                                // In HART remote mode through the multiplex switch,
                                                // the device is addressed by the panel's
                                                // HartIdentifier. Otherwise the direct HART
                                                // interface is asked for the item by its ID.
                                                if (EnabledPressureMultiplexSwitch_HARTRemoteComm)
                                                {
                                                    Cal2.Device.Interfaces.Transmitter.IHartTransmitterRemoteComm hartTransmitterRemoteCommInst = panel.WorkingMultimeter.CommInstance as Device.Interfaces.Transmitter.IHartTransmitterRemoteComm;
                                                    if (hartTransmitterRemoteCommInst != null)
                                                        hartProcessValue = hartProcessValue = hartTransmitterRemoteCommInst.GetHARTProcessValue(panel.HartIdentifier, uutInfo.HARTProcessItem.GetXmasValue());
                                                }
                                                else
                                                {
                                                    Device.Interfaces.Electrics.IHARTTransmitter hartInstance = fieldbusInstance as Device.Interfaces.Electrics.IHARTTransmitter;
                                                    if (hartInstance != null)
                                                        hartProcessValue = hartInstance.GetHARTProcessValue(uutInfo.HARTProcessItem.ID);
                                                }
                                                if (!hartProcessValue.IsEmpty())
                                                {
                                                    if (uutInfo.HARTProcessItem.ID == DomainModel.HART.PV.ID)  // 1--pressure
                                                    {
                                                        panel.RefValue = RealReferencePressure.P;
                                                        if (!Double.IsNaN(panel.RefValue))
                                                            panel.RefValueString = panel.RefValue.ToString(String.Format("F{0}", resolutionDigits + 1));
                                                        // A pressure PV is converted from the unit the
                                                        // device reports, parsed from its display text, into
                                                        // the range unit. It is then rounded to
                                                        // resolutionDigits places.
                                                        panel.UUTValue = Util.DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(hartProcessValue.Value, PressureUnit.Parse(hartProcessValue.Unit.Display), uutInfo.Range.Unit), resolutionDigits);  //用产品小数位数
                                                        panel.UUTValueString = panel.UUTValue.ToString(String.Format("F{0}", resolutionDigits));
                                                    }
                                                    else  // 2--cur 4, 3--cur 48
                                                    {
                                                        panel.RefValue = Util.DecimalDigitsRound.RoundDouble(uutInfo.PressureToEMF(RealReferencePressure.P), resolutionDigits + 1);
                                                        if (!Double.IsNaN(panel.RefValue))
                                                            panel.RefValueString = panel.RefValue.ToString(String.Format("F{0}", resolutionDigits + 1));
                                                        // Non-PV items are taken as the raw signal value,
                                                        // with only the display string rounded.
                                                        panel.UUTValue = hartProcessValue.Value;
                                                        panel.UUTValueString = panel.UUTValue.ToString(String.Format("F{0}", resolutionDigits));
                                                    }
                                                }
                                            }
                                        }

                                        #endregion

                                        #region   CLP4700型号

                                        else if (uutInfo.TransmitterType.UUTTypeID == 10030030) //CLP4700
                                        {
                                            // Type 10030030 is read over Profibus and always asks
                                            // for the trimmed transducer value. Remote fieldbus
                                            // communication takes priority, then multi-device
                                            // pressurisation, then the direct Profibus interface.
                                            if (EnabledPressureMultiplexSwitch_FieldbusRemoteComm)
                                            {
                                                Cal2.Device.Interfaces.Transmitter.IFieldbusTransmitterWithTransmission fieldbusTransmitRemoteCommInst = fieldbusInstance as Device.Interfaces.Transmitter.IFieldbusTransmitterWithTransmission;
                                                int procParamId = Cal2.DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID;
                                                if (fieldbusTransmitRemoteCommInst != null)
                                                {
                                                    // The remote path addresses the device by type ID,
                                                    // CommAddress and parameter ID. An empty result
                                                    // leaves the panel unchanged.
                                                    PhysicalQuantity transmitterProcessValue = fieldbusTransmitRemoteCommInst.GetProcessValue(uutInfo.TransmitterType.UUTTypeID, panel.CommAddress, procParamId);
                                                    if (!transmitterProcessValue.IsEmpty())
                                                    {
                                                        panel.RefValue = RealReferencePressure.P;
                                                        if (!Double.IsNaN(panel.RefValue))
                                                            panel.RefValueString = panel.RefValue.ToString(String.Format("F{0}", resolutionDigits + 1));
                                                        panel.UUTValue = Util.DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(transmitterProcessValue.Value, PressureUnit.Parse(transmitterProcessValue.Unit.Display), uutInfo.Range.Unit), resolutionDigits);  //用产品小数位数
                                                        panel.UUTValueString = panel.UUTValue.ToString(String.Format("F{0}", resolutionDigits));
                                                    }
                                                }
                                            }
                                            else if (EnabledPressureMultiplexSwitch_MoreThenOneUUT)   //多台同时打压未选中
                                            {
                                                panel.RefValue = RealReferencePressure.P;
                                                if (!Double.IsNaN(panel.RefValue))
                                                    panel.RefValueString = panel.RefValue.ToString(String.Format("F{0}", resolutionDigits + 1));
                                            }
                                            else
                                            {
                                                // The direct Profibus read needs no address here and
                                                // requests the same trimmed-value parameter.
                                                Device.Interfaces.Electrics.IProfibusTransmitter profibusInstance = fieldbusInstance as Device.Interfaces.Electrics.IProfibusTransmitter;
                                                if (profibusInstance != null)
                                                {
                                                    PhysicalQuantity transmitterProcessValue = profibusInstance.GetProfibusProcessValue(Cal2.DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID);
                                                    if (!transmitterProcessValue.IsEmpty())
                                                    {
                                                        panel.RefValue = RealReferencePressure.P;
                                                        if (!Double.IsNaN(panel.RefValue))
                                                            panel.RefValueString = panel.RefValue.ToString(String.Format("F{0}", resolutionDigits + 1));
                                                        panel.UUTValue = Util.DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(transmitterProcessValue.Value, PressureUnit.Parse(transmitterProcessValue.Unit.Display), uutInfo.Range.Unit), resolutionDigits);  //用产品小数位数
                                                        panel.UUTValueString = panel.UUTValue.ToString(String.Format("F{0}", resolutionDigits));
                                                    }
                                                }

                                            }
                                        }

                                        #endregion

                                        #region   CHF4700型号

                                        else if (uutInfo.TransmitterType.UUTTypeID == 10030040) //CHF4700
                                        {
                                            // Type 10030040 is read over Foundation Fieldbus as
                                            // its primary value. The same priority order applies:
                                            // remote fieldbus communication, then multi-device
                                            // pressurisation, then the direct interface.
                                            if (EnabledPressureMultiplexSwitch_FieldbusRemoteComm)
                                            {
                                                Cal2.Device.Interfaces.Transmitter.IFieldbusTransmitterWithTransmission fieldbusTransmitRemoteCommInst = fieldbusInstance as Device.Interfaces.Transmitter.IFieldbusTransmitterWithTransmission;
                                                if (fieldbusTransmitRemoteCommInst != null)
                                                {
                                                    PhysicalQuantity transmitterProcessValue = fieldbusTransmitRemoteCommInst.GetProcessValue(uutInfo.TransmitterType.UUTTypeID, panel.CommAddress, DomainModel.FoundationFieldbus.PRIMARY_VALUE.ID);
                                                    if (!transmitterProcessValue.IsEmpty())
                                                    {

                                                        panel.RefValue = RealReferencePressure.P;
                                                        if (!Double.IsNaN(panel.RefValue))
                                                            panel.RefValueString = panel.RefValue.ToString(String.Format("F{0}", resolutionDigits + 1));
                                                        panel.UUTValue = Util.DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(transmitterProcessValue.Value, PressureUnit.Parse(transmitterProcessValue.Unit.Display), uutInfo.Range.Unit), resolutionDigits);  //用产品小数位数；
                                                        panel.UUTValueString = panel.UUTValue.ToString(String.Format("F{0}", resolutionDigits));
                                                    }
                                                }
                                            }
                                            else if (EnabledPressureMultiplexSwitch_MoreThenOneUUT)   //多台同时打压未选中
                                            {
                                                panel.RefValue = RealReferencePressure.P;
                                                if (!Double.IsNaN(panel.RefValue))
                                                    panel.RefValueString = panel.RefValue.ToString(String.Format("F{0}", resolutionDigits + 1));
                                            }
                                            else
                                            {
                                                // The direct Foundation Fieldbus path reads the
                                                // primary value without an address. The result is
                                                // converted and rounded like the other pressure
                                                // readings.
                                                Device.Interfaces.Electrics.IFFTransmitter ffInstance = fieldbusInstance as Device.Interfaces.Electrics.IFFTransmitter;
                                                if (ffInstance != null)
                                                {
                                                    PhysicalQuantity transmitterProcessValue = ffInstance.GetFFProcessValue(DomainModel.FoundationFieldbus.PRIMARY_VALUE.ID);
                                                    if (!transmitterProcessValue.IsEmpty())
                                                    {
                                                        panel.RefValue = RealReferencePressure.P;
                                                        if (!Double.IsNaN(panel.RefValue))
                                                            panel.RefValueString = panel.RefValue.ToString(String.Format("F{0}", resolutionDigits + 1));
                                                        panel.UUTValue = Util.DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(transmitterProcessValue.Value, PressureUnit.Parse(transmitterProcessValue.Unit.Display), uutInfo.Range.Unit), resolutionDigits);  //用产品小数位数；
                                                        panel.UUTValueString = panel.UUTValue.ToString(String.Format("F{0}", resolutionDigits));
                                                    }
                                                }
                                            }
                                        }

                                        #endregion
                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {
                    // Thread abort ends the polling loop at once, without logging.
                    return;
                }
                catch (Cal2.Exceptions.UserException)
                {
                    // A UserException also ends polling silently. This differs from other
                    // exceptions, which let the loop continue.
                    return;
                }
                catch (Exception ex)
                {
                    // Other exceptions are logged only while the program is still running. Either
                    // way the loop moves on to its next pass, so a single failed read does not
                    // stop polling.
                    if (!(ProgramStatus == TestProgramStatus.Finished || ProgramStatus == TestProgramStatus.Stopped) && !(ProgramStatus == TestProgramStatus.Stopping))
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }
    }
}
