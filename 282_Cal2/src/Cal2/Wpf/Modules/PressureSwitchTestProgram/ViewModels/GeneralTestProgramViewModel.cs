/*
 * Runs a pressure switch test program: it builds a PressureSwitchTestPanelViewModel for each unit
 * under test, adds units through dialogs, and measures the pressure control range of each switch.
 * ControlRangeCalibrationProcess takes the panels one after another. For each panel marked for
 * this test item, it moves the pressure controller to a start point, ramps up until the switch
 * acts and stores the upper value, then ramps down and stores the lower value into
 * JJG544_2011_TestData. It polls shared base state (ProgramStatus, RealReferencePressure, the
 * working controller and reference) with Thread.Sleep, and a Stopping status makes it return
 * false. AddUUT and the edit dialog's handler add panels through AddUUTPanel into UUTTestPanels,
 * and the removal handler releases the parallel collector channel a removed panel held.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.ComponentModel.Composition;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.Windows.Mvvm;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.UserPlugin;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.Utils;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration;


namespace Cal2.Wpf.Modules.PressureSwitchTestProgram.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2PressureSwitchTestProgramVM")]
    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        #region Private Method

        /// <summary>
        /// Whether the panel stands in the window's measurement column: the window lists every
        /// panel of UUTTestPanels there.
        /// </summary>
        private bool IsUUTTestPanelInMeasurementColumn(UUTTestPanelViewModelBase panel)
        {
            // Contains checks the live collection, so the answer reflects the panels present at
            // the moment of the call.
            return UUTTestPanels.Contains(panel);
        }

        /// <summary>
        /// Shows the chart of the panel under test. Each panel of this window draws its own chart
        /// in its own place, so there is no shared chart to switch over.
        /// </summary>
        private void SwitchUUTChartDisplayer(UUTTestPanelViewModelBase panel)
        {
        }

        /// <summary>
        /// Returns false when a Stopping status is seen, a slew rate change fails, the first target
        /// cannot be set, or the switch does not act before the pressure reaches the far target.
        /// Returns true once every panel has been measured or skipped. The Thread.Sleep polling
        /// blocks the calling thread for the whole run, and UI work goes through DispatcherInvoke.
        /// </summary>
        private bool ControlRangeCalibrationProcess()
        {
            // Holds the current ramp target: first a pressure near a set point, then the far end
            // of the slow ramp.
            Pressure controlRangeSlowRate = null;

            for (int index = 0; index < UUTTestPanels.Count; index++)
            {
                // Panels are expected to be PressureSwitchTestPanelViewModel, which is what
                // CreateUUTTestPanel makes. The later UUTTestPanels[index] casts refer to this
                // same panel.
                var psPanel = UUTTestPanels[index] as PressureSwitchTestPanelViewModel;

                var testData = psPanel.UUTTestData as JJG544_2011_TestData;
                // Only panels whose control range item is InCalibration are measured; the others
                // are left untouched.
                if (testData.TestItemOfPressureControlRange != CalibrationRecordTestItemStatus.InCalibration)
                {
                    continue;
                }
                // With no multimeter on the panel and the parallel collector disabled, nothing can
                // report the switch acting, so the panel is skipped.
                if (psPanel.WorkingMultimeter == null && !EnabledParallelCollector)
                {
                    continue;
                }

                var psInfo = psPanel.UUTInfo as PressureSwitchInfo;
                // Both arguments are NaN, so the tolerance is not tied to a specific pressure. It
                // serves as the stop margin of the ramps below and is doubled for the near
                // pressure.
                double tolerance = psInfo.GetTolerance(double.NaN, double.NaN);

                if (DispatcherInvoke(() => IsUUTTestPanelInMeasurementColumn(psPanel)))
                {
                    DispatcherInvoke(() => SwitchUUTChartDisplayer(psPanel));

                    // Pause is handled only here, before the panel's run starts; Stopping is also
                    // checked inside the loops below.
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }

                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return false;
                    }

                    // set program status to calibration;
                    ProgramStatus = TestProgramStatus.Calibrating;

                    // Selects working devices for CurrentSetPoint, which at this moment still
                    // holds the value left by an earlier step or panel.
                    GetWorkingSolutionDevice(CurrentSetPoint);

                    //      --1-- calibrate TestStroke.POSITIVE : Go to upper point, it should be switch occurring. If no, end this calibration.

                    if (WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed)
                    {
                        // With no real controller to drive, both controller state flags are
                        // cleared and the move to the start point is skipped.
                        PressureControllerControlState = PressureControllerStableState = false;
                    }
                    else
                    {
                        if (!SetSlewrate(SlewRateMode.High, null)) return false;

                        // Step one starts from zero. If zero lies outside the calibration range,
                        // the nearer range bound is used instead: a 100 to 600 kPa range gives a
                        // start target of 100 kPa.
                        Pressure targetPressure = ZERO_PRESSURE;
                        if (!CalibrationProfile.Range.Contains(targetPressure))
                        {
                            var p = _StrokeHelper.GetTheNearestOne(targetPressure.P, new List<double> { CalibrationProfile.Range.Down.P, CalibrationProfile.Range.Up.P });
                            targetPressure = new Pressure(p, CalibrationProfile.Range.Unit.Name);

                        }
                        targetPressure = InvalidRangeTargetPressureHandle(targetPressure);
                        //如果是真空压力开关，进入量程以下时，将压控设备转换为零点
                        targetPressure = VacuumTargetPressureHandle(targetPressure);
                        if (!SetTargetPressure(targetPressure)) return false;

                        // Live data is read once, converted to the range unit and published as
                        // RealControllerValue before the wait loop starts.
                        Thread.Sleep(100);
                        var data = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                        data.CurrentPressure = new Pressure(UnitConverter.TransferUnit(data.CurrentPressure.P, data.CurrentPressure.Unit, CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);
                        RealControllerValue = data;
                        // Waits until the controller reports stable or the reference is within 1%
                        // of the span of the target (6 kPa for a 0 to 600 kPa range), then puts
                        // the controller into measure mode. Test mode skips the wait.
                        while (true)
                        {
                            if (SystemTestDevice.IsTestMode)
                                break;

                            Thread.Sleep(100);

                            if (_SwitchHelper.IsRealControllerStable()
                                || _SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure, CalibrationProfile.Range.GetSpan() * 0.01))
                            {
                                (WorkingPressureController.CommInstance as IPressureController).SetMeasureMode();

                                break;
                            }
                        }
                    }

                    // Step one ramps upward from the current reference reading to the upper bound
                    // of the set point range, which becomes CurrentSetPoint.
                    Pressure atPressure = RealReferencePressure;
                    var stroke = _StrokeHelper.CalculateStrokeInfo(TestStroke.Asc, atPressure.P, psInfo.SetPointRange.Up.P);
                    CurrentSetPoint = new CalibrationPointInfo(psInfo.SetPointRange.Up);

                    // Old switch readings are cleared before the ramp, so IsOccurred below
                    // reflects only this stroke.
                    if ((UUTTestPanels[index] as PressureSwitchTestPanelViewModel).WorkingMultimeter != null
                            || EnabledParallelCollector)
                    {
                        if ((UUTTestPanels[index] as PressureSwitchTestPanelViewModel).WorkingMultimeter != null)
                            ((UUTTestPanels[index] as PressureSwitchTestPanelViewModel).WorkingMultimeter.CommInstance as IMultimeter).ClearSwitchStatus();

                        if (EnabledParallelCollector)
                        {
                            // First throws when no channel of the selected board has a position
                            // above zero. The first such channel has its status reset to Unknown.
                            var channel = (UUTTestPanels[index] as PressureSwitchTestPanelViewModel).SelectedParallelCollectorBoardParameterInfo.ChannelInfoList.Where(t => t.Positioin > 0).First().ChannelDataInfo;
                            channel.OriginalStatus = Cal2.MetrologyBase.Electricity.SwitchStatus.Unknown;
                        }

                        // Polls every 200 ms until the panel has a SwitchValue to clear; a
                        // Stopping status ends the whole run with false.
                        while (true)
                        {
                            Thread.Sleep(200);

                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return false;
                            }

                            if ((UUTTestPanels[index] as PressureSwitchTestPanelViewModel).SwitchValue == null)
                                continue;

                            (UUTTestPanels[index] as PressureSwitchTestPanelViewModel).SwitchValue.ClearStatus();

                            break;
                        }
                    }

                    // Fills controlRangeSlowRate with a pressure near the upper set point, from
                    // the stroke and a margin of twice the tolerance. The controller is then sent
                    // there at high rate.
                    _StrokeHelper.TryGetSlewRateLowNearPressure(out controlRangeSlowRate, stroke, CurrentSetPoint.SetPoint, tolerance * 2, CalibrationProfile.Range);

                    if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                    {
                        if (!SetSlewrate(SlewRateMode.High, null)) return false;
                        SetTargetPressure(controlRangeSlowRate);
                    }

                    #region wait switch

                    // Waits until the reference is within one tolerance of that near pressure or
                    // the switch has already acted. It does not wait in test mode or when there is
                    // no real reference.
                    while (true)
                    {
                        if (SystemTestDevice.IsTestMode)
                            break;

                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return false;
                        }

                        if (WorkingReference == null || WorkingReference.CommInstance.IsVirtualed)
                            break;

                        if (_SwitchHelper.IsRealReferencePressureCloseToTarget(controlRangeSlowRate, tolerance) ||
                                (UUTTestPanels[index] as PressureSwitchTestPanelViewModel).SwitchValue.IsOccurred)
                            break;

                        Thread.Sleep(100);
                    }

                    #endregion wait switch

                    // Pressure.Empty stays as the limit when there is no real controller to drive.
                    var zero = Pressure.Empty;
                    if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                    {
                        // At low rate the controller heads for a far pressure chosen from the
                        // range bounds and the handled range upper target, after the vacuum and
                        // zero handlers. The switch has to act before the reference gets there.
                        if (!SetSlewrate(SlewRateMode.Low, null)) return false;
                        // set working presure controller to slow rate
                        var rangeUpPressure = PressureRangeUpperTargetPressureHandle();

                        _StrokeHelper.TryGetSlewRateLowFarPressure(out controlRangeSlowRate, stroke, RealReferencePressure.P,
                                new List<double> { CalibrationProfile.Range.Down.P, CalibrationProfile.Range.Up.P, rangeUpPressure.P },
                                CalibrationProfile.Range.Unit.Name);

                        //如果是真空压力开关，进入量程以下时，将压控设备转换为零点
                        controlRangeSlowRate = VacuumTargetPressureHandle(controlRangeSlowRate);
                        zero = ZeroTargetPressureHandle(controlRangeSlowRate);
                        SetTargetPressure(zero);
                    }

                    // If the reference reaches the far target before the switch acts, a message is
                    // shown and the run ends with false. Otherwise it polls every 200 ms until the
                    // switch acts or a stop is requested.
                    while (true)
                    {
                        if (SystemTestDevice.IsTestMode)
                            break;

                        if (RealReferencePressure != null &&
                            RealReferencePressure >= zero)
                        {
                            DispatcherInvoke(() =>
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_UUT_PressureSwitchPCRanit")));

                            return false;
                        }

                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return false;
                        }

                        if ((UUTTestPanels[index] as PressureSwitchTestPanelViewModel).SwitchValue.IsOccurred)
                            break;

                        Thread.Sleep(200);
                    }

                    // Holds ActionPressure2 converted to the range unit. Step one stores it as the
                    // upper value and step two as the lower value.
                    Pressure controlRangeLower = Pressure.Empty;
                    // After the switch acts, the ramp goes on until the reference is at least one
                    // tolerance above the action pressure, or reaches the range top; the
                    // controller then goes to measure mode. For example, action 250 kPa with
                    // tolerance 2 kPa stops at 252 kPa. Because && binds before ||, the range top
                    // comparison is a separate exit.
                    while (true)
                    {
                        if (SystemTestDevice.IsTestMode)
                            break;

                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return false;
                        }

                        if (WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed)
                            break;

                        controlRangeLower = Pressure.ConvertTo((UUTTestPanels[index] as PressureSwitchTestPanelViewModel).SwitchValue.ActionPressure2,
                            (UUTTestPanels[index].UUTInfo as PressureSwitchInfo).Range.Unit);
                        if (RealReferencePressure != null && RealReferencePressure.P - controlRangeLower.P >= tolerance
                            || RealReferencePressure >= psInfo.Range.Up)
                        {
                            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                (WorkingPressureController.CommInstance as IPressureController).SetMeasureMode();
                            }

                            break;
                        }

                        Thread.Sleep(100);
                    }
                    // The action pressure is read again after the loop, so the stored upper value
                    // is the latest one, also when the loop exited at once.
                    var testData1 = UUTTestPanels[index].UUTTestData as JJG544_2011_TestData;
                    controlRangeLower = Pressure.ConvertTo((UUTTestPanels[index] as PressureSwitchTestPanelViewModel).SwitchValue.ActionPressure2,
                        (UUTTestPanels[index].UUTInfo as PressureSwitchInfo).Range.Unit);
                    testData1.PressureControlRangeUpper = controlRangeLower.P;

                    Thread.Sleep(200);
                    // Clears the message text on the UI thread before step two starts.
                    DispatcherInvoke(() => TextBlockHelper.SetMessageText("", false));

                    //      --2-- calibrate TestStroke.NEGATIVE : Go to low point, it should be switch occurring. If no, end this calibration.
                    atPressure = RealReferencePressure;
                    // Step two ramps downward from the current reading to the lower bound of the
                    // set point range, which becomes CurrentSetPoint.
                    stroke = _StrokeHelper.CalculateStrokeInfo(TestStroke.Desc, atPressure.P, psInfo.SetPointRange.Down.P);
                    CurrentSetPoint = new CalibrationPointInfo(psInfo.SetPointRange.Down);
                    // Here SwitchValue is cleared only when a multimeter is present; with the
                    // parallel collector alone, only the channel status is reset.
                    if ((UUTTestPanels[index] as PressureSwitchTestPanelViewModel).WorkingMultimeter != null)
                    {
                        ((UUTTestPanels[index] as PressureSwitchTestPanelViewModel).WorkingMultimeter.CommInstance as IMultimeter).ClearSwitchStatus();
                        (UUTTestPanels[index] as PressureSwitchTestPanelViewModel).SwitchValue.ClearStatus();
                    }

                    if (EnabledParallelCollector)
                    {
                        var channel = (UUTTestPanels[index] as PressureSwitchTestPanelViewModel).SelectedParallelCollectorBoardParameterInfo.ChannelInfoList.Where(t => t.Positioin > 0).First().ChannelDataInfo;
                        channel.OriginalStatus = Cal2.MetrologyBase.Electricity.SwitchStatus.Unknown;
                    }

                    // Same near pressure approach as step one, now around the lower set point.
                    _StrokeHelper.TryGetSlewRateLowNearPressure(out controlRangeSlowRate, stroke, CurrentSetPoint.SetPoint, tolerance * 2, CalibrationProfile.Range);

                    if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                    {
                        if (!SetSlewrate(SlewRateMode.High, null)) return false;
                        SetTargetPressure(controlRangeSlowRate);
                    }

                    #region wait switch

                    // Same wait as in step one: near pressure reached, switch acted, no real
                    // reference, or test mode.
                    while (true)
                    {
                        if (SystemTestDevice.IsTestMode)
                            break;

                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return false;
                        }

                        if (WorkingReference == null || WorkingReference.CommInstance.IsVirtualed)
                            break;

                        if (_SwitchHelper.IsRealReferencePressureCloseToTarget(controlRangeSlowRate, tolerance) ||
                                (UUTTestPanels[index] as PressureSwitchTestPanelViewModel).SwitchValue.IsOccurred)
                            break;

                        Thread.Sleep(100);
                    }

                    #endregion wait switch

                    // This overload of TryGetSlewRateLowFarPressure takes the calibration range
                    // instead of a list of candidate pressures. Its result passes the vacuum and
                    // zero handlers before it becomes the far target.
                    if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                    {
                        if (!SetSlewrate(SlewRateMode.Low, null)) return false;

                        _StrokeHelper.TryGetSlewRateLowFarPressure(out controlRangeSlowRate, stroke, RealReferencePressure.P,
                            CalibrationProfile.Range);

                        //如果是真空压力开关，进入量程以下时，将压控设备转换为零点
                        controlRangeSlowRate = VacuumTargetPressureHandle(controlRangeSlowRate);
                        zero = ZeroTargetPressureHandle(controlRangeSlowRate);

                        SetTargetPressure(zero);
                    }

                    // Ends the run with false, after a message, when the reference falls to the
                    // far target before the switch acts. Otherwise it polls every 100 ms until the
                    // switch acts.
                    while (true)
                    {
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return false;
                        }

                        if (RealReferencePressure != null && RealReferencePressure <= zero)
                        {
                            DispatcherInvoke(() =>
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_UUT_PressureSwitchPCRanit")));

                            return false;
                        }

                        if ((UUTTestPanels[index] as PressureSwitchTestPanelViewModel).SwitchValue.IsOccurred)
                            break;

                        Thread.Sleep(100);
                    }

                    // Continues down until the reference is at least one tolerance below the
                    // action pressure or reaches the range bottom, then puts the controller into
                    // measure mode.
                    while (true)
                    {
                        if (SystemTestDevice.IsTestMode)
                            break;

                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return false;
                        }

                        if (WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed)
                            break;

                        controlRangeLower = Pressure.ConvertTo((UUTTestPanels[index] as PressureSwitchTestPanelViewModel).SwitchValue.ActionPressure2,
                            (UUTTestPanels[index].UUTInfo as PressureSwitchInfo).Range.Unit);
                        if (RealReferencePressure != null && controlRangeLower.P - RealReferencePressure.P >= tolerance
                            || RealReferencePressure <= psInfo.Range.Down)
                        {
                            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                (WorkingPressureController.CommInstance as IPressureController).SetMeasureMode();
                            }

                            break;
                        }

                        Thread.Sleep(100);
                    }

                    // The action pressure read after the downward ramp becomes the lower control
                    // range value.
                    controlRangeLower = Pressure.ConvertTo((UUTTestPanels[index] as PressureSwitchTestPanelViewModel).SwitchValue.ActionPressure2,
                        (UUTTestPanels[index].UUTInfo as PressureSwitchInfo).Range.Unit);
                    testData1.PressureControlRangeLower = controlRangeLower.P;

                    // Lets the test data judge the recorded upper and lower values.
                    testData1.IsPassPressureControlRange();
                }
                else
                {
                    // Marks the item NotCalibration when the panel is not in UUTTestPanels at the
                    // time of the check.
                    testData.TestItemOfPressureControlRange = CalibrationRecordTestItemStatus.NotCalibration;
                }
            }

            // Reached only after each panel has been measured or skipped.
            return true;
        }

        #endregion Private Method

        #region Public
        /// <summary>
        /// Multimeters are assigned after the base setup has run.
        /// </summary>
        public override void InitializeUUTTestPanel()
        {
            base.InitializeUUTTestPanel();
            SetUUTMultimeters();
        }
        /// <summary>
        /// Every panel created here is a PressureSwitchTestPanelViewModel, the type that
        /// ControlRangeCalibrationProcess and the removal handler cast to. This view model is
        /// passed to it as well.
        /// </summary>
        public override Cal2.Wpf.Modules.TestProgramBase.ViewModels.UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            return new PressureSwitchTestPanelViewModel(uutInfo, TestConfiguration, this);
        }

        /// <summary>
        /// Opens the add dialog for the current test configuration. Only a confirmed dialog (true,
        /// not false or null) passes its list to ProcessAddingUUTList. Any exception goes to
        /// ExceptionHelper and is not rethrown.
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                var addUUTVM = new AddUUTViewModel(TestConfiguration);

                var result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", addUUTVM);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(addUUTVM.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Same flow, with the dialog filled from the given UUT list.
        /// </summary>
        protected override void BatchNewUUT(ObservableCollection<Cal2.DomainModel.UUT> uutList)
        {
            try
            {
                var addUUTVM = new AddUUTViewModel(uutList);

                var result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", addUUTVM);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(addUUTVM.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// Same flow for UUT data from a user plugin: the dialog gets the message's UUT list and
        /// unique numbers, with the third argument set to true.
        /// </summary>
        protected override void UserPluginDUTInfoSupplement(UUTResponseMsg uutMsg)
        {
            try
            {
                var addUUTVM = new AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);

                var result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", addUUTVM);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(addUUTVM.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Opens the edit dialog for a new UUT, with AddUUTPanel also passed to it as the refresh
        /// handler. Returns true when the dialog is confirmed and false otherwise.
        /// </summary>
        public override bool AddUUT(Cal2.DomainModel.UUT uut)
        {
            RefreshUUTHandler dele = new RefreshUUTHandler(AddUUTPanel);
            var editUUTViewModel = new EditUUTViewModel(uut, dele, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };

            var result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", editUUTViewModel, View, MyWindow);
            if (result.HasValue && result.Value)
            {
                // A missing resolution only raises a warning; the UUT is still added.
                if (!editUUTViewModel.UUT.Resolution.HasValue)
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));

                if (!editUUTViewModel.IsBatchMode)
                {
                    AddUUTPanel(editUUTViewModel.UUT);
                }
                else
                {
                    // In batch mode each UUT in BatchUUTList gets its own panel. A null or empty
                    // list adds none, but the method still returns true.
                    if (editUUTViewModel.BatchUUTList != null && editUUTViewModel.BatchUUTList.Count > 0)
                    {
                        foreach (Cal2.DomainModel.UUT addedUUT in editUUTViewModel.BatchUUTList)
                        {
                            AddUUTPanel(addedUUT);
                        }
                    }
                }
                return true;
            }
            else
                return false;
        }

        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            // Adding to UUTTestPanels raises UUTTestPanels_CollectionChanged.
            UUTTestPanels.Add(CreateUUTTestPanel(uut));
        }

        /// <summary>
        /// The base handler runs first. On Remove, the channel held by the removed panel is looked
        /// up by board and channel position in ParallelCollectorBoardParameters, and its
        /// ChannelControl is set to null so no control stays bound to it.
        /// </summary>
        protected override void UUTTestPanels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.UUTTestPanels_CollectionChanged(sender, e);

            try
            {
                if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    // Only the first removed item is handled.
                    PressureSwitchTestPanelViewModel oldItem = (e.OldItems.SyncRoot as object[])[0] as PressureSwitchTestPanelViewModel;

                    if (oldItem.SelectedParallelCollectorBoardParameterInfo != null)
                    {
                        int boardPosition = oldItem.SelectedParallelCollectorBoardParameterInfo.Positioin;
                        // Any exception here, such as First finding no matching board or channel,
                        // is swallowed by the empty catch.
                        int channelPosition = oldItem.SelectedParallelCollectorChannelParameterInfo.Positioin;
                        (ParallelCollectorBoardParameters.Where(t => t.Positioin == boardPosition).First().ChannelInfoList.Where(t => t.Positioin == channelPosition).First() as ParallelCollectorChannelParameterViewModel).ChannelControl = null;
                    }
                }
            }
            catch
            {
            }
        }
        
        #endregion
        #region Others
        #endregion
    }
}
