/*
 * Builds default calibration profiles for four kinds of unit under test when the base view model
 * leaves Profile null: symmetric division, cycle counts, environment data, the current date and
 * the logged-in verifier, and for two kinds an input range taken from the first UUT. The recorder
 * and moving-coil view models also run InitializeCurrentViewModelData to align the profile's input
 * signal with the first UUT and to pick a set point count or business type. They switch the CJC
 * value field's visibility from the profile's CJC mode, both there and through a command. Both
 * keep a switch-point view model wrapped around Profile. InitPointProfileVM rebuilds it, and
 * UpdateProfilePoints copies its points into the profile's SwitchPoints after the base update.
 */
using System;
using System.Linq;
using System.Windows;
using Cal2.DataAccess;
using Cal2.Device.Base;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Modules.PressureTestConfiguration.Views;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class SensorORTransmitterProfileViewModel : Pro_ProfileInfoBaseViewModel
    {
        public SensorORTransmitterProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            // Profile is read as the base constructor leaves it. Null means a default profile is
            // built here; otherwise the existing profile is adjusted and its other settings are
            // kept.
            if (Profile == null)
            {
                // FirstOrDefault gives null for an empty UUT list, and the cast gives null for any
                // other UUT type; either way the input signal range stays unset below.
                LOOPSensorsTransmittersGaugeInfo info = testConfiguration.UUTObjects.FirstOrDefault() as LOOPSensorsTransmittersGaugeInfo;
                LOOPSensorsTransmittersCalibrationProfile p = new LOOPSensorsTransmittersCalibrationProfile();
                p.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                p.SetPointNumber = 5;
                p.Cycles = 1;
                p.IsAsFoundSaveOption = true;
                if (info != null)
                {
                    p.InputSignalURV = info.InputUpValue;
                    p.InputSignalLRV = info.InputDownValue;
                    p.InputSignalUnit = info.InputUnitStr;
                }
                // Environment data is loaded into the new profile, and the date and verifier are
                // stamped only at creation, so a loaded profile keeps its stored values.
                GlobalDAO.GetEnvironmentInfo(p);
                p.CalibrationDate = DateTime.Now;
                p.Verifier = GlobalParam.Instance.LoginUser.FullName;
                Profile = p;
            }
            else
            {
                var p = Profile as ProcessCalibrationProfile;
                var p1 = Profile as LOOPSensorsTransmittersCalibrationProfile;
                // When the profile has no input signal string, or it differs from the profile's
                // Range, the input signal limits and unit are copied from UpValue, DownValue and
                // ValueUnit, so the input signal follows the stored range.
                if (string.IsNullOrEmpty(p.InputSignalString) || !p.InputSignalString.Equals(p1.Range))
                {
                    p.InputSignalURV = p1.UpValue;
                    p.InputSignalLRV = p1.DownValue;
                    p.InputSignalUnit = p1.ValueUnit;
                }
            }
        }
    }

    
    public class SignalIsolatorORConverterProfileViewModel : Pro_ProfileInfoBaseViewModel
    {
        public SignalIsolatorORConverterProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            if (Profile == null)
            {
                LOOPSignalIsolatorConvertersGaugeInfo info = testConfiguration.UUTObjects.FirstOrDefault() as LOOPSignalIsolatorConvertersGaugeInfo;
                LOOPSignalIsolatorConvertersCalibrationProfile p = new LOOPSignalIsolatorConvertersCalibrationProfile();
                p.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                p.SetPointNumber = 5;
                p.Cycles = 1;
                p.IsAsFoundSaveOption = true;
                if (info != null)
                {
                    // Chained assignments give the input signal and the value range the same
                    // numbers from the gauge's output side; an output of 4 to 20 sets both
                    // InputSignalURV and UpValue to 20 and both InputSignalLRV and DownValue to 4.
                    p.InputSignalURV = p.UpValue = info.OutputUpValue;
                    p.InputSignalLRV = p.DownValue = info.OutputDownValue;
                    p.InputSignalUnit = p.ValueUnit = info.OutputUnitStr;
                }
                GlobalDAO.GetEnvironmentInfo(p);
                p.CalibrationDate = DateTime.Now;
                p.Verifier = GlobalParam.Instance.LoginUser.FullName;
                Profile = p;
            }
            else
            {
                var p = Profile as ProcessCalibrationProfile;
                var p1 = Profile as LOOPSignalIsolatorConvertersCalibrationProfile;
                if (string.IsNullOrEmpty(p.InputSignalString) || !p.InputSignalString.Equals(p1.InputSignalString))
                {
                    p.InputSignalURV = p1.InputSignalURV;
                    p.InputSignalLRV = p1.InputSignalLRV;
                    p.InputSignalUnit = p1.InputSignalUnit;
                }
            }
        }
    }
    
    public class MeasurementRecorderProfileViewModel : Pro_ProfileInfoBaseViewModel
    {
        #region Property

        /// <summary>
        /// Bound to the CJC mode selector and runs OnCJCModeChanged when the selection changes.
        /// </summary>
        public IDelegateCommand CJCModeSelectionChangedCommand { get; set; }

        /// <summary>
        /// Starts collapsed; InitializeCurrentViewModelData and OnCJCModeChanged set it from the
        /// profile's CJC mode.
        /// </summary>
        private Visibility _IsCJCVlaueVisible = Visibility.Collapsed;

        public Visibility IsCJCVlaueVisible
        {
            get
            {
                return _IsCJCVlaueVisible;
            }
            set
            {
                SetPropertyValue(ref _IsCJCVlaueVisible, value, "IsCJCVlaueVisible");
            }
        }


        private Visibility _IsTCMode;

        public Visibility IsTCMode
        {
            get
            {
                return _IsTCMode;
            }

            set
            {
                SetPropertyValue(ref _IsTCMode, value, () => IsTCMode);
            }
        }

        private Cal2.DomainModel.Calibration.CalibrationPointProfile.Pro_SwitchCalibrationPointProfileViewModel _SwitchPointProfileVM;

        public Cal2.DomainModel.Calibration.CalibrationPointProfile.Pro_SwitchCalibrationPointProfileViewModel SwitchPointProfileVM
        {
            get { return _SwitchPointProfileVM; }
            set { SetPropertyValue(ref _SwitchPointProfileVM, value, () => SwitchPointProfileVM); }
        }
        #endregion
        public MeasurementRecorderProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            CJCModeSelectionChangedCommand = new DelegateCommand(OnCJCModeChanged );
            if (Profile == null)
            {
                Pro_MeasurementRecorderCalibrationProfile p = new Pro_MeasurementRecorderCalibrationProfile();
                p.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                // The default count is the one configured for 0.1 accuracy;
                // InitializeCurrentViewModelData may replace it from the gauge's full-scale
                // accuracy.
                p.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                p.Cycles = 1;
                p.CollectionTimes = 6;
                GlobalDAO.GetEnvironmentInfo(p);
                p.CalibrationDate = DateTime.Now;
                p.Verifier = GlobalParam.Instance.LoginUser.FullName;
                Profile = p;
            }
            else
            {
                var p = Profile as Pro_MeasurementRecorderCalibrationProfile;

               // A loaded profile whose set point deviation is 0 gets 5; any nonzero value is left
               // as saved.
               if( p.SetpointDeviation == 0)  p.SetpointDeviation = 5;

            }
            // Built after Profile is settled, so it wraps either the new default profile or the
            // loaded one.
            SwitchPointProfileVM = new Pro_SwitchCalibrationPointProfileViewModel(Profile);

            
        }

       
        internal override void InitializeCurrentViewModelData()
        {
            // Under the JJG standard the division is forced to symmetric and the set point mode
            // choice is hidden.
            if (TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
            {
                IsSetPointModeVisible = false;
                Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0)
            {
               
                // Only the first UUT drives the profile; if it is not this gauge type, or Profile
                // is not a recorder profile, the method returns before the input signal and CJC
                // visibility are touched.
                Pro_MeasurementRecorderInfo currentGauge = TestConfiguration.UUTObjects[0] as Pro_MeasurementRecorderInfo;

                if (currentGauge == null) return;
                Pro_MeasurementRecorderCalibrationProfile p = Profile as Pro_MeasurementRecorderCalibrationProfile;
                if (p == null) return;

                // When calibration records exist, p is replaced by the configuration's profile, so
                // everything below works on that profile rather than the view model's own Profile;
                // when that cast gives null, p stays on Profile.
                if (TestConfiguration.CalibrationRecords != null)
                    p = TestConfiguration.Profile as Pro_MeasurementRecorderCalibrationProfile ?? p;
                else if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0 && TestConfiguration.UUTObjects[0].UUT.CalProfileData != null)
                {
                    // Business type comes from the INI "Type" key when it parses to a nonzero
                    // integer; a value of "0", empty text or non-numeric text falls back to the
                    // configuration's BusinessTypeID, and then to Calibration.
                    var businessTypeID = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "Pro_MeasurementRecorderCalibrationConfig.ini", "BusinessType", "Type");
                    var bt = 0;
                    if (!string.IsNullOrEmpty(businessTypeID) && int.TryParse(businessTypeID, out bt) && bt != 0)
                        BusinessType = BusinessType.Parse(bt);
                    else if (TestConfiguration.Configuration != null && TestConfiguration.Configuration.BusinessTypeID != null)
                        BusinessType = BusinessType.Parse(TestConfiguration.Configuration.BusinessTypeID.Value);
                    else
                        BusinessType = BusinessType.Calibration;
                }
                else
                {

                    if (p != null)
                    {
                        // The 0.2 bound is inclusive: an accuracy of 0.2 or 0.25 takes the 0.2 set
                        // point count, 0.1 takes the 0.1 count.
                        if (currentGauge.FullScaleAccuracy >= 0.2)
                        {
                            p.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber;
                        }
                        else
                        {
                            p.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                        }
                    }
                }
                // When p has no input signal string or it differs from the gauge's, the limits and
                // unit are copied from the gauge and the set points are divided again; a matching
                // string keeps the existing points.
                if (string.IsNullOrEmpty(p.InputSignalString) || p.InputSignalString != currentGauge.InputSignalString)
                {
                    p.InputSignalLRV = currentGauge.InputSignalLRV;
                    p.InputSignalURV = currentGauge.InputSignalURV;
                    p.InputSignalUnit = currentGauge.InputSignalUnit.Display;
                    // The points come from AutoDivideSetPoints on Profile and are stored on p,
                    // which may be the configuration's profile.
                    p.Points = Profile.AutoDivideSetPoints(TestConfiguration.Configuration);

                }

                // The input signal type is copied on every call, even when the range already
                // matched.
                p.InputSignalType = currentGauge.InputSignalType;

                if (p.CJCModeSelected.Equals(CJCMode.CJCMode_Fixed))
                {
                    IsCJCVlaueVisible = Visibility.Visible;
                }
                else
                {
                    IsCJCVlaueVisible = Visibility.Collapsed;
                }
                // Rounding runs last, so both freshly divided and existing points are rounded.
                Profile.RoundSetPoint(p.Points);
            }
        }

        /// <summary>
        /// Re-reads the mode after the user changes it; only Fixed shows the CJC value field, and
        /// every other mode hides it.
        /// </summary>
        public void OnCJCModeChanged()
        {
            var p = Profile as ITC_Compensate;
            if (p.CJCModeSelected.Equals(CJCMode.CJCMode_Fixed))
            {
                IsCJCVlaueVisible = Visibility.Visible;
            }
            else
            {
                IsCJCVlaueVisible = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The base update runs first. The switch view model then refreshes its points, and only
        /// after that are they copied into SwitchPoints, so the profile receives the updated list.
        /// </summary>
        public override void UpdateProfilePoints()
        {
            base.UpdateProfilePoints();
            SwitchPointProfileVM.UpdatePoints();
            (Profile as Pro_MeasurementRecorderCalibrationProfile).SwitchPoints =
                SwitchPointProfileVM.PointProfile.Points;
        }

        /// <summary>
        /// Recreates the switch view model after the base initialization, so it wraps the Profile
        /// current at this call rather than an earlier one.
        /// </summary>
        public override void InitPointProfileVM()
        {
            base.InitPointProfileVM();
            SwitchPointProfileVM = new Pro_SwitchCalibrationPointProfileViewModel(Profile);
        }
        
    }

    public class MovingCoilIndicatorProfileViewModel : Pro_ProfileInfoBaseViewModel
    {
        private Visibility _IsTCMode;
        private Cal2.DomainModel.Calibration.CalibrationPointProfile.Pro_SwitchCalibrationPointProfileViewModel _SwitchPointProfileVM;

        public IDelegateCommand CJCModeSelectionChangedCommand { get; set; }

        private Visibility _IsCJCVlaueVisible = Visibility.Collapsed;

        public Visibility IsCJCVlaueVisible
        {
            get
            {
                return _IsCJCVlaueVisible;
            }
            set
            {
                SetPropertyValue(ref _IsCJCVlaueVisible, value, "IsCJCVlaueVisible");
            }
        }

        public Visibility IsTCMode
        {
            get
            {
                return _IsTCMode;
            }

            set
            {
                SetPropertyValue(ref _IsTCMode, value, () => IsTCMode);

            }
        }
       
        public Cal2.DomainModel.Calibration.CalibrationPointProfile.Pro_SwitchCalibrationPointProfileViewModel SwitchPointProfileVM
        {
            get { return _SwitchPointProfileVM; }
            set { SetPropertyValue(ref _SwitchPointProfileVM, value, () => SwitchPointProfileVM); }
        }
        
        /// <summary>
        /// Unlike the recorder, there is no branch for a loaded profile, so an existing profile
        /// keeps all its stored values, including set point deviation.
        /// </summary>
        public MovingCoilIndicatorProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            CJCModeSelectionChangedCommand = new DelegateCommand(OnCJCModeChanged);
            if (Profile == null)
            {
                Pro_MovingCoil_IndicatorCalibrationProfile p = new Pro_MovingCoil_IndicatorCalibrationProfile();
                p.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                p.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                p.Cycles = 1;
                p.CollectionTimes = 6;

                // Collection times are hidden for this instrument, and the switch cycle starts at
                // 1.
                p.IsShowCollectionTimes = false;
                GlobalDAO.GetEnvironmentInfo(p);
                p.CalibrationDate = DateTime.Now;
                p.SwitchCycle = 1;
                p.Verifier = GlobalParam.Instance.LoginUser.FullName;
                Profile = p;
            }
            // Built after Profile is settled, so it wraps the new default or the loaded profile.
            SwitchPointProfileVM = new Pro_SwitchCalibrationPointProfileViewModel(Profile);
        }

        public override void UpdateProfilePoints()
        {
            base.UpdateProfilePoints();
            SwitchPointProfileVM.UpdatePoints();
            (Profile as Pro_MovingCoil_IndicatorCalibrationProfile).SwitchPoints =
                SwitchPointProfileVM.PointProfile.Points;
        }

        public override void InitPointProfileVM()
        {
            base.InitPointProfileVM();
            SwitchPointProfileVM = new Pro_SwitchCalibrationPointProfileViewModel(Profile);
        }
        internal override void InitializeCurrentViewModelData()
        {
            // Same JJG rule as the recorder: symmetric division, and the set point mode choice
            // hidden.
            if (TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
            {
                IsSetPointModeVisible = false;
                Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0)
            {
                
                for (int i = 0; i < TestConfiguration.UUTObjects.Count; i++)
                {
                    Pro_MovingCoilIndicatorGaugeInfo info = TestConfiguration.UUTObjects[i] as Pro_MovingCoilIndicatorGaugeInfo;
                    if (info == null) continue;
                    HARTProcessItem item = new HARTProcessItem();
                    item.DUTName = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UUT") + (i + 1);
                    
                }

                
                // Only the first UUT is used; a non-matching gauge or profile type ends the method
                // with the input signal and CJC visibility unchanged.
                Pro_MovingCoilIndicatorGaugeInfo currentGauge = TestConfiguration.UUTObjects[0] as Pro_MovingCoilIndicatorGaugeInfo;

                if (currentGauge == null) return;
                Pro_MovingCoil_IndicatorCalibrationProfile p = Profile as Pro_MovingCoil_IndicatorCalibrationProfile;
                if (p == null) return;

                // When calibration records exist, the configuration's profile takes over as p if
                // it has this type; otherwise p stays on Profile.
                if (TestConfiguration.CalibrationRecords != null)
                    p = TestConfiguration.Profile as Pro_MovingCoil_IndicatorCalibrationProfile ?? p;
                else if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0 && TestConfiguration.UUTObjects[0].UUT.CalProfileData != null)
                {
                    // This branch uses the moving-coil INI file with the same fallback order: a
                    // nonzero INI type, then the configuration's BusinessTypeID, then Calibration.
                    var businessTypeID = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "Pro_MovingCoilIndiatorCalibrationConfig.ini", "BusinessType", "Type");
                    var bt = 0;
                    if (!string.IsNullOrEmpty(businessTypeID) && int.TryParse(businessTypeID, out bt) && bt != 0)
                        BusinessType = BusinessType.Parse(bt);
                    else if (TestConfiguration.Configuration != null && TestConfiguration.Configuration.BusinessTypeID != null)
                        BusinessType = BusinessType.Parse(TestConfiguration.Configuration.BusinessTypeID.Value);
                    else
                        BusinessType = BusinessType.Calibration;
                }
                else
                {

                    if (p != null)
                    {
                        // Accuracy of 0.2 or above selects the 0.2 set point count; anything lower
                        // selects the 0.1 count.
                        if (currentGauge.FullScaleAccuracy >= 0.2)
                        {
                            p.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber;
                        }
                        else
                        {
                            p.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                        }
                    }
                }
                // An empty or mismatched input signal string is realigned to the first gauge's
                // limits and unit, and the set points are redivided.
                if (string.IsNullOrEmpty(p.InputSignalString) || p.InputSignalString != currentGauge.InputSignalString)
                {
                    p.InputSignalLRV = currentGauge.InputSignalLRV;
                    p.InputSignalURV = currentGauge.InputSignalURV;
                    p.InputSignalUnit = currentGauge.InputSignalUnit.Display;
                    p.Points = Profile.AutoDivideSetPoints(TestConfiguration.Configuration);

                }

                p.InputSignalType = currentGauge.InputSignalType;

                // Fixed CJC mode shows the CJC value field, and any other mode collapses it.
                if (p.CJCModeSelected.Equals(CJCMode.CJCMode_Fixed))
                {
                    IsCJCVlaueVisible = Visibility.Visible;
                }
                else
                {
                    IsCJCVlaueVisible = Visibility.Collapsed;
                }
                Profile.RoundSetPoint(p.Points);
            }
        }
        /// <summary>
        /// Called through CJCModeSelectionChangedCommand; it applies the same visibility rule as
        /// initialization to the mode now selected.
        /// </summary>
        public void OnCJCModeChanged()
        {
            var p = Profile as ITC_Compensate;
            if (p.CJCModeSelected.Equals(CJCMode.CJCMode_Fixed))
            {
                IsCJCVlaueVisible = Visibility.Visible;
            }
            else
            {
                IsCJCVlaueVisible = Visibility.Collapsed;
            }
        }
    }
}
