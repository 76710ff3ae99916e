namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// Marks a collector that can measure RTDs on its large resistance gear; the solution then
    /// offers the EnableRTDLargeGear option.
    /// </summary>
    public interface ILargeGearMeasureRTD
    {
    }
}
