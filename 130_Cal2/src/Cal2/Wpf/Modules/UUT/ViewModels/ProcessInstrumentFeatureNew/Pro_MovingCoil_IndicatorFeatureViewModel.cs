/*
 * Editor view model for the moving-coil indicator UUT feature, registered under "400070" and built
 * on Pro_InstrumentFeatureViewModelData. It applies defaults to a UUT that is new and not latest.
 * When the range is edited, it rebuilds the profile if the stored moving-coil profile no longer
 * matches the UUT's range or unit. Its validation does not require a resolution.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeatureNew
{
    [DUTFeatureViewModel("400070")]
    public class Pro_MovingCoil_IndicatorFeatureViewModel : Pro_InstrumentFeatureViewModelData
    {
        #region Constructor

        public Pro_MovingCoil_IndicatorFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // These are accuracy classes 1 and 1.5; the first one also serves as the resolution
            // default below.
            AccuracyList = new List<double>() { 1, 1.5 };
            if (UUT.IsNew && !UUT.IsLatestUUT)
            {
                UUT.UUTSubType = UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault();
                if (string.IsNullOrEmpty(UUT.InputSignalUnit))
                {
                    UUT.InputSignalUnit = GlobalParam.Instance.DefaultTemperatureUnit.Display;
                }

                if (UUT.SelectedToleranceType == AccuracyType.Unknow)
                {
                    UUT.SelectedToleranceType = AccuracyType.VerificationLevel;// JJG tolerance
                }
                
                if (UUT.ToleranceFullSpan == null || double.IsNaN(UUT.ToleranceFullSpan.Value))
                {
                    UUT.ToleranceFullSpan = AccuracyList.FirstOrDefault();
                }
            }
            // Runs for every UUT, new or not: an unset resolution becomes 1, the first accuracy
            // class.
            UUT.UUTResolution = UUT.UUTResolution == null ? AccuracyList.FirstOrDefault() : UUT.UUTResolution;
            
        }
        #endregion
        #region Methods

        public override void SetDataToUUT()
        {

        }
        /// <summary>
        /// Returns true only when the window holds a Pro_MovingCoil_IndicatorCalibrationProfile
        /// whose range bounds or unit display differ from a Pro_MovingCoilIndicatorGaugeInfo built
        /// from the UUT.
        /// </summary>
        public override bool IsNeedUpdateCalibrationProfile()
        {
            var profile = this.DUTWindowVM.UUTProfile as Pro_MovingCoil_IndicatorCalibrationProfile;
            var inputGaugeUUTInfo = new Pro_MovingCoilIndicatorGaugeInfo(UUT);
            if (profile != null && (!(profile.InputSignalURV == inputGaugeUUTInfo.InputSignalURV && profile.InputSignalLRV == inputGaugeUUTInfo.InputSignalLRV)
                || profile.InputSignalUnit != inputGaugeUUTInfo.InputSignalUnit.Display))
            {
                return true;
            }

            else return false;
        }
        
        /// <summary>
        /// Same as the base check but without the resolution requirement. On success,
        /// InputSignalString becomes, for example, "(0~100)℃".
        /// </summary>
        public override bool IsValidData()
        {
            bool valid = UUT.Pro_IsValialInputRange();
            valid = valid && UUT.ToleranceSpan.HasValue;
            if (valid)
            {
                UUT.InputSignalString = string.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);
            }
            return valid;
        }
        #endregion
    }
}
