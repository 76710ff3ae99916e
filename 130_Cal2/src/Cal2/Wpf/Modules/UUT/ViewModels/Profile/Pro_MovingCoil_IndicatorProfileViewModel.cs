/*
 * Builds the editor view model for a moving-coil indicator process calibration profile. It follows
 * the same construction path as the other process profile editors: it builds a new profile from
 * gauge info or clones the one passed in, attaches the default UUT configuration, sets the base
 * Profile, and then overrides the input signal type from the UUT. It also owns a second
 * point-profile view model for switch points, and it overrides UpdateProfilePoints so that those
 * points are written into the profile's SwitchPoints after the base points are refreshed. CJC
 * field visibility is set at construction and recomputed through CJCModeSelectionChangedCommand,
 * and ShowCustomizedAccuracy follows the UUT's ToleranceSpan.
 */
using System;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;

using Cal2.Wpf.Helpers;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using System.Windows;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Wpf.Modules.UUT.Views.Profile;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DataAccess.DataClass;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    #region Ctor
    /// <summary>
    /// Profile must also implement ITC_Compensate, since CJC handling casts to it without a null
    /// check.
    /// </summary>
    public class Pro_MovingCoil_IndicatorProfileViewModel : Pro_ProfileViewModeBasel, ICJCChanged
    {
        #region property
        private bool _IsTCType;
        public bool IsTCType { get { return _IsTCType; } set { SetPropertyValue(ref _IsTCType, value, () => IsTCType); } }

        private bool _IsInnerMode;
        public bool IsInnerMode { get { return _IsInnerMode; } set { SetPropertyValue(ref _IsInnerMode, value, () => IsInnerMode); } }

        private UUTType _SignalTypeSeleted;
        public UUTType SignalTypeSeleted
        {
            get { return _SignalTypeSeleted; }
            set
            {
                if (value != null)
                {
                    // IsTCType is updated only for non-null selections, and before the new value
                    // is stored.
                    this.IsTCType = value.IsTC();
                }
                SetPropertyValue(ref _SignalTypeSeleted, value, () => SignalTypeSeleted);
            }
        }

        /// <summary>
        /// Separate from the base PointProfileVM; it edits the switch points that
        /// UpdateProfilePoints copies into SwitchPoints.
        /// </summary>
        private Pro_SwitchCalibrationPointProfileViewModel _SwitchPointProfileVM;
        /// <summary>
        /// 校准点VM模型
        /// </summary>
        public Pro_SwitchCalibrationPointProfileViewModel SwitchPointProfileVM
        {
            get
            {
                return _SwitchPointProfileVM;
            }
            set
            {
                SetPropertyValue(ref _SwitchPointProfileVM, value, () => SwitchPointProfileVM);
            }
        }

        private bool _ShowCustomizedAccuracy;
        public bool ShowCustomizedAccuracy
        {
            get { return _ShowCustomizedAccuracy; }
            set
            {
                SetPropertyValue(ref _ShowCustomizedAccuracy, value, () => ShowCustomizedAccuracy);
            }
        }
        #endregion
        #region Ctor
        public IDelegateCommand CJCModeSelectionChangedCommand { get; set; }
        /// <summary>
        /// The constructor assigns this field directly, so construction raises no change
        /// notification.
        /// </summary>
        private Visibility _IsCJCVlaueVisible = Visibility.Collapsed;
        public Visibility IsCJCVlaueVisible
        {
            get
            {
                return this._IsCJCVlaueVisible;
            }
            set
            {
                SetPropertyValue(ref _IsCJCVlaueVisible, value, () => IsCJCVlaueVisible);
            }
        }
        public Pro_MovingCoil_IndicatorProfileViewModel(Cal2.DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            CJCModeSelectionChangedCommand = new DelegateCommand(OnCJCModeChanged);

            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.Pro_MovingCoil_IndicatorProfileView";
            IsEnableSave = isCanSave;

            // A profile of another type, or null, falls through to a newly built profile.
            Pro_MovingCoil_IndicatorCalibrationProfile pro_MovingCoil_IndicatorCalibrationProfile = profile as Pro_MovingCoil_IndicatorCalibrationProfile;
            if (pro_MovingCoil_IndicatorCalibrationProfile == null)
            {
                pro_MovingCoil_IndicatorCalibrationProfile = InitializeProfile(UUT);
            }
            else
            {
                // The editor works on the result of Clone(), not on the caller's profile object.
                pro_MovingCoil_IndicatorCalibrationProfile = pro_MovingCoil_IndicatorCalibrationProfile.Clone() as Pro_MovingCoil_IndicatorCalibrationProfile;
            }
            // The UUT configuration is always replaced with the default for the UUT's current
            // type.
            pro_MovingCoil_IndicatorCalibrationProfile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(UUT.CurrentUUTType);
            this.IsBRARANIXMode = ACalProductInfo.Company == CompanyName.TelteNor;
            // Sets base.Profile, which the next line and the CJC check read.
            InitNewCalibrationProfileViewModel(pro_MovingCoil_IndicatorCalibrationProfile, pro_MovingCoil_IndicatorCalibrationProfile.UUTConfiguration);
            (base.Profile as Pro_MovingCoil_IndicatorCalibrationProfile).InputSignalType = UUT.Pro_InputSignalTypeObject;
            // Visible only for Fixed mode with a non-NaN CJCValue; OnCJCModeChanged later checks
            // the mode alone.
            if (((base.Profile as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed)) && !double.IsNaN((base.Profile as ITC_Compensate).CJCValue))
            {
                _IsCJCVlaueVisible = Visibility.Visible;
            }
            else
            {
                _IsCJCVlaueVisible = Visibility.Collapsed;
            }
            TabItemHeight = 30;
            // Built from the working profile after it has been set up, so the switch editor sees
            // the final input signal settings.
            SwitchPointProfileVM = new Pro_SwitchCalibrationPointProfileViewModel(pro_MovingCoil_IndicatorCalibrationProfile);
            // Any ToleranceSpan other than exactly 1 shows customized accuracy; for example, 0.5
            // shows it and 1 hides it.
            if (UUT.ToleranceSpan != 1)
                ShowCustomizedAccuracy = true;
            else
                ShowCustomizedAccuracy = false;
        }

        public override void UpdateProfilePoints()
        {
            // The base call must run first; it refreshes and stores the main points before the
            // switch points are added.
            base.UpdateProfilePoints();
            // The switch editor refreshes its point profile, and those points become the profile's
            // SwitchPoints.
            SwitchPointProfileVM.UpdatePoints();
            (base.Profile as Pro_MovingCoil_IndicatorCalibrationProfile).SwitchPoints = SwitchPointProfileVM.PointProfile.Points;
        }

        public override void InitPointProfileVM()
        {
            base.InitPointProfileVM();
            // Replaces the switch editor created in the constructor with one built from the
            // current Profile.
            SwitchPointProfileVM = new Pro_SwitchCalibrationPointProfileViewModel(Profile);
        }

        #endregion
        /// <summary>
        /// Only stores the profile through the base; SwitchPointProfileVM is not created here, so
        /// UpdateProfilePoints needs InitPointProfileVM to have run first.
        /// </summary>
        public Pro_MovingCoil_IndicatorProfileViewModel(CalibrationProfileBase profile)
            : base(profile)
        {

        }

        /// <summary>
        /// 初始化一个Profile<CalibrationProfilebase>，规则如下：
        /// 1.实例化Pro_MovingCoil_IndicatorInfo对象，传出产品信息和仪表信息
        /// 2.实例化CalibrationProfile对象，赋给各变量
        /// </summary>
        /// <returns></returns>
        private Pro_MovingCoil_IndicatorCalibrationProfile InitializeProfile(Cal2.DomainModel.UUT UUT)
        {
            // Gauge info gives the input range, unit and signal type for a new profile.
            Pro_MovingCoilIndicatorGaugeInfo UutInfo = new Pro_MovingCoilIndicatorGaugeInfo(UUT);
            var profile = new Pro_MovingCoil_IndicatorCalibrationProfile();
            // New profiles default to one cycle and five set points.
            profile.Cycles = 1;
            profile.SetPointNumber = 5;
            profile.InputSignalURV = UutInfo.InputSignalURV;
            profile.InputSignalLRV = UutInfo.InputSignalLRV;
            profile.InputSignalUnit = UutInfo.InputSignalUnit.Display;
            profile.InputSignalType = UutInfo.InputSignalType;
            return profile;
        }

        public void InitNewCalibrationProfileViewModel(Pro_MovingCoil_IndicatorCalibrationProfile profile, UUTConfiguration config)
        {
            Configuration = config;
            Profile = profile;
            // True only when the profile's range type is Compound.
            IsNegRangeAndPosRangeExist = profile.RangeType == Cal2.MetrologyBase.Pro_RangeType.Compound;

        }

        public void OnCJCModeChanged()
        {
            // Reacts only to the mode; CJCValue is not checked here.
            if ((base.Profile as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed))
            {
                IsCJCVlaueVisible = Visibility.Visible;
            }
            else
            {
                IsCJCVlaueVisible = Visibility.Collapsed;
            }
        }
    }
    #endregion
}
