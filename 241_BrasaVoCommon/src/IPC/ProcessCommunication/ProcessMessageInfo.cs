/*
 * Addressing header for IPC messages: app names at each end, session IDs and a message ID, with
 * helpers that derive a queue name and the header for a reply.
 */
using System;

namespace BrasaVo.Common.IPC.ProcessCommunication
{
    [Serializable]
    public class ProcessMessageInfo
    {
        /// <summary>
        /// Values used for From and To, naming the two ends of the channel.
        /// </summary>
        public const string APP_ACAL = "ACal";
        public const string APP_USERPLUGIN = "UserPlugin";

        /// <summary>
        /// 消息ID
        /// </summary>
        public string MessageID { get; set; }
        /// <summary>
        /// ACal/UserPlugin
        /// </summary>
        public string From { get; set; }
        /// <summary>
        /// ACal/UserPlugin
        /// </summary>
        public string To { get; set; }

        /// <summary>
        /// 来自谁的Session，发出去的会话ID,发送消息初试化时为null
        /// </summary>
        public string FromSessionID { get; set; }
        /// <summary>
        /// 发往谁的Session，发送到远程端的会话ID
        /// </summary>
        public string ToSessionID { get; set; }

        /// <summary>
        /// 生成ToQueue的名字
        /// </summary>
        public string ToQueueName()
        {
            // Example: From "ACal", To "UserPlugin", ToSessionID "s1" gives
            // "FromACalToUserPluginSessionIDs1"; null parts concatenate as empty text.
            return "From" + From + "To" + To + "SessionID" + ToSessionID;
        }

        /// <summary>
        /// 创建返回消息体
        /// </summary>
        /// <returns></returns>
        public ProcessMessageInfo CreateReplyProcessMessageInfo()
        {
            // Swaps From and To and keeps MessageID, linking reply to request; ToSessionID is
            // copied unchanged and FromSessionID stays null.
            return new ProcessMessageInfo
            {
                MessageID = this.MessageID,
                From = this.To,
                To = this.From,
                ToSessionID = this.ToSessionID,
            };
        }
    }
}
