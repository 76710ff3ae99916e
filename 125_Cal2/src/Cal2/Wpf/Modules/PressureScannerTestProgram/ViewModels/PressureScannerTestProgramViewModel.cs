/*
 * Runs the pressure scanner test program: calibration runs, per-group channel readings and
 * device-side adjustment. CalibrationProcess handles each channel group in turn when the scanner
 * has several, or the whole profile otherwise. SubCalibrationProcess runs the cycles, and
 * CalibratePointsForCurrentCycle steps each point up then down, waits for controller or reference
 * stability, and stores readings into each panel's JJF329_2022 group data. Worker loops poll the
 * shared ProgramStatus, which user commands (pause, redo, previous, next, collect, stop) rewrite.
 * In adjustment mode, StartAdjustment starts a background thread that runs AdjustmentProcess, and
 * SaveAdjustmentDataMethod writes results to each scanner on another background thread.
 */
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Others;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.BaseData.Views;
using Cal2.Wpf.Modules.DataCenter.ViewModels;
using Cal2.Wpf.Modules.PressureScannerTestProgram.Domain;
using Cal2.Wpf.Modules.PressureScannerTestProgram.Views;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Microsoft.Win32;
using Microsoft.VisualBasic.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.ViewModels
{
    /// <summary>
    /// MEF's NonShared creation policy gives every import a new instance, so each opened program
    /// window has its own calibration state. The export attribute registers the view model under
    /// the "Cal2PressureScannerTestProgram" key.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2PressureScannerTestProgram")]
    public class PressureScannerTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// View key set once in the constructor and returned by the read-only View override.
        /// </summary>
        private string _View;

        /// <summary>
        /// Stroke being run. CalibratePointsForCurrentCycle sets it at the start of the ascending
        /// pass, then again at the start of the descending pass.
        /// </summary>
        private TestStroke _CurrStroke = TestStroke.Asc;

        /// <summary>
        /// Point count of the profile now running, set by SubCalibrationProcess. CanCalNextPoint
        /// reports false whenever it is below 2.
        /// </summary>
        private int _PointCount = 0;

        /// <summary>
        /// Written directly by the point loop without raising change notification. It only becomes
        /// visible through CanCalPreviousPoint, in the statuses that getter allows.
        /// </summary>
        private bool _CanCalPreviousPoint = false;

        /// <summary>
        /// Written directly by the point loop, like _CanCalPreviousPoint. Read through
        /// CanCalNextPoint, which also requires at least two points.
        /// </summary>
        private bool _CanCalNextPoint = false;

        /// <summary>
        /// Profile being executed: a sub-range profile per channel group in multi-group mode, or
        /// the whole profile otherwise. The range and unit overrides below prefer it while it is
        /// set. StopCalibration clears it.
        /// </summary>
        private PressureCalibrationProfile _CurrentProfile;

        /// <summary>
        /// True between EnterApplicationCenter and ExitApplicationCenter.
        /// </summary>
        private bool _IsInApplicationCenter = false;

        /// <summary>
        /// Re-entry guard for SaveAdjustmentDataMethod. It is set on the calling thread before the
        /// save thread starts and cleared through the dispatcher when that thread ends.
        /// </summary>
        private bool _IsSavingAdjustmentData;

        /// <summary>
        /// Progress shown during a device save, formatted as "completed/total" by the save thread's
        /// progress handler. It is emptied before and after each save.
        /// </summary>
        private string _SavingProgressText;

        /// <summary>
        /// Adjustment type copied from the first station when StartAdjustment runs. It decides
        /// which device calls AdjustmentProcess, StopAdjustment and the save thread make.
        /// </summary>
        private PressureScannerCalibrationType _SelectedCalibrationType;

        /// <summary>
        /// Whether the device needs an explicit save step. Only EnterApplicationCenter assigns it.
        /// </summary>
        private bool _RequiresExplicitSave;

        public override string View
        {
            get
            {
                return _View;
            }
        }

        public TestStroke CurrStroke
        {
            get
            {
                return _CurrStroke;
            }
            set
            {
                // Uses the string-name overload of SetPropertyValue, so the literal must match the
                // property name exactly for bindings to update.
                SetPropertyValue(ref _CurrStroke, value, "CurrStroke");
            }
        }

        public int PointCount
        {
            get
            {
                return _PointCount;
            }
            set
            {
                // SetPropertyValue returns true only when the value really changed. The two
                // navigation properties are re-raised then because CanCalNextPoint reads
                // PointCount.
                if (SetPropertyValue(ref _PointCount, value, "PointCount"))
                {
                    RaisePropertyChanged("CanCalPreviousPoint");
                    RaisePropertyChanged("CanCalNextPoint");
                }
            }
        }

        public override bool CanCalPreviousPoint
        {
            get
            {
                // The negated condition holds when the status is Calibrating or OverPressure, and
                // the extra test adds CollectingData. In every other status, such as Pausing or
                // Stopping, the flag written by the point loop is hidden and false is returned.
                if (!(ProgramStatus != TestProgramStatus.Calibrating && ProgramStatus != TestProgramStatus.OverPressure) || ProgramStatus == TestProgramStatus.CollectingData)
                {
                    return _CanCalPreviousPoint;
                }
                return false;
            }
        }
        public override bool CanCalNextPoint
        {
            get
            {
                // Same status gate as CanCalPreviousPoint. Inside the allowed statuses, a profile
                // with zero or one point never offers a next point, whatever the loop wrote.
                if (!(ProgramStatus != TestProgramStatus.Calibrating && ProgramStatus != TestProgramStatus.OverPressure) || ProgramStatus == TestProgramStatus.CollectingData)
                {
                    if (PointCount < 2) return false;
                    return _CanCalNextPoint;
                }
                return false;
            }
        }

        public PressureCalibrationProfile CurrentProfile
        {
            get
            {
                return _CurrentProfile;
            }
            set
            {
                SetPropertyValue<PressureCalibrationProfile>(ref _CurrentProfile, value, () => CurrentProfile);
            }
        }

        public bool IsInApplicationCenter
        {
            get
            {
                return _IsInApplicationCenter;
            }
            set
            {
                SetPropertyValue(ref _IsInApplicationCenter, value, () => IsInApplicationCenter);
            }
        }

        public bool IsSavingAdjustmentData
        {
            get
            {
                return _IsSavingAdjustmentData;
            }
            set
            {
                SetPropertyValue(ref _IsSavingAdjustmentData, value, () => IsSavingAdjustmentData);
            }
        }

        public string SavingProgressText
        {
            get
            {
                return _SavingProgressText;
            }
            set
            {
                SetPropertyValue(ref _SavingProgressText, value, () => SavingProgressText);
            }
        }

        /// <summary>
        /// Enabled only while CanEnterApplicationCenter is true. The constructor wires this check
        /// into the command.
        /// </summary>
        public IDelegateCommand EnterApplicationCenterCommand { get; private set; }

        public IDelegateCommand ExitApplicationCenterCommand { get; private set; }

        /// <summary>
        /// Saves adjustment results with the non-volatile flag set. SaveAdjustmentDataCommand-style
        /// calls through SaveAdjustmentData pass false instead.
        /// </summary>
        public IDelegateCommand StorageAdjustmentDataCommand { get; private set; }

        public bool CanEnterApplicationCenter
        {
            get
            {
                // Every station needs a UUT with a type and a range that passes IsValialRange.
                // Enumerable.All returns true for an empty station list, so the check passes when
                // no station exists.
                return TestProgramStations.All(t => t.UUT != null && t.UUT.CurrentUUTType != null && t.UUT.IsValialRange());
            }
        }

        /// <summary>
        /// Cleared by OnActivatedWindow on the first activation, except for the UUT-type and
        /// test-queue call entries.
        /// </summary>
        private bool firstActivated = true;

        public PressureScannerTestProgramViewModel()
        {
            // Sets the view key and builds the three commands. Only the enter command has an
            // enable check; exit and storage are always executable.
            _View = "Cal2UI_PressureTestProgram_PressureScanner";
            EnterApplicationCenterCommand = new DelegateCommand(EnterApplicationCenter, () => CanEnterApplicationCenter);
            ExitApplicationCenterCommand = new DelegateCommand(ExitApplicationCenter);
            StorageAdjustmentDataCommand = new DelegateCommand(StorageAdjustmentData);
        }

        /// <summary>
        /// 弹出数据输入框
        /// </summary>
        protected override void OpenDataInputPanel()
        {
            // The base opens the panel first; then, when the instrument recognizer is disabled,
            // the code decides whether the panel stays open. Panels with a connected real scanner
            // are marked confirmed. Virtual or unconnected ones are prefilled with the current set
            // point and clear hasSetPointValue.
            base.OpenDataInputPanel();
            if (!EnabledInstrumentReconginer)
            {
                bool hasSetPointValue = true;
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    PressureScannerTestPanelViewModel pressureScannerTestPanelViewModel =
                        (UUTTestPanels[i] as PressureScannerTestPanelViewModel);
                    if (pressureScannerTestPanelViewModel.WorkingPressureScanner != null && pressureScannerTestPanelViewModel.WorkingPressureScanner.CommInstance != null
                        && !pressureScannerTestPanelViewModel.WorkingPressureScanner.CommInstance.IsVirtualed)
                    {
                        pressureScannerTestPanelViewModel.IsConfirmUUTValue = true;
                    }
                    else
                    {
                        pressureScannerTestPanelViewModel.UUTValue = CurrentSetPoint.SetPoint;
                        hasSetPointValue = false;
                    }
                }
                // The panel stays open only if at least one panel needs manual entry. For example,
                // with one real and one virtual scanner, hasSetPointValue becomes false and the
                // panel opens; with only real scanners it closes.
                IsOpenDataInputPanel = hasSetPointValue ? false : true;
            }
        }

        protected override bool BeforeCalibrationProcess()
        {
            // The first panel's scanner info alone decides multi-group handling for every station.
            PressureScannerInfo scannerInfo = (UUTTestPanels[0].UUTInfo as PressureScannerInfo);
            if (scannerInfo.PressureScannerExtendInfo.IsMultiGroup)
            {
                foreach (PressureScannerStationViewModel station in TestProgramStations)
                {
                    // An index of -1 means no group page is selected. The first group page is
                    // selected and the final-result view hidden through DispatcherInvoke, because
                    // these are bound view properties.
                    if (station.SelectedGroupDataViewIndex == -1)
                    {
                        DispatcherInvoke(new Action(() =>
                        {
                            station.SelectedGroupDataViewIndex = 0;
                            station.IsShowFinalResultDataView = false;
                        }));
                    }
                }
            }

            // The push valve is prepared through the first station only. If that fails,
            // calibration is stopped and false is returned before the base preparation runs.
            if (TestProgramStations?.Count > 0 && 
                !(TestProgramStations[0] as PressureScannerStationViewModel).SetPushValveBeforeStartCal())
            {
                StopCalibration();
                return false;
            }

            return base.BeforeCalibrationProcess();
        }

        public override void InitializeCalibration()
        {
            // Base initialization runs first. Then, in multi-group mode, each station without a
            // selected group page is pointed at group 0, the same way BeforeCalibrationProcess
            // does.
            base.InitializeCalibration();
            PressureScannerInfo scannerInfo = (UUTTestPanels[0].UUTInfo as PressureScannerInfo);
            if (scannerInfo.PressureScannerExtendInfo.IsMultiGroup)
            {
                foreach (PressureScannerStationViewModel station in TestProgramStations)
                {
                    if (station.SelectedGroupDataViewIndex == -1)
                    {
                        DispatcherInvoke(new Action(() =>
                        {
                            station.SelectedGroupDataViewIndex = 0;
                            station.IsShowFinalResultDataView = false;
                        }));
                    }
                }
            }

            // Resets the push valve sequence on the first station so the run starts from its
            // initial step.
            if (TestProgramStations?.Count > 0)
            {
                (TestProgramStations[0] as PressureScannerStationViewModel).InitializePushValveStep();
            }
        }
        /// <summary>
        /// Entry point of a run, executed off the UI thread. It stamps start times, then runs
        /// either one sub-range profile per channel group or the single profile. It marks Finished
        /// only if no pause or stop check returned early. Throughout, a Pausing status hands
        /// control to SetPauseStatus and a Stopping status ends the method without setting finish
        /// dates.
        /// </summary>
        public override void CalibrationProcess()
        {
            try
            {
                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                }
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return;
                }
                // Each panel gets a fresh start time and an empty finish time.
                // InitializeSetPointTestTime also clears every set point's timestamps and
                // elapsed-time text from any earlier run.
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    UUTTestPanels[i].UUTTestData.StartTestDate = DateTime.Now;
                    UUTTestPanels[i].UUTTestData.FinishTestDate = null;
                    InitializeSetPointTestTime(UUTTestPanels[i].UUTTestData);
                }
                ProgramStatus = TestProgramStatus.Calibrating;

                PressureScannerInfo scannerInfo = (UUTTestPanels[0].UUTInfo as PressureScannerInfo);
                PressureScannerCalibrationProfile profile = CalibrationProfile as PressureScannerCalibrationProfile;
                // Sub-profile i is paired with channel group i. IsValidCalibrationProfile accepts
                // a multi-group profile only when both lists have the same length and matching
                // ranges.
                if (scannerInfo.PressureScannerExtendInfo.IsMultiGroup)
                {
                    for (int subProfileIndex = 0; subProfileIndex < profile.SubRangeProfiles.Count; subProfileIndex++)
                    {
                        // The status is reset for each group, and the control and stability
                        // indicators are cleared so the previous group's readings do not show as
                        // valid for the new one.
                        ProgramStatus = TestProgramStatus.Calibrating;
                        PressureControllerControlState = false;
                        PressureControllerStableState = false;
                        // Switching CurrentProfile makes the range, unit and closeness overrides
                        // follow this group's range for the rest of the group.
                        CurrentProfile = profile.SubRangeProfiles[subProfileIndex];
                        PressureScannerChannelGroup channelGroup = scannerInfo.PressureScannerExtendInfo.ChannelGroups[subProfileIndex];
                        foreach (PressureScannerStationViewModel station in TestProgramStations)
                        {
                            // Each station switches to this group's data page on the UI thread. It
                            // then gets the group's resolution as its display format and the
                            // group's channel selection.
                            DispatcherInvoke(new Action(() =>
                            {
                                station.SelectedGroupDataViewIndex = subProfileIndex;
                                station.IsShowFinalResultDataView = false;
                            }));
                            (station.UUTPanel as PressureScannerTestPanelViewModel).SetUUTDataFormat(channelGroup.UUTResolution.Value);
                            (station.UUTPanel as PressureScannerTestPanelViewModel).UpdateChannelsState(channelGroup);
                        }
                        // Tells the operator the range of the group that is about to be tested,
                        // through the localized prompt, before any pressure is set for it.
                        DispatcherInvoke(new Action(() =>
                        {
                            ACalMessageBox.ShowInfo(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PRESSURESCANNER_SWITCHGASPATH"), CurrentProfile.Range));
                        }));
                        // From the second group on, the reference decimals are carried over by
                        // total digit count. For example, with 3 decimals and a previous upper
                        // limit of 100, GetIntegerPartDigitCount gives 3, so oldDigit is 6. The
                        // new range's GetRoundDigits(6) result becomes the decimal count, clamped
                        // at 0.
                        if (subProfileIndex > 0)
                        {
                            int oldDigit = PressureReferenceDigitDecimals + GetIntegerPartDigitCount(profile.SubRangeProfiles[subProfileIndex - 1].Range.Up.P);

                            int newDigit = CurrentProfile.Range.GetRoundDigits(oldDigit);
                            PressureReferenceDigitDecimals = newDigit >= 0 ? newDigit : 0;
                        }
                        // With the match-reference rounding method, each station's data for this
                        // group records the decimal count in use, and stored reference strings are
                        // rounded to it.
                        if (GlobalParam.Instance.PressureScanner.ReferenceValueRoundMehtod == ReferenceValueRoundingMethod.MatchTheDigitCountOfTheReference)
                        {
                            foreach (PressureScannerStationViewModel station in TestProgramStations)
                            {
                                (station.UUTPanel.UUTTestData as JJF329_2022_TestData).TestDataGroup[subProfileIndex].ReferenceDecimalDigits
                                    = PressureReferenceDigitDecimals;
                            }
                        }

                        // A real pressure controller is switched to the group's sensor type and
                        // unit. Each failed step shows its own error and calls StopCalibration.
                        if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                        {
                            IPressureController pressureController = (WorkingPressureController.CommInstance as IPressureController);
                            if (!pressureController.SetPressureType(channelGroup.PressureSensorType))
                            {
                                DispatcherInvoke(new Action(() =>
                                {
                                    ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_CONTROLORPRESSURETYPESETERROR");
                                }));
                                StopCalibration();
                            }
                            if (!pressureController.SetPressureControllerUnit(channelGroup.InputSignalUnitObject.Name))
                            {
                                DispatcherInvoke(new Action(() =>
                                {
                                    ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_CONTROLORUNITSETERROR");
                                }));
                                StopCalibration();
                            }

                        }
                        // A real reference gauge is switched to the group's unit so its readings
                        // share the controller's unit.
                        if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                        {
                            (WorkingReference.CommInstance as IPressureGauge).SetPressureUnit(channelGroup.InputSignalUnitObject.Name);
                        }


                        // Exercise cycles run over this group's range, with a pause or stop check
                        // after each cycle.
                        if (CalibrationProfile.EnableExercise)
                        {
                            for (int i = 0; i < CalibrationProfile.ExerciseCount; i++)
                            {
                                ExerciseCalibration(CurrentProfile.Range);
                                if (ProgramStatus == TestProgramStatus.Pausing)
                                {
                                    SetPauseStatus();
                                }
                                if (ProgramStatus == TestProgramStatus.Stopping)
                                {
                                    return;
                                }
                            }
                        }
                        // The group's cycles run with its index, so data goes to
                        // TestDataGroup[subProfileIndex]. Afterwards the input panel is closed and
                        // the system vented before the next group's range prompt.
                        SubCalibrationProcess(profile.SubRangeProfiles[subProfileIndex], subProfileIndex);
                        IsOpenDataInputPanel = false;
                        Vent();
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            SetPauseStatus();
                        }
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    // Single-group scanners run the whole profile as group 0.
                    CurrentProfile = profile;
                    SubCalibrationProcess(profile, 0);
                }

                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                }
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return;
                }
                // Reached only when no check returned early, so finish dates and the Finished
                // status are written only for a completed run.
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    UUTTestPanels[i].UUTTestData.FinishTestDate = DateTime.Now;
                }
                ProgramStatus = TestProgramStatus.Finished;
            }
            catch (UserException)
            {
            }
            catch (Exception ex)
            {
                // UserException is swallowed silently in the catch above. Other exceptions are
                // logged only when the run was not already finished, stopped or stopping, so
                // errors raised while a stop is under way are not logged.
                if (this.ProgramStatus != TestProgramStatus.Finished && this.ProgramStatus != TestProgramStatus.Stopped
                    && ProgramStatus != TestProgramStatus.Stopping)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
            
        }

        /// <summary>
        /// Runs every cycle of one profile and stores results under groupIndex. CycleIndex is
        /// 1-based to match the stored CycleNumber. PointIndex is reset to -1 before each cycle,
        /// and each cycle covers all points from 0 to Count−1.
        /// </summary>
        private void SubCalibrationProcess(PressureCalibrationProfile profile, int groupIndex)
        {
            CycleCount = profile.Cycles;
            // Setting PointCount re-raises the navigation properties, since CanCalNextPoint
            // depends on it.
            PointCount = profile.Points.Count;
            for (int i = 0; i < CycleCount; i++)
            {
                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                }
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return;
                }

                CycleIndex = i + 1;
                PointIndex = -1;

                CalibratePointsForCurrentCycle(0, profile.Points.Count - 1, profile, groupIndex);

                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                }
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Measures every point of one cycle: an ascending pass, then a descending pass. For each
        /// point it drives the controller, waits for stability or manual entry, waits for
        /// confirmation of every panel, and stores the reading. Pause, redo, previous and next
        /// change the loop counters so the same point repeats or the previous point comes next. Any
        /// Stopping status returns at once.
        /// </summary>
        private void CalibratePointsForCurrentCycle(int startPointIndex, int endpointIndex, PressureCalibrationProfile profile, int groupIndex)
        {

            if (ProgramStatus == TestProgramStatus.Pausing)
            {
                SetPauseStatus();
            }
            if (ProgramStatus == TestProgramStatus.Stopping)
            {
                return;
            }

            // virtualFlag stays true only when every panel has a connected, non-virtual scanner;
            // one missing or virtual scanner clears it. The not-stable wait below uses it to
            // decide when the input panel ends that wait.
            bool virtualFlag = true;
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                PressureScannerTestPanelViewModel testPanelViewModel = (UUTTestPanels[i] as PressureScannerTestPanelViewModel);
                if (!(testPanelViewModel.WorkingPressureScanner != null && testPanelViewModel.WorkingPressureScanner.CommInstance != null)
                     || testPanelViewModel.WorkingPressureScanner.CommInstance.IsVirtualed)
                {
                    virtualFlag = false;
                }
            }

            // A null point list ends the cycle with nothing recorded.
            ObservableCollection<CalibrationPointInfo> calibrationPoints = profile.GetPoints(startPointIndex, endpointIndex);
            if (calibrationPoints == null) return;
            TestStroke[] strokes = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };
            for (int t = 0; t < strokes.Length; t++)
            {
                TestStroke stroke = strokes[t];
                CurrStroke = stroke;
                // n counts points handled in this pass and s indexes calibrationPoints. They move
                // together, so s equals n − 1 while ascending and Count − n while descending. Redo
                // and pause undo one step; previous undoes two, so the next increment lands on the
                // earlier point.
                int n = 0;
                int s = -1;
                if (stroke == TestStroke.Desc)
                {
                    s = calibrationPoints.Count;
                }
                while (++n <= calibrationPoints.Count)
                {
                    if (stroke == TestStroke.Asc)
                    {
                        s += 1;
                        // While ascending, s stays within 0..Count−1, so the next flag is true
                        // inside the loop and the previous flag is true from the second point on.
                        _CanCalPreviousPoint = (s > 0);
                        _CanCalNextPoint = (s < calibrationPoints.Count);
                    }
                    else
                    {
                        s += -1;
                        // While descending, s runs from Count−1 down to 0. Previous is offered
                        // once past the top point, and next stays true inside the loop.
                        _CanCalPreviousPoint = (s < calibrationPoints.Count - 1);
                        _CanCalNextPoint = (s >= 0);
                    }

                    if (stroke == TestStroke.Asc)
                    {
                        // Ascending points are numbered from startPointIndex;
                        // SubCalibrationProcess passes 0.
                        PointIndex = startPointIndex + s;
                    }
                    else
                    {
                        // Descending points get the indices after the ascending ones, walked
                        // top-down. With 5 points, s=4 (the top) gives PointIndex 5 and s=0 gives
                        // PointIndex 9, so each descending record follows the ascending ones.
                        PointIndex = calibrationPoints.Count + (calibrationPoints.Count - 1 - s);
                    }

                    // The first descending point is the top point just measured while ascending,
                    // so it is not measured again. This applies unless an over-pressure profile
                    // has a non-negative top point, or the user is stepping back. Its ascending
                    // record (PointIndex − 1, e.g. 4 of 5 points) is copied into the descending
                    // record, computed and stamped, and the loop moves on.
                    if (stroke == TestStroke.Desc && n == 1 && (!CalibrationProfile.IsOverPressure || calibrationPoints[s].SetPoint < 0) &&
                        ProgramStatus != TestProgramStatus.CalPreviousPoint)
                    {
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            // GetSingleSetPointData maps the 0-based index to the 1-based
                            // SequenceNumber within the current cycle.
                            PressureScannerSetPointData referenceBackwardSPData = GetSingleSetPointData((UUTTestPanels[i].UUTTestData as JJF329_2022_TestData).TestDataGroup[groupIndex], PointIndex - 1, CycleIndex);
                            PressureScannerSetPointData backwardSPData = GetSingleSetPointData((UUTTestPanels[i].UUTTestData as JJF329_2022_TestData).TestDataGroup[groupIndex], PointIndex, CycleIndex);
                            backwardSPData.RefValue = referenceBackwardSPData.RefValue;
                            backwardSPData.RefValueString = referenceBackwardSPData.RefValueString;
                            backwardSPData.UUTData = referenceBackwardSPData.UUTData;
                            backwardSPData.AssignmentData();
                            backwardSPData.Calculate();
                            backwardSPData.FinishTestDate = DateTime.Now;
                        }
                        continue;
                    }

                    // Decides whether the manual input panel is closed for this point. Without
                    // reference stability judging, a real controller closes it. Failing that, a
                    // real reference closes it only if every panel has a connected real scanner,
                    // which is what allIsVirtualed tracks despite its name.
                    if (!CalibrationProfile.IsReferenceJudgeStable)
                    {
                        if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                        {
                            IsOpenDataInputPanel = false;
                        }
                        else if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                        {
                            bool allIsVirtualed = true;
                            for (int i = 0; i < UUTTestPanels.Count; i++)
                            {
                                PressureScannerTestPanelViewModel testPanelViewModel = (UUTTestPanels[i] as PressureScannerTestPanelViewModel);
                                if (!(testPanelViewModel.WorkingPressureScanner != null && testPanelViewModel.WorkingPressureScanner.CommInstance != null)
                                     || testPanelViewModel.WorkingPressureScanner.CommInstance.IsVirtualed)
                                {
                                    allIsVirtualed = false;
                                    break;
                                }
                            }
                            if (allIsVirtualed)
                                IsOpenDataInputPanel = false;
                        }
                    }
                    else
                    {
                        // With reference stability judging, a real reference gauge is enough to
                        // close the panel.
                        if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                        {
                            IsOpenDataInputPanel = false;
                        }
                    }

                    


                    //清除上一次对控与修改压控点的标志
                    PressureControllerControlState = false;
                    PressureControllerStableState = false;

                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }

                    // The status goes back to Calibrating for the new point, so commands issued
                    // for the previous point are not carried over.
                    ProgramStatus = TestProgramStatus.Calibrating;

                    CurrentSetPoint = calibrationPoints[s];
                    // The manual control panel is preloaded with the set point plus the configured
                    // offset, but kept hidden.
                    ManualControlPressureValue = (CurrentSetPoint.SetPoint + ManualControlPressureDiff);
                    IsShowManualControlPressurePanel = false;
                    testPointCount = 0;

                    // Every panel loses its confirmation and shows the set point as its default
                    // value. The value is written to the debug log per panel index.
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        UUTTestPanels[i].IsConfirmUUTValue = false;
                        (UUTTestPanels[i] as PressureScannerTestPanelViewModel).UUTValue = CurrentSetPoint.SetPoint;
                        Cal2Logger.Instance.Debug(string.Format("{0}={1}", i, UUTTestPanels[i].UUTValue));
                    }

                    // Each panel's group data selects this point's record for display. Start and
                    // finish dates are reset only on the ascending pass.
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        (UUTTestPanels[i].UUTTestData as JJF329_2022_TestData).TestDataGroup[groupIndex].SelectedPressureSetPointData = GetSingleSetPointData((UUTTestPanels[i].UUTTestData as JJF329_2022_TestData).TestDataGroup[groupIndex], PointIndex, CycleIndex);
                        if (stroke == TestStroke.Asc)
                        {
                            (UUTTestPanels[i].UUTTestData as JJF329_2022_TestData).TestDataGroup[groupIndex].SelectedPressureSetPointData.StartTestDate = DateTime.Now;
                            (UUTTestPanels[i].UUTTestData as JJF329_2022_TestData).TestDataGroup[groupIndex].SelectedPressureSetPointData.FinishTestDate = null;
                        }
                    }

                    // Device selection for this set point comes first. With a virtual reference,
                    // the reference reading is simulated as exactly the set point.
                    GetWorkingSolutionDevice(CurrentSetPoint);
                    if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                    {
                        RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);
                    }

                    // A pause here undoes one step of s and n, so after resuming the same point is
                    // started again. For example, an ascending s=2, n=3 becomes 1, 2 and the next
                    // iteration returns to 2, 3.
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        if (stroke == TestStroke.Asc) s -= 1; else s += 1;
                        n -= 1;
                        continue;
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }

                    // A real controller is commanded to the set point in the profile range unit,
                    // then read back.
                    if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                    {
                        Pressure pressure = new Pressure(CurrentSetPoint.SetPoint, profile.Range.Unit.Name);
                        try
                        {
                            SetTargetPressure(pressure);
                        }
                        catch (PressureControllerSetPressureException ex)
                        {
                            // A set point outside the controller's range lets the operator choose.
                            // Yes skips to the next point and leaves this point's record
                            // unmeasured. Any other answer ends the cycle method. Other controller
                            // exceptions are rethrown to CalibrationProcess.
                            if (ex.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange)
                            {
                                MessageBoxResult result = MessageBoxResult.None;
                                DispatcherInvoke(new Action(() =>
                                {
                                    string message = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                                    result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
                                }));
                                if (result == MessageBoxResult.Yes)
                                {
                                    continue;
                                }
                                else
                                {
                                    return;
                                }
                            }
                            else throw ex;
                        }

                        // One second after the command, a live reading is taken. Its current
                        // pressure is converted to the profile unit so later comparisons use one
                        // unit.
                        System.Threading.Thread.Sleep(1000);
                        PressureControllerMeasureValue pressureControllerMeasureValue
                            = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                        pressureControllerMeasureValue.CurrentPressure = new Pressure(
                            UnitConverter.TransferUnit(pressureControllerMeasureValue.CurrentPressure.P, pressureControllerMeasureValue.CurrentPressure.Unit, profile.Range.Unit),
                             profile.Range.Unit.Name);
                        RealControllerValue = pressureControllerMeasureValue;
                    }

                    // Tolerance per panel is the group's input span times its tolerance level in
                    // percent. For example, 0–100 with level 0.5 gives 0.5. The smallest value
                    // drives reference stability judging and the largest is passed to the
                    // closeness check. currentRange ends as the last panel's group range.
                    double minTolerance = double.NaN;
                    double maxTolerance = double.NaN;
                    PressureRange currentRange = PressureRange.Empty;
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        PressureScannerChannelGroup scannerInfo = (UUTTestPanels[i].UUTTestData as JJF329_2022_TestData).TestDataGroup[groupIndex].ChannelGroupInfo;
                        currentRange = scannerInfo.RangeObject;
                        double tolerance = Math.Abs(scannerInfo.InputSignalURV.Value - scannerInfo.InputSignalLRV.Value) *
                                           scannerInfo.ToleranceLevelSelectedItem * 0.01;
                        if (double.IsNaN(minTolerance) || minTolerance > tolerance)
                            minTolerance = tolerance;
                        if (double.IsNaN(maxTolerance) || maxTolerance < tolerance)
                            maxTolerance = tolerance;
                    }

                    //是否需要等待控制稳定/参考表稳定标志
                    bool delayIsNotOK;
                    // Repeats the stability wait when the delay after stability saw the controller
                    // become unstable again.
                    do
                    {
                        if (!CalibrationProfile.IsReferenceJudgeStable)
                        {
                            // Controller-judged stability polls every 0.1 s. Each stable,
                            // fault-free reading adds to times and an unstable one resets it to 0,
                            // so the wait ends on the third consecutive stable reading. Fault
                            // readings leave the count as it is. Pause, redo, previous, next or
                            // collect end the wait at once.
                            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                int times = 0;
                                while (true)
                                {
                                    if (ProgramStatus == TestProgramStatus.Stopping)
                                    {
                                        return;
                                    }

                                    if (this.ProgramStatus != TestProgramStatus.Pausing &&
                                        this.ProgramStatus != TestProgramStatus.RedoCalCurrentPoint &&
                                        this.ProgramStatus != TestProgramStatus.CalPreviousPoint &&
                                        this.ProgramStatus != TestProgramStatus.CalNextPoint && this.ProgramStatus != TestProgramStatus.CollectingData)
                                    {
                                        DispatcherSleeper.Sleep(0.1);
                                        if (RealControllerValue == null)
                                        {
                                            continue;

                                        }
                                        if (!RealControllerValue.IsFault)
                                        {
                                            if (RealControllerValue.ControlMode == PressureControlMode.Control ||
                                                RealControllerValue.ControlMode == PressureControlMode.Control)
                                                PressureControllerControlState = true;

                                            if (!RealControllerValue.StableState)
                                                times = 0;
                                            else
                                                times++;

                                            PressureControllerStableState = RealControllerValue.StableState;

                                        }
                                        if (RealControllerValue != null && RealControllerValue.StableState && times >= 3)
                                        {
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Reference-judged stability uses a fresh DataCollector whose
                            // tolerance is the range span times StabilityParameter in percent. For
                            // example, a span of 100 with parameter 0.1 gives 0.1, bounded by the
                            // profile's sample count and collection time. The wait ends when the
                            // reference is stable and close to the set point. It also loops while
                            // RealControllerValue is null, so controller data is needed here too.
                            if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                            {
                                double referenceMaxTolerance = currentRange.GetSpan() * (CalibrationProfile.StabilityParameter * 0.01);
                                BalanceInstance = new DataCollector(referenceMaxTolerance, CalibrationProfile.LimitDataSize, new TimeSpan(0, 0, CalibrationProfile.LimitCollectionTime));
                                while (true)
                                {
                                    if (ProgramStatus == TestProgramStatus.Stopping)
                                    {
                                        return;
                                    }

                                    if (this.ProgramStatus != TestProgramStatus.Pausing &&
                                        this.ProgramStatus != TestProgramStatus.RedoCalCurrentPoint &&
                                        this.ProgramStatus != TestProgramStatus.CalPreviousPoint &&
                                        this.ProgramStatus != TestProgramStatus.CalNextPoint && this.ProgramStatus != TestProgramStatus.CollectingData)
                                    {
                                        DispatcherSleeper.Sleep(0.1);
                                        if (RealControllerValue == null)
                                        {
                                            continue;

                                        }
                                        if (!RealControllerValue.IsFault)
                                        {
                                            if (RealControllerValue.ControlMode == PressureControlMode.Control ||
                                                RealControllerValue.ControlMode == PressureControlMode.Control)
                                                PressureControllerControlState = true;
                                            PressureControllerStableState = IsStableByReferenceJudge(minTolerance);
                                        }

                                        if (PressureControllerStableState && RealControllerValue != null)
                                        {
                                            if (IsReferencePressureCloseToCurrentSetPoint(maxTolerance))
                                            {
                                                break;
                                            }
                                        }

                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }

                        // The delay after stability applies only in controller-judged mode. With a
                        // delay of 0 or less, pending UI events are just processed once.
                        delayIsNotOK = false;
                        if (PressureControllerStableState)
                        {
                            if (!CalibrationProfile.IsReferenceJudgeStable)
                            {
                                if (GlobalParam.Instance.DelayAfterStablity <= 0)
                                {
                                    System.Threading.Thread.Sleep(0);
                                    DispatcherExtensions.DoEvents(Dispatcher.CurrentDispatcher);
                                }
                                else
                                {
                                    // Waits DelayAfterStablity seconds, polling about every 30 ms.
                                    // If the controller turns unstable partway, for example at 3 s
                                    // of a 5 s delay, delayIsNotOK sends the do-while back to the
                                    // stability wait.
                                    var startTime = DateTime.Now;
                                    while (true)
                                    {
                                        if (ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return;
                                        }

                                        if (this.ProgramStatus != TestProgramStatus.Pausing &&
                                            this.ProgramStatus != TestProgramStatus.RedoCalCurrentPoint &&
                                            this.ProgramStatus != TestProgramStatus.CalPreviousPoint &&
                                            this.ProgramStatus != TestProgramStatus.CalNextPoint && this.ProgramStatus != TestProgramStatus.CollectingData)
                                        {
                                            System.Threading.Thread.Sleep(0);
                                            System.Threading.Thread.Sleep(30);
                                            DispatcherExtensions.DoEvents(Dispatcher.CurrentDispatcher);

                                            if (!RealControllerValue.StableState)
                                            {
                                                delayIsNotOK = true;
                                                PressureControllerStableState = RealControllerValue.StableState;
                                                break;
                                            }

                                            var time = DateTime.Now - startTime;
                                            if (time.TotalSeconds >= GlobalParam.Instance.DelayAfterStablity)
                                            {
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }

                                }
                            }

                        }
                        else
                        {
                            // Reached when stability was never reached, e.g. without a real device
                            // or after a user command. Polls every 0.2 s until manual entry can
                            // proceed. With the recognizer disabled, the wait ends when all
                            // scanners are real and the input panel is open, or when the device
                            // that judges stability is missing or virtual. With the recognizer
                            // enabled, only a status change ends it.
                            while (true)
                            {
                                if (ProgramStatus == TestProgramStatus.Stopping)
                                {
                                    return;
                                }

                                if (this.ProgramStatus != TestProgramStatus.Pausing &&
                                    this.ProgramStatus != TestProgramStatus.RedoCalCurrentPoint &&
                                    this.ProgramStatus != TestProgramStatus.CalPreviousPoint &&
                                    this.ProgramStatus != TestProgramStatus.CalNextPoint && this.ProgramStatus != TestProgramStatus.CollectingData)
                                {
                                    if (!EnabledInstrumentReconginer)
                                    {
                                        if (virtualFlag == true)
                                        {
                                            if (IsOpenDataInputPanel)
                                            {
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            if (!CalibrationProfile.IsReferenceJudgeStable)
                                            {
                                                if (!(WorkingPressureController != null && WorkingPressureController.CommInstance != null) || WorkingPressureController.CommInstance.IsVirtualed)
                                                {
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                if (!(WorkingReference != null && WorkingReference.CommInstance != null) || WorkingReference.CommInstance.IsVirtualed)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    DispatcherSleeper.Sleep(0.2);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }

                    } while (delayIsNotOK);

                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }

                    // Pause or redo during the wait repeats the current point.
                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                    {
                        if (stroke == TestStroke.Asc) s -= 1; else s += 1;
                        n -= 1;
                        continue;
                    }

                    // Next needs no counter change here; it falls through to data collection for
                    // this point.
                    if (ProgramStatus == TestProgramStatus.CalNextPoint)
                    {
                    }
                    else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                    {
                        // Previous steps back two so the loop's increment lands on the earlier
                        // point. For example, ascending s=3, n=4 becomes 1, 2 and then 2, 3. At
                        // the first point of the pass the counters stay and collection goes on.
                        if (stroke == TestStroke.Asc)
                        {
                            if (s > 0) { s -= 2; n -= 2; continue; }
                        }
                        else
                        {
                            if (s < calibrationPoints.Count - 1) { s += 2; n -= 2; continue; }
                        }
                    }

                    // Confirmations are cleared unless the user already asked to collect during
                    // the wait.
                    if (ProgramStatus != TestProgramStatus.CollectingData)
                    {
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            UUTTestPanels[i].IsConfirmUUTValue = false;
                        }
                    }
                    ProgramStatus = TestProgramStatus.CollectingData;

                    // At the zero point of the descending pass, IsZero runs before collection when
                    // the recognizer is disabled.
                    if (stroke == TestStroke.Desc && CurrentSetPoint?.SetPoint == 0 && !EnabledInstrumentReconginer)
                    {
                        IsZero();
                    }

                    // Real scanners confirm at once. Virtual ones get every live channel preset to
                    // the set point and clear allIsReal, which later opens the manual input panel.
                    bool allIsReal = true;
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {

                        PressureScannerTestPanelViewModel pressureScannerTestPanelViewModel = (UUTTestPanels[i] as PressureScannerTestPanelViewModel);
                        PressureScannerSetPointData singleSetPointData = GetSingleSetPointData((UUTTestPanels[i].UUTTestData as JJF329_2022_TestData).TestDataGroup[groupIndex], PointIndex, CycleIndex);

                        if (pressureScannerTestPanelViewModel.WorkingPressureScanner != null && pressureScannerTestPanelViewModel.WorkingPressureScanner.CommInstance != null && !pressureScannerTestPanelViewModel.WorkingPressureScanner.CommInstance.IsVirtualed)
                        {
                            pressureScannerTestPanelViewModel.IsConfirmUUTValue = true;
                        }
                        else
                        {
                            if (pressureScannerTestPanelViewModel.ChannelLiveData != null)
                            {
                                foreach (PressureScannerChannelLiveData liveData in pressureScannerTestPanelViewModel.ChannelLiveData)
                                {
                                    liveData.ChannelValue = CurrentSetPoint.SetPoint;
                                }
                            }
                            allIsReal = false;
                        }

                        if (stroke == TestStroke.Asc || stroke == TestStroke.Desc)
                        {
                            // With a virtual reference, the first panel's record supplies the
                            // reference pressure: its stored value if the point was measured
                            // before, else the set point.
                            if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                            {
                                if (i == 0)
                                {
                                    RealReferencePressure = !double.IsNaN(singleSetPointData.RefValue) ? new Pressure(singleSetPointData.RefValue, CurrentSetPoint.Unit) : new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);
                                }
                            }

                            // When a virtual or missing scanner revisits a point whose channels
                            // all hold values, the live channels are refilled from the recorded
                            // values by channel number, so earlier entries reappear.
                            if (singleSetPointData.UUTData != null && singleSetPointData.UUTData.All(channelData => !double.IsNaN(channelData.UUTValue)) &&
                                pressureScannerTestPanelViewModel.ChannelLiveData != null
                                && (!(pressureScannerTestPanelViewModel.WorkingPressureScanner != null && pressureScannerTestPanelViewModel.WorkingPressureScanner.CommInstance != null)
                                || pressureScannerTestPanelViewModel.WorkingPressureScanner.CommInstance.IsVirtualed))
                            {
                                foreach (PressureScannerChannelLiveData item in pressureScannerTestPanelViewModel.ChannelLiveData)
                                {
                                    PressureScannerChannelData data = singleSetPointData.UUTData.FirstOrDefault(d => d.ChannelNumber == item.ChannelNumber);
                                    if (data != null)
                                    {
                                        item.ChannelValue = data.UUTValue;
                                    }
                                }
                            }
                        }
                    }
                    // Any panel needing manual values gets the input panel initialized and opened.
                    if (!allIsReal)
                    {
                        InitDataInputPanel();
                        IsOpenDataInputPanel = true;
                    }
                    bool allHasValue = true;
                    // Polls every 0.2 s until every panel confirms its value, while keeping the
                    // control and stability indicators current. CollectingData is not an exit
                    // status here, since it is the status during this wait. Pause, redo, previous
                    // and next end it, and Stopping returns.
                    do
                    {
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }

                        if (this.ProgramStatus != TestProgramStatus.Pausing &&
                            this.ProgramStatus != TestProgramStatus.RedoCalCurrentPoint &&
                            this.ProgramStatus != TestProgramStatus.CalPreviousPoint && this.ProgramStatus != TestProgramStatus.CalNextPoint)
                        {
                            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                if (RealControllerValue != null && !RealControllerValue.IsFault)
                                {
                                    if (RealControllerValue.ControlMode == PressureControlMode.Control)
                                        PressureControllerControlState = true;
                                }
                            }

                            if (!CalibrationProfile.IsReferenceJudgeStable)
                            {
                                if (RealControllerValue != null)
                                    PressureControllerStableState = RealControllerValue.StableState;
                            }
                            else
                            {
                                if (BalanceInstance != null)
                                    PressureControllerStableState = IsStableByReferenceJudge(minTolerance);
                            }

                            DispatcherSleeper.Sleep(0.2);
                            allHasValue = true;
                            for (int i = 0; i < UUTTestPanels.Count; i++)
                            {
                                if (!UUTTestPanels[i].IsConfirmUUTValue)
                                {
                                    allHasValue = false;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            break;
                        }
                    } while (!allHasValue);

                    // Get real env value
                    GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);

                    // After collection, pause or redo repeats the point without storing anything.
                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                    {
                        if (stroke == TestStroke.Asc) s -= 1; else s += 1;
                        n -= 1;
                        continue;
                    }
                    // Next confirms real panels and fills virtual ones with the set point before
                    // storing. Previous steps back two as before, without storing this point.
                    if (ProgramStatus == TestProgramStatus.CalNextPoint)
                    {
                        GoNextPointConfirmDataInput(stroke);
                    }
                    else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                    {
                        if (stroke == TestStroke.Asc)
                        {
                            if (s > 0) { s -= 2; n -= 2; continue; }
                        }
                        else
                        {
                            if (s < calibrationPoints.Count - 1) { s += 2; n -= 2; continue; }
                        }
                    }
                    // Stores the point for each panel. The reference value comes from the current
                    // reference pressure, rounded to the reference decimals. Each channel's value
                    // is copied from the matching live channel only when that channel is marked
                    // for calibration, then rounded to the UUT decimals. Channels without a match
                    // keep their old value. AssignmentData and Calculate then derive the results.
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        PressureScannerSetPointData singleSetPointData = GetSingleSetPointData((UUTTestPanels[i].UUTTestData as JJF329_2022_TestData).TestDataGroup[groupIndex], PointIndex, CycleIndex);

                        if (stroke == TestStroke.Asc || stroke == TestStroke.Desc)
                        {
                            singleSetPointData.RefValue = RealReferencePressure.P;
                            singleSetPointData.RefValueString = DecimalDigitsRound.Round(singleSetPointData.RefValue, singleSetPointData.TestData.ReferenceDecimalDigits);
                            foreach (PressureScannerChannelData item in singleSetPointData.UUTData)
                            {
                                PressureScannerChannelLiveData pressureScannerChannelLiveData = (UUTTestPanels[i] as PressureScannerTestPanelViewModel)?.ChannelLiveData.FirstOrDefault(c => c.ChannelNumber == item.ChannelNumber && c.IsCal);
                                if (pressureScannerChannelLiveData != null)
                                {
                                    item.UUTValue = pressureScannerChannelLiveData.ChannelValue;
                                    item.UUTValueString = DecimalDigitsRound.Round(item.UUTValue, singleSetPointData.TestData.UUTDecimalDigits);
                                }
                            }

                        }
                        singleSetPointData.AssignmentData();
                        singleSetPointData.Calculate();
                        singleSetPointData.FinishTestDate = DateTime.Now;
                    }

                    // After an ascending point for which the profile requires a JJG over-pressure
                    // step, over-pressure runs. A pause or redo triggered during it rolls progress
                    // back one step, so the point is redone on resume.
                    if (stroke == TestStroke.Asc && profile.RequiredExecuteOverPressureOfJJG(PointIndex))
                    {
                        OverPressureInfo overPressureInfo = ExecuteOverPressure();
                        // 自动超压后暂停 进度回滚一步 结束暂停时再次检测更新
                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (stroke == TestStroke.Asc) s -= 1; else s += 1;
                            n -= 1;
                        }
                        else
                        {
                            if (ProgramStatus == TestProgramStatus.CalNextPoint)
                            {

                            }
                            else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                            {
                                if (stroke == TestStroke.Asc)
                                {
                                    if (s > 0) { s -= 2; n -= 2; continue; }
                                }
                                else
                                {
                                    if (s < calibrationPoints.Count - 1) { s += 2; n -= 2; continue; }
                                }
                            }
                            // Only automatic over-pressure results are recorded. The same info
                            // object is appended to every panel's group record list, which is
                            // created on first use.
                            if (overPressureInfo != null && overPressureInfo.IsAutoOverPressure)
                            {
                                for (int i = 0; i < UUTTestPanels.Count; i++)
                                {
                                    JJF329_2022_Inner_TestData jjg875Data = (UUTTestPanels[i].UUTTestData as JJF329_2022_TestData).TestDataGroup[groupIndex];
                                    if (jjg875Data.OverPressureRecord == null)
                                        jjg875Data.OverPressureRecord = new List<OverPressureInfo>();

                                    jjg875Data.OverPressureRecord.Add(overPressureInfo);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears start, finish and elapsed-time values on every set point of every group. Data
        /// with a null group list is left as is.
        /// </summary>
        protected void InitializeSetPointTestTime(TestDataBase td)
        {
            JJF329_2022_TestData minfoTd = td as JJF329_2022_TestData;
            if (minfoTd.TestDataGroup!=null)
            {
                foreach (var item in minfoTd.TestDataGroup)
                {
                    // All with a lambda that always returns true visits every element; it is used
                    // here only for its side effect.
                    item.PressureData.All(spData => {
                        spData.StartTestDate = spData.FinishTestDate = null;
                        spData.TestElapsedTime = "";
                        return true;
                    });
                }
            }
        }

        /// <summary>
        /// Looks up a record by 1-based sequence number and cycle. For example, index 5 in cycle 2
        /// matches SequenceNumber 6, CycleNumber 2, and null comes back when nothing matches.
        /// </summary>
        protected PressureScannerSetPointData GetSingleSetPointData(TestDataBase td, int setPointIndex,
            int cycleIndex)
        {
            PressureScannerSetPointData spData =
                (td as JJF329_2022_Inner_TestData).PressureData.FirstOrDefault(s => s.SequenceNumber == setPointIndex + 1 && s.CycleNumber == cycleIndex);
            return spData;
        }

        /// <summary>
        /// Confirms real scanners and gives virtual ones the set point as their value.
        /// ConfirmDataInput(true) then runs the base confirmation, so a skipped point still gets a
        /// value.
        /// </summary>
        private void GoNextPointConfirmDataInput(TestStroke currStroke)
        {
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                PressureScannerTestPanelViewModel pressureScannerTestPanelViewModel = (UUTTestPanels[i] as PressureScannerTestPanelViewModel);
                if (pressureScannerTestPanelViewModel.WorkingPressureScanner != null && pressureScannerTestPanelViewModel.WorkingPressureScanner.CommInstance != null
                    && !pressureScannerTestPanelViewModel.WorkingPressureScanner.CommInstance.IsVirtualed)
                {
                    pressureScannerTestPanelViewModel.IsConfirmUUTValue = true;
                }
                else
                {
                    (UUTTestPanels[i] as PressureScannerTestPanelViewModel).UUTValue = CurrentSetPoint.SetPoint;
                }
            }
            ConfirmDataInput(true);
        }

        /// <summary>
        /// JJF329 data is converted first so the base builds and saves the record from converted
        /// data.
        /// </summary>
        public override bool BuildAndSaveCalibrationRecord(ObservableCollection<UUTTestPanelViewModelBase> uutTestPanels, bool isOnlyBuild, bool isNormalFinish = false)
        {
            foreach (var item in uutTestPanels)
            {
                if (item.UUTTestData is JJF329_2022_TestData)
                {
                    (item.UUTTestData as JJF329_2022_TestData).TestDataConverter();
                }
            }
            return base.BuildAndSaveCalibrationRecord(uutTestPanels,isOnlyBuild,isNormalFinish);
        }

        /// <summary>
        /// The extra reference reading for this program is the first station's push valve pressure.
        /// </summary>
        public override void ReadReferenceMoreLiveData()
        {
            if (TestProgramStations?.Count > 0)
            {
                (TestProgramStations[0] as PressureScannerStationViewModel).GetCurrentPushValvePressure();
            }
        }

        // 根据压力表量程判断参考表实时是否接近当前点
        public override bool IsReferencePressureCloseToCurrentSetPoint(double maxTolerance)
        {
            // The first panel's gauge range is the fallback; during a run the current sub-range
            // wins. Negative set points use the separate negative percentage when that option is
            // on. For example, a span of 100 with parameter 0.05 gives a tolerance of 0.05, so a
            // reference of 50.03 at set point 50 counts as close. Without a set point or reference
            // reading the result is false.
            PressureRange range = (UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;
            if (CurrentProfile != null)
            {
                range = CurrentProfile.Range;
            }
            if (CurrentSetPoint != null && RealReferencePressure != null)
            {
                Pressure pressure = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);
                var tolerance = CalibrationProfile.AllowDeviationParameter * 0.01 * range.GetSpan();
                if (CalibrationProfile.IsEnableNegativeAllowDeviationParameter && CurrentSetPoint.SetPoint < 0)
                {
                    tolerance = CalibrationProfile.NegativeAllowDeviationParameter * 0.01 * range.GetSpan();
                }
                return Math.Abs((pressure - RealReferencePressure).P) <= tolerance;
            }
            return false;
        }

        public override void ExerciseCalibration()
        {
            // In multi-group mode the parameterless exercise does nothing, because
            // CalibrationProcess exercises each group through the range overload instead.
            PressureScannerInfo pressureScannerInfo = (UUTTestPanels?.FirstOrDefault()?.UUTInfo as PressureScannerInfo);
            if (pressureScannerInfo?.PressureScannerExtendInfo != null && pressureScannerInfo.PressureScannerExtendInfo.IsMultiGroup)
            {
            }
            else
            {
                base.ExerciseCalibration();
            }
        }

        public override void ExerciseCalibration(PressureRange range)
        {
            base.ExerciseCalibration(range);
        }

        public override void GenerateVerificationPoints()
        {
            PressureScannerInfo pressureScannerInfo = (UUTTestPanels?.FirstOrDefault()?.UUTInfo as PressureScannerInfo);
            // Multi-group exercise points come from the current sub-range and are built on the UI
            // thread. Nothing is generated while CurrentProfile is null.
            if (pressureScannerInfo?.PressureScannerExtendInfo != null && pressureScannerInfo.PressureScannerExtendInfo.IsMultiGroup)
            {
                if (CurrentProfile != null)
                {
                    DispatcherInvoke(new Action(() =>
                    {
                        ExercisePoints = new ObservableCollection<CalibrationPointInfo>();
                        // The exercise order follows the range type: upper then lower for a positive
                        // range, lower then upper for a negative range. A compound range ends at zero.
                        if (CurrentProfile.Range.RangeType == PressureRangeType.Positive)
                        {
                            ExercisePoints.Add(new CalibrationPointInfo(CurrentProfile.Range.Up));
                            ExercisePoints.Add(new CalibrationPointInfo(CurrentProfile.Range.Down));
                        }
                        else if (CurrentProfile.Range.RangeType == PressureRangeType.Negative)
                        {
                            ExercisePoints.Add(new CalibrationPointInfo(CurrentProfile.Range.Down));
                            ExercisePoints.Add(new CalibrationPointInfo(CurrentProfile.Range.Up));
                        }
                        else
                        {
                            ExercisePoints.Add(new CalibrationPointInfo(CurrentProfile.Range.Down));
                            ExercisePoints.Add(new CalibrationPointInfo(CurrentProfile.Range.Up));
                            ExercisePoints.Add(new CalibrationPointInfo(new Pressure(0, CurrentProfile.Range.Unit.Name)));
                        }
                    }));
                }
            }
            else
            {
                base.GenerateVerificationPoints();
            }
        }

        /// <summary>
        /// The base set point update is replaced with no action, so profile set points are left as
        /// they are.
        /// </summary>
        public override void UpdateCalibrationProfileSetPoint()
        {
        }

        protected override bool ValidateDUTProfilePoints(UUTTestPanelViewModelBase dutPanel)
        {
            // Returns false when the panel is not a scanner panel, has no extended info, or is
            // multi-group without sub-range profiles. A multi-group profile passes when every
            // sub-profile exists and its point count is not zero.
            PressureScannerTestPanelViewModel scannerTestPanelViewModel = dutPanel as PressureScannerTestPanelViewModel;
            if (scannerTestPanelViewModel != null)
            {
                PressureScannerInfo pressureScannerInfo = scannerTestPanelViewModel.UUTInfo as PressureScannerInfo;
                if (pressureScannerInfo != null && pressureScannerInfo.PressureScannerExtendInfo != null)
                {
                    if (pressureScannerInfo.PressureScannerExtendInfo.IsMultiGroup)
                    {
                        PressureScannerCalibrationProfile profile = dutPanel.UUTInfo.DUTProfile as PressureScannerCalibrationProfile;
                        if (profile != null && profile.SubRangeProfiles != null)
                        {
                            return profile.SubRangeProfiles.All(subProfile => subProfile != null && subProfile.Points?.Count != 0);
                        }
                    }
                    else
                    {
                        return base.ValidateDUTProfilePoints(dutPanel);
                    }
                }
            }
            return false;
        }

        protected override void ValidateAndInitDUTProfileTestProgramPoints(UUTTestPanelViewModelBase dutPanel)
        {
            // Each multi-group sub-profile whose test program points are empty is filled by
            // SyncPoints. Single-group scanners use the base handling.
            PressureScannerTestPanelViewModel scannerTestPanelViewModel = dutPanel as PressureScannerTestPanelViewModel;
            if (scannerTestPanelViewModel != null)
            {
                PressureScannerInfo pressureScannerInfo = scannerTestPanelViewModel.UUTInfo as PressureScannerInfo;
                if (pressureScannerInfo != null && pressureScannerInfo.PressureScannerExtendInfo != null)
                {
                    if (pressureScannerInfo.PressureScannerExtendInfo.IsMultiGroup)
                    {
                        PressureScannerCalibrationProfile profile = dutPanel.UUTInfo.DUTProfile as PressureScannerCalibrationProfile;
                        if (profile != null && profile.SubRangeProfiles != null)
                        {
                            foreach (var subProfile in profile.SubRangeProfiles)
                            {
                                if (subProfile.TestProgramPoints?.Count == 0)
                                {
                                    subProfile.SyncPoints();
                                }
                            }
                        }
                    }
                    else
                    {
                        base.ValidateAndInitDUTProfileTestProgramPoints(dutPanel);
                    }
                }
            }
        }

        public override bool InitDUTCalibrationProfile(UUTTestPanelViewModelBase dutPanel)
        {
            // After the base prepares the profile, every station goes back to the first group page
            // with the final-result view hidden.
            bool result = base.InitDUTCalibrationProfile(dutPanel);
            if (TestProgramStations != null && TestProgramStations.Count > 0)
            {
                foreach (PressureScannerStationViewModel station in TestProgramStations)
                {
                    DispatcherInvoke(new Action(() =>
                    {
                        station.SelectedGroupDataViewIndex = 0;
                        station.IsShowFinalResultDataView = false;
                    }));
                }
            }
            return result;
        }

        public override PressureRange GetCalibrationProfilePointsPressureRange()
        {
            try
            {
                // Builds one range per sub-profile from its points' lowest and highest set points,
                // in the first point's unit. These ranges are merged into their union. For
                // example, points spanning 0–100 kPa and −50–10 kPa give −50–100 kPa.
                PressureScannerInfo pressureScannerInfo = (UUTTestPanels?.FirstOrDefault()?.UUTInfo as PressureScannerInfo);
                if (pressureScannerInfo?.PressureScannerExtendInfo != null && pressureScannerInfo.PressureScannerExtendInfo.IsMultiGroup)
                {
                    PressureScannerCalibrationProfile profile = CalibrationProfile as PressureScannerCalibrationProfile;
                    if (profile != null && profile.SubRangeProfiles != null)
                    {
                        List<PressureRange> range = profile.SubRangeProfiles.Where(sp => sp != null && sp.Points != null && sp.Points.Count > 0).Select(delegate(PressureScannerSubRangeCalibrationProfile sp)
                        {
                            ObservableCollection<CalibrationPointInfo> points = sp.Points;
                            double min = points.Min(t => t.SetPoint);
                            double max = points.Max(t => t.SetPoint);
                            string unit = points[0].Unit;
                            return new PressureRange(min, max, unit);
                        }).Where(r => r != null).ToList();
                        if (range.Count == 0)
                            return base.GetCalibrationProfilePointsPressureRange();
                        if (range.Count == 1)
                            return range[0];

                        // Later ranges are converted to the first range's unit before comparing. A
                        // range that cannot be converted is left out.
                        Unit unit1 = range[0].Unit;
                        Pressure downPressure = range[0].Down;
                        Pressure upPressure = range[0].Up;
                        for (int i = 1; i < range.Count; i++)
                        {
                            var r = range[i];
                            if (range[i].Unit != unit1)
                            {
                                r = range[i].ConvertTo(unit1);
                                if (r == null)
                                    continue;
                            }
                            if (!r.Down.IsEmpty())
                            {
                                if (r.Down < downPressure)
                                    downPressure = r.Down;
                            }
                            if (!r.Up.IsEmpty())
                            {
                                if (r.Up > upPressure)
                                    upPressure = r.Up;
                            }
                        }
                        // The base range is used when either bound is empty, when no sub-profile
                        // has points, or after a logged exception.
                        if (downPressure.IsEmpty() || upPressure.IsEmpty())
                        {
                            return base.GetCalibrationProfilePointsPressureRange();
                        }
                        return new PressureRange(downPressure, upPressure);
                    }
                }
            }
            catch (Exception ex) { Cal2Logger.Instance.Exception(ex); }
            return base.GetCalibrationProfilePointsPressureRange();
        }

        public override bool ValidateCalibrationProfilePoints()
        {
            PressureScannerInfo pressureScannerInfo = (UUTTestPanels?.FirstOrDefault()?.UUTInfo as PressureScannerInfo);
            if (pressureScannerInfo?.PressureScannerExtendInfo != null && pressureScannerInfo.PressureScannerExtendInfo.IsMultiGroup)
            {
                PressureScannerCalibrationProfile profile = CalibrationProfile as PressureScannerCalibrationProfile;
                if (profile != null && profile.SubRangeProfiles != null)
                {
                    // In multi-group mode every sub-profile needs at least one point. Otherwise
                    // the base check decides.
                    return profile.SubRangeProfiles.All(p => p.Points != null && p.Points.Count > 0);
                }
            }
            return base.ValidateCalibrationProfilePoints();
        }

        public override PressureSensorType GetDUTPressureType()
        {
            PressureScannerInfo pressureScannerInfo = (UUTTestPanels?.FirstOrDefault()?.UUTInfo as PressureScannerInfo);
            if (pressureScannerInfo?.PressureScannerExtendInfo != null && pressureScannerInfo.PressureScannerExtendInfo.IsMultiGroup)
            {
                if (pressureScannerInfo.PressureScannerExtendInfo.ChannelGroups?.Count > 0)
                {
                    // In multi-group mode the first channel group's sensor type represents the
                    // scanner.
                    return pressureScannerInfo.PressureScannerExtendInfo.ChannelGroups.FirstOrDefault().PressureSensorType;
                }
            }
            return base.GetDUTPressureType();
        }

        public override PressureRange GetDUTPressureRange()
        {
            PressureScannerInfo pressureScannerInfo = (UUTTestPanels?.FirstOrDefault()?.UUTInfo as PressureScannerInfo);
            if (pressureScannerInfo?.PressureScannerExtendInfo != null && pressureScannerInfo.PressureScannerExtendInfo.IsMultiGroup)
            {
                if (pressureScannerInfo.PressureScannerExtendInfo.ChannelGroups?.Count > 0)
                {
                    // In multi-group mode the first channel group's range represents the scanner.
                    // Range-union logic lives in the two union methods instead.
                    return pressureScannerInfo.PressureScannerExtendInfo.ChannelGroups.FirstOrDefault().RangeObject;
                }
            }
            return base.GetDUTPressureRange();
        }

        public override bool IsValidCalibrationProfile()
        {
            // A multi-group profile is valid only if it has as many sub-profiles as channel
            // groups, no empty range on either side, and sub-profile i's range equal to group i's
            // range. Each failure shows an error on the UI thread and returns false.
            PressureScannerInfo pressureScannerInfo =  (UUTTestPanels?.FirstOrDefault()?.UUTInfo as PressureScannerInfo);
            if (pressureScannerInfo?.PressureScannerExtendInfo != null && pressureScannerInfo.PressureScannerExtendInfo.IsMultiGroup)
            {
                if (UUTTestPanels == null || UUTTestPanels.Count == 0)
                {
                    DispatcherInvoke(new Action(() =>
                    {
                        ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_DUTISNULL");
                    }));
                    return false;
                }
                PressureScannerCalibrationProfile profile = CalibrationProfile as PressureScannerCalibrationProfile;
                if (pressureScannerInfo.PressureScannerExtendInfo.ChannelGroups != null && pressureScannerInfo.PressureScannerExtendInfo.ChannelGroups.Count != 0 && profile != null && profile.SubRangeProfiles != null && profile.SubRangeProfiles.Count != 0
                    && pressureScannerInfo.PressureScannerExtendInfo.ChannelGroups.Count == profile.SubRangeProfiles.Count &&
                    !profile.SubRangeProfiles.Any(p => p.Range.IsEmpty()) && !pressureScannerInfo.PressureScannerExtendInfo.ChannelGroups.Any(p => p.RangeObject.IsEmpty()))
                {
                    for (int i = 0; i < profile.SubRangeProfiles.Count; i++)
                    {
                        var subProfile = profile.SubRangeProfiles[i];
                        PressureScannerChannelGroup group = pressureScannerInfo.PressureScannerExtendInfo.ChannelGroups[i];
                        if (subProfile.Range != group.RangeObject)
                        {
                            DispatcherInvoke(new Action(() =>
                            {
                                ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_CALIBRATIONPROFILEISNULL");
                            }));
                            return false;
                        }
                    }
                    return true;
                }
                DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_CALIBRATIONPROFILEISNULL");
                }));
                return false;
            }
            else
                return base.IsValidCalibrationProfile();
        }

        public override Unit GetCurrentCalibrationProfileRangeUnit()
        {
            // During a run the current sub-range's unit is used; otherwise the base decides.
            if (CurrentProfile != null)
                return CurrentProfile.Range.Unit;
            else
                return base.GetCurrentCalibrationProfileRangeUnit();
        }

        public override bool GetCurrentCalibrationProfileIsComRange()
        {
            // During a run the current sub-range decides whether the range is compound.
            if (CurrentProfile != null)
                return CurrentProfile.IsComRange;
            else
                return base.GetCurrentCalibrationProfileIsComRange();
        }

        public override PressureRange GetProfileRangeUnionOnSolutionInit()
        {
            // Same union as GetCalibrationProfilePointsPressureRange, but built from the
            // sub-profiles' declared ranges instead of their points. Unconvertible ranges are
            // skipped and empty bounds fall back to the base.
            PressureScannerInfo pressureScannerInfo = (UUTTestPanels?.FirstOrDefault()?.UUTInfo as PressureScannerInfo);
            if (pressureScannerInfo?.PressureScannerExtendInfo != null && pressureScannerInfo.PressureScannerExtendInfo.IsMultiGroup)
            {
                PressureScannerCalibrationProfile profile = CalibrationProfile as PressureScannerCalibrationProfile;
                if (profile != null && profile.SubRangeProfiles != null)
                {
                    List<PressureRange> ranges = profile.SubRangeProfiles.Select(sp => sp.Range).Where(r => r != null).ToList();
                    if (ranges.Count == 0) return base.GetProfileRangeUnionOnSolutionInit();
                    if (ranges.Count == 1) return ranges[0];

                    Unit unit = ranges[0].Unit;
                    Pressure downPressure = ranges[0].Down;
                    Pressure upPressure = ranges[0].Up;
                    for (int i = 1; i < ranges.Count; i++)
                    {
                        var r = ranges[i];
                        if (ranges[i].Unit != unit)
                        {
                            r = ranges[i].ConvertTo(unit);
                            if (r == null)
                                continue;
                        }
                        if (!r.Down.IsEmpty())
                        {
                            if (r.Down < downPressure)
                                downPressure = r.Down;
                        }
                        if (!r.Up.IsEmpty())
                        {
                            if (r.Up > upPressure)
                                upPressure = r.Up;
                        }
                    }
                    if (downPressure.IsEmpty() || upPressure.IsEmpty())
                    {
                        return base.GetProfileRangeUnionOnSolutionInit();
                    }
                    return new PressureRange(downPressure, upPressure);
                }
            }
            return base.GetProfileRangeUnionOnSolutionInit();
        }

        protected override PressureRange GetCurrentProfileRangeOnReadReferenceLiveData()
        {
            // Live reference reading uses the current sub-range while one is set.
            if (CurrentProfile != null)
                return CurrentProfile.Range;
            else
                return base.GetCurrentProfileRangeOnReadReferenceLiveData();
        }

        public override bool ValidStationUUTInfo(out string errorMessage)
        {
            // The first failing check sets errorMessage and returns false. Panels that are not
            // scanners are not checked. Multi-group scanners need a valid, non-empty range and a
            // non-zero, non-NaN resolution in every channel group. Single-group ones need the same
            // of their own range and resolution.
            errorMessage = string.Empty;
            if (UUTTestPanels == null || UUTTestPanels.Count == 0)
            {
                errorMessage = LanguageHelper.Instance.GetString("LANG_MESSAGE_NO_UUT");
                return false;
            }
            else
            {
                foreach (var uutPanel in UUTTestPanels)
                {
                    PressureScannerInfo scannerInfo = uutPanel.UUTInfo as PressureScannerInfo;
                    if (scannerInfo != null)
                    {
                        if (scannerInfo.PressureScannerExtendInfo?.IsMultiGroup ?? false)
                        {
                            if (scannerInfo.PressureScannerExtendInfo?.ChannelGroups?.Count == 0)
                            {
                                errorMessage = LanguageHelper.Instance.GetString("LANG_COMMON_MEASUREMENTRANGECANNOTBEEMPTY");
                                return false;
                            }
                            foreach (var group in scannerInfo.PressureScannerExtendInfo.ChannelGroups)
                            {
                                if (group.RangeObject.IsEmpty() || !group.RangeObject.IsValidRange())
                                {
                                    errorMessage = LanguageHelper.Instance.GetString("LANG_COMMON_MEASUREMENTRANGECANNOTBEEMPTY");
                                    return false;
                                }
                                if (group.UUTResolution == null || double.IsNaN(group.UUTResolution.Value) || group.UUTResolution == 0)
                                {
                                    errorMessage = LanguageHelper.Instance.GetString("LANG_UUT_INVALIDDIVISION");
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            if (scannerInfo.Range == null || !scannerInfo.Range.IsValidRange())
                            {
                                errorMessage = LanguageHelper.Instance.GetString("LANG_COMMON_MEASUREMENTRANGECANNOTBEEMPTY");
                                return false;
                            }
                            if (double.IsNaN(scannerInfo.Resolution) || scannerInfo.Resolution == 0)
                            {
                                errorMessage = LanguageHelper.Instance.GetString("LANG_UUT_INVALIDDIVISION");
                                return false;
                            }
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// 创建被校表台位面板视图模型对象
        /// </summary>
        /// <param name="uutInfo">被校表</param>
        /// <returns>被校表台位面板视图模型</returns>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            // Each panel is a scanner panel that receives the test configuration and this view
            // model as its owner; the casts throughout this class depend on that.
            PressureScannerTestPanelViewModel uutTestPanel = new PressureScannerTestPanelViewModel(uutInfo, TestConfiguration,this);
            return uutTestPanel;
        }

        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            // Same panel type as CreateUUTTestPanel, appended to UUTTestPanels.
            PressureScannerTestPanelViewModel UUTPanel = new PressureScannerTestPanelViewModel(uut, TestConfiguration,this);
            UUTTestPanels.Add(UUTPanel);
        }

        protected override bool InitializeUUTReadingDevice()
        {
            return InitializeUUTReadingDevice(UUTTestPanels);
        }

        /// <summary>
        /// For each panel that can communicate automatically, an already connected link is reused
        /// or the connection opened. The device is then initialized for the UUT type, the
        /// IPressureScanner interface and the global work mode. Other panels get a not-supported
        /// prompt. A failed open only skips that panel; false comes back only when an exception is
        /// caught and logged.
        /// </summary>
        private bool InitializeUUTReadingDevice(ObservableCollection<UUTTestPanelViewModelBase> uutTestPanels)
        {
            try
            {
                int count = 0;
                foreach (UUTTestPanelViewModelBase panelBase in uutTestPanels)
                {
                    PressureScannerTestPanelViewModel dPanelBase = panelBase as PressureScannerTestPanelViewModel;
                    dPanelBase.NoSupportMultimeterPrompt = ("");
                    if (dPanelBase.CanAutoCommunication)
                    {
                        if ((dPanelBase.WorkingPressureScanner.CommInstance.DeviceCommInstance != null
                        && dPanelBase.WorkingPressureScanner.CommInstance.DeviceCommInstance.Connected) ||
                        dPanelBase.WorkingPressureScanner.CommInstance.Open())
                        {
                            count++;

                            PressureScannerInfo scannerInfo = panelBase.UUTInfo as PressureScannerInfo;

                            DeviceInitializationArgument deviceInitializationArgument = new DeviceInitializationArgument
                            {
                                UUTType = TestConfiguration.UUTType,
                                InterfaceTypes = new List<Type> { typeof(IPressureScanner) },
                                WorkMode = GlobalParam.Instance.WorkMode
                            };
                            ISolutionDevice solutionDevice = dPanelBase.WorkingPressureScanner.CommInstance;
                            solutionDevice.InitializeDevice(deviceInitializationArgument);
                        }
                    }
                    else
                    {
                        dPanelBase.NoSupportMultimeterPrompt = (LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING"));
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
        /// 初始化测试程序
        /// </summary>
        public override void InitializeTestProgram()
        {
            if (TestConfiguration != null)
            {
                // The scanner program always uses the horizontal station layout.
                TestConfiguration.UsingTraditionalModel = false;
                TestConfiguration.StationLayoutMethod = LayoutMethod.Horizontal;
            }
            // Station support and the scanner station setting are set before the base
            // initialization runs.
            IsSupportStation = true;
            StationSetting = new PressureScannerStationModeConfigViewModel(IsGen2Recognizer, TestConfiguration);
            base.InitializeTestProgram();
        }

        protected override PressureTestProgramStationViewModel CreateStation(AutoReaderViewModel autoReader)
        {
            // Every station is a PressureScannerStationViewModel owned by this view model, which
            // the station casts in this class depend on.
            return new PressureScannerStationViewModel(this);
        }

        /// <summary>
        /// 打开数据中心
        /// </summary>
        public override void OpenDataCenter()
        {
            // Opens the data center filtered to this program's UUT type, shown through the UI
            // visualizer with this view's key and window.
            SpecifyUUTDataCenterViewModel specifyUUTDataCenterViewModel = new SpecifyUUTDataCenterViewModel(TestConfiguration.UUTType);

            Cal2.Wpf.ModuleBase.ModuleManager.Instance.ShowView(_uiVisualizer,
                "Cal2UI_DataProgram_SpecifyUUTDataCenterView", specifyUUTDataCenterViewModel, View
              , MyWindow);
        }

        public override StationSelectionDUTFieldVisibilityState GetDUTFieldVisibility()
        {
            // Numbered fields such as consignation, sample, DUT, factory and reserve numbers show
            // only when both the DUT field setting and the matching global setting are on.
            // Customer, name, manufacturer and model follow the DUT field setting alone.
            StationSelectionDUTFieldVisibilityState state = new StationSelectionDUTFieldVisibilityState()
            {
                ConsignationNoVisibility = (DUTFiledSetting.Instance.ConsignationNoVisibility && GlobalParam.Instance.ConsignationNoSetting.IsUsing),
                SampleNoVisibility = (DUTFiledSetting.Instance.SampleNoVisibility && GlobalParam.Instance.SampleNoSetting.IsUsing),
                DUTNoVisibility = (DUTFiledSetting.Instance.DUTNoVisibility && GlobalParam.Instance.DUTNoSetting.IsUsing),
                CustomerVisibility = DUTFiledSetting.Instance.CustomerVisibility,
                DUTNameVisibility = DUTFiledSetting.Instance.DUTNameVisibility,
                FactoryNoVisibility = (DUTFiledSetting.Instance.FactoryNoVisibility && GlobalParam.Instance.FactoryNoSetting.IsUsing),
                ManufacturerVisibility = DUTFiledSetting.Instance.ManufacturerVisibility,
                DUTModelVisibility = DUTFiledSetting.Instance.DUTModelVisibility,
                ReserveNoOneVisibility = (DUTFiledSetting.Instance.ReserveNoOneVisibility && GlobalParam.Instance.ReserveNoOneSetting.IsUsing),
                ReserveNoTwoVisibility = (DUTFiledSetting.Instance.ReserveNoTwoVisibility && GlobalParam.Instance.ReserveNoTwoSetting.IsUsing),
            };
            return state;
        }

        protected override BusinessType GetBusinessType()
        {
            // The business type comes from the "Type" key of the "BusinessType" section in the
            // scanner config INI. A missing, non-numeric or zero value falls back to the base
            // type.
            string path = Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "PressureScannerCalibrationConfig.ini");
            string businessType = Cal2.Util.INIFile.ReadINIValue(path, "BusinessType", "Type");
            if (!string.IsNullOrEmpty(businessType))
            {
                int typeId;
                if (int.TryParse(businessType, out typeId) && typeId != 0)
                {
                    return BusinessType.Parse(typeId);
                }
            }
            return base.GetBusinessType();
        }

        protected override void OnBusinessTypeChecked(object param)
        {
            BusinessType businessType;
            // A checked business type becomes current, is written back to the same INI key so
            // GetBusinessType returns it next time, and is passed to the station setting.
            if (param is BusinessType)
            {
                businessType = (BusinessType)param;
                BusinessType = businessType;
                string path = Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "PressureScannerCalibrationConfig.ini");
                Cal2.Util.INIFile.WriteINIValue(path, "BusinessType", "Type", BusinessType.TypeID.ToString());

                StationSetting.BusinessType = businessType;
            }
        }

        protected override PressureStationModeConfigBaseViewModel CreatePressureStationModeConfigVm()
        {
            return new PressureScannerStationModeConfigViewModel(IsGen2Recognizer, TestConfiguration);
        }

        /// <summary>
        /// With isBaseLatserUUT, the most recently updated UUT of the current type is reused as a
        /// template. It is marked latest and set to add status, and its profile data is cleared.
        /// Otherwise, or when none exists, a default is built: gauge sensor type, resolution 0.01,
        /// 16 channels numbered 1 to 16.
        /// </summary>
        public override Cal2.DomainModel.UUT CreateUUTObject(bool isBaseLatserUUT = true)
        {
            Cal2.DomainModel.UUT uut = null;
            if (isBaseLatserUUT)
            {
                uut = UUTDAO.GetLastUpdateUUT(TestConfiguration.Configuration.CurrentUUTType);
            }
            if (uut != null)
            {
                uut.IsLatestUUT = true;
                uut.SetAddStatus();
                uut.CalProfileData = null;
            }
            else
            {
                uut = new Cal2.DomainModel.UUT()
                {
                    CurrentUUTClassification = TestConfiguration.Configuration.CurrentUUTClassification,
                    CurrentUUTType = TestConfiguration.Configuration.CurrentUUTType,
                    PressureSensorType = PressureSensorType.G,
                    ChannelCount = 16,
                    Resolution = 0.01
                };
                ObservableCollection<PressureScannerChannelInfo> channels = new ObservableCollection<PressureScannerChannelInfo>();
                for (int i = 1; i <= uut.ChannelCount; i++)
                {
                    channels.Add(new PressureScannerChannelInfo
                    {
                        ChannelNumber = i,
                    });
                }
                uut.PressureScannerExtendInfo.Channels = channels;
            }
            return uut;
        }

        protected override void InitialTestProgramStation(PressureTestProgramStationViewModel station, int stationNumber, bool isReload = false)
        {
            // After base setup, a scanner panel gets fresh device info. It then gets the device
            // model and communication settings stored for this station's name, falling back to the
            // unknown device when the model key is not found. The scanner instance is created only
            // after that.
            base.InitialTestProgramStation(station, stationNumber, isReload);
            if (station != null && station.UUTPanel is PressureScannerTestPanelViewModel)
            {
                PressureScannerTestPanelViewModel uutTestPanelViewModel = station.UUTPanel as PressureScannerTestPanelViewModel;
                uutTestPanelViewModel.DeviceInfo = new PressureScannerDeviceInfo();

                if (PressureScannerStationSetting.Instance.StationCommunicationConfigs != null)
                {
                    PressureScannerCommunicationConfig scannerCommConfig = PressureScannerStationSetting.Instance.StationCommunicationConfigs.FirstOrDefault(s => s.StationName == station.Name);
                    if (scannerCommConfig != null)
                    {
                        var model = CommunicatibleDeviceHelper.PressureScannerDevices.FirstOrDefault(s => s.PrimaryKey == scannerCommConfig.DUTModelID);
                        uutTestPanelViewModel.SelectedCommunicatibleDeviceModel = model != null ? model : CommunicatibleDeviceHelper.UnknownDevice;
                        uutTestPanelViewModel.DUTCommunicationConfig = scannerCommConfig.CommConfig;
                    }
                }

                uutTestPanelViewModel.CreateWorkingPressureScannerInstance();
            }
        }
        protected override ObservableCollection<PressureStationInfo> GetAllowedInitializationStationNumber()
        {
            // Only the first enabled station is offered for initialization.
            ObservableCollection<PressureStationInfo> allowedSationNumber = new ObservableCollection<PressureStationInfo>()
            {
                TestConfiguration.PressureStationInfomation.FirstOrDefault(i => i.IsEnable)
            };
            return allowedSationNumber;
        }

        protected override void StopCalibration(bool normalFinished)
        {
            // CurrentProfile is cleared first so the range overrides fall back to the base during
            // stop handling. The first station's push valve is reset after the base stop.
            CurrentProfile = null;
            base.StopCalibration(normalFinished);
            
            if (TestProgramStations?.Count > 0)
            {
                (TestProgramStations[0] as PressureScannerStationViewModel).ResetPushValveAfterCal();
            }
        }

        protected override void OnClosingWindow(System.ComponentModel.CancelEventArgs e)
        {
            // Live reading is closed on every panel, and each panel's errors are swallowed so the
            // remaining panels and the base closing still run.
            if (UUTTestPanels.Count > 0)
            {
                foreach (PressureScannerTestPanelViewModel panel in UUTTestPanels)
                {
                    try
                    {
                        panel.CloseReadUUTLiveData(true);
                    }
                    catch
                    {

                    }
                }
            }
            base.OnClosingWindow(e);
        }

        public override void OnActivatedWindow()
        {
            // Nothing happens without a configuration or at least one panel.
            if (TestConfiguration == null || UUTTestPanels == null || UUTTestPanels.Count == 0) return;
            // Initialization on activation runs only once. Entries from the UUT type or from the test
            // queue keep the flag set, so they run it again on the next activation.
            if (!firstActivated) return;

            if (TestConfiguration.CallEntry != TestProgramConfiguration.TestProgramCallEntry.UUTType && TestConfiguration.CallEntry != TestProgramConfiguration.TestProgramCallEntry.MyUUTTestQueue)
            {
                firstActivated = false;
            }

        }

        public override void DataProcessBeforeSave(List<Cal2.DomainModel.UUT> uuts)
        {
            // 拼接量程组后输出给UUT.InputSignalString
            for (int i = 0; i < uuts.Count; i++)
            {
                Cal2.DomainModel.UUT uut = uuts[i];
                if (uut.PressureScannerExtendInfo.IsMultiGroup)
                {
                    List<string> inputSignals = new List<string>();
                    foreach (var g in uut.PressureScannerExtendInfo.ChannelGroups)
                    {
                        inputSignals.Add($"({g.InputSignalLRV.Value}~{g.InputSignalURV.Value}){g.InputSignalUnitObject.Name}");
                    }
                    uut.InputSignalString = string.Join(",", inputSignals);
                }
                else
                {
                    uut.InputSignalString = $"({uut.InputSignalLRV.Value}~{uut.InputSignalURV.Value}){uut.InputSignalUnit}";
                }
                uut.SetPressureScannerExtendInfo();
            }
        }

        /// <summary>
        /// Counts the digits of the integer part. NaN and infinity give 0. Values truncating to 0
        /// or −1 give 1, e.g. 0.5 or −0.9. Otherwise the result is floor(log10|int|)+1, e.g. 100
        /// gives 3, 999.9 truncates to 999 and gives 3, and −2500 gives 4.
        /// </summary>
        private int GetIntegerPartDigitCount(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                return 0;
            }
            double intPart = Math.Truncate(value);

            if (intPart >= -1 && intPart < 1)
            {
                return 1;
            }
            else
            {
                double temp = Math.Abs(intPart);

                return (int)Math.Floor(Math.Log10(temp)) + 1;
            }
        }
        private void EnterApplicationCenter()
        {
            // Works on the first station only. RequiresExplicitSave defaults to true and takes the
            // device's own answer when its communication instance supports scanner calibration.
            var station = TestProgramStations.FirstOrDefault() as PressureScannerStationViewModel;
            if (station != null)
            {
                IsInApplicationCenter = true;
                RequiresExplicitSave = true;
                if ((station.UUTPanel as PressureScannerTestPanelViewModel)?.WorkingPressureScanner?.CommInstance is IPressureScannerCalibration pressureScanner)
                {
                    RequiresExplicitSave = pressureScanner.RequiresExplicitSave;
                }
                if ((station.UUTPanel as PressureScannerTestPanelViewModel)?.UUTInfo is PressureScannerInfo pressureScannerInfo
                    && pressureScannerInfo?.PressureScannerExtendInfo?.IsMultiGroup == true)
                {
                    // For a multi-group scanner, the first channel group is selected if none is
                    // yet, and a five-second countdown notice tells the operator about range
                    // switching.
                    if (station.SelectedChannelGroup == null && pressureScannerInfo.PressureScannerExtendInfo.ChannelGroups?.Count > 0)
                    {
                        station.SelectedChannelGroup = pressureScannerInfo.PressureScannerExtendInfo.ChannelGroups.FirstOrDefault();
                    }
                    ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SCANNERADJUSTMENT_MULTIRANGESWITCH"), 5);
                }
                // Feature info is loaded before the adjustment type, then the push valve sequence
                // is reset for adjustment.
                station.GetStationAdjustmentFeatureInfo();
                station.GetStationAdjustmentType();
                station.InitializePushValveStep();
            }
        }

        private void ExitApplicationCenter()
        {
            // Leaves application-center mode and resets the first station's push valve sequence;
            // RequiresExplicitSave keeps its last value.
            IsInApplicationCenter = false;
            var station = TestProgramStations.FirstOrDefault() as PressureScannerStationViewModel;
            if (station != null)
            {
                station.InitializePushValveStep();
            }
        }

        public PressureScannerCalibrationType SelectedCalibrationType
        {
            get
            {
                return _SelectedCalibrationType;
            }
            set
            {
                SetPropertyValue(ref _SelectedCalibrationType, value, () => SelectedCalibrationType);
            }
        }

        public bool RequiresExplicitSave
        {
            get
            {
                return _RequiresExplicitSave;
            }
            private set
            {
                SetPropertyValue(ref _RequiresExplicitSave, value, () => RequiresExplicitSave);
            }
        }

        protected override void StartAdjustment()
        {
            PressureScannerStationViewModel station = TestProgramStations.FirstOrDefault() as PressureScannerStationViewModel;
            // Adjustment needs at least one default point, and each needs a set point value. The
            // first failure shows a message and nothing starts.
            if (station.DefaultCalibrationPoints == null || station.DefaultCalibrationPoints.Count == 0)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEFAULTADJUSTMENTPOINTISEMPTY"));
                return;
            }
            foreach (var item in station.DefaultCalibrationPoints)
            {
                if (item.SetPointValue == null || double.IsNaN(item.SetPointValue.Value))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEFAULTADJUSTMENTPOINTISINVALID"));
                    return;
                }
                // The set point is copied in as the reference value before cloning, so every
                // station's copy starts with it. AdjustmentProcess later overwrites it with a real
                // reference reading when one exists.
                item.ReferenceValue = item.SetPointValue;
            }
            UsingAdjustmentWay = CalibrationWay.PressureCalibration;
            AdjustmentPointList = station.DefaultCalibrationPoints;

            SelectedCalibrationType = station.SelectedCalibrationType;
            // Each station's channels follow the first station's adjustment feature info. Each
            // gets new calibration data holding its own clones of the points, so finishing a point
            // on one station does not mark it on another.
            for (int i = 0; i < TestProgramStations.Count; i++)
            {
                PressureScannerStationViewModel currStation = TestProgramStations[i] as PressureScannerStationViewModel;
                PressureScannerTestPanelViewModel scannerPanel = currStation.UUTPanel as PressureScannerTestPanelViewModel;
                scannerPanel.UpdateChannelsState(station.CurrentAdjustmentFeatureInfo);
                currStation.UserCalibrationData  = new PressureScannerCalibrationData();
                if (station.DefaultCalibrationPoints.Count > 0)
                {
                    currStation.UserCalibrationData.Datas = new ObservableCollection<PressureCalibrationPointData>(station.DefaultCalibrationPoints.Select(point => point.Clone()));
                }
            }
            // The adjustment runs on a named background thread with the UI culture applied, so the
            // process ends with the application. IsStartAdjustment is raised once the thread has
            // started.
            adjustmentMainThread = new Thread(this.Adjustment);
            adjustmentMainThread.IsBackground = true;
            adjustmentMainThread.Name = "adjustmentMainThread";
            LanguageHelper.Instance.SetNonUIThreadCulture(adjustmentMainThread);
            adjustmentMainThread.Start();
            IsStartAdjustment = true;
        }
        public override void AdjustmentProcess()
        {
            // In multi-point mode, each scanner is told first which channels and how many points
            // to expect; a refusal shows a message and stops adjustment.
            if (SelectedCalibrationType == PressureScannerCalibrationType.MultiPoint)
            {
                for (int k = 0; k < TestProgramStations.Count; k++)
                {
                    PressureScannerStationViewModel currStation = TestProgramStations[k] as PressureScannerStationViewModel;
                    PressureScannerTestPanelViewModel scannerPanel = currStation.UUTPanel as PressureScannerTestPanelViewModel;
                    IPressureScannerCalibration pressureScanner = scannerPanel.WorkingPressureScanner.CommInstance as IPressureScannerCalibration;
                    if (!pressureScanner.StartMultiPointCal(currStation.AdjustmentChannelNumbers, AdjustmentPointList.Count))
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADJUSTMENTDUTINITFAILED"));
                        StopAdjustment();
                    }
                }
            }

            // n and s walk the point list as in the calibration loop, with s equal to n − 1.
            // Stopping or Finished ends the process at the top of each point.
            int n = 0;
            int s = -1;
            while (++n <= AdjustmentPointList.Count)
            {
                s += 1;
                if (ProgramStatus == TestProgramStatus.Stopping)
                    return;
                if (ProgramStatus == TestProgramStatus.Finished)
                    return;
                ProgramStatus = TestProgramStatus.Adjusting;

                AdjustmentPointIndex = s;
                CurrentAdjustmentPoint = AdjustmentPointList[AdjustmentPointIndex];
                // Only the current point is marked selected, for the list display.
                for (int i = 0; i < AdjustmentPointList.Count; i++)
                {
                    if (i == AdjustmentPointIndex)
                        AdjustmentPointList[i].IsSelected = true;
                    else
                        AdjustmentPointList[i].IsSelected = false;
                }
                if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                {
                    SetControllerControl();
                }
                // Polls every 100 ms for user commands, updating the control and stability
                // indicators from the controller reading. Next and previous leave the wait, and
                // previous steps back two when past the first point. Collect records the point and
                // sets the status back to Adjusting so the wait continues until the user moves on.
                while (true)
                {
                    Thread.Sleep(100);
                    if (ProgramStatus == TestProgramStatus.Stopping)
                        break;
                    if (ProgramStatus == TestProgramStatus.Finished)
                        break;
                    PressureControllerControlState = (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control);
                    PressureControllerStableState = RealControllerValue.StableState;

                    if (ProgramStatus == TestProgramStatus.CalNextPoint)
                    {
                        break;
                    }
                    else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                    {
                        if (s > 0)
                        {
                            n -= 2;
                            s -= 2;
                        }
                        break;
                    }
                    else if (ProgramStatus == TestProgramStatus.CollectingData)
                    {
                        for (int k = 0; k < TestProgramStations.Count; k++)
                        {
                            PressureScannerStationViewModel currStation = TestProgramStations[k] as PressureScannerStationViewModel;
                            PressureScannerTestPanelViewModel scannerPanel = currStation.UUTPanel as PressureScannerTestPanelViewModel;
                            
                            // With a real reference reading, the point's reference value is
                            // replaced by it, converted to the point's unit and rounded to 7
                            // decimals. For example, a reading of 100.000000049 becomes
                            // 100.0000000.
                            if (currStation.UserCalibrationData?.Datas?.Count > 0)
                            {
                                bool ok = true;
                                PressureCalibrationPointData calibrationPointData = currStation.UserCalibrationData.Datas[AdjustmentPointIndex];
                                if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed &&
                                    RealReferencePressure != null && !RealReferencePressure.IsEmpty())
                                {
                                    calibrationPointData.ReferenceValue = Math.Round(UnitConverter.TransferUnit(RealReferencePressure.P, RealReferencePressure.Unit, Unit.GetUnit(calibrationPointData.StrUnit)), 7);
                                }
                                // Multi-point devices receive the point with a 1-based number. For
                                // zero and full span, collecting just marks the point finished,
                                // and the device call happens when saving.
                                if (SelectedCalibrationType == PressureScannerCalibrationType.MultiPoint)
                                {
                                    IPressureScannerCalibration pressureScanner = scannerPanel.WorkingPressureScanner.CommInstance as IPressureScannerCalibration;
                                    Pressure pressure = new Pressure(calibrationPointData.ReferenceValue.Value, calibrationPointData.StrUnit);
                                    ok = pressureScanner.ExecuteMultiPointCal(AdjustmentPointIndex + 1, pressure);
                                }
                                currStation.UserCalibrationData.Datas[AdjustmentPointIndex].IsFinish = ok;
                                if (!ok)
                                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SCANNERADJUSTMENT_CURRENTPOINTFAIL"));
                            }
                        }
                        ProgramStatus = TestProgramStatus.Adjusting;
                    }
                }
            }
        }

        private void SetControllerControl()
        {
            // Clears the indicators, then drives a real controller for the current point when it
            // has a set point. Full span and multi-point set the target pressure, zero vents. An
            // out-of-range target shows a question and returns without reading the controller.
            // After one second, the live reading is converted to the point's unit.
            PressureControllerControlState = false;
            PressureControllerStableState = false;
            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed &&
                CurrentAdjustmentPoint.SetPointValue.HasValue)
            {
                if(SelectedCalibrationType == PressureScannerCalibrationType.FullSpan || SelectedCalibrationType == PressureScannerCalibrationType.MultiPoint)
                {
                    Pressure pressure = new Pressure(CurrentAdjustmentPoint.SetPointValue.Value, CurrentAdjustmentPoint.StrUnit);
                    try
                    {
                        SetTargetPressure(pressure);
                    }
                    catch (PressureControllerSetPressureException ex)
                    {
                        if (ex.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange)
                        {
                            MessageBoxResult result = MessageBoxResult.None;
                            DispatcherInvoke(new Action(() =>
                            {
                                string message = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                                result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
                            }));
                            return;
                        }
                        else throw ex;
                    }
                }
                else if (SelectedCalibrationType == PressureScannerCalibrationType.Zero)
                {
                    Vent();
                }
                System.Threading.Thread.Sleep(1000);
                PressureControllerMeasureValue pressureControllerMeasureValue
                    = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                pressureControllerMeasureValue.CurrentPressure =
                    new Pressure(UnitConverter.TransferUnit(pressureControllerMeasureValue.CurrentPressure.P, pressureControllerMeasureValue.CurrentPressure.Unit,
                        Unit.GetUnit(CurrentAdjustmentPoint.StrUnit)), CurrentAdjustmentPoint.StrUnit);
                RealControllerValue = pressureControllerMeasureValue;
            }
        }

        public override void PreviousAdjustmentPoint()
        {
            // Every station's current point is marked unfinished before the status change lets the
            // adjustment loop step back.
            for (int k = 0; k < TestProgramStations.Count; k++)
            {
                PressureScannerStationViewModel currStation = TestProgramStations[k] as PressureScannerStationViewModel;
                if (currStation.UserCalibrationData?.Datas?.Count > 0 )
                {
                    currStation.UserCalibrationData.Datas[AdjustmentPointIndex].IsFinish = false;
                }
            }
            ProgramStatus = TestProgramStatus.CalPreviousPoint;
        }

        public override void NextAdjustmentPoint()
        {
            // Moving on is refused while any station holding point data has the current point
            // unfinished; the status then stays unchanged.
            List<string> errorStations = new List<string>();
            for (int k = 0; k < TestProgramStations.Count; k++)
            {
                PressureScannerStationViewModel currStation = TestProgramStations[k] as PressureScannerStationViewModel;
                if (currStation.UserCalibrationData?.Datas?.Count > 0 && currStation.UserCalibrationData.Datas[AdjustmentPointIndex].IsFinish == false)
                {
                    errorStations.Add(currStation.Name);
                }
            }

            if (errorStations.Count > 0)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SCANNERADJUSTMENT_CURRENTPOINTRETEST"));
                return;
            }
            ProgramStatus = TestProgramStatus.CalNextPoint;
        }

        public override void CollectionAdjustmentData()
        {
            // Only raises the status; the adjustment loop does the collection on its own thread.
            ProgramStatus = TestProgramStatus.CollectingData;
        }

        protected override void StopAdjustment()
        {
            try
            {
                // The base stop runs only for pressure-calibration adjustment. Multi-point
                // sessions are then cancelled on every scanner supporting calibration. Exceptions
                // are logged, and IsStartAdjustment is cleared in every case.
                if (UsingAdjustmentWay == CalibrationWay.PressureCalibration)
                {
                    base.StopAdjustment();
                }

                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    PressureScannerTestPanelViewModel scannerPanel = UUTTestPanels[i] as PressureScannerTestPanelViewModel;
                    IPressureScannerCalibration pressureScanner;
                    if (scannerPanel != null && (pressureScanner = scannerPanel.WorkingPressureScanner.CommInstance as IPressureScannerCalibration) != null
                        && SelectedCalibrationType == PressureScannerCalibrationType.MultiPoint)
                    {
                        pressureScanner.CancelMultiPointCal();
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                IsStartAdjustment = false;
            }
        }

        protected override void StopAdjustment(bool normalFinished)
        {
            // Index and point are cleared and the first station's push valve reset before the base
            // stop.
            AdjustmentPointIndex = -1;
            CurrentAdjustmentPoint = null;
            if (TestProgramStations?.Count > 0)
            {
                (TestProgramStations[0] as PressureScannerStationViewModel).ResetPushValveAfterCal();
            }
            base.StopAdjustment(normalFinished);
        }

        public override void SaveAdjustmentData()
        {
            // Saves without the non-volatile flag.
            SaveAdjustmentDataMethod(false);
        }

        private void StorageAdjustmentData()
        {
            // Saves with the non-volatile flag set, for the storage command.
            SaveAdjustmentDataMethod(true);
        }
        private void SaveAdjustmentDataMethod(bool isWriteToNoVolatileMemory)
        {
            // A second request while a save runs is ignored. Incomplete data shows a message and
            // stops before any thread starts.
            if (IsSavingAdjustmentData)
                return;
            List<string> notFinishUUTNames = new List<string>();
            if (!ValidateUserCalibrationData(ref notFinishUUTNames))
            {
                if (notFinishUUTNames.Count > 0)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SCANNERADJUSTMENT_COLLECTION"));
                }
                return;
            }

            IsSavingAdjustmentData = true;
            SavingProgressText = string.Empty;
            // Each station's scanner is saved in turn on a background thread. Multi-point devices
            // save their collected session. Zero and full span send the first point's reference
            // value to the selected channels. Each station's result is shown through the
            // dispatcher. A failure under pressure calibration also stops adjustment, while
            // success under pressure calibration marks the status Finished.
            Thread saveThread = new Thread(() =>
            {
                try
                {
                    for (int k = 0; k < TestProgramStations.Count; k++)
                    {
                        PressureScannerStationViewModel currStation = TestProgramStations[k] as PressureScannerStationViewModel;
                        PressureScannerTestPanelViewModel scannerPanel = currStation.UUTPanel as PressureScannerTestPanelViewModel;
                        IPressureScannerCalibration pressureScanner;
                        if (scannerPanel != null && (pressureScanner = scannerPanel.WorkingPressureScanner.CommInstance as IPressureScannerCalibration) != null)
                        {
                            bool isOk = false;
                            ISavingProgress savingProgress = pressureScanner as ISavingProgress;
                            Action<int, int> progressEventHandler = (completed, total) =>
                              {
                                  DispatcherInvoke(() => SavingProgressText = $"{completed}/{total}");
                              };
                            //附加保存进度事件
                            if (savingProgress != null)
                            {
                                // The progress handler is attached only for the call and removed
                                // in finally, so repeated saves do not pile up handlers on the
                                // device.
                                savingProgress.SavingProgressChanged += progressEventHandler;
                            }

                            try
                            {
                                if (SelectedCalibrationType == PressureScannerCalibrationType.MultiPoint)
                                {
                                    isOk = pressureScanner.SaveMultiPointCal(isWriteToNoVolatileMemory);
                                }
                                else
                                {
                                    PressureCalibrationPointData calibrationPointData = currStation.UserCalibrationData.Datas[0];
                                    Pressure pressure = new Pressure(calibrationPointData.ReferenceValue.Value, calibrationPointData.StrUnit);
                                    if (SelectedCalibrationType == PressureScannerCalibrationType.Zero)
                                    {
                                        isOk = pressureScanner.ZeroCal(currStation.AdjustmentChannelNumbers, pressure, isWriteToNoVolatileMemory);
                                    }
                                    else if (SelectedCalibrationType == PressureScannerCalibrationType.FullSpan)
                                    {
                                        isOk = pressureScanner.FullSpanCal(currStation.AdjustmentChannelNumbers, pressure, isWriteToNoVolatileMemory);
                                    }
                                }
                            }
                            finally
                            {
                                //移除进度事件
                                if (savingProgress != null)
                                    savingProgress.SavingProgressChanged -= progressEventHandler;
                            }


                            DispatcherInvoke(() =>
                            {
                                if (!isOk)
                                {
                                    if (UsingAdjustmentWay == CalibrationWay.PressureCalibration)
                                    {
                                        StopAdjustment(false);
                                    }
                                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SCANNERADJUSTMENT_FAIL"));
                                }
                                else
                                {
                                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SCANNERADJUSTMENT_SUCCESS"));
                                    if (UsingAdjustmentWay == CalibrationWay.PressureCalibration)
                                    {
                                        ProgramStatus = TestProgramStatus.Finished;
                                    }
                                    IsStartAdjustment = false;
                                }
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SCANNERADJUSTMENT_FAIL"));
                    });
                }
                finally
                {
                    // Runs after every save, failed or not, releasing the re-entry guard and
                    // clearing the progress text on the UI thread.
                    DispatcherInvoke(() =>
                    {
                        IsSavingAdjustmentData = false;
                        SavingProgressText = string.Empty;
                    });
                }
            });
            saveThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(saveThread);
            saveThread.Start();
        }

        private bool ValidateUserCalibrationData(ref List<string> notFinishUUTNames)
        {
            // A station is listed, once, when it has no point data or any point is missing, lacks
            // a reference value or is unfinished. Any listed station makes the result false.
            notFinishUUTNames = new List<string>();
            for (int k = 0; k < TestProgramStations.Count; k++)
            {
                PressureScannerStationViewModel currStation = TestProgramStations[k] as PressureScannerStationViewModel;
                if (currStation.UserCalibrationData?.Datas?.Count > 0)
                {
                    for (int i = 0; i < currStation.UserCalibrationData.Datas.Count; i++)
                    {
                        PressureCalibrationPointData pointData = currStation.UserCalibrationData.Datas[i];
                        if (pointData == null || !pointData.ReferenceValue.HasValue || !pointData.IsFinish)
                        {
                            notFinishUUTNames.Add(currStation.Name);
                            break;
                        }
                    }
                }
                else
                {
                    notFinishUUTNames.Add(currStation.Name);
                }
            }
            if (notFinishUUTNames.Count > 0)
            {
                return false;
            }

            return true;
        }

        public override PressureRange GetAdjustmentRange()
        {
            PressureScannerStationViewModel station = TestProgramStations.FirstOrDefault() as PressureScannerStationViewModel;
            // The adjustment range comes from the first station's selected feature info, falling
            // back to the base when none is set.
            if (station.CurrentAdjustmentFeatureInfo != null)
            {
                return station.CurrentAdjustmentFeatureInfo.RangeObject;
            }
            else
            {
                return base.GetAdjustmentRange();
            }
        }

        public override PressureSensorType GetAdjustmentPressureType()
        {
            PressureScannerStationViewModel station = TestProgramStations.FirstOrDefault() as PressureScannerStationViewModel;
            // The adjustment sensor type also comes from the first station's feature info, with
            // the same fallback.
            if (station.CurrentAdjustmentFeatureInfo != null)
            {
                return station.CurrentAdjustmentFeatureInfo.PressureSensorType;
            }
            else
            {
                return base.GetAdjustmentPressureType();
            }
        }
    }
}
