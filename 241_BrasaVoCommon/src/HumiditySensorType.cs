namespace BrasaVo.Common
{
    #region 温度
    /// <summary>
    /// 湿度计 - 湿度传感器 - 类型
    /// </summary>
    public enum HumiditySensorType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 模拟
        /// </summary>
        Analog = 1,
        /// <summary>
        /// 数字
        /// </summary>
        Digital = 2,
    } 
    #endregion
}
