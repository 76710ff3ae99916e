namespace Selbera.DynamicDataDisplay.Controls.Interfaces
{
    /// <summary>
    /// The serializable record of a chart element's state (<see cref="IDataExportable"/>), from
    /// which the element is rebuilt on import.
    /// </summary>
    public interface IChartElementData
    {
    }
}
