namespace Cal2.Wpf.ModuleBase.Messaging
{
    /// <summary>
    /// 搜索未审批的记录的消息
    /// </summary>
    public class SearchUnapprovedDataMessage
    {
        /// <summary>
        /// SearchUnapprovedDataMessage 构造函数
        /// </summary>
        public SearchUnapprovedDataMessage()
        {
        } 
    }
}
