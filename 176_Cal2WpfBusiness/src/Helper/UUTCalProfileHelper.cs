/*
 * Opens, or resolves without a window, the calibration profile for a UUT, doing all of its work
 * inside the constructor. GetViewModelKey turns the UUT's class and type IDs into a full type
 * name. That CalibrationProfileBaseViewModel is created by reflection from the Cal2 assembly with
 * a clone of the given profile; it may run its set-point hooks, and it loads its history. The
 * helper then either shows the view model as a modal dialog through the imported IUIVisualizer and
 * records the outcome in Profile and IsOK, or takes the most recent history profile with no
 * window. Callers read Profile and IsOK after construction.
 */
using System.ComponentModel.Composition;
using System.Reflection;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows;
using Cal2.Windows.Mvvm;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;

namespace Cal2.Wpf.Business.Helper
{
    public class UUTCalProfileHelper : ViewModel
    {
        /// <summary>
        /// True only after the dialog returns true; it stays false when no window is shown or no
        /// key is found.
        /// </summary>
        bool _IsOK = false;
        public bool IsOK
        {
            get { return _IsOK; }
            set
            {
                SetPropertyValue(ref _IsOK, value, () => IsOK);
            }
        }
        /// <summary>
        /// Filled through MEF's Import attribute; the constructor uses it to show the modal dialog.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Ends up as the accepted dialog profile, the auto-set-points profile or the
        /// recent-history profile, depending on which path the constructor takes.
        /// </summary>
        CalibrationProfileBase _Profile;
        public CalibrationProfileBase Profile
        {
            get { return _Profile; }
            set
            {
                SetPropertyValue(ref _Profile, value, () => Profile);
            }
        }
        /// <summary>
        /// Shorter form that always passes isAutoSetPoints as false, so the automatic set-point
        /// hooks never run.
        /// </summary>
        public UUTCalProfileHelper(UUT uut, CalibrationProfileBase profile, bool isShowProfileWindow = false, bool isCanSave = true, Window parentWindow = null, string title = "")
            : this(uut, profile, isShowProfileWindow, false, isCanSave, parentWindow, title)
        {

        }
        public UUTCalProfileHelper(UUT uut, CalibrationProfileBase profile, bool isShowProfileWindow, bool isAutoSetPoints, bool isCanSave, Window parentWindow, string title = "")
        {
            // The class ID falls back to the current UUT type's class when the UUT has none;
            // UUTTypeID must have a value.
            string key = GetViewModelKey(
                   !uut.UUTClassID.HasValue ? uut.CurrentUUTType.ClassID : uut.UUTClassID.Value,
                   uut.UUTTypeID.Value);

            // An unmapped class and type pair gives an empty key; construction then stops here
            // with Profile null and IsOK false.
            if (string.IsNullOrEmpty(key))
                return;

            CalibrationProfileBase cloneProfile = null;

            // The dialog edits a clone, so the caller's object is untouched and any result comes
            // back only through Profile. UUTConfiguration is assigned from the original, so the
            // clone refers to the same configuration object.
            if(profile !=null)
            {
                cloneProfile = profile.Clone() as CalibrationProfileBase;
                cloneProfile.UUTConfiguration = profile.UUTConfiguration;
            }

            // The argument order uut, profile, isCanSave must match a constructor of the target
            // type, because CreateInstance selects the constructor from these arguments.
            object[] parameters = new object[] { uut, cloneProfile, isCanSave };

            // The type lookup is case-sensitive. CreateInstance returns null for an unknown type
            // name, and the as cast yields null for a type that is not a
            // CalibrationProfileBaseViewModel.
            CalibrationProfileBaseViewModel ppVM = Assembly.Load("Cal2").CreateInstance(key, false, BindingFlags.Default, null, parameters, null, null) as CalibrationProfileBaseViewModel;

            // For automatic set points the hooks run in a fixed order: set-point mode, point
            // count, low count, then a reset of all set points; the resulting profile is taken at
            // once.
            if (ppVM != null && isAutoSetPoints)
            {
                ppVM.OnSetPointModeChanged();
                ppVM.OnSetPointNumberChanged();
                ppVM.OnSetPointNumberChangedLow();
                ppVM.OnSetPointNumberChangedResetAllItemsSetPoints();
                this.Profile = ppVM.Profile;
            }
            else
            {
                if(ppVM != null && profile != null)
                {
                    // Without automatic set points, only the original profile's cycle count is
                    // restored onto the view model's cloned profile.
                    ppVM.UpdateCycle(profile);
                }
            }
            // A non-empty title replaces the view model's default localized title.
            if (!string.IsNullOrEmpty(title))
            {
                ppVM.Title = title;
            }

            // History is loaded on every path, before either the dialog or the silent lookup reads
            // it.
            ppVM.InitPointProfile();
                       
            // With no incoming profile, the most recent history entry is preloaded so the dialog
            // opens on it.
            if (isShowProfileWindow)
            {
                //得到历史检定点配置
                if (profile == null)
                    ppVM.GetRecentHistoryCalPointProfile();
                // Only a true result accepts; false or null leaves Profile as it was and sets IsOK
                // to false.
                bool? result = _uiVisualizer.ShowDialog(ppVM.ViewKey, ppVM, parentWindow);
                if (result == true)
                {
                    Profile = ppVM.Profile;
                    IsOK = true;
                }
                else
                {
                    IsOK = false;
                }
            }
            else
            {
                // Without a window, Profile becomes the view model's profile after the first
                // history entry, if there is one, has been applied to it; IsOK stays false.
                Profile = ppVM.GetRecentHistoryCalPointProfile();
            }
        }
        #region 根据设备ID和量程获取检定点

