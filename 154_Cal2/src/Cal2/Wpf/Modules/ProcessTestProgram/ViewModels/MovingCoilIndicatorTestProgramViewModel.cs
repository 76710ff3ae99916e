/*
 * Provides the exported view model for the moving coil temperature indicator test program and
 * builds on the shared process test program base. It names its view and creates a
 * MovingCoilIndicatorTestPanelViewModel for each UUT, whether the UUT arrives through the batch
 * add dialog or the edit view. Stopping a calibration runs the base logic first and then notifies
 * each panel. Panel initialization is followed by assigning multimeters.
 */
using System;
using System.ComponentModel.Composition;
using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.UUTInfo;
using System.Windows;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a fresh instance for every import, so each test program gets its
    /// own panel collection.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2ProcessMovingCoilTemperatureIndicatorTestProgramVM")]
    public class MovingCoilIndicatorTestProgramViewModel : ProcessTestProgramBaseViewModel
    {
        #region Variables

        private string _View;

        #endregion

        #region Properties

        public override string View
        {
            get
            {
                return _View;
            }
        }

        #endregion

        public MovingCoilIndicatorTestProgramViewModel()
        {
            // This key is returned by View and also passed to ShowView in AddUUT as the owning
            // view.
            _View = "Cal2UI_ProcessTestProgram_MovingCoilIndicatorView";
        }

        #region Functions

        public override bool OpenCalibrationProfile()
        {
            // Adds nothing to the base behaviour and returns its result unchanged.
            bool res = base.OpenCalibrationProfile();

            return res;
        }
        
        protected override void  OpenDataInputPanel()
        {
            // Toggles, so a second call closes a panel the first one opened.
            this.IsOpenDataInputPanel = !this.IsOpenDataInputPanel;
        }

        public override void OnStoppingCalibration()
        {
            base.OnStoppingCalibration();

            // Base stopping logic runs before any panel is notified, and panels are told in
            // collection order.
            foreach (UUTTestPanelViewModelBase panel in this.UUTTestPanels)
            {
                (panel as ProcessUUTTestPanelViewModelBase).OnStoppingCalibration();
            }
        }

        public override void InitializeUUTTestPanel()
        {
            base.InitializeUUTTestPanel();
            // Runs only after the base initialization has completed.
            SetUUTMultimeters();
        }

        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            MovingCoilIndicatorTestPanelViewModel panel = new MovingCoilIndicatorTestPanelViewModel(uutInfo, this.TestConfiguration, this);
            return panel;
        }

        protected override void BatchNewUUT()
        {
            try
            {
                var vm = new UUT.ViewModels.AddUUTViewModel(TestConfiguration);
                // Only an explicit true result processes the list; false or null (cancelled)
                // leaves the panels untouched, and any exception goes to ExceptionHelper.
                bool? res = this._uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (res.HasValue && res.Value)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        protected override void AddUUT(DomainModel.UUT uut)
        {
            // The edit view model gets AddUUTPanel as its refresh callback.
            UUT.ViewModels.RefreshUUTHandler refesh = new UUT.ViewModels.RefreshUUTHandler(this.AddUUTPanel);

            // The flags restrict the dialog to adding a UUT from the test program, with the UUT
            // type locked.
            var vm = new UUT.ViewModels.EditUUTViewModel(uut, refesh,
                    TestConfiguration.Configuration, false)
            {
                Title = ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };

            bool? res = ModuleManager.Instance.ShowView(this._uiVisualizer, "EditUUTView", vm,
                this.View, this.MyWindow);

            if (res.HasValue && res.Value)
            {
                // A missing resolution only triggers a warning; the UUT is still added.
                if (!vm.UUT.Resolution.HasValue)
                    ACalMessageBox.ShowWarning(ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                if (!vm.IsBatchMode)
                {
                    AddUUTPanel(vm.UUT);
                }
                else
                {
                    // In batch mode, a null or empty batch list adds no panel.
                    if (vm.BatchUUTList != null && vm.BatchUUTList.Count > 0)
                    {
                        foreach (DomainModel.UUT u in vm.BatchUUTList)
                        {
                            AddUUTPanel(u);
                        }
                    }
                }
            }
        }

        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            // Every call appends a new panel, and UUTs are not checked for duplicates.
            MovingCoilIndicatorTestPanelViewModel panel = new MovingCoilIndicatorTestPanelViewModel(uut, this.TestConfiguration, this);
            this.UUTTestPanels.Add(panel);
        }

        public override bool ValidUUTInfo()
        {
            // Adds no rule beyond the base validation.
            if (!base.ValidUUTInfo())
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
