namespace Selbera.Comm.Devices.SHIMADEN.Data
{
    /// <summary>
    /// The numeric values are written to the device as-is by SetControlModel.
    /// </summary>
    public enum ControlModel : int
    {
        /// <summary>
        /// 自动控温
        /// </summary>
        Auto = 0,

        /// <summary>
        /// 手动
        /// </summary>
        Manual = 1,
        /// <summary>
        /// 待机
        /// </summary>
        Standby = 2,
        /// <summary>Same as <see cref="Manual"/>.</summary>
        ManualControlWithPTCRLoad = Manual,
        /// <summary>Same as <see cref="Manual"/>.</summary>
        MANUAL_CONTROL_OFFSET = Manual,
        /// <summary>Same as <see cref="Manual"/>.</summary>
        MANUAL = Manual,
        /// <summary>Same as <see cref="Auto"/>.</summary>
        Constant = Auto,
    }
}
