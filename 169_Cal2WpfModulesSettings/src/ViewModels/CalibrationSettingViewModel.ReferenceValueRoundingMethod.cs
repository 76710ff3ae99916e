/*
 * Lets the user choose, for each of 17 pressure-instrument types, how its reference value is
 * rounded, and opens two further settings dialogs. For the rounding setting, the current method of
 * each type is read from GlobalParam.Instance into a fixed-order list. A list of tile visibilities
 * is built in the same order, and both lists are handed to a dialog view model. If the dialog is
 * confirmed, each row's chosen method is written back to GlobalParam.Instance by matching the row
 * name. The other two methods each show a dialog and pass any exception to
 * ExceptionHelper.HandleException.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.Settings.ViewModels
{
    /// <summary>
    /// 校准设置
    /// </summary>
    public partial class CalibrationSettingViewModel : ModuleViewModel
    {
        #region Properties
        #region 参考值取值方式
        /// <summary>
        /// Edits the shared rounding settings through a modal dialog and changes
        /// GlobalParam.Instance only when the dialog returns true; nothing is written back before
        /// that point.
        /// </summary>
        private void ReferenceValueRoundingMethodConfig()
        {
            // Both lists come from the current global state, so the dialog opens with the values
            // and visibilities in effect at this moment, listed in the same 17-instrument order.
            ReferenceValueRoundMethodConfigViewModel vm = new ReferenceValueRoundMethodConfigViewModel(GetReferenceValueRoundingMethodList(), GetReferenceValueRoundingMethodVisibilityList());
            // ShowDialog gives a nullable bool, so a closed or cancelled dialog (null or false)
            // needs no separate handling.
            bool? result = _uiVisualizer.ShowDialog("ReferenceValueRoundMethodConfigView", vm);
            // Both HasValue and Value must be true, so the whole write-back loop is skipped on
            // null or false and every instrument keeps its earlier method.
            if (result.HasValue && result.Value)
            {
                // Rows are written back by name rather than by position, so their order in the
                // dialog's collection does not matter.
                ObservableCollection<ReferenceValueRoundMethodDefinition> mehtodLists = vm.ReferenceValueRoundMethodList;
                for (int i = 0; i < mehtodLists.Count; i++)
                {
                    // A row whose name matches none of the constants is skipped. If two rows share
                    // a name, the later row overwrites the earlier one's assignment.
                    string name = mehtodLists[i].Name;
                    // The string equality here is ordinal and case-sensitive, so a name differing
                    // only in case from a vm constant is treated as no match and ignored.
                    if (name == vm.DIALPRESSUREGAUGE)
                        GlobalParam.Instance.DialPressureGauge.ReferenceValueRoundMehtod = mehtodLists[i].ReferenceValueRoundingMethod;
                    else if (name == vm.PRECISEDIALPRESSUREGAUGE)
                        GlobalParam.Instance.PrecisionPressureGauge.ReferenceValueRoundMehtod = mehtodLists[i].ReferenceValueRoundingMethod;
                    else if (name == vm.DIGITALPRESSUREGAUGE)
                        GlobalParam.Instance.DigitalPressureGauge.ReferenceValueRoundMehtod = mehtodLists[i].ReferenceValueRoundingMethod;
                    else if (name == vm.PRESSURETRANSMITTER)
                        GlobalParam.Instance.PressureTransmitter.ReferenceValueRoundMehtod = mehtodLists[i].ReferenceValueRoundingMethod;
                    else if (name == vm.PRESSURESWITCHES)
                        GlobalParam.Instance.PressureSwitch.ReferenceValueRoundMehtod = mehtodLists[i].ReferenceValueRoundingMethod;
                    else if (name == vm.PRESSURESENSORS)
                        GlobalParam.Instance.PressureSensor.ReferenceValueRoundMehtod = mehtodLists[i].ReferenceValueRoundingMethod;
                    else if (name == vm.PRESSURECONTROLLERS)
                        GlobalParam.Instance.PressureController.ReferenceValueRoundMehtod = mehtodLists[i].ReferenceValueRoundingMethod;
                    else if (name == vm.SPHYGMOMANOMETER)
                        GlobalParam.Instance.Sphygmomanometer.ReferenceValueRoundMehtod = mehtodLists[i].ReferenceValueRoundingMethod;
                    else if (name == vm.PRESSUREREGULATOR)
                        GlobalParam.Instance.PressureRegulator.ReferenceValueRoundMehtod = mehtodLists[i].ReferenceValueRoundingMethod;
                    else if (name == vm.PRESSUREREGULATORSWITHFLOWMETER)
                        GlobalParam.Instance.PressureRegulatorWithFlowmeter.ReferenceValueRoundMehtod = mehtodLists[i].ReferenceValueRoundingMethod;
                    else if (name == vm.LOCOMOTIVEPRESSUREGAUGE)
                        GlobalParam.Instance.LocomotivePressureGauge.ReferenceValueRoundMehtod = mehtodLists[i].ReferenceValueRoundingMethod;
                    else if (name == vm.IPCONVERTERS)
                        GlobalParam.Instance.IPConverters.ReferenceValueRoundMehtod = mehtodLists[i].ReferenceValueRoundingMethod;
                    else if (name == vm.ANEROIDBAROMETER)
                        GlobalParam.Instance.AneroidBarometer.ReferenceValueRoundMehtod = mehtodLists[i].ReferenceValueRoundingMethod;
                    else if (name == vm.DIGITALBAROMETER)
                        GlobalParam.Instance.DigitalBarometer.ReferenceValueRoundMehtod = mehtodLists[i].ReferenceValueRoundingMethod;
                    else if (name == vm.ATMOSPHERICPRESSURESENSOR)
                        GlobalParam.Instance.AtmosphericPressureSensor.ReferenceValueRoundMehtod = mehtodLists[i].ReferenceValueRoundingMethod;
                    else if (name == vm.PRESSURESCANNER)
                        GlobalParam.Instance.PressureScanner.ReferenceValueRoundMehtod = mehtodLists[i].ReferenceValueRoundingMethod;
                    else if (name == vm.BLOODPRESSURESIMULATOR)
                        GlobalParam.Instance.BloodPressureSimulator.ReferenceValueRoundMehtod = mehtodLists[i].ReferenceValueRoundingMethod;
                }
            }

        }

        /// <summary>
        /// Returns the current rounding method of each instrument in a fixed order, one entry per
        /// instrument and 17 in all. Adding an instrument means adding it here, in the visibility
        /// list at the same position, and as a name branch in the write-back loop.
        /// </summary>
        List<ReferenceValueRoundingMethod> GetReferenceValueRoundingMethodList()
        {
            // The list is rebuilt from GlobalParam.Instance on every call, so it reflects any
            // changes saved earlier.
            List<ReferenceValueRoundingMethod> ls = new List<ReferenceValueRoundingMethod>() { 
            GlobalParam.Instance.DialPressureGauge.ReferenceValueRoundMehtod,
            GlobalParam.Instance.PrecisionPressureGauge.ReferenceValueRoundMehtod,
            GlobalParam.Instance.DigitalPressureGauge.ReferenceValueRoundMehtod,
            GlobalParam.Instance.PressureTransmitter.ReferenceValueRoundMehtod,
            GlobalParam.Instance.PressureSwitch.ReferenceValueRoundMehtod,
            GlobalParam.Instance.PressureSensor.ReferenceValueRoundMehtod,
            GlobalParam.Instance.PressureController.ReferenceValueRoundMehtod,
            GlobalParam.Instance.Sphygmomanometer.ReferenceValueRoundMehtod,
            GlobalParam.Instance.PressureRegulator.ReferenceValueRoundMehtod,
            GlobalParam.Instance.PressureRegulatorWithFlowmeter.ReferenceValueRoundMehtod,
            GlobalParam.Instance.LocomotivePressureGauge.ReferenceValueRoundMehtod,
            GlobalParam.Instance.IPConverters.ReferenceValueRoundMehtod,
            GlobalParam.Instance.AneroidBarometer.ReferenceValueRoundMehtod,
            GlobalParam.Instance.DigitalBarometer.ReferenceValueRoundMehtod,
            GlobalParam.Instance.AtmosphericPressureSensor.ReferenceValueRoundMehtod,
            GlobalParam.Instance.PressureScanner.ReferenceValueRoundMehtod,
            GlobalParam.Instance.BloodPressureSimulator.ReferenceValueRoundMehtod
            };
            // The caller receives a new list each time, so changing it does not reorder or resize
            // the global settings.
            return ls;
        }
        /// <summary>
        /// Collects one tile Visibility per instrument, in the same order as
        /// GetReferenceValueRoundingMethodList, so both lists have 17 entries.
        /// </summary>
        List<Visibility> GetReferenceValueRoundingMethodVisibilityList()
        {
            // The visibilities are read from this view model's tile properties at call time, so
            // hiding a tile before opening the dialog changes what is passed in.
            List<Visibility> ls = new List<Visibility>() { 
            DialPressureGaugeUcTileVisibility,
            PreciseDialPressureGaugeUcTileVisibility,
            DigitalPressureGaugeUcTileVisibility,
            PressureTransmitterUcTileVisibility,
            PressureSwitchUcTileVisibility,
            PressureSensorUcTileVisibility,
            PressureControllerUcTileVisibility ,
            SphygmomanometerUcTileVisibility,
            PressureRegulatorUcTileVisibility,
            PressureRegulatorWithFlowmeterUcTileVisibility,
            LocomotivePressureGaugeUcTileVisibility,
            IPConvertersUcTileVisibility,
            AneroidBarometerUcTileVisibility,
            DigitalBarometerUcTileVisibility,
            AtmosphericPressureSensorUcTileVisibility,
            PressureScannerUcTileVisibility,
            BloodPressureSimulatorUcTileVisibility
            };
            // Returned as a new list, so later changes to the tile properties do not change what
            // the dialog received.
            return ls;
        }
        #endregion

        #region 智能识别工具
        /// <summary>
        /// 开启软件智能识别工具
        /// </summary>
        public IDelegateCommand OpenINTELRConfigWindowCommand { get; private set; }

        /// <summary>
        /// Shows the intelligent recognizer configuration dialog. Nothing in this method uses the
        /// dialog result afterwards.
        /// </summary>
        private void OpenINTELRConfigWindow()
        {
            // The view model is built inside the try, so an exception from its constructor is
            // handled the same way as one from showing the dialog.
            try
            {
                IntelligentRecognizerConfigurationViewModel vm = new IntelligentRecognizerConfigurationViewModel(true);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_IntelligentRecognizerConfigurationView", vm);
            }
            catch (Exception ex)
            {

                // The exception is passed to the shared handler instead of leaving this method
                // directly.
                ExceptionHelper.HandleException(ex);
            }
        }

        #endregion
        #endregion
        #region Command
        /// <summary>
        /// 打开系统管理配置窗口
        /// </summary>
        void EditSystemPolicy()
        {
            // Shows the system policy dialog, using the same try/catch pattern as
            // OpenINTELRConfigWindow.
            try
            {
                SystemPolicySettingViewModel vm = new SystemPolicySettingViewModel();
                // The bool result is captured but not read, so this method does the same thing
                // whether the dialog is confirmed or cancelled.
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_Settings_SystemPolicySettingView", vm);
            }
            catch (Exception exception)
            {
                // Any exception from creating the view model or showing the dialog goes to the
                // shared handler.
                ExceptionHelper.HandleException(exception);
            }
        }
        #endregion
    }
}
