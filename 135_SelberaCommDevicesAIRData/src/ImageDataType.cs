namespace Selbera.Comm.Devices.AIR.Data
{
    /// <summary>
    /// 图片数据类型
    /// </summary>
    public enum ImageDataType
    {
        /// <summary>
        /// 预览
        /// </summary>
        Preview,
        /// <summary>
        /// 解析
        /// </summary>
        Analysis,
    }
}
