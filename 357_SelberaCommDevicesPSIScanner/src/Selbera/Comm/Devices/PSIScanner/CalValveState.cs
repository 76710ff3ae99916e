namespace Selbera.Comm.Devices.PSIScanner
{
    /// <summary>
    /// The state of the scanner's calibration valve.
    /// </summary>
    public enum CalValveState
    {
        Close,
        Open,
    }
}
