namespace Selbera.Comm.Devices.AIR.Data
{
    /// <summary>
    /// 风扇状态
    /// </summary>
    public enum FanState
    {
        /// <summary>
        /// 停止
        /// </summary>
        Stopped,
        /// <summary>
        /// 运行
        /// </summary>
        Running,
        /// <summary>
        /// 未知
        /// </summary>
        Unknown,
    }
}
