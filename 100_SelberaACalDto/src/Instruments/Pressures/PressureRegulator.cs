using System.Xml.Serialization;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Instruments.Pressures
{
    /// <summary>
    /// 气源压力处理组合气动三联件
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Pressure_PressureRegulator)]
    public class PressureRegulator : PressureGaugeBase
    {
        /// <summary>
        /// This derives from PressureGaugeBase rather than PressureGauge. Range, accuracy and
        /// resolution are therefore kept separately for the high and low gauges below.
        /// </summary>
        public PressureRegulator()
        {
            InstrumentType = InstrumentType.Pressure_PressureRegulator;
        }

        /// <summary>
        /// 高压压力表-编号
        /// </summary>
        public string HighPressureGaugeNo { get; set; }

        /// <summary>
        /// 高压压力表-压力量程，既测量范围，测量单位
        /// </summary>
        public PhysicalQuantityRange HighRange { get; set; }

        /// <summary>
        /// 高压压力表-测量允许误差
        /// </summary>
        public Accuracy HighAccuracy { get; set; }

        /// <summary>
        /// 高压压力表-压力分辨力
        /// </summary>
        public double HighResolution { get; set; }

        /// <summary>
        /// 高压压力表-是否用铜压头
        /// </summary>
        public bool HighShopin { get; set; }

        /// <summary>
        /// 高压压力表-压力表的型号
        /// </summary>
        public string HighModel { get; set; }

        /// <summary>
        /// 高压压力表-压力表的制造厂商
        /// </summary>
        public string HighManufacturer { get; set; }

        /// <summary>
        /// 高压压力表-额定静压力	 
        /// </summary>
        public double HighRatedPressure { get; set; }

        /// <summary>
        /// 低压压力表-编号
        /// </summary>
        public string LowPressureGaugeNo { get; set; }

        /// <summary>
        /// 低压压力表-压力量程，既测量范围，测量单位
        /// </summary>
        public PhysicalQuantityRange LowRange { get; set; }

        /// <summary>
        /// 低压压力表-测量允许误差
        /// </summary>
        public Accuracy LowAccuracy { get; set; }

        /// <summary>
        /// 低压压力表-压力分辨力
        /// </summary>
        public double LowResolution { get; set; }

        /// <summary>
        /// 低压压力表-是否用铜压头
        /// </summary>
        public bool LowShopin { get; set; }

        /// <summary>
        /// 低压压力表-压力表的型号
        /// </summary>
        public string LowModel { get; set; }

        /// <summary>
        /// 低压压力表-压力表的制造厂商
        /// </summary>
        public string LowManufacturer { get; set; }

        /// <summary>
        /// 低压压力表-额定静压力	 
        /// </summary>
        public double LowRatedPressure { get; set; }

        /// <summary>
        /// 是否带安全阀
        /// </summary>
        public bool SafeValve { get; set; }

        /// <summary>
        /// 是否忽略低压压力表
        /// </summary>
        public bool IsIgnoreLowPressureGauge { get; set; }
    }
}
