/*
 * Runs an ISO 17025 pressure-transmitter calibration and keeps the view state around it.
 * CalibrationProcess resets each panel's test data and, where possible, sets the HART unit on real
 * transmitters. It then walks every cycle, passes ranges of profile points to
 * CalibratePointsForCurrentCycle, and checks for pause and stop between cycles. OpenDataInputPanel
 * fills each panel's UUT reading from a real multimeter, or from the set point and stored stroke
 * values, and decides whether manual entry is still needed. The remaining properties gate point
 * navigation on ProgramStatus and the profile, and gate switch and HART options on the first
 * panel's transmitter type and the multimeter's interfaces.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel;
using Cal2.Exceptions;
using Cal2.Device.Interfaces.Transmitter;


namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("ISO17025_Cal2PressureTransmitterTestProgramVM")]
    public partial class ISO17025_GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Name returned by View; it has no setter, so it stays fixed for this view model.
        /// </summary>
        string _View = "Cal2UI_PressureTestProgram_ISO17025_PressureTransmitterTestProgramView";
        /// <summary>
        /// Selects which stored stroke value OpenDataInputPanel reads back; it starts as ascending,
        /// so the descending branch runs only after CurrStroke is set elsewhere.
        /// </summary>
        MetrologyBase.TestStroke _CurrStroke = MetrologyBase.TestStroke.Asc;
        /// <summary>
        /// Number of calibration points, written by CalibrationProcess from profile.Points.Count at
        /// the start of each run.
        /// </summary>
        int _PointCount = 0;

        public override string View
        {
            get { return _View; }
        }

        public MetrologyBase.TestStroke CurrStroke
        {
            get { return _CurrStroke; }

            set
            {
                SetPropertyValue(ref _CurrStroke, value, () => CurrStroke);
            }
        }

        public Int32 PointCount
        {
            get { return _PointCount; }

            set
            {
                // The two navigation notifications are raised only when SetPropertyValue reports a
                // change, so their bindings refresh together with PointCount.
                if (SetPropertyValue(ref _PointCount, value, () => PointCount))
                {
                    RaisePropertyChanged(() => CanCalPreviousPoint);
                    RaisePropertyChanged(() => CanCalNextPoint);
                }
            }
        }

        /// <summary>
        /// One-second timer built in CalibrationProcess with UpdateUUTLiveDataValidityTimerThread
        /// attached to Elapsed; each run replaces this field with a new instance.
        /// </summary>
        protected System.Timers.Timer updateUUTLiveDataValidityTimerThread = null;
        /// <summary>
        /// Cut-off compared with each TDAP panel's LiveDataTime in OpenDataInputPanel; only
        /// readings later than this count as confirmed.
        /// </summary>
        DateTime liveDataLimitTime;

        
        /// <summary>
        /// Backing flags that the navigation properties return only while the program is in an
        /// active state.
        /// </summary>
        bool _CanCalPreviousPoint = false;
        bool _CanCalNextPoint = false;

        /// <summary>
        /// Previous-point navigation is offered only while calibrating, over pressure or collecting
        /// data; any other status yields false whatever the flag holds.
        /// </summary>
        public override bool CanCalPreviousPoint
        {
            get
            {
                if (this.ProgramStatus == TestProgramStatus.Calibrating ||
                    ProgramStatus == TestProgramStatus.OverPressure ||
                    ProgramStatus == TestProgramStatus.CollectingData)
                    return _CanCalPreviousPoint;
                else
                    return false;
            }
        }

        public override bool CanCalNextPoint
        {
            get
            {
                // Uses the same status gate as CanCalPreviousPoint, and the profile must also
                // exist and hold at least two points; with one point or none it returns false.
                if (this.ProgramStatus == TestProgramStatus.Calibrating ||
                    ProgramStatus == TestProgramStatus.OverPressure ||
                    ProgramStatus == TestProgramStatus.CollectingData)
                    if (CalibrationProfile == null || CalibrationProfile.Points == null || CalibrationProfile.Points.Count < 2)
                        return false;
                    else
                    return _CanCalNextPoint;
                else
                    return false;
            }
        }
		
        /// <summary>
        /// True only when the first panel's type is the one this code treats as HART (10030020), a
        /// working multimeter with a comm instance exists, the base multiplex switch is enabled,
        /// and the comm instance implements IHartTransmitterRemoteComm; no panels or any missing
        /// piece gives false.
        /// </summary>
        public bool EnabledPressureMultiplexSwitch_HARTRemoteComm
        {
            get
            {
                if (this.UUTTestPanels.Count > 0)
                {
                    PressureTransmitterInfo myPressureTransmitterInfo = this.UUTTestPanels[0].UUTInfo as PressureTransmitterInfo;

                    bool isHARTTransmitter = myPressureTransmitterInfo.TransmitterType.UUTTypeID == 10030020;
                    if (isHARTTransmitter && WorkingMultimeter != null && WorkingMultimeter.CommInstance != null)
                        return base.EnabledPressureMultiplexSwitch && WorkingMultimeter.CommInstance is IHartTransmitterRemoteComm;
                }
                return false;
            }
        }
        /// <summary>
        /// Chooses the supply flag from the first panel's transmitter type: 10030020 needs
        /// IsSupplyHart, 10030030 needs IsSupplyPA and 10030040 needs IsSupplyFF. Each case also
        /// needs the base switch enabled and an IFieldbusTransmitterWithTransmission comm instance
        /// with SupplyTransmission set. The is test comes before the casts, so any other instance
        /// short-circuits to false.
        /// </summary>
        public bool EnabledPressureMultiplexSwitch_FieldbusRemoteComm
        {
            get
            {
                if (this.UUTTestPanels.Count > 0)
                {
                    if (WorkingMultimeter != null && WorkingMultimeter.CommInstance != null)
                    {
                        PressureTransmitterInfo myPressureTransmitterInfo = this.UUTTestPanels[0].UUTInfo as PressureTransmitterInfo;
                        int TransmitterType = myPressureTransmitterInfo.TransmitterType.UUTTypeID;
                        if (TransmitterType == 10030020)
                            return base.EnabledPressureMultiplexSwitch
                                && WorkingMultimeter.CommInstance is IFieldbusTransmitterWithTransmission
                                && (WorkingMultimeter.CommInstance as IFieldbusTransmitterWithTransmission).SupplyTransmission
                                && (WorkingMultimeter.CommInstance as IFieldbusTransmitterWithTransmission).IsSupplyHart;
                        else if (TransmitterType == 10030030)
                            return base.EnabledPressureMultiplexSwitch
                                  && WorkingMultimeter.CommInstance is IFieldbusTransmitterWithTransmission
                                  && (WorkingMultimeter.CommInstance as IFieldbusTransmitterWithTransmission).SupplyTransmission
                                  && (WorkingMultimeter.CommInstance as IFieldbusTransmitterWithTransmission).IsSupplyPA;
                        else if (TransmitterType == 10030040)
                        return base.EnabledPressureMultiplexSwitch
                                  && WorkingMultimeter.CommInstance is IFieldbusTransmitterWithTransmission
                                  && (WorkingMultimeter.CommInstance as IFieldbusTransmitterWithTransmission).SupplyTransmission
                                  && (WorkingMultimeter.CommInstance as IFieldbusTransmitterWithTransmission).IsSupplyFF;
                    }
                }
                // Reached when there are no panels, no multimeter or comm instance, or any other
                // transmitter type.
                return false;
            }
        }

        /// <summary>
        /// Defaults to true, so it only restricts HART transmitters that have a working multimeter
        /// and a comm instance.
        /// </summary>
        public bool WorkingMultimeterSupportCalHART
        {
            get
            {
                if (this.UUTTestPanels.Count > 0)
                {
                    PressureTransmitterInfo myPressureTransmitterInfo = this.UUTTestPanels[0].UUTInfo as PressureTransmitterInfo;

                    bool isHARTTransmitter = myPressureTransmitterInfo.TransmitterType.UUTTypeID == 10030020;
                    // Because && binds tighter than ||, this reads as (switch enabled and
                    // IHartTransmitterRemoteComm) or IHARTTransmitter or (switch enabled and
                    // IHartProcessValue); a direct IHARTTransmitter qualifies even with the switch
                    // disabled.
                    if (WorkingMultimeter != null && WorkingMultimeter.CommInstance != null && isHARTTransmitter)
                        return EnabledPressureMultiplexSwitch && WorkingMultimeter.CommInstance is IHartTransmitterRemoteComm || WorkingMultimeter.CommInstance is IHARTTransmitter || EnabledPressureMultiplexSwitch && WorkingMultimeter.CommInstance is IHartProcessValue;
                }
                return true;
            }
        }

        public ISO17025_GeneralTestProgramViewModel()
            : base()
        {
            this.IsShowScanUUTButton = true;

            // Loads the TDAP component with the fixed argument this program uses.
            LoadTDAPComponent(100300);
        }

        
        protected override void OpenDataInputPanel()
        {
            base.OpenDataInputPanel();
            // The prefill below runs only when EnabledInstrumentReconginer is false; otherwise
            // only the base behaviour applies.
            if (!this.EnabledInstrumentReconginer)
            {
                // Cleared by any panel that lacks a usable real multimeter and is not a TDAP
                // device; the final check uses it to decide whether the input panel stays open.
                bool isAllMultimeterReady = true;

                for (int uutTestPanelIndex = 0; uutTestPanelIndex < this.UUTTestPanels.Count; uutTestPanelIndex++)
                {
                    ISO17025_PressureTransmitterTestPanelViewModel myUUTTestPanel = this.UUTTestPanels[uutTestPanelIndex] as ISO17025_PressureTransmitterTestPanelViewModel;
                    PressureTransmitterInfo uutInfo = myUUTTestPanel.UUTInfo as PressureTransmitterInfo;
                    // A real, non-virtual multimeter flagged as valid supplies the reading, so the
                    // value is confirmed without any prefill.
                    if (myUUTTestPanel.WorkingMultimeter != null
                       && myUUTTestPanel.WorkingMultimeter.CommInstance != null
                       && myUUTTestPanel.WorkingMultimeter.CommInstance.IsVirtualed == false
                        && myUUTTestPanel.IsValidMultimeter == true)
                    {
                        myUUTTestPanel.IsConfirmUUTValue = true;
                        // 数据输入完毕
                    }
                    else
                    {
                        // For electric-signal transmitters, PressureToEMF converts both the
                        // reference and the expected reading from pressure; other transmitters
                        // show the raw set point in its own unit.
                        if (uutInfo.IsElectricSignalData)
                        {
                            myUUTTestPanel.RefValue = uutInfo.PressureToEMF(RealReferencePressure.P);
                            myUUTTestPanel.UUTValue = uutInfo.PressureToEMF(CurrentSetPoint.SetPoint);
                            myUUTTestPanel.UUTValueString = myUUTTestPanel.UUTValue.ToString();
                            myUUTTestPanel.UUTUnitString = uutInfo.OutputSignal.Unit;
                        }
                        else
                        {
                            myUUTTestPanel.UUTValue = CurrentSetPoint.SetPoint;
                            myUUTTestPanel.UUTValueString = myUUTTestPanel.UUTValue.ToString();
                            myUUTTestPanel.UUTUnitString = CurrentSetPoint.Unit;
                        }

                        // Stored data is grouped by point, then by cycle, using index = PointIndex
                        // * CycleCount + CycleIndex - 1. For example, with 3 cycles, point 2 in
                        // cycle 1 uses entry 2 * 3 + 1 - 1 = 6.
                        RoundTripPressureTransmitterSetPointData setPointData = ((ISO17025_PressureTransmitter_TestData)this.UUTTestPanels[uutTestPanelIndex].UUTTestData).PressureData[PointIndex * CycleCount + CycleIndex - 1];
                        // A stored, non-NaN value for the current stroke replaces the set-point
                        // prefill, and the unit changes to the output signal unit.
                        if (this.CurrStroke == MetrologyBase.TestStroke.Asc)
                        {
                            if (!double.IsNaN(setPointData.AscUUTValue))
                            {
                                myUUTTestPanel.UUTValue = setPointData.AscUUTValue;
                                myUUTTestPanel.UUTValueString = myUUTTestPanel.UUTValue.ToString();
                                myUUTTestPanel.UUTUnitString = uutInfo.OutputSignal.Unit;
                            }
                        }
                        else
                        {
                            if (!double.IsNaN(setPointData.DescUUTValue))
                            {
                                myUUTTestPanel.UUTValue = setPointData.DescUUTValue;
                                myUUTTestPanel.UUTValueString = myUUTTestPanel.UUTValue.ToString();
                                myUUTTestPanel.UUTUnitString = uutInfo.OutputSignal.Unit;
                            }
                            else
                            {
                                // When no descending value exists yet, the ascending reading for
                                // the same point becomes the starting value.
                                if (!double.IsNaN(setPointData.AscUUTValue))
                                {
                                    myUUTTestPanel.UUTValue = setPointData.AscUUTValue;
                                    myUUTTestPanel.UUTValueString = myUUTTestPanel.UUTValue.ToString();
                                    myUUTTestPanel.UUTUnitString = uutInfo.OutputSignal.Unit;
                                }
                            }
                        }


                        if (!myUUTTestPanel.IsTDAPDevice)
                            isAllMultimeterReady = false;
                    }

                    // TDAP devices are confirmed by freshness alone: LiveDataTime must be later
                    // than liveDataLimitTime. This overrides any confirmation set earlier in the
                    // loop.
                    if (myUUTTestPanel.IsTDAPDevice)
                    {
                        myUUTTestPanel.IsConfirmUUTValue = myUUTTestPanel.LiveDataTime > this.liveDataLimitTime;
                    }
                }

                // When the multiplex switch panel is not shown, the input panel opens only if at
                // least one panel still needs manual entry.
                if (!IsShowPressureMultiplexSwitchPanel)
                    IsOpenDataInputPanel = !isAllMultimeterReady;
            }
        }

        /// <summary>
        /// Runs the whole calibration on the caller's thread. A UserException ends the run quietly;
        /// other exceptions are logged unless the status already shows the run finished or
        /// stopping.
        /// </summary>
        public override void CalibrationProcess()
        {
            try
            {
                this.ProgramStatus = TestProgramStatus.Calibrating;

                // Created with a 1000 ms interval, and its handler is attached before any cycle
                // runs.
                updateUUTLiveDataValidityTimerThread = new System.Timers.Timer(1000);
                updateUUTLiveDataValidityTimerThread.Elapsed += UpdateUUTLiveDataValidityTimerThread;

                for (int uutTestPanelIndex = 0; uutTestPanelIndex < this.UUTTestPanels.Count; uutTestPanelIndex++)
                {
                    ISO17025_PressureTransmitter_TestData uutTestData = this.UUTTestPanels[uutTestPanelIndex].UUTTestData as ISO17025_PressureTransmitter_TestData;
                    uutTestData.StartTestDate = DateTime.Now;
                    uutTestData.FinishTestDate = null;
                    // All serves as a loop here: the lambda always returns true, so every set
                    // point's start date, finish date and elapsed-time text are cleared.
                    uutTestData.PressureData.All(spData =>
                        {
                            spData.StartTestDate = spData.FinishTestDate = null;
                            spData.TestElapsedTime = "";
                            return true;
                        }
                        );
                }

                for (int uutTestPanelIndex = 0; uutTestPanelIndex < this.UUTTestPanels.Count; uutTestPanelIndex++)
                {
                    ISO17025_PressureTransmitterTestPanelViewModel uutTestPanel = this.UUTTestPanels[uutTestPanelIndex] as ISO17025_PressureTransmitterTestPanelViewModel;
                    // For HART panels the HART process option is turned off for the run. When the
                    // process item is PV and a real IHARTTransmitter is reached, its "Unit"
                    // parameter is set to the range unit.
                    if (uutTestPanel.IsHARTDevice)
                    {
                        uutTestPanel.IsHARTProcessEnable = false;
                        PressureTransmitterInfo uutInfo = uutTestPanel.UUTInfo as PressureTransmitterInfo;
                        if (uutInfo.HARTProcessItem == HART.PV)
                        {
                            if (uutTestPanel.WorkingMultimeter != null
                            && uutTestPanel.WorkingMultimeter.CommInstance != null
                               && uutTestPanel.WorkingMultimeter.CommInstance.IsVirtualed == false)
                            {
                                IHARTTransmitter hartTransmitter = uutTestPanel.WorkingMultimeter.CommInstance as IHARTTransmitter;
                                if (hartTransmitter != null)
                                    hartTransmitter.SetHARTParameter("Unit", uutInfo.Range.Unit.ToString());
                            }
                        }
                    }
                }

                // Cycle and point counts are copied from the profile, so the loop and the
                // stored-data index use the same values.
                PressureCalibrationProfile profile = this.CalibrationProfile;
                this.CycleCount = profile.Cycles;

                this.PointCount = profile.Points.Count;

                for (int cycleLoopIndex = 0; cycleLoopIndex < this.CycleCount; cycleLoopIndex++)
                {
                    // Pause and stop are checked before and after each cycle; a stop returns
                    // without setting FinishTestDate or the Finished status.
                    if (this.ProgramStatus == TestProgramStatus.Pausing)
                    {
                        this.SetPauseStatus();
                    }

                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }



                    // CycleIndex is 1-based, and PointIndex is reset to -1 before each cycle's
                    // points are processed.
                    this.CycleIndex = cycleLoopIndex + 1;
                    this.PointIndex = -1;
                    if (profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
                    {
                        CalibratePointsForCurrentCycle(0, profile.Points.Count - 1, false);
                    }
                    else
                    {
                        // Compound, ascending profiles with more than one negative set point are
                        // handled in two calls. With 7 points and NegativeSetPointNumber 3, the
                        // first call gets bounds 1 and 0 with true, and the second gets 2 and 6
                        // with false. Every other profile gets 0 to the last index in a single
                        // call.
                        if (profile.Range.RangeType == PressureRangeType.Compound && profile.isPointsInAscOrder() && profile.NegativeSetPointNumber > 1)
                        {
                            CalibratePointsForCurrentCycle(profile.NegativeSetPointNumber - 2, 0, true);
                            CalibratePointsForCurrentCycle(profile.NegativeSetPointNumber - 1, profile.Points.Count - 1, false);
                        }
                        else
                        {
                            CalibratePointsForCurrentCycle(0, profile.Points.Count - 1, false);
                        }
                    }

                    if (this.ProgramStatus == TestProgramStatus.Pausing)
                    {
                        this.SetPauseStatus();
                    }

                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                }

                // Reached only when all cycles complete; stamps the finish date on each panel's
                // test data before the program is marked Finished.
                for (int uutTestPanelIndex = 0; uutTestPanelIndex < this.UUTTestPanels.Count; uutTestPanelIndex++)
                {
                    ISO17025_PressureTransmitter_TestData uutTestData = this.UUTTestPanels[uutTestPanelIndex].UUTTestData as ISO17025_PressureTransmitter_TestData;
                    uutTestData.FinishTestDate = DateTime.Now;
                }
                this.ProgramStatus = TestProgramStatus.Finished;
            }
            catch (UserException)
            {
                //Do nothing;
            }
            catch (Exception e)
            {
                // Exceptions raised while the run is finished or stopping are not logged, because
                // the status already shows the run ending.
                if (this.ProgramStatus != TestProgramStatus.Finished
                    && this.ProgramStatus != TestProgramStatus.Stopped
                    && this.ProgramStatus != TestProgramStatus.Stopping)
                {
                    Cal2Logger.Instance.Exception(e);
                }
            }
        }

    }
}
