namespace Cal2.Device.Interfaces.Electrics
{
    /// <summary>
    /// Marks a check source that does not accept a fixed cold junction compensation above 0.
    /// </summary>
    public interface INotSupportFixCompensationGreaterThan0
    {
    }
}
