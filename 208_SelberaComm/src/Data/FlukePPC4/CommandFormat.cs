namespace Selbera.Comm.Data.FlukePPC4
{
    /// <summary>
    /// Uses -1 so that every valid command style can keep its zero-based value.
    /// </summary>
    [System.Serializable()]
    public enum CommandFormat
    {
        UnKnown = -1,
        /// <summary>
        /// uppercase alphabets
        /// </summary>
        Classic = 0,
        /// <summary>
        ///  mixed-case alphabets
        /// </summary>
        Enhanced = 1
    }
}
