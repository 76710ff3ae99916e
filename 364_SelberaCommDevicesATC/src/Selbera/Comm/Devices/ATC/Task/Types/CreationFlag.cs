namespace Selbera.Comm.Devices.ATC.Task.Types
{
    /// <summary>
    /// Who created a task.
    /// </summary>
    public enum CreationFlag
    {
        /// <summary>
        /// From calibrator task package.
        /// </summary>
        FromCalibratorTaskPackage,
        /// <summary>
        /// Local.
        /// </summary>
        Local,
        /// <summary>
        /// Normal.
        /// </summary>
        Normal
    }
}
