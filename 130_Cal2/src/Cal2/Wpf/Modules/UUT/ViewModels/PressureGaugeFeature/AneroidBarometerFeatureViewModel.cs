/*
 * Edit-panel view model for one pressure instrument type whose range, resolution and accuracy
 * defaults are driven by the selected sub-type. The constructor fixes the sensor type and a
 * verification-level accuracy list. For new, non-plugin units, UUTSubTypeSelectionChanged then
 * fills a default range in hPa, the resolution and the calibration interval. GetUUTResulation maps
 * the sub-type to a fixed resolution. IsValidData builds the range text kept on the UUT, and
 * IsNeedUpdateCalibrationProfile reports whether the loaded profile no longer matches the edited
 * range or sub-type.
 */
using System;
using System.Linq;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.SubDUTType;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.Profiles;

namespace Cal2.Wpf.Modules.UUT.ViewModels.PressureGaugeFeature
{
    [DUTFeatureViewModelAttribute("1001200")]//大气压力计
    public class AneroidBarometerFeatureViewModel : PressureGaugeFeatureViewModelData
    {
        public AneroidBarometerFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            this.UUT.PressureSensorType = PressureSensorType.A;

            // The grade list comes from the global SystemAccuracyList, and the tolerance type is
            // forced to VerificationLevel so the first grade becomes the default selection. On an
            // empty list FirstOrDefault yields the element type's default value.
            AccuracyGradeCN = GlobalParam.Instance.AneroidBarometer.Accuracy.SystemAccuracyList;
            uut.SelectedToleranceType = AccuracyType.VerificationLevel;
            uut.ToleranceLevelSelectedItem = AccuracyGradeCN.FirstOrDefault();
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override bool IsValidData()
        {
            // This does not call base.IsValidData, so only the range check decides validity. On
            // success the text is built as (LRV~URV)unit, so bounds 800 and 1060 give "(800~1060)"
            // followed by the unit name.
            bool bRet = this.UUT.IsValialRange();
            if (bRet)
            {
                this.UUT.InputSignalString = string.Format("({0}~{1}){2}", this.UUT.InputSignalLRV.Value, this.UUT.InputSignalURV.Value, this.UUT.InputSignalUnit);
            }
            return bRet;
        }

        public override void OnRangeTextChanged(RoutedEventArgs e)
        {
            // Resolution is re-derived only for new units not created from a plugin, so edits to
            // existing records keep their stored resolution.
            if (this.UUT.IsNew && this.UUT.IsUserPluinUUT == false)
                GetUUTResulation();
            base.OnRangeTextChanged(e);
        }

        public override void GetUUTResulation()
        {
            // Work is skipped until initialization has completed, so range changes raised while
            // the view model is still being set up leave the resolution untouched.
            if (this.IsCompletedInit == false)
                return;

            if (this.UUT.IsValialRange())
            {
                // Resolution depends only on the sub-type: precise gives 0.5, highland gives 2,
                // and every other sub-type, including both barograph kinds, gives 1. Nothing is
                // set while the range is invalid.
                if (this.UUT.UUTSubTypeID == SubUUTTypeConstant.P_ANEROID_BAROMETER_GENERAL)
                {
                    this.UUT.UUTResolution = 1;
                }
                else if (this.UUT.UUTSubTypeID == SubUUTTypeConstant.P_ANEROID_BAROMETER_PRECISE)
                {
                    this.UUT.UUTResolution = 0.5;
                }
                else if (this.UUT.UUTSubTypeID == SubUUTTypeConstant.P_ANEROID_BAROMETER_HIGHLAND)
                {
                    this.UUT.UUTResolution = 2;
                }
                else if (this.UUT.UUTSubTypeID == SubUUTTypeConstant.P_ANEROID_BAROGRAPH_DIARY || this.UUT.UUTSubTypeID == SubUUTTypeConstant.P_ANEROID_BAROGRAPH_WEEKLY)
                {
                    this.UUT.UUTResolution = 1;
                }
                else
                {
                    this.UUT.UUTResolution = 1;
                }
            }
        }

        public void UUTSubTypeSelectionChanged()
        {
            if (this.UUT.IsNew && this.UUT.IsUserPluinUUT == false)
            {
                // Default ranges per sub-type are 800 to 1060 for precise and general, 500 to 1030
                // for highland, and 870 to 1050 for both barographs. Any other sub-type keeps its
                // current bounds.
                if (this.UUT.UUTSubTypeID == SubUUTTypeConstant.P_ANEROID_BAROMETER_PRECISE || this.UUT.UUTSubTypeID == SubUUTTypeConstant.P_ANEROID_BAROMETER_GENERAL)
                {
                    this.UUT.InputSignalLRV = 800;
                    this.UUT.InputSignalURV = 1060;
                }
                else if (this.UUT.UUTSubTypeID == SubUUTTypeConstant.P_ANEROID_BAROMETER_HIGHLAND)
                {
                    this.UUT.InputSignalLRV = 500;
                    this.UUT.InputSignalURV = 1030;
                }

                if (this.UUT.UUTSubTypeID == SubUUTTypeConstant.P_ANEROID_BAROGRAPH_DIARY || this.UUT.UUTSubTypeID == SubUUTTypeConstant.P_ANEROID_BAROGRAPH_WEEKLY)
                {
                    this.UUT.InputSignalLRV = 870;
                    this.UUT.InputSignalURV = 1050;
                }

                // Unit and bounds are set before GetUUTResulation because it changes nothing
                // unless IsValialRange passes. The calibration interval is refreshed afterwards
                // for the new sub-type.
                this.UUT.InputSignalUnitObject = PressureUnit.HPa;
                GetUUTResulation();
                this.SetDefaultCalInterval(this.UUT);
            }
        }

        public override bool IsNeedUpdateCalibrationProfile()
        {
            bool bRet = false;
            // A missing or differently typed profile always counts as needing an update. Otherwise
            // an update is needed when the stored Range differs from PressureRange, or the stored
            // barometer type ID differs from the UUT sub-type's UUTTypeID. A null Range or null
            // type skips that comparison.
            var profile = DUTWindowVM.UUTProfile as AneroidBarometerCalibrationProfile;
            if (profile != null)
            {
                if (profile.Range != null && profile.Range != this.UUT.PressureRange)
                    bRet = true;

                if (!bRet && profile.AneroidBarometerType != null && profile.AneroidBarometerType.ID != this.UUT.UUTSubType.UUTTypeID)
                    bRet = true;

            }
            else
            {
                bRet = true;
            }


            return bRet;
        }
    }
}
