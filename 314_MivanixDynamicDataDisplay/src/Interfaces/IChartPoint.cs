namespace Cal2.DynamicDataDisplay.Interfaces
{
    /// <summary>
    /// 点接口；a point of a chart line, which the plotter's X and Y mappings turn into
    /// coordinates; it is exported and imported with its line.
    /// </summary>
    public interface IChartPoint : IDataExportable
    {
    }
}
