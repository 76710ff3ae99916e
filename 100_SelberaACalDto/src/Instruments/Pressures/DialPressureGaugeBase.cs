/*
 * Shared base for dial-style gauges that adds the shot-pin flag and estimated accuracy. It
 * defaults InstrumentType to the plain dial gauge, and subclasses overwrite that.
 */
namespace Selbera.ACal.Dto.Instruments.Pressures
{
    public  class DialPressureGaugeBase:PressureGauge
    {
        /// <summary>
        /// 是否铜压头
        /// </summary>
        public bool Shotpin { get; set; }

        /// <summary>
        /// 估测精度
        /// </summary>
        public double EstimatedAccuracy { get; set; }

        public DialPressureGaugeBase()
        {
            InstrumentType = InstrumentType.Pressure_DialPressureGauge;
        }
    }
}
