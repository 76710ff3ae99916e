namespace Selbera.Comm.Devices.ATC.Task.Types
{
    /// <summary>
    /// A transfer function.
    /// </summary>
    public enum XferFunType
    {
        /// <summary>
        /// Linear.
        /// </summary>
        Linear,
        /// <summary>
        /// Root.
        /// </summary>
        Root,
        /// <summary>
        /// Square.
        /// </summary>
        Square,
        /// <summary>
        /// Square root.
        /// </summary>
        SquareRoot,
        /// <summary>
        /// Squared.
        /// </summary>
        Squared,
        /// <summary>
        /// Xift.
        /// </summary>
        Xift
    }
}
