namespace Cal2.MetrologyBase.Temperatures
{
    /// <summary>
    /// 温度数据来源
    /// </summary>
    public enum TemperatureDataSource
    {
        /// <summary>
        /// Zero is the default when no source has been assigned.
        /// </summary>
        Unkown = 0,
        Controller = 1,
        Reference = 2,
    }
}
