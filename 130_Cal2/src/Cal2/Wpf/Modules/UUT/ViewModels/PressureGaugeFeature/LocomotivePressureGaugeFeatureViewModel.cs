/*
 * Edit-panel view model for a locomotive pressure gauge type. It loads its grade list and, on
 * Initialize, fills default range values when either bound is missing. For new non-plugin units,
 * range edits re-derive resolution from span and accuracy using the same helper as the dial gauge.
 */
using System;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.PressureGaugeFeature
{
    [DUTFeatureViewModelAttribute("1001000")]//机车压力表
    public class LocomotivePressureGaugeFeatureViewModel : PressureGaugeFeatureViewModelData
    {
        public LocomotivePressureGaugeFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            this.AccuracyGradeCN = GlobalParam.Instance.LocomotivePressureGauge.Accuracy.AccuracyList;
        }

        public override void Initialize()
        {
            base.Initialize();

            // Runs after base.Initialize, so the defaults only fill bounds that are still missing
            // once the base has finished its setup.
            SetDefaultValue(this.UUT);
        }

        public void UUTSubTypeSelectionChanged()
        {
        }

        public override bool IsValidData()
        {
            bool bRet = base.IsValidData();

            return bRet;
        }

        private void SetDefaultValue(Cal2.DomainModel.UUT uut)
        {
            // A missing bound on either side triggers the full set: 0 to 1600 kPa (the upper value
            // written through UUTInputSignalURV), resolution 20 and grade 1.6. An existing lower
            // bound is overwritten as well.
            if (!uut.InputSignalLRV.HasValue || !uut.InputSignalURV.HasValue)
            {
                uut.InputSignalLRV = 0;
                uut.UUTInputSignalURV = 1600;
                uut.InputSignalUnitObject = PressureUnit.kPa;
                uut.UUTResolution =20;
                uut.ToleranceLevelSelectedItem = 1.6;
            }
        }

        #region GetResolution()... 根据范围与精度获分度值

        public override void OnRangeTextChanged(RoutedEventArgs e)
        {
            if (this.UUT.IsNew && this.UUT.IsUserPluinUUT == false)
                GetUUTResulation();
            base.OnRangeTextChanged(e);
        }

        #endregion
        public override void GetUUTResulation()
        {
            // Requires valid accuracy and range. The span is the absolute value of URV minus LRV
            // (for example 0 to 1600 gives 1600), passed with ToleranceFullSpan or the selected
            // grade depending on tolerance type; other tolerance types leave the resolution
            // unchanged.
            if (this.UUT.IsValialAccuracy() && this.UUT.IsValialRange())
            {
                if (this.UUT.SelectedToleranceType == AccuracyType.FullSpan)
                    this.UUT.UUTResolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(UUT.InputSignalURV.Value - UUT.InputSignalLRV.Value), this.UUT.ToleranceFullSpan.Value);
                if (this.UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
                    this.UUT.UUTResolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(UUT.InputSignalURV.Value - UUT.InputSignalLRV.Value), this.UUT.ToleranceLevelSelectedItem);
            }
        }
    }
}
