/*
 * Builds and edits the calibration profile for a thermocouple indicator, and also handles the
 * cold-junction compensation (CJC) mode. Setup follows the same path as the RTD view model: a new
 * or cloned profile, a configuration chosen by tolerance type, the unit's range re-applied, and
 * then InitNewCalibrationProfileViewModel. After that the CJC command is wired and the visibility
 * of the fixed CJC value is set. Both CJC steps read Profile as ITC_Compensate, so the profile
 * type has to implement that interface. Save validates the typed set points before closing the
 * dialog.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.Wpf.Modules.UUT.Views.Profile;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using System.Windows.Controls;
using Cal2.Util;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DataAccess.Config;
using Cal2.Wpf.ModuleBase;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    public class TCIndicatorProfileViewModel : CalibrationProfileBaseViewModel, ICJCChanged
    {
        public TCIndicatorProfileViewModel(Cal2.DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.TCIndicatorProfileView";
            IsEnableSave = isCanSave;
            // A null profile or one of another type is replaced by a new one built from
            // TCIndicatorGaugeInfo. The Symmetric default set here is set again in
            // InitNewCalibrationProfileViewModel.
            if ((profile as TCIndicatorCalibrationProfile) == null)
            {
                profile = InitializeProfile(UUT);
                if (profile.DivisionMethod.ID == 0)
                    profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            else
            {
                // Later edits apply to the object returned by Clone(), not to the caller's
                // instance.
                profile = profile.Clone() as CalibrationProfileBase;
            }
            // JJG configuration for VerificationLevel, otherwise ISO17025. When no entry matches,
            // the value is null.
            if (UUT.SelectedToleranceType == Cal2.MetrologyBase.AccuracyType.VerificationLevel)
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.JJG).FirstOrDefault();
            }
            else
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.ISO17025).FirstOrDefault();
            }

            // Upper and lower values and unit come from the current UUT even when a stored profile
            // was cloned.
            ChangeRange((profile as TCIndicatorCalibrationProfile), UUT);
            InitNewCalibrationProfileViewModel((profile as TCIndicatorCalibrationProfile), profile.UUTConfiguration);
            // This runs after InitNewCalibrationProfileViewModel because it needs Profile to be
            // set.
            CJCModeSelectionChangedCommand = new DelegateCommand(OnCJCModeChanged);
            // At start the value field is shown only when the mode is Fixed and a CJCValue is
            // present, meaning it is not NaN. Assigning the backing field directly raises no
            // property-change notification.
            if ((Profile as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed) && !double.IsNaN((Profile as ITC_Compensate).CJCValue))
            {
                _IsCJCVlaueVisible = System.Windows.Visibility.Visible;
            }
            else
            {
                _IsCJCVlaueVisible = System.Windows.Visibility.Collapsed;
            }
        }
        #region Properties

        #region IsNegRangeAndPosRangeExist
        public bool IsNegRangeAndPosRangeExist
        {
            get { return _IsNegRangeAndPosRangeExist; }
            set { this.SetPropertyValue<bool>(ref _IsNegRangeAndPosRangeExist, value, "IsNegRangeAndPosRangeExist"); }
        }
        private bool _IsNegRangeAndPosRangeExist = false;
        #endregion

        #region PointDivisionMethodList
        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get { return _PointDivisionMethodList; }
            set { this.SetPropertyValue<ObservableCollection<CalibrationPointDivisionMethod>>(ref _PointDivisionMethodList, value, "PointDivisionMethodList"); }
        }
        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;
        #endregion

        #region IsShowDivisionMethodList
        public bool IsShowDivisionMethodList
        {
            get { return _IsShowDivisionMethodList; }
            set { this.SetPropertyValue<bool>(ref _IsShowDivisionMethodList, value, "IsShowDivisionMethodList"); }
        }
        private bool _IsShowDivisionMethodList;
        #endregion

        #region Configuration
        private UUTConfiguration Configuration { get; set; }
        #endregion

        #region Minimum
        /// <summary>
        /// 获取校准点数最小值。
        /// </summary>
        public int Minimum
        {
            get { return _Minimum; }
            set { this.SetPropertyValue<int>(ref _Minimum, value, "Minimum"); }
        }
        private int _Minimum;
        #endregion

        #region CycleMinimum
        /// <summary>
        /// 测试循环数.Minimum
        /// </summary>
        public int CycleMinimum
        {
            get { return _CycleMinimum; }
            set { this.SetPropertyValue<int>(ref _CycleMinimum, value, "CycleMinimum"); }
        }
        /// <summary>
        /// Cycle count bounds are 1 to 3, and new profiles start at 1.
        /// </summary>
        private int _CycleMinimum = 1;
        #endregion

        #region CycleMaximum
        /// <summary>
        /// 测试循环数.Maximum
        /// </summary>
        public int CycleMaximum
        {
            get { return _CycleMaximum; }
            set { this.SetPropertyValue<int>(ref _CycleMaximum, value, "CycleMaximum"); }
        }
        private int _CycleMaximum = 3;
        #endregion
        #region IsShowTapped
        public bool IsShowTapped
        {
            get { return _IsShowTapped; }
            set { this.SetPropertyValue<bool>(ref _IsShowTapped, value, "IsShowTapped"); }
        }
        private bool _IsShowTapped;
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Creates a profile with one cycle and the range and unit display from the gauge info.
        /// </summary>
        TCIndicatorCalibrationProfile InitializeProfile(Cal2.DomainModel.UUT UUT)
        {
            TCIndicatorGaugeInfo gaugeInfo = new TCIndicatorGaugeInfo(UUT);
            TCIndicatorCalibrationProfile profile = new TCIndicatorCalibrationProfile();
            profile.Cycles = 1;
            profile.UpValue = gaugeInfo.UpValue;
            profile.DownValue = gaugeInfo.DownValue;
            profile.ValueUnit = gaugeInfo.UnitSelected.Display;
            return profile;
        }
        /// <summary>
        /// Replaces only the range and unit on an existing profile.
        /// </summary>
        void ChangeRange(TCIndicatorCalibrationProfile pProfile, Cal2.DomainModel.UUT UUT)
        {
            TCIndicatorGaugeInfo gaugeInfo = new TCIndicatorGaugeInfo(UUT);

            pProfile.UpValue = gaugeInfo.UpValue;
            pProfile.DownValue = gaugeInfo.DownValue;
            pProfile.ValueUnit = gaugeInfo.UnitSelected.Display;
        }
        /// <summary>
        /// The steps run in a set order: division list, configuration, Symmetric method, Profile,
        /// then point generation if needed, tapped flag, and rounding.
        /// </summary>
        public void InitNewCalibrationProfileViewModel(TCIndicatorCalibrationProfile profile, UUTConfiguration config)
        {
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
            Configuration = config;
            // Any division method stored in a cloned profile is overwritten with Symmetric.
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            Profile = profile;
            // Points are generated only when the list is null or empty, which happens through
            // OnSetPointModeChanged reading the Profile just assigned.
            if (Profile.Points == null || !(Profile.Points.Count > 0))
                OnSetPointModeChanged();
            Minimum = 2;
            // A null configuration leaves IsShowTapped unchanged.
            if (Configuration != null)
            {
                // The tapped option is enabled for these five pressure gauge type IDs and disabled
                // for every other type.
                if (config.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE || config.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE || config.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE || config.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE || config.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR)
                { IsShowTapped = true; }
                else
                { IsShowTapped = false; }
            }

            Profile.RoundSetPoint(Profile.Points);
        }


        /// <summary>
        /// Regenerates points from the configuration and then rounds them, whereas a mode change
        /// does not round.
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            if (Profile != null)
            {
                Profile.Points = Profile.AutoDivideSetPoints(Configuration);
            }
            Profile.RoundSetPoint(Profile.Points);
        }
        public override void OnSetPointChanged(SelectionChangedEventArgs e)
        {

        }
        public override void OnSetPointModeChanged()
        {
            Profile.Points = Profile.AutoDivideSetPoints(Configuration);
        }

        /// <summary>
        /// Parses each point's text into SetPoint in order. The first unparsable entry shows the
        /// localized error with that text and returns without closing, and points before it keep
        /// their new SetPoint.
        /// </summary>
        public override void Save()
        {
            //验证用户输入的SetPoint
            foreach (var item in Profile.Points)
            {
                double setPointValue = double.NaN;
                if (!double.TryParse(item.BindingSetPoint, out setPointValue))
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), item.BindingSetPoint));
                    return;
                }
                item.SetPoint = setPointValue;
            }

            // Reached only when every set point has parsed.
            RaiseCloseRequest(true);
        }
        public override void Cancel()
        {
            RaiseCloseRequest(false);
        }
        #endregion

        #region ICJCChanged
        public Cal2.Windows.Interfaces.IDelegateCommand CJCModeSelectionChangedCommand { get; set; }
        /// <summary>
        /// Runs on each mode selection change. Unlike the constructor, it shows the value field for
        /// Fixed mode even when CJCValue is NaN.
        /// </summary>
        public void OnCJCModeChanged()
        {
            if ((Profile as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed))
            {
                IsCJCVlaueVisible = System.Windows.Visibility.Visible;
            }
            else
            {
                IsCJCVlaueVisible = System.Windows.Visibility.Collapsed;
            }
        }

        public System.Windows.Visibility IsCJCVlaueVisible
        {
            get { return _IsCJCVlaueVisible; }
            set { this.SetPropertyValue<System.Windows.Visibility>(ref _IsCJCVlaueVisible, value, "IsCJCVlaueVisible"); }
        }
        /// <summary>
        /// Starts as Collapsed, and the constructor then sets it from the current mode and value.
        /// </summary>
        private System.Windows.Visibility _IsCJCVlaueVisible = System.Windows.Visibility.Collapsed;
        #endregion
    }
}
