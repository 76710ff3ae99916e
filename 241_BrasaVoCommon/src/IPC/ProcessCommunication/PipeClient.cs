/*
 * Connects to a named pipe as a client and carries request and response messages over it in both
 * directions. Start connects within ConnectTimeoutMilliseconds and then launches ReadLoop on a
 * background task. SendMessageAsync needs that connection, so it must follow Start. Each outgoing
 * request gets a MessageID and a pending TaskCompletionSource in _PendingRequests, which ReadLoop
 * completes when a response with the same ID arrives. Incoming requests are raised through
 * MessageReceived, and any Response a handler sets is written back. Requests and replies share one
 * write lock, and Dispose stops the reader and cancels every pending request.
 */
using System;
using System.IO.Pipes;
using System.Threading;
using BrasaVo.Common.Utils;
using System.Threading.Tasks;
using System.Collections.Concurrent;

namespace BrasaVo.Common.IPC.ProcessCommunication
{
    public class PipeClient : IProcessCommunicationClient, IDisposable
    {
        const string COMM_TYPE = "C";
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>
        /// Used only by Start as the wait limit for Connect; 5000 ms by default.
        /// </summary>
        public int ConnectTimeoutMilliseconds
        {
            get;
            set;
        } = 5000;

        /// <summary>
        /// Requests awaiting a reply, keyed by MessageID; entries leave through ReadLoop on a
        /// matching response, the cancel callback, the finally block of SendMessageAsync, or
        /// Dispose.
        /// </summary>
        private readonly ConcurrentDictionary<string, TaskCompletionSource<ProcessResponseMessage>> _PendingRequests = new ConcurrentDictionary<string, TaskCompletionSource<ProcessResponseMessage>>();

        private readonly string _ServerName;
        private readonly ProcessMessageInfo _MessageInfo;
        private readonly string _PipeName;
        private NamedPipeClientStream _Stream;
        private CancellationTokenSource _ReadMessageCts;
        private Task _ReadTask;
        private readonly object _WriteLock = new object();
        public PipeClient(string serverName, ProcessMessageInfo messageInfo)
        {
            // A null or empty server name falls back to ".", the local machine.
            this._ServerName = string.IsNullOrEmpty(serverName) ? "." : serverName;
            this._MessageInfo = messageInfo ?? throw new ArgumentNullException(nameof(messageInfo));
            // Kept only for log text; Start derives the pipe name again from _MessageInfo.
            this._PipeName = this._MessageInfo.ToQueueName();
        }

        public void Start()
        {
            // Calling Start on a live connection tears it down first, so requests still pending on
            // the old connection are cancelled.
            if (this._Stream != null && this._Stream.IsConnected)
            {
                this.Stop();
            }
            var pipeName = this._MessageInfo.ToQueueName();
            this._Stream = new NamedPipeClientStream(this._ServerName, pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);

            try
            {
                this._Stream.Connect(this.ConnectTimeoutMilliseconds);
            }
            catch (TimeoutException)
            {
                // The stream created above stays assigned but unconnected, so SendMessageAsync
                // keeps rejecting calls.
                throw new TimeoutException($"Failed to connect to pipe {pipeName} on {this._ServerName}");
            }

            this._ReadMessageCts = new CancellationTokenSource();
            // The reader starts only after a successful Connect, and its token lets Dispose stop
            // it.
            this._ReadTask = TaskEx.Run(() => this.ReadLoop(this._ReadMessageCts.Token));
        }

        public void Stop()
        {
            this.Dispose();
        }

