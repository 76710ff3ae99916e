namespace Selbera.UserControls.Messages
{
    /// <summary>
    /// Value 0 means no button; the other values are fixed numbers, so keep them stable if results
    /// are stored or compared as integers.
    /// </summary>
    public enum MessageBoxResult
    {
        /// <summary>
        /// 没有按钮
        /// </summary>
        None = 0,
        /// <summary>
        /// 确定
        /// </summary>
        Ok = 1,
        /// <summary>
        /// 取消
        /// </summary>
        Cancel = 2,
        /// <summary>
        /// 是
        /// </summary>
        Yes = 3,
        /// <summary>
        /// 否
        /// </summary>
        No = 4,
        /// <summary>
        /// 重试
        /// </summary>
        Retry = 5,
        /// <summary>
        /// 忽略
        /// </summary>
        Ignore = 6,
        /// <summary>
        /// 继续
        /// </summary>
        Continue = 7,
        /// <summary>
        /// 停止
        /// </summary>
        Stop = 8,
        /// <summary>
        /// 退出
        /// </summary>
        Quit = 9,
        /// <summary>
        /// 等待
        /// </summary>
        Wait = 10,
        /// <summary>
        /// 终止
        /// </summary>
        Abort = 11
    }
    /// <summary>
    /// Receives the button the user chose; None when no button applies.
    /// </summary>
    public delegate void ShowCompletedCallback(MessageBoxResult result);
}
