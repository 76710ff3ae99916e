/*
 * ToleranceFormula is tagged with this converter, so its "Type" property, set by each subclass
 * constructor, selects Standard or Advanced formulas during deserialization.
 */
using System;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Json.Converters
{
    /// <summary>
    /// 误差计算公式JSON转换器
    /// </summary>
    public class ToleranceFormulaJsonConverter : CommonJsonConverter<ToleranceFormula, ToleranceFormulaType, ToleranceFormulaTypeLocatorAttribute>
    {
        /// <summary>
        /// 类型名称
        /// </summary>
        protected override string TypeName
        {
            get { return "Type"; }
        }
    }
}
