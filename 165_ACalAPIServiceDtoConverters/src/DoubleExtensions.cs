/*
 * Turns a missing nullable double into NaN instead of throwing.
 */
namespace ACalAPIService.DtoConverters
{
    public static class DoubleExtensions
    {
        public static double ToDoubleOrNaN(this double? value)
        {
            return value == null ? double.NaN : (double)value;
        }
    }
}
