namespace BrasaVo.Common
{
    #region 温度
    /// <summary>
    /// 锁死类型
    /// </summary>
    public enum PressureSwitchType
    {
        /// <summary>
        /// 常开（即：输出开关）
        /// </summary>
        MECH = 0,
        /// <summary>
        /// NPN
        /// </summary>
        NPN = 1,
        /// <summary>
        /// PNP
        /// </summary>
        PNP = 2
    } 
    #endregion
}
