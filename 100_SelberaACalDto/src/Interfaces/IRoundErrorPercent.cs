using System;

namespace Selbera.ACal.Dto.Interfaces
{
    public interface IRoundErrorPercent
    {
        /// <summary>
        /// 误差小数
        /// </summary>
        Int32 ErrorPercentDecimals { get; set; }

        /// <summary>
        /// 分辨力修约相对误差
        /// </summary>
        Double RoundErrorPercent(Double? d);
    }
}
