namespace Selbera.Comm.Devices.ATC.Task.Types
{
    /// <summary>
    /// The direction in which a point was approached.
    /// </summary>
    public enum ProcessDirection
    {
        /// <summary>
        /// Asc.
        /// </summary>
        Asc,
        /// <summary>
        /// Ascending.
        /// </summary>
        Ascending,
        /// <summary>
        /// Desc.
        /// </summary>
        Desc,
        /// <summary>
        /// Descending.
        /// </summary>
        Descending,
        /// <summary>
        /// Down.
        /// </summary>
        Down,
        /// <summary>
        /// Lower.
        /// </summary>
        Lower,
        /// <summary>
        /// Raise.
        /// </summary>
        Raise,
        /// <summary>
        /// Up.
        /// </summary>
        Up
    }
}
