namespace Cal2.Device.Interfaces.Pressure
{
    /// <summary>
    /// Marks a standard device that can drive a CPS (controlled pressure source).
    /// </summary>
    public interface IDriveCPS
    {
    }
}
