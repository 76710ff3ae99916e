/*
 * Wraps a process-communication server built from the config so callers can start or stop
 * listening, receive its events and send requests synchronously. The constructor creates the
 * server with sender "ACal", receiver "UserPlugin" and the config's session id. It also re-raises
 * the server's three events with this object as sender. Start and Stop must alternate, guarded by
 * a running flag. Each synchronous send fills in missing request details, runs the server's async
 * send through TaskEx.Run and blocks on its result.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace BrasaVo.Common.IPC.ProcessCommunication
{
    public class ACalProcessCommunication : IDisposable
    {
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;
        public event EventHandler<SessionConnectedEventArgs> SessionConnected;
        public event EventHandler<SessionDisconnectedEventArgs> SessionDisconnected;

        private IProcessCommunicationServer _ACalServer;
        /// <summary>
        /// Only Start and Stop read or change this flag; Dispose ignores it.
        /// </summary>
        private bool _IsRunning = false;
        /// <summary>
        /// Fallback used when a send is called with a zero timeout.
        /// </summary>
        private readonly TimeSpan _SendMessageTimeout;
        public ACalProcessCommunication(CommunicationConfig config)
        {
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }            
            var messageInfo = new ProcessMessageInfo()
            {
                From = "ACal",
                To = "UserPlugin",
                ToSessionID = config.SessionId,
            };
            _ACalServer = ProcessCommunicationConnection.CreateServer(config.Type, messageInfo);
            _SendMessageTimeout = config.Timeout;

            // Each handler passes the server's event args on unchanged, so subscribers see this
            // instance as the sender, not the inner server.
            _ACalServer.MessageReceived += (s, e) => 
            {
                MessageReceived?.Invoke(this, e);
            };
            _ACalServer.SessionConnected += (s, e) =>
            {
                SessionConnected?.Invoke(this, e);
            };
            _ACalServer.SessionDisconnected += (s, e) =>
            {
                SessionDisconnected?.Invoke(this, e);
            };
        }

        /// <summary>
        /// 开始监听等待消息
        /// </summary>
        public void Start()
        {
            if (_IsRunning)
            {
                throw new InvalidOperationException("ACalProcessCommunication is already running.");
            }
            _ACalServer.Start();
            _IsRunning = true;
        }
        /// <summary>
        /// 结束监听
        /// </summary>
        public void Stop()
        {
            if (!_IsRunning)
            {
                throw new InvalidOperationException("ACalProcessCommunication is not running.");
            }
            // The flag is cleared before the server stops, so if the server's Stop throws, this
            // object still counts as stopped and Start may be called again.
            _IsRunning = false;
            _ACalServer.Stop();
        }

        public ProcessResponseMessage SendMessageDataSync(string sessionId, object data, TimeSpan timeout, CancellationToken cancellationToken)
        {
            var requestMessage = new ProcessRequestMessage()
            {
                Data = data,
            };
            return SendMessageSync(sessionId, requestMessage, timeout, cancellationToken);
        }

        public ProcessResponseMessage SendMessageSync(string sessionId, ProcessRequestMessage requestMessage, TimeSpan timeout, CancellationToken cancellationToken)
        {
            if (requestMessage == null)
            {
                requestMessage = new ProcessRequestMessage();
            }            
            // A zero TimeSpan means the config timeout applies, so a caller cannot ask for an
            // actual zero timeout.
            if (timeout == default(TimeSpan))                
            {
                timeout = _SendMessageTimeout;
            }
            if (cancellationToken == default(CancellationToken))
            {
                cancellationToken = CancellationToken.None;
            }

            EnsureMessageInfoComplete(requestMessage);
            // The sessionId argument always overwrites any session id the caller put in the
            // message info.
            requestMessage.MessageInfo.ToSessionID = sessionId;
            
            try
            {
                Task<ProcessResponseMessage> task = TaskEx.Run(() => _ACalServer.SendMessageAsync(sessionId, requestMessage, timeout, cancellationToken));
                // Result blocks the calling thread until the server's send finishes; failures
                // arrive wrapped in AggregateException, and the catch rethrows the inner
                // exception.
                return task.Result;
            }
            catch (AggregateException ex)
            {
                // .Result一直包装异常,我们需要把真正的异常抛出来
                throw ex.InnerException ?? ex;
            }
        }

        /// <summary>
        /// Creates the message info if it is absent and fills only an empty From or To, so values
        /// the caller set are kept.
        /// </summary>
        private void EnsureMessageInfoComplete(ProcessRequestMessage requestMessage)
        {
            if (requestMessage.MessageInfo == null)
            {
                requestMessage.MessageInfo = new ProcessMessageInfo();
            }
            if (string.IsNullOrEmpty(requestMessage.MessageInfo.From))
            {
                requestMessage.MessageInfo.From = "ACal";
            }
            if (string.IsNullOrEmpty(requestMessage.MessageInfo.To))
            {
                requestMessage.MessageInfo.To = "UserPlugin";
            }
        }

        public void Dispose()
        {
            // Stops the server without checking the running flag, then disposes it when it
            // implements IDisposable.
            _ACalServer?.Stop();
            (_ACalServer as IDisposable)?.Dispose();
        }
    }
}
