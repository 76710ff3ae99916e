/*
 * Base message that pairs a string key, which the derived messages take from MessageInventory,
 * with an untyped payload that receivers must cast.
 */
namespace Cal2.Wpf.ModuleBase.Messaging
{
    /// <summary>
    /// 消息基类
    /// </summary>
    public class MessageBase
    {
        #region Ctor
        /// <summary>
        /// This form leaves Key and Message null, so a subclass using it must set Key itself.
        /// </summary>
        public MessageBase()
        {
        }
        public MessageBase(string key, object message)
        {
            Key = key;
            Message = message;
        }
        #endregion

        #region Properties
        /// <summary>
        /// 消息标签
        /// </summary>
        public string Key
        {
            get;
            set;
        }

        /// <summary>
        /// 消息体
        /// </summary>
        public object Message
        {
            get;
            set;
        }
        #endregion
    }
}
