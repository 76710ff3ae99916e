/*
 * Program-level view model for loop indicator testing, exported under a name with a NonShared
 * creation policy, so each import gets its own instance. It creates a
 * LoopIndicatorsTestPanelViewModel for each unit added through the add or edit dialogs, and passes
 * a stop on to every panel after its own base stop. SetMultimeterGear picks the meter range from
 * the unit's input signal type, clears MultimeterValueCollection and returns the device's result.
 * The panels call it before calibrating and average MultimeterValueCollection when reading.
 */
using System;
using System.Text;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase;
using Cal2.Device.Base;
using Cal2.Device.Base.Multimeters;
using Cal2.DomainModel.Calibration.TestData;
using System.Windows.Threading;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Wpf.Modules.TestProgramBase;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// 回路指示表测试程序ViewModel。
    /// </summary>
    [ExportViewModel("Cal2ProcessLoopIndicatorsTestProgramVM")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LoopIndicatorsTestProgramViewModel : ProcessTestProgramBaseViewModel
    {
        /// <summary>
        /// 构造方法。
        /// </summary>
        public LoopIndicatorsTestProgramViewModel()
        {
            // Names the view that is shown for this program.
            base._View = "Cal2UI_ProcessTestProgram_LoopIndicatorsView";
            base.IsTemperatureProcessType = false;
        }
        /// <summary>
        /// 显示数据输入界面。
        /// </summary>
        protected override void OpenDataInputPanel()
        {
            base.OpenDataInputPanel();
        }
        /// <summary>
        /// 停止校准执行的方法。
        /// </summary>
        public override void OnStoppingCalibration()
        {
            // The base stop runs first, then each panel's own stop; every panel must be a
            // ProcessUUTTestPanelViewModelBase, since the cast is not checked.
            base.OnStoppingCalibration();

            foreach (UUTTestPanelViewModelBase item in this.UUTTestPanels)
            {
                (item as ProcessUUTTestPanelViewModelBase).OnStoppingCalibration();

            }
        }
        /// <summary>
        /// 初始化测试面板方法。
        /// </summary>
        public override void InitializeUUTTestPanel()
        {
            base.InitializeUUTTestPanel();
            // The multimeters are set up only after the base has built the panels.
            SetUUTMultimeters();
        }
        /// <summary>
        /// 生成新的测试面板实例。
        /// </summary>
        /// <param name="uutInfo">新的UUT信息。</param>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {

            // Every panel this program creates is a loop indicator panel bound to this view model.
            return new LoopIndicatorsTestPanelViewModel(uutInfo, TestConfiguration, this);
        }

        /// <summary>
        /// 生成新的UUT实例。
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                AddUUTViewModel viewModel = new AddUUTViewModel(TestConfiguration);

                // Units are added only when the dialog returns true.
                bool? outDialogResult = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", viewModel);

                if (outDialogResult.HasValue && outDialogResult.Value)
                {
                    this.ProcessAddingUUTList(viewModel.UUTList);
                }

            }
            catch (Exception e)
            {
                // Any failure while showing the dialog or adding units goes to the shared
                // exception handler.
                ExceptionHelper.HandleException(e);
            }

        }
        /// <summary>
        /// 回路指示表新增被测对象方法。
        /// </summary>
        protected override void AddUUT(Cal2.DomainModel.UUT uut)
        {
            #region 刷新主界面的方法
            // The dialog receives AddUUTPanel as its refresh handler.
            RefreshUUTHandler refresh = new RefreshUUTHandler(this.AddUUTPanel);
            #endregion 刷新主界面的方法

            EditUUTViewModel viewModel = new EditUUTViewModel(uut, refresh, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };
            bool? outDialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", viewModel, this.View, this.MyWindow);

            if (outDialogResult.HasValue && outDialogResult.Value)
            {
                // A missing resolution only shows a warning; the unit is still added.
                if (!viewModel.UUT.Resolution.HasValue)
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                // Single mode adds the one edited unit; batch mode adds each unit in BatchUUTList,
                // and an empty or null list adds nothing.
                if (!viewModel.IsBatchMode)
                {
                    AddUUTPanel(viewModel.UUT);
                }
                else
                {
                    if (viewModel.BatchUUTList != null && viewModel.BatchUUTList.Count > 0)
                    {
                        foreach (Cal2.DomainModel.UUT uutItem in viewModel.BatchUUTList)
                        {
                            AddUUTPanel(uutItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 添加测试面板方法。
        /// </summary>
        /// <param name="uut">回路指示表Info信息。</param>
        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            // Adding the panel to UUTTestPanels is what makes it part of AutoCalibration and stop
            // handling.
            var uutTestPanelViewModel = new LoopIndicatorsTestPanelViewModel(uut, TestConfiguration, this);
            this.UUTTestPanels.Add(uutTestPanelViewModel);
        }

        public override bool ValidUUTInfo()
        {
            // No checks are added beyond those of the base.
            if (!base.ValidUUTInfo())
            {
                return false;
            }

            return true;
        }
        public override   bool SetMultimeterGear(UUTBaseInfo uutInfo)
        {
            // waittingGear stays null when the unit is not a loop indicator or its input unit is
            // none of the four handled, and null is then passed to SetMeasureGear.
            MeasuringGearBase waittingGear=null;
            // If the working device does not implement IMultimeter, the cast gives null.
            Cal2.Device.Interfaces.Electrics.IMultimeter multimeter = WorkingMultimeter.CommInstance as Cal2.Device.Interfaces.Electrics.IMultimeter;
            if (uutInfo is LOOPIndicatorsGaugeInfo)
            {
                LOOPIndicatorsGaugeInfo gaugeInfo = uutInfo as LOOPIndicatorsGaugeInfo;

                // Each input signal unit maps to a fixed meter range: mA to 100 mA, Volts to 50 V,
                // Millivolts to 100 mV, and mA24V to 100 mA.
                if (gaugeInfo.InputSeletedItem == ElectricSignalUnit.mA)
                {
                    waittingGear = CurrentMeasuringGear.I100mA;
                }
                else if (gaugeInfo.InputSeletedItem == ElectricSignalUnit.Volts)
                {
                    waittingGear = VoltageMeasuringGear.U50V;
                }
                else if (gaugeInfo.InputSeletedItem == ElectricSignalUnit.Millvolts)
                {
                    waittingGear = VoltageMeasuringGear.U100mV;
                }
                else if(gaugeInfo.InputSeletedItem==ElectricSignalUnit.mA24V)
                {
                    waittingGear = CurrentMeasuringGear.I100mA;
                }
            }
            // Earlier readings are cleared on every call, so they no longer count in the panel's
            // average.
            this.MultimeterValueCollection.Clear();
    
            // A false result makes AutoCalibration stop before its first cycle and makes
            // ConverselyCalibrationAutoCollectData skip the point.
            return multimeter.SetMeasureGear(waittingGear);
        }
    }
}
