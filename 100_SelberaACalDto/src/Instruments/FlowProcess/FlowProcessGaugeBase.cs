using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Instruments.FlowProcess
{
    /// <summary>
    /// 流量参数仪表
    /// </summary>
    public abstract class FlowProcessGaugeBase : ProcessGaugeBase
    {
        /// <summary>
        /// 准确度
        /// </summary>
        public Accuracy Accuracy { get; set; }

        /// <summary>
        /// 分辨力
        /// </summary>
        public double Resolution { get; set; }
    }
}
