using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Instruments.TemperatureProcess
{
    /// <summary>
    /// This is the common base for temperature process instruments. Each subclass only adds its
    /// kind-specific fields and sets its InstrumentType tag.
    /// </summary>
    public abstract class TemperatureProcessGaugeBase : ProcessGaugeBase
    {    
        /// <summary>
        /// 温度分度：温度计的分度表种类
        /// </summary>
        public TemperatureSensorGraduation Graduation { get; set; }

        /// <summary>
        /// 输入范围
        /// </summary>
        public PhysicalQuantityRange InputRange{ get; set; }

        /// <summary>
        /// 温度计的允许误差
        /// </summary>
        public Data.Accuracy Accuracy { get; set; }

        /// <summary>
        /// 温度分辨率:温度计指示的分辨率, 取当前温度值附近连续数字可辨认的最小值
        /// </summary>
        public double Resolution { get; set; }

    }
}
