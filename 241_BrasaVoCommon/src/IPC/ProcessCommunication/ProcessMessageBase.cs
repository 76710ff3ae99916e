using System;

namespace BrasaVo.Common.IPC.ProcessCommunication
{
    /// <summary>
    /// 消息体内容
    /// </summary>
    [Serializable]
    public class ProcessMessageBase
    {
        /// <summary>
        /// 发送消息描述信息
        /// </summary>
        public ProcessMessageInfo MessageInfo { set; get; }

        /// <summary>
        /// 发送具体业务参数消息作为消息主体
        /// </summary>
        public object Data { set; get; }
    }

    /// <summary>
    /// 消息体内容
    /// </summary>
    [Serializable]
    public class ProcessRequestMessage : ProcessMessageBase
    {
        //默认构造函数必须有
    }

    /// <summary>
    /// Reply to a request. Both classes are marked Serializable so they can cross the process
    /// boundary.
    /// </summary>
    [Serializable]
    public class ProcessResponseMessage : ProcessMessageBase
    {
        /// <summary>
        /// 响应消息时请求的相关信息，最好在客户端判断下，因为请求异常了，也会收到
        /// </summary>
        public ProcessRequestMessage RequestMessage { get; set; }
    }
}
