namespace Cal2.DynamicDataDisplay.Interfaces
{
    /// <summary>
    /// 图表元素数据；the data a chart element (plotter, line, point) exports and imports again
    /// (<see cref="IDataExportable"/>).
    /// </summary>
    public interface IChartElementData
    {
    }
}
