namespace Cal2.Device.Interfaces
{
    /// <summary>
    /// Marks a calibrator that can take calibration tasks from the program.
    /// </summary>
    public interface ICalibrationTaskCapability
    {
    }
}
