/*
 * Contract for the client side of the inter-process channel: it is started and stopped explicitly,
 * raises MessageReceived for incoming requests, and sends requests whose tasks complete with the
 * peer's response.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrasaVo.Common.IPC.ProcessCommunication
{
    /// <summary>
    /// 进程间通讯客户端接口
    /// </summary>
    public interface IProcessCommunicationClient
    {
        void Start();

        void Stop();

        event EventHandler<MessageReceivedEventArgs> MessageReceived;

        Task<ProcessResponseMessage> SendMessageAsync(ProcessRequestMessage message, TimeSpan timeout, CancellationToken cancellationToken);

        void ReplyMessageAsync(ProcessResponseMessage message, TimeSpan timeout, CancellationToken cancellationToken);
    }
}
