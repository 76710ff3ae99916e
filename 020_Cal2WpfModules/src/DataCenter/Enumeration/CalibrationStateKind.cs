namespace Cal2.Wpf.Modules.DataCenter.Enumeration
{
    /// <summary>
    /// 检定状态枚举
    /// </summary>
    public enum CalibrationStateKind
    {
        /// <summary>
        /// 全部通过
        /// </summary>
        Pass,
        /// <summary>
        /// 未通过
        /// </summary>
        UnPass,
        /// <summary>
        /// 未检定
        /// </summary>
        NotCalibration,
        /// <summary>
        /// 检定中
        /// </summary>
        InCalibration
    }
}
