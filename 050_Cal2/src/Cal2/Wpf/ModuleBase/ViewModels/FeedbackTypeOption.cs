namespace Cal2.Wpf.ModuleBase.ViewModels
{
    /// <summary>
    /// 已定义的反馈类型集合
    /// </summary>
    public sealed class FeedbackTypeOption
    {
        /// <summary>
        /// A parameterless constructor leaves DisplayName null.
        /// </summary>
        public FeedbackTypeOption()
        {
        }

        /// <summary>
        /// 按照已定义的反馈类型构造新的枚举
        /// </summary>
        /// <param name="value">定义的类型</param>
        /// <param name="displayName">反馈类型的描述名称</param>
        public FeedbackTypeOption(FeedbackType value, string displayName)
        {
            this.Value = value;
            // A null display name is stored as an empty string so bound text never shows null.
            this.DisplayName = displayName ?? string.Empty;
        }

        /// <summary>
        /// 获取或设置 反馈类型
        /// </summary>
        public FeedbackType Value { get; set; }

        /// <summary>
        /// 获取或设置 反馈类型的描述名称
        /// </summary>
        public string DisplayName { get; set; }
    }
}
