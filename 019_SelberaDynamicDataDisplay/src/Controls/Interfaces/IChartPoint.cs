namespace Selbera.DynamicDataDisplay.Controls.Interfaces
{
    /// <summary>
    /// A point of a chart line, which the chart's X and Y mappings turn into coordinates.
    /// </summary>
    public interface IChartPoint
    {
    }
}
