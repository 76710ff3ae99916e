/*
 * Selects the spreadsheet file format, either XLS or XLSX.
 */
namespace Selbera.DynamicDataDisplay.NPOI.Excel
{
    public enum ExcelFormat
    {
        XLS = 0,
        XLSX = 1,
    }
}
