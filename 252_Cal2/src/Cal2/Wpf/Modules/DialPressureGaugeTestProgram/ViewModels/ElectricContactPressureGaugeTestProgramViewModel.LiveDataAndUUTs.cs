/*
 * Runs the live-data side of an electric-contact pressure gauge calibration. It grades the zero
 * point, pre-fills each UUT panel's entry fields from stored readings before confirming input, and
 * checks whether the reference pressure is near the set point. ReadUUTLiveData first flags each
 * panel's indication against the reference deviation while the first test item is selected, then
 * starts background threads that poll contact states from per-UUT multimeters or a pressure
 * multiplex switch, and aborts them once the program finishes or stops. The panels,
 * CurrentSetPoint, RealReferencePressure and the working devices are shared between the UI-side
 * methods and these threads, and multimeters are assigned to panels by index.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Views;
using Cal2.Wpf.Modules.UUT.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    public partial class ElectricContactPressureGaugeTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        #region Automatic annotation

        /// <summary>
        /// Grades only the zero point, since any set point other than exactly 0 returns at once.
        /// Pass or fail comes from comparing |ReadingError| with ToleranceOfReading: an error of
        /// -0.3 against a tolerance of 0.25 fails because 0.3 &gt; 0.25. The note is then picked
        /// from four global remarks by the result and by whether the UUT's Shotpin is true, and a
        /// null Shotpin counts as false. panel.OtherItemTestData must be a JJG52_2013_TestIemData,
        /// or the cast yields null and the assignment throws.
        /// </summary>
        public void ZeroCalibrationAutomaticAnnotation(UUTTestPanelViewModelBase panel,
            RoundTripDialPressureGaugeSetPointData dpgData)
        {
            if (dpgData.SetPoint != 0)
                return;

            // An error exactly equal to the tolerance is not greater than it, so it passes.
            if (Math.Abs(dpgData.ReadingError) > dpgData.ToleranceOfReading)
            {
                (panel.OtherItemTestData as JJG52_2013_TestIemData).TestItemOfIsPassZeroErrorWithCode.IsPass = false;
                if (panel.UUTInfo.UUT.Shotpin.HasValue && panel.UUTInfo.UUT.Shotpin.Value)
                {
                    (panel.OtherItemTestData as JJG52_2013_TestIemData).TestItemOfIsPassZeroErrorWithCode.Note
                        = GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointFailRemark;
                }
                else
                {
                    (panel.OtherItemTestData as JJG52_2013_TestIemData).TestItemOfIsPassZeroErrorWithCode.Note
                        = GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointFailRemark;
                }

            }
            else
            {
                (panel.OtherItemTestData as JJG52_2013_TestIemData).TestItemOfIsPassZeroErrorWithCode.IsPass = true;
                if (panel.UUTInfo.UUT.Shotpin.HasValue && panel.UUTInfo.UUT.Shotpin.Value)
                {
                    (panel.OtherItemTestData as JJG52_2013_TestIemData).TestItemOfIsPassZeroErrorWithCode.Note
                        = GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointPassRemark;
                }
                else
                {
                    (panel.OtherItemTestData as JJG52_2013_TestIemData).TestItemOfIsPassZeroErrorWithCode.Note
                        = GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointPassRemark;
                }
            }
        }

        #endregion

        /// <summary>
        /// For each panel, first resets all three entry values to the set point rounded to the
        /// UUT's resolution. It then overwrites them with any non-NaN reading already stored for
        /// the current point and cycle, so returning to a point shows the values entered earlier.
        /// ConfirmDataInput(true) runs only after every panel is filled. CycleIndex is treated as
        /// 1-based, because the stored row is read at CycleIndex - 1.
        /// </summary>
        private void GoNextPointConfirmDataInput(TestStroke currStroke)
        {
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                ElectricContactPressureGaugeInfo uut = UUTTestPanels[i].UUTInfo as ElectricContactPressureGaugeInfo;

                // Rounds by the UUT's Resolution and falls back to the global default estimated
                // accuracy. A UUT without a resolution (see the warning in AddUUT) still gets a
                // value this way.
                var roundReferValue = DecimalDigitsRound.RoundDoubleDataByResolution(this.CurrentSetPoint.SetPoint,
                    uut.Resolution,
                    GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy);

                RoundTripDialPressureGaugeSetPointData data = (UUTTestPanels[i].UUTTestData as
                    JJG52_2013_TestIemData).PressureDataFinalResult[this.PointIndex][this.CycleIndex - 1];
                
                (UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel).UUTValue = roundReferValue;
                (UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel).NotTappedUUTValue = roundReferValue;
                (UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel).TappedUUTValue = roundReferValue;
                                
                // With a connected reference, RealReferencePressure is set to the nominal set
                // point in the set point's own unit. It sits inside the panel loop, so it is
                // reassigned with the same value once per panel.
                if (this.WorkingReference!=null && this.WorkingReference.CommInstance!=null)
                    this.RealReferencePressure = new Pressure(this.CurrentSetPoint.SetPoint,
                        this.CurrentSetPoint.Unit);

                // Ascending readings are applied first. With tapping, the not-tapped and tapped
                // fields take their own stored values. Without tapping, both UUTValue and
                // TappedUUTValue take the ascending tapped reading.
                if (CalibrationProfile.IsTapping)
                {
                    if (!double.IsNaN(data.AscNotTappedValue))
                    {
                        (UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel).NotTappedUUTValue
                        = data.AscNotTappedValue;
                    }
                    if (!double.IsNaN(data.AscTappedValue))
                    {
                        (UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel).TappedUUTValue
                        = data.AscTappedValue;
                    }
                }
                else
                {
                    if (!double.IsNaN(data.AscTappedValue))
                    {
                        (UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel).UUTValue
                            = data.AscTappedValue;
                    }

                    if (!double.IsNaN(data.AscTappedValue))
                    {
                        (UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel).TappedUUTValue
                        = data.AscTappedValue;
                    }
                }

                // Applies only when descending readings are kept apart from ascending ones. A
                // stored descending value wins, and an ascending value is reused only on the
                // ascending stroke. The else-if chain changes at most one field per panel: if
                // DescNotTappedValue exists, the tapped field keeps whatever the ascending step
                // gave it.
                if (!DefaultDescEqualAsc)
                {

                    if (CalibrationProfile.IsTapping)
                    {
                        if (!double.IsNaN(data.DescNotTappedValue))
                            (UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel).NotTappedUUTValue
                            = data.DescNotTappedValue;
                        else if (!double.IsNaN(data.AscNotTappedValue) && currStroke == TestStroke.Asc)
                            (UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel).NotTappedUUTValue
                            = data.AscNotTappedValue;
                        else if (!double.IsNaN(data.DescTappedValue))
                            (UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel).TappedUUTValue
                            = data.DescTappedValue;
                        else if (!double.IsNaN(data.AscTappedValue) && currStroke == TestStroke.Asc)
                            (UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel).TappedUUTValue
                            = data.AscTappedValue;
                    }
                    else
                    {
                        if (!double.IsNaN(data.DescTappedValue))
                            (UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel).UUTValue
                            = data.DescTappedValue;
                        else if (!double.IsNaN(data.AscTappedValue) && currStroke == TestStroke.Asc)
                            (UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel).UUTValue
                                = data.AscTappedValue;
                    }
                }
            }

            // Confirms input for all panels at once, after the loop has written every panel's
            // values.
            ConfirmDataInput(true);
        }

        /// <summary>
        /// Returns true when |set point − reference| is within a percentage of the first UUT's
        /// range span. For example, a 0–1.6 range with AllowDeviationParameter 5 gives delt = 5 ×
        /// 0.01 × 1.6 = 0.08, so a reference of 1.05 against a set point of 1.00 passes. When the
        /// negative option is enabled and the set point is below zero,
        /// NegativeAllowDeviationParameter replaces the percentage. Returns false until both a set
        /// point and a reference reading exist.
        /// </summary>
        public override bool IsReferencePressureCloseToCurrentSetPoint(double maxTolerance)
        {
            // Reads panel 0, so at least one panel must exist and its UUTInfo must be a
            // PressureGaugeInfo. The set point is taken in the unit of the profile range, not the
            // set point's own unit.
            var range = ((UUTTestPanels[0].UUTInfo) as PressureGaugeInfo).Range;

            if (CurrentSetPoint != null && RealReferencePressure != null)
            {
                var current = new Pressure(this.CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit.Name);

                double delt = CalibrationProfile.AllowDeviationParameter * 0.01 * range.GetSpan();

                if (CalibrationProfile.IsEnableNegativeAllowDeviationParameter
                   && CurrentSetPoint.SetPoint < 0)
                {
                    delt = CalibrationProfile.NegativeAllowDeviationParameter * 0.01 * range.GetSpan();
                }

                return Math.Abs((current - RealReferencePressure).P) <= delt;
            }

            return false;
        }

        /// <summary>
        /// After the base stop, clears both test-item flags and turns off data collection on every
        /// panel. The per-UUT switch reader idles on IsCollectingData while a real multiplex switch
        /// is present.
        /// </summary>
        protected override void StopCalibration()
        {
            base.StopCalibration();

            this.IsPressureTestItem = this.IsElectricContactPointTestItem = false;

            // The typed foreach casts every panel, so any other panel type in the collection would
            // throw InvalidCastException.
            foreach (ElectricContactPressureGaugeTestPanelViewModel item in this.UUTTestPanels)
            {
                item.IsCollectingData = false;
            }
        }

        /// <summary>
        /// Runs in three phases. First, while test item 0 is selected, it flags each panel's
        /// indication as within tolerance. Second, it starts the switch-reading threads. Third, it
        /// waits in 50 ms steps until the program is finished, stopping or stopped, then aborts
        /// those threads.
        /// </summary>
        public override void ReadUUTLiveData()
        {
            // Leaves this phase when another test item is selected or no real reference is
            // connected. It returns from the whole method if the program ends first.
            while (SelectedTestItemIndex == 0)
            {
                if (IsTestProgramFinishedOrStoppingOrStopped)
                    return;

                try
                {
                    if (CurrentSetPoint != null)
                    {
                        // A missing or virtual reference breaks out to the thread-start phase
                        // instead of returning, so switch reading still runs.
                        if (WorkingReference == null || WorkingReference.CommInstance == null
                            || WorkingReference.CommInstance.IsVirtualed)
                        {
                            break;
                        }

                        foreach (UUTTestPanelViewModelBase panel in this.UUTTestPanels)
                        {
                            ElectricContactPressureGaugeInfo uut = panel.UUTInfo as
                                ElectricContactPressureGaugeInfo;

                            // Tolerance at the current set point, with NaN as the second argument;
                            // the absolute value keeps the comparison sign-free.
                            var tol = Math.Abs(uut.GetTolerance(this.CurrentSetPoint.SetPoint, double.NaN));

                            // Deviation is reference minus set point. For example, a reference of
                            // 1.02 against a set point of 1.00 gives 0.02, which is within a
                            // tolerance of 0.025 in either direction.
                            double increasebound = (this.RealReferencePressure.P - this.CurrentSetPoint.SetPoint);

                            double increasePressure = this.CurrentSetPoint.SetPoint - increasebound;

                            double decreasebound = (this.RealReferencePressure.P - this.CurrentSetPoint.SetPoint);

                            double decreasePressure = this.CurrentSetPoint.SetPoint - decreasebound;

                            // With tapping, both the not-tapped and the tapped flags are set from
                            // the deviation. Without tapping, only the tapped flag is set.
                            if (CalibrationProfile.IsTapping)
                            {
                                (panel as ElectricContactPressureGaugeTestPanelViewModel).IsNotTappedIndicationWithinTolerance =
                                    Math.Abs(increasebound) <= tol;
                                (panel as ElectricContactPressureGaugeTestPanelViewModel).IsTappedIndicationWithinTolerance =
                                    Math.Abs(decreasebound) <= tol;
                            }
                            else
                            {
                                (panel as ElectricContactPressureGaugeTestPanelViewModel).IsTappedIndicationWithinTolerance =
                                    Math.Abs(decreasebound) <= tol;
                            }
                        }
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {
                    // An abort or a UserException ends the monitoring loop and moves on to
                    // starting the readers. Other exceptions are logged and the loop retries.
                    break;
                }
                catch (UserException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    // Exceptions raised while the program is finished or stopping are expected
                    // during shutdown and are not logged.
                    if (ProgramStatus != TestProgramStatus.Finished &&
                        ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }


            // Handles for the reader threads, kept so they can be aborted when the program stops.
            List<Thread> multimeterReadThreads = null;
            Thread switchValueReadThread = null;

            ElectricContactPressureGaugeCalibrationProfile eCp
                    = this.CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile;

            // A single shared reader serves the multiplex switch unless the controller
            // auto-calibrates. Otherwise each panel whose multimeter InitializeUUTReadingDevice
            // marked valid gets its own thread, with the panel passed as the thread argument. The
            // threads are background threads, so they do not keep the process alive.
            if (EnabledPressureMultiplexSwitch && !eCp.IsControllerAutoCalibration)
            {
                switchValueReadThread = new Thread(new ThreadStart(this.ReadSwitchValueLiveData));
                switchValueReadThread.IsBackground = true;
                switchValueReadThread.Name = "MultiplexReadSwitchValue";
                // Gives the worker the same culture as the UI, so any localized text it produces
                // matches.
                LanguageHelper.Instance.SetNonUIThreadCulture(switchValueReadThread);
                switchValueReadThread.Start();
            }
            else
            {
                multimeterReadThreads = new List<Thread>();
                foreach (ElectricContactPressureGaugeTestPanelViewModel item in this.UUTTestPanels)
                {
                    if (item.IsValidMultimeter)
                    {
                        switchValueReadThread = new Thread(new ParameterizedThreadStart(this.ReadSwitchValueLiveData));
                        switchValueReadThread.IsBackground = true;
                        switchValueReadThread.Name = "ReadSwitchValue" + item.UUTNumber;
                        LanguageHelper.Instance.SetNonUIThreadCulture(switchValueReadThread);
                        multimeterReadThreads.Add(switchValueReadThread);
                        switchValueReadThread.Start(item);
                    }
                }
            }

            // Keeps this thread alive until the program ends, sleeping 50 ms between status checks
            // so it does not spin.
            while (true)
            {
                if (IsTestProgramFinishedOrStoppingOrStopped)
                    break;

                Thread.Sleep(50);
            }


            // On shutdown, reader threads still alive are aborted, and any exception from Abort is
            // swallowed. The readers also return on their own once they see the finished or
            // stopping status.
            if (this.EnabledPressureMultiplexSwitch)
            {
                try
                {
                    if (switchValueReadThread != null && switchValueReadThread.IsAlive)
                    {
                        switchValueReadThread.Abort();
                    }
                }
                catch { }
            }
            else
            {
                // The multiplex switch is disabled here, so the else branch above ran and created
                // this list.
                foreach (var item in multimeterReadThreads)
                {
                    try
                    {
                        if (item != null && item.IsAlive)
                        {
                            item.Abort();
                        }
                    }
                    catch { }
                }
            }
        }

        #region 读取开关值专用线程

        /// <summary>
        /// Per-UUT reader. About every 10 ms it reads the panel's multimeter and stores a clone of
        /// the result in panel.SwitchValue. When Status2 changes between two known states and a
        /// separate reference is present, it stamps ActionPressure2 with the current reference
        /// pressure, which records the pressure at which the contact switched. In test mode it
        /// stores a fabricated On value whose ActionPressure2 equals the set point.
        /// </summary>
        private void ReadSwitchValueLiveData(object obj)
        {
            ElectricContactPressureGaugeTestPanelViewModel uutPanel = obj
                as ElectricContactPressureGaugeTestPanelViewModel;

            while (true)
            {
                if (IsTestProgramFinishedOrStoppingOrStopped)
                    return;

                // While a real multiplex switch is present and the panel is not collecting, the
                // loop goes back to the status check without reading.
                if (this.WorkingPressureMultiplexSwitch != null
                    && !this.WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed
                    && !uutPanel.IsCollectingData)
                {
                    continue;
                }

                Thread.Sleep(10);

                try
                {
                    if (CurrentSetPoint != null)
                    {
                        if (Device.Base.SystemTestDevice.IsTestMode)
                        {
                            SwitchValue sValue = new SwitchValue();
                            sValue.CurrentStatus = SwitchStatus.On;
                            sValue.ActionPressure1 = new Pressure();
                            sValue.ActionPressure2 = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);
                            uutPanel.SwitchValue = sValue;
                        }
                        else
                        {
                            // The previous Status2, or Unknown when the panel has no value yet, so
                            // the first reading never counts as a change.
                            var oldValue = SwitchStatus.Unknown;

                            if (uutPanel.SwitchValue != null)
                                oldValue =
                                    uutPanel.SwitchValue.Status2;

                            var multimeter = uutPanel.WorkingMultimeter.CommInstance
                                as Device.Interfaces.Electrics.IMultimeter;

                            var newValue = multimeter.GetSwitchValue();

                            // Example: an old Off and a new On differ, so ActionPressure2 becomes
                            // RealReferencePressure. A transition to or from Unknown is ignored,
                            // and so is the case where the multimeter itself is the working
                            // reference.
                            if (WorkingReference != null
                                && WorkingReference != uutPanel.WorkingMultimeter
                                && newValue != null)
                            {
                                if (oldValue != SwitchStatus.Unknown && newValue.Status2 != SwitchStatus.Unknown
                                    && oldValue != newValue.Status2)
                                {
                                    newValue.ActionPressure2 = RealReferencePressure;
                                }
                            }

                            // Stores a clone rather than the object the multimeter returned. A
                            // null reading clears the panel's value.
                            if (newValue != null)
                                uutPanel.SwitchValue = (SwitchValue)((ICloneable)newValue).Clone();
                            else
                                uutPanel.SwitchValue = null;
                        }
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {
                    return;
                }
                catch (UserException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    if (ProgramStatus != TestProgramStatus.Finished &&
                        ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Shared multiplex reader. About every 10 ms it builds a list of each panel's SwitchValue,
        /// creating one keyed by DeviceIndex, ChannelNum and BoardNum when it is missing. It hands
        /// the list to GetPressureMultiplexSwitchValue, then matches results back to panels by
        /// channel number and device index. The list holds the panels' own objects.
        /// </summary>
        private void ReadSwitchValueLiveData()
        {
            SwitchStatus oldStatus = SwitchStatus.Off;

            SwitchStatus newStatus = SwitchStatus.Off;

            while (true)
            {
                if (IsTestProgramFinishedOrStoppingOrStopped)
                    return;

                Thread.Sleep(10);

                try
                {
                    if (CurrentSetPoint != null)
                    {
                        if (Device.Base.SystemTestDevice.IsTestMode)
                        {
                            List<SwitchValue> switchValues = new List<SwitchValue>();

                            foreach (ElectricContactPressureGaugeTestPanelViewModel item in this.UUTTestPanels)
                            {
                                if (item.SwitchValue == null)
                                    item.SwitchValue = new SwitchValue(item.DeviceIndex, item.ChannelNum, item.BoardNum);

                                switchValues.Add(item.SwitchValue);
                            }

                            this.GetPressureMultiplexSwitchValue(switchValues);

                            foreach (UUTTestPanelViewModelBase panel in this.UUTTestPanels)
                            {
                                ElectricContactPressureGaugeTestPanelViewModel uutPanel = panel
                                    as ElectricContactPressureGaugeTestPanelViewModel;

                                var switchValue = switchValues.Where(t => t.ChannelNum == uutPanel.ChannelNum &&
                                    t.DeviceIndex == uutPanel.DeviceIndex).FirstOrDefault();
                            }
                        }
                        else
                        {

                            List<SwitchValue> switchValues = new List<SwitchValue>();

                            foreach (ElectricContactPressureGaugeTestPanelViewModel item in this.UUTTestPanels)
                            {
                                if (item.SwitchValue == null)
                                    item.SwitchValue = new SwitchValue(item.DeviceIndex, item.ChannelNum, item.BoardNum);

                                switchValues.Add(item.SwitchValue);
                            }

                            this.GetPressureMultiplexSwitchValue(switchValues);

                            foreach (UUTTestPanelViewModelBase panel in this.UUTTestPanels)
                            {
                                ElectricContactPressureGaugeTestPanelViewModel uutPanel = panel
                                    as ElectricContactPressureGaugeTestPanelViewModel;

                                var switchValue = switchValues.Where(t => t.ChannelNum == uutPanel.ChannelNum &&
                                    t.DeviceIndex == uutPanel.DeviceIndex).FirstOrDefault();

                                // A matched value replaces the panel's object with a clone.
                                // Otherwise the value becomes null, and the next pass creates a
                                // fresh SwitchValue for that panel.
                                if (switchValue != null && uutPanel.SwitchValue != null)
                                    uutPanel.SwitchValue = (SwitchValue)((ICloneable)switchValue).Clone();
                                else
                                    uutPanel.SwitchValue = null;
                            }
                        }
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {
                    return;
                }
                catch (UserException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    if (ProgramStatus != TestProgramStatus.Finished &&
                        ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        #endregion

        #region UUT测试引导操作

        /// <summary>
        /// Builds a panel for the UUT and starts it on the first test item.
        /// </summary>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            ElectricContactPressureGaugeTestPanelViewModel panel
                = new ElectricContactPressureGaugeTestPanelViewModel(uutInfo, this.TestConfiguration, this);

            //  默认第一个测试项
            panel.SelectedTestItemIndex = 0;

            return panel;
        }

        #endregion

        #region Others

        /// <summary>
        /// After the base opens the panel, marks it open only when instrument recognition is off.
        /// </summary>
        protected override void OpenDataInputPanel()
        {
            base.OpenDataInputPanel();
            if (!this.EnabledInstrumentReconginer)
                IsOpenDataInputPanel = true;
        }

        /// <summary>
        /// Shows the add-UUT dialog for the current configuration. Only an explicit true result
        /// processes the list, so Cancel and a closed dialog (null) add nothing. Errors go to
        /// ExceptionHelper instead of propagating.
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                AddUUTViewModel uutModel = new AddUUTViewModel(TestConfiguration);

                bool? isOk = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", uutModel);

                // isOk != null && isOk == true is equivalent to isOk == true.
                if (isOk != null && isOk == true)
                {
                    ProcessAddingUUTList(uutModel.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Same flow, with the dialog seeded from the given UUT list.
        /// </summary>
        protected override void BatchNewUUT(ObservableCollection<Cal2.DomainModel.UUT> uutList)
        {
            try
            {
                AddUUTViewModel uutModel = new AddUUTViewModel(uutList);

                bool? isOk = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", uutModel);

                if (isOk != null && isOk == true)
                {
                    ProcessAddingUUTList(uutModel.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Same flow, seeded from the plugin response's UUTs and unique numbers, with the third
        /// argument set to true.
        /// </summary>
        protected override void UserPluginDUTInfoSupplement(UserPlugin.UUTResponseMsg uutMsg)
        {
            try
            {
                AddUUTViewModel uutModel = new AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);

                bool? isOk = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", uutModel);

                if (isOk != null && isOk == true)
                {
                    ProcessAddingUUTList(uutModel.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Shows the edit dialog in add-only mode with the UUT type locked. On confirmation it
        /// warns when the resolution is missing but still adds the UUT, because
        /// GoNextPointConfirmDataInput rounds with a fallback. It adds either the single UUT or
        /// each item of a non-empty batch. Returns whether the dialog was confirmed.
        /// </summary>
        public override bool AddUUT(DomainModel.UUT uut)
        {
            RefreshUUTHandler hanlder = new RefreshUUTHandler(AddUUTPanel);
            EditUUTViewModel editModel = new EditUUTViewModel(uut, hanlder, this.TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };

            bool? isOk = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", editModel, this.View, this.MyWindow);

            if (isOk != null && isOk == true)
            {
                if (!editModel.UUT.Resolution.HasValue)
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING")
                        , LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));

                if (!editModel.IsBatchMode)
                {
                    AddUUTPanel(editModel.UUT);
                }
                else
                {
                    if (editModel.BatchUUTList != null && editModel.BatchUUTList.Count > 0)
                    {
                        foreach (var item in editModel.BatchUUTList)
                        {
                            AddUUTPanel(item);
                        }
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Wraps the UUT info in a new panel and appends it. Panel order is the index
        /// SetUUTMultimeters uses to pick a multimeter.
        /// </summary>
        protected override void AddUUTPanel(DomainModel.Calibration.UUTInfo.UUTBaseInfo uut)
        {
            ElectricContactPressureGaugeTestPanelViewModel panel
                = new ElectricContactPressureGaugeTestPanelViewModel(uut, this.TestConfiguration, this);
            this.UUTTestPanels.Add(panel);
        }

        /// <summary>
        /// Test mode skips all checks. Each panel with a real, connected multimeter is asked
        /// whether it meets the requirements: the profile range, or the UUT's range when adjustment
        /// is starting or no profile exists, plus the UUT type and the IMultimeter interface. Valid
        /// multimeters are set to auto-range. Any exception is logged and returns false.
        /// </summary>
        protected override bool InitializeUUTReadingDevice()
        {
            try
            {
                if (Device.Base.SystemTestDevice.IsTestMode)
                {
                    return true;
                }

                foreach (UUTTestPanelViewModelBase item in this.UUTTestPanels)
                {
                    ElectricContactPressureGaugeTestPanelViewModel panel
                      = ((item as ElectricContactPressureGaugeTestPanelViewModel));
                                      
                    // Cleared first so a prompt from an earlier check does not survive a
                    // successful one.
                    panel.NoSupportMultimeterPrompt = "";

                    if (panel.WorkingMultimeter != null && panel.WorkingMultimeter.CommInstance != null &&
                        !panel.WorkingMultimeter.CommInstance.IsVirtualed)
                    {
                        ElectricContactPressureGaugeInfo uut = item.UUTInfo as ElectricContactPressureGaugeInfo;
                        
                        Device.Base.DeviceInitializationArgument secondInfo = new Device.Base.DeviceInitializationArgument
                        {
                            UUTPressureRange = (!this.IsStartAdjustment&&CalibrationProfile!=null)?
                            CalibrationProfile.Range: uut.Range,
                            UUTType = this.TestConfiguration.UUTType,
                            InterfaceTypes = new List<Type> { typeof(Device.Interfaces.Electrics.IMultimeter) },
                            WorkMode = GlobalParam.Instance.WorkMode
                        };

                        // Set to false before the check, so an exception inside
                        // IsMeetTestRequirements leaves the panel marked invalid.
                        panel.IsValidMultimeter = false;

                        var multimeter = panel.WorkingMultimeter.CommInstance as Device.Interfaces.Electrics.IMultimeter;

                        panel.IsValidMultimeter = multimeter.IsMeetTestRequirements(secondInfo);

                        if (panel.IsValidMultimeter)
                        {
                            // Multimeters that detect their own channel count skip the gear
                            // setting.
                            if (multimeter is IPressureSwitchOfChannelCount &&
                                (multimeter as IPressureSwitchOfChannelCount).IsAutoGetChannelCount)
                            {
                                continue;
                            }

                            multimeter.SetMeasureGear(Device.Base.Multimeters.SwitchMeasuringGear.AutoRange);
                        }
                        else
                        {
                            panel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTSWITCHMEASURE");
                        }
                    }
                    else
                    {
                        // With a multiplex switch in use, a missing multimeter is expected and no
                        // prompt is shown.
                        if (this.EnabledPressureMultiplexSwitch)
                        {
                            continue;
                        }

                        panel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTSWITCHMEASURE");
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// Assigns multimeters to panels only after the base has initialized them.
        /// </summary>
        public override void InitializeUUTTestPanel()
        {
            base.InitializeUUTTestPanel();
            SetUUTMultimeters();
        }

        /// <summary>
        /// The base result is ignored, and this always returns true. ZERO_PRESSURE is built in the
        /// unit of the profile range, and the multiplex switch is put into test mode when it is
        /// enabled.
        /// </summary>
        protected override bool BeforeCalibrationProcess()
        {
            base.BeforeCalibrationProcess();

            this.ZERO_PRESSURE = new Pressure(0, this.CalibrationProfile.Range.Unit.Name);

            if (this.EnabledPressureMultiplexSwitch)
                SetPressureMultiplexSwitchTestMode();

            return true;
        }

        #endregion

        #region 多万用表支持

        /// <summary>
        /// Clears every panel's multimeter, then assigns AllMultimeters[i] to panel i. When there
        /// are more panels than multimeters, the extra panels share the first multimeter (null if
        /// the list is empty) with a multiplex switch, and keep null without one. Example: 3
        /// panels, 2 multimeters and a multiplex switch give panel 2 multimeter 0.
        /// </summary>
        public override void SetUUTMultimeters()
        {
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                (this.UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel)
                    .WorkingMultimeter = null;

                if (this.EnabledPressureMultiplexSwitch)
                {
                    if (i < this.AllMultimeters.Count)
                        (this.UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel)
                            .WorkingMultimeter = this.AllMultimeters[i];
                    else
                        (this.UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel)
                            .WorkingMultimeter = this.AllMultimeters.FirstOrDefault();
                }
                else
                {
                    if (i < this.AllMultimeters.Count)
                    {
                        (this.UUTTestPanels[i]
                          as ElectricContactPressureGaugeTestPanelViewModel).WorkingMultimeter =
                              this.AllMultimeters[i];
                    }
                }
            }
        }

        #endregion
    }

}
