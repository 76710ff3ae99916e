/*
 * Runs a named-pipe server that accepts many clients on one pipe name, treats each client as a
 * session keyed by the sender's session ID, and exchanges serialized request and response messages
 * with it. Start launches a background accept loop that creates a fresh server instance for each
 * client and hands the connected stream to a PipeServerConnection, whose read loop deserializes
 * incoming messages. The first request carrying message info registers the session in the shared
 * connection map and raises SessionConnected. Every request then goes to the MessageReceived
 * handlers, and any response they set is written back. Outbound requests from SendMessageAsync are
 * matched to their replies by message ID, and a connection tears itself down when its read loop
 * ends.
 */
using BrasaVo.Common.Utils;
using System;
using System.Collections.Concurrent;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

namespace BrasaVo.Common.IPC.ProcessCommunication
{
    public class PipeServer : IProcessCommunicationServer
    {

        /// <summary>
        /// Maps each session ID to its live connection. Only OnSessionConnected adds entries;
        /// OnSessionDisconnected or Stop removes them. A second connection reporting an already
        /// registered ID is not added, so SendMessageAsync keeps reaching the first one.
        /// </summary>
        private readonly ConcurrentDictionary<string, PipeServerConnection> _Connections = new ConcurrentDictionary<string, PipeServerConnection>();

        private readonly ProcessMessageInfo _MessageInfo;

        /// <summary>
        /// Every server instance listens on this one name, derived once in the constructor from the
        /// message info.
        /// </summary>
        private readonly string _PipeName;

        private CancellationTokenSource _AcceptConnectionCts;

        private Task _AcceptTask;

        /// <summary>
        /// Makes repeated Start or Stop calls return early, and is also checked by the accept loop
        /// on every pass.
        /// </summary>
        private bool _IsRunning;
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public event EventHandler<SessionConnectedEventArgs> SessionConnected;

        public event EventHandler<SessionDisconnectedEventArgs> SessionDisconnected;

        public CommunicationType CommunicationType => CommunicationType.Default;

        public PipeServer(ProcessMessageInfo messageInfo)
        {
            // A null message info is rejected here because the pipe name is derived from it on the
            // next line.
            _MessageInfo = messageInfo ?? throw new ArgumentNullException(nameof(messageInfo));
            _PipeName = _MessageInfo.ToQueueName();
        }

        public void Start()
        {
            if (_IsRunning)
            {
                return;
            }
            _IsRunning = true;
            // Each Start creates a new source, so a restart after Stop runs with an uncancelled
            // token.
            _AcceptConnectionCts = new CancellationTokenSource();
            _AcceptTask = TaskEx.Run(() => AcceptConnectionsLoop(_AcceptConnectionCts.Token));
        }

        public void Stop()
        {
            if (!_IsRunning)
            {
                return;
            }
            _IsRunning = false;
            // Cancelling disposes the server instance currently waiting for a client, through the
            // registration in AcceptConnectionsLoop, which ends that wait and breaks the loop.
            _AcceptConnectionCts?.Cancel();

            // Values returns a snapshot, so removals made by each Dispose (which unregisters the
            // session and raises SessionDisconnected) do not disturb this enumeration.
            foreach (PipeServerConnection connection in _Connections.Values)
            {
                connection.Dispose();
            }
            _Connections.Clear();
        }
        /// <summary>
        /// Looks up the connection registered under sessionId and awaits its round trip. A null or
        /// empty ID throws ArgumentException. An ID with no registered session throws
        /// InvalidOperationException, for example before the client's first request arrives or
        /// after it has disconnected.
        /// </summary>
        public async Task<ProcessResponseMessage> SendMessageAsync(string sessionId, ProcessRequestMessage message, TimeSpan timeout, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(sessionId))
            {
                throw new ArgumentException(@"SessionId is required", nameof(sessionId));
            }

