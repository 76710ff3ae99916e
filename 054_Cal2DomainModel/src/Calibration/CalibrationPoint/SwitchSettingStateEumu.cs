namespace Cal2.DomainModel.Calibration.CalibrationPoint
{
    /// <summary>
    /// 开关设定状态.
    /// </summary>
    public enum SwitchSettingStateEumu
    {
        /// <summary>
        /// 常开.
        /// </summary>
        AlwaysOpenState = 0,
        /// <summary>
        /// 常闭.
        /// </summary>
        AlwaysCloseState = 1
    }
}
