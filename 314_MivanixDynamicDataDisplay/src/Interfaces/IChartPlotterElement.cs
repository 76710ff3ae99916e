/*
 * Lets a chart element keep its plotter and react when attached to it or about to be detached.
 */
namespace Cal2.DynamicDataDisplay.Interfaces
{
    /// <summary>
    /// 绘图器元素
    /// </summary>
    public interface IChartPlotterElement
    {
        IChartPlotter ChartPlotter { get; }
        void OnChartPlotterAttached(IChartPlotter chartPlotter);
        void OnChartPlotterDetaching(IChartPlotter chartPlotter);
    }
}
