using Cal2.Wpf.CommonResx;

namespace Cal2.Wpf.ModuleBase.Messaging
{
    /// <summary>
    /// 搜索未打印证书的记录的消息
    /// </summary>
    public class SearchUnprintedCertificateMessage
    {
        /// <summary>
        /// SearchUnprintedCertificateMessage 构造函数
        /// </summary>
        public SearchUnprintedCertificateMessage()
        {
        }

    }
}
