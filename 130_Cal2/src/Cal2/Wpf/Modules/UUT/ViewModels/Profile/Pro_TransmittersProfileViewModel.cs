/*
 * Builds the editing view model for a transmitter calibration profile. An existing profile is used
 * directly, not cloned; without one, a default profile is built from the UUT's temperature
 * transmitter gauge info. The UUT's range, signal type and unit are written onto the profile
 * before InitNewCalibrationProfileViewModel runs. That method may force symmetric point division,
 * regenerate the points from the configuration, and round them. The constructor then adjusts
 * SetPointNumber for compound ranges and decides, from the configuration ID, whether the cycles
 * control or the collection-times control is shown. CJC handling shows the fixed value field only
 * while the CJC mode is fixed.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Controls;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.Config;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using System.Windows;
namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class Pro_TransmittersProfileViewModel : Pro_ProfileViewModeBasel, ICJCChanged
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
                // A null value clears the selection but keeps the previous IsTCType.
                if (value != null)
                {
                    IsTCType = value.IsTC();
                }
                this.SetPropertyValue(ref _SignalTypeSeleted, value, () => SignalTypeSeleted);
            }
        }

        #region 是否显示循环次数和采集次数control


        /// <summary>
        /// The two flags start as opposites: cycles hidden, collection times shown. Both
        /// constructors set them as a pair, and they keep these defaults when the profile has no
        /// UUTConfiguration.
        /// </summary>
        private bool _IsShowCycles = false;

        /// <summary>
        /// 获取或者设置 IsShowCycle属性的值
        /// </summary>
        public bool IsShowCycles
        {
            get
            {
                return _IsShowCycles;
            }
            set
            {
                base.SetPropertyValue(ref  _IsShowCycles, value, () => IsShowCycles);
            }
        }

        private bool _IsShowCollectionTimes = true;

        /// <summary>
        /// 获取或者设置 IsShowCollectionTimes属性的值
        /// </summary>
        public bool IsShowCollectionTimes
        {
            get
            {
                return _IsShowCollectionTimes;
            }
            set
            {
                base.SetPropertyValue(ref  _IsShowCollectionTimes, value, () => IsShowCollectionTimes);
            }
        }
        #endregion


        #region 配置变送器的显示项

        public Pro_TransmittersProfileViewModel(UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            this.ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.Pro_TransmitterProfileView";
            this.IsEnableSave = isCanSave;

            // A null profile, or one of another type, falls back to a default. An existing profile
            // is not cloned, so every change below writes into the caller's object.
            var thisP = profile as Pro_TransmittersCalibrationProfile;
            if (thisP == null)
            {
                thisP = InitializeProfile(UUT);
            }
            else
            {
                // A division method with ID 0 is replaced by Symmetric.
                if (profile.DivisionMethod.ID == 0)
                {
                    profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                }
            }
            // Filled in only when missing, so a configuration already on an existing profile is
            // kept.
            if (thisP.UUTConfiguration == null)
                thisP.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(UUT.CurrentUUTType);

            IsBRARANIXMode = (int)ACalProductInfo.Company == 200;

            // The UUT must have both range values; casting a null nullable throws
            // InvalidOperationException.
            thisP.InputSignalURV = (double)UUT.InputSignalURV;
            thisP.InputSignalLRV = (double)UUT.InputSignalLRV;
            thisP.InputSignalType = UUT.Pro_InputSignalTypeObject;
            thisP.InputSignalUnit = UUT.TemperatureUnitObject.Display;
            // This call assigns Profile, which the CJC block below reads, so it must run first. It
            // may also regenerate and round the points.
            InitNewCalibrationProfileViewModel(thisP, thisP.UUTConfiguration);

            #region CJC
            // The command is created only in this constructor; the profile-only constructor leaves
            // it unset.
            this.CJCModeSelectionChangedCommand = new DelegateCommand(OnCJCModeChanged);

            if ((Profile as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed) && (Profile as ITC_Compensate).CJCValue != float.NaN)
            {
                _IsCJCVlaueVisible = Visibility.Visible;
            }
            else
            {
                _IsCJCVlaueVisible = Visibility.Collapsed;
            }
            #endregion


            thisP.InputSignalType = UUT.Pro_InputSignalTypeObject;
            // Example: a compound range with SetPointNumber 9 and NegativeSetPointNumber 4 gives 9
            // - 4 + 1 = 6.
            if (thisP.RangeType == Pro_RangeType.Compound)
            {//2019-10-8 量程点数-负量程点数+1
                thisP.SetPointNumber = thisP.SetPointNumber - thisP.NegativeSetPointNumber + 1;
            }

            //2019-11-7 如果是特定规程的校验，隐藏循环次数控件
            if (thisP.UUTConfiguration != null)
            {
                // For this one configuration ID, the cycles control is hidden and the
                // collection-times control is shown. Any other ID gets the reverse.
                if (thisP.UUTConfiguration.ID == "261A1A8BD4374AFC86E6728217FD4E82" )
                {
                    this.IsShowCycles = false;
                    this.IsShowCollectionTimes = true;
                }
                else
                {
                    this.IsShowCycles = true;
                    this.IsShowCollectionTimes = false;
                }
            }

        }



        /// <summary>
        /// Besides the base constructor, this path applies only the same cycles and
        /// collection-times visibility rule as the other constructor.
        /// </summary>
        public Pro_TransmittersProfileViewModel(CalibrationProfileBase profile)
            : base(profile)
        {
            //2019-11-7 如果是特定规程的校验，隐藏循环次数控件
            if (profile.UUTConfiguration != null)
            {
                if (profile.UUTConfiguration.ID == "261A1A8BD4374AFC86E6728217FD4E82")
                {
                    this.IsShowCycles = false;
                    this.IsShowCollectionTimes = true;
                }
                else
                {
                    this.IsShowCycles = true;
                    this.IsShowCollectionTimes = false;
                }
            }

        }


        #region Initialize CalibrationPointProfileViewModel
        /// <summary>
        /// The default profile has one cycle and five set points, with range, unit and signal type
        /// from the temperature transmitter gauge info. The constructor overwrites range, type and
        /// unit afterwards.
        /// </summary>
        private Pro_TransmittersCalibrationProfile InitializeProfile(UUT UUT)
        {
            var thisGaugeInfo = new Pro_TemperatureTransmitterGaugeInfo(UUT);
            var thisProfile = new Pro_TransmittersCalibrationProfile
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

        public void InitNewCalibrationProfileViewModel(Pro_TransmittersCalibrationProfile profile, UUTConfiguration config)
        {
            Configuration = config;

            // A missing configuration or a JJG standard forces Symmetric division, overriding
            // whatever the profile carried.
            if (Configuration == null || Configuration.StandardType == IndustryStandardType.JJG)
            {
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }

            Profile = profile;
            // Points are regenerated when the list is null or empty, or when no point has a NaN
            // set point. A list with at least one NaN set point is kept as it is. The null check
            // short-circuits before Any is called.
            if (!(Profile.Points != null && Profile.Points.Count > 0)||!Profile.Points.Any(t => double.IsNaN(t.SetPoint)))
            { 
                OnSetPointModeChanged();
            }
            IsNegRangeAndPosRangeExist = profile.RangeType == Pro_RangeType.Compound;//单击路线，编辑路线，所以这里还不是新的页面
            // Rounding runs after any regeneration, so generated points are rounded too.
            Profile.RoundSetPoint(Profile.Points);
        }

        /// <summary>
        /// Regenerates the whole point list from the current set point count and Configuration,
        /// then rounds it.
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            if (Profile != null)
            {
                Profile.Points = Profile.AutoDivideSetPoints(Configuration);
            }
            Profile.RoundSetPoint(Profile.Points);
        }

        /// <summary>
        /// An empty override, so a set point selection change triggers nothing in this view model.
        /// </summary>
        public override void OnSetPointChanged(SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Replaces the point list with freshly divided set points from Configuration, without
        /// rounding.
        /// </summary>
        public override void OnSetPointModeChanged()
        {
            Profile.Points = Profile.AutoDivideSetPoints(Configuration);
        }

        #endregion

        #endregion

        #region ICJCChanged

        /// <summary>
        /// 根据冷端补偿来确定显示或隐藏固定补偿数值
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
            // Only the mode is checked here, so choosing fixed always shows the value field.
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
