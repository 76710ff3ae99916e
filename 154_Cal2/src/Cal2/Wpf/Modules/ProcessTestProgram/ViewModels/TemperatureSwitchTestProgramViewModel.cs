/*
 * Runs the temperature switch test program screen, exported for lookup by name, with one
 * TemperatureSwitchTestPanelViewModel per unit under test. UUTs come in through a batch-add dialog
 * or an edit dialog, and both paths end in AddUUTPanel, which appends a panel to UUTTestPanels.
 * Stopping a calibration runs the base stop first, then tells each panel to stop. Opening the
 * profile, the data input panel and UUT validation add nothing here and just return or run the
 * base behaviour.
 */
using Cal2.DomainModel;
using Cal2.Wpf.Modules.ProcessTestProgram.Views;
using System;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

using System.ComponentModel.Composition;

using Selbera.Domain;

using Selbera.Comm.Common;


using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Util;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// NonShared creation gives every import of this exported view model its own instance, so two
    /// open programs never share one panel list.
    /// </summary>
    [ExportViewModel("Cal2ProcessTemperatureSwitchTestProgramVM")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TemperatureSwitchTestProgramViewModel : ProcessTestProgramViewModel
    {
        #region 构造函数

        public TemperatureSwitchTestProgramViewModel()
        {
            // Names the view the base class shows for this program; the switch program uses the
            // shared process switch view.
            _View = "Cal2UI_ProcessTestProgram_SwitchView";
        }

        #endregion 构造函数

        #region 方法

        #region 工作方法

        public override bool OpenCalibrationProfile()
        {
            bool re = base.OpenCalibrationProfile();
            return re;
        }

        protected override void OpenDataInputPanel()
        {
            base.OpenDataInputPanel();
        }

        public override void OnStoppingCalibration()
        {
            // The base stop runs before the panels are told, so program-level state is already
            // stopping when each panel reacts.
            base.OnStoppingCalibration();

            // Each panel must be a ProcessUUTTestPanelViewModelBase, because the cast result is
            // used without a null check.
            foreach (var uut in UUTTestPanels)
            {
                ((uut as ProcessUUTTestPanelViewModelBase)).OnStoppingCalibration();
            }
        }

        public override void InitializeUUTTestPanel()
        {
            base.InitializeUUTTestPanel();
            // Runs after the base has built the panels, so the multimeter assignment sees the full
            // panel list.
            SetUUTMultimeters();
        }

        public override Cal2.Wpf.Modules.TestProgramBase.ViewModels.UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            TemperatureSwitchTestPanelViewModel testPanelViewModel = new TemperatureSwitchTestPanelViewModel(uutInfo, TestConfiguration, this);
            return testPanelViewModel;
        }

        protected override void BatchNewUUT()
        {
            try
            {
                Cal2.Wpf.Modules.UUT.ViewModels.AddUUTViewModel vm = new Cal2.Wpf.Modules.UUT.ViewModels.AddUUTViewModel(TestConfiguration);

                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                // ShowDialog returns a nullable bool; only an explicit true adds the UUTs, while
                // cancel or a closed window (false or null) discards them.
                if (result == true)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                // Failures from the dialog or from adding the list go to the shared exception
                // handler instead of reaching the caller.
                Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
            }
        }

        protected override void AddUUT(Cal2.DomainModel.UUT uut)
        {

            // The handler lets the edit dialog push each saved UUT straight into this program's
            // panel list through AddUUTPanel.
            Cal2.Wpf.Modules.UUT.ViewModels.RefreshUUTHandler handler = new Cal2.Wpf.Modules.UUT.ViewModels.RefreshUUTHandler(AddUUTPanel);
            Cal2.Wpf.Modules.UUT.ViewModels.EditUUTViewModel editUUTViewModel = new Cal2.Wpf.Modules.UUT.ViewModels.EditUUTViewModel(uut, handler, this.TestConfiguration.Configuration)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };

            bool? result = Cal2.Wpf.ModuleBase.ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", editUUTViewModel, View, MyWindow);
            if (result == true)
            {
                // A missing resolution only raises a warning; the UUT is still added below.
                if (!editUUTViewModel.UUT.Resolution.HasValue)
                {
                    Cal2.Wpf.ModuleBase.ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                }
                // In batch mode every UUT in the batch list gets its own panel; a null or empty
                // batch list adds nothing.
                if (!editUUTViewModel.IsBatchMode)
                {
                    AddUUTPanel(editUUTViewModel.UUT);
                }
                else
                    if (editUUTViewModel.BatchUUTList != null && editUUTViewModel.BatchUUTList.Count > 0)
                    {
                        foreach (var one in editUUTViewModel.BatchUUTList)
                        {
                            AddUUTPanel(one);
                        }
                    }
            }
        }

        protected override void AddUUTPanel(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uut)
        {
            // Passing this program as owner lets the panel reach the program's shared state, such
            // as its test configuration.
            TemperatureSwitchTestPanelViewModel uutPanelViewmodel = new TemperatureSwitchTestPanelViewModel(uut, TestConfiguration,this);
            UUTTestPanels.Add(uutPanelViewmodel);
        }

        public override bool ValidUUTInfo()
        {
            if (!base.ValidUUTInfo())
            {
                return false;
            }
            return true;
        }

        #endregion 工作方法

        #endregion 方法
    }
}
