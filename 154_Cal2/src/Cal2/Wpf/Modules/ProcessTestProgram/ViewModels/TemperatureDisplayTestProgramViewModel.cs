/*
 * A view model for a multichannel temperature display test program, exported for composition and
 * built on ProcessTestProgramViewModel. The constructor picks the view and TDAP component. Opening
 * a calibration profile sets the channel count. UUTs added through AddUUT become
 * TemperatureDisplayTestPanelViewModel panels. When the configuration is not in the traditional
 * model, initialization swaps in a station view and station settings before the base setup runs.
 * The chosen business type is written to an INI file and read back from it.
 */
using System;
using System.ComponentModel.Composition;
using System.Data;
using System.IO;
using System.Windows;
using System.Text;

using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.ProcessTestProgram.Views;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.Util;
using Cal2.Core;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.Metro;

using TDAP;

using Selbera.Comm.Common;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// NonShared makes the composition container build a new instance for every import rather than
    /// reusing one.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2ProcessTemperatureDisplayTestProgramVM")]
    public class TemperatureDisplayTestProgramViewModel : ProcessTestProgramViewModel
    {
        public TemperatureDisplayTestProgramViewModel() {
            _View = "Cal2UI_ProcessTestProgram_TemperatureDisplayView";
            LoadTDAPComponent(400060);
            IsMultichannel = true;
            IsShowManualControlProcessButton = true;
        }

        public override bool OpenCalibrationProfile()
        {
            bool result = base.OpenCalibrationProfile();
            // A failed base open leaves ChannelCount at -1, so code reading it can tell no profile
            // channels are loaded.
            if (result)
                ChannelCount = (CalibrationProfile as Pro_Display_CalibrationProfile).ChannelsCount;
            else
                ChannelCount = -1;
            return result;
        }

        protected override void OpenDataInputPanel()
        {
            // Each call flips the panel's visibility, so the same command both opens and closes
            // it.
            IsOpenDataInputPanel = !IsOpenDataInputPanel;
        }

        protected override void BeforeCalibrationProcess()
        {
            base.BeforeCalibrationProcess();
            // The base steps run first, even when no profile is loaded; only the panel setup below
            // is skipped.
            if (CalibrationProfile == null) return;

            //show average column automatically when the dut porfile Cycle >= 2.
            foreach (TemperatureDisplayTestPanelViewModel uutTestPanel in UUTTestPanels)
            {
                // The average column is shown only for more than one cycle: Cycles 2 shows it,
                // Cycles 1 or 0 hides it.
                uutTestPanel.IsShowAverageColumn = uutTestPanel.UUTInfo.DUTProfile.Cycles > 1;
            }
        }

        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            return new TemperatureDisplayTestPanelViewModel(uutInfo, TestConfiguration, this);
        }

        protected override void BatchNewUUT()
        {
            try
            {
                AddUUTViewModel vm = new AddUUTViewModel(TestConfiguration);
                var result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);

                // ShowDialog returns a nullable bool, and only an explicit true adds the list; a
                // cancelled or closed dialog adds nothing.
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                // Errors from the dialog or from adding the list are handed to the helper instead
                // of propagating to the caller.
                ExceptionHelper.HandleException(ex);
            }
        }

        protected override void AddUUT(UUT uut)
        {
            // The edit view model gets AddUUTPanel as its refresh callback, so it can add panels
            // through the same method used below.
            RefreshUUTHandler callBack = new RefreshUUTHandler(AddUUTPanel);
            EditUUTViewModel vm = new EditUUTViewModel(uut, callBack, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false,
            };

            var result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, this.View, MyWindow);
            if (result.HasValue && result.Value)
            {
                // A missing resolution only triggers a warning; the UUT is still added afterwards.
                if (!vm.UUT.Resolution.HasValue)
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                }
                if (!vm.IsBatchMode)
                {
                    AddUUTPanel(vm.UUT);
                }
                else
                {
                    // In batch mode a null or empty batch list adds no panels.
                    if (vm.BatchUUTList != null && vm.BatchUUTList.Count > 0)
                        foreach (UUT _uut in vm.BatchUUTList)
                        {
                            AddUUTPanel(_uut);
                        }
                }
            }
        }

        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            TemperatureDisplayTestPanelViewModel item = new TemperatureDisplayTestPanelViewModel(uut, TestConfiguration, this);
            UUTTestPanels.Add(item);
        }
        public override void ScanUUT()
        {
            ScanTDAPDevice(TestConfiguration.UUTType, TdapInstrumentType.Temperature_Meter_v2);
        }

        #region Station

        public override void InitializeTestProgram()
        {
            // With a null TestConfiguration the expression yields null, not false, so the
            // traditional view stays, just as when UsingTraditionalModel is true.
            if (TestConfiguration?.UsingTraditionalModel == false)
            {
                _View = "Cal2UI_ProcessTestProgram_TemperatureIndicatorsStationView";
                IsSupportStation = true;
                StationSetting = new TemperatureIndicatorsStationModeConfigViewModel(IsRecognizer, TestConfiguration);
            }
            // Base initialization runs last so it sees the station view and settings chosen above.
            base.InitializeTestProgram();
        }

        protected override ProcessStationModeConfigBaseViewModel CreateProcessStationModeConfigViewModel()
        {
            return new TemperatureIndicatorsStationModeConfigViewModel(IsRecognizer, TestConfiguration);
        }

        #endregion

        #region Business type

        protected override void OnBusinessTypeChecked(object param)
        {
            if(param is BusinessType value)
            {
                this.BusinessType = value;
                // Path.Combine with one argument returns it unchanged, so the value goes to that
                // config file under section BusinessType, key Type, as the numeric TypeID.
                INIFile.WriteINIValue(Path.Combine(Cal2FileSystem.Instance.TemperatureIndicatorsCalibrationConfig), "BusinessType", "Type", this.BusinessType.TypeID.ToString());
            }
        }

        protected override BusinessType GetBusinessType()
        {
            var t = INIFile.ReadINIValue(Cal2FileSystem.Instance.TemperatureIndicatorsCalibrationConfig, "BusinessType", "Type");
            // A stored value of "3" yields BusinessType.Parse(3); an empty, non-numeric or zero
            // value falls back to the base type.
            if (!string.IsNullOrEmpty(t) && int.TryParse(t, out var id) && id != 0)
            {
                return BusinessType.Parse(id);
            }
            return base.GetBusinessType();
        }
        #endregion
    }
}
