namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// A version of the calibrator.
    /// </summary>
    public enum VersionType
    {
        /// <summary>
        /// The host firmware.
        /// </summary>
        Host
    }
}
