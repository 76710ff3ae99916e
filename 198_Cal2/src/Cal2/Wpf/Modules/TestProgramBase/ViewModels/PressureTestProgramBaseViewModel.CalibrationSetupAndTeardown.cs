/*
 * Prepares, validates, resets and tears down the devices and per-UUT data of a pressure
 * calibration or adjustment run. ValidateAndInitializeTestSolution opens the solution devices and
 * drains their buffers, then brings up the controller, reference, collectors, switch, multimeter
 * and high-speed module in a fixed order. Along the way it derives the manual control pressure
 * limits and gathers non-fatal warnings in _ValidateDeviceMessageFragments, which
 * ShowValidateDeviceMessage shows to the user as a continue question. InitializeCalibration resets
 * counters and UUT test data before a run, and OnStoppingCalibration releases hardware and clears
 * UI and controller state afterwards. The adjustment hooks toggle view flags or are empty virtuals
 * for derived view models.
 */
#region using
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Cal2.Core;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Communications;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Interfaces.Base;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.Business;
using Cal2.DomainModel;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Business.Helper;
using Cal2.Device.Base;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase.Camera;
using Cal2.UserPlugin;
using Cal2.Device.Interfaces.Others;
using Cal2.DataAccess;
using System.Collections.Concurrent;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using UUTInfo = Cal2.DomainModel.Calibration.UUTInfo;
using MeasureValue = Cal2.MetrologyBase.MeasureValue;
#endregion
namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    /// <summary>
    /// Provides the base class for the view models of the test programs that calibrates
    /// pressure device.
    /// </summary>
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        #region OnStoppingCalibration Override
        /// <summary>
        /// Handles the <see cref="ViewModelBase.Stopping"/> event that occurs after the
        /// calibration process are stopped.
        /// </summary>
        /// <remarks>This method is overridden in derived ViewModels to add deriving logic.</remarks>
        public virtual void OnStoppingCalibration()
        {
            // In test mode the method returns before any cleanup, so panels, devices and UI flags
            // keep their current state.
            if (SystemTestDevice.IsTestMode)
            {
                return;
            }
            // If the program never started, cleanup runs only when one of the switch permissions
            // is set. Otherwise nothing was brought up here and the method returns.
            if (ProgramStatus == TestProgramStatus.NoStartup)
            {
                if (!IsAllowControllerSwitchControlModule && !IsAllowSwitchMeasureModule && !IsAllowControllerSwitchRangeMode) return;
            }
            // The outer try/finally makes sure panel resets, device closing and flag clearing run
            // even when the hardware shutdown in the inner try throws. The inner catch only logs.
            try
            {
                try
                {
                    #region Stop Camera Related
                    // Cameras are handled only when instrument recognition is enabled and at least
                    // one camera was scanned.
                    if (EnabledInstrumentReconginer && ScanedCameraList != null && ScanedCameraList.Count > 0)
                    {
                        foreach (ScanedCameraDisplay camera in ScanedCameraList)
                        {
                            // Each camera has its own try/catch, so one failing camera does not
                            // keep the others from being stopped.
                            try
                            {
                                if (camera != null && camera.IsStartRreading)
                                {
                                    camera.StopMonitor();
                                    // For the Gen2 recognizer the camera only stops monitoring and
                                    // is not closed or disposed. Other recognizers close and
                                    // dispose it.
                                    if (!IsGen2Recognizer)
                                    {
                                        camera.Close();
                                        camera.Dispose();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Cal2Logger.Instance.Exception(ex);
                            }
                        }
                    }
                    #endregion
                    #region Stop Pressure Controller Related
                    // Commands go only to a real, online controller. It is switched back to
                    // measure mode, vented, and its keyboard is unlocked, in that order.
                    if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed && WorkingPressureController.CommInstance.Online)
                    {
                        ((IPressureController)WorkingPressureController.CommInstance).SetMeasureMode();
                        _IsVentingPressureJunctionBoard = false;
                        Vent();
                        ((IPressureController)WorkingPressureController.CommInstance).LockKeyboard(false);
                    }
                    //finally do it again
                    if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                    {
                        // This second pass does not require Online, so a controller that dropped
                        // offline still gets its rate restored and is disabled. The rate is
                        // restored before Enabled is cleared.
                        if (WorkingPressureController.CommInstance.Enabled)
                        {
                            RestoreWorkingPressureControllerRate();
                            WorkingPressureController.CommInstance.Enabled = false;
                        }
                    }
                    // The reference is unlocked and disabled only while it is still enabled.
                    // Online is not checked here either.
                    if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                    {
                        if (WorkingReference.CommInstance.Enabled)
                        {
                            WorkingReference.CommInstance.LockKeyboard(false);
                            WorkingReference.CommInstance.Enabled = false;
                        }
                    }
                    #endregion
                    #region Stop PCIII Related
                    // The collector keyboard is unlocked only if this program locked it. The flag
                    // is then cleared so a later stop does not unlock it again.
                    if (EnabledParallelCollector && WorkingParallelCollector.CommInstance != null && !WorkingParallelCollector.CommInstance.IsVirtualed && WorkingParallelCollector.CommInstance.Online)
                    {
                        if (IsParallelCollectorLockedScreen)
                        {
                            WorkingParallelCollector.CommInstance.LockKeyboard(false);
                            IsParallelCollectorLockedScreen = false;
                        }
                    }
                    #endregion
                    #region Stop Pressure Multiplex Switch Related
                    // The multiplex switch is stopped only when it is real and has a communication
                    // config.
                    if (EnabledPressureMultiplexSwitch && WorkingPressureMultiplexSwitch.CommInstance != null && !WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed
                        && WorkingPressureMultiplexSwitch.CurrentCommunicationConfig != null)
                    {
                        StopPressureMultiplexSwitch();
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // An exception in one section skips every later section of the inner try, but
                    // the finally block below still runs.
                    Cal2Logger.Instance.Exception(ex);
                }
            }
            finally
            {
                #region Clear Calibration
                // Panels are reset in parallel with PLINQ, and ForAll returns only after every
                // panel has been processed. Each panel is wrapped in try/catch so one failure does
                // not stop the others.
                UUTTestPanels.AsParallel().ForAll(panelViewModel =>
                {
                    try
                    {
                        panelViewModel.OnStoppingCalibration();
                    }
                    catch (Exception exception)
                    {
                        Cal2Logger.Instance.Exception(exception);
                    }
                });
                // The device list is copied into a ConcurrentBag before parallel enumeration, so
                // the loop does not enumerate UsingSolutionDevices itself.
                ConcurrentBag<ConfigurableDevice> usingSolutionConcurrentBag = new ConcurrentBag<ConfigurableDevice>(UsingSolutionDevices);
                usingSolutionConcurrentBag.AsParallel().ForAll(device =>
                {
                    try
                    {
                        // Only real devices are touched. They are closed if still online, and
                        // custom script devices unload their script contract even when they are
                        // already offline.
                        if (device.CommInstance != null && !device.CommInstance.IsVirtualed)
                        {
                            if (device.CommInstance.Online) device.CommInstance.Close();
                            if (device.CommInstance is ICustomDevice)
                                (device.CommInstance as ICustomDevice).UnloadScriptContract();
                        }
                    }
                    catch (Exception exception)
                    {
                        Cal2Logger.Instance.Exception(exception);
                    }
                });
                // UI flags and the four controller state flags are cleared last, after the devices
                // have been released.
                IsDisplayCameraPlayer = false;
                IsOpenDataInputPanel = false;
                IsStartCalibration = false;
                IsShowAdjustmentControllerPanel = false;
                // Clear the state of pressure controller
                PressureControllerStableState = PressureControllerMeasureState
                    = PressureControllerRunState = PressureControllerControlState = false;
                #endregion
            }
        }
        #endregion
        #region InitializeCalibration Override
        /// <summary>
        /// Handles the <see cref="TestProgramViewModelBase.Initializing"/> event that occurs
        /// before the calibration process are started.
        /// </summary>
        /// <remarks>This method is overridden in derived ViewModels to add deriving logic.</remarks>
        public virtual void InitializeCalibration()
        {
            // Run counters start from zero. PointIndex is -1, below the first valid index 0, and
            // the current set point and live readings are emptied.
            ProgramStatus = TestProgramStatus.Initializing;
            CycleCount = 0;
            CycleIndex = 0;
            PointIndex = -1;
            CurrentSetPoint = null;
            RealReferencePressure = Pressure.Empty;
            RealControllerValue = MeasureValue.PressureControllerMeasureValue.Empty;
            // The working controller and reference are cleared and then reselected. Because
            // CurrentSetPoint was just set to null, GetWorkingSolutionDevice receives null.
            WorkingPressureController = WorkingReference = null;
            GetWorkingSolutionDevice(CurrentSetPoint);
            // In adjustment mode or without a profile, UUT test data is left untouched and
            // CycleCount stays 0.
            if (!IsStartAdjustment && CalibrationProfile != null)
            {
                IsOpenExercisePanel = false;
                CanCloseExercisePanel = false;
                InitDefaultSaveOptions();
                // The traditional model, or a program without station support, works on
                // UUTTestPanels directly. Otherwise it works on each station's UUTPanel. Both
                // loops run the same steps.
                if (TestConfiguration.UsingTraditionalModel || !IsSupportStation)
                {
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        // Retest panels keep their existing test data and ID. Only their
                        // calibration items, displayed values and graph are reset.
                        if (!UUTTestPanels[i].IsRetest)
                        {
                            #region Initialize UUTTestPanels[i]
                            UUTTestPanels[i].InitializeTestData();
                            UUTTestPanels[i].UUTTestData.Initialize();
                            #endregion
                        }
                        // The calibration items are filtered to those whose ServiceCondition
                        // matches the UUT's pressure gauge info, and each panel gets its own new
                        // collection.
                        if (TestConfiguration != null && TestConfiguration.Configuration?.CalibrationItemList?.Count > 0)
                        {
                            UUTInfo.PressureGaugeInfo tmpUUTInfo = UUTTestPanels[i].UUTInfo as UUTInfo.PressureGaugeInfo;
                            UUTTestPanels[i].UUTTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(TestConfiguration.Configuration.CalibrationItemList
                                .Where(t => t.ServiceCondition == tmpUUTInfo.ServiceCondition)));
                        }
                        // The ID of UUTTestData
                        if (!UUTTestPanels[i].IsRetest)
                        {
                            UUTTestPanels[i].UUTTestData.ID = Cal2Guid.NewGuid();
                        }
                        // NaN and an empty string mark that no reading has been taken yet.
                        UUTTestPanels[i].UUTValue = UUTTestPanels[i].RefValue = double.NaN;
                        UUTTestPanels[i].UUTValueString = "";
                        UUTTestPanels[i].InitialGraph();
                    }
                }
                else
                {
                    // Station branch: the same per-UUT reset as above, applied to each station's
                    // UUTPanel.
                    for (int i = 0; i < TestProgramStations.Count; i++)
                    {
                        if (!TestProgramStations[i].UUTPanel.IsRetest)
                        {
                            #region Initialize TestProgramStations[i].UUTPanel
                            TestProgramStations[i].UUTPanel.InitializeTestData();
                            TestProgramStations[i].UUTPanel.UUTTestData.Initialize();
                            #endregion
                        }
                        if (TestConfiguration != null && TestConfiguration.Configuration?.CalibrationItemList?.Count > 0)
                        {
                            UUTInfo.PressureGaugeInfo tmpUUTInfo = TestProgramStations[i].UUTPanel.UUTInfo as UUTInfo.PressureGaugeInfo;
                            TestProgramStations[i].UUTPanel.UUTTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(TestConfiguration.Configuration.CalibrationItemList
                                .Where(t => t.ServiceCondition == tmpUUTInfo.ServiceCondition)));
                        }
                        // The ID of UUTTestData
                        if (!TestProgramStations[i].UUTPanel.IsRetest)
                        {
                            TestProgramStations[i].UUTPanel.UUTTestData.ID = Cal2Guid.NewGuid();
                        }
                        TestProgramStations[i].UUTPanel.UUTValue = TestProgramStations[i].UUTPanel.RefValue = double.NaN;
                        TestProgramStations[i].UUTPanel.UUTValueString = "";
                        TestProgramStations[i].UUTPanel.InitialGraph();
                    }
                }
                // CycleCount is taken from the profile only after all panels are prepared. The
                // cycle information is then made visible.
                CycleCount = CalibrationProfile.Cycles;
                CycleInfoVisibility = Visibility.Visible;
            }
        }
        #endregion
        #region OnEnteringAdjustmentMode Override
        /// <summary>
        /// Handles the <see cref="AdjustmentProcessStarted"/> event that occurs
        /// before the twice calibration process begins.
        /// </summary>
        public virtual void EnterAdjustmentMode()
        {
            // Entering adjustment mode hides the test flow, and ExitAdjustmentMode shows it again.
            IsInAdjustmentMode = true;
            IsShowTestFlow = false;
        }
        #endregion
        #region OnExitingAdjustmentMode Override
        /// <summary>
        /// Handles the <see cref="TestProgramViewModelBase.AdjustmentProcessExited"/> event that occurs
        /// before the twice calibration process are stopped.
        /// </summary>
        public virtual void ExitAdjustmentMode()
        {
            IsInAdjustmentMode = false;
            IsShowTestFlow = true;
        }
        #endregion
        #region BatchRestoreAdjustmentData
        /// <summary>
        /// No-op here. Derived view models supply the restore behaviour.
        /// </summary>
        public virtual void BatchRestoreAdjustmentData()
        {
        }
        #endregion
        #region SaveAdjustmentData
        /// <summary>
        /// No-op here. Derived view models supply the save behaviour.
        /// </summary>
        public virtual void SaveAdjustmentData()
        {
        }
        #endregion
        #region PreviousAdjustmentPoint
        /// <summary>
        /// Handles the <see cref="TestProgramViewModelBase.PreviousAdjustmentPoint"/>
        /// event that occurs when the previous point during the adjustment process are needed
        /// to display.
        /// </summary>
        public virtual void PreviousAdjustmentPoint()
        {
        }
        #endregion
        #region NextAdjustmentPoint
        /// <summary>
        /// Handles the <see cref="TestProgramViewModelBase.NextAdjustmentPoint"/>
        /// event that occurs when the next point during the adjustment process are needed
        /// to display.
        /// </summary>
        public virtual void NextAdjustmentPoint()
        {
        }
        #endregion
        #region CollectionAdjustmentData
        /// <summary>
        /// Handles the <see cref="TestProgramViewModelBase.CollectionAdjustmentData"/> event.
        /// </summary>
        public virtual void CollectionAdjustmentData()
        {
        }
        #endregion
        #region AutoAdjustmentByCalData
        /// <summary>
        /// No-op here. Derived view models supply automatic adjustment from calibration data for
        /// the given panel.
        /// </summary>
        public virtual void AutoAdjustmentByCalData(UUTTestPanelViewModelBase uutPanelVM)
        {
        }
        #endregion
        #region EnterAdjustmentModeForSelectedUUT
        /// <summary>
        /// Handles the <see cref="TestProgramViewModelBase.EnterAdjustmentModeForSelectedUUT"/> event.
        /// </summary>
        public virtual void EnterAdjustmentModeForSelectedUUT(ObservableCollection<UUTTestPanelViewModelBase> uutPanelVMList)
        {

        }
        #endregion
        #region ValidateAndInitializeTestSolution


        /// <summary>
        /// Runs each setup step in order and returns false at the first failure, so later devices
        /// are never initialized after an earlier one fails. Non-fatal problems are only collected
        /// as message fragments. The user sees them once at the end and may still cancel. Returns
        /// true only if every step passes and the user accepts the warnings.
        /// </summary>
        protected virtual bool ValidateAndInitializeTestSolution()
        {
            // Test mode skips device opening and validation. It initializes only the UUT reading
            // devices and shows whatever fragments the field already holds, without creating a new
            // list.
            if (SystemTestDevice.IsTestMode) return InitializeUUTReadingDevice() && ShowValidateDeviceMessage(_ValidateDeviceMessageFragments);
            // A new list is created on each real validation so warnings from an earlier run are
            // not shown again. ValidWorkingReferencer appends to it.
            _ValidateDeviceMessageFragments = new List<StringBuilder>();
            if (!ValidTestSolutionDeviceOnlineStatus()) return false;
            foreach (ConfigurableDevice device in UsingSolutionDevices)
            {
                if (device.CommInstance.IsVirtualed) continue;
                if (device.CommInstance != null)
                {
                    // Cascade devices are skipped for buffer draining and buzzer setup.
                    if (device.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.Cascade)
                    {
                        continue;
                    }
                    // Make sure serial port buffer empty
                    try
                    {
                        // Stopping reception, registering the async handler, stopping again and
                        // unregistering drains any pending serial data. Comm types that throw
                        // NotImplementedException are simply skipped.
                        device.CommInstance.StopDataRecieve();
                        device.CommInstance.RegisterAsyncReceivedHandler();
                        device.CommInstance.StopDataRecieve();
                        device.CommInstance.UnRegisiterAsyncReceivedHandler();
                    }
                    catch (NotImplementedException) { }
                }
                // Set buzzer mode
                if (device.CommInstance is IBuzzer)
                {
                    (device.CommInstance as IBuzzer).SetBuzzerState(false);
                }
            }
            // The controller is initialized before it is validated, and the reference before its
            // range check. ValidWorkingReferencer reads WorkingPressureController and
            // WorkingReference.
            if (!InitializeWorkingPressureController()) return false;
            // Make sure controller right
            if (!ValidPressureController()) return false;
            if (!InitializeWorkingReference()) return false;
            // Make sure type of working reference and displayed range right
            if (!ValidWorkingReferencer()) return false;
            if (!InitializeWorkingParallelCollector()) return false;
            if (!ConfigAndStartAutoCameraCollector()) return false;
            if (!InitializePressureMultiplexSwitch()) return false;
            if (!InitializeMultimeter()) return false;
            if (!InitializeDynamicPressureHighSpeedAcquisitionModule()) return false;
            if (!ValidDynamicPressureHighSpeedAcquisitionModule()) return false;
            // Manual control limits are derived only when a real pressure controller is in use.
            // Rate profile errors are logged and do not stop validation.
            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
            {
                try
                {
                    InitializeWorkingPressureControllerRateProfile();
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                // Calibration runs take their limits from the union of the profile ranges.
                // Adjustment runs, or runs without a profile, use GetAdjustmentRange. Each
                // computed minimum is clamped so it never goes below -100 kPa, converted into the
                // lower bound's unit.
                if (!IsStartAdjustment && CalibrationProfile != null)
                {
                    PressureRange tmpPressureRang = GetProfileRangeUnionOnSolutionInit();
                    Pressure absoluteVacuum = new Pressure(UnitConverter.TransferUnit(-100.0, PressureUnit.kPa, tmpPressureRang.Down.Unit), tmpPressureRang.Down.SUnit);
                    if (tmpPressureRang.RangeType == PressureRangeType.Gauge)
                    {
                        // Gauge case: min is -5% of the upper bound and max is 105% of it. For
                        // 0..1000 kPa that gives -50..1050 kPa. For 0..10 MPa the -0.5 MPa minimum
                        // is clamped to -0.1 MPa.
                        Pressure tmpControlMin = new Pressure(-tmpPressureRang.Up.P * 0.05, tmpPressureRang.Up.SUnit);
                        ManualControlPressureMinimum = tmpControlMin < absoluteVacuum ? absoluteVacuum.P : tmpControlMin.P;
                        ManualControlPressureMaximum = tmpPressureRang.Up.P * 1.05;

                    }
                    else if (tmpPressureRang.RangeType == PressureRangeType.DifferentialBarometer)
                    {
                        if (tmpPressureRang.Down.P <= tmpPressureRang.Up.P)
                        {
                            // Differential with Down <= Up: min is 105% of Down and max is 5% of
                            // |Down|. For -80..0 kPa that gives -84..4 kPa.
                            Pressure tmpControlMin = new Pressure(tmpPressureRang.Down.P * 1.05, tmpPressureRang.Down.SUnit);
                            ManualControlPressureMinimum = tmpControlMin < absoluteVacuum ? absoluteVacuum.P : tmpControlMin.P;
                            ManualControlPressureMaximum = Math.Abs(tmpPressureRang.Down.P) * 0.05;

                        }
                        else
                        {
                            // When Down > Up the Up value is the lower end, so it supplies both
                            // limits. The unit is still taken from Down.
                            Pressure tmpControlMin = new Pressure(tmpPressureRang.Up.P * 1.05, tmpPressureRang.Down.SUnit);
                            ManualControlPressureMinimum = tmpControlMin < absoluteVacuum ? absoluteVacuum.P : tmpControlMin.P;
                            ManualControlPressureMaximum = Math.Abs(tmpPressureRang.Up.P) * 0.05;
                        }
                    }
                    else if (tmpPressureRang.RangeType == PressureRangeType.Absolute)
                    {
                        // Absolute case: both bounds are widened by 5%. For 0..200 kPa the min
                        // stays 0 and the max becomes 210.
                        Pressure tmpControlMin = new Pressure(tmpPressureRang.Down.P * 1.05, tmpPressureRang.Down.SUnit);
                        ManualControlPressureMinimum = tmpControlMin < absoluteVacuum ? absoluteVacuum.P : tmpControlMin.P;
                        ManualControlPressureMaximum = tmpPressureRang.Up.P * 1.05;
                    }
                }
                // Using controller to initialize adjustment range
                else
                {
                    PressureRange tmpPressureRang = GetAdjustmentRange();
                    Pressure absoluteVacuum = new Pressure(UnitConverter.TransferUnit(-100.0, PressureUnit.kPa, tmpPressureRang.Down.Unit), tmpPressureRang.Down.SUnit);
                    if (tmpPressureRang.RangeType == PressureRangeType.Gauge)
                    {
                        // Adjustment gauge range: min is fixed at 0 and max is 105% of the upper
                        // bound.
                        ManualControlPressureMinimum = 0;
                        ManualControlPressureMaximum = tmpPressureRang.Up.P * 1.05;
                    }
                    else if (tmpPressureRang.RangeType == PressureRangeType.DifferentialBarometer)
                    {
                        // Adjustment differential range: min is 105% of the smaller bound, clamped
                        // at vacuum, and max is fixed at 0. For -60..0 kPa that gives -63..0 kPa.
                        double tmpMinUpDownRange = double.NaN;
                        if (tmpPressureRang.Down.P < tmpPressureRang.Up.P) tmpMinUpDownRange = tmpPressureRang.Down.P;
                        else tmpMinUpDownRange = tmpPressureRang.Up.P;

                        Pressure tmpControlMin = new Pressure(tmpMinUpDownRange * 1.05, tmpPressureRang.Down.SUnit);
                        ManualControlPressureMinimum = tmpControlMin < absoluteVacuum ? absoluteVacuum.P : tmpControlMin.P;
                        ManualControlPressureMaximum = 0;
                    }
                    else if (tmpPressureRang.RangeType == PressureRangeType.Absolute)
                    {
                        Pressure tmpControlMin = new Pressure(tmpPressureRang.Down.P * 1.05, tmpPressureRang.Down.SUnit);
                        ManualControlPressureMinimum = tmpControlMin < absoluteVacuum ? absoluteVacuum.P : tmpControlMin.P;
                        ManualControlPressureMaximum = tmpPressureRang.Up.P * 1.05;
                    }
                }
            }
            // Reference decimal digits are set on the UUT panels only for calibration runs.
            if (!IsStartAdjustment && CalibrationProfile != null)
            {
                SetUUTTestPanelReferenceDecimalDigits();
            }
            // UUT reading devices are initialized last, after every solution device is ready. Then
            // the collected warnings are shown, and declining them aborts the run.
            if (!InitializeUUTReadingDevice()) return false;
            if (!ShowValidateDeviceMessage(_ValidateDeviceMessageFragments))
            {
                return false;
            }
            return true;
        }
        #endregion
        #region Validate
        /// <summary>
        /// Returns true without prompting when there are no fragments. Otherwise the user must
        /// answer the question, and only a positive answer returns true.
        /// </summary>
        private bool ShowValidateDeviceMessage(List<StringBuilder> validateDeviceMessageFragments)
        {
            if (validateDeviceMessageFragments == null || validateDeviceMessageFragments.Count == 0)
            {
                return true;
            }
            // A copy is made so the appended continue question is not added to the caller's list,
            // which may be shown again later.
            var tmpListValidateDeviceMessageFragments = validateDeviceMessageFragments.ToList();
            var tmpContinousFragment = new StringBuilder(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DO_YOU_WANT_TO_CONTINUE"));
            tmpListValidateDeviceMessageFragments.Add(tmpContinousFragment);
            var message = String.Join(System.Environment.NewLine, tmpListValidateDeviceMessageFragments);
            var msgResult = MessageBoxResult.None;
            // The message box is shown through the dispatcher, so this can be called from a worker
            // thread. The result is captured in the closure.
            this.DispatcherInvoke(new Action(() =>
                {
                    msgResult = ACalMessageBox.ShowQuestion(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), message);
                }));

            // None counts as a refusal, as do No and Cancel, so a box that returns no answer stops
            // the run.
            if (msgResult == MessageBoxResult.No || msgResult == MessageBoxResult.None || msgResult == MessageBoxResult.Cancel) return false;
            return true;
        }
        /// <summary>
        /// Returns a new range covering every non-null entry, or PressureRange.Empty for a null or
        /// empty list, or when every entry is null. For example, [0,100] and [-50,60] give
        /// [-50,100]. The input ranges are not modified, because the result is built as a new
        /// instance.
        /// </summary>
        private PressureRange GetUnionRange(IList<PressureRange> rangeList)
        {
            PressureRange tmpPressureRang = PressureRange.Empty;
            if (rangeList != null && rangeList.Count() > 0)
            {
                // If the first entry is null, the Empty check inside the loop seeds the result
                // from the first non-null entry.
                if (rangeList[0] != null) tmpPressureRang = new PressureRange(rangeList[0].Down, rangeList[0].Up);
                for (int i = 1; i < rangeList.Count(); i++)
                {
                    if (rangeList[i] != null)
                    {
                        // The seeding entry is then compared with itself, which leaves it
                        // unchanged.
                        if (tmpPressureRang == PressureRange.Empty) tmpPressureRang = new PressureRange(rangeList[i].Down, rangeList[i].Up);
                        if (rangeList[i].Down < tmpPressureRang.Down) tmpPressureRang.Down = rangeList[i].Down;
                        if (rangeList[i].Up > tmpPressureRang.Up) tmpPressureRang.Up = rangeList[i].Up;
                    }
                }
            }
            return tmpPressureRang;
        }
        /// <summary>
        /// Never fails validation and always returns true. It only appends warning fragments when
        /// the measurement reference, or an external module of the working reference, does not
        /// cover the set-point range. No check happens when no device matches
        /// MeasurementReferenceDeviceID.
        /// </summary>
        protected virtual bool ValidWorkingReferencer()
        {
            // Check Reference range output is OK
            ConfigurableDevice tmpReferenceDevice = UsingReferences.FirstOrDefault(t => t.LabDeviceInfo != null && t.LabDeviceInfo.DeviceID.Equals(MeasurementReferenceDeviceID));
            if (tmpReferenceDevice != null && tmpReferenceDevice.CommInstance != null && tmpReferenceDevice.LabDeviceInfo != null)
            {
                PressureRange tmpSetpointRange = PressureRange.Empty;
                // Adjustment uses the adjustment range. Calibration uses the pressure range
                // spanned by the profile's points.
                if (IsStartAdjustment)
                {
                    tmpSetpointRange = GetAdjustmentRange();
                }
                else
                {
                    tmpSetpointRange = GetCalibrationProfilePointsPressureRange();
                }
                // If it is not using the specified Reference, then validate it will cause conflict with controller range.
                if (TestConfiguration != null && !TestConfiguration.IsUsingSpecifiedReference)
                {
                    // Any exception while the range is being determined is swallowed. The range
                    // stays at whatever was computed so far, and an empty range produces no
                    // warning.
                    PressureRange tmpReferenceRange = PressureRange.Empty;
                    try
                    {
                        // Controller reference: its range is the union of its own ranges plus any
                        // external module ranges, converted to the first DUT's pressure type using
                        // the controller's sensor type.
                        if (tmpReferenceDevice.CommInstance is IPressureController && ((IPressureController)tmpReferenceDevice.CommInstance).DeviceCommInstance != null) // For controller
                        {
                            IPressureController tmpReferenceController = (IPressureController)tmpReferenceDevice.CommInstance;
                            List<PressureRange> tmpListRange = tmpReferenceController.ControllerRanges.ToList();
                            var tmpModuleInfo = tmpReferenceController.GetExtenalPressureModuleInfo();
                            if(tmpModuleInfo!=null)
                            {
                                tmpListRange.AddRange(GetPressureRangeFromPressureModuleInfo(tmpModuleInfo));
                            }
                            tmpReferenceRange = GetUnionRange(tmpListRange);
                            if (tmpReferenceRange != PressureRange.Empty)
                            {
                                PressureSensorType tmpControllerType = tmpReferenceController.GetPressureType();
                                tmpReferenceRange = TransformPressureTypeToFirstDutPressureType(tmpReferenceRange, tmpControllerType);
                            }
                        }
                        else // For other reference
                        {
                            // Any other reference uses its configured range. That range is
                            // emptied, which skips the check, when the reference is one of the
                            // working controller's inner devices.
                            tmpReferenceRange = ConfigurableDeviceHelper.GetPressureReferenceRange(tmpReferenceDevice);
                            // For using specified reference
                            if (WorkingPressureController != null && WorkingPressureController.InnerDevices != null
                                && WorkingPressureController.InnerDevices.Count > 0 && WorkingPressureController.InnerDevices.FirstOrDefault(device => device.DeviceID == tmpReferenceDevice.LabDeviceInfo.DeviceID) != null)
                            {
                                tmpReferenceRange = PressureRange.Empty;
                            }
                            // The type conversion needs the working controller to be online,
                            // because the sensor type is read from it. Otherwise the unconverted
                            // range is compared.
                            if (tmpReferenceRange != PressureRange.Empty && WorkingPressureController != null && WorkingPressureController.CommInstance != null && WorkingPressureController.CommInstance.Online)
                            {
                                IPressureController tmpWorkingPressureController = (IPressureController)WorkingPressureController.CommInstance;
                                PressureSensorType tmpControllerType = tmpWorkingPressureController.GetPressureType();
                                tmpReferenceRange = TransformPressureTypeToFirstDutPressureType(tmpReferenceRange, tmpControllerType);
                            }
                        }
                    }
                    catch
                    {
                    }
                    // A warning is added only when the reference range is known and does not cover
                    // the set-point range.
                    if (!tmpReferenceRange.IsEmpty() && !tmpReferenceRange.IsOverrideRange(tmpSetpointRange))
                    {
                        StringBuilder tmpFragment = new StringBuilder();
                        tmpFragment.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INPUTRANGEFLOWOUTREF_CONTINUE"));
                        tmpFragment.AppendLine(String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CURRENTSETPOINT"), SetPointPressureRangeToString(tmpSetpointRange)));
                        tmpFragment.AppendLine(String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_REFERENCERANGE"), tmpReferenceRange.ToString()));
                        _ValidateDeviceMessageFragments.Add(tmpFragment);
                    }
                }

                // For specific external pressure module in reference
                if(WorkingPressureController != WorkingReference && WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                {
                    // Only when the reference is a separate real device are its external modules
                    // checked. Each module whose range misses the set points adds its own
                    // fragment, named by the dictionary key.
                    Dictionary<string, PressureRange> tmpPressureRangesOutRangePressureModules = GetOutRangeExternalPressureModule(WorkingReference, tmpSetpointRange);
                    if(tmpPressureRangesOutRangePressureModules != null && tmpPressureRangesOutRangePressureModules.Count > 0)
                    {
                        foreach (KeyValuePair<string, PressureRange> tmpPressureRangesOutRangePressureModule in tmpPressureRangesOutRangePressureModules)
                        {
                            StringBuilder tmpFragment = new StringBuilder();
                            tmpFragment.AppendLine(String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INPUTRANGEFLOWOUTREFEXMODULE_CONTINUE"),
                                tmpPressureRangesOutRangePressureModule.Key));
                            tmpFragment.AppendLine(String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CURRENTSETPOINT"), SetPointPressureRangeToString(tmpSetpointRange)));
                            tmpFragment.AppendLine(String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLLEREXMODULERANGE"), tmpPressureRangesOutRangePressureModule.Value.ToString()));
                            tmpFragment.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CHECK_EXMODULE"));
                            _ValidateDeviceMessageFragments.Add(tmpFragment);
                        }
                    }
                }
                
            }
            // Problems are reported only through _ValidateDeviceMessageFragments, so the caller
            // decides via the user prompt.
            return true;
        }
        /// <summary>
        /// Opens every real, non-cascade, non-custom solution device with up to four attempts each.
        /// Devices that still fail are listed in one error box shown on the UI thread, and the
        /// method then returns false.
        /// </summary>
        protected virtual bool ValidTestSolutionDeviceOnlineStatus()
        {
            // Open devices about test solution
            string deviceOpenError = "";
            int retryTimes;
            foreach (ConfigurableDevice device in UsingSolutionDevices)
            {
                // Cascade and custom devices are skipped here, so they are not opened by this
                // method.
                if (device.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.Cascade || device.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.Custom)
                    continue;
                if (device.CommInstance.IsVirtualed) continue;
                retryTimes = 0;
                // retryTimes counts failed attempts. A device that opens on its third try leaves
                // it at 2, while four failures leave it at 4. A device without a communication
                // config is never opened, so it always ends up reported.
                do
                {
                    if (device.CurrentCommunicationConfig != null)
                    {
                        device.CommInstance.InitializeCommunication(device.CurrentCommunicationConfig);
                        if (device.CommInstance.Open()) break;
                    }
                    retryTimes++;
                }
                while (retryTimes < 4);
                // Only a value above 3, meaning all four attempts failed, marks the device as
                // failed.
                if (retryTimes > 3)
                {
                    // The header line is added once, before the first failing device name.
                    if (deviceOpenError == "")
                    {
                        deviceOpenError += LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_FAILEDTOSTARTDEVICES") + "\r\n";
                    }
                    deviceOpenError += device.DeviceNameWithSequenceNumber + "\r\n";
                }
            }
            if (deviceOpenError.Length > 0)
            {
                this.DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowError(deviceOpenError);
                }));
                return false;
            }
            return true;
        }
        #endregion
    }
}
