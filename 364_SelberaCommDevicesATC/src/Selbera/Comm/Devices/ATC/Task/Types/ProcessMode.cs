namespace Selbera.Comm.Devices.ATC.Task.Types
{
    /// <summary>
    /// How the points of a test are run.
    /// </summary>
    public enum ProcessMode
    {
        /// <summary>
        /// Descending.
        /// </summary>
        Descending,
        /// <summary>
        /// Normal.
        /// </summary>
        Normal,
        /// <summary>
        /// One way.
        /// </summary>
        OneWay,
        /// <summary>
        /// Positive and negative.
        /// </summary>
        PositiveAndNegative,
        /// <summary>
        /// Single trip.
        /// </summary>
        SingleTrip,
        /// <summary>
        /// Two way.
        /// </summary>
        TwoWay,
        /// <summary>
        /// Round trip.
        /// </summary>
        RoundTrip,
        /// <summary>
        /// Symmetrical.
        /// </summary>
        Symmetrical
    }
}
