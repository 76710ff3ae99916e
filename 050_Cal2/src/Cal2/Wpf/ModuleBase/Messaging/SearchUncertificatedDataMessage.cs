using Cal2.Wpf.CommonResx;

namespace Cal2.Wpf.ModuleBase.Messaging
{
    /// <summary>
    /// 搜索未发布证书的记录的消息
    /// </summary>
    public class SearchUncertificatedDataMessage
    {
        /// <summary>
        /// SearchUncertificatedDataMessage 构造函数
        /// </summary>
        public SearchUncertificatedDataMessage()
        {
        }

    }
}
