/*
 * Contract for exporting an element's data and importing it back.
 */
namespace Selbera.DynamicDataDisplay.Controls.Interfaces
{
    public interface IDataExportable
    {
        IChartElementData ExportData();

        void ImportData(IChartElementData chartElementData);
    }
}
