namespace Cal2.DynamicDataDisplay.Interfaces
{
    /// <summary>
    /// 线接口；
    /// </summary>
    public interface IChartLine<IChartPoint> : IDataExportable
    {
        /// <summary>
        /// 获取线名称；
        /// </summary>
        string Name { get; }
    }
}
