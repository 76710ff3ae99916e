namespace Cal2.DynamicDataDisplay.Interfaces
{
    /// <summary>
    /// 点接口；a point of a chart line, which the plotter's X and Y mappings turn into
    /// coordinates.
    /// </summary>
    public interface IChartPoint
    {
    }
}
