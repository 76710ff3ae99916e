namespace Selbera.Comm.Devices.ATC.Task.Types
{
    /// <summary>
    /// How a tolerance is given.
    /// </summary>
    public enum ErrorMode
    {
        /// <summary>
        /// Absolute error.
        /// </summary>
        AbsoluteError,
        /// <summary>
        /// Positive negative.
        /// </summary>
        PositiveNegative,
        /// <summary>
        /// Preset.
        /// </summary>
        Preset
    }
}
