/*
 * Contract for the server side of the channel: besides start, stop and a message event, it reports
 * sessions connecting and disconnecting and sends requests to one chosen session.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrasaVo.Common.IPC.ProcessCommunication
{
    /// <summary>
    /// 进程间通讯服务端接口
    /// </summary>
    public interface IProcessCommunicationServer
    {
        /// <summary>
        /// 通信方式
        /// </summary>
        CommunicationType CommunicationType { get; }

        /// <summary>
        /// 开启服务，对于命名管道模式，开启监听，对于线程模式，没有启动动作
        /// </summary>
        void Start();

        /// <summary>
        /// 停止服务，对于命名管道模式，关闭监听，对于线程模式，没有停止动作
        /// </summary>
        void Stop();

        /// <summary>
        /// Sends to the client identified by sessionId; the task completes with that client's
        /// response.
        /// </summary>
        Task<ProcessResponseMessage> SendMessageAsync(string sessionId, ProcessRequestMessage message, TimeSpan timeout, CancellationToken cancellationToken);

        /// <summary>
        /// 消息接收事件
        /// </summary>
        event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>
        /// Raised when a client session is established, carrying its ID and connect time.
        /// </summary>
        event EventHandler<SessionConnectedEventArgs> SessionConnected;

        /// <summary>
        /// Raised when a session ends, with its ID, a reason text and the time.
        /// </summary>
        event EventHandler<SessionDisconnectedEventArgs> SessionDisconnected;
    }
}
