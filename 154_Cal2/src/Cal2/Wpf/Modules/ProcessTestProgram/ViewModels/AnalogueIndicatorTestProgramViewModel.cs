/*
 * Runs calibration for process-type analogue temperature indicators, with one
 * AnalogueIndicatorTestPanelViewModel per unit under test. New units come in three ways: the batch
 * dialog, which hands its list to the base class, the edit dialog in single or batch mode, or
 * CreateUUTTestPanel. The edit path and CreateUUTTestPanel build the same panel type, with this
 * view model as the panel's owner. Before calibration each panel sets its cycle data visibility.
 * On stop, the base class stops first and then each panel is stopped.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Windows.Mvvm;
using System;
using System.ComponentModel.Composition;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// Pro 工艺类型：模拟量温度数显仪 校准程式 ViewModel 
    /// </summary>
    [ExportViewModel("Cal2ProcessAnalogueTemperatureIndicatorTestProgramVM")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AnalogueIndicatorTestProgramViewModel : ProcessTestProgramBaseViewModel
    {
        #region 构造函数
        /// <summary>
        /// Binds this view model to the analogue indicator view and turns on the manual control
        /// process button.
        /// </summary>
        public AnalogueIndicatorTestProgramViewModel()
            : base()
        {
            _View = "Cal2UI_ProcessTestProgram_AnalogueIndicatorView";
            IsShowManualControlProcessButton = true;
        }
        #endregion

        #region 重写成员
        protected override void BeforeCalibrationProcess()
        {
            base.BeforeCalibrationProcess();
            // The foreach casts every panel to AnalogueIndicatorTestPanelViewModel, so a panel of
            // any other type would throw InvalidCastException; the panel-creating methods in this
            // class produce only that type.
            foreach (AnalogueIndicatorTestPanelViewModel item in UUTTestPanels)
            {
                item.SetCycleDataVisibility();
            }
        }

        // 当停止校准
        public override void OnStoppingCalibration()
        {
            // The base class stops first; each panel is then cast to
            // ProcessUUTTestPanelViewModelBase and told to stop.
            base.OnStoppingCalibration();

            foreach (var item in UUTTestPanels)
            {
                (item as ProcessUUTTestPanelViewModelBase).OnStoppingCalibration();
            }
        }
        #endregion

        #region UUTTestPanels
        // 添加一个校准通道
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(DomainModel.Calibration.UUTInfo.UUTBaseInfo uutInfo)
        {
            return new AnalogueIndicatorTestPanelViewModel(uutInfo, this.TestConfiguration, this);
        }

        #endregion

        #region Override

        /// <summary>
        /// 根据设备待校数量批建待校表信息
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                var addVM = new AddUUTViewModel(TestConfiguration);
                // Only a true dialog result passes the entered list on; a false or null result
                // adds nothing, and any exception goes to ExceptionHelper instead of reaching the
                // caller.
                var result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", addVM);
                if (result.HasValue && result.Value) base.ProcessAddingUUTList(addVM.UUTList);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        protected override void AddUUT(DomainModel.UUT uut)
        {
            // The editor receives AddUUTPanel wrapped in a RefreshUUTHandler.
            var refreshHandler = new RefreshUUTHandler(this.AddUUTPanel);

            var vm = new EditUUTViewModel(uut, refreshHandler, this.TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,  
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };
            var viewName = "EditUUTView";
            var result = ModuleManager.Instance.ShowView(_uiVisualizer, viewName, vm, View, MyWindow);
            if (result.HasValue && result.Value)
            {
                // A missing Resolution only raises a warning; the unit is still added below.
                if (!vm.UUT.Resolution.HasValue) ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));


                if (!vm.IsBatchMode)
                {
                    AddUUTPanel(vm.UUT);
                }
                else
                {
                    // In batch mode each UUT in BatchUUTList gets its own panel; a null or empty
                    // list adds none.
                    if (vm.BatchUUTList != null && vm.BatchUUTList.Count > 0)
                    {
                        foreach (var uut1 in vm.BatchUUTList)
                        {
                            AddUUTPanel(uut1);
                        }
                    }
                }
            }
        }

        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            var uutPanel = new AnalogueIndicatorTestPanelViewModel(uut, this.TestConfiguration, this);
            UUTTestPanels.Add(uutPanel);

        }
        #endregion

        #region 重载方法


        /// <summary>
        /// 是否有效校准信息
        /// </summary>
        /// <returns></returns>
        public override bool ValidUUTInfo()
        {
            // The result is exactly the base check's result; no check is added here.
            if (!base.ValidUUTInfo())
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
