/*
 * Thermocouple indicator and recorder feature view model, registered under key "310010". It relies
 * on the thermocouple base for list setup and selection. Its only addition is a check of whether
 * the stored calibration profile no longer matches the range and unit of the current UUT.
 */
namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeature
{
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration.Profiles.Process;
    using Cal2.DomainModel.Calibration.UUTInfo.Process;
    using Cal2.DomainModel.TestConfiguration;

    /// <summary>
    /// TCIndicatorsRecordersFeatureViewModel
    /// </summary>
    [DUTFeatureViewModel("310010")]
    public class TCIndicatorsRecordersFeatureViewModel : TCInstumentsFeatureViewModel
    {

        public TCIndicatorsRecordersFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
        }

        public override bool IsNeedUpdateCalibrationProfile()
        {
            TCIndicatorCalibrationProfile proInfo = this.DUTWindowVM.UUTProfile as TCIndicatorCalibrationProfile;

            TCIndicatorGaugeInfo newPro = new TCIndicatorGaugeInfo(this.UUT);
            // Gives true only when a profile of this type exists and its upper value, lower value
            // or unit display differs from the gauge info rebuilt from the UUT. Otherwise it gives
            // false.
            if (proInfo != null && (proInfo.UpValue != newPro.UpValue || proInfo.DownValue != newPro.DownValue || proInfo.ValueUnit != newPro.UnitSelected.Display))
            {
                return true;
            }

            return false;
        }
    }
}
