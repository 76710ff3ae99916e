/*
 * Supplies the temperature-controller parts of a process calibration test program to its base view
 * model: the view name, the station-mode settings, the data center and the dialogs for adding
 * units under test. Every panel it creates is a TemperatureControllerTestPanelViewModel that
 * points back to this view model. Panels added through the add dialogs join UUTTestPanels and
 * share the program's TestConfiguration. Station panels get a new temperature-controller UUT
 * record and a cloned configuration instead. The chosen business type is written to the
 * temperature-controller INI file.
 */
using System;
using System.Text;
using System.ComponentModel.Composition;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel;
using Cal2.Core.Extensions;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Wpf.Modules.DataCenter.ViewModels;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a new instance for every import instead of reusing one.
    /// </summary>
    [ExportViewModel("Cal2ProcessTemperatureControllerTestProgramVM")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TemperatureControllerTestProgramViewModel : ProcessTestProgramBaseViewModel
    {
        #region properties
        string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, () => Title); }
        }
        #endregion

        #region constructor
        public TemperatureControllerTestProgramViewModel()
        {
            // Key of the view that displays this view model.
            _View = "Cal2UI_ProcessTestProgram_TemperatureControllerView";
            IsSupportStation = true;
            // The base constructor runs before this body, so IsRecognizer and TestConfiguration
            // hold whatever it set. CreateProcessStationModeConfigViewModel builds the same type.
            StationSetting = new TemperatureControllerStationModeConfigViewModel(IsRecognizer, TestConfiguration);

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TEMPERATURE_CONTROLLER_CALIBRATION_PROGRAM");
        }
        #endregion     

        #region function methods
        /// <summary>
        /// The base stop runs first, then each panel is stopped. The cast assumes every panel is a
        /// process panel, which holds for the panels this class creates.
        /// </summary>
        public override void OnStoppingCalibration()
        {
            base.OnStoppingCalibration();
            foreach (UUTTestPanelViewModelBase uutTestpanel in UUTTestPanels)
            {
                (uutTestpanel as ProcessUUTTestPanelViewModelBase).OnStoppingCalibration();
            }
        }

        protected override void OpenDataCenter()
        {
            // The data center is limited to the configuration's UUT type and opens as a child of
            // this view's window.
            SpecifyUUTDataCenterViewModel dataCenter = new SpecifyUUTDataCenterViewModel(TestConfiguration.UUTType);
            ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_DataProgram_SpecifyUUTDataCenterView", dataCenter, View, MyWindow);
        }
        #endregion

        #region private methods
        protected override ProcessStationModeConfigBaseViewModel CreateProcessStationModeConfigViewModel()
        {
            return new TemperatureControllerStationModeConfigViewModel(IsRecognizer, TestConfiguration);
        }
        /// <summary>
        /// Any parameter that is not a BusinessType is ignored. The chosen type's TypeID is stored
        /// under section "BusinessType", key "Type", so the choice survives this view model.
        /// </summary>
        protected override void OnBusinessTypeChecked(object param)
        {
            if (param is BusinessType)
            {
                BusinessType type = (BusinessType)param;
                this.BusinessType = type;
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.TemperatureControllerCalibrationConfig,
                                                "BusinessType", "Type", BusinessType.TypeID.ToString());
            }
        }

        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            // The panel receives this view model as its owner.
            TemperatureControllerTestPanelViewModel panel = new TemperatureControllerTestPanelViewModel(uutInfo, TestConfiguration,this);
            return panel;
        }

        protected override void BatchNewUUT()
        {
            try
            {
                AddUUTViewModel addUUTViewModel = new AddUUTViewModel(TestConfiguration);
                // ShowDialog returns a nullable bool. Only an explicit true result passes the
                // entered list on. Cancel or null adds nothing.
                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", addUUTViewModel);
                if (dialogResult != null && dialogResult.Value)
                {
                    ProcessAddingUUTList(addUUTViewModel.UUTList);
                }
            }
            catch (Exception ex)
            {
                // Errors from the dialog or the list handling go to the shared handler instead of
                // propagating.
                ExceptionHelper.HandleException(ex);
            }
        }
        protected override void AddUUT(Cal2.DomainModel.UUT uut)
        {
            // AddUUTPanel is passed as the refresh callback, so the edit dialog can add panels
            // through it.
            RefreshUUTHandler refreshHandler = new RefreshUUTHandler(AddUUTPanel);
            EditUUTViewModel editUUTVM = new EditUUTViewModel(uut, refreshHandler, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };

            bool? dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", editUUTVM, View, MyWindow);
            if (dialogResult != null && dialogResult.Value)
            {
                // A missing resolution only triggers a warning. The UUT is still added below.
                if(editUUTVM.UUT.Resolution == null)
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));

                if (editUUTVM.IsBatchMode == false)
                {
                    AddUUTPanel(editUUTVM.UUT);
                }
                else//如果批量处理，则展示批量UUT
                {
                    // In batch mode, a null or empty batch list adds no panels.
                    if (editUUTVM.BatchUUTList != null && editUUTVM.BatchUUTList.Count > 0)
                    {
                        foreach (var item in editUUTVM.BatchUUTList)
                        {
                            AddUUTPanel(item);
                        }
                    }
                }
            }
        }
        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            // Unlike station panels, this panel uses the program's own TestConfiguration instance.
            var panelVM = new TemperatureControllerTestPanelViewModel(uut, TestConfiguration,this);
            UUTTestPanels.Add(panelVM);
        }
        protected override ProcessUUTTestPanelViewModelBase CreateStationUUTTestPanel(ConfigurableDevice multSource, ConfigurableDevice autoReader)
        {
            // Station panels start from a new temperature-controller record instead of an entered
            // UUT.
            UUTBaseInfo uut = new Pro_TemperatureControllerInfo();
            // Each station panel gets its own clone, so changes made through one panel's
            // configuration are not made on the program's instance.
            TestProgramConfiguration cfg = TestConfiguration.Clone();

            TemperatureControllerTestPanelViewModel panelVM =
                new TemperatureControllerTestPanelViewModel(uut, cfg, this,multSource, autoReader);

            return panelVM;
        }
        #endregion
    }
}
