namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    /// <summary>
    /// 图表显示方式。
    /// </summary>
    public enum ChartMode
    {
        /// <summary>
        /// 按照时间/次数显示
        /// </summary>
        Classic,

        /// <summary>
        /// 按照设定点显示
        /// </summary>
        SetPoint,

        /// <summary>
        /// 按照统计显示
        /// </summary>
        Statistics
    }
}
