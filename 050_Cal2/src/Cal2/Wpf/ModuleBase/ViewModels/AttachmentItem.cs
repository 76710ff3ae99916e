namespace Cal2.Wpf.ModuleBase.ViewModels
{
    using System.Windows.Media;

    /// <summary>
    /// 附件实体
    /// </summary>
    public sealed class AttachmentItem
    {
        /// <summary>
        /// 获取或设置 附件名称
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 获取或设置 完整的附件路径
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// 获取或设置 附件是否是图片文件(当前设计下，只允许处理jpg格式的图片)
        /// </summary>
        public bool IsImage { get; set; }

        /// <summary>
        /// 获取或设置 图片源
        /// </summary>
        public ImageSource Image { get; set; }
    }
}
