// Stand-in for the MQTT client of MQTTnet 4 (the served MQTTnet 5 does not run on .NET Framework
// 4.8). It speaks MQTT 3.1.1 over TCP itself: CONNECT with will message and credentials,
// SUBSCRIBE, UNSUBSCRIBE, PUBLISH at QoS 0, 1 and 2 both ways, keep-alive pings and DISCONNECT.
// Received messages are handed to the listeners one by one on a task of their own, so a listener
// may publish and wait for the broker's answer.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MQTTnet.Protocol;

namespace MQTTnet.Client
{
    /// <summary>
    /// An MQTT client.
    /// </summary>
    public interface IMqttClient : IDisposable
    {
        /// <summary>
        /// Raised after the broker accepted the connection.
        /// </summary>
        event Func<MqttClientConnectedEventArgs, Task> ConnectedAsync;

        /// <summary>
        /// Raised when the connection ends, whichever side ended it.
        /// </summary>
        event Func<MqttClientDisconnectedEventArgs, Task> DisconnectedAsync;

        /// <summary>
        /// Raised for each message received on a subscribed topic.
        /// </summary>
        event Func<MqttApplicationMessageReceivedEventArgs, Task> ApplicationMessageReceivedAsync;

        /// <summary>
        /// Whether the client is connected.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// The options of the last connect.
        /// </summary>
        MqttClientOptions Options { get; }

