namespace Selbera.Comm.Devices.AIR.Data
{
    /// <summary>
    /// 外部设备类型
    /// </summary>
    public enum ExternalDeviceType
    {
        /// <summary>
        /// Auto is value 0 and therefore the default; None is a distinct explicit choice.
        /// </summary>
        Auto,
        None,
        Cps,
        Valve,
        PressureSwitchValve = 4,
        Tapper = 5,
        /// <summary>Same as <see cref="Valve"/>.</summary>
        VentValve = Valve,
    }
}
