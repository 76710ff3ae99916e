/*
 * Provides the edit view model for signal isolators and converters. Only the output signal list is
 * overridden, so the input list stays null and the base constructor leaves the UUT's input signal
 * object alone. Profile refresh and validation both work on the output range instead of the input
 * range.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeature
{
    /// <summary>
    /// 信号隔离器转换器
    /// </summary>
    [DUTFeatureViewModel(" 330020")]
    public class SignalIsolatorConvertersFeatureViewModel : LoopInstrumentsFeatureViewModel
    {
        public SignalIsolatorConvertersFeatureViewModel(EditUUTViewModel dutWindowVM, DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        { }

        /// <summary>
        /// Sets only the output list; the base constructor then selects its first item for a new
        /// UUT or the matching loop number for an existing one.
        /// </summary>
        public override void GetOutputLoopTypeList()
        {
            OutputLoopTypeList = ElectricSignalUnit.GetLoopConvertorSignalType();
        }

        public override bool IsNeedUpdateCalibrationProfile()
        {
            LOOPSignalIsolatorConvertersCalibrationProfile profile = DUTWindowVM.UUTProfile as LOOPSignalIsolatorConvertersCalibrationProfile;
            LOOPSignalIsolatorConvertersGaugeInfo gaugeInfo = new LOOPSignalIsolatorConvertersGaugeInfo(UUT);

            // Compares against the output range from the gauge info, not the input range; true
            // only when the profile is of this type and differs.
            if (profile != null && (profile.UpValue != gaugeInfo.OutputUpValue || profile.DownValue != gaugeInfo.OutputDownValue || profile.ValueUnit != gaugeInfo.OutputUnitStr))
            {
                return true;
            }
            return false;
        }


        public override bool IsValidData()
        {
            // Needs a valid output range and a tolerance span; only then is the output display
            // string rebuilt, e.g. "(4~20)mA".
            bool validate = UUT.Pro_IsValialOutPutRange();
            validate = validate && UUT.ToleranceSpan.HasValue;

            if (validate)
            {

                UUT.OutputSignalString = string.Format("({0}~{1}){2}", UUT.OutputSignalLRV.Value, UUT.OutputSignalURV.Value, UUT.OutputSignalUnit);

            }

            return validate;
        }
    }
}
