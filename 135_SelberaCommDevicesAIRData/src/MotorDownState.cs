namespace Selbera.Comm.Devices.AIR.Data
{
    /// <summary>
    /// 电机下降状态
    /// </summary>
    public enum MotorDownState
    {
        /// <summary>
        /// 停止
        /// </summary>
        Stopped,
        /// <summary>
        /// 下降中
        /// </summary>
        Downing,
        /// <summary>
        /// 未知
        /// </summary>
        Unknown,
    }
}
