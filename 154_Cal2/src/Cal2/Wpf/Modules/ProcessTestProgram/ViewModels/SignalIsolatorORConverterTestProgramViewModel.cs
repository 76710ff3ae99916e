/*
 * View model for a process test program whose UUTs are signal isolators or converters. Each UUT
 * gets a SignalIsolatorORConverterTestPanelViewModel, created from batch or single add dialogs.
 * The multimeter range is chosen from the output unit of a loop isolator or converter UUT.
 * Stopping a calibration is passed down from the base class to every panel.
 */
namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    using System;
    using System.ComponentModel.Composition;

    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.Calibration.UUTInfo.Process;
    using Cal2.DomainModel.TestConfiguration.TestProgram;
    using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
    using Cal2.Wpf.Modules.UUT.ViewModels;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Windows.Mvvm;
    using Cal2.Device.Interfaces.Electrics;
    using Cal2.Device.Base.Multimeters;

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2ProcessSignalIsolatorORConverterTestProgramVM")]
    public class SignalIsolatorORConverterTestProgramViewModel : ProcessTestProgramBaseViewModel
    {
        public SignalIsolatorORConverterTestProgramViewModel()
        {
            // Sets the view key for this program and marks it as a non-temperature process type.
            _View = "Cal2UI_ProcessTestProgram_SignalIsolatorOrConverterView";
            IsTemperatureProcessType = false;
        }

        public override void OnStoppingCalibration()
        {
            // The base stop logic runs first, then each panel is told in turn.
            base.OnStoppingCalibration();
            foreach (var viewModel in UUTTestPanels)
            {
                (viewModel as ProcessUUTTestPanelViewModelBase).OnStoppingCalibration();
            }
        }

        public override void InitializeUUTTestPanel()
        {
            base.InitializeUUTTestPanel();
            // Multimeters are assigned only after the base initialization has finished.
            SetUUTMultimeters();
        }

        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            return new SignalIsolatorORConverterTestPanelViewModel(uutInfo, TestConfiguration, this);
        }

        protected override void BatchNewUUT()
        {
            try
            {
                // A cancelled or closed dialog leaves the UUT list unchanged. Only an explicit
                // true result passes the entered list on. Any exception is routed to
                // HandleException instead of propagating.
                var addUUTViewModel = new AddUUTViewModel(TestConfiguration);
                var result =
                    _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView",
                                                              addUUTViewModel);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(addUUTViewModel.UUTList);
                }
            }
            catch (Exception ex)
            {
                ex.HandleException();
            }
        }

        protected override void AddUUT(UUT uut)
        {
            // The editor refreshes through AddUUTPanel, so a UUT it confirms becomes a new test
            // panel here. It opens in add-only mode with the UUT type locked.
            var refreshHandler = new RefreshUUTHandler(AddUUTPanel);
            EditUUTViewModel editUUT
                = new EditUUTViewModel(
                                        uut
                                      , refreshHandler
                                      , this.TestConfiguration.Configuration
                                      , false)
                {
                    Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                    IsShowOnlyAddBtn = true,
                    IsTestProgramEntry = true,
                    IsEnableEditUUTType = false
                };
            var result = ModuleManager.Instance.ShowView(_uiVisualizer,
                                                         "EditUUTView",
                                                         editUUT, this.View,
                                                         MyWindow);
            if (result.HasValue && result.Value)
            {
                // A missing resolution only raises a warning, and the UUT is still added below.
                if(!editUUT.UUT.Resolution.HasValue)
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                if (!editUUT.IsBatchMode)
                {
                    AddUUTPanel(editUUT.UUT);
                }
                else
                {
                    // In batch mode a null or empty list adds no panels.
                    if (editUUT.BatchUUTList != null && editUUT.BatchUUTList.Count > 0)
                    {
                        foreach (var uuttInfo in editUUT.BatchUUTList)
                        {
                            AddUUTPanel(uuttInfo);
                        }
                    }
                }
            }
        }

        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            var uutTestPanelViewModel = new SignalIsolatorORConverterTestPanelViewModel(uut, TestConfiguration, this);
            // Appending to UUTTestPanels makes the panel part of later stop handling and
            // iteration.
            UUTTestPanels.Add(uutTestPanelViewModel);
        }

        public override bool ValidUUTInfo()
        {
            // No checks are added beyond the base validation, so the result equals the base
            // result.
            if (!base.ValidUUTInfo())
            {
                return false;
            }

            return true;
        }


        public override bool SetMultimeterGear(UUTBaseInfo uutInfo)
        {
            // If the UUT is not a loop isolator or converter, or its output unit matches none of
            // the three cases, activeGear stays null and is passed as is.
            MeasuringGearBase activeGear = null;
            var multimeter=(WorkingMultimeter.CommInstance as IMultimeter);
            if (uutInfo is LOOPSignalIsolatorConvertersGaugeInfo)
            {
                var _uutInfo = uutInfo as LOOPSignalIsolatorConvertersGaugeInfo;
                // Output units map to ranges as follows: mA gives the 100 mA current gear, Volts
                // gives the 50 V voltage gear, and Millvolts gives the 100 mV voltage gear.
                if(_uutInfo.OutputSeletedItem==ElectricSignalUnit.mA)
                    activeGear=CurrentMeasuringGear.I100mA;
                else if(_uutInfo.OutputSeletedItem==ElectricSignalUnit.Volts)
                    activeGear=VoltageMeasuringGear.U50V;
                else if(_uutInfo.OutputSeletedItem==ElectricSignalUnit.Millvolts)
                    activeGear=VoltageMeasuringGear.U100mV;
            }
            // Collected readings are cleared before the gear changes, so no values taken under the
            // previous range remain.
            MultimeterValueCollection.Clear();
            return multimeter.SetMeasureGear(activeGear);
        }

    }
}
