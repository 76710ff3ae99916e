namespace Selbera.Comm.Devices.SHIMAX.Data
{
    /// <summary>
    /// 控制模式
    /// </summary>
    public enum ControlModel
    {
        /// <summary>
        /// Auto
        /// </summary>
        Auto = 0,
        /// <summary>
        /// Manual
        /// </summary>
        Manual = 1,
        /// <summary>
        /// StandBy
        /// </summary>
        Standby = 2,
        /// <summary>Same as <see cref="Auto"/>.</summary>
        PID = Auto,
    }
}
