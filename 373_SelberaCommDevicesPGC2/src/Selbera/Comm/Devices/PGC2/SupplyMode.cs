namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// The loop supply of the HART device.
    /// </summary>
    public enum SupplyMode
    {
        /// <summary>
        /// Normal.
        /// </summary>
        Normal
    }
}
