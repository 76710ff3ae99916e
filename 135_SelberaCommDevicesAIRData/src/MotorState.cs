namespace Selbera.Comm.Devices.AIR.Data
{
    /// <summary>
    /// 电机状态
    /// </summary>
    public enum MotorState
    {
        /// <summary>
        /// 停止状态
        /// </summary>
        Stopped,
        /// <summary>
        /// 运行状态
        /// </summary>
        Running,
        /// <summary>
        /// 未知
        /// </summary>
        Unknown,
    }
}
