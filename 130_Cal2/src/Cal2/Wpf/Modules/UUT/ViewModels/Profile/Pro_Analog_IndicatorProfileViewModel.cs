/*
 * Backs the profile editor for an analogue indicator. It either builds a new profile from the
 * UUT's input signal data or clones the supplied one, attaches the default UUT configuration for
 * the UUT type, and stores both through InitNewCalibrationProfileViewModel. A second view model,
 * SwitchPointProfileVM, edits the switch points. UpdateProfilePoints copies those points into the
 * profile's SwitchPoints, and InitPointProfileVM rebuilds the switch editor from the current
 * Profile. The CJC value field is shown only in fixed CJC mode, and OnCJCModeChanged keeps it in
 * step through CJCModeSelectionChangedCommand.
 */
using System;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Windows;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    public class Pro_Analog_IndicatorProfileViewModel : Pro_ProfileViewModeBasel, ICJCChanged
    {
        private bool _IsTCType;

        #region 对象

        /// <summary>
        /// 默认是TC校准点
        /// </summary>
        public bool IsTCType
        {
            get { return _IsTCType; }
            set
            {
                this.SetPropertyValue(ref _IsTCType, value, () => IsTCType);
            }
        }

        private bool _IsInnerMode;

        /// <summary>
        /// 内部校准的时候，上位机不参与校准过程，隐藏调点步骤
        /// </summary>
        public bool IsInnerMode
        {
            get { return _IsInnerMode; }
            set
            {
                this.SetPropertyValue(ref _IsInnerMode, value, () => IsInnerMode);
            }
        }

        private UUTType _SignalTypeSeleted;

        public UUTType SignalTypeSeleted
        {
            get { return _SignalTypeSeleted; }
            set
            {
                // A null value leaves IsTCType unchanged. Otherwise IsTCType follows the new type
                // before the selection itself is stored.
                if (value != null)
                {
                    IsTCType = value.IsTC();
                }
                this.SetPropertyValue(ref _SignalTypeSeleted, value, () => SignalTypeSeleted);
            }
        }
        public IDelegateCommand CJCModeSelectionChangedCommand { get; set; }

        /// <summary>
        /// Starts collapsed. The constructor and OnCJCModeChanged decide when the CJC value input
        /// becomes visible.
        /// </summary>
        private Visibility _IsCJCVlaueVisible = Visibility.Collapsed;

        public Visibility IsCJCVlaueVisible
        {
            get { return _IsCJCVlaueVisible; }
            set { this.SetPropertyValue(ref _IsCJCVlaueVisible, value, () => IsCJCVlaueVisible); }
        }

        private Pro_SwitchCalibrationPointProfileViewModel _switchPointProfileVM;
        public Pro_SwitchCalibrationPointProfileViewModel SwitchPointProfileVM
        {
            get { return _switchPointProfileVM; }
            set { this.SetPropertyValue(ref _switchPointProfileVM, value, () => SwitchPointProfileVM); }
        }
        #endregion

        public Pro_Analog_IndicatorProfileViewModel(DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            CJCModeSelectionChangedCommand = new DelegateCommand(OnCJCModeChanged);
            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.Pro_Analog_IndicatorProfileView";

            IsEnableSave = isCanSave;
            // A profile that is not an analogue indicator profile becomes null here and is
            // replaced by a fresh one, so none of its settings carry over. A matching profile is
            // cloned instead.
            profile = profile as Pro_Analogue_IndicatorCalibrationProfile;
            if (profile == null)
            {
                profile = InitializeProfile(UUT);
            }
            else
            {
                profile = profile.Clone() as CalibrationProfileBase;
            }
            // The default configuration for the UUT type replaces whatever the profile held, for
            // new and cloned profiles alike.
            profile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(UUT.CurrentUUTType);
            // True only when the product's configured company equals one fixed enum value.
            this.IsBRARANIXMode = ACalProductInfo.Company == CompanyName.Telveria;

            // InitNewCalibrationProfileViewModel assigns Profile, which the CJC check below reads.
            // After that, the input signal type is taken from the UUT.
            this.InitNewCalibrationProfileViewModel(profile as Pro_Analogue_IndicatorCalibrationProfile, profile.UUTConfiguration);

            //赋值热电偶种类
            (profile as Pro_Analogue_IndicatorCalibrationProfile).InputSignalType = UUT.Pro_InputSignalTypeObject;
            //CJC赋值
            if ((Profile as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed) && !double.IsNaN((Profile as ITC_Compensate).CJCValue))
            {
                // At construction the field is shown only for fixed mode with a CJCValue that is
                // not NaN. Here the backing field is written directly rather than through the
                // property.
                _IsCJCVlaueVisible = Visibility.Visible;
            }
            else
            {
                _IsCJCVlaueVisible = Visibility.Collapsed;
            }

            TabItemHeight = 30;

            // The switch point editor is created only after the profile has its configuration and
            // input signal type.
            SwitchPointProfileVM = new Pro_SwitchCalibrationPointProfileViewModel(profile);
        }

        public override void UpdateProfilePoints()
        {
            // The order matters. The base update runs first, then the switch editor commits its
            // points, and only then are those points assigned to SwitchPoints, replacing the
            // profile's previous list.
            base.UpdateProfilePoints();
            SwitchPointProfileVM.UpdatePoints();
            (Profile as Pro_Analogue_IndicatorCalibrationProfile).SwitchPoints = SwitchPointProfileVM.PointProfile.Points;
        }

        public override void InitPointProfileVM()
        {
            base.InitPointProfileVM();
            // Each time the base rebuilds its point editor, the switch editor is recreated from
            // the current Profile so both editors work on the same profile.
            SwitchPointProfileVM = new Pro_SwitchCalibrationPointProfileViewModel(Profile);
        }

        /// <summary>
        /// Passes an existing profile to the base constructor. No switch editor, CJC command or
        /// view key is set up here.
        /// </summary>
        public Pro_Analog_IndicatorProfileViewModel(CalibrationProfileBase profile) : base(profile)
        {

        }

        private Pro_Analogue_IndicatorCalibrationProfile InitializeProfile(DomainModel.UUT UUT)
        {
            // New profiles default to one cycle and five set points. The input range, unit display
            // text and signal type are copied from the gauge info built from the UUT.
            var info = new Pro_AnalogIndicatorGaugeInfo(UUT);

            Pro_Analogue_IndicatorCalibrationProfile profile = new Pro_Analogue_IndicatorCalibrationProfile();
            profile.Cycles = 1;
            profile.SetPointNumber = 5;
            profile.InputSignalURV = info.InputSignalURV;
            profile.InputSignalLRV = info.InputSignalLRV;
            profile.InputSignalUnit = info.InputSignalUnit.Display;
            profile.InputSignalType = info.InputSignalType;

            return profile;
        }

        public void InitNewCalibrationProfileViewModel(Pro_Analogue_IndicatorCalibrationProfile profile, UUTConfiguration config)
        {
            this.Configuration = config;
            Profile = profile;
            // The Compound range type marks profiles whose range spans negative and positive
            // values.
            IsNegRangeAndPosRangeExist = profile.RangeType == Pro_RangeType.Compound;

        }

        /// <summary>
        /// CJC状态改变
        /// </summary>
        public void OnCJCModeChanged()
        {
            // Unlike the constructor, this checks only the mode. Switching to fixed therefore
            // shows the value field even when CJCValue is NaN.
            if ((this.Profile as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed))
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