        /// <summary>
        /// Connects to the broker.
        /// </summary>
        Task<MqttClientConnectResult> ConnectAsync(MqttClientOptions options, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Disconnects from the broker.
        /// </summary>
        Task DisconnectAsync(MqttClientDisconnectOptions options, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Subscribes to the topic filters.
        /// </summary>
        Task<MqttClientSubscribeResult> SubscribeAsync(MqttClientSubscribeOptions options, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Unsubscribes from the topic filters.
        /// </summary>
        Task<MqttClientUnsubscribeResult> UnsubscribeAsync(MqttClientUnsubscribeOptions options, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Publishes a message.
        /// </summary>
        Task<MqttClientPublishResult> PublishAsync(MqttApplicationMessage applicationMessage, CancellationToken cancellationToken = default(CancellationToken));
    }

    /// <summary>
    /// Client helpers.
    /// </summary>
    public static class MqttClientExtensions
    {
        /// <summary>
        /// Connects again with the options of the last connect.
        /// </summary>
        public static Task ReconnectAsync(this IMqttClient client, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (client.Options == null)
            {
                throw new InvalidOperationException("The client has not connected before.");
            }
            return client.ConnectAsync(client.Options, cancellationToken);
        }
    }

    /// <summary>
    /// The broker's answer to CONNECT.
    /// </summary>
    public class MqttClientConnectResult
    {
        /// <summary>
        /// The CONNACK return code: 0 accepted, 1 bad protocol version, 2 client id rejected,
        /// 3 server unavailable, 4 bad user name or password, 5 not authorized.
        /// </summary>
        public int ResultCode { get; internal set; }
    }

    /// <summary>
    /// The broker's answer to SUBSCRIBE: the granted QoS of each filter, 0x80 for a refused one.
    /// </summary>
    public class MqttClientSubscribeResult
    {
        /// <summary>
        /// The packet identifier of the SUBSCRIBE.
        /// </summary>
        public ushort PacketIdentifier { get; internal set; }

        /// <summary>
        /// The return codes, in the order of the filters.
        /// </summary>
        public IReadOnlyList<int> ResultCodes { get; internal set; }
    }

    /// <summary>
    /// The broker's answer to UNSUBSCRIBE.
    /// </summary>
    public class MqttClientUnsubscribeResult
    {
        /// <summary>
        /// The packet identifier of the UNSUBSCRIBE.
        /// </summary>
        public ushort PacketIdentifier { get; internal set; }
    }

    /// <summary>
    /// The result of a publish (returned once the broker has acknowledged it as its QoS asks).
    /// </summary>
    public class MqttClientPublishResult
    {
        /// <summary>
        /// The packet identifier used, 0 for QoS 0.
        /// </summary>
        public ushort PacketIdentifier { get; internal set; }
    }

    /// <summary>
    /// Arguments of ConnectedAsync.
    /// </summary>
    public class MqttClientConnectedEventArgs : EventArgs
    {
        /// <summary>
        /// The broker's answer.
        /// </summary>
        public MqttClientConnectResult ConnectResult { get; internal set; }
    }

    /// <summary>
    /// Arguments of DisconnectedAsync.
    /// </summary>
    public class MqttClientDisconnectedEventArgs : EventArgs
    {
        /// <summary>
        /// Whether the client had been connected.
        /// </summary>
        public bool ClientWasConnected { get; internal set; }

        /// <summary>
        /// The failure that ended the connection, if any.
        /// </summary>
        public Exception Exception { get; internal set; }
    }

    /// <summary>
    /// Arguments of ApplicationMessageReceivedAsync.
    /// </summary>
    public class MqttApplicationMessageReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// The message received.
        /// </summary>
        public MqttApplicationMessage ApplicationMessage { get; internal set; }
    }

    /// <summary>
    /// The broker refused the connection.
    /// </summary>
    public class MqttConnectingFailedException : Exception
    {
        /// <summary>
        /// Initializes the exception with the broker's answer.
        /// </summary>
        public MqttConnectingFailedException(string message, MqttClientConnectResult result)
            : base(message)
        {
            Result = result;
        }

        /// <summary>
        /// The broker's answer.
        /// </summary>
        public MqttClientConnectResult Result { get; }
    }

    /// <summary>
    /// An MQTT 3.1.1 client over TCP.
    /// </summary>
    public class MqttClient : IMqttClient
    {
        private const byte CONNECT = 0x10, CONNACK = 0x20, PUBLISH = 0x30, PUBACK = 0x40, PUBREC = 0x50,
            PUBREL = 0x60, PUBCOMP = 0x70, SUBSCRIBE = 0x80, SUBACK = 0x90, UNSUBSCRIBE = 0xA0,
            UNSUBACK = 0xB0, PINGREQ = 0xC0, PINGRESP = 0xD0, DISCONNECT = 0xE0;

        private readonly object _sync = new object();
        private readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);
        private readonly ConcurrentDictionary<int, TaskCompletionSource<byte[]>> _pending = new ConcurrentDictionary<int, TaskCompletionSource<byte[]>>();
        private TcpClient _tcp;
        private Stream _stream;
        private Timer _keepAlive;
        private BlockingCollection<MqttApplicationMessage> _received;
        private int _packetId;
        private bool _connected;

        /// <inheritdoc />
        public event Func<MqttClientConnectedEventArgs, Task> ConnectedAsync;

        /// <inheritdoc />
        public event Func<MqttClientDisconnectedEventArgs, Task> DisconnectedAsync;

        /// <inheritdoc />
        public event Func<MqttApplicationMessageReceivedEventArgs, Task> ApplicationMessageReceivedAsync;

        /// <inheritdoc />
        public bool IsConnected
        {
            get { lock (_sync) { return _connected; } }
        }

        /// <inheritdoc />
        public MqttClientOptions Options { get; private set; }

        /// <inheritdoc />
        public async Task<MqttClientConnectResult> ConnectAsync(MqttClientOptions options, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }
            if (IsConnected)
            {
                throw new InvalidOperationException("The client is already connected.");
            }
            Options = options;
            Close();

            MqttClientConnectResult result;
            try
            {
                var tcp = new TcpClient();
                lock (_sync)
                {
                    _tcp = tcp;
                }
                await tcp.ConnectAsync(options.Server, options.Port).ConfigureAwait(false);
                Stream stream = tcp.GetStream();
                var connack = new TaskCompletionSource<byte[]>(TaskCreationOptions.RunContinuationsAsynchronously);
                var received = new BlockingCollection<MqttApplicationMessage>();
                lock (_sync)
                {
                    _stream = stream;
                    _received = received;
                    _pending.Clear();
                    _pending[-CONNACK] = connack;
                }

                Task.Factory.StartNew(() => ReadLoop(tcp, stream, received), TaskCreationOptions.LongRunning);
                Task.Factory.StartNew(() => DispatchLoop(received), TaskCreationOptions.LongRunning);

                await WriteAsync(CONNECT, BuildConnect(options), cancellationToken).ConfigureAwait(false);
                byte[] ack = await WaitAsync(connack, options.Timeout, cancellationToken).ConfigureAwait(false);
                // ResultCode keeps the raw MQTT 3.1.1 CONNACK byte, or 0xFF when the body is
                // shorter than two bytes. MQTTnet 4 reports an MqttClientConnectResultCode enum
                // with MQTT 5 style values instead.
                result = new MqttClientConnectResult { ResultCode = ack.Length > 1 ? ack[1] : 0xFF };
                if (result.ResultCode != 0)
                {
                    throw new MqttConnectingFailedException("The broker refused the connection (CONNACK code " + result.ResultCode + ").", result);
                }
            }
            catch (Exception ex)
            {
                // As MQTTnet does, a failed connect also raises DisconnectedAsync.
                Close();
                await RaiseAsync(DisconnectedAsync, new MqttClientDisconnectedEventArgs { ClientWasConnected = false, Exception = ex }).ConfigureAwait(false);
                throw;
            }

            lock (_sync)
            {
                _connected = true;
                if (options.KeepAlivePeriod > TimeSpan.Zero)
                {
                    // A PINGRESP that never arrives does not end the connection here, because
                    // Handle drops PINGRESP. MQTTnet 4 disconnects when a ping times out.
                    _keepAlive = new Timer(_ => Ping(), null, options.KeepAlivePeriod, options.KeepAlivePeriod);
                }
            }
            await RaiseAsync(ConnectedAsync, new MqttClientConnectedEventArgs { ConnectResult = result }).ConfigureAwait(false);
            return result;
        }

        /// <inheritdoc />
        public async Task DisconnectAsync(MqttClientDisconnectOptions options, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (!IsConnected)
            {
                return;
            }
            if (options == null || options.Reason != MqttClientDisconnectOptionsReason.DisconnectWithWillMessage)
            {
                try
                {
                    await WriteAsync(DISCONNECT, new byte[0], cancellationToken).ConfigureAwait(false);
                }
                catch (IOException)
                {
                }
            }
            await LostAsync(null).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<MqttClientSubscribeResult> SubscribeAsync(MqttClientSubscribeOptions options, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (options == null || options.TopicFilters.Count == 0)
            {
                throw new ArgumentException("No topic filter is given.", nameof(options));
            }
            ushort id = NextPacketId();
            var body = new MemoryStream();
            WriteUInt16(body, id);
            foreach (var filter in options.TopicFilters)
            {
                WriteString(body, filter.Topic);
                body.WriteByte((byte)filter.QualityOfServiceLevel);
            }
            byte[] ack = await RequestAsync(id, (byte)(SUBSCRIBE | 0x02), body.ToArray(), cancellationToken).ConfigureAwait(false);
            // The codes are the raw SUBACK bytes after the packet identifier; a body of 00 05 01
            // 80 gives [1, 128]. MQTTnet 4 returns Items instead, each pairing a filter with an
            // MqttClientSubscribeResultCode.
            return new MqttClientSubscribeResult { PacketIdentifier = id, ResultCodes = ack.Skip(2).Select(b => (int)b).ToList() };
        }

        /// <inheritdoc />
        public async Task<MqttClientUnsubscribeResult> UnsubscribeAsync(MqttClientUnsubscribeOptions options, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (options == null || options.TopicFilters.Count == 0)
            {
                throw new ArgumentException("No topic filter is given.", nameof(options));
            }
            ushort id = NextPacketId();
            var body = new MemoryStream();
            WriteUInt16(body, id);
            foreach (string topic in options.TopicFilters)
            {
                WriteString(body, topic);
            }
            await RequestAsync(id, (byte)(UNSUBSCRIBE | 0x02), body.ToArray(), cancellationToken).ConfigureAwait(false);
            // Only the packet identifier is reported, whereas MQTTnet 4's result also has Items
            // giving each filter its result code.
            return new MqttClientUnsubscribeResult { PacketIdentifier = id };
        }

        /// <inheritdoc />
        public async Task<MqttClientPublishResult> PublishAsync(MqttApplicationMessage applicationMessage, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (applicationMessage == null)
            {
                throw new ArgumentNullException(nameof(applicationMessage));
            }
            int qos = (int)applicationMessage.QualityOfServiceLevel;
            byte flags = (byte)(PUBLISH | (qos << 1) | (applicationMessage.Retain ? 1 : 0));
            ushort id = qos > 0 ? NextPacketId() : (ushort)0;
            var body = new MemoryStream();
            WriteString(body, applicationMessage.Topic);
            if (qos > 0)
            {
                WriteUInt16(body, id);
            }
            ArraySegment<byte> payload = applicationMessage.PayloadSegment;
            if (payload.Array != null)
            {
                body.Write(payload.Array, payload.Offset, payload.Count);
            }

            if (qos == 0)
            {
                await WriteAsync(flags, body.ToArray(), cancellationToken).ConfigureAwait(false);
            }
            else
            {
                // QoS 1 ends with PUBACK; QoS 2 with PUBCOMP, after the PUBREC / PUBREL exchange.
                await RequestAsync(id, flags, body.ToArray(), cancellationToken).ConfigureAwait(false);
            }
            // No reason code is returned, unlike MQTTnet 4's publish result, which also carries a
            // ReasonCode.
            return new MqttClientPublishResult { PacketIdentifier = id };
        }

        /// <summary>
        /// Closes the connection without DISCONNECT.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        private async Task<byte[]> RequestAsync(ushort id, byte header, byte[] body, CancellationToken cancellationToken)
        {
            if (!IsConnected)
            {
                // When the client is not connected, this stub throws InvalidOperationException,
                // here and from WriteAsync for QoS 0 and DISCONNECT. MQTTnet 4 throws
                // MqttClientNotConnectedException.
                throw new InvalidOperationException("The client is not connected.");
            }
            var tcs = new TaskCompletionSource<byte[]>(TaskCreationOptions.RunContinuationsAsynchronously);
            _pending[id] = tcs;
            try
            {
                await WriteAsync(header, body, cancellationToken).ConfigureAwait(false);
                return await WaitAsync(tcs, Options.Timeout, cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                _pending.TryRemove(id, out _);
            }
        }

        private static async Task<byte[]> WaitAsync(TaskCompletionSource<byte[]> tcs, TimeSpan timeout, CancellationToken cancellationToken)
        {
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                Task finished = await Task.WhenAny(tcs.Task, Task.Delay(timeout, cts.Token)).ConfigureAwait(false);
                cts.Cancel();
                if (finished != tcs.Task)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // MQTTnet 4 reports an unanswered packet with
                    // MqttCommunicationTimedOutException rather than TimeoutException.
                    throw new TimeoutException("The broker did not answer in time.");
                }
                return await tcs.Task.ConfigureAwait(false);
            }
        }

        private async Task WriteAsync(byte header, byte[] body, CancellationToken cancellationToken)
        {
            Stream stream;
            lock (_sync)
            {
                stream = _stream;
            }
            if (stream == null)
            {
                throw new InvalidOperationException("The client is not connected.");
            }
            var packet = new MemoryStream();
            packet.WriteByte(header);
            int length = body.Length;
            do
            {
                byte digit = (byte)(length % 128);
                length /= 128;
                if (length > 0)
                {
                    digit |= 0x80;
                }
                packet.WriteByte(digit);
            }
            while (length > 0);
            packet.Write(body, 0, body.Length);
            byte[] bytes = packet.ToArray();

            await _writeLock.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                await stream.WriteAsync(bytes, 0, bytes.Length, cancellationToken).ConfigureAwait(false);
                await stream.FlushAsync(cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                _writeLock.Release();
            }
        }

        private void ReadLoop(TcpClient tcp, Stream stream, BlockingCollection<MqttApplicationMessage> received)
        {
            Exception failure = null;
            try
            {
                while (true)
                {
                    int header = stream.ReadByte();
                    if (header < 0)
                    {
                        break;
                    }
                    int length = 0;
                    int multiplier = 1;
                    int digit;
                    do
                    {
                        digit = stream.ReadByte();
                        if (digit < 0)
                        {
                            throw new EndOfStreamException();
                        }
                        length += (digit & 0x7F) * multiplier;
                        multiplier *= 128;
                    }
                    while ((digit & 0x80) != 0);
                    byte[] body = ReadExactly(stream, length);
                    Handle((byte)header, body, received);
                }
            }
            catch (Exception ex)
            {
                failure = ex;
            }

            bool current;
            lock (_sync)
            {
                current = ReferenceEquals(_tcp, tcp);
            }
            if (current)
            {
                LostAsync(failure).GetAwaiter().GetResult();
            }
        }

        private void Handle(byte header, byte[] body, BlockingCollection<MqttApplicationMessage> received)
        {
            switch (header & 0xF0)
            {
                case CONNACK:
                    Complete(-CONNACK, body);
                    break;
                case PUBLISH:
                    {
                        int qos = (header >> 1) & 0x03;
                        int topicLength = body[0] << 8 | body[1];
                        string topic = Encoding.UTF8.GetString(body, 2, topicLength);
                        int offset = 2 + topicLength;
                        ushort id = 0;
                        if (qos > 0)
                        {
                            id = (ushort)(body[offset] << 8 | body[offset + 1]);
                            offset += 2;
                        }
                        var payload = new byte[body.Length - offset];
                        Buffer.BlockCopy(body, offset, payload, 0, payload.Length);
                        received.Add(new MqttApplicationMessage
                        {
                            Topic = topic,
                            PayloadSegment = new ArraySegment<byte>(payload),
                            QualityOfServiceLevel = (MqttQualityOfServiceLevel)qos,
                            Retain = (header & 0x01) != 0,
                        });
                        // The acknowledgement is sent as soon as the message is queued, before any
                        // listener has run. MQTTnet 4 acknowledges after the handlers return,
                        // unless AutoAcknowledge is turned off in the event arguments.
                        if (qos == 1)
                        {
                            Send(PUBACK, id);
                        }
                        else if (qos == 2)
                        {
                            Send(PUBREC, id);
                        }
                        break;
                    }
                case PUBREL:
                    Send(PUBCOMP, PacketId(body));
                    break;
                case PUBREC:
                    Send(PUBREL | 0x02, PacketId(body));
                    break;
                case PUBACK:
                case PUBCOMP:
                case SUBACK:
                case UNSUBACK:
                    Complete(PacketId(body), body);
                    break;
                case PINGRESP:
                    break;
            }
        }

        private void DispatchLoop(BlockingCollection<MqttApplicationMessage> received)
        {
            foreach (MqttApplicationMessage message in received.GetConsumingEnumerable())
            {
                try
                {
                    RaiseAsync(ApplicationMessageReceivedAsync, new MqttApplicationMessageReceivedEventArgs { ApplicationMessage = message }).GetAwaiter().GetResult();
                }
                catch (Exception)
                {
                    // A failing listener does not stop the delivery of the next messages.
                }
            }
        }

        private void Complete(int key, byte[] body)
        {
            if (_pending.TryGetValue(key, out TaskCompletionSource<byte[]> tcs))
            {
                tcs.TrySetResult(body);
            }
        }

        private void Send(int header, ushort id)
        {
            var body = new byte[] { (byte)(id >> 8), (byte)id };
            WriteAsync((byte)header, body, CancellationToken.None).ContinueWith(t => { var ignored = t.Exception; });
        }

        private void Ping()
        {
            if (IsConnected)
            {
                WriteAsync(PINGREQ, new byte[0], CancellationToken.None).ContinueWith(t => { var ignored = t.Exception; });
            }
        }

        private async Task LostAsync(Exception failure)
        {
            // Both the reader and DisconnectAsync may see the end; only the first one reports it.
            if (!Close(out bool wasConnected))
            {
                return;
            }
            foreach (var tcs in _pending.Values)
            {
                tcs.TrySetException(new IOException("The connection to the broker was closed.", failure));
            }
            await RaiseAsync(DisconnectedAsync, new MqttClientDisconnectedEventArgs { ClientWasConnected = wasConnected, Exception = failure }).ConfigureAwait(false);
        }

        private void Close()
        {
            Close(out _);
        }

        /// <summary>
        /// Closes the connection; false when there was none to close.
        /// </summary>
        private bool Close(out bool wasConnected)
        {
            TcpClient tcp;
            Timer keepAlive;
            BlockingCollection<MqttApplicationMessage> received;
            lock (_sync)
            {
                tcp = _tcp;
                wasConnected = _connected;
                keepAlive = _keepAlive;
                received = _received;
                _tcp = null;
                _stream = null;
                _keepAlive = null;
                _received = null;
                _connected = false;
            }
            keepAlive?.Dispose();
            received?.CompleteAdding();
            tcp?.Close();
            return tcp != null;
        }

        private static async Task RaiseAsync<T>(Func<T, Task> handlers, T args)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Func<T, Task> handler in handlers.GetInvocationList())
            {
                await handler(args).ConfigureAwait(false);
            }
        }

