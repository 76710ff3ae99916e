// Stand-in for the client options of MQTTnet 4 (the served MQTTnet 5 does not run on .NET
// Framework 4.8): connect, subscribe, unsubscribe and disconnect options and their builders.
using System;
using System.Collections.Generic;
using MQTTnet.Packets;
using MQTTnet.Protocol;

namespace MQTTnet.Client
{
    /// <summary>
    /// How to connect: broker, client id, credentials, keep-alive, session and will message.
    /// </summary>
    public class MqttClientOptions
    {
        /// <summary>
        /// The broker's host name or address.
        /// </summary>
        public string Server { get; set; }

        /// <summary>
        /// The broker's TCP port (1883 when not given).
        /// </summary>
        public int Port { get; set; } = 1883;

        /// <summary>
        /// The client id.
        /// </summary>
        public string ClientId { get; set; } = Guid.NewGuid().ToString("N");

        /// <summary>
        /// The user name; null for none.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// The password; null for none.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// The keep-alive period; zero turns keep-alive off.
        /// </summary>
        public TimeSpan KeepAlivePeriod { get; set; } = TimeSpan.FromSeconds(15);

        /// <summary>
        /// Whether the broker starts a new session.
        /// </summary>
        public bool CleanSession { get; set; } = true;

        /// <summary>
        /// How long to wait for the broker's answer to a packet.
        /// </summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(100);

        /// <summary>
        /// The will topic; null for no will message.
        /// </summary>
        public string WillTopic { get; set; }

        /// <summary>
        /// The will payload.
        /// </summary>
        public byte[] WillPayload { get; set; }

        /// <summary>
        /// The will quality of service.
        /// </summary>
        public MqttQualityOfServiceLevel WillQualityOfServiceLevel { get; set; }

        /// <summary>
        /// Whether the broker keeps the will message.
        /// </summary>
        public bool WillRetain { get; set; }
    }

    /// <summary>
    /// Builds client options.
    /// </summary>
    public class MqttClientOptionsBuilder
    {
        private readonly MqttClientOptions _options = new MqttClientOptions();

        /// <summary>
        /// Connects over TCP to the host and port (1883 when null).
        /// </summary>
        public MqttClientOptionsBuilder WithTcpServer(string server, int? port = null)
        {
            _options.Server = server;
            _options.Port = port ?? 1883;
            return this;
        }

        /// <summary>
        /// Sets the client id.
        /// </summary>
        public MqttClientOptionsBuilder WithClientId(string value)
        {
            _options.ClientId = value;
            return this;
        }

        /// <summary>
        /// Sets user name and password.
        /// </summary>
        public MqttClientOptionsBuilder WithCredentials(string username, string password = null)
        {
            _options.UserName = username;
            _options.Password = password;
            return this;
        }

        /// <summary>
        /// Sets the keep-alive period.
        /// </summary>
        public MqttClientOptionsBuilder WithKeepAlivePeriod(TimeSpan value)
        {
            _options.KeepAlivePeriod = value;
            return this;
        }

        /// <summary>
        /// Sets whether the broker starts a new session.
        /// </summary>
        public MqttClientOptionsBuilder WithCleanSession(bool value = true)
        {
            _options.CleanSession = value;
            return this;
        }

        /// <summary>
        /// Sets the will topic.
        /// </summary>
        public MqttClientOptionsBuilder WithWillTopic(string willTopic)
        {
            _options.WillTopic = willTopic;
            return this;
        }

        /// <summary>
        /// Sets the will payload.
        /// </summary>
        public MqttClientOptionsBuilder WithWillPayload(byte[] willPayload)
        {
            _options.WillPayload = willPayload;
            return this;
        }

        /// <summary>
        /// Sets the will quality of service.
        /// </summary>
        public MqttClientOptionsBuilder WithWillQualityOfServiceLevel(MqttQualityOfServiceLevel willQualityOfServiceLevel)
        {
            _options.WillQualityOfServiceLevel = willQualityOfServiceLevel;
            return this;
        }

        /// <summary>
        /// Sets whether the broker keeps the will message.
        /// </summary>
        public MqttClientOptionsBuilder WithWillRetain(bool willRetain = true)
        {
            _options.WillRetain = willRetain;
            return this;
        }

        /// <summary>
        /// The options; a server is required.
        /// </summary>
        public MqttClientOptions Build()
        {
            if (string.IsNullOrEmpty(_options.Server))
            {
                throw new InvalidOperationException("The server is not set.");
            }
            return _options;
        }
    }

    /// <summary>
    /// The topic filters of a SUBSCRIBE.
    /// </summary>
    public class MqttClientSubscribeOptions
    {
        /// <summary>
        /// The topic filters.
        /// </summary>
        public List<MqttTopicFilter> TopicFilters { get; set; } = new List<MqttTopicFilter>();
    }

    /// <summary>
    /// Builds subscribe options.
    /// </summary>
    public class MqttClientSubscribeOptionsBuilder
    {
        private readonly MqttClientSubscribeOptions _options = new MqttClientSubscribeOptions();

        /// <summary>
        /// The options.
        /// </summary>
        public MqttClientSubscribeOptions Build()
        {
            return _options;
        }
    }

    /// <summary>
    /// The topic filters of an UNSUBSCRIBE.
    /// </summary>
    public class MqttClientUnsubscribeOptions
    {
        /// <summary>
        /// The topic filters.
        /// </summary>
        public List<string> TopicFilters { get; set; } = new List<string>();
    }

    /// <summary>
    /// Why the client disconnects.
    /// </summary>
    public enum MqttClientDisconnectOptionsReason
    {
        NormalDisconnection = 0,
        DisconnectWithWillMessage = 4,
    }

    /// <summary>
    /// How to disconnect.
    /// </summary>
    public class MqttClientDisconnectOptions
    {
        /// <summary>
        /// The reason. MQTT 3.1.1 has no reason codes: a normal disconnection sends DISCONNECT,
        /// which discards the will message; DisconnectWithWillMessage closes the connection
        /// without it, so the broker publishes the will.
        /// </summary>
        public MqttClientDisconnectOptionsReason Reason { get; set; }

        /// <summary>
        /// A text for the reason (not sent by MQTT 3.1.1).
        /// </summary>
        public string ReasonString { get; set; }
    }
}
