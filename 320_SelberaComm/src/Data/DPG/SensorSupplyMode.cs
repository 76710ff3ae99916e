namespace Selbera.Comm.Data.DPG
{
    /// <summary>
    /// 上电模式
    /// </summary>
    public enum SensorSupplyMode:int
    {
        /// <summary>
        /// 间歇式
        /// </summary>
        Intermittence = 0,
        /// <summary>
        /// 连续式
        /// </summary>
        Continuation = 1,
    }
}
