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
    }
}
