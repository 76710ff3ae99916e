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
        /// <summary>The device under test.</summary>
        DUT = 3,
        /// <summary>The indicator of the temperature source.</summary>
        Indicator = 4,
        /// <summary>Several reference channels of a temperature field.</summary>
        TemperatureFieldMulti = 5,
        /// <summary>The reference value converted on ITS-90.</summary>
        _1990ITS_Refer = 6,
    }
}