        private ushort NextPacketId()
        {
            lock (_sync)
            {
                _packetId = _packetId % 65535 + 1;
                return (ushort)_packetId;
            }
        }

        private static ushort PacketId(byte[] body)
        {
            return (ushort)(body[0] << 8 | body[1]);
        }

        private static byte[] BuildConnect(MqttClientOptions options)
        {
            var body = new MemoryStream();
            WriteString(body, "MQTT");
            body.WriteByte(4);
            byte flags = 0;
            if (options.UserName != null)
            {
                flags |= 0x80;
                if (options.Password != null)
                {
                    flags |= 0x40;
                }
            }
            if (options.WillTopic != null)
            {
                flags |= 0x04;
                flags |= (byte)((int)options.WillQualityOfServiceLevel << 3);
                if (options.WillRetain)
                {
                    flags |= 0x20;
                }
            }
            if (options.CleanSession)
            {
                flags |= 0x02;
            }
            body.WriteByte(flags);
            WriteUInt16(body, (ushort)Math.Min(ushort.MaxValue, options.KeepAlivePeriod.TotalSeconds));
            WriteString(body, options.ClientId ?? string.Empty);
            if (options.WillTopic != null)
            {
                WriteString(body, options.WillTopic);
                byte[] will = options.WillPayload ?? new byte[0];
                WriteUInt16(body, (ushort)will.Length);
                body.Write(will, 0, will.Length);
            }
            if (options.UserName != null)
            {
                WriteString(body, options.UserName);
                if (options.Password != null)
                {
                    WriteString(body, options.Password);
                }
            }
            return body.ToArray();
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }
                read += n;
            }
            return buffer;
        }

        private static void WriteUInt16(Stream stream, ushort value)
        {
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }

        private static void WriteString(Stream stream, string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            WriteUInt16(stream, (ushort)bytes.Length);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
