// Stand-in for the MQTT client of M2Mqtt (uPLibrary.Networking.M2Mqtt, not served by any registry
// here). Its blocking calls hand on to the MQTT 3.1.1 client of the MQTTnet stand-in
// (stubs/MQTTnet); received messages and the end of the connection come as M2Mqtt's events.
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using MQTTnet;
using MQTTnet.Client;
using MQTTnet.Protocol;
using uPLibrary.Networking.M2Mqtt.Messages;

namespace uPLibrary.Networking.M2Mqtt
{
    /// <summary>
    /// An MQTT client with blocking calls.
    /// </summary>
    public class MqttClient
    {
        private const ushort DefaultKeepAlivePeriod = 60;
        private static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(30);

        private readonly string _brokerHostName;
        private readonly int _brokerPort;
        private readonly IMqttClient _client;

        /// <summary>
        /// A message arrived on a subscribed topic.
        /// </summary>
        public delegate void MqttMsgPublishEventHandler(object sender, MqttMsgPublishEventArgs e);

        /// <summary>
        /// The connection ended.
        /// </summary>
        public delegate void ConnectionClosedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Raised for each message received on a subscribed topic.
        /// </summary>
        public event MqttMsgPublishEventHandler MqttMsgPublishReceived;

        /// <summary>
        /// Raised when the connection ends.
        /// </summary>
        public event ConnectionClosedEventHandler ConnectionClosed;

        /// <summary>
        /// Initializes a client of the broker. TLS is not available here: secure must be false.
        /// </summary>
        public MqttClient(string brokerHostName, int brokerPort, bool secure, X509Certificate caCert)
        {
            if (secure)
            {
                throw new NotSupportedException("TLS connections are not available.");
            }
            _brokerHostName = brokerHostName;
            _brokerPort = brokerPort;
            _client = new MqttFactory().CreateMqttClient();
            _client.ApplicationMessageReceivedAsync += OnMessageReceived;
            _client.DisconnectedAsync += OnDisconnected;
        }

        /// <summary>
        /// Whether the client is connected.
        /// </summary>
        public bool IsConnected
        {
            get { return _client.IsConnected; }
        }

        /// <summary>
        /// Connects with a clean session and a 60 s keep-alive; returns the CONNACK code
        /// (0: accepted).
        /// </summary>
        public byte Connect(string clientId, string username, string password)
        {
            return Connect(clientId, username, password, true, DefaultKeepAlivePeriod);
        }

        /// <summary>
        /// Connects; an empty user name or password is sent as none. Returns the CONNACK code
        /// (0: accepted); a broker that cannot be reached throws.
        /// </summary>
        public byte Connect(string clientId, string username, string password, bool cleanSession, ushort keepAlivePeriod)
        {
            MqttClientOptions options = new MqttClientOptionsBuilder()
                .WithTcpServer(_brokerHostName, _brokerPort)
                .WithClientId(clientId)
                .WithCredentials(string.IsNullOrEmpty(username) ? null : username, string.IsNullOrEmpty(password) ? null : password)
                .WithKeepAlivePeriod(TimeSpan.FromSeconds(keepAlivePeriod))
                .WithCleanSession(cleanSession)
                .Build();
            options.Timeout = DefaultTimeout;
            try
            {
                return (byte)_client.ConnectAsync(options).GetAwaiter().GetResult().ResultCode;
            }
            catch (MqttConnectingFailedException ex)
            {
                return (byte)ex.Result.ResultCode;
            }
        }

        /// <summary>
        /// Subscribes to the topics at the QoS levels (one for each topic); returns the
        /// message id.
        /// </summary>
        public ushort Subscribe(string[] topics, byte[] qosLevels)
        {
            if (topics == null || qosLevels == null || topics.Length == 0 || topics.Length != qosLevels.Length)
            {
                throw new ArgumentException("Topics and QoS levels must be given one for one.");
            }
            var options = new MqttClientSubscribeOptions();
            for (int i = 0; i < topics.Length; i++)
            {
                options.TopicFilters.Add(new MQTTnet.Packets.MqttTopicFilter { Topic = topics[i], QualityOfServiceLevel = (MqttQualityOfServiceLevel)qosLevels[i] });
            }
            return _client.SubscribeAsync(options).GetAwaiter().GetResult().PacketIdentifier;
        }

        /// <summary>
        /// Unsubscribes from the topics; returns the message id.
        /// </summary>
        public ushort Unsubscribe(string[] topics)
        {
            var options = new MqttClientUnsubscribeOptions { TopicFilters = topics.ToList() };
            return _client.UnsubscribeAsync(options).GetAwaiter().GetResult().PacketIdentifier;
        }

        /// <summary>
        /// Publishes the message; returns the message id.
        /// </summary>
        public ushort Publish(string topic, byte[] message, byte qosLevel, bool retain)
        {
            MqttApplicationMessage applicationMessage = new MqttApplicationMessageBuilder()
                .WithTopic(topic)
                .WithPayload(message)
                .WithQualityOfServiceLevel((MqttQualityOfServiceLevel)qosLevel)
                .WithRetainFlag(retain)
                .Build();
            return _client.PublishAsync(applicationMessage).GetAwaiter().GetResult().PacketIdentifier;
        }

        /// <summary>
        /// Disconnects from the broker.
        /// </summary>
        public void Disconnect()
        {
            _client.DisconnectAsync(new MqttClientDisconnectOptions()).GetAwaiter().GetResult();
        }

        private Task OnMessageReceived(MqttApplicationMessageReceivedEventArgs e)
        {
            MqttApplicationMessage m = e.ApplicationMessage;
            byte[] payload = m.PayloadSegment.ToArray();
            MqttMsgPublishReceived?.Invoke(this, new MqttMsgPublishEventArgs(m.Topic, payload, false, (byte)m.QualityOfServiceLevel, m.Retain));
            return Task.CompletedTask;
        }

        private Task OnDisconnected(MqttClientDisconnectedEventArgs e)
        {
            if (e.ClientWasConnected)
            {
                ConnectionClosed?.Invoke(this, EventArgs.Empty);
            }
            return Task.CompletedTask;
        }
    }
}
