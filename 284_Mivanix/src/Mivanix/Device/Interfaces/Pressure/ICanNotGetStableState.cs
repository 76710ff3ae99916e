namespace Cal2.Device.Interfaces.Pressure
{
    /// <summary>
    /// Marks a pressure controller that gives no stable state of its own: when the solution's
    /// controller carries this mark, stability is not taken from the controller
    /// (GlobalParam.CanPressureControllerGetStable is false).
    /// </summary>
    public interface ICanNotGetStableState
    {
    }
}
