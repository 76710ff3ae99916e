namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// An electrical measure function.
    /// </summary>
    public enum MeasureItem
    {
        /// <summary>
        /// The loop current.
        /// </summary>
        Loop
    }
}
