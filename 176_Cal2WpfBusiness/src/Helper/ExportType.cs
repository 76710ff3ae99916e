/*
 * Internal enum naming two export kinds, Pressure and Temperature.
 */
namespace Cal2.Wpf.Business.Helper
{
    internal enum ExportType
    {
        Pressure,
        Temperature
    }
}
