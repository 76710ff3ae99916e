namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// The state of the HART device search.
    /// </summary>
    public enum SearchState
    {
        /// <summary>
        /// On.
        /// </summary>
        On
    }
}
