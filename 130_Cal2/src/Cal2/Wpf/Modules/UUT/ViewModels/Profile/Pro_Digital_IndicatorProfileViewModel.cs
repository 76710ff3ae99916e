/*
 * Builds the editing view model for a digital indicator calibration profile. The constructor
 * either works on a clone of the profile it is given or builds a default profile from the UUT's
 * gauge info. It then overwrites the input signal range, type and unit from the UUT and attaches
 * the default configuration for the UUT's current type. A companion view model holds switch
 * points, and UpdateProfilePoints copies them back into the profile. The fixed CJC value field is
 * shown only while the profile's CJC mode is fixed; this is checked once at construction and again
 * each time CJCModeSelectionChangedCommand runs.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Windows.Controls;
using System.Windows;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class Pro_Digital_IndicatorProfileViewModel : Pro_ProfileViewModeBasel, ICJCChanged
    {
        private bool _IsTCType;
        public bool IsTCType
        {
            get { return _IsTCType; }
            set { this.SetPropertyValue(ref _IsTCType, value, () => IsTCType); }
        }

        private bool _IsInnerMode;
        public bool IsInnerMode
        {
            get { return _IsInnerMode; }
            set { this.SetPropertyValue(ref _IsInnerMode, value, () => IsInnerMode); }
        }

        private UUTType _SignalTypeSeleted;
        public UUTType SignalTypeSeleted
        {
            get { return _SignalTypeSeleted; }
            set
            {
                // IsTCType follows only non-null values: assigning null clears the selection but
                // leaves IsTCType as it was.
                if (value != null)
                {
                    IsTCType = value.IsTC();
                }
                this.SetPropertyValue(ref _SignalTypeSeleted, value, () => SignalTypeSeleted);
            }
        }

        //SwitchCalibrationPointProfileViewModel //开关量类型
        private DomainModel.Calibration.CalibrationPointProfile.Pro_SwitchCalibrationPointProfileViewModel _SwitchPointProfileVM;
        /// <summary>
        /// Holds the switch points apart from the base point profile. The constructor and
        /// InitPointProfileVM rebuild it, and UpdateProfilePoints reads its points back into the
        /// profile.
        /// </summary>
        public DomainModel.Calibration.CalibrationPointProfile.Pro_SwitchCalibrationPointProfileViewModel SwitchPointProfileVM
        {
            get { return _SwitchPointProfileVM; }
            set { this.SetPropertyValue(ref _SwitchPointProfileVM, value, () => SwitchPointProfileVM); }
        }



        public Pro_Digital_IndicatorProfileViewModel(UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            CJCModeSelectionChangedCommand = new DelegateCommand(OnCJCModeChanged);

            this.ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.Pro_Digital_IndicatorProfileView";
            this.IsEnableSave = isCanSave;


            // A null profile, or a profile of any other type, gives null here, and a default
            // profile built from the UUT takes its place.
            var thisP = profile as Pro_Digital_IndicatorCalibrationProfile;

            if (thisP == null)
            {
                thisP = InitializeProfile(UUT);
            }
            else
            {
                // All later assignments in this constructor go to the object returned by Clone,
                // not to the profile passed in.
                thisP = thisP.Clone() as Pro_Digital_IndicatorCalibrationProfile;
            }
            // The configuration is always replaced with the default for the UUT's current type,
            // even when the passed profile already had one.
            thisP.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(UUT.CurrentUUTType);

            IsBRARANIXMode = (int)ACalProductInfo.Company == 200;

            // A UUT range value that is not set becomes NaN here rather than throwing.
            thisP.InputSignalURV = UUT.InputSignalURV.GetValueOrDefault(double.NaN);
            thisP.InputSignalLRV = UUT.InputSignalLRV.GetValueOrDefault(double.NaN);
            thisP.InputSignalType = UUT.Pro_InputSignalTypeObject;
            thisP.InputSignalUnit = UUT.TemperatureUnitObject.Display;
            // This call must come before the CJC block, because it assigns Profile and that block
            // reads it.
            InitNewCalibrationProfileViewModel(thisP, thisP.UUTConfiguration);
            thisP.InputSignalType = UUT.Pro_InputSignalTypeObject;

            #region CJC
            if ((Profile as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed) && (Profile as ITC_Compensate).CJCValue != float.NaN)
            {
                // The initial visibility is written straight to the backing field. Later mode
                // changes go through OnCJCModeChanged and the property setter.
                _IsCJCVlaueVisible = Visibility.Visible;
            }
            else
            {
                _IsCJCVlaueVisible = Visibility.Collapsed;
            }
            #endregion

            this.TabItemHeight = 30;

            // Built on the final thisP, after Profile has been assigned, so the switch points
            // start from the same profile.
            SwitchPointProfileVM = new Pro_SwitchCalibrationPointProfileViewModel(thisP);
        }
        /// <summary>
        /// Base points are refreshed first, then the switch points, and the switch list is stored
        /// on the profile's SwitchPoints. The cast assumes Profile is a digital indicator profile.
        /// </summary>
        public override void UpdateProfilePoints()
        {
            base.UpdateProfilePoints();
            SwitchPointProfileVM.UpdatePoints();
            (this.Profile as Pro_Digital_IndicatorCalibrationProfile).SwitchPoints = SwitchPointProfileVM.PointProfile.Points;
        }
        /// <summary>
        /// Discards the previous switch point view model and builds a new one on the current
        /// Profile.
        /// </summary>
        public override void InitPointProfileVM()
        {
            base.InitPointProfileVM();
            SwitchPointProfileVM = new Pro_SwitchCalibrationPointProfileViewModel(Profile);
        }

        /// <summary>
        /// Only the base constructor runs on this path, so ViewKey, the CJC command and
        /// SwitchPointProfileVM are not set here.
        /// </summary>
        public Pro_Digital_IndicatorProfileViewModel(CalibrationProfileBase profile) :
            base(profile)
        { }

        /// <summary>
        /// The default profile has one cycle and five set points, with range, unit and signal type
        /// taken from the temperature indicator gauge info. The constructor later overwrites the
        /// range, type and unit from the UUT.
        /// </summary>
        private Pro_Digital_IndicatorCalibrationProfile InitializeProfile(UUT UUT)
        {
            var thisGaugeInfo = new Pro_TemperatureIndicatorGaugeInfo(UUT);
            var thisProfile = new Pro_Digital_IndicatorCalibrationProfile
            {
                Cycles = 1,
                SetPointNumber = 5,
                InputSignalURV = thisGaugeInfo.InputSignalURV,
                InputSignalLRV = thisGaugeInfo.InputSignalLRV,
                InputSignalUnit = thisGaugeInfo.InputSignalUnit.Display,
                InputSignalType = thisGaugeInfo.InputSignalType,
            };

            return thisProfile;
        }
        /// <summary>
        /// Configuration is assigned before Profile. IsNegRangeAndPosRangeExist is true only for a
        /// compound range type.
        /// </summary>
        public void InitNewCalibrationProfileViewModel(Pro_Digital_IndicatorCalibrationProfile profile, UUTConfiguration config)
        {
            Configuration = config;

            this.Profile = profile;
            IsNegRangeAndPosRangeExist = profile.RangeType == Pro_RangeType.Compound;
        }

        #region ICJCChanged

        /// <summary>
        /// 获取或设置 命令：如果为单选切换则使用该命令
        /// </summary>
        public IDelegateCommand CJCModeSelectionChangedCommand { get; set; }

        private System.Windows.Visibility _IsCJCVlaueVisible = System.Windows.Visibility.Collapsed;
        /// <summary>
        /// 获取或者设置 IsCJCVlaueVisible属性的值
        /// </summary>
        public System.Windows.Visibility IsCJCVlaueVisible
        {
            get
            {
                return _IsCJCVlaueVisible;
            }
            set
            {
                base.SetPropertyValue(ref  _IsCJCVlaueVisible, value, () => IsCJCVlaueVisible);
            }
        }

        /// <summary>
        /// 当修改了CJCMode后，对CJC值的显示状态进行切换
        /// </summary>
        public void OnCJCModeChanged()
        {
            // Unlike the constructor, this check looks only at the CJC mode, so switching to fixed
            // always shows the value field.
            if ((Profile as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed))
            {
                IsCJCVlaueVisible = System.Windows.Visibility.Visible;
            }
            else
            {
                IsCJCVlaueVisible = System.Windows.Visibility.Collapsed;
            }
        }

        #endregion


    }
}
