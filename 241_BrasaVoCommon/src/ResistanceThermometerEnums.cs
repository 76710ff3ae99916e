namespace BrasaVo.Common
{
    /// <summary>
    /// 热电阻 - 结构型式
    /// </summary>
    public enum RTDComponentType
    {
        /// <summary>
        /// 绕线式(氧化铝)
        /// </summary>
        WireWound = 0,
        /// <summary>
        /// 薄膜式(氧化铝)
        /// </summary>
        Membrane = 1,
    }

    /// <summary>
    /// 热电阻 - 引线类型
    /// </summary>
    public enum RTDWireType
    {
        /// <summary>
        /// 两线制
        /// </summary>
        Wire2 = 0,
        /// <summary>
        /// 两三四线制
        /// </summary>
        Wire2To4 = 1,
        /// <summary>
        /// 三线制
        /// </summary>
        Wire3 = 2,
        /// <summary>
        /// 四线制
        /// </summary>
        Wire4 = 3,
    }

    /// <summary>
    /// 低温热敏电阻 - 仪表类别
    /// </summary>
    public enum ThermistorSubType
    {
        /// <summary>
        /// PTC
        /// </summary>
        PTC = 0,
        /// <summary>
        /// NTC
        /// </summary>
        NTC = 1,
    }
}
