/*
 * Adds electric-contact handling to the shared pressure gauge editing view model, registered
 * through the attribute value 100105. The constructor fills the tolerance grade collection from
 * the global dial gauge settings and loads the electric contact type and adjust type lists for
 * binding. When the range text changes on a new, non-plugin UUT, the resolution is recomputed with
 * the dial gauge resolution helper before the base class rebuilds the calibration profile. The
 * profile update check also compares the unit of the electric contact set points with the UUT
 * input unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Device;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard;
using Cal2.Wpf.Modules.UUT.Views.UUTWizard;
using Cal2.Windows.Interfaces;
using System.Windows;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Windows.Mvvm;


namespace Cal2.Wpf.Modules.UUT.ViewModels.PressureGaugeFeature
{
    [DUTFeatureViewModelAttribute("100105")]
    public class ElectricDialPressureGaugeFeatureViewModel : PressureGaugeFeatureViewModelData
    {
        private List<ElectricContactPressureGaugeType> _ElectricContactPressureGaugeTypeList;
        private List<ElectricContactPressureGaugeAdjustType> _ElectricContactPressureGaugeAdjustTypeList;


        #region properties
        public IDelegateCommand ResolutionTextChangedCommand { get; private set; }
        #endregion

        #region properties
        public List<ElectricContactPressureGaugeType> ElectricContactPressureGaugeTypeList
        {
            get { return _ElectricContactPressureGaugeTypeList; }
            set { SetPropertyValue(ref _ElectricContactPressureGaugeTypeList, value, "ElectricContactPressureGaugeTypeList"); }
        }



        public List<ElectricContactPressureGaugeAdjustType> ElectricContactPressureGaugeAdjustTypeList
        {
            get { return _ElectricContactPressureGaugeAdjustTypeList; }
            set { SetPropertyValue(ref _ElectricContactPressureGaugeAdjustTypeList, value, "ElectricContactPressureGaugeAdjustTypeList"); }
        }
        #endregion

        public ElectricDialPressureGaugeFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // The base Initialize picks its default tolerance level from this collection when the
            // UUT is new and its level is 0, so the collection must be filled here.
            AccuracyGradeCN = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList;


            ElectricContactPressureGaugeTypeList = ElectricContactPressureGaugeType.GetElectricContactPressureGaugeTypeItems();
            ElectricContactPressureGaugeAdjustTypeList = ElectricContactPressureGaugeAdjustType.GetElectricContactPressureGaugeAdjustTypeItems();

            ResolutionTextChangedCommand = new DelegateCommand(ResolutionTextChanged);
        }

        private void ResolutionTextChanged()
        {
        }



        public override bool IsValidData()
        {
            bool bRet = base.IsValidData();


            if (bRet)
            {
                ElectricContactPressureGaugeTypeList.Where(t => t.ID == UUT.ElectricContactTypeID).FirstOrDefault();
                bRet = true;
            }

            if (bRet)
            {
                ElectricContactPressureGaugeAdjustTypeList.Where(t => t.ID == UUT.ElectricContactAdjustTypeID).FirstOrDefault();
                bRet = true;
            }


            return bRet;
        }
        #region Control Change Methods
        public override void OnRangeTextChanged(RoutedEventArgs e)
        {

            // The resolution is recomputed before the base call rebuilds the calibration profile.
            // Only new UUTs that did not come from a plugin are affected, so existing units keep
            // their stored resolution.
            if (UUT.IsNew && !UUT.IsUserPluinUUT)
                GetUUTResulation();


            base.OnRangeTextChanged(e);

        }
        #endregion





        /// <summary>
        /// 获取UUT解析度的计算方法
        /// </summary>
        public override void GetUUTResulation()
        {
            // Both accuracy and range must be valid before the span is read. Unlike the base
            // version, this one does not check IsCompletedInit. The span is the absolute distance
            // between the bounds: LRV 0 and URV 1.6 give 1.6, and LRV 1.6 and URV 0 give the same.
            // If the tolerance type is neither full span nor verification level, the resolution is
            // left as it was.
            if (UUT.IsValialAccuracy() && UUT.IsValialRange())
            {
                if (UUT.SelectedToleranceType == AccuracyType.FullSpan)
                    UUT.UUTResolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(UUT.InputSignalURV.Value - UUT.InputSignalLRV.Value), UUT.ToleranceFullSpan.Value);


                if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
                    UUT.UUTResolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(UUT.InputSignalURV.Value - UUT.InputSignalLRV.Value), UUT.ToleranceLevelSelectedItem);
            }
        }

        public override bool IsNeedUpdateCalibrationProfile()
        {
            // The base check can build a pressure profile as a side effect when none exists. A
            // true result from it is kept without further checks.
            var returnValue = base.IsNeedUpdateCalibrationProfile();
            var profile = DUTWindowVM.UUTProfile as ElectricContactPressureGaugeCalibrationProfile;
            // Checked only when the base found no range change and the current profile is an
            // electric contact profile. A unit mismatch on the first set point then forces a
            // profile rebuild, for example set points stored in kPa while the UUT input unit is
            // now MPa.
            if (profile != null && !returnValue)
            {
                // Compares only when the set point list is present and has at least one item.
                if (profile.ElectricContactSetPoints != null && profile.ElectricContactSetPoints.Any() && profile.ElectricContactSetPoints[0].Unit != UUT.InputSignalUnit)
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }
    }
}
