namespace Selbera.Comm.Data.FlukePPC4
{
    [System.Serializable()]
    public enum HeightUnit
    {
        /// <summary>
        /// Marks an unset or unreadable height unit, kept apart from inches at zero.
        /// </summary>
        UnKnown = -1,
        /// <summary>
        /// Inches.
        /// </summary>
        _in = 0,

        /// <summary>
        /// Centimeter.
        /// </summary>
        _cm = 1
    }
}
