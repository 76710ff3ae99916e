using System;

namespace Cal2.DomainModel.Temperatures
{
    /// <summary>
    /// 溫度允許類別
    /// </summary>
    public enum TemperatureToleranceType
    {
        None = 0,
        /// <summary>
        /// 溫度不確定度
        /// </summary>
        Temperature,
        /// <summary>
        /// CJC
        /// </summary>
        CJC,
    }



    /// <summary>
    /// 溫度允許的運算公式類別
    /// </summary>
    public enum TemperatureToleranceFormulaType
    {
        /// <summary>
        /// 固定公式
        /// </summary>
        Default,
        /// <summary>
        /// 標準公式
        /// </summary>
        Standard
    }
}
