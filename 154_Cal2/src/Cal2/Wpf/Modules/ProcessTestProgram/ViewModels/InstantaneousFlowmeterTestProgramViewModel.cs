/*
 * Program-level view model for instantaneous flowmeter process calibration. It creates an
 * InstantaneousFlowmeterTestPanelViewModel for each unit under test, whether the unit comes from
 * panel initialization, a single add, a batch add or the add-UUT dialog. A stop request is passed
 * to the base class and then to every panel. The constructor sets the view name and marks the
 * program as not a temperature process type.
 */
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using System;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// NonShared gives each import its own instance, found by the exported view model name.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2ProcessInstantaneousFlowmeterTestProgramVM")]
    public class InstantaneousFlowmeterTestProgramViewModel : ProcessTestProgramBaseViewModel
    {
        public InstantaneousFlowmeterTestProgramViewModel()
        {
            this._View = "Cal2UI_ProcessTestProgram_InstantaneousFlowmeterView";
            this.IsTemperatureProcessType = false;
        }

        public override void OnStoppingCalibration()
        {
            // The base stop runs first, and then each panel aborts its own thread and resets its
            // flags.
            base.OnStoppingCalibration();
            foreach (UUTTestPanelViewModelBase panel in UUTTestPanels)
            {
                (panel as ProcessUUTTestPanelViewModelBase).OnStoppingCalibration();
            }
        }

        public override void InitializeUUTTestPanel()
        {
            // Multimeters are assigned only after the base has built the panels.
            base.InitializeUUTTestPanel();
            SetUUTMultimeters();
        }

        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            InstantaneousFlowmeterTestPanelViewModel uutTestPanel = new InstantaneousFlowmeterTestPanelViewModel(uutInfo, TestConfiguration, this);
            return uutTestPanel;
        }

        /// <summary>
        /// Adds the UUTs from the add dialog only when it returns true. Any exception is passed to
        /// ExceptionHelper and is not rethrown.
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                AddUUTViewModel vm = new AddUUTViewModel(TestConfiguration);

                bool? b1 = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (b1.HasValue && b1.Value)
                {
                    this.ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        protected override void AddUUT(UUT uut)
        {
            // AddUUTPanel is handed to the edit dialog as its refresh callback.
            RefreshUUTHandler handler = new RefreshUUTHandler(this.AddUUTPanel);
            EditUUTViewModel vm = new EditUUTViewModel(uut, handler, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };

            bool? b1 = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, View, MyWindow);
            if (b1.HasValue && b1.Value)
            {
                // A UUT without a resolution only triggers a warning, and it is still added.
                if (vm.UUT.Resolution == null)
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                }

                // In batch mode every UUT in BatchUUTList gets a panel, and an empty or null list
                // adds nothing.
                if (!vm.IsBatchMode)
                {
                    AddUUTPanel(vm.UUT);
                }
                else
                {
                    if (vm.BatchUUTList != null && vm.BatchUUTList.Count > 0)
                    {
                        foreach (UUT uutA in vm.BatchUUTList)
                        {
                            AddUUTPanel(uutA);
                        }
                    }
                }
            }
        }

        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            InstantaneousFlowmeterTestPanelViewModel vm = new InstantaneousFlowmeterTestPanelViewModel(uut, TestConfiguration, this);
            this.UUTTestPanels.Add(vm);
        }

        /// <summary>
        /// Adds no checks of its own and returns exactly what the base validation returns.
        /// </summary>
        public override bool ValidUUTInfo()
        {
            if (!base.ValidUUTInfo())
            {
                return false;
            }

            return true;
        }
    }
}
