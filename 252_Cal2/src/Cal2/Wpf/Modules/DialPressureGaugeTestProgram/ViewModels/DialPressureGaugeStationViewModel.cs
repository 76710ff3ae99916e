/*
 * Drives a dial pressure gauge test station on top of the shared pressure station view model. It
 * keeps the bindable IsShowPrecisionDialGaugeNotSupportAutoTestWarning flag current by subscribing
 * to the PropertyChanged event of whichever UUT is current, and it re-subscribes whenever the
 * station's UUT property changes. When the range text changes, it looks up a default resolution
 * from the span and the tolerance and may rebuild the calibration profile. New pressure profiles
 * take their tapping and calibration-method settings from the station mode configuration, and
 * fields the user cannot see are blanked before data is kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using GlobalParam = Cal2.DomainModel.TestConfiguration.GlobalParam;
using Cal2.Wpf.Modules.UUT.Entities;
using AccuracyType = Cal2.MetrologyBase.AccuracyType;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    public class DialPressureGaugeStationViewModel : PressureTestProgramStationViewModel
    {
        /// <summary>
        /// Chains to the main constructor with no auto reader.
        /// </summary>
        public DialPressureGaugeStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram)
            : this(pressureTestProgram, null)
        {
        }

        public DialPressureGaugeStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram, AutoReaderViewModel autoReader)
            : base(pressureTestProgram, autoReader)
        {
            // The accuracy grade choices come from the global dial gauge settings, so every
            // station shares one list.
            this.AccuracyGradeCN = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList;
            // The handler is attached before the first hook, so later replacements of UUT are
            // followed; the hook below covers whatever UUT the base constructor left in place,
            // which may be null.
            this.PropertyChanged += DialPressureGaugeStationViewModel_PropertyChanged;
            this.HookUUTPropertyChanged(this.UUT);
        }

        #region 实现精密表不支持自动测试的提示
        /// <summary>
        /// 指示量程位置是否是都不支持自动技术。
        /// </summary>
        /// <returns>true 不支持自动技术</returns>
        public bool IsShowPrecisionDialGaugeNotSupportAutoTestWarning
        {
            get
            {
                //0.4级精密压力表在量程为0～1.0MPa ，记录点1.0just和1.0abs压力下不支持自动测试，提示标记“手动”。
                if ((int)ACalProductInfo.Company == 200 && this.TestProgramViewModel.IsGen2Recognizer)
                {
                    // For example, a dial pressure gauge with ToleranceFullSpan 0.4 gives true,
                    // while 1.0 or a null tolerance gives false; outside the company and
                    // recognizer gate above the result is always false.
                    var result = this.UUT != null && this.UUT.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE
                    && this.UUT?.ToleranceFullSpan != null && this.UUT.ToleranceFullSpan.Value < 1;
                    return result;
                }

                return false;
            }
        }

        /// <summary>
        /// When the station's own UUT property is reassigned, the subscription moves to the new
        /// object.
        /// </summary>
        void DialPressureGaugeStationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ("UUT"))
            {
                HookUUTPropertyChanged(this.UUT);
            }
        }

        /// <summary>
        /// Holds the UUT whose PropertyChanged event is currently subscribed, so that handler can
        /// later be removed from that same object.
        /// </summary>
        private Cal2.DomainModel.UUT _hookedUUT;

        private void HookUUTPropertyChanged(Cal2.DomainModel.UUT uut)
        {
            // The reference check stops a second subscription to the same UUT, which would forward
            // each change twice.
            if (ReferenceEquals(this._hookedUUT, uut)) return;

            // The old UUT is detached first, so edits to a UUT no longer shown cannot raise the
            // warning flag.
            if (this._hookedUUT != null) this._hookedUUT.PropertyChanged -= this.UUT_PropertyChanged;
            this._hookedUUT = uut;
            if (this._hookedUUT != null) this._hookedUUT.PropertyChanged += this.UUT_PropertyChanged;

            // Raised on each real swap, including a swap to null, because the flag reads the new
            // UUT's type and tolerance.
            this.RaisePropertyChanged("IsShowPrecisionDialGaugeNotSupportAutoTestWarning");
        }

        private void UUT_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ToleranceFullSpan is forwarded here; a UUT replacement and
            // OnUUTFeatureInfoChanged also refresh the flag.
            if (e.PropertyName == "ToleranceFullSpan")
            {
                this.RaisePropertyChanged("IsShowPrecisionDialGaugeNotSupportAutoTestWarning");
            }
        }
        #endregion

        protected override CalibrationProfileBase CreateCalibrationProfile(Cal2.DomainModel.UUT uut, CalibrationProfileBase profile)
        {
            var newProfile = base.CreateCalibrationProfile(uut, profile);

            // Tapping and method are applied only when the base built a PressureCalibrationProfile
            // and the station setting is the dial gauge mode config; otherwise the profile is
            // returned as the base built it.
            var newPrograssProfile = newProfile as PressureCalibrationProfile;
            if (newPrograssProfile != null
                && this.TestProgramViewModel.StationSetting is DialPressureGaugeStationModeConfigViewModel mode)
            {
                newPrograssProfile.IsTapping = mode.IsTapping;
                newPrograssProfile.CalibrationMethod = mode.CalibrationMethod;
            }

            return newProfile;
        }

        /// <summary>
        /// Copies the scale-multiplier fields from the incoming UUT into the current one before the
        /// base update runs; a null uut skips this and goes straight to the base.
        /// </summary>
        public override void UpdateUUTInfo(Cal2.DomainModel.UUT uut, bool checkDutInfo, bool copyOtherInfo, bool isAutoGenerateModel = true, bool isVerifyFieldAllowCopy = false)
        {
            if (uut != null)
            {
                // With checkDutInfo, EnableScaleMultiplier is forced to the global setting on both
                // objects, and each nullable raw value is copied only when present, so a missing
                // incoming value keeps the current one.
                if (checkDutInfo)
                {
                    uut.EnableScaleMultiplier = this.UUT.EnableScaleMultiplier = GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier;
                    this.UUT.ScaleMultiplier = uut.ScaleMultiplier;
                    if (!(double.IsNaN(uut.ScaleMultiplier) || uut.ScaleMultiplier == 0))
                    {
                        this.UUT.ScaleMultiplier = uut.ScaleMultiplier;
                    }
                    if (uut.InputSignalLRVNoMultiplier != null)
                    {
                        this.UUT.InputSignalLRVNoMultiplier = uut.InputSignalLRVNoMultiplier;
                    }
                    if (uut.InputSignalURVNoMultiplier != null)
                    {
                        this.UUT.InputSignalURVNoMultiplier = uut.InputSignalURVNoMultiplier;
                    }
                    if (uut.UUTResolutionNoMultiplier != null)
                    {
                        this.UUT.UUTResolutionNoMultiplier = uut.UUTResolutionNoMultiplier;
                    }
                }
                else
                {
                    // Without checkDutInfo, every value is copied as-is, nulls included.
                    this.UUT.ScaleMultiplier = uut.ScaleMultiplier;
                    this.UUT.InputSignalLRVNoMultiplier = uut.InputSignalLRVNoMultiplier;
                    this.UUT.InputSignalURVNoMultiplier = uut.InputSignalURVNoMultiplier;
                    this.UUT.UUTResolutionNoMultiplier = uut.UUTResolutionNoMultiplier;
                }
            }

            // The base runs last, so it sees the multiplier values already copied.
            base.UpdateUUTInfo(uut, checkDutInfo, copyOtherInfo, isAutoGenerateModel, isVerifyFieldAllowCopy);
        }

        protected override void OnUUTFeatureInfoChanged()
        {
            base.OnUUTFeatureInfoChanged();
            // Feature info can change the UUT type or tolerance, so the warning flag is evaluated
            // again.
            this.RaisePropertyChanged("IsShowPrecisionDialGaugeNotSupportAutoTestWarning");
        }

        protected override void OnRangeTextChanged()
        {
            // Comparing with false also skips the work when TestProgramViewModel is null, because
            // null == false is false.
            if (this.TestProgramViewModel?.IsClosingWindow == false)
            {
                if (this.UUT.IsValialRange())
                {
                    GetUUTResulation();
                    if (IsNeedUpdateCalibrationProfile())
                    {
                        // Update calibration profile
                        UUTFeatureInfoChanged(true);
                    }
                }
            }
        }

        public void GetUUTResulation()
        {
            // Span example: LRV 0 and URV 1.6 give endPoints 1.6, and because of Math.Abs the
            // values swapped also give 1.6.
            if (this.UUT.IsValialAccuracy() && this.UUT.IsValialRange())
            {
                double endPoints;
                // In multiplier mode the raw values without the multiplier are used, which matches
                // the field written back below.
                if (GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier && this.UUT.EnableScaleMultiplier)
                {
                    endPoints = Math.Abs(this.UUT.InputSignalURVNoMultiplier.Value - this.UUT.InputSignalLRVNoMultiplier.Value);
                }
                else
                {
                    endPoints = Math.Abs(this.UUT.InputSignalURV.Value - this.UUT.InputSignalLRV.Value);
                }

                //根据端点值和满量程误差查询关联的分度值反灌到界面
                Dictionary<string, double> dic = new Dictionary<string, double>();
                // Only FullSpan and VerificationLevel tolerances are looked up; any other type
                // leaves dic empty and the resolution unchanged.
                if (this.UUT.SelectedToleranceType == AccuracyType.FullSpan) dic = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionDictionary(endPoints, this.UUT.ToleranceFullSpan.Value);
                if (this.UUT.SelectedToleranceType == AccuracyType.VerificationLevel) dic = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionDictionary(endPoints, this.UUT.ToleranceLevelSelectedItem);
                // A current resolution that is already one of the suggested values is kept;
                // otherwise the first entry's value replaces it, and the null-conditional check
                // also covers a null result from the helper.
                if (dic?.Count > 0 && (!this.UUT.UUTResolution.HasValue || !dic.ContainsValue(this.UUT.UUTResolution.Value)))
                {
                    if (GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier && this.UUT.EnableScaleMultiplier)
                    {
                        this.UUT.UUTResolutionNoMultiplier = dic.FirstOrDefault().Value;
                    }
                    else
                    {
                        this.UUT.UUTResolution = dic.FirstOrDefault().Value;
                    }
                }
            }
        }

        public override void ClearDataWhenFieldHidden()
        {
            // In DUT association mode nothing is cleared.
            if (DUTAssociationMode)
                return;
            // Numbering fields are cleared when hidden or when their global setting is not in use;
            // the fields after these depend only on visibility.
            if (!DUTFiledSetting.Instance.ConsignationNoVisibility || !GlobalParam.Instance.ConsignationNoSetting.IsUsing)
            {
                UUT.ConsignationNo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.SampleNoVisibility || !GlobalParam.Instance.SampleNoSetting.IsUsing)
            {
                UUT.SampleNo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTNoVisibility || !GlobalParam.Instance.DUTNoSetting.IsUsing)
            {
                UUT.DUTNo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ReserveNoOneVisibility || !GlobalParam.Instance.ReserveNoOneSetting.IsUsing)
            {
                UUT.ReserveNoOne = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ReserveNoTwoVisibility || !GlobalParam.Instance.ReserveNoTwoSetting.IsUsing)
            {
                UUT.ReserveNoTwo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.CustomerVisibility)
            {
                // Both the free text and the selected Customer object are cleared, so no hidden
                // customer stays linked.
                UUT.CustomerText = string.Empty;
                UUT.Customer = null;
            }
            if (!DUTFiledSetting.Instance.DUTNameVisibility)
            {
                UUT.Name = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ManufacturerVisibility)
            {
                UUT.ManufacturerName = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTModelVisibility)
            {
                UUT.Model = string.Empty;
            }
            if (!DUTFiledSetting.Instance.CalFeeVisibility)
            {
                UUT.CalFee = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTInstallLocationVisibility)
            {
                UUT.InstallLocation = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTInstallModeVisibility)
            {
                UUT.InstallMode = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ConnectionTypeVisibility)
            {
                UUT.ConnectionType = string.Empty;
            }
            if (!DUTFiledSetting.Instance.OtherInformationVisibility)
            {
                UUT.OtherInformation = string.Empty;
            }
        }
    }
}
