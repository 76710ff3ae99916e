/*
 * Names the Excel workbook formats; Excel2003 is the default value.
 */
namespace CalroLix
{
    public enum ExcelFormat
    {
        Excel2003,
        Excel2007,
    }
}