            if (_Connections.TryGetValue(sessionId, out PipeServerConnection connection))
            {
                ProcessResponseMessage responseMessage = await connection.SendMessageAsync
                (
                    message,
                    timeout,
                    cancellationToken
                );
                return responseMessage;
            }
            else
            {
                throw new InvalidOperationException($"Session {sessionId} not connected");
            }
        }
        private async Task AcceptConnectionsLoop(CancellationToken token)
        {
            NamedPipeServerStream pipeServer = null;
            Task connectionTask = null;
            string pipeName = null;
            PipeServerConnection pipeServerConnection = null;

            OperationCanceledException asyncExceptionToken = null;
            Exception asyncException = null;
            // Each pass serves exactly one client: it creates an instance, waits for a connection,
            // hands the stream off, then loops back for the next client.
            while (!token.IsCancellationRequested && _IsRunning)
            {
                try
                {
                    pipeName = _PipeName;
                    // MaxAllowedServerInstances allows a new instance with the same name while
                    // earlier ones are still owned by active connections. The asynchronous option
                    // is what the Begin/End wait below uses.
                    pipeServer = new NamedPipeServerStream(
                            pipeName,
                            PipeDirection.InOut,
                            NamedPipeServerStream.MaxAllowedServerInstances,
                            PipeTransmissionMode.Byte,
                            PipeOptions.Asynchronous
                        );
                    connectionTask = Task.Factory.FromAsync(pipeServer.BeginWaitForConnection, pipeServer.EndWaitForConnection, null);
                    // Captured in its own local so the cancellation callback disposes this
                    // particular instance, not whatever pipeServer refers to on a later pass.
                    NamedPipeServerStream waitingServer = pipeServer;
                    // The wait takes no token itself. Disposing the instance on cancellation is
                    // what makes the await finish, and the catch blocks then turn its exception
                    // into a break.
                    using (token.Register(() => waitingServer.Dispose()))
                    {
                        await connectionTask;
                    }
                    // Covers a client that connects just as cancellation arrives; that stream has
                    // already been disposed by the registration, so it is not wrapped.
                    token.ThrowIfCancellationRequested();
                    pipeServerConnection = new PipeServerConnection(pipeServer, this);
                    pipeServerConnection.Start();

                    // Ownership of the stream passes to the connection here, and the loop keeps no
                    // reference to it.
                    pipeServer = null;
                    pipeName = null;
                    pipeServerConnection = null;
                }
                catch (OperationCanceledException ex1)
                {
                    asyncExceptionToken = ex1;
                    break;
                }
                catch (Exception ex2)
                {
                    // A failure caused by disposal on cancellation ends the loop instead of being
                    // retried.
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }
                    asyncException = ex2;
                }

                // Any other failure, such as being unable to create an instance, pauses one second
                // before the next attempt, so a persistent error does not spin.
                if (asyncException != null)
                {
                    await TaskEx.Delay(1000, token);
                    asyncException = null;
                }
            }
        }

        /// <summary>
        /// Owns one connected client stream. It reads messages in a loop, passes requests to the
        /// server, and completes its own pending outbound requests when their responses arrive.
        /// </summary>
        private class PipeServerConnection : IDisposable
        {
            private readonly CancellationTokenSource _ReadMessageCts = new CancellationTokenSource();
            private readonly NamedPipeServerStream _Stream;

            private readonly PipeServer _Server;

            private readonly string _PipeName;

            /// <summary>
            /// Holds outbound requests awaiting a reply, keyed by message ID. Entries are removed
            /// when the response arrives, on cancellation or timeout, in SendMessageAsync's
            /// finally, or all at once by Dispose.
            /// </summary>
            private readonly ConcurrentDictionary<string, TaskCompletionSource<ProcessResponseMessage>> _PendingRequests = new ConcurrentDictionary<string, TaskCompletionSource<ProcessResponseMessage>>();

            /// <summary>
            /// Stays null until the first request with message info arrives, and is set only that
            /// once. SendMessageAsync and Dispose both read it.
            /// </summary>
            private string _SessionId;

            /// <summary>
            /// Serializes writes, so replies from the read loop and concurrent SendMessageAsync
            /// calls never interleave their frames on the stream.
            /// </summary>
            private readonly object _WriteLock = new object();

            private Task _ReadTask;

            private const string COMM_TYPE = "S";

            public PipeServerConnection(NamedPipeServerStream stream, PipeServer server)
            {
                _Stream = stream;
                _Server = server;
                _PipeName = server._PipeName;
            }
            public void Start()
            {
                _ReadTask = TaskEx.Run(ReadLoop);
            }

            private async Task ReadLoop()
            {
                try
                {
                    // The loop ends when Dispose cancels, when the client disconnects, or when
                    // reading or deserializing throws.
                    while (!_ReadMessageCts.IsCancellationRequested && _Stream.IsConnected)
                    {
                        // The token only keeps the blocking read from starting once cancelled; it
                        // does not interrupt a read that is already running.
                        byte[] data = await TaskEx.Run(() => StreamVisitor.ReadMessage(_Stream), _ReadMessageCts.Token);

                        // Null or empty data is skipped, and the loop simply reads again.
                        if (data != null && data.Length > 0)
                        {
                            object message = BinarySerializationHelper.Deserialize<object>(data);
                            if (message is ProcessRequestMessage request)
                            {
                                // Requests without message info that arrive before this point are
                                // still dispatched, but they leave the session unregistered.
                                if (_SessionId == null && request.MessageInfo != null)
                                {
                                    _SessionId = request.MessageInfo.FromSessionID;
                                    LogHelper.WriteLog($"[S]管道[{_PipeName}]会话连接开始。_SessionId={_SessionId}, 内容={(request?.Data as UserPluginMessagePackageData)?.FileContentText}");
                                    _Server.OnSessionConnected(_SessionId, this, request);
                                    LogHelper.WriteLog($"[S]管道[{_PipeName}]会话连接结束。");
                                }
                                MessageReceivedEventArgs args = new MessageReceivedEventArgs(request);

                                LogHelper.WriteLog($"[S]管道[{_PipeName}]接收请求开始。内容={(request?.Data as UserPluginMessagePackageData)?.FileContentText}");
                                // Handlers run synchronously on this loop and may set
                                // args.Response. No further message is read until they return.
                                _Server.OnMessageReceived(args);
                                if (args.Response?.Data != null)
                                {
                                    LogHelper.WriteLog($"[S]管道[{_PipeName}]回复请求开始。内容={(args.Response?.Data as UserPluginMessagePackageData)?.FileContentText}");
                                    // A timeout of -1 ms means no limit. The call is not awaited,
                                    // so reading resumes while the write waits for the lock.
                                    ReplyMessageAsync(args.Response, TimeSpan.FromMilliseconds(-1), CancellationToken.None);
                                    LogHelper.WriteLog($"[S]管道[{_PipeName}]回复请求结束。");
                                }
                                LogHelper.WriteLog($"[S]管道[{_PipeName}]接收请求结束。");
                            }
                            else if (message is ProcessResponseMessage response)
                            {
                                // Responses without a message ID, or whose ID is no longer pending
                                // because it already timed out or was cancelled, are dropped.
                                if (response.MessageInfo != null && !string.IsNullOrEmpty(response.MessageInfo.MessageID))
                                {
                                    if (_PendingRequests.TryRemove(response.MessageInfo.MessageID, out TaskCompletionSource<ProcessResponseMessage> tcs))
                                    {
                                        LogHelper.WriteLog($"[S]管道[{_PipeName}]接收响应开始。内容={(response?.Data as UserPluginMessagePackageData)?.FileContentText}");
                                        tcs.TrySetResult(response);
                                        LogHelper.WriteLog($"[S]管道[{_PipeName}]接收响应结束。");
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                }
                finally
                {
                    // Every exit from the loop, including one caused by an exception, disposes the
                    // connection, which unregisters its session.
                    Dispose();
                }
            }

            /// <summary>
            /// Sends a request and waits for the response with the same message ID, which ReadLoop
            /// delivers. For example, with a 5 s timeout and no reply, the linked token fires after
            /// 5 s, the completion is cancelled, and the await throws TaskCanceledException.
            /// </summary>
            public async Task<ProcessResponseMessage> SendMessageAsync(ProcessRequestMessage message, TimeSpan timeout, CancellationToken cancellationToken)
            {
                if (_Stream == null || !_Stream.IsConnected)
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
                // Overwrites any caller-set destination with this connection's session ID. That ID
                // is still null if no request has registered a session yet.
                message.MessageInfo.ToSessionID = _SessionId;
                if (string.IsNullOrEmpty(message.MessageInfo.MessageID))
                {
                    message.MessageInfo.MessageID = Guid.NewGuid().ToString();
                }
                string messageId = message.MessageInfo.MessageID;

                cancellationToken.ThrowIfCancellationRequested();
                TaskCompletionSource<ProcessResponseMessage> tcs = new TaskCompletionSource<ProcessResponseMessage>();
                // Registered before the write, so a fast response always finds an entry to
                // complete.
                _PendingRequests.TryAdd(messageId, tcs);

                CancellationTokenSource timeoutCts = null;
                CancellationTokenSource linkedCts = null;
                IDisposable linkedTokenRegistration = null;
                try
                {
                    timeoutCts = new CancellationTokenSource();
                    linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutCts.Token);
                    // Either caller cancellation or the timeout cancels the completion and removes
                    // its entry, which makes the await on the completion below throw.
                    linkedTokenRegistration = linkedCts.Token.Register(() =>
                    {
                        if (!tcs.Task.IsCompleted)
                        {
                            if (tcs.TrySetCanceled())
                            {
                                _PendingRequests.TryRemove(messageId, out _);
                            }
                        }
                    });
                    // A timeout of -1 ms means no timeout. Any other negative value throws, and
                    // that exception goes through the catch below.
                    timeoutCts.CancelAfter(timeout);
                    byte[] data = BinarySerializationHelper.Serialize(message);
                    // These checks skip the write if the request was already cancelled or the
                    // connection has begun shutting down.
                    await TaskEx.Run(() =>
                    {
                        linkedCts.Token.ThrowIfCancellationRequested();
                        _ReadMessageCts.Token.ThrowIfCancellationRequested();
                        LogHelper.WriteLog($"[{COMM_TYPE}]管道[{_PipeName}]发送请求开始。内容Length={data.Length}");
                        WriteMessageLocked(data);
                        LogHelper.WriteLog($"[S]管道[{_PipeName}]发送请求结束。");
                    }, linkedCts.Token);
                    ProcessResponseMessage response = await tcs.Task.ConfigureAwait(false);
                    return response;
                }
                catch (Exception ex)
                {
                    // A write error or cancellation faults the completion if it is still open, and
                    // the exception is then rethrown to the caller.
                    if (!tcs.Task.IsCompleted)
                    {
                        tcs.TrySetException(ex);
                    }
                    throw;
                }
                finally
                {
                    if (linkedTokenRegistration != null)
                    {
                        linkedTokenRegistration.Dispose();
                    }

                    if (linkedCts != null)
                    {
                        linkedCts.Dispose();
                    }

                    if (timeoutCts != null)
                    {
                        timeoutCts.Dispose();
                    }

                    // Removes the entry on every path: completed by a response, cancelled, or
                    // failed.
                    _PendingRequests.TryRemove(messageId, out TaskCompletionSource<ProcessResponseMessage> _);
                }
            }

            /// <summary>
            /// Every write to the stream, whether a request or a reply, goes through this lock.
            /// </summary>
            private void WriteMessageLocked(byte[] data)
            {
                lock (_WriteLock)
                {
                    StreamVisitor.WriteMessage(_Stream, data);
                }
            }
            /// <summary>
            /// Writes a reply without the caller waiting on it. Any exception, including one for a
            /// disconnected stream, is caught here and not reported.
            /// </summary>
            public async void ReplyMessageAsync(ProcessResponseMessage message, TimeSpan timeout, CancellationToken cancellationToken)
            {
                try
                {
                    if (_Stream == null || !_Stream.IsConnected)
                    {
                        throw new InvalidOperationException("Stream is not connected");
                    }
                    byte[] data = BinarySerializationHelper.Serialize(message);
                    await TaskEx.Run(() => WriteMessageLocked(data), cancellationToken);
                }
                catch (Exception ex)
                {
                }
            }
            /// <summary>
            /// This can run twice for one connection, once from Stop and once from the read loop's
            /// finally. The second run raises no second SessionDisconnected, because the server
            /// only raises it while the entry is still present.
            /// </summary>
            public void Dispose()
            {
                // Cancelling first stops the read loop and any not-yet-started writes before the
                // stream goes away.
                _ReadMessageCts.Cancel();
                _Stream?.Dispose();

                if (_SessionId != null)
                {
                    LogHelper.WriteLog($"[S]管道[{_PipeName}]会话断开开始。_SessionId={_SessionId}");
                    _Server.OnSessionDisconnected(_SessionId);
                    LogHelper.WriteLog($"[S]管道[{_PipeName}]会话断开结束。");
                }

                // Anyone still awaiting a response in SendMessageAsync sees cancellation.
                foreach (TaskCompletionSource<ProcessResponseMessage> tcs in _PendingRequests.Values)
                {
                    tcs.TrySetCanceled();
                }
                _PendingRequests.Clear();
            }
        }

        /// <summary>
        /// Empty IDs are ignored. SessionConnected is raised only when the ID is newly added; a
        /// duplicate ID leaves the earlier connection registered and raises no event.
        /// </summary>
        private void OnSessionConnected(string sessionId, PipeServerConnection connection, ProcessRequestMessage requestMessage)
        {
            if (string.IsNullOrEmpty(sessionId)) return;

            if (_Connections.TryAdd(sessionId, connection))
            {
                SessionConnected?.Invoke(this, new SessionConnectedEventArgs
                {
                    SessionId = sessionId,
                    ConnectedTime = DateTime.Now,
                    RequestMessage = requestMessage,
                    ProcessMessageInfo = requestMessage.MessageInfo,
                });
            }
        }
        private void OnSessionDisconnected(string sessionId)
        {
            if (string.IsNullOrEmpty(sessionId)) return;
            // The removal succeeds only once per registered ID, so SessionDisconnected is raised
            // at most once for each registration.
            if (_Connections.TryRemove(sessionId, out PipeServerConnection conn))
            {
                SessionDisconnected?.Invoke(this, new SessionDisconnectedEventArgs
                {
                    SessionId = sessionId,
                    DisconnectedTime = DateTime.Now,
                    Reason = "Connection closed"
                });
            }
        }
        /// <summary>
        /// Handlers run on the read-loop thread of the connection that received the message.
        /// </summary>
        private void OnMessageReceived(MessageReceivedEventArgs args)
        {
            MessageReceived?.Invoke(this, args);
        }
    }
}
