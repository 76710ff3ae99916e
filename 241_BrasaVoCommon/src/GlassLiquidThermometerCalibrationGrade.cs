namespace BrasaVo.Common
{
    #region 温度
    /// <summary>
    /// 温度计 - 玻璃液体温度计 - 检定等级
    /// </summary>
    public enum GlassLiquidThermometerCalibrationGrade
    {
        /// <summary>
        /// 工作用
        /// </summary>
        General = 0,
        /// <summary>
        /// 精密温度计
        /// </summary>
        Precision = 1,
    } 
    #endregion
}
