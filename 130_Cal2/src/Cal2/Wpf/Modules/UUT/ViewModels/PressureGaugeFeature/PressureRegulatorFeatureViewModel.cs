/*
 * Edits a device with two pressure ranges: the primary fields, and a second set whose names end in
 * 2, each with its own range, accuracy and resolution. Initialize loads the pick lists from UUTDAO
 * and fills missing second-range defaults for new devices. Editing the second range recomputes its
 * default resolution. When IsNeedUpdateCalibrationProfile finds a mismatch, the calibration
 * profile held by the parent window view model is rebuilt. ManageDictionary replaces one pick list
 * with the result of a dialog, and IsValidData adds second-range checks unless the low gauge is
 * ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DataAccess.DataClass;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Helpers;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.Business.Base.ViewModels;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.UUT.ViewModels.PressureGaugeFeature
{
    using UUT = Cal2.DomainModel.UUT;
    [DUTFeatureViewModel("100900")]
    public class PressureRegulatorFeatureViewModel : PressureGaugeFeatureViewModelData
    {
        /// <summary>
        /// Sends second-range text edits to OnRangeTextChanged2; first-range edits go through the
        /// overridden OnRangeTextChanged.
        /// </summary>
        public IDelegateCommand RangeTextChanged2Command { get; private set; }
        /// <summary>
        /// The command parameter is the DictionaryCategory to edit; it is passed on to
        /// ManageDictionary.
        /// </summary>
        public IDelegateCommand ManageDictionaryCommand { get; private set; }

        public PressureRegulatorFeatureViewModel(EditUUTViewModel dutWindowVM, UUT uut, UUTConfiguration configuration)
             : base(dutWindowVM, uut, configuration)
        {
            this.RangeTextChanged2Command = new Cal2.Windows.Mvvm.DelegateCommand<RoutedEventArgs>(this.OnRangeTextChanged2);
            this.ManageDictionaryCommand = new Cal2.Windows.Mvvm.DelegateCommand<DictionaryCategory>(this.ManageDictionary); 

            this.AccuracyTypeList = AccuracyType.GetJJGAccuracyType();
            // Initialize uses this list to validate both ToleranceLevelSelectedItem and
            // ToleranceLevelSelectedItem2.
            this.AccuracyGradeCN = GlobalParam.Instance.PressureRegulator.Accuracy.AccuracyList;
        }

        public override void Initialize()
        {
            base.Initialize();  

            // Runs for every device, new or stored; the defaults below apply only to new devices
            // that are not IsUserPluinUUT.
            InitDictionaryData();
            
            if(this.UUT.IsNew && (!this.UUT.IsUserPluinUUT))
            {
                if (this.AccuracyGradeCN != null)
                {
                    // A grade that is unset or not in the list falls back to the first entry;
                    // otherwise it is replaced by the equal list item itself.
                    if (!AccuracyGradeCN.Contains(this.UUT.ToleranceLevelSelectedItem2) )
                        this.UUT.ToleranceLevelSelectedItem2 = AccuracyGradeCN.FirstOrDefault();
                    else
                        this.UUT.ToleranceLevelSelectedItem2 = AccuracyGradeCN.FirstOrDefault(t => t == this.UUT.ToleranceLevelSelectedItem2);
                }
                // The first-range grade gets the same fallback to the first list entry.
                if (!AccuracyGradeCN.Contains(this.UUT.ToleranceLevelSelectedItem))
                    this.UUT.ToleranceLevelSelectedItem = AccuracyGradeCN.FirstOrDefault();
                if (!AccuracyGradeCN.Contains(this.UUT.ToleranceLevelSelectedItem2))
                    this.UUT.ToleranceLevelSelectedItem2 = AccuracyGradeCN.FirstOrDefault();

                // When Resolution2 is unset, GetUUTResulation2 tries to fill UUTResolution2 from
                // the second range and accuracy; nothing is set if either check fails.
                if (this.UUT.Resolution2 == null)
                    GetUUTResulation2();
                if (this.UUT.InputSignalUnitObject2 == null)
                    this.UUT.InputSignalUnitObject2 = GlobalParam.Instance.DefaultPressureUnit;

                // A second tolerance type that is null or Unknow becomes VerificationLevel.
                if (this.UUT.SelectedToleranceType2 == null || this.UUT.SelectedToleranceType2==AccuracyType.Unknow)
                {
                    this.UUT.SelectedToleranceType2 = AccuracyType.VerificationLevel;
                }
                // New devices default SafeValve to true, which also makes the field visible below.
                if (this.UUT.SafeValve == null)
                    this.UUT.SafeValve = true;
            }
            // Visibility depends only on SafeValve having a value, true or false; a stored device
            // with a null SafeValve hides the field.
            IsShowSafeValve = this.UUT.SafeValve != null;
             
        }

        public List<DictionaryCategory> DictionaryCategories
        {
            get => _DictionaryCategories;
            set => SetPropertyValue(ref _DictionaryCategories, value, nameof(DictionaryCategories));
        }

        /// <summary>
        /// Filled once, when the field is initialised, from
        /// DictionaryCategory.GetDictionaryCategories.
        /// </summary>
        private List<DictionaryCategory> _DictionaryCategories = DictionaryCategory.GetDictionaryCategories();

        /// <summary>
        /// Each list below is replaced as a whole in InitDictionaryData or ManageDictionary; the
        /// setters raise change notification, so bound controls refresh.
        /// </summary>
        private ObservableCollection<string> _UUTNameList;
        public ObservableCollection<string> UUTNameList
        {
            get
            {
                return _UUTNameList;
            }
            set
            {
                SetPropertyValue(ref _UUTNameList, value, nameof(UUTNameList));
            }
        }

        private ObservableCollection<string> _UUTInstallModeList;
        public ObservableCollection<string> UUTInstallModeList
        {
            get
            {
                return _UUTInstallModeList;
            }
            set
            {
                SetPropertyValue(ref _UUTInstallModeList, value, nameof(UUTInstallModeList));
            }
        }

        private ObservableCollection<string> _UUTInstallLocationList;
        public ObservableCollection<string> UUTInstallLocationList
        {
            get
            {
                return _UUTInstallLocationList;
            }
            set
            {
                SetPropertyValue(ref _UUTInstallLocationList, value, nameof(UUTInstallLocationList));
            }
        }

        private ObservableCollection<string> _UUTManufacturerNameList;
        public ObservableCollection<string> UUTManufacturerNameList
        {
            get
            {
                return _UUTManufacturerNameList;
            }
            set
            {
                SetPropertyValue(ref _UUTManufacturerNameList, value, nameof(UUTManufacturerNameList));
            }
        }

        private ObservableCollection<string> _UUTModelList;
        public ObservableCollection<string> UUTModelList
        {
            get
            {
                return _UUTModelList;
            }
            set
            {
                SetPropertyValue(ref _UUTModelList, value, () => UUTModelList);
            }
        }

        private ObservableCollection<string> _UUTConnectionTypeList;
        public ObservableCollection<string> UUTConnectionTypeList
        {
            get
            {
                return _UUTConnectionTypeList;
            }
            set
            {
                SetPropertyValue(ref _UUTConnectionTypeList, value, () => UUTConnectionTypeList);
            }
        }

        private ObservableCollection<string> _UUTOtherInformationList;
        public ObservableCollection<string> UUTOtherInformationList
        {
            get
            {
                return _UUTOtherInformationList;
            }
            set
            {
                SetPropertyValue(ref _UUTOtherInformationList, value, () => UUTOtherInformationList);
            }
        }

        private void InitDictionaryData( )
        {
            // Empty placeholders; the DAO call below overwrites them through its out parameters.
            ObservableCollection<string> installMode = new ObservableCollection<string>();
            ObservableCollection<string> installLocation = new ObservableCollection<string>();
            ObservableCollection<string> manufacturer = new ObservableCollection<string>();

            // Install mode, location and manufacturer lists are fetched only on the first call,
            // while UUTNameList is still null, and take no type id. The name list is fetched again
            // on every call. UUTTypeID must have a value, or .Value throws.
            if (UUTNameList == null)
            {
                UUTNameList = UUTDAO.GetUUTNameList(this.UUT.UUTTypeID.Value);

                UUTDAO.GetUUTInstallModeAndManufacturerNameList(out installMode, out installLocation, out manufacturer);
                UUTInstallModeList = installMode;
                UUTManufacturerNameList = manufacturer;
                UUTInstallLocationList = installLocation;
            }
            else
            {
                UUTNameList = UUTDAO.GetUUTNameList(this.UUT.UUTTypeID.Value);
            }

            // The model list is reloaded on every call; the connection-type and other-information
            // lists load only when still null.
            UUTModelList = UUTDAO.GetUUTModelList(this.UUT.UUTTypeID.Value);
            if (UUTConnectionTypeList == null)
            {
                UUTConnectionTypeList = UUTDAO.GetConnectionTypeList(this.UUT.UUTTypeID.Value);
            }
            if (UUTOtherInformationList == null)
            {
                UUTOtherInformationList = UUTDAO.GetOtherInformationList(this.UUT.UUTTypeID.Value);
            } 
        }

        private void ManageDictionary(DictionaryCategory category)
        {
            int? typeId = this.UUT.UUTTypeID;
            // Manufacturer, install mode and install location are edited with a null type id,
            // which matches how InitDictionaryData loads them without one; other categories are
            // scoped to this device's type.
            if (category == DictionaryCategory.Manufacturer || category == DictionaryCategory.InstallMode
                || category == DictionaryCategory.InstallLocation)
                typeId = null;
            SystemDictionaryManagementViewModel vm = new SystemDictionaryManagementViewModel(category, typeId);

            // The dialog result is not checked, so the matching list is rebuilt from vm.SystemDics
            // whether the user saves or cancels.
            var isSave = this._uiVisualizer.ShowDialog("Cal2UI_System_DictionaryManagementView", vm, this.MyViewWindow);
            ObservableCollection<string> dicTemp = new ObservableCollection<string>(vm.SystemDics.Select(t => t.Value).ToList());

            // Specification maps to UUTModelList; a category not matched here leaves every list
            // unchanged.
            if (category == DictionaryCategory.UUTName)
            {
                UUTNameList = dicTemp;
            }
            else if (category == DictionaryCategory.Specification)
            {
                UUTModelList = dicTemp;
            }
            else if (category == DictionaryCategory.Manufacturer)
            {
                UUTManufacturerNameList = dicTemp;
            }
            else if (category == DictionaryCategory.InstallLocation)
            {
                UUTInstallLocationList = dicTemp;
            }
            else if (category == DictionaryCategory.InstallMode)
            {
                UUTInstallModeList = dicTemp;
            }
            else if (category == DictionaryCategory.ConnectionType)
            {
                UUTConnectionTypeList = dicTemp;
            }
            else if (category == DictionaryCategory.OtherInformation)
            {
                UUTOtherInformationList = dicTemp;
            }
        }

        private bool _IsShowSafeValve;
        public bool IsShowSafeValve
        {
            get { return _IsShowSafeValve; }
            set { SetPropertyValue(ref _IsShowSafeValve, value,()=>IsShowSafeValve); }
        }

        public override bool IsValidData()
        {
            bool valid = base.IsValidData();


            // Second-range checks apply unless IsIgnoreLowPressureGauge is true; null counts as
            // not ignored.
            if (this.UUT.IsIgnoreLowPressureGauge == null || !this.UUT.IsIgnoreLowPressureGauge.Value)
            {
                valid = valid && this.UUT.IsValialRange2();
                valid = valid && this.UUT.IsValialAccuracy2();

                if (valid)
                {
                    // Built only after range and accuracy pass; for example LRV 0, URV 1.6 and
                    // unit MPa give "(0~1.6)MPa".
                    this.UUT.InputSignalString2 = $"({this.UUT.InputSignalLRV2.Value}~{this.UUT.InputSignalURV2.Value}){this.UUT.InputSignalUnit2}";
                }

                // Resolution2 must be set and strictly positive; zero fails.
                valid = valid && this.UUT.Resolution2 != null && this.UUT.Resolution2.Value > 0;
            }
            return valid;
        }

        public override void OnRangeTextChanged(RoutedEventArgs e)
        {
            // For new devices that are not IsUserPluinUUT, the first-range default resolution is
            // recomputed before the base handler runs.
            if (this.UUT.IsNew && (!this.UUT.IsUserPluinUUT))
            {
                GetUUTResulation();
            }
            base.OnRangeTextChanged(e);
        }

        public void OnRangeTextChanged2(RoutedEventArgs e)
        {
            if (this.UUT.IsNew && (!this.UUT.IsUserPluinUUT))
            {
                GetUUTResulation2();
            }

            // A rebuild needs both a valid second range and a mismatch reported by
            // IsNeedUpdateCalibrationProfile, which may itself build a profile as a side effect.
            if (this.UUT.IsValialRange2() && IsNeedUpdateCalibrationProfile())
            {
                Cal2.MetrologyBase.IndustryStandardType IndusType = Cal2.MetrologyBase.IndustryStandardType.JJG;
                if (!(this.UUT.SelectedToleranceType2.TypeID == AccuracyType.VerificationLevel.TypeID))
                {
                    IndusType = IndustryStandardType.ISO17025;
                }
                // Clears both the window profile and the stored CalProfileData, then publishes the
                // new profile that UUTCalProfileHelper builds from the current device state.
                DUTWindowVM.UUTProfile = null;
                this.UUT.CalProfileData = null;
                var uutProfileHelper = new Business.Helper.UUTCalProfileHelper(this.UUT, null, false, true, null);
                DUTWindowVM.UUTProfile = uutProfileHelper.Profile;
            }
            
        }

        public override void GetUUTResulation()
        {
            if (this.UUT.IsValialAccuracy()&&this.UUT.IsValialRange())
            {
                // The span is the absolute difference of the range bounds, so LRV 0 and URV 1.6
                // give 1.6. FullSpan passes the numeric tolerance and VerificationLevel passes the
                // selected grade; any other type leaves the resolution unchanged.
                if (this.UUT.SelectedToleranceType == AccuracyType.FullSpan)
                    this.UUT.UUTResolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(this.UUT.InputSignalURV.Value - this.UUT.InputSignalLRV.Value), this.UUT.ToleranceFullSpan.Value);
                if (this.UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
                    this.UUT.UUTResolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(this.UUT.InputSignalURV.Value - this.UUT.InputSignalLRV.Value), this.UUT.ToleranceLevelSelectedItem);
            }
        }

        public void GetUUTResulation2()
        {
            if (this.UUT.IsValialAccuracy2() && this.UUT.IsValialRange2())
            {
                // Mirrors GetUUTResulation using the second-range fields, and does nothing if the
                // second accuracy or range is invalid.
                if (this.UUT.SelectedToleranceType2 == AccuracyType.FullSpan)
                    this.UUT.UUTResolution2 = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(this.UUT.InputSignalURV2.Value - this.UUT.InputSignalLRV2.Value), this.UUT.ToleranceFullSpan2.Value);
                if (this.UUT.SelectedToleranceType2 == AccuracyType.VerificationLevel)
                    this.UUT.UUTResolution2 = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(this.UUT.InputSignalURV2.Value - this.UUT.InputSignalLRV2.Value), this.UUT.ToleranceLevelSelectedItem2);
            }
        }

        public override bool IsNeedUpdateCalibrationProfile()
        {
            bool isNeed = false;
            PressureRegulatorCalibrationProfile profile = DUTWindowVM.UUTProfile as PressureRegulatorCalibrationProfile;
            // With no regulator profile yet, one is built and stored on the window when both
            // first-range bounds exist; otherwise no update is reported.
            if (profile == null)
            {
                if (this.UUT.InputSignalLRV == null || this.UUT.InputSignalURV == null)
                {
                    return false;
                }
                var uutProfileHelper = new Business.Helper.UUTCalProfileHelper(this.UUT, null, false, true, null);
                DUTWindowVM.UUTProfile = uutProfileHelper.Profile;
                profile = DUTWindowVM.UUTProfile as PressureRegulatorCalibrationProfile;
            }
          
            // Reports a mismatch when the profile has a range that differs from PressureRange, or
            // when the rated inlet pressure differs from the high gauge's rated pressure. Missing
            // extend info compares as null.
            if(profile != null && ((profile.Range!=null && profile.Range != this.UUT.PressureRange) || profile.RatedInletPressure != this.UUT.PressureRegulatorExtendInfo?.HighGaugeInfo?.RatedPressure))
            {
                isNeed=true;
            }
            
            // The outlet side is compared only when the inlet side matched and the low gauge is
            // not ignored.
            if (isNeed==false &&
                (this.UUT.IsIgnoreLowPressureGauge == null || this.UUT.IsIgnoreLowPressureGauge.Value == false))
            {
                if (profile != null && ((profile.Range2 != null && profile.Range2 != this.UUT.PressureRange2) || profile.RatedOutletPressure != this.UUT.PressureRegulatorExtendInfo?.LowGaugeInfo?.RatedPressure))
                {
                    isNeed=true;
                }
            }
            return isNeed;
        }

        public override void SetDataToUUT()
        {
            // Only the regulator extend info is written; the base SetDataToUUT is not called.
            this.UUT.SetPressureRegulatorExtendInfo();
        }

    }
}
