// Stand-in for the message types of MQTTnet 4 (the served MQTTnet 5 does not run on .NET
// Framework 4.8): application messages, topic filters and quality of service levels.
using System;

namespace MQTTnet.Protocol
{
    /// <summary>
    /// MQTT quality of service.
    /// </summary>
    public enum MqttQualityOfServiceLevel
    {
        AtMostOnce = 0,
        AtLeastOnce = 1,
        ExactlyOnce = 2,
    }
}

namespace MQTTnet.Packets
{
    using MQTTnet.Protocol;

    /// <summary>
    /// A topic filter of a subscription.
    /// </summary>
    public class MqttTopicFilter
    {
        /// <summary>
        /// The topic filter, wildcards allowed.
        /// </summary>
        public string Topic { get; set; }

        /// <summary>
        /// The quality of service asked for.
        /// </summary>
        public MqttQualityOfServiceLevel QualityOfServiceLevel { get; set; }
    }
}

namespace MQTTnet
{
    using MQTTnet.Protocol;

    /// <summary>
    /// A message published to or received from the broker.
    /// </summary>
    public class MqttApplicationMessage
    {
        /// <summary>
        /// The topic.
        /// </summary>
        public string Topic { get; set; }

        /// <summary>
        /// The payload.
        /// </summary>
        public ArraySegment<byte> PayloadSegment { get; set; } = new ArraySegment<byte>(new byte[0]);

        /// <summary>
        /// The quality of service.
        /// </summary>
        public MqttQualityOfServiceLevel QualityOfServiceLevel { get; set; }

        /// <summary>
        /// Whether the broker keeps the message for later subscribers.
        /// </summary>
        public bool Retain { get; set; }
    }

    /// <summary>
    /// Builds an application message.
    /// </summary>
    public class MqttApplicationMessageBuilder
    {
        private readonly MqttApplicationMessage _message = new MqttApplicationMessage();

        /// <summary>
        /// Sets the topic.
        /// </summary>
        public MqttApplicationMessageBuilder WithTopic(string topic)
        {
            _message.Topic = topic;
            return this;
        }

        /// <summary>
        /// Sets the payload (null: empty).
        /// </summary>
        public MqttApplicationMessageBuilder WithPayload(byte[] payload)
        {
            _message.PayloadSegment = new ArraySegment<byte>(payload ?? new byte[0]);
            return this;
        }

        /// <summary>
        /// Sets the quality of service.
        /// </summary>
        public MqttApplicationMessageBuilder WithQualityOfServiceLevel(MqttQualityOfServiceLevel qualityOfServiceLevel)
        {
            _message.QualityOfServiceLevel = qualityOfServiceLevel;
            return this;
        }

        /// <summary>
        /// Sets the retain flag.
        /// </summary>
        public MqttApplicationMessageBuilder WithRetainFlag(bool value = true)
        {
            _message.Retain = value;
            return this;
        }

        /// <summary>
        /// The message; a topic is required.
        /// </summary>
        public MqttApplicationMessage Build()
        {
            if (string.IsNullOrEmpty(_message.Topic))
            {
                throw new InvalidOperationException("The topic is not set.");
            }
            return _message;
        }
    }

    /// <summary>
    /// Creates clients and option builders.
    /// </summary>
    public class MqttFactory
    {
        /// <summary>
        /// A new, unconnected client.
        /// </summary>
        public MQTTnet.Client.IMqttClient CreateMqttClient()
        {
            return new MQTTnet.Client.MqttClient();
        }

        /// <summary>
        /// A builder of subscribe options.
        /// </summary>
        public MQTTnet.Client.MqttClientSubscribeOptionsBuilder CreateSubscribeOptionsBuilder()
        {
            return new MQTTnet.Client.MqttClientSubscribeOptionsBuilder();
        }
    }
}
