/*
 * Thermocouple switch and thermostat feature view model, registered under key "310030". It keeps
 * the base setup. Whether the calibration profile needs updating is decided from the UUT's input
 * range and temperature unit directly.
 */
namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeature
{
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration.Profiles.Process;
    using Cal2.DomainModel.TestConfiguration;

    /// <summary>
    /// TCSwitchesThermostatsFeatureViewModel
    /// </summary>
    [DUTFeatureViewModel("310030")]
    public class TCSwitchesThermostatsFeatureViewModel : TCInstumentsFeatureViewModel
    {

        public TCSwitchesThermostatsFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
        }

        public override bool IsNeedUpdateCalibrationProfile()
        {

            TCSwitchesCalibrationProfile proInfo = this.DUTWindowVM.UUTProfile as TCSwitchesCalibrationProfile;

            // Compares against the UUT's own input range, cast to double, and its unit display
            // rather than against gauge info. For example, a stored ProRangeUp of 100 against an
            // InputSignalURV of 150 gives true.
            if (proInfo != null && (proInfo.ProRangeUp != (double)this.UUT.InputSignalURV || proInfo.ProRangeDown != (double)this.UUT.InputSignalLRV || proInfo.ProRangeUnit != this.UUT.TemperatureUnitObject.Display))
            {
                return true;
            }

            return false;
        }
    }
}
