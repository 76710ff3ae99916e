namespace Selbera.DynamicDataDisplay.Controls.Interfaces
{
    /// <summary>
    /// A chart that hosts chart elements (<see cref="IChartPlotterElement"/>): its lines, mark
    /// lines, tool bar and additional charts are attached to it and detached from it.
    /// </summary>
    public interface IChartPlotter
    {
    }
}