        /// <summary>
        /// Maps a class ID and a UUT type ID to a full type name under
        /// Cal2.Wpf.Modules.UUT.ViewModels.Profile. Classes 100, 400, 420 and 430 choose by type
        /// ID, while classes 200, 500 and 600 each give one name whatever the type. Any other
        /// class, or a type not listed under its class, returns string.Empty.
        /// </summary>
        private static string GetViewModelKey(int classID, int uutTypeID)
        {

            string viewModelKey = string.Empty;

            if (classID == 100)
            {
                switch (uutTypeID)
                {
                    case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE://普通压力表
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.DialPressureGaugeCalibrationProfileViewModel";
                        break;
                    // These three types share the general pressure profile view model.
                    case UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE://0.0级活塞式压力计
                    case UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE://压力校验仪
                    case UUTTypeConstant.P_SENSOR://精密压力真空表
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.PressureCalibrationProfileViewModel";
                        break;
                    case UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.ElectricContactPressureGaugeCalibrationProfileViewModel";
                        break;
                    case UUTTypeConstant.P_TRANSMITTER://精密压力变送器
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.PressureTransmitterCalibrationProfileViewModel";
                        break;
                    case UUTTypeConstant.P_SWITCHES://精密压力开关
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.PressureSwitchCalibrationProfileViewModel";
                        break;
                    case UUTTypeConstant.P_CONTROLLER://压力控制器
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.PressureControllerCalibrationProfileViewModel";
                        break;
                    case UUTTypeConstant.P_SPHYGMOMANOMETER://血压表
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.SphygmomanometerCalibrationProfileViewModel";
                        break;
                    case UUTTypeConstant.P_PRESSURE_REGULATOR://压力调节器
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.PressureRegulatorCalibrationProfileViewModel";
                        break;
                    case UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER://压力调节器带流量计
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.PressureRegulatorWithFlowmeterCalibrationProfileViewModel";
                        break;
                    case UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE://机车风压表
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.LocomotivePressureCalibrationProfileViewModel";
                        break;
                    case UUTTypeConstant.P_IPCONVERTERS://风压转换器
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.IPConvertersCalibrationProfileViewModel";
                        break;
                    case UUTTypeConstant.P_ANEROID_BAROMETER://无液气压计
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.AneroidBarometerCalibrationProfileViewModel";
                        break;
                    case UUTTypeConstant.P_DIGITAL_BAROMETER://空盆气压计
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.DigitalBarometerCalibrationProfileViewModel";
                        break;
                    case UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR://大气压力传感器
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.AtmosphericPressureSensorCalibrationProfileViewModel";
                        break;
                    case UUTTypeConstant.P_PRESSURE_SCANNER://气压计校验器
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.PressureScannerCalibrationProfileViewModel";
                        break;
                    case UUTTypeConstant.P_BLOOD_PRESSURE_SIMULATOR://血压模拟器
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.BloodPressureSimulatorCalibrationProfileViewModel";
                        break;
                }
            }
            else if (classID == 200)
            {
                // The type ID is ignored for this class.
                viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.TemperatureCalibrationProfileViewModel";
            }
            else if (classID == 400)
            {
                switch (uutTypeID)
                {
                    case UUTTypeConstant.PRO_TRANSMITTER://压力变送器
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.Pro_TransmittersProfileViewModel";
                        break;
                    case UUTTypeConstant.PRO_DIGITAL_INDICATOR://数字显示表
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.Pro_Digital_IndicatorProfileViewModel";
                        break;
                    case UUTTypeConstant.PRO_TEMPERATURECIRCUITDETECTOR://回路检测仪
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.Pro_CircuitDetectorProfileViewModel";
                        break;
                    case UUTTypeConstant.PRO_MEASUREMENTRECORDER://测量记录仪
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.Pro_MeasurementRecorderProfileViewModel";
                        break;
                    case UUTTypeConstant.PRO_TEMPERATURE_DISPLAY://显示器
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.Pro_Display_ProfileViewModel";
                        break;
                    case UUTTypeConstant.PRO_MOVINGCOIL_INDIATOR://动圈显示仪表
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.Pro_MovingCoil_IndicatorProfileViewModel";
                        break;
                    case UUTTypeConstant.PRO_ANALOGUE_INDICATOR://指针显示仪表
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.Pro_Analog_IndicatorProfileViewModel";
                        break;

                    case UUTTypeConstant.PRO_RTD_INDICATOR://工业过程控制系统温度指示仪
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.RTDIndicatorProfileViewModel";
                        break;
                    case UUTTypeConstant.PRO_RTD_TRANSMITTER://工业过程控制系统温度变送器
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.RTDTransmittersProfileViewModel";
                        break;
                    case UUTTypeConstant.PRO_RTD_SWITCH://工业过程控制系统温度切换仪表
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.RTDSwitchesProfileViewModel";
                        break;

                    case UUTTypeConstant.PRO_TC_INDICATOR://温度指示器
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.TCIndicatorProfileViewModel";
                        break;
                    case UUTTypeConstant.PRO_TC_TRANSMITTER://温度变送器
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.TCTransmittersProfileViewModel";
                        break;
                    // This case and PRO_TEMPERATURE_SWITCH below map to different names even
                    // though both carry the same comment: PRO_TC_SWITCH gives
                    // TCSwitchesProfileViewModel, and the other gives
                    // Pro_TemperatureSwitchesProfileViewModel.
                    case UUTTypeConstant.PRO_TC_SWITCH://温度切换仪表
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.TCSwitchesProfileViewModel";
                        break;
                    case UUTTypeConstant.PRO_TEMPERATURE_SWITCH://温度切换仪表
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.Pro_TemperatureSwitchesProfileViewModel";
                        break;
                    case UUTTypeConstant.PRO_TEMPERATURE_CONTROLLER://温度控制器
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.Pro_TemperatureControllerProfileViewModel";
                        break;
                }
            }
            else if (classID == 420)
            {
                switch (uutTypeID)
                {
                    case UUTTypeConstant.PRO_FLOW_DELTAPRESS:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.FLOWDeltaPressureFlowmetersProfileViewModel";
                        break;
                    case UUTTypeConstant.PRO_FLOW_INSTANTANEOUS:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.FLOWInstantaneousFlowmetersProfileViewModel";
                        break;
                    case UUTTypeConstant.PRO_FLOW_TACHO:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.FLOWTachometersVortexMetersProfileViewModel";
                        break;
                    case UUTTypeConstant.PRO_FLOW_VOLUMETOTALIZER:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.FLOWVolumeTotalizersProfileViewModel";
                        break;
                }
            }
            else if (classID == 430)
            {
                switch (uutTypeID)
                {
                    case UUTTypeConstant.PRO_LOOP_LIMITSWITCH:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.LOOPLimitSwitchesAlarmsProfileViewModel";
                        break;
                    case UUTTypeConstant.PRO_LOOP_INDICATOR:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.LOOPIndicatorsProfileViewModel";
                        break;
                    case UUTTypeConstant.PRO_LOOP_TRANSMITTER:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.LOOPSensorsTransmittersProfileViewModel";
                        break;
                    case UUTTypeConstant.PRO_LOOP_SIGNAILSOLATOR:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.LOOPSignalIsolatorConvertersProfileViewModel";
                        break;
                }
            }
            else if (classID == 500)
            {
                viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.TempFieldCalibrationProfileViewModel";
            }

            else if (classID == 600)
            {
                viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.ThermohygrometerCalibrationProfileViewModel";
            }

            // Empty when nothing matched; the constructor checks for this before any reflection.
            return viewModelKey;
        }

        #endregion
        
    }
}
