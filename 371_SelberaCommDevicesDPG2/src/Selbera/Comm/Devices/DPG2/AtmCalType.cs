namespace Selbera.Comm.Devices.DPG2
{
    /// <summary>
    /// A user calibration of the barometer.
    /// </summary>
    public enum AtmCalType
    {
        /// <summary>
        /// Single point.
        /// </summary>
        SinglePoint,
        /// <summary>
        /// Multipoint.
        /// </summary>
        MultiPoint
    }
}
