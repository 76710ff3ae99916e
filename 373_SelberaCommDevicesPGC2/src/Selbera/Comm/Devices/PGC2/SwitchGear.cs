namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// The switch of an electrical function.
    /// </summary>
    public enum SwitchGear
    {
        /// <summary>
        /// On.
        /// </summary>
        On
    }
}
