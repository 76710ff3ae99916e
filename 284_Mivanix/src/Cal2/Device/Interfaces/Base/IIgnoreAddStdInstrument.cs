namespace Cal2.Device.Interfaces.Base
{
    /// <summary>
    /// Marks a device that is not added to the standard instruments when a solution is verified.
    /// </summary>
    public interface IIgnoreAddStdInstrument
    {
    }
}
