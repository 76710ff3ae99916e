/*
 * Enumerates measurement items (0 to 6) and source or output items (7 to 14), grouped by their
 * Measure_ and Source_ prefixes.
 */
namespace Cal2.Device.Base
{
    /// <summary>
    /// 测量与输出项
    /// </summary>
    public enum MeasureItemType
    {
        Measure_MA = 0,
        Measure_V = 1,
        Measure_MV = 2,
        Measure_Hz = 3,
        Measure_Pluse = 4,
        Measure_Resistance = 5,
        Measure_Switch = 6,
        Source_24V = 7,
        Source_MA = 8,
        Source_A = 9,
        Source_Hz = 10,
        Source_MV = 11,
        Source_Pluse = 12,
        Source_Resistance = 13,
        Source_V = 14,
    }
}
