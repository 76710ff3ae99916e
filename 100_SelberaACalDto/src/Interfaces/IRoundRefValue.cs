using System;

namespace Selbera.ACal.Dto.Interfaces
{
    public interface IRoundRefValue
    {
        /// <summary>
        /// 保留小数
        /// </summary>
        Int32 RefDecimals { get; set; }

        /// <summary>
        /// 标准示值
        /// </summary>
        Double RoundRefValue(Double? d);
    }
}
