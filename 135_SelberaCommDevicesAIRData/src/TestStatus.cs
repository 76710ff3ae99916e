namespace Selbera.Comm.Devices.AIR.Data
{
    /// <summary>
    /// 测试状态
    /// </summary>
    public enum TestStatus
    {
        /// <summary>
        /// 停止测试
        /// </summary>
        Stopped,
        /// <summary>
        /// 启动中
        /// </summary>
        Starting,
        /// <summary>
        /// 正在测试
        /// </summary>
        Testing,
        /// <summary>
        /// 停止中
        /// </summary>
        Stopping,
        None = 4,
        PreviewTest = 5,
        EntryValueTest = 6,
        NoTestTask = 7,
    }
}
