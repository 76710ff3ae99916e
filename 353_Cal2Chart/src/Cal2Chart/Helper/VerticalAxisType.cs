namespace Cal2Chart.Helper
{
    /// <summary>
    /// What the vertical axis of an error chart shows.
    /// </summary>
    public enum VerticalAxisType
    {
        /// <summary>
        /// The error in the unit of the instrument (<see cref="ChartPoint.Error"/>).
        /// </summary>
        Value,

        /// <summary>
        /// The error in percent (<see cref="ChartPoint.ErrorPercent"/>).
        /// </summary>
        Percent,
    }
}
