namespace Cal2.Device.Interfaces.Electrics
{
    /// <summary>
    /// Marks a multifunction calibrator as the interface its measuring capability is shown under (the
    /// P15EX documentor names it). No caller reaches a member through it.
    /// </summary>
    public interface IMultiCalibrator
    {
    }
}
