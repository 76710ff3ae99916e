namespace Cal2.Device.Interfaces.Pressure
{
    /// <summary>
    /// Marks a pressure controller after which the test waits for the reference to settle at
    /// zero.
    /// </summary>
    public interface IWaitZero
    {
    }
}
