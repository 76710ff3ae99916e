namespace Selbera.DynamicDataDisplay.Controls
{
    public enum ChartConjunctionMode
    {
        None = 0,
        X = 1,
        Y = 2,
        /// <summary>
        /// XY equals X | Y in value, though the enum is not marked as flags.
        /// </summary>
        XY = 3,
        /// <summary>
        /// The additional chart follows the pans and zooms of the chart in both directions, each
        /// in proportion to its own scale (its axes stay independent of the chart's).
        /// </summary>
        ThroughoutIndependentAxes = 4,
    }
}
