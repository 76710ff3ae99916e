namespace Cal2Chart.Helper
{
    /// <summary>
    /// The pass of a calibration a chart point belongs to.
    /// </summary>
    public enum Stroke
    {
        /// <summary>
        /// Neither pass (single-stroke data).
        /// </summary>
        NA,

        /// <summary>
        /// The ascending pass.
        /// </summary>
        Up,

        /// <summary>
        /// The descending (return) pass.
        /// </summary>
        Down,
    }
}
