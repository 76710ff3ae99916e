using System;
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Data
{
    /// <summary>
    /// 统一计算模型计算结果
    /// </summary>
    [ToleranceFormulaTypeLocator(ToleranceFormulaType.Advanced)]
    public class AdvancedToleranceFormula : ToleranceFormula
    {
        /// <summary>
        /// 统一计算模型计算器插件类型
        /// </summary>
        public AdvancedToleranceFormulaEngine Engine { get; set; }

        /// <summary>
        /// 误差上限计算公式
        /// </summary>
        public string UpperLimitFormula { get; set; }
        /// <summary>
        /// 误差下限计算公式
        /// </summary>
        public string LowerLimitFormula { get; set; }

        /// <summary>
        /// 统一计算模型计算结果
        /// </summary>
        public AdvancedToleranceFormula()
        { Type = ToleranceFormulaType.Advanced; }
    }
}
