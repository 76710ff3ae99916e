namespace Selbera.Comm.Devices.ATC.Task.Types
{
    /// <summary>
    /// The state of a switch contact.
    /// </summary>
    public enum SwitchStatus
    {
        /// <summary>
        /// Closed.
        /// </summary>
        CLOSED,
        /// <summary>
        /// High.
        /// </summary>
        High,
        /// <summary>
        /// Low.
        /// </summary>
        Low,
        /// <summary>
        /// Off.
        /// </summary>
        OFF,
        /// <summary>
        /// On.
        /// </summary>
        ON,
        /// <summary>
        /// Opened.
        /// </summary>
        OPENED,
        /// <summary>
        /// Off.
        /// </summary>
        Off,
        /// <summary>
        /// On.
        /// </summary>
        On,
        /// <summary>
        /// Close.
        /// </summary>
        Close,
        /// <summary>
        /// Open.
        /// </summary>
        Open
    }
}
