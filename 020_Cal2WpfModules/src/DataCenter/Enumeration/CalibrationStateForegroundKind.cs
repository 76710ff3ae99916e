namespace Cal2.Wpf.Modules.DataCenter.Enumeration
{
    /// <summary>
    /// 检定状态字体前景色枚举
    /// </summary>
    public enum CalibrationStateForegroundKind
    {
        /// <summary>
        /// 绿色
        /// </summary>
        Green,
        /// <summary>
        /// 红色
        /// </summary>
        Red,
        /// <summary>
        /// 橙色
        /// </summary>
        Orange,
        /// <summary>
        /// 蓝色
        /// </summary>
        Blue
    }
}
