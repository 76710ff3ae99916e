namespace Cal2.Device.CF10
{
    /// <summary>
    /// The test mode a multiplex channel switch is set to: resistance thermometers or
    /// thermocouples (the numbers the switches take, as SELVENO40011Cluster sends them).
    /// </summary>
    public enum MultiplexSwitchTestMode
    {
        RTD = 0,
        TC = 1,
    }
}
