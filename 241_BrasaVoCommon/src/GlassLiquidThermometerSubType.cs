namespace BrasaVo.Common
{
    #region 温度
    /// <summary>
    /// 温度计 - 玻璃液体温度计 - 仪表类别
    /// </summary>
    public enum GlassLiquidThermometerSubType
    {
        /// <summary>
        /// 工作用
        /// </summary>
        General = 0,
        /// <summary>
        /// 石油/医用
        /// </summary>
        Oil = 1,
        /// <summary>
        /// 焦化/专用
        /// </summary>
        Coking = 2,
    }
    #endregion
}
