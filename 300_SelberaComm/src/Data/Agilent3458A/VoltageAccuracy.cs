namespace Selbera.Comm.Data.Agilent3458A
{
    /// <summary>
    /// Autorange is zero, so a default value selects automatic ranging; the fixed ranges follow in
    /// ascending decade order.
    /// </summary>
    public enum VoltageAccuracy
    {
        Autorange = 0,
        _100mV,
        _1V,
        _10V,
        _100V,
        _1000V
    }
}
