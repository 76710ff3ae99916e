/*
 * Supplies a process test program whose UUT test panels are all one panel type, added either one
 * at a time or in batches through UUT dialogs. SetMultimeterGear picks the working multimeter's
 * measuring range from the UUT's output signal unit and empties MultimeterValueCollection.
 * ReadUUTLiveData then keeps refilling that collection as a rolling window of readings until the
 * program status becomes Finished, Stopping or Stopped. In test mode, or with a virtual device,
 * the readings are random values within the first panel's output range. InitializeUUTTestPanel
 * runs the base setup before the multimeter setup.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Util;
using Cal2.Device.Base;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.ComponentModel.Composition;
using System.Threading;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// NonShared makes the composition container build a new instance for each import, under the
    /// exported view model contract name.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2ProcessTachometerORTurbineFlowMeterTestProgramVM")]
    public class TachometerORTurbineFlowMeterTestProgramViewModel : ProcessTestProgramBaseViewModel
    {
        #region property

        #endregion

        #region Init

        public TachometerORTurbineFlowMeterTestProgramViewModel()
        {
            // The view is looked up by this name.
            _View = "Cal2UI_ProcessTestProgram_TachometerOrTurbineFlowmeterView";
            IsTemperatureProcessType = false;
        }
        #endregion

        protected override void OpenDataInputPanel()
        {
            // Adds nothing beyond the base behaviour.
            base.OpenDataInputPanel();
        }
        public override void OnStoppingCalibration()
        {
            base.OnStoppingCalibration();
            // Each panel is cast in the loop, so every entry in UUTTestPanels must derive from
            // ProcessUUTTestPanelViewModelBase, or the cast throws.
            foreach (ProcessUUTTestPanelViewModelBase panel in UUTTestPanels)
            {
                panel.OnStoppingCalibration();
            }
        }

        public override void InitializeUUTTestPanel()
        {
            base.InitializeUUTTestPanel();
            // Runs after the base initialization, so multimeter setup follows panel setup.
            SetUUTMultimeters();
        }
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            TachometerORTurbineFlowMeterTestPanelViewModel newPanel = new TachometerORTurbineFlowMeterTestPanelViewModel(uutInfo, TestConfiguration, this);
            return newPanel;
        }

        #region Implement abstract methods
        protected override void BatchNewUUT()
        {
            try
            {
                AddUUTViewModel viewModel = new AddUUTViewModel(TestConfiguration);
                // The dialog result is nullable, and only an explicit true adds UUTs; a false or
                // null result adds nothing.
                var result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", viewModel);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(viewModel.UUTList);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the dialog or from processing the list is handed to
                // ExceptionHelper instead of propagating.
                ExceptionHelper.HandleException(ex);
            }
        }

        protected override void AddUUT(DomainModel.UUT uut)
        {
            // The handler lets the edit dialog add panels itself through AddUUTPanel.
            RefreshUUTHandler refreshHandler = new RefreshUUTHandler(AddUUTPanel);
            EditUUTViewModel viewModel = new EditUUTViewModel(uut, refreshHandler, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false,
            };
            var result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", viewModel, View, MyWindow);
            if (result.HasValue && result.Value)
            {
                // A missing resolution only raises a warning, and the UUT is still added.
                if (!viewModel.UUT.Resolution.HasValue)
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                if (!viewModel.IsBatchMode) //单个UUT添加
                {
                    AddUUTPanel(viewModel.UUT);
                }
                else
                {
                    // A null or empty batch list adds no panels.
                    if (viewModel.BatchUUTList != null && viewModel.BatchUUTList.Count > 0)
                    {
                        foreach (var item in viewModel.BatchUUTList)
                        {
                            AddUUTPanel(item);
                        }
                    }
                }
            }
        }


        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            TachometerORTurbineFlowMeterTestPanelViewModel newPanel = new TachometerORTurbineFlowMeterTestPanelViewModel(uut, TestConfiguration, this);
            // No duplicate check is made, so adding the same UUT twice yields two panels.
            UUTTestPanels.Add(newPanel);
        }

        /// <summary>
        /// Only the base checks apply, so the result always matches the base result.
        /// </summary>
        public override bool ValidUUTInfo()
        {
            if (!base.ValidUUTInfo())
            {
                return false;
            }
            return true;
        }

        public override bool SetMultimeterGear(UUTBaseInfo uutInfo)
        {
            MeasuringGearBase gear = null;
            // The working multimeter's device must implement IMultimeter, because the cast result
            // is used without a check.
            IMultimeter multimeter = WorkingMultimeter.CommInstance as IMultimeter;
            // Mapping: mA gives the 100 mA current range, Volts the 50 V range, Millvolts the 100
            // mV range, and any Hz unit the frequency auto range. Other units or other UUT types
            // leave gear null, and that null is passed on.
            if (uutInfo is FLOWTachometersVortexMetersGaugeInfo)
            {
                FLOWTachometersVortexMetersGaugeInfo flow = uutInfo as FLOWTachometersVortexMetersGaugeInfo;
                if (flow.OutputSeletedItem == ElectricSignalUnit.mA)
                    gear = CurrentMeasuringGear.I100mA;
                else if (flow.OutputSeletedItem == ElectricSignalUnit.Volts)
                    gear = VoltageMeasuringGear.U50V;
                else if (flow.OutputSeletedItem == ElectricSignalUnit.Millvolts)
                    gear = VoltageMeasuringGear.U100mV;
                else if (ElectricSignalUnit.IsUnitOfHZ(flow.OutputSeletedItem))
                    gear = FrequencyMeasuringGear.AutoRange;
            }
            // Old readings are dropped so the window holds only values taken after this gear
            // change.
            MultimeterValueCollection.Clear();
            return multimeter.SetMeasureGear(gear);
        }

        /// <summary>
        /// Intentionally empty, so this program starts no check-source reading thread.
        /// </summary>
        public override void OpenReadCheckSourceLiveDataThread()
        {
        }

        public override void ReadUUTLiveData()
        {
            // Only the first panel is read, and only for the simulated range; the loop assumes at
            // least one panel exists.
            FLOWTachometersVortexMetersGaugeInfo flow = UUTTestPanels[0].UUTInfo as FLOWTachometersVortexMetersGaugeInfo;
            Random rd = new Random();
            while (true)
            {
                // This is the only normal exit from the loop.
                if (ProgramStatus == TestProgramStatus.Finished || ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
                    return;
                // The pause also happens when no multimeter is assigned, so the loop polls instead
                // of spinning.
                DispatcherSleeper.Sleep(0.3);
                if (WorkingMultimeter == null)
                {
                    continue;
                }
                try
                {
                    PhysicalQuantity value = null;
                    // Real readings are taken only outside test mode with a non-virtual device;
                    // otherwise values are simulated.
                    if (SystemTestDevice.IsTestMode == false && !WorkingMultimeter.CommInstance.IsVirtualed)
                    {
                        if (WorkingMultimeter != null && !WorkingMultimeter.CommInstance.IsVirtualed)
                        {
                            if (WorkingMultimeter.CommInstance.Online)
                                value = (WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue();

                            // A null or empty reading clears CurrentMultimeterValue but leaves the
                            // window unchanged.
                            if (value == null || PhysicalQuantity.IsEmpty(value))
                            {
                                CurrentMultimeterValue = null;
                            }
                            else
                            {
                                CurrentMultimeterValue = PhysicalQuantity.CreateRightInstance(value.Value, value.Unit);
                                // Rolling window: with CollectionTimes 5 and five stored readings,
                                // the oldest is removed before the add, so the count stays at 5.
                                if ((MultimeterValueCollection.Count == (CalibrationProfile as FLOWTachometersVortexMetersCalibrationProfile).CollectionTimes) && MultimeterValueCollection.Count > 0)
                                {
                                    MultimeterValueCollection.RemoveAt(0);
                                }
                                MultimeterValueCollection.Add(CurrentMultimeterValue);
                            }
                        }
                    }
                    else
                    {
                        if ((MultimeterValueCollection.Count == (CalibrationProfile as FLOWTachometersVortexMetersCalibrationProfile).CollectionTimes) && MultimeterValueCollection.Count > 0)
                        {
                            MultimeterValueCollection.RemoveAt(0);
                        }
                        // Both bounds are truncated to int, and Random.Next excludes the upper
                        // one. For example, 4.7 to 20.3 yields whole values from 4 to 19. A lower
                        // bound above the upper makes Next throw, and the general catch below
                        // handles that.
                        MultimeterValueCollection.Add(PhysicalQuantity.CreateRightInstance(rd.Next((int)flow.OutputDownValue, (int)flow.OutputUpValue), flow.OutputUnitStr));
                    }
                }
                catch (ThreadAbortException)
                {
                    // Ends polling when the thread is aborted.
                    return;
                }
                catch (UserException ex)
                {
                    // A UserException stops polling silently.
                    return;
                }
                catch (Exception ex)
                {
                    // Other errors are logged only while the program is still running, and the
                    // loop continues with the next cycle.
                    if (ProgramStatus != TestProgramStatus.Finished &&
                       ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }
        #endregion

    }
}
