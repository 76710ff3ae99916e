/*
 * Given a UUT and an optional existing calibration profile, this picks a profile view model type
 * by the UUT's class and type IDs and creates it by reflection from the "Cal2" assembly. The view
 * model receives a clone of the profile. The constructor then either recomputes set points or
 * updates cycles, and initializes the point profile. Next it either shows the view model as a
 * modal dialog through IUIVisualizer or, without any UI, takes the most recent history profile.
 * The outcome is left on the Profile and IsOK properties, which are read once construction
 * finishes.
 */
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Windows;
using Cal2.Core;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Calibration.Profiles
{
    public class UUTCalibrationProfileHelper : ViewModel
    {
        /// <summary>
        /// Starts false and is set true only when the dialog closes with a true result; the early
        /// return, the no-window path and a cancelled dialog all leave it false.
        /// </summary>
        private bool _IsOK = false;
        /// <summary>
        /// Filled by MEF composition through the Import attribute; the constructor uses it only
        /// when isShowProfileWindow is true.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        private CalibrationProfileBase _Profile;
        /// <summary>
        /// Assignments go through SetPropertyValue with the literal name "IsOK", so the string must
        /// stay in step with the property name.
        /// </summary>
        public bool IsOK
        {
            get { return _IsOK; }
            set { SetPropertyValue(ref _IsOK, value, "IsOK"); }
        }

        /// <summary>
        /// Left null when no view model key matches; otherwise holds the profile taken from the
        /// created view model, not the caller's instance.
        /// </summary>
        public CalibrationProfileBase Profile
        {
            get { return _Profile; }
            set { SetPropertyValue(ref _Profile, value, "Profile"); }
        }

        /// <summary>
        /// Forwards with isAutoSetPoints false, so a supplied profile goes to UpdateCycle instead
        /// of having its set points recomputed.
        /// </summary>
        public UUTCalibrationProfileHelper(UUT uut,CalibrationProfileBase profile, bool isShowProfileWindow, bool isCanSave, object parentWindow, string title = "")
            : this(uut,profile, isShowProfileWindow, false, isCanSave, parentWindow, title)
        {

        }

        public UUTCalibrationProfileHelper(UUT uut,CalibrationProfileBase profile, bool isShowProfileWindow,bool isAutoSetPoints, bool isCanSave, object parentWindow, string title = "")
        {
            // The class ID comes from UUTClassID when it has a value, else from
            // CurrentUUTType.ClassID; the type ID always comes from UUTTypeID.
            var key = GetViewModelKey(uut.UUTClassID != null?uut.UUTClassID.Value:uut.CurrentUUTType.ClassID,uut.UUTTypeID.Value);
            // An unmapped class and type pair yields an empty key, so construction ends here with
            // Profile null, IsOK false and no dialog.
            if (string.IsNullOrEmpty(key))
                return;
            CalibrationProfileBase tmp = null;
            if (profile != null)
            {
                // The view model works on a clone, so edits made in the dialog do not reach the
                // caller's profile unless the caller reads Profile afterwards.
                tmp = profile.Clone() as CalibrationProfileBase;
                // UUTConfiguration is assigned from the original after cloning, so the clone
                // carries the original's value rather than whatever Clone produced.
                tmp.UUTConfiguration = profile.UUTConfiguration;
            }
            // CreateInstance picks the view model constructor that matches these three arguments
            // in this order (UUT, profile clone or null, save flag).
            object[] Paras ={ uut, tmp, isCanSave };
           var listAssemblies = System.Reflection.Assembly.Load("Cal2");
            // Case-sensitive lookup by full type name; the result is dynamic, so every member
            // called on helper below is bound at run time by name.
            dynamic helper = listAssemblies.CreateInstance(key, false, System.Reflection.BindingFlags.Default, null, Paras, null, null);
            // In auto-set-point mode the four handlers run in this order and Profile is copied at
            // once; UpdateCycle is then skipped even when a profile was supplied.
            if (helper != null && isAutoSetPoints)
            {
                helper.OnSetPointModeChanged();
                helper.OnSetPointNumberChanged();
                helper.OnSetPointNumberChangedLow();
                helper.OnSetPointNumberChangedResetAllItemsSetPoints();
                this.Profile = helper.Profile;
            }
            else
            {
                // UpdateCycle receives the caller's original profile, not the clone the view model
                // was constructed with.
                if (helper != null && profile != null)
                    helper.UpdateCycle(profile);
            }

            // A non-empty title overrides the view model's own; an empty or default title leaves
            // it alone.
            if (!string.IsNullOrEmpty(title))
                helper.Title = title;
            // Runs on every path after the set-point or cycle step and before the dialog or
            // history lookup.
            helper.InitPointProfile();
            if (isShowProfileWindow)
            {
                if (profile == null)
                {
                    // With no incoming profile, the dialog opens seeded from recent history; the
                    // value returned here is not used.
                    helper.GetRecentHistoryCalPointProfile();
                }
                // The dialog is resolved by the view model's ViewKey and owned by parentWindow;
                // the nullable result is null when no choice was recorded.
                bool? isOK = _uiVisualizer.ShowDialog(helper.ViewKey, helper,parentWindow);
                // Null and false both count as cancel. In auto-set-point mode Profile was already
                // set above and stays set even though IsOK becomes false.
                if (isOK == null || !isOK.Value)
                {
                    IsOK = false;
                }
                else
                {
                    // Profile is read after the dialog closes, so it reflects the user's edits.
                    this.Profile = helper.Profile;
                    IsOK = true;
                }
              }
            else
            {
                // Without a window, Profile becomes the recent history profile and overwrites any
                // value set in auto-set-point mode; IsOK remains false.
                this.Profile = helper.GetRecentHistoryCalPointProfile();
            }
        }

        /// <summary>
        /// Maps a class ID and type ID to a fully qualified view model type name in
        /// Cal2.Wpf.Modules.UUT.ViewModels.Profile, or to an empty string when nothing matches.
        /// Some classes ignore the type ID entirely.
        /// </summary>
        private static string GetViewModelKey(int classID,int uutTypeID)
        {
            string viewModelKey = string.Empty;

            // Enum members are cast to int so they can be compared with the raw IDs read from the
            // UUT.
            if (classID == (int)UUT_Types.压力表)
            {
                switch (uutTypeID)
                {
                    case (int)压力表.弹簧管压力表:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.DialPressureGaugeCalibrationProfileViewModel";
                        break;
                    case (int)压力表.压力变送器:
                    // Case fall-through maps these three type IDs, together with the one above, to
                    // the same PressureCalibrationProfileViewModel.
                    case (int)压力表.精密压力表:
                    case (int)压力表.液柱压力计:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.PressureCalibrationProfileViewModel";
                        break;
                    case (int)压力表.电接点压力表:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.ElectricContactPressureGaugeCalibrationProfileViewModel";
                        break;
                    case (int)压力表.压力变送器_压力测控器:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.PressureTransmitterCalibrationProfileViewModel";
                        break;
                    case (int)压力表.压力开关:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.PressureSwitchCalibrationProfileViewModel";
                        break;
                    case (int)压力表.压力测控器:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.PressureControllerCalibrationProfileViewModel";
                        break;
                    case (int)压力表.压力校验仪:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.SphygmomanometerCalibrationProfileViewModel";
                        break;
                    case (int)压力表.气体定值管控器:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.PressureRegulatorCalibrationProfileViewModel";
                        break;
                    case (int)压力表.减压阀:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.PressureRegulatorWithFlowmeterCalibrationProfileViewModel";
                        break;
                    case (int)压力表.机车车辆汽路压力表:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.LocomotivePressureCalibrationProfileViewModel";
                        break;
                    case (int)压力表.IP转换器:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.IPConvertersCalibrationProfileViewModel";
                        break;
                    case (int)压力表.无液气压计:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.AneroidBarometerCalibrationProfileViewModel";
                        break;
                    case (int)压力表.数字气压计:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.DigitalBarometerCalibrationProfileViewModel";
                        break;
                    case (int)压力表.大气压力传感器:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.AtmosphericPressureSensorCalibrationProfileViewModel";
                        break;
                    case (int)压力表.压力扫描阀:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.PressureScannerCalibrationProfileViewModel";
                        break;
                    case (int)压力表.血压模拟器:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.BloodPressureSimulatorCalibrationProfileViewModel";
                        break;
                    // An unlisted type ID leaves the key empty, which makes the constructor return
                    // early.
                    default:
                        break;
                }
            }
            else if (classID == (int)UUT_Types.温度表)
            {
                // Every type ID in this class shares one view model.
                viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.TemperatureCalibrationProfileViewModel";
            }
            else if (classID == (int)UUT_Types.电工仪器仪表)
            {
                switch (uutTypeID)
                {
                    case (int)电工仪器仪表.数字指示仪:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.Pro_TransmittersProfileViewModel";
                        break;
                    case (int)电工仪器仪表.显示仪:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.Pro_Digital_IndicatorProfileViewModel";
                        break;
                    case (int)电工仪器仪表.示流检测器示:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.Pro_CircuitDetectorProfileViewModel";
                        break;
                    case (int)电工仪器仪表.测量记录器:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.Pro_MeasurementRecorderProfileViewModel";
                        break;
                    case (int)电工仪器仪表.显示单元:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.Pro_Display_ProfileViewModel";
                        break;
                    case (int)电工仪器仪表.电接点动圈仪表:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.Pro_MovingCoil_IndicatorProfileViewModel";
                        break;
                    case (int)电工仪器仪表.动圈显示仪表:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.Pro_Analog_IndicatorProfileViewModel";
                        break;
                    // These cases use 電熱溫度計 constants inside the 电工仪器仪表 switch. Because C# rejects
                    // duplicate case values, their int values are distinct from the 电工仪器仪表 cases
                    // above.
                    case (int)電熱溫度計.測溫電阻溫度指示調節儀:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.RTDIndicatorProfileViewModel";
                        break;
                    case (int)電熱溫度計.测温电阻传感器温度变送器:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.RTDTransmittersProfileViewModel";
                        break;
                    case (int)電熱溫度計.测温电阻传感器温度开关:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.RTDSwitchesProfileViewModel";
                        break;
                    case (int)電熱溫度計.热电偶温度指示调节仪:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.TCIndicatorProfileViewModel";
                        break;
                    case (int)電熱溫度計.热电偶传感器温度变送器:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.TCTransmittersProfileViewModel";
                        break;
                    case (int)電熱溫度計.热电偶传感器温度开关:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.TCSwitchesProfileViewModel";
                        break;
                    case (int)電熱溫度計.温度开关:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.Pro_TemperatureSwitchesProfileViewModel";
                        break;
                    case (int)電熱溫度計.温度控制器:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.Pro_TemperatureControllerProfileViewModel";
                        break;
                    default:
                        break;
                }
            }
            else if (classID == (int)UUT_Types.流量计)
            {
                switch (uutTypeID)
                {
                    case (int)流量计.差压式流量仪表流量:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.FLOWDeltaPressureFlowmetersProfileViewModel";
                        break;
                    case (int)流量计.瞬时流量计:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.FLOWInstantaneousFlowmetersProfileViewModel";
                        break;
                    case (int)流量计.转速流量旋涡流量计:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.FLOWTachometersVortexMetersProfileViewModel";
                        break;
                    case (int)流量计.体积总量显示装置:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.FLOWVolumeTotalizersProfileViewModel";
                        break;
                    default:
                        break;
                }
            }
            else if (classID == (int)UUT_Types.过程控制仪表)
            {
                switch (uutTypeID)
                {
                    case (int)过程控制仪表.输出限位开关型操作器:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.LOOPLimitSwitchesAlarmsProfileViewModel";
                        break;
                    case (int)过程控制仪表.输入电流信号仪表:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.LOOPIndicatorsProfileViewModel";
                        break;
                    case (int)过程控制仪表.电流变送器:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.LOOPSensorsTransmittersProfileViewModel";
                        break;
                    case (int)过程控制仪表.电流信号隔离配线器:
                        viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.LOOPSignalIsolatorConvertersProfileViewModel";
                        break;
                    default:
                        break;
                }
            }
            else if (classID == (int)UUT_Types.温度现场检测)
            {
                // Every type ID in this class maps to the same view model.
                viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.TempFieldCalibrationProfileViewModel";
            }
            else if (classID == (int)UUT_Types.温湿度计)
            {
                // The type ID is not consulted for this class either.
                viewModelKey = "Cal2.Wpf.Modules.UUT.ViewModels.Profile.ThermohygrometerCalibrationProfileViewModel";
            }
            // An empty string is the only "no match" signal; the constructor tests it with
            // string.IsNullOrEmpty.
            return viewModelKey;
        }
    }
}
