namespace Cal2.DynamicDataDisplay.Interfaces
{
    /// <summary>
    /// 线集合接口；the lines of a plotter (<see cref="IChartPlotter.PlotterLines"/>).
    /// </summary>
    /// <typeparam name="TLine">The line type.</typeparam>
    public interface IChartLineCollection<TLine>
    {
    }
}
