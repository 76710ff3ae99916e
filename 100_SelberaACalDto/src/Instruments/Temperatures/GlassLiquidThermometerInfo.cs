/*
 * Describes a liquid-in-glass thermometer whose gauge type, calibration grade and working liquid
 * sit on top of the immersion mode and temperature-instrument fields it inherits.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;

namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    /// <summary>
    /// 玻璃液体温度计
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Temperarure_GlassLiquidThermometer)]
    public class GlassLiquidThermometerInfo : ThermometerInfo
    {
        /// <summary>
        /// 玻璃液体温度计类型
        /// </summary>
        public GlassLiquidThermometerType GaugeType { get; set; }


        /// <summary>
        /// 玻璃温度计等级
        /// </summary>
        public GlassLiquidThermometerCalibrationLevel Grade { get; set; }

        /// <summary>
        /// 工作介质
        /// </summary>
        public ThermalFluidType WorkMeidum { get; set; }

        /// <summary>
        /// Sets the same enum value that the locator attribute names for this class.
        /// </summary>
        public GlassLiquidThermometerInfo()
        {
            InstrumentType = InstrumentType.Temperarure_GlassLiquidThermometer;
        }
    }
}
