namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// A process value of the HART device.
    /// </summary>
    public enum HartProcessItem
    {
        /// <summary>
        /// The secondary variable.
        /// </summary>
        SV,
        /// <summary>
        /// The primary variable.
        /// </summary>
        PV,
        /// <summary>
        /// The analog output.
        /// </summary>
        AO,
        /// <summary>
        /// The loop current.
        /// </summary>
        Loop,
        /// <summary>
        /// The percent of range.
        /// </summary>
        Percent
    }
}
