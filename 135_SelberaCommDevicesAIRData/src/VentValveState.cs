namespace Selbera.Comm.Devices.AIR.Data
{
    /// <summary>
    /// Close is value 0 and Unknown is last, unlike OpenCloseState where the unknown value is -1.
    /// </summary>
    public enum VentValveState
    {
        /// <summary>
        /// 关闭
        /// </summary>
        Close,
        /// <summary>
        /// 打开
        /// </summary>
        Open,
        /// <summary>
        /// 未知
        /// </summary>
        Unknown,
    }
}
