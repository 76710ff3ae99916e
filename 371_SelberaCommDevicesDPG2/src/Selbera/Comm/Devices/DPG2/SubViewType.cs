namespace Selbera.Comm.Devices.DPG2
{
    /// <summary>
    /// What the sub view of the gauge shows.
    /// </summary>
    public enum SubViewType
    {
        /// <summary>
        /// The barometer.
        /// </summary>
        AtmScan,
        /// <summary>
        /// The pneumatic pressure.
        /// </summary>
        Pneumatic
    }
}
