/*
 * Wraps an IPC client for the plugin side of the ACal channel. The constructor builds a client for
 * the configured transport, forwards its MessageReceived events with this object as sender, and
 * creates a unique session ID for this side. Each send fills missing addressing in the request
 * from the two stored session IDs, applies the configured timeout when none is given, and waits on
 * the client. Start and Stop pass straight through, and Dispose stops and disposes the client.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrasaVo.Common.IPC.ProcessCommunication
{
    public class UserPluginProcessCommunication : IDisposable
    {
        private IProcessCommunicationClient _Client;

        /// <summary>
        /// Session ID of the ACal end, taken from config.SessionId; it becomes the default
        /// ToSessionID of outgoing requests.
        /// </summary>
        private string _ACalSessionId;
        /// <summary>
        /// This side's own session ID, used as the default FromSessionID of outgoing requests.
        /// </summary>
        private string _UserPluginSessionId;

        public string UserPluginSessionId => _UserPluginSessionId;

        private readonly TimeSpan _SendMessageTimeout;

        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public event EventHandler<SessionConnectedEventArgs> SessionConnected;

        public event EventHandler<SessionDisconnectedEventArgs> SessionDisconnected;

        public UserPluginProcessCommunication(CommunicationConfig config)
        {
            if (config == null) throw new ArgumentNullException(nameof(config));

            // Addressing handed to the client factory; it targets the session named by
            // config.SessionId.
            var thisMessageInfo = new ProcessMessageInfo()
            {
                From = ProcessMessageInfo.APP_ACAL,
                To = ProcessMessageInfo.APP_USERPLUGIN,
                ToSessionID = config.SessionId
            };

            _Client = ProcessCommunicationConnection.CreateClient(config.Type, thisMessageInfo);

            // Re-raises the event with this wrapper as sender; e is passed through unchanged, so a
            // Response set by a handler lands on the client's own args object.
            _Client.MessageReceived += (s, e) =>
            {
                MessageReceived?.Invoke(this, e);
            };

            _ACalSessionId = config.SessionId;
            // Example result: "UserPlugin" followed by 32 hex digits, because the "N" format drops
            // the hyphens.
            _UserPluginSessionId = ProcessMessageInfo.APP_USERPLUGIN + Guid.NewGuid().ToString("N");
            _SendMessageTimeout = config.Timeout;

            SessionConnected?.Invoke(this, new SessionConnectedEventArgs()
            {
                SessionId = config.SessionId,
                ConnectedTime = DateTime.Now,
                ProcessMessageInfo = thisMessageInfo,
            });
        }

        public void Start()
        {
            _Client.Start();
        }

        public void Stop()
        {
            _Client.Stop();
        }


        public async Task<ProcessResponseMessage> SendMessageDataAsync(object data, TimeSpan timeout, CancellationToken cancellationToken)
        {
            var request = new ProcessRequestMessage() { Data = data };

            var response = await SendMessageAsync(request, timeout, cancellationToken);

            return response;
        }

        public async Task<ProcessResponseMessage> SendMessageAsync(ProcessRequestMessage requestMessage, TimeSpan timeout, CancellationToken cancellationToken)
        {
            if (requestMessage == null)
            {
                requestMessage = new ProcessRequestMessage();
            }

            // default(TimeSpan) is zero, so a zero timeout means "use the configured one"; an
            // explicit zero wait cannot be requested.
            if (timeout == (default(TimeSpan)))
            {
                timeout = this._SendMessageTimeout;
            }

            if (cancellationToken == (default(CancellationToken)))
            {
                cancellationToken = CancellationToken.None;
            }

            // Runs before sending so the client receives complete From/To values and session IDs.
            EnsureMessageInfoComplete(requestMessage);

            try
            {
                var response = await _Client.SendMessageAsync(requestMessage, timeout, cancellationToken);

                return response;
            }
            catch (AggregateException ex)
            {
                // Rethrows the inner exception so callers see the underlying failure rather than
                // the wrapper.
                throw ex.InnerException ?? ex;
            }
        }

        /// <summary>
        /// Blocking form; both arguments passed on are defaults, so the configured timeout applies
        /// and there is no cancellation.
        /// </summary>
        public ProcessResponseMessage SendMessageDataSync(object data)
        {
            var request = new ProcessRequestMessage() { Data = data };

            var response = SendMessageSync(request, default(TimeSpan), default(CancellationToken));

            return response;
        }

        public ProcessResponseMessage SendMessageSync(ProcessRequestMessage requestMessage, TimeSpan timeout, CancellationToken cancellationToken)
        {
            if (requestMessage == null)
            {
                requestMessage = new ProcessRequestMessage();
            }

            if (timeout == (default(TimeSpan)))
            {
                timeout = this._SendMessageTimeout;
            }

            if (cancellationToken == (default(CancellationToken)))
            {
                cancellationToken = CancellationToken.None;
            }

            EnsureMessageInfoComplete(requestMessage);

            try
            {
                var task = TaskEx.Run(() =>
                {
                    return _Client.SendMessageAsync(requestMessage, timeout, cancellationToken);
                });

                // Blocks the calling thread until the send finishes; a failure surfaces here
                // wrapped in AggregateException, which the catch unwraps.
                return task.Result;
            }
            catch (AggregateException ex)
            {
                throw ex.InnerException ?? ex;
            }
        }

        /// <summary>
        /// Fills only empty fields, so values the caller set are kept; the defaults are From
        /// plugin, To ACal, FromSessionID this side's ID and ToSessionID the ACal session ID.
        /// </summary>
        private void EnsureMessageInfoComplete(ProcessRequestMessage requestMessage)
        {
            if (requestMessage.MessageInfo == null)
            {
                requestMessage.MessageInfo = new ProcessMessageInfo();
            }

            if (string.IsNullOrEmpty(requestMessage.MessageInfo.From))
            {
                requestMessage.MessageInfo.From = ProcessMessageInfo.APP_USERPLUGIN;
            }

            if (string.IsNullOrEmpty(requestMessage.MessageInfo.To))
            {
                requestMessage.MessageInfo.To = ProcessMessageInfo.APP_ACAL;
            }
            if (string.IsNullOrEmpty(requestMessage.MessageInfo.FromSessionID))
            {
                requestMessage.MessageInfo.FromSessionID = this._UserPluginSessionId;
            }

            if (string.IsNullOrEmpty(requestMessage.MessageInfo.ToSessionID))
            {
                requestMessage.MessageInfo.ToSessionID = this._ACalSessionId;
            }
        }

        public void Dispose()
        {
            // Stops the client first, then disposes it only if its type implements IDisposable.
            _Client?.Stop();

            (_Client as IDisposable)?.Dispose();
        }
    }
}
