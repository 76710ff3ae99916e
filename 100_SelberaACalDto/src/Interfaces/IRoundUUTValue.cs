using System;

namespace Selbera.ACal.Dto.Interfaces
{
    public interface IRoundUUTValue
    {
        /// <summary>
        /// 保留小数
        /// </summary>
        Int32 UUTDecimals { get; set; }

        /// <summary>
        /// 被检示值
        /// </summary>
        Double RoundUUTValue(Double? d);
    }
}
