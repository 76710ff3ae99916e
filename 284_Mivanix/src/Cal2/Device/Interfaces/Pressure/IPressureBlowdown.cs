namespace Cal2.Device.Interfaces.Pressure
{
    /// <summary>
    /// Marks a pressure controller that can blow down (vent) its output to atmosphere.
    /// </summary>
    public interface IPressureBlowdown
    {
    }
}
