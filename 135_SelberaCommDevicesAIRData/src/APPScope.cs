namespace Selbera.Comm.Devices.AIR.Data
{
    /// <summary>
    /// 状态环境
    /// </summary>
    public enum APPScope
    {
        /// <summary>
        /// 所有设置
        /// </summary>
        ALL,
        /// <summary>
        /// 校验页面的设置
        /// </summary>
        System,
        /// <summary>
        /// 主界面的设置
        /// </summary>
        User
    }
}
