/*
 * Backs the TC switch calibration profile view. The constructor works on a
 * TCSwitchesCalibrationProfile: either a new one or the result of Clone() on the given one. It
 * chooses a JJG or ISO17025 UUT configuration from the UUT's tolerance type, copies the UUT range
 * and unit, and initialises points and flags. Set points are regenerated from the stored
 * Configuration whenever the point count or mode changes. Save turns each point's bound text into
 * a numeric SetPoint before closing with true, and Cancel closes with false.
 */
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.Modules.UUT.Views.Profile;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    public class TCSwitchesProfileViewModel : CalibrationProfileBaseViewModel, ICJCChanged
    {
        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;
        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get { return _PointDivisionMethodList; }
            set { SetPropertyValue(ref _PointDivisionMethodList, value); }
        }
        /// <summary>
        /// Held here so later point regeneration (OnSetPointNumberChanged, OnSetPointModeChanged)
        /// divides with the same configuration the constructor chose.
        /// </summary>
        private UUTConfiguration Configuration { get; set; }

        private int _Minimum;
        public int Minimum
        {
            get { return _Minimum; }
            set { SetPropertyValue(ref _Minimum, value); }
        }
        /// <summary>
        /// Bounds offered for the cycle count, from 1 to 3 by default.
        /// </summary>
        private int _CycleMinimum = 1;
        public int CycleMinimum
        {
            get { return _CycleMinimum; }
            set { SetPropertyValue(ref _CycleMinimum, value); }
        }
        private int _CycleMaximum = 3;
        public int CycleMaximum
        {
            get { return _CycleMaximum; }
            set { SetPropertyValue(ref _CycleMaximum, value); }
        }
        private bool _IsJJGSwitch;
        public bool IsJJGSwitch
        {
            get { return _IsJJGSwitch; }
            set { SetPropertyValue(ref _IsJJGSwitch, value); }
        }

        private string _SetPointTitle;
        /// <summary>
        /// Rebuilt on each read from the localized label and the profile's range unit; the backing
        /// field is not read. The three captions below work the same way.
        /// </summary>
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
        public TCSwitchesProfileViewModel(DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            ViewKey = typeof(TCSwitchesProfileView).FullName;
            IsEnableSave = isCanSave;

            // A profile of another type becomes null here and is replaced by a new
            // TCSwitchesCalibrationProfile.
            profile = profile as TCSwitchesCalibrationProfile;

            if (profile == null)
            {
                profile = new TCSwitchesCalibrationProfile();

                // An unset division method (ID 0) falls back to Symmetric.
                // InitNewCalibrationProfileViewModel later sets Symmetric for every profile
                // anyway.
                var divisionMethod = profile.DivisionMethod; if (divisionMethod.ID == 0) profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            else
            {
                profile = profile.Clone() as CalibrationProfileBase;
            }

            // A VerificationLevel tolerance picks the first JJG configuration for the UUT type;
            // any other picks the first ISO17025 one. If none matches, FirstOrDefault yields null,
            // which the init step treats as JJG.
            if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel) profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.JJG).FirstOrDefault();
            else profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.ISO17025).FirstOrDefault();

            (profile as IPro_Range).ProRangeUp = (double)UUT.InputSignalURV.Value;
            (profile as IPro_Range).ProRangeDown = (double)UUT.InputSignalLRV.Value;
            (profile as IPro_Range).ProRangeUnit = UUT.TemperatureUnitObject.Display;

            // The cast cannot yield null here, since profile is either the new
            // TCSwitchesCalibrationProfile or a clone.
            InitNewCalibrationProfileViewModel(profile as TCSwitchesCalibrationProfile, profile.UUTConfiguration);

            CJCModeSelectionChangedCommand = new DelegateCommand(OnCJCModeChanged);
            // Reads Profile, which the init call has just set. Because float Equals treats NaN as
            // equal to NaN, the CJC value is shown only for Fixed mode with a stored number.
            if ((Profile as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed) && !(Profile as ITC_Compensate).CJCValue.Equals(float.NaN))
            {
                _IsCJCVlaueVisible = Visibility.Visible;
            }
            else
            {
                _IsCJCVlaueVisible = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Configuration must be set before the points are generated, since OnSetPointModeChanged
        /// divides with it.
        /// </summary>
        public void InitNewCalibrationProfileViewModel(TCSwitchesCalibrationProfile profile, UUTConfiguration config)
        {
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());

            Configuration = config;

            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

            Profile = profile;

            // At least one set point is kept. With no points, the count resets to 1 and points are
            // generated from the configuration.
            if (Profile.SetPointNumber < 1) Profile.SetPointNumber = 1;
            if (Profile.Points == null || Profile.Points.Count <= 0)
            {


                Profile.SetPointNumber = 1;
                OnSetPointModeChanged();
            }
            Minimum = 1;
            // The flag is false only for a non-null ISO17025 configuration.
            if (Configuration != null && config.StandardType == IndustryStandardType.ISO17025) IsJJGSwitch = false;
            else IsJJGSwitch = true;

            Profile.RoundSetPoint(Profile.Points);
            IsWorkPressureVisibility = GlobalParam.Instance.PressureSwitch.IsControlWorkPressure;
        }
        #endregion


        #region Input Logic
        /// <summary>
        /// Replaces the whole point list with one divided from Configuration; earlier per-point
        /// edits are not carried over.
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            if (Profile != null)
            {
                Profile.Points = Profile.AutoDivideSetPoints(Configuration);
            }
        }

        /// <summary>
        /// Selecting a set point needs no action in this view model.
        /// </summary>
        public override void OnSetPointChanged(SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Unlike OnSetPointNumberChanged, this does not check Profile for null; the init step
        /// calls it only after Profile is set.
        /// </summary>
        public override void OnSetPointModeChanged()
        {
            Profile.Points = Profile.AutoDivideSetPoints(Configuration);
        }
        #endregion

        #region Button
        /// <summary>
        /// Points are parsed in order. On the first unparsable BindingSetPoint, an error naming the
        /// text is shown and the method returns without closing. Points before it keep their newly
        /// assigned SetPoint. For example, texts "10", "x" set the first to 10 and stop at "x".
        /// </summary>
        public override void Save()
        {
            foreach (CalibrationPointInfo item in Profile.Points)
            {
                double setPoint = double.NaN;
                if (!double.TryParse(item.BindingSetPoint, out setPoint))
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), item.BindingSetPoint));
                    return;
                }

                item.SetPoint = setPoint;
            }

            this.RaiseCloseRequest(true);
        }

        public override void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        #endregion
        public IDelegateCommand CJCModeSelectionChangedCommand { get; set; }
        /// <summary>
        /// Fixed mode alone makes the CJC value visible here; the NaN check is only made in the
        /// constructor.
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

        public Visibility IsCJCVlaueVisible
        {
            get { return _IsCJCVlaueVisible; }
            set { SetPropertyValue(ref _IsCJCVlaueVisible, value); }
        }
    }
}
