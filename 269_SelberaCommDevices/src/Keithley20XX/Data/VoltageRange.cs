namespace Selbera.Comm.Devices.Keithley20XX.Data
{
    /// <summary>
    /// 电压取样测量范围，V，可以枚举所有电压范围
    /// </summary>
    public enum VoltageRange
    {
        /// <summary>
        /// Auto ranging is member 0, which is this enum's default value.
        /// </summary>
        _AutoRange,
        _100mV,
        _1V,
        _10V,
        _100V,
        _1000V
    }
}
