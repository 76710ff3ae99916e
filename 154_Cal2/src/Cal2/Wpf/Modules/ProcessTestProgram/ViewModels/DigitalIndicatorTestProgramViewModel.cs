using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Modules.DataCenter.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Windows;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    #region DigitalIndicatorTestProgramViewModel

    /// <summary>
    /// Non-shared, so each export request gets its own view model and panel list.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2ProcessDigitalTemperatureIndicatorTestProgramVM")]
    public class DigitalIndicatorTestProgramViewModel : ProcessTestProgramViewModel
    {
        public DigitalIndicatorTestProgramViewModel()
        {
            // Default base-error calibration type until the user selects another.
            _SelectedBaseErrorCal = Pro_BaseErrorCalType.CalWithAccurate;
            _View = "Cal2UI_ProcessTestProgram_DigitalIndicatorView";
            this.LoadTDAPComponent(400010);
        }

        #region Property

        private ObservableCollection<Pro_BaseErrorCalType> _CalTypeList;

        private Pro_BaseErrorCalType _SelectedBaseErrorCal;

        #endregion Property

        #region CalibrationProfileAction

        /// <summary>
        /// 打开校准配置档案
        /// </summary>
        /// <returns>Result</returns>
        public override bool OpenCalibrationProfile()
        {
            // The base result is returned unchanged; the display-value flag is set whether opening
            // succeeded or not.
            bool result = base.OpenCalibrationProfile();
            // A profile of any other type, or none, turns display-value checking off so a previous
            // profile's setting does not carry over.
            if (this.CalibrationProfile != null && this.CalibrationProfile is Pro_Digital_IndicatorCalibrationProfile)
            {
                this.IsCheckDisplayValue = (this.CalibrationProfile as Pro_Digital_IndicatorCalibrationProfile).IsCheckDisplayValue;
            }
            else
            {
                this.IsCheckDisplayValue = false;
            }
            return result;
        }

        protected override void OpenDataInputPanel()
        {
            // In switch calibration the data input panel is not opened; each panel is flagged as
            // if its save-value command had been clicked.
            if (IsSwitchCalibration)
            {
                foreach (ProcessUUTTestPanelViewModelBase panelTest in UUTTestPanels)
                {
                    panelTest.IsClickSaveValueCommand = true;
                }
            }
            else
            {
                base.OpenDataInputPanel();
            }
        }

        #endregion CalibrationProfileAction

        #region TestCenterAction
        public override void OnStoppingCalibration()
        {
            base.OnStoppingCalibration();
            // Every panel here is created as DigitalIndicatorTestPanelViewModel, so the cast is
            // expected to succeed.
            foreach (UUTTestPanelViewModelBase panelTest in UUTTestPanels)
            {
                (panelTest as ProcessUUTTestPanelViewModelBase).OnStoppingCalibration();
            }
        }
        #endregion

        #region TestService

        public override void InitializeUUTTestPanel()
        {
            base.InitializeUUTTestPanel();
            // Multimeters are assigned after the base has built the panels.
            SetUUTMultimeters();
        }

        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            DigitalIndicatorTestPanelViewModel testPanel = new DigitalIndicatorTestPanelViewModel(uutInfo, TestConfiguration, this);
            return testPanel;
        }

        protected override void BatchNewUUT()
        {
            try
            {
                AddUUTViewModel addVM = new AddUUTViewModel(this.TestConfiguration);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", addVM);
                // A cancelled or closed dialog (false or null) adds nothing.
                if (result != null && result.Value)
                {
                    ProcessAddingUUTList(addVM.UUTList);
                }
            }
            catch (Exception ex)
            {
                // Errors from the dialog or from adding the list are handled here rather than
                // propagated to the caller.
                ExceptionHelper.HandleException(ex);
            }
        }

        protected override void AddUUT(DomainModel.UUT uut)
        {
            // Passed to the edit dialog so units it creates are added through the same panel path.
            RefreshUUTHandler updateHandler = new RefreshUUTHandler(AddUUTPanel);
            EditUUTViewModel editUUTViewModel = new EditUUTViewModel(uut, updateHandler, this.TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", editUUTViewModel, View, MyWindow);
            if (result != null && result.Value)
            {
                // A missing resolution only warns; the unit is still added.
                if (!editUUTViewModel.UUT.Resolution.HasValue) ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                if (!editUUTViewModel.IsBatchMode)
                {
                    AddUUTPanel(editUUTViewModel.UUT);
                }
                else
                {
                    // Batch mode with an empty or null list adds nothing.
                    if (editUUTViewModel.BatchUUTList == null || editUUTViewModel.BatchUUTList.Count <= 0) return;

                    foreach (DomainModel.UUT autouut in editUUTViewModel.BatchUUTList)
                    {
                        AddUUTPanel(autouut);
                    }
                }
            }
        }

        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            DigitalIndicatorTestPanelViewModel uutPanel = new DigitalIndicatorTestPanelViewModel(uut, this.TestConfiguration, this);
            this.UUTTestPanels.Add(uutPanel);
        }

        public override void ScanUUT()
        {
            // Scans only for devices of the digital indicator instrument type.
            base.ScanTDAPDevice(TestConfiguration.UUTType, TdapInstrumentType.Pro_DigitalIndicator);
        }

        #endregion TestService

        #region Property

        public ObservableCollection<Pro_BaseErrorCalType> CalTypeList
        {
            get { return _CalTypeList; }
            set { SetPropertyValue(ref _CalTypeList, value, nameof(CalTypeList)); }
        }

        public Pro_BaseErrorCalType SelectedBaseErrorCalType
        {
            get { return _SelectedBaseErrorCal; }
            set { SetPropertyValue(ref _SelectedBaseErrorCal, value, nameof(SelectedBaseErrorCalType)); }
        }

        #endregion Property

        #region StationCalibration

        /// <summary>
        /// Starts the station setting.
        /// </summary>
        public override void InitializeTestProgram()
        {
            // Only an explicit false switches to station mode; a null configuration or null flag
            // keeps the traditional view and skips station setup.
            if (this.TestConfiguration?.UsingTraditionalModel == false)
            {
                _View = "Cal2UI_ProcessTestProgram_DigitalIndicatorStationView";

                IsSupportStation = true;
                StationSetting = new DigitalIndicatorStationModeConfigViewModel(IsRecognizer, TestConfiguration);

                CalTypeList = new ObservableCollection<Pro_BaseErrorCalType>(Pro_BaseErrorCalType.CalTypeList);
                this.AccuracyList = new List<double> { 0.1, 0.2, 0.3, 0.5, 1 };
            }

            // Runs after the station fields are set so the base initialization sees the station
            // view, setting and lists rather than the constructor defaults.
            base.InitializeTestProgram();
        }

        protected override ProcessStationModeConfigBaseViewModel CreateProcessStationModeConfigViewModel()
        {
            return new DigitalIndicatorStationModeConfigViewModel(IsRecognizer, TestConfiguration);
        }

        protected override void OnBusinessTypeChecked(object param)
        {
            // Parameters that are not a BusinessType are ignored, leaving both the property and
            // the settings file unchanged.
            if (param is BusinessType businessType)
            {
                BusinessType = businessType;
                // Persists the choice so GetBusinessType returns it on the next start; the value
                // is written as the numeric type ID that GetBusinessType parses back.
                INIFile.WriteINIValue(Path.Combine(Cal2FileSystem.Instance.DigitalIndicatorsControllersCalibrationConfig), "BusinessType", "Type", BusinessType.TypeID.ToString());
            }
        }

        protected override BusinessType GetBusinessType()
        {
            string businessType = INIFile.ReadINIValue(Cal2FileSystem.Instance.DigitalIndicatorsControllersCalibrationConfig, "BusinessType", "Type");
            // A missing, non-numeric or zero value in the settings file falls back to the base
            // business type; zero is treated as "not chosen".
            if (!string.IsNullOrEmpty(businessType) && int.TryParse(businessType, out int value) && value != 0)
            {
                return BusinessType.Parse(value);
            }
            else
            {
                return base.GetBusinessType();
            }
        }

        #endregion StationCalibration
    }
    #endregion DigitalIndicatorTestProgramViewModel
}
