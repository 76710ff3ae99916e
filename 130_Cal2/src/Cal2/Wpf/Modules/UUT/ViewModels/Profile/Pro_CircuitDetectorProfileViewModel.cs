/*
 * Builds the editor view model for a circuit-detector process calibration profile. The constructor
 * gets a working profile in one of two ways: it builds a new one from the UUT's input-signal data,
 * or it uses a Clone() of the profile passed in. It then attaches the default UUT configuration
 * for the UUT's current type and passes both to InitNewCalibrationProfileViewModel, which sets the
 * base Profile and Configuration. Whether the CJC value field is shown is decided once at
 * construction and again by OnCJCModeChanged through CJCModeSelectionChangedCommand. Point
 * editing, history and saving come from Pro_ProfileViewModeBasel.
 */
using System;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Helpers;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using System.Windows;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Wpf.Modules.UUT.Views.Profile;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DataAccess.DataClass;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    #region Ctor
    /// <summary>
    /// The profile handled here must also implement ITC_Compensate, because the constructor and
    /// OnCJCModeChanged cast Profile to it without a null check.
    /// </summary>
    public class Pro_CircuitDetectorProfileViewModel : Pro_ProfileViewModeBasel, ICJCChanged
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
                    // IsTCType is worked out before the selection is stored; a null selection
                    // leaves IsTCType at its previous value.
                    this.IsTCType = value.IsTC();
                }
                SetPropertyValue(ref _SignalTypeSeleted, value, () => SignalTypeSeleted);
            }
        }

        #endregion
        #region Ctor
        public IDelegateCommand CJCModeSelectionChangedCommand { get; set; }
        /// <summary>
        /// Starts collapsed; the constructor writes this field directly, so no change notification
        /// is raised during construction.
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
        public Pro_CircuitDetectorProfileViewModel(Cal2.DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            CJCModeSelectionChangedCommand = new DelegateCommand(OnCJCModeChanged);
            // ViewKey holds the full type name of the matching view.
            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.Pro_CircuitDetectorProfileView";
            IsEnableSave = isCanSave;

            Pro_CircuitDetectorCalibrationProfile pro_CircuitDetectorProfile = profile as Pro_CircuitDetectorCalibrationProfile;
            if (pro_CircuitDetectorProfile == null)
            {

                pro_CircuitDetectorProfile = InitializeProfile(UUT);
            }
            else
            {
                // The editor works on the result of Clone(), not on the profile object the caller
                // passed in.
                pro_CircuitDetectorProfile = pro_CircuitDetectorProfile.Clone() as Pro_CircuitDetectorCalibrationProfile;
            }
            // Runs for both branches, so a newly built profile gets InitializeChannelCorrections a
            // second time after InitializeProfile.
            pro_CircuitDetectorProfile.InitializeChannelCorrections();
            // The stored profile's UUTConfiguration is replaced with the default for the UUT's
            // current type.
            pro_CircuitDetectorProfile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(UUT.CurrentUUTType);
            // IsBRARANIXMode is true only when the product's company setting equals one specific
            // CompanyName value.
            this.IsBRARANIXMode = ACalProductInfo.Company == CompanyName.TelteNor;
            // Must run before the next line, which reads base.Profile that this call assigns.
            InitNewCalibrationProfileViewModel(pro_CircuitDetectorProfile, pro_CircuitDetectorProfile.UUTConfiguration);
            (base.Profile as Pro_CircuitDetectorCalibrationProfile).InputSignalType = UUT.Pro_InputSignalTypeObject;
            // Visible only when the mode is Fixed and CJCValue is a number; a Fixed mode with a
            // NaN value stays collapsed.
            if (((base.Profile as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed)) && !double.IsNaN((base.Profile as ITC_Compensate).CJCValue))
            {
                _IsCJCVlaueVisible = Visibility.Visible;
            }
            else
            {
                _IsCJCVlaueVisible = Visibility.Collapsed;
            }
            // Raises the base default of 0 so the point and curve switch buttons get a height.
            TabItemHeight = 30;
        }

        public override void UpdateProfilePoints()
        {
            base.UpdateProfilePoints();
        }

        public override void InitPointProfileVM()
        {
            base.InitPointProfileVM();

        }

        #endregion
        /// <summary>
        /// Only stores the profile through the base constructor; the CJC command, ViewKey and
        /// configuration are not set on this path.
        /// </summary>
        public Pro_CircuitDetectorProfileViewModel(CalibrationProfileBase profile)
            : base(profile)
        {

        }

        /// <summary>
        /// 初始化一个Profile<CalibrationProfilebase>，规则如下：
        /// 1.实例化Pro_CircuitDetectorInfo对象，传出产品信息和仪表信息
        /// 2.实例化CalibrationProfile对象，赋给各变量
        /// </summary>
        /// <returns></returns>
        private Pro_CircuitDetectorCalibrationProfile InitializeProfile(Cal2.DomainModel.UUT UUT)
        {
            // The UUT info object supplies the input range, unit and signal type for a new
            // profile.
            var UutInfo = new Pro_CircuitDetectorInfo(UUT);
            var profile = new Pro_CircuitDetectorCalibrationProfile();
            // A new profile starts with one cycle and five set points.
            profile.Cycles = 1;
            profile.SetPointNumber = 5;
            profile.InputSignalURV = UutInfo.InputSignalURV;
            profile.InputSignalLRV = UutInfo.InputSignalLRV;
            profile.InputSignalUnit = UutInfo.InputSignalUnit.Display;
            profile.InputSignalType = UutInfo.InputSignalType;
            profile.InitializeChannelCorrections();
            return profile;
        }

        public void InitNewCalibrationProfileViewModel(Pro_CircuitDetectorCalibrationProfile profile, UUTConfiguration config)
        {
            Configuration = config;
            Profile = profile;
            // True only for a compound range type.
            IsNegRangeAndPosRangeExist = profile.RangeType == Cal2.MetrologyBase.Pro_RangeType.Compound;

        }

        public void OnCJCModeChanged()
        {
            // Unlike the constructor, this check ignores CJCValue, so choosing Fixed shows the
            // field even when the value is NaN.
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
