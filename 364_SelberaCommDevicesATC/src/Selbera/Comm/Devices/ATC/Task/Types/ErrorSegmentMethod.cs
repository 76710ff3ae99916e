namespace Selbera.Comm.Devices.ATC.Task.Types
{
    /// <summary>
    /// How the range is divided for the tolerances.
    /// </summary>
    public enum ErrorSegmentMethod
    {
        /// <summary>
        /// Linear.
        /// </summary>
        Linear,
        /// <summary>
        /// Multiple point.
        /// </summary>
        MultiplePoint,
        /// <summary>
        /// One point.
        /// </summary>
        OnePoint,
        /// <summary>
        /// Single.
        /// </summary>
        Single,
        /// <summary>
        /// Single point.
        /// </summary>
        SinglePoint,
        /// <summary>
        /// Two points.
        /// </summary>
        TwoPoints
    }
}
