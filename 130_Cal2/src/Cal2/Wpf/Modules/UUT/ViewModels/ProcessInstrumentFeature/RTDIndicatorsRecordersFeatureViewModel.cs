/*
 * Feature view model for RTD indicator and recorder units, registered under feature key "300010".
 * Construction is done by the RTD base class, and this class only supplies the sensor list. It
 * also decides whether the stored calibration profile is out of date by comparing its range and
 * unit with gauge info rebuilt from the current UUT.
 */
namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeature
{
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration.Profiles.Process;
    using Cal2.DomainModel.Calibration.UUTInfo.Process;
    using Cal2.DomainModel.TestConfiguration;

    /// <summary>
    /// RTD指示记录仪系统的功能清单VMViewModel
    /// </summary>
    [DUTFeatureViewModel("300010")]
    public class RTDIndicatorsRecordersFeatureViewModel : RTDProcessInstrumentFeatureViewModel
    {
        public RTDIndicatorsRecordersFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration) { }

        /// <summary>
        ///  重写获取输入信号类型函数
        /// </summary>
        public override void GetTypes()
        {
            // The base constructor calls this, so it runs before any constructor body of this
            // class.
            RTDSensorTypeList = RTDSignalType.GetRTDIndicatorSignals();
        }
        public override bool IsNeedUpdateCalibrationProfile()
        {
            RTDIndicatorCalibrationProfile proInfo = this.DUTWindowVM.UUTProfile as RTDIndicatorCalibrationProfile;

            RTDIndicatorGaugeInfo newPro = new RTDIndicatorGaugeInfo(this.UUT);
            // Returns true only when a profile of this exact type exists and its upper value,
            // lower value or unit text differs from the fresh gauge info. A missing profile, or
            // one of another type, gives false.
            if (proInfo != null && (proInfo.UpValue != newPro.UpValue || proInfo.DownValue != newPro.DownValue || proInfo.ValueUnit != newPro.UnitSelected.Display))
            {
                return true;
            }

            return false;
        }
    }
}
