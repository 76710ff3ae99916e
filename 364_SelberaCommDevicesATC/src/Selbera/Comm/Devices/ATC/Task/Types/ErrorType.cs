namespace Selbera.Comm.Devices.ATC.Task.Types
{
    /// <summary>
    /// The kind of an error.
    /// </summary>
    public enum ErrorType
    {
        /// <summary>
        /// Absolute.
        /// </summary>
        Absolute,
        /// <summary>
        /// Absolute value.
        /// </summary>
        AbsoluteValue,
        /// <summary>
        /// Full span error.
        /// </summary>
        FullSpanError,
        /// <summary>
        /// Instrument error.
        /// </summary>
        InstrumentError,
        /// <summary>
        /// Rel of range.
        /// </summary>
        RelOfRange,
        /// <summary>
        /// Relative.
        /// </summary>
        Relative
    }
}
