namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// A user calibration of the barometer.
    /// </summary>
    public enum ATMCalibrationType
    {
        /// <summary>
        /// Multipoint.
        /// </summary>
        MultiPoint,
        /// <summary>
        /// Single point.
        /// </summary>
        SinglePoint
    }
}
