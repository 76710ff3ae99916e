namespace Selbera.Comm.Devices.APC2
{
    /// <summary>
    /// A control mode of the APC2.
    /// </summary>
    public enum ControlMode
    {
        /// <summary>
        /// Control.
        /// </summary>
        Control,
        /// <summary>
        /// Multi press.
        /// </summary>
        MultiPress,
        /// <summary>
        /// None zero.
        /// </summary>
        NoneZero,
        /// <summary>
        /// Standard.
        /// </summary>
        Standard,
        /// <summary>
        /// Standard high.
        /// </summary>
        StandardHigh,
        /// <summary>
        /// Zero.
        /// </summary>
        Zero
    }
}
