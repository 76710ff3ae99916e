namespace Cal2.Device.Base
{
    /// <summary>
    /// 裝置命令格式
    /// </summary>
    public enum DeviceCommandFormat
    {
        /// <summary>
        /// 文字格式
        /// </summary>
        Text = 0,

        /// <summary>
        /// 十六進位格式
        /// </summary>
        Hex=1
    }
}
