namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// Marks a temperature source that can be used as a blackbody radiation source.
    /// </summary>
    public interface ISupportBlackbody
    {
    }
}
