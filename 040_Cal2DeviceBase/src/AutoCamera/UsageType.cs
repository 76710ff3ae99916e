namespace Cal2.Device.Base.AutoCamera
{
    /// <summary>
    /// 使用方式
    /// </summary>
    public enum UsageType
    {
        Unknown,
        /// <summary>
        /// 首检
        /// </summary>
        FirstCalibration,
        InServiceCalibration,
        /// <summary>
        /// 后续检查
        /// </summary>
        FollowUpCalibration
    }
}
