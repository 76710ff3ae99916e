namespace Selbera.Comm.Devices.Calsaren
{
    /// <summary>
    /// Type describing calvalve state.
    /// </summary>
    public enum CalValveState
    {        
        /// <summary>
        /// Run state.
        /// </summary>
        Run=1,
        /// <summary>
        /// Calibration state.
        /// </summary>
        Cal=2,
        /// <summary>
        /// Purge state.
        /// </summary>
        Purge=3,
    }
}
