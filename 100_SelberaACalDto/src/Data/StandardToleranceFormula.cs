using System;
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Data
{
    /// <summary>
    /// 标准计算误差计算模型
    /// </summary>
    [ToleranceFormulaTypeLocator(ToleranceFormulaType.Standard)]
    public class StandardToleranceFormula : ToleranceFormula
    {
        /// <summary>
        /// 标准公式类型
        /// </summary>
        public StandardToleranceFormulaType FormulaType { get; set; }

        /// <summary>
        /// A、B或c为标准计算误差计算模型的参数
        /// c为B类不确定度
        /// </summary>
        public double? a { get; set; }
        /// <summary>
        /// A、B或c为标准计算误差计算模型的参数
        /// c为B类不确定度
        /// </summary>
        public double? b { get; set; }
        /// <summary>
        /// A、B或c为标准计算误差计算模型的参数
        /// c为B类不确定度
        /// </summary>
        public double? c { get; set; }

        /// <summary>
        /// 标准计算误差计算模型
        /// </summary>
        public StandardToleranceFormula()
        { Type = ToleranceFormulaType.Standard; }
    }
}
