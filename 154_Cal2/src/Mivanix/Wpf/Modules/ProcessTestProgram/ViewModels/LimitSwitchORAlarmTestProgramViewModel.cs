/*
 * Hosts the limit-switch and alarm test program, exported as a non-shared view model tied to its
 * own view. It creates one LimitSwitchORAlarmTestPanelViewModel per unit and picks the multimeter
 * range from the unit's input signal. Units come in through single or batch dialogs, and each one
 * ends up as a panel in UUTTestPanels. Stopping calibration stops the program first, then every
 * panel.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.Device.Base;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// 压力液位温度流量 限位开关及超限报警ViewModel
    /// </summary>
    [ExportViewModel("Cal2ProcessLimitSwitchORAlarmTTestProgramVM"),
    PartCreationPolicy(CreationPolicy.NonShared)]
    public class LimitSwitchORAlarmTestProgramViewModel : ProcessTestProgramBaseViewModel
    {
        /// <summary>
        /// Selects this program's view name and marks it as not a temperature process type.
        /// </summary>
        public LimitSwitchORAlarmTestProgramViewModel()
        {
            _View = "Cal2UI_ProcessTestProgram_LimitSwitchORAliarmView";
            this.IsTemperatureProcessType = false;
        }


        public override bool OpenCalibrationProfile()
        {
            bool result = base.OpenCalibrationProfile();

            return result;
        }

        protected override void OpenDataInputPanel()
        {
            base.OpenDataInputPanel();
        }

        /// <summary>
        /// Maps the input signal unit to a range: mA and mA24V use the 100 mA current range, Volts
        /// the 50 V range and Millvolts the 100 mV range. Any other unit, or info that is not
        /// limit-switch gauge info, passes a null gear to the meter.
        /// </summary>
        public override bool SetMultimeterGear(UUTBaseInfo uutInfo)
        {
            //设置仪表档位
            MeasuringGearBase multimeterGear = null;
            IMultimeter multimeter = this.WorkingMultimeter.CommInstance as IMultimeter;
            if (uutInfo is LOOPLimitSwitchesAlarmsGaugeInfo)
            {
                var p = uutInfo as LOOPLimitSwitchesAlarmsGaugeInfo;
                if (p.InputSeletedItem == ElectricSignalUnit.mA)
                {
                    multimeterGear = CurrentMeasuringGear.I100mA;
                }
                else if (p.InputSeletedItem == ElectricSignalUnit.Volts)
                {
                    multimeterGear = VoltageMeasuringGear.U50V;
                }
                else if (p.InputSeletedItem == ElectricSignalUnit.Millvolts)
                {
                    multimeterGear = VoltageMeasuringGear.U100mV;
                }
                else if (p.InputSeletedItem == ElectricSignalUnit.mA24V)
                {
                    multimeterGear = CurrentMeasuringGear.I100mA;
                }
            }
            //如果需要修改仪表档位，则先清空采集值面板
            MultimeterValueCollection.Clear();
            // The collected-value panel is cleared before the range changes, so old readings are
            // not mixed with the new range; the result of SetMeasureGear is returned as is.
            return multimeter.SetMeasureGear(multimeterGear);
        }

        public override void OnStoppingCalibration()
        {
            base.OnStoppingCalibration();

            // After the base stop runs, each panel aborts its calibration thread and clears its
            // collecting flags.
            foreach (var uutPanel in UUTTestPanels)
            {
                (uutPanel as ProcessUUTTestPanelViewModelBase).OnStoppingCalibration();
            }
        }

        /// <summary>
        /// 初始化UUTPanel
        /// </summary>
        public override void InitializeUUTTestPanel()
        {
            base.InitializeUUTTestPanel();
            SetUUTMultimeters();
        }

        /// <summary>
        /// 创建UUT标定项目
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <returns></returns>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            // Every panel built here or in AddUUTPanel is a limit-switch panel linked back to this
            // program.
            return new LimitSwitchORAlarmTestPanelViewModel(uutInfo, TestConfiguration, this);
        }

        /// <summary>
        /// 批量添加UUT. 
        /// </summary>
        protected override void BatchNewUUT()
        {
            // Any failure in the add dialog or while adding the list goes to the shared exception
            // handler instead of propagating.
            try
            {
                //Add UUT windows
                var vm = new AddUUTViewModel(TestConfiguration);

                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);

                if (dialogResult.HasValue && dialogResult.Value)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception exe)
            {
                ExceptionHelper.HandleException(exe);
            }
        }

        /// <summary>
        /// 添加UUT.
        /// </summary>
        protected override void AddUUT(Cal2.DomainModel.UUT uut)
        {

            // The edit dialog gets AddUUTPanel as its refresh callback, in addition to the
            // explicit adds below.
            var uutDataEntry = new RefreshUUTHandler(AddUUTPanel);
            //Edit UUT windows
            var vm = new EditUUTViewModel(uut, uutDataEntry, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };
            var dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, View, MyWindow);

            if (dialogResult.HasValue && dialogResult.Value)
            {
                // A missing resolution only raises a warning; the unit is still added.
                if (!vm.UUT.Resolution.HasValue)
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                // A single unit is added directly; batch mode adds one panel per entry and nothing
                // when the list is null or empty.
                if (!vm.IsBatchMode)
                {
                    AddUUTPanel(vm.UUT);
                }
                else
                {
                    if (vm.BatchUUTList != null && vm.BatchUUTList.Count > 0)
                    {
                        foreach (Cal2.DomainModel.UUT uutsitem in vm.BatchUUTList)
                        {
                            AddUUTPanel(uutsitem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 添加UUTPanel.
        /// </summary>
        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            var uutPanel = new LimitSwitchORAlarmTestPanelViewModel(uut, this.TestConfiguration, this);
            UUTTestPanels.Add(uutPanel);
        }

        /// <summary>
        /// Adds no checks beyond the base validation.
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
