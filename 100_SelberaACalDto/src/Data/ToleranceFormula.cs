using System;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Json.Converters;
using Newtonsoft.Json;

namespace Selbera.ACal.Dto.Data
{
    /// <summary>
    /// 公式计算量值范围
    /// </summary>
    [JsonConverter(typeof(ToleranceFormulaJsonConverter))]
    public abstract class ToleranceFormula
    {
        /// <summary>
        /// 计算模型类型
        /// </summary>
        public ToleranceFormulaType Type { get; set; }

        /// <summary>
        /// 温度误差范围值类型，绝对误差或相对误差
        /// </summary>
        public TemperatureToleranceType ValueType { get; set; }

        /// <summary>
        /// 公式针对的量值范围
        /// </summary>
        public PhysicalQuantityRange Range { get; set; }
    }
}
