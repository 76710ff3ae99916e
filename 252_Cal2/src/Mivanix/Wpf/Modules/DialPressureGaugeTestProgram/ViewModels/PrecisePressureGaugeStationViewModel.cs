/*
 * Configures a pressure-gauge calibration station on top of the general pressure station. It adds
 * tapping and calibration-method settings to the calibration profile, a sub-type-dependent list of
 * accuracy grades, default resolution selection and clearing of hidden fields. The constructor
 * seeds AccuracyGradeCN, and later InitializeUUT and SubUUTTypeChanged may swap it through
 * SetValueToAccuracyGradeCN based on UUTSubTypeID. Range edits go through OnRangeTextChanged to
 * GetUUTResulation, which may pick a new resolution before UUTFeatureInfoChanged refreshes the
 * profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.Modules.UUT.ViewModels;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    public class PrecisePressureGaugeStationViewModel : PressureTestProgramStationViewModel
    {
        #region ctor

        /// <summary>
        /// Chains to the full constructor with no auto reader.
        /// </summary>
        public PrecisePressureGaugeStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram) : this(pressureTestProgram, null)
        {
        }

        public PrecisePressureGaugeStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram, AutoReaderViewModel autoReader)
            : base(pressureTestProgram, autoReader)
        {
            // Starts with the standard list, so a later SetValueToAccuracyGradeCN call for
            // sub-type 10011001 finds the same sequence and returns false, leaving the selected
            // level untouched.
            AccuracyGradeCN = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList;
        }

        #endregion

        protected override DomainModel.Calibration.Profiles.CalibrationProfileBase CreateCalibrationProfile(DomainModel.UUT uut, CalibrationProfileBase profile)
        {
            var cp = base.CreateCalibrationProfile(uut, profile);
            // Only pressure profiles receive the extra settings; other profile types come back
            // exactly as the base built them.
            if (cp is PressureCalibrationProfile)
            {
                // If the station setting is some other config type, the cast yields null and the
                // profile keeps the base values.
                var set = TestProgramViewModel.StationSetting as PrecisePressureGaugeStationModeConfigViewModel;
                if (set != null)
                {
                    (cp as PressureCalibrationProfile).IsTapping = set.IsTapping;
                    (cp as PressureCalibrationProfile).CalibrationMethod = set.CalibrationMethod;
                }
            }
            return cp;
        }

        protected override void ReplaceHiddenFields(DomainModel.UUT queryUUT)
        {
            base.ReplaceHiddenFields(queryUUT);
            // Runs after the base replacement, so the queried sub-type is the value left on the
            // UUT.
            base.UUT.UUTSubType = queryUUT.UUTSubType;
        }

        #region 用于修改时初始化被校表型号

        public override void InitializeUUT(DomainModel.UUT uut)
        {
            base.InitializeUUT(uut);
            if (UUT != null)
            {
                // The return value is ignored here, so initialization never resets the selected
                // tolerance level the way SubUUTTypeChanged does.
                SetValueToAccuracyGradeCN(UUT.UUTSubTypeID);
            }
        }

        public override void InitializeUUT(DomainModel.Calibration.CalibrationRecord record)
        {
            base.InitializeUUT(record);
            if (UUT != null)
            {
                SetValueToAccuracyGradeCN(UUT.UUTSubTypeID);
            }
        }
        #endregion

        /// <summary>
        /// 更新被校表信息
        /// </summary>
        public override void UpdateUUTInfo(DomainModel.UUT uut, bool checkDutInfo, bool copyOtherInfo, bool isAutoGenerateModel = true, bool isVerifyFieldAllowCopy = false)
        {
            if (uut != null)
            {
                if (checkDutInfo)//初始化
                {
                    if (copyOtherInfo)
                    {
                        // During initialization a null incoming sub-type keeps the current one.
                        if (uut.UUTSubType != null)
                        {
                            UUT.UUTSubType = uut.UUTSubType;
                        }
                    }
                }
                else//用户更改型号
                {
                    if (copyOtherInfo)
                    {
                        // When the user changes the model, a null sub-type is copied through and
                        // clears the current one.
                        UUT.UUTSubType = uut.UUTSubType;
                    } 
                }
            }
            // Called after the sub-type is set, and also when uut is null.
            base.UpdateUUTInfo(uut, checkDutInfo, copyOtherInfo, isAutoGenerateModel, isVerifyFieldAllowCopy);
        }

        protected override void OnRangeTextChanged()
		{
            // A null program view model gives null rather than false, so nothing runs while it is
            // missing or the window is closing.
            if (TestProgramViewModel?.IsClosingWindow == false)
            {
                // UUT itself is not null-checked here.
                if (UUT.IsValialRange())
                {
                    GetUUTResulation();
                    if (IsNeedUpdateCalibrationProfile())
                    {
                        UUTFeatureInfoChanged(true);
                    }
                }
            }
		}

        #region 分辨力
        public void GetUUTResulation()
        {
            // If the tolerance type is neither FullSpan nor VerificationLevel, the dictionary
            // stays empty and the resolution is left as it is.
            if (UUT.IsValialAccuracy() && UUT.IsValialRange())
            {
                Dictionary<string, double> resolutionDictionary = new Dictionary<string, double>();
                // The span uses Math.Abs, so LRV 0 with URV 1.6 and an inverted range of URV 0
                // with LRV 1.6 both pass 1.6.
                if (UUT.SelectedToleranceType == AccuracyType.FullSpan)
                    resolutionDictionary = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionDictionary(Math.Abs(UUT.InputSignalURV.Value - UUT.InputSignalLRV.Value), UUT.ToleranceFullSpan.Value);
                if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
                    resolutionDictionary = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionDictionary(Math.Abs(UUT.InputSignalURV.Value - UUT.InputSignalLRV.Value), UUT.ToleranceLevelSelectedItem);
                // An existing resolution is kept when it matches one of the dictionary values.
                // Otherwise, or when none is set, the first enumerated entry is taken. The ?.
                // guards a null dictionary returned by the helper.
                if (resolutionDictionary?.Count > 0 && (!UUT.UUTResolution.HasValue || !resolutionDictionary.ContainsValue(UUT.UUTResolution.Value)))
                {
                    UUT.UUTResolution = (resolutionDictionary.FirstOrDefault().Value);
                }
            }
        }
        #endregion 分辨力

        protected override void SubUUTTypeChanged(object obj)
        {
            if (obj != null)
            {
                // Acts only when the sender is this station type, and works on the sender's UUT.
                var p = obj as PrecisePressureGaugeStationViewModel;
                if (p != null)
                {
                    var uut = p.UUT;
                    // Resets the selected level only when the grade list was actually replaced, so
                    // a selection that is still valid survives.
                    if (SetValueToAccuracyGradeCN(uut.UUTSubTypeID))
                    {
                        // With an empty list, FirstOrDefault sets the level to its default value.
                        uut.ToleranceLevelSelectedItem = AccuracyGradeCN.FirstOrDefault();
                    }
                }
            }
        }
        /// <summary>
        /// 根据被校表小类修改量程精度下拉列表中的级别
        /// </summary>
        private bool SetValueToAccuracyGradeCN(int? typeID)
        {
            // A null ID or any other sub-type leaves the list unchanged and returns false.
            switch (typeID)
            {
                //精密压力表
                case 10011001:
                    // SequenceEqual compares contents, so a reference to an equal list does not
                    // count as a change.
                    if (AccuracyGradeCN == null ||
                    !AccuracyGradeCN.SequenceEqual(GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList))
                    {
                        AccuracyGradeCN = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList;
                        return true;
                    }
                    break;
                //精密压力真空表
                case 10011002:
                    if (AccuracyGradeCN == null ||
                    !AccuracyGradeCN.SequenceEqual(GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.AccuracyList))
                    {
                        // Sub-type 10011002 uses the Accuracy_300 list instead of the standard
                        // one.
                        AccuracyGradeCN = GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.AccuracyList;
                        return true;
                    }
                    break;
            }
            return false;
        }

        #region 当单位设置中某个字段被隐藏时，清除该字段对应的被校表的值
        public override void ClearDataWhenFieldHidden()
        {
            //如果AssociationDUT界面为多选状态，不能把值处理为空
            if (DUTAssociationMode)
                return;
            // The numbered fields are cleared when they are hidden in the field settings or when
            // their global setting is not in use. From Customer on, only visibility matters.
            if (!DUTFiledSetting.Instance.ConsignationNoVisibility
                || !GlobalParam.Instance.ConsignationNoSetting.IsUsing)
            {
                base.UUT.ConsignationNo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.SampleNoVisibility
                || !GlobalParam.Instance.SampleNoSetting.IsUsing)
            {
                base.UUT.SampleNo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTNoVisibility
                || !GlobalParam.Instance.DUTNoSetting.IsUsing)
            {
                base.UUT.DUTNo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ReserveNoOneVisibility
                || !GlobalParam.Instance.ReserveNoOneSetting.IsUsing)
            {
                base.UUT.ReserveNoOne = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ReserveNoTwoVisibility
                || !GlobalParam.Instance.ReserveNoTwoSetting.IsUsing)
            {
                base.UUT.ReserveNoTwo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.CustomerVisibility)
            {
                base.UUT.CustomerText = string.Empty;
                // Both the free text and the customer reference are cleared, so neither can hold
                // on to a hidden value.
                base.UUT.Customer = null;
            }
            if (!DUTFiledSetting.Instance.DUTNameVisibility)
            {
                base.UUT.Name = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ManufacturerVisibility)
            {
                base.UUT.ManufacturerName = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTModelVisibility)
            {
                base.UUT.Model = string.Empty;
            }
            if (!DUTFiledSetting.Instance.CalFeeVisibility)
            {
                base.UUT.CalFee = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTInstallLocationVisibility)
            {
                base.UUT.InstallLocation = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTInstallModeVisibility)
            {
                base.UUT.InstallMode = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ConnectionTypeVisibility)
            {
                base.UUT.ConnectionType = string.Empty;
            }
            if (!DUTFiledSetting.Instance.OtherInformationVisibility)
            {
                // All clearing sets empty strings rather than null, except the Customer reference.
                base.UUT.OtherInformation = string.Empty;
            }
        }
        #endregion
    }
}