        /// <summary>
        /// Resolves when ReadLoop gets a response with the same MessageID. For example, with a 5 s
        /// timeout and no reply, timeoutCts fires after 5 s, the callback cancels tcs, and awaiting
        /// it throws an OperationCanceledException through the catch block.
        /// </summary>
        public async Task<ProcessResponseMessage> SendMessageAsync(ProcessRequestMessage message, TimeSpan timeout, CancellationToken cancellationToken)
        {
            if (this._Stream == null || !this._Stream.IsConnected)
            {
                throw new InvalidOperationException("Client is not connected");
            }

            if (message == null)
            {
                throw new ArgumentException("message is required", nameof(message));
            }

            if (message.MessageInfo == null)
            {
                message.MessageInfo = new ProcessMessageInfo();
            }

            // 设置消息目标
            message.MessageInfo.ToSessionID = this._MessageInfo.ToSessionID;
            // An ID the caller already set is kept and the response is matched on it; otherwise a
            // new GUID is used.
            if (string.IsNullOrEmpty(message.MessageInfo.MessageID))
            {
                message.MessageInfo.MessageID = Guid.NewGuid().ToString();
            }
            var id = message.MessageInfo.MessageID;
            // Checked before the request is registered, so an already-cancelled call leaves
            // nothing pending.
            cancellationToken.ThrowIfCancellationRequested();
            var tcs = new TaskCompletionSource<ProcessResponseMessage>();
            this._PendingRequests.TryAdd(id, tcs);

            CancellationTokenSource timeoutCts = null;
            CancellationTokenSource linkedCts = null;
            CancellationTokenRegistration registration = default(CancellationTokenRegistration);
            try
            {
                //设置超时
                timeoutCts = new CancellationTokenSource();
                // Either the caller's token or the timeout cancels the linked token.
                linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutCts.Token);
                registration = linkedCts.Token.Register(() =>
                {
                    if (!tcs.Task.IsCompleted)
                    {
                        if (tcs.TrySetCanceled())
                        {
                            this._PendingRequests.TryRemove(id, out _);
                        }
                    }
                });

                // A timeout of -1 ms means no timeout; other negative values make CancelAfter
                // throw.
                timeoutCts.CancelAfter(timeout);
                var data = BinarySerializationHelper.Serialize(message);
                await TaskEx.Run(() =>
                {
                    linkedCts.Token.ThrowIfCancellationRequested();
                    // Stops the write if the client was disposed after the connection check above.
                    this._ReadMessageCts.Token.ThrowIfCancellationRequested();
                    LogHelper.WriteLog($"[{COMM_TYPE}]管道[{this._PipeName}]发送请求开始。内容Length={data.Length}");
                    this.WriteMessageLocked(data);
                    LogHelper.WriteLog($"[{COMM_TYPE}]管道[{this._PipeName}]发送请求结束。");
                }, linkedCts.Token);

                // Completed by ReadLoop's TrySetResult, by the cancel callback above, or by
                // Dispose.
                return await tcs.Task;
            }
            catch (Exception ex)
            {
                // Serialization or write failures fault the pending task before being rethrown to
                // the caller.
                if (!tcs.Task.IsCompleted)
                {
                    tcs.TrySetException(ex);
                }
                throw;
            }
            finally
            {
                registration.Dispose();
                if (linkedCts != null)
                {
                    linkedCts.Dispose();
                }
                if (timeoutCts != null)
                {
                    timeoutCts.Dispose();
                }
                // Runs on every outcome, so a response arriving after a timeout finds no entry.
                this._PendingRequests.TryRemove(id, out _);
            }
        }

        /// <summary>
        /// 向管道写入消息
        /// </summary>
        /// <param name="data"></param>
        private void WriteMessageLocked(byte[] data)
        {
            // Requests and replies use one lock, so messages written from different threads do not
            // interleave on the stream.
            lock (this._WriteLock)
            {
                this._Stream.WriteMessage(data);
            }
        }

        /// <summary>
        /// 回复消息
        /// </summary>
        /// <param name="message"></param>
        public async void ReplyMessageAsync(ProcessResponseMessage message, TimeSpan timeout, CancellationToken cancellationToken)
        {
            // Not-connected, serialization and write errors are all swallowed, and the caller gets
            // no result back.
            try
            {
                if (this._Stream == null || !this._Stream.IsConnected)
                {
                    throw new InvalidOperationException("Client is not connected");
                }
                var data = BinarySerializationHelper.Serialize(message);
                await TaskEx.Run(() => this.WriteMessageLocked(data), cancellationToken);
            }
            catch (Exception)
            {
            }
        }

