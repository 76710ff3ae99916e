namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// Marks a collector or channel switch that compensates the thermocouple cold junction
    /// internally.
    /// </summary>
    public interface IInnerColdJunctionCompensator
    {
    }
}
