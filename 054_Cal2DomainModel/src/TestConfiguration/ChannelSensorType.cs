namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// 通道传感器类型枚举。
    /// </summary>
    public enum ChannelSensorType
    {
        /// <summary>
        /// Zero marks an unassigned channel, so a default-initialised value reads as Unknown.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 参考型传感器。
        /// </summary>
        Reference = 1,
        /// <summary>
        /// 被检型传感器。
        /// </summary>
        DUT = 2,
        /// <summary>
        /// 辅助冷端型。
        /// </summary>
        Cool = 3
    }
}
