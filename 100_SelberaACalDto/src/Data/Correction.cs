using System;
using Selbera.ACal.Dto.Base;

namespace Selbera.ACal.Dto.Data
{
    /// <summary>
    /// 修约量计算参数
    /// </summary>
    public class Correction
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string CorrectionID { get; set; }

        /// <summary>
        /// 修约量类型
        /// </summary>
        public CorrectionType Type { get; set; }

        /// <summary>
        /// 量值范围
        /// </summary>
        public PhysicalQuantityRange Range { get; set; }

        /// <summary>
        /// 修约量，固定值类型时使用，如0.1度
        /// </summary>
        public PhysicalQuantity CorrectionValue { get; set; }

        /// <summary>
        /// 系数，粒度计算法类型时使用，如保存到小数点后两位，可设置k为2，系统自动计算出的修约量是0.01
        /// </summary>
        public double K { get; set; }

        /// <summary>
        /// 不确定度，粒度力权重算法中使用，如保存到小数点后两位，可设置k为0.2，系统自动计算出的修约量为不确定度的0.2倍
        /// </summary>
        public double Uncertainty { get; set; }

    }
}
