namespace Cal2.MetrologyBase.Temperatures
{
    /// <summary>
    /// 温场类型
    /// </summary>
    public enum TemperatureFieldType
    {
        /// <summary>
        /// Zero is the default, so an unset field type reads as Unknown.
        /// </summary>
        Unknown = 0,
        Thermostatic_Bath = 1,
        Calibration_Furnace = 2,
        DryWell = 3,
    }
}