        private async Task ReadLoop(CancellationToken token)
        {
            try
            {
                // Ends on cancellation, when Dispose clears the stream, or when the pipe
                // disconnects.
                while (!token.IsCancellationRequested && this._Stream != null && this._Stream.IsConnected)
                {
                    byte[] data = null;
                    try
                    {
                        // Any read failure, cancellation included, is treated as a disconnect.
                        data = await TaskEx.Run(() => this._Stream.ReadMessage(), token);
                    }
                    catch (Exception)
                    {
                        // 管道断开连接
                        break;
                    }

                    if (data != null && data.Length > 0)
                    {
                        // Deserialized as object, so the runtime type decides whether it is
                        // handled as a request or a response.
                        var message = BinarySerializationHelper.Deserialize<object>(data);

                        // 检查消息类型
                        if (message is ProcessRequestMessage reqMsg)
                        {
                            // 触发事件
                            var eventArgs = new MessageReceivedEventArgs(reqMsg);
                            LogHelper.WriteLog($"[C]管道[{this._PipeName}]接收请求开始。内容={(reqMsg?.Data as UserPluginMessagePackageData)?.FileContentText}");
                            // Handlers run on the reader's task; a reply is written back only if a
                            // handler sets a Response with non-null Data.
                            MessageReceived?.Invoke(this, eventArgs);
                            if (eventArgs.Response?.Data != null)
                            {
                                LogHelper.WriteLog($"[C]管道[{this._PipeName}]回复请求开始。内容={(eventArgs.Response?.Data as UserPluginMessagePackageData)?.FileContentText}");
                                // Not awaited, so the loop goes on reading while the reply is
                                // written, and the log line below may come before the write.
                                this.ReplyMessageAsync(eventArgs.Response, TimeSpan.FromMilliseconds(-1), CancellationToken.None);
                                LogHelper.WriteLog($"[C]管道[{this._PipeName}]回复请求结束。");
                            }
                            LogHelper.WriteLog($"[C]管道[{this._PipeName}]接收请求结束。");
                        }
                        else if (message is ProcessResponseMessage respMsg)
                        {

                            if (respMsg.MessageInfo != null && !string.IsNullOrEmpty(respMsg.MessageInfo.MessageID))
                            {
                                // Responses with no pending entry, such as late ones after a
                                // timeout, are ignored.
                                if (this._PendingRequests.TryRemove(respMsg.MessageInfo.MessageID, out var tcs))
                                {
                                    LogHelper.WriteLog($"[C]管道[{this._PipeName}]接收响应开始。内容={(respMsg?.Data as UserPluginMessagePackageData)?.FileContentText}");

                                    tcs.TrySetResult(respMsg);
                                    LogHelper.WriteLog($"[C]管道[{this._PipeName}]接收响应结束。");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // 其他异常
            }
            finally
            {
                // A loop ended by Dispose has a cancelled token and skips Stop; a loop ended by a
                // broken pipe or another error disposes the client itself.
                if (!token.IsCancellationRequested)
                {
                    this.Stop();
                }
            }
        }

        /// <summary>
        /// Safe to call again: a later call finds a null stream and an empty dictionary. The token
        /// source is cancelled but not replaced, and Start creates a new one.
        /// </summary>
        public void Dispose()
        {
            this._ReadMessageCts?.Cancel();
            this._Stream?.Dispose();
            this._Stream = null;

            // 把未完成的请求都set为失败
            foreach (var i in this._PendingRequests.Values)
            {
                // Callers still awaiting SendMessageAsync then get an OperationCanceledException.
                i.TrySetCanceled();
            }
            this._PendingRequests.Clear();
        }
    }
}
