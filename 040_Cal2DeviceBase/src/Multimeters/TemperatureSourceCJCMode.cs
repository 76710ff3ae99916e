namespace Cal2.Device.Base.Multimeters
{
    /// <summary>
    /// 温度源CJC模式
    /// </summary>
    public enum TemperatureSourceCJCMode
    {
        /// <summary>
        /// 自动检测
        /// </summary>
        Auto,

        /// <summary>
        /// 固定值
        /// </summary>
        Fix
    }
}
