using System;

namespace Selbera.ACal.Dto.Interfaces
{
    /// <summary>
    /// Rounds a reading to the resolution. A null input must still yield a Double, so each
    /// implementation fixes what null returns.
    /// </summary>
    public interface IRoundByResolution
    {
        /// <summary>
        /// 测量试验的分辨力
        /// </summary>
        Double Resolution { get; set; }
        /// <summary>
        /// 测试系统的最佳测量能力
        /// </summary>
        Double EstimatedAccuracy { get; set; }
        

        /// <summary>
        /// 分辨力取到最佳测量能力
        /// </summary>
        Double RoundByResolution(Double? d);
    }
}
