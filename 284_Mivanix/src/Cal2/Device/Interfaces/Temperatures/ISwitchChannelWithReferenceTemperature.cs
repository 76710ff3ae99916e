namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// Marks a reference device whose channel is switched together with the reference
    /// temperature reading.
    /// </summary>
    public interface ISwitchChannelWithReferenceTemperature
    {
    }
}
