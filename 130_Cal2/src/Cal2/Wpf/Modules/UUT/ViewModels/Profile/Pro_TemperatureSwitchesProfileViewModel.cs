/*
 * Backs the temperature-switch calibration profile view. It holds unit-labelled captions,
 * cold-junction (CJC) value visibility and a child view model for switch points. The
 * three-argument constructor takes the given profile, or builds one when it is not a
 * Pro_TemperatureSwitchCalibrationProfile. It copies the UUT's input range and temperature unit
 * into the profile and calls InitNewCalibrationProfileViewModel, which settles the division
 * method, point count and JJG flag. Only then is the switch-point view model created.
 * UpdateProfilePoints later copies that child's points back into the profile's SwitchPoints, and
 * OnCJCModeChanged keeps IsCJCVlaueVisible in step with the chosen CJC mode.
 */
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.Views.Profile;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    public class Pro_TemperatureSwitchesProfileViewModel : Pro_ProfileViewModeBasel, ICJCChanged
    {
        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;
        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get { return _PointDivisionMethodList; }
            set { SetPropertyValue(ref _PointDivisionMethodList, value); }
        }

        #region PointProfileVM
        private Pro_SwitchCalibrationPointProfileViewModel _SwitchPointProfileVM;
        public Pro_SwitchCalibrationPointProfileViewModel SwitchPointProfileVM
        {
            get { return _SwitchPointProfileVM; }
            set { SetPropertyValue(ref _SwitchPointProfileVM, value, () => SwitchPointProfileVM); }
        }
        #endregion

        private bool _IsJJGSwitch;
        public bool IsJJGSwitch
        {
            get { return _IsJJGSwitch; }
            set { SetPropertyValue(ref _IsJJGSwitch, value); }
        }

        /// <summary>
        /// The getter does not read this backing field: each read rebuilds the caption from the
        /// localized label and the profile's current range unit. For example, label "Set point"
        /// with unit "°C" gives "Set point (°C)". The same pattern holds for the three captions
        /// below.
        /// </summary>
        private string _SetPointTitle;
        public string SetPointTitle
        {
            get
            {
                var unit = (Profile as IPro_Range).ProRangeUnit;
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT"), unit);
            }
            set { SetPropertyValue(ref _SetPointTitle, value); }
        }

        private string _ChangeRateLowText;
        public string ChangeRateLowText
        {
            get
            {
                var unit = (Profile as IPro_Range).ProRangeUnit;

                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SWITCH_CHANGERATELOW"), unit);
            }
            set { SetPropertyValue(ref _ChangeRateLowText, value); }
        }

        private string _ChangeRateHighText;
        public string ChangeRateHighText
        {
            get
            {
                var unit = (Profile as IPro_Range).ProRangeUnit;

                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SWITCH_CHANGERATEHIGH"), unit);

            }
            set { SetPropertyValue(ref _ChangeRateHighText, value); }
        }

        private string _WorkPressureText;
        public string WorkPressureText
        {
            get
            {
                var unit = (Profile as IPro_Range).ProRangeUnit;

                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SWITCH_WORKPRESSURE"), unit);
            }
            set { SetPropertyValue(ref _WorkPressureText, value); }
        }

        /// <summary>
        /// Defaults to hidden; InitNewCalibrationProfileViewModel sets it from the global
        /// pressure-switch setting.
        /// </summary>
        private bool _IsWorkPressureVisibility = false;
        public bool IsWorkPressureVisibility
        {
            get { return _IsWorkPressureVisibility; }
            set { SetPropertyValue(ref _IsWorkPressureVisibility, value); }
        }

        #region CJC
        private Visibility _IsCJCVlaueVisible = Visibility.Collapsed;
        #endregion

        #region Init
        /// <summary>
        /// Lighter constructor: it passes the profile to the base and sets the view key, with none
        /// of the UUT-driven setup the other constructor does.
        /// </summary>
        public Pro_TemperatureSwitchesProfileViewModel(CalibrationProfileBase profile) : base(profile)
        {
            ViewKey = typeof(Pro_TemperatureSwitchesProfileView).FullName;

            profile = profile as Pro_TemperatureSwitchCalibrationProfile;
        }
        /// <summary>
        /// The base parameterless constructor runs here, so Profile is only set later, inside
        /// InitNewCalibrationProfileViewModel.
        /// </summary>
        public Pro_TemperatureSwitchesProfileViewModel(DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            IsEnableSave = isCanSave;

            ViewKey = typeof(Pro_TemperatureSwitchesProfileView).FullName;

            var _profile = profile as Pro_TemperatureSwitchCalibrationProfile;

            if (_profile == null)
            {
                _profile = InitializeProfile(UUT);
            }

            // The UUT configuration is replaced with the default for the UUT's type on every
            // construction, including for a profile that was passed in.
            _profile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(UUT.CurrentUUTType);
            IsBRARANIXMode = (int)ACalProductInfo.Company == 200;
            (_profile as IPro_Range).ProRangeUp = (double)UUT.InputSignalURV.Value;
            (_profile as IPro_Range).ProRangeDown = (double)UUT.InputSignalLRV.Value;
            (_profile as IPro_Range).ProRangeUnit = UUT.TemperatureUnitObject.Display;

            // Range and input-signal fields are both filled from the UUT, so captions built from
            // ProRangeUnit and the points' unit agree.
            _profile.InputSignalType = UUT.Pro_InputSignalTypeObject;
            _profile.InputSignalURV = (double)UUT.InputSignalURV.Value;
            _profile.InputSignalLRV = (double)UUT.InputSignalLRV.Value;
            _profile.InputSignalUnit = UUT.TemperatureUnitObject.Display;


            if (_profile.SwitchPoints != null)
            {
                // ToList takes a snapshot so ForEach can run; each existing switch point gets the
                // current temperature unit.
                _profile.SwitchPoints.ToList().ForEach(t => t.Unit = _profile.InputSignalUnit);
            }
            InitNewCalibrationProfileViewModel(_profile, _profile.UUTConfiguration);

            CJCModeSelectionChangedCommand = new DelegateCommand(OnCJCModeChanged);
            // Float Equals treats NaN as equal to NaN, so the value shows only when the mode is
            // Fixed and a real CJC value is stored.
            if ((_profile as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed) && !(_profile as ITC_Compensate).CJCValue.Equals(float.NaN))
            {
                _IsCJCVlaueVisible = Visibility.Visible;
            }
            else
            {
                _IsCJCVlaueVisible = Visibility.Collapsed;
            }
            TabItemHeight = 30;

            // Built last, so it sees the profile after division method, point count and rounding
            // have been applied.
            SwitchPointProfileVM = new Pro_SwitchCalibrationPointProfileViewModel(_profile);



        }



        /// <summary>
        /// The order matters: the child must refresh its points before they are read back. Its
        /// Points list is then assigned to the profile's SwitchPoints.
        /// </summary>
        public override void UpdateProfilePoints()
        {
            base.UpdateProfilePoints();
            SwitchPointProfileVM.UpdatePoints();
            (Profile as Pro_TemperatureSwitchCalibrationProfile).SwitchPoints = SwitchPointProfileVM.PointProfile.Points;


        }

        #region Init
        /// <summary>
        /// Called to rebuild point editors; the switch-point view model is recreated from the
        /// current Profile after the base step.
        /// </summary>
        public override void InitPointProfileVM()
        {
            base.InitPointProfileVM();

            SwitchPointProfileVM = new Pro_SwitchCalibrationPointProfileViewModel(Profile);
        }
        #endregion

        public IDelegateCommand CJCModeSelectionChangedCommand { get; set; }

        public Visibility IsCJCVlaueVisible
        {
            get { return _IsCJCVlaueVisible; }
            set { SetPropertyValue(ref _IsCJCVlaueVisible, value); }
        }

        #endregion

        /// <summary>
        /// Configuration is assigned first because the JJG check below reads it.
        /// </summary>
        public void InitNewCalibrationProfileViewModel(Pro_TemperatureSwitchCalibrationProfile profile, UUTConfiguration config)
        {
            Configuration = config;

            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());

            // A missing configuration is handled like JJG: both force symmetric point division.
            if (Configuration == null || Configuration.StandardType == IndustryStandardType.JJG)
            {
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }

            Profile = profile;

            // Keeps at least one set point. A profile with no points is reset to one set point and
            // regenerated through OnSetPointModeChanged.
            if (Profile.SetPointNumber < 1)
            {
                Profile.SetPointNumber = 1;
            }
            if (Profile.Points == null || Profile.Points.Count <= 0)
            {


                Profile.SetPointNumber = 1;
                OnSetPointModeChanged();
            }
            Minimum = 1;
            // The flag is false only for a non-null ISO17025 configuration, so a null
            // configuration counts as JJG.
            if (Configuration != null && config.StandardType == IndustryStandardType.ISO17025) IsJJGSwitch = false;
            else IsJJGSwitch = true;

            Profile.RoundSetPoint(Profile.Points);
            IsWorkPressureVisibility = GlobalParam.Instance.PressureSwitch.IsControlWorkPressure;
        }
        /// <summary>
        /// Defaults for a new profile: one cycle and five set points, with range, unit and signal
        /// type from the gauge info built for this UUT.
        /// </summary>
        private Pro_TemperatureSwitchCalibrationProfile InitializeProfile(DomainModel.UUT UUT)
        {
            var info = new Pro_TemperatureSwitchGaugeInfo(UUT);

            var profile = new Pro_TemperatureSwitchCalibrationProfile
            {
                Cycles = 1,
                SetPointNumber = 5,
                InputSignalURV = info.InputSignalURV,
                InputSignalLRV = info.InputSignalLRV,
                InputSignalUnit = info.InputSignalUnit.Display,
                InputSignalType = info.InputSignalType
            };
            return profile;
        }

        /// <summary>
        /// Unlike the constructor, this does not check the CJC value for NaN: Fixed mode alone
        /// makes the value visible.
        /// </summary>
        public void OnCJCModeChanged()
        {
            if ((Profile as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed))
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
