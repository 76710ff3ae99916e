namespace Selbera.Comm.Devices.ATC.Task.Types
{
    /// <summary>
    /// The contact of a switch.
    /// </summary>
    public enum SwitchType
    {
        /// <summary>
        /// Dry.
        /// </summary>
        Dry,
        /// <summary>
        /// Nc.
        /// </summary>
        NC,
        /// <summary>
        /// No.
        /// </summary>
        NO,
        /// <summary>
        /// Normal close.
        /// </summary>
        NormalClose,
        /// <summary>
        /// Normal open.
        /// </summary>
        NormalOpen,
        /// <summary>
        /// Switch contact break close.
        /// </summary>
        SwitchContactBreakClose,
        /// <summary>
        /// Switch contact close break.
        /// </summary>
        SwitchContactCloseBreak,
        /// <summary>
        /// Wet.
        /// </summary>
        Wet
    }
}
