using System.Xml.Serialization;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Instruments.Pressures
{
    /// <summary>
    /// 压力仪表
    /// </summary>
    public abstract class PressureGauge : PressureGaugeBase
    {
        /// <summary>
        /// 压力量程，既测量范围，测量单位
        /// </summary>
        public PhysicalQuantityRange Range { get; set; }

        /// <summary>
        /// 测量允许误差
        /// </summary>
        public Accuracy Accuracy { get; set; }

        /// <summary>
        /// 压力分辨力
        /// </summary>
        public double PressureResolution { get; set; }
    }
}
