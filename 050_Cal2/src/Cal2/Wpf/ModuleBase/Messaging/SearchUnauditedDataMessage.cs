namespace Cal2.Wpf.ModuleBase.Messaging
{
    /// <summary>
    /// 搜索未审核的记录的消息
    /// </summary>
    public class SearchUnauditedDataMessage
    {
        /// <summary>
        /// SearchUnauditedDataMessage 构造函数
        /// </summary>
        public SearchUnauditedDataMessage()
        {
        } 
    }
}
