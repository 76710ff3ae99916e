namespace Cal2.Wpf.ModuleBase.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// 在线反馈的内容
    /// </summary>
    public sealed class OnlineFeedbackInfo
    {
        /// <summary>
        /// Every string starts empty and the list starts empty, so consumers can read any field
        /// without a null check; the default type is FeatureRequest.
        /// </summary>
        public OnlineFeedbackInfo()
        {
            this.Description = string.Empty;
            this.AttachmentPath = string.Empty;
            this.AttachmentPaths = new List<string>();
            this.Reporter = string.Empty;
            this.Mobile = string.Empty;
            this.Email = string.Empty;
            this.ExtraInfo = string.Empty;
            this.FeedbackType = FeedbackType.FeatureRequest;
        }

        /// <summary>
        /// 获取或设置 反馈描述性信息
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 获取或设置 反馈附件路径
        /// </summary>
        public string AttachmentPath { get; set; }

        /// <summary>
        /// 获取或设置 系列化的附件路径列表
        /// </summary>
        public List<string> AttachmentPaths { get; set; }

        /// <summary>
        /// 获取或设置报告人员
        /// </summary>
        public string Reporter { get; set; }

        /// <summary>
        /// 获取或设置 联系电话
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// 获取或设置 电子邮箱
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// 获取或设置 额外信息
        /// </summary>
        public string ExtraInfo { get; set; }

        /// <summary>
        /// 获取或设置 反馈类型
        /// </summary>
        public FeedbackType FeedbackType { get; set; }

        /// <summary>
        /// 设置附加信息
        /// </summary>
        /// <param name="reporter">反馈用户</param>
        /// <param name="mobile">用户移动电话</param>
        /// <param name="email">邮箱地址</param>
        public void ApplyContact(string reporter, string mobile, string email)
        {
            // Null contact values are stored as empty strings, keeping the no-null rule of the
            // constructor.
            this.Reporter = reporter ?? string.Empty;
            this.Mobile = mobile ?? string.Empty;
            this.Email = email ?? string.Empty;
        }

        /// <summary>
        /// 根据路径列表设置附件
        /// </summary>
        /// <param name="attachmentPaths">附件路径列表</param>
        public void SetAttachmentPaths(IEnumerable<string> attachmentPaths)
        {
            // A null sequence becomes an empty list, and the input is copied, so later changes to
            // the caller's collection do not reach this object.
            this.AttachmentPaths = (attachmentPaths ?? Enumerable.Empty<string>()).ToList();
            // AttachmentPath always mirrors the list as one semicolon-joined string, e.g. "a.jpg"
            // and "b.jpg" give "a.jpg;b.jpg"; an empty list gives an empty string.
            this.AttachmentPath = string.Join(";", this.AttachmentPaths.ToArray());
        }
    }
}
