/*
 * Contract for elements hosted by a chart plotter, told when attached and before detaching.
 */
namespace Selbera.DynamicDataDisplay.Controls.Interfaces
{
    public interface IChartPlotterElement
    {
        IChartPlotter ChartPlotter { get; }

        void OnChartPlotterAttached(IChartPlotter chartPlotter);

        void OnChartPlotterDetaching(IChartPlotter chartPlotter);
    }
}
