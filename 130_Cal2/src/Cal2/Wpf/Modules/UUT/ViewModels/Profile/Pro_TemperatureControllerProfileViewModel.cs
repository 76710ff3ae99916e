/*
 * Holds the editing state for a process temperature-controller calibration profile. The full
 * constructor wires the CJC-mode command and either clones a matching profile or builds a default
 * one. It attaches the UUT type's default configuration and copies the input range, signal type
 * and unit from the UUT. It then calls InitNewCalibrationProfileViewModel, which stores the
 * configuration and profile and flags compound ranges. Visibility of the CJC value follows the
 * profile's compensation mode, at construction and each time OnCJCModeChanged runs.
 * SignalTypeSeleted keeps IsTCType in step with the chosen signal type.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    public class Pro_TemperatureControllerProfileViewModel : Pro_ProfileViewModeBasel, ICJCChanged
    {
        private bool _IsTCType;
        private bool _IsInnerMode;
        private Cal2.Wpf.ModuleBase.UUTType _SignalTypeSeleted;
        /// <summary>
        /// The constructor writes this field directly, so its initial value raises no change
        /// notification; only the property setter notifies.
        /// </summary>
        private System.Windows.Visibility _IsCJCVlaueVisible = System.Windows.Visibility.Collapsed;

        public bool IsTCType
        {
            get { return this._IsTCType; }
            set { SetPropertyValue(ref _IsTCType, value, () => IsTCType); }
        }

        public bool IsInnerMode
        {
            get { return this._IsInnerMode; }
            set { SetPropertyValue(ref _IsInnerMode, value, () => IsInnerMode); }
        }

        public Cal2.Wpf.ModuleBase.UUTType SignalTypeSeleted
        {
            get { return _SignalTypeSeleted; }
            set
            {
                // A null selection leaves IsTCType unchanged; otherwise IsTCType is updated before
                // the selection is stored, so its notification fires first.
                if (value != null)
                {
                    IsTCType = value.IsTC();
                }
                SetPropertyValue(ref _SignalTypeSeleted, value, () => SignalTypeSeleted);
            }
        }

        public Pro_TemperatureControllerProfileViewModel(DomainModel.UUT UUT, DomainModel.Calibration.Profiles.CalibrationProfileBase profile, bool isCanSave)
        {
            CJCModeSelectionChangedCommand = new DelegateCommand(this.OnCJCModeChanged);
            this.ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.Pro_TemperatureControllerProfileView";
            this.IsEnableSave = isCanSave;
            // Declared as the base profile type so both branches can assign to it; any profile
            // that is not a temperature-controller profile gets a fresh default.
            DomainModel.Calibration.Profiles.CalibrationProfileBase p = profile as Pro_TemperatureControllerCalibrationProfile;
            if (p == null)
            {
                p = InitializeProfile(UUT);
            }
            else
            {
                p = p.Clone() as DomainModel.Calibration.Profiles.CalibrationProfileBase;
            }
            // The default configuration for the UUT's current type replaces whatever the profile
            // carried.
            p.UUTConfiguration = DataAccess.Config.UUTProfileDAO.GetDefaultUUTProfile(UUT.CurrentUUTType);
            IsBRARANIXMode = (int)Wpf.ModuleBase.ACalProductInfo.Company == 200;
            (p as ProcessCalibrationProfile).InputSignalURV = (double)UUT.InputSignalURV;
            (p as ProcessCalibrationProfile).InputSignalLRV = (double)UUT.InputSignalLRV;
            (p as ProcessCalibrationProfile).InputSignalType = UUT.Pro_InputSignalTypeObject;
            (p as ProcessCalibrationProfile).InputSignalUnit = UUT.TemperatureUnitObject.Display;
           
            // After this stores the profile, InputSignalType is written again on the stored
            // Profile.
            InitNewCalibrationProfileViewModel(p as Pro_TemperatureControllerCalibrationProfile, p.UUTConfiguration);          
            (this.Profile as ProcessCalibrationProfile).InputSignalType = UUT.Pro_InputSignalTypeObject;
            // Initially the CJC value is shown only when the profile's compensation mode is Fixed;
            // Profile must implement ITC_Compensate or this line throws.
            if ((this.Profile as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed) && !((this.Profile as ITC_Compensate).CJCValue == float.NaN))
            {
                _IsCJCVlaueVisible = Visibility.Visible;
            }
            else
            {
                _IsCJCVlaueVisible = Visibility.Collapsed;
            }
            TabItemHeight = 30;
        }
        
        /// <summary>
        /// CJCModeSelectionChangedCommand, Configuration and the view key are assigned only by the
        /// other constructor.
        /// </summary>
        public Pro_TemperatureControllerProfileViewModel(DomainModel.Calibration.Profiles.CalibrationProfileBase profile)
            : base(profile)
        {
        }
        
         #region 初始化Profile
        /// <summary>
        /// Defaults for a new profile are one cycle and five set points, with range, unit and
        /// signal type taken from a Pro_TemperatureControllerInfo built from the UUT; the
        /// constructor later overwrites the range, type and unit from the UUT anyway.
        /// </summary>
        private DomainModel.Calibration.Profiles.Process.Pro_TemperatureControllerCalibrationProfile InitializeProfile(DomainModel.UUT UUT)
        {
            DomainModel.Calibration.UUTInfo.Process.Pro_TemperatureControllerInfo info = new DomainModel.Calibration.UUTInfo.Process.Pro_TemperatureControllerInfo(UUT);
            DomainModel.Calibration.Profiles.Process.Pro_TemperatureControllerCalibrationProfile p = new DomainModel.Calibration.Profiles.Process.Pro_TemperatureControllerCalibrationProfile();
            p.Cycles = 1;
            p.SetPointNumber = 5;
            p.InputSignalURV = (double)info.InputSignalURV;
            p.InputSignalLRV = (double)info.InputSignalLRV;
            p.InputSignalUnit = info.InputSignalUnit.Display;
            p.InputSignalType = info.InputSignalType;
            return p;
        }
        public void InitNewCalibrationProfileViewModel(DomainModel.Calibration.Profiles.Process.Pro_TemperatureControllerCalibrationProfile profile, DomainModel.TestConfiguration.UUTConfiguration config)
        {
            this.Configuration = config;
            this.Profile = profile;
            // True only when RangeType is Compound.
            IsNegRangeAndPosRangeExist = profile.RangeType == MetrologyBase.Pro_RangeType.Compound;
        }
        #endregion
        public System.Windows.Visibility IsCJCVlaueVisible
        {
            get { return _IsCJCVlaueVisible; }
            set { SetPropertyValue<System.Windows.Visibility>(ref _IsCJCVlaueVisible, value, () => IsCJCVlaueVisible); }
        }
        //补偿方式 
        public IDelegateCommand CJCModeSelectionChangedCommand { get; set; }
        /// <summary>
        /// Unlike the constructor, this goes through the property setter, so the view receives a
        /// change notification; a Profile that is not ITC_Compensate throws here.
        /// </summary>
        public void OnCJCModeChanged()
        {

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
