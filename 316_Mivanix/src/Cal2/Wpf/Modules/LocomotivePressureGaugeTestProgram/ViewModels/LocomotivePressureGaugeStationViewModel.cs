/*
 * A pressure station view model for locomotive pressure gauges that adjusts how the base station
 * sets up the unit under test (UUT) and its calibration profile. The constructor loads the
 * locomotive accuracy grades and service conditions, and it locks the UUT subtype when an auto
 * reader is present. While the subtype is locked, both InitializeUUT overloads overwrite it with a
 * fixed lookup, and UpdateUUTInfo skips copying it. Range edits recompute the default resolution
 * and may rebuild the profile. Hidden fields are blanked before saving unless the station is in
 * DUT association mode.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    using Entities = Cal2.Wpf.Modules.UUT.Entities;

    public class LocomotivePressureGaugeStationViewModel : PressureTestProgramStationViewModel
    {
        #region 属性
        
        /// <summary>
        /// Starts true and is set false only by the constructor when an auto reader is attached; it
        /// then gates the subtype handling in InitializeUUT and UpdateUUTInfo.
        /// </summary>
        private bool _CanSetUUTSubType = true;
        /// <summary>
        /// 机车压力表规程可以设置计量器具类型或前置类型,需求见Redmine#4050
        /// </summary>
        public bool CanSetUUTSubType
        {
            get { return _CanSetUUTSubType; }
            set { SetPropertyValue<bool>(ref _CanSetUUTSubType, value, () => this.IsAutoReader); }
        }

        #endregion 属性
        public LocomotivePressureGaugeStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram) : this(pressureTestProgram, null)
        {
        }

        public LocomotivePressureGaugeStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram, AutoReaderViewModel autoReader) : base(pressureTestProgram, autoReader)
        {
            AccuracyGradeCN = GlobalParam.Instance.LocomotivePressureGauge.Accuracy.AccuracyList;
            this.ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType_Locomotive();

            if (this.IsAutoReader)
            {
                // The base constructor has already run here, so IsAutoReader reflects the auto
                // reader passed to it.
                this.CanSetUUTSubType = false;
            }
        }

        public override void InitializeUUT(CalibrationRecord record)
        {
            // The base initializes the UUT first, so the fixed subtype below replaces whatever the
            // record supplied.
            base.InitializeUUT(record);
            if (!this.CanSetUUTSubType && UUT != null)
            {
                // With the subtype locked, the subtype always comes from this fixed code, not from
                // the record.
                UUT.UUTSubType = UUTTypeHelper.GetUUTSubType(100100010);
            }
        }

        public override void InitializeUUT(UUT uut)
        {
            // Same rule as the record overload: the base runs first and the locked subtype is
            // applied afterwards.
            base.InitializeUUT(uut);
            if (!this.CanSetUUTSubType && UUT != null)
            {
                UUT.UUTSubType = UUTTypeHelper.GetUUTSubType(100100010);
            }
        }

        protected override void InitializeUUTDefaultValue(UUT uut)
        {
            base.InitializeUUTDefaultValue(uut);

            // Defaults are applied only when at least one input signal bound is missing. A UUT
            // with both bounds keeps its range, unit, resolution and tolerance level as they are.
            if (!uut.InputSignalLRV.HasValue || !uut.InputSignalURV.HasValue)
            {
                // Default gauge: 0 to 1600 kPa, resolution 20, tolerance level 1.6.
                uut.InputSignalLRV = 0;
                uut.UUTInputSignalURV = 1600;
                uut.InputSignalUnitObject = PressureUnit.kPa;
                uut.UUTResolution = 20;
                uut.ToleranceLevelSelectedItem = 1.6;
            }
        }

        protected override CalibrationProfileBase CreateCalibrationProfile(UUT uut, CalibrationProfileBase profile)
        {
            CalibrationProfileBase calibrationProfile = base.CreateCalibrationProfile(uut, profile);
            // The base profile is wrapped in the locomotive profile view model, and its points are
            // generated and pushed into the set point bindings. The view model's Profile is then
            // returned instead of the base result.
            LocomotivePressureCalibrationProfileViewModel profileViewModel = new LocomotivePressureCalibrationProfileViewModel(uut, calibrationProfile, false);
            profileViewModel.InitPointProfile();
            profileViewModel.UpdateProfilePoints();
            profileViewModel.PointProfileVM.UpdateBindingSetPoint(profileViewModel.Profile.Points);
            calibrationProfile = profileViewModel.Profile;
            PressureCalibrationProfile pressureProfile = calibrationProfile as PressureCalibrationProfile;
            if (pressureProfile != null)
            {
                // IsTapping is copied only when both the profile and the station setting have the
                // expected types; otherwise the profile keeps its own value.
                LocomotivePressureGaugeStationModeConfigViewModel config = TestProgramViewModel.StationSetting as LocomotivePressureGaugeStationModeConfigViewModel;
                if (config != null)
                {
                    pressureProfile.IsTapping = config.IsTapping;
                }
            }
            return calibrationProfile;
        }

        protected override void ReplaceHiddenFields(UUT queryUUT)
        {
            base.ReplaceHiddenFields(queryUUT);

            // The subtype is copied from the queried UUT after the base replacement, whatever the
            // value of CanSetUUTSubType.
            UUT.UUTSubType = queryUUT.UUTSubType;
        }

        public override void UpdateUUTInfo(UUT uut, bool checkDutInfo, bool copyOtherInfo, bool isAutoGenerateModel = true, bool isVerifyFieldAllowCopy = false)
        {
            #region Redmine#4052 【机车要求修改】种类复制到压表DUT的这段代码不能执行
            // The subtype is copied before the base update, and only while it is not locked. With
            // checkDutInfo set, a null subtype on the source is ignored. Without it, the source
            // value is copied even when null. When copyOtherInfo is false, nothing is copied here.
            if (CanSetUUTSubType)
            {
                //机车起测设定为前置时,不复制新建委托单中的种类
                if (uut != null)
                {
                    if (checkDutInfo)
                    {
                        if (copyOtherInfo)
                        {
                            if (uut.UUTSubType != null)
                            {
                                UUT.UUTSubType = uut.UUTSubType;
                            }
                        }
                    }
                    else
                    {
                        if (copyOtherInfo)
                        {
                            UUT.UUTSubType = uut.UUTSubType;
                        }
                    }
                }
            }
            #endregion
            base.UpdateUUTInfo(uut, checkDutInfo, copyOtherInfo, isAutoGenerateModel, isVerifyFieldAllowCopy);
        }

        protected override void OnRangeTextChanged()
        {
            // A null TestProgramViewModel makes this comparison false, so nothing happens then or
            // while the window is closing.
            if (TestProgramViewModel?.IsClosingWindow == false)
            {
                if (UUT.IsValialRange())
                {
                    // The resolution is refreshed before the profile check, so a rebuilt profile
                    // sees the new resolution.
                    GetUUTResulation();
                    if (IsNeedUpdateCalibrationProfile())
                    {
                        UUTFeatureInfoChanged(true);
                    }
                }
            }
        }

        public void GetUUTResulation()
        {
            // The span is |URV − LRV|; the tolerance comes from ToleranceFullSpan or from the
            // selected level, depending on the tolerance type. With the 0 to 1600 default range
            // the span is 1600, and the level 1.6 is passed in.
            if(UUT.IsValialAccuracy() && UUT.IsValialRange())
            {
                Dictionary<string, double> resolutions = new Dictionary<string, double>();
                if (UUT.SelectedToleranceType == AccuracyType.FullSpan)
                    resolutions = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionDictionary(Math.Abs(UUT.InputSignalURV.Value - UUT.InputSignalLRV.Value), UUT.ToleranceFullSpan.Value);
                if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
                    resolutions = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionDictionary(Math.Abs(UUT.InputSignalURV.Value - UUT.InputSignalLRV.Value), UUT.ToleranceLevelSelectedItem);
                // For any other tolerance type the dictionary stays empty, so the resolution is
                // left as it is. A current resolution is kept only if it appears among the
                // dictionary values; otherwise the first enumerated entry's value replaces it.
                if (resolutions?.Count > 0 && (!UUT.UUTResolution.HasValue || !resolutions.ContainsValue(UUT.UUTResolution.Value)))
                {
                    UUT.UUTResolution = resolutions.FirstOrDefault().Value;
                }
            }
        }

        /// <summary>
        /// 由于界面设定，以下字段情况下隐藏，不应该保存更新
        /// </summary>
        public override void ClearDataWhenFieldHidden()
        {
            // In DUT association mode no field is cleared.
            if (DUTAssociationMode)
            {
                return;
            }
            // Number fields are cleared when they are hidden or when their global setting is not
            // in use. The other fields below depend only on their visibility.
            if (!Entities.DUTFiledSetting.Instance.ConsignationNoVisibility || !GlobalParam.Instance.ConsignationNoSetting.IsUsing)
            {
                UUT.ConsignationNo = string.Empty;
            }
            if (!Entities.DUTFiledSetting.Instance.SampleNoVisibility || !GlobalParam.Instance.SampleNoSetting.IsUsing)
            {
                UUT.SampleNo = string.Empty;
            }
            if (!Entities.DUTFiledSetting.Instance.DUTNoVisibility || !GlobalParam.Instance.DUTNoSetting.IsUsing)
            {
                UUT.DUTNo = string.Empty;
            }
            if (!Entities.DUTFiledSetting.Instance.ReserveNoOneVisibility || !GlobalParam.Instance.ReserveNoOneSetting.IsUsing)
            {
                UUT.ReserveNoOne = string.Empty;
            }
            if (!Entities.DUTFiledSetting.Instance.ReserveNoTwoVisibility || !GlobalParam.Instance.ReserveNoTwoSetting.IsUsing)
            {
                UUT.ReserveNoTwo = string.Empty;
            }
            if (!Entities.DUTFiledSetting.Instance.CustomerVisibility)
            {
                // Both the free text and the linked customer object are cleared, so no stale
                // customer is saved.
                UUT.CustomerText = string.Empty;
                UUT.Customer = null;
            }
            if (!Entities.DUTFiledSetting.Instance.DUTNameVisibility)
            {
                UUT.Name = string.Empty;
            }
            if (!Entities.DUTFiledSetting.Instance.ManufacturerVisibility)
            {
                UUT.ManufacturerName = string.Empty;
            }
            if (!Entities.DUTFiledSetting.Instance.DUTModelVisibility)
            {
                UUT.Model = string.Empty;
            }
            if (!Entities.DUTFiledSetting.Instance.CalFeeVisibility)
            {
                UUT.CalFee = string.Empty;
            }
            if (!Entities.DUTFiledSetting.Instance.DUTInstallLocationVisibility)
            {
                UUT.InstallLocation = string.Empty;
            }
            if (!Entities.DUTFiledSetting.Instance.DUTInstallModeVisibility)
            {
                UUT.InstallMode = string.Empty;
            }
            if (!Entities.DUTFiledSetting.Instance.ConnectionTypeVisibility)
            {
                UUT.ConnectionType = string.Empty;
            }
            if (!Entities.DUTFiledSetting.Instance.OtherInformationVisibility)
            {
                UUT.OtherInformation = string.Empty;
            }
        }
    }
}
