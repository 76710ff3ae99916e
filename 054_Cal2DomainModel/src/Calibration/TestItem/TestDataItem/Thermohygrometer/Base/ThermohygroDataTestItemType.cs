namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base
{
    /// <summary>
    /// Repeatability is commented as 回程误差 here, while ThermohygrometerCalItemType uses the same
    /// value 3.
    /// </summary>
    public enum ThermohygroDataTestItemType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 指示值
        /// </summary>
        Indicator = 1,
        /// <summary>
        /// 迟滞
        /// </summary>
        Hysteresis = 2,
        /// <summary>
        /// 回程误差
        /// </summary>
        Repeatability = 3
    }
}
