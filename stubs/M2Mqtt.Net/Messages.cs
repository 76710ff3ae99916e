// Stand-in for the message types of M2Mqtt (uPLibrary.Networking.M2Mqtt.Messages, not served by
// any registry here): the QoS constants and the arguments of a received message.
using System;

namespace uPLibrary.Networking.M2Mqtt.Messages
{
    /// <summary>
    /// Constants of MQTT messages.
    /// </summary>
    public abstract class MqttMsgBase
    {
        /// <summary>QoS 0: at most once.</summary>
        public const byte QOS_LEVEL_AT_MOST_ONCE = 0x00;

        /// <summary>QoS 1: at least once.</summary>
        public const byte QOS_LEVEL_AT_LEAST_ONCE = 0x01;

        /// <summary>QoS 2: exactly once.</summary>
        public const byte QOS_LEVEL_EXACTLY_ONCE = 0x02;
    }

    /// <summary>
    /// A message received on a subscribed topic.
    /// </summary>
    public class MqttMsgPublishEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes the arguments.
        /// </summary>
        public MqttMsgPublishEventArgs(string topic, byte[] message, bool dupFlag, byte qosLevel, bool retain)
        {
            Topic = topic;
            Message = message;
            DupFlag = dupFlag;
            QosLevel = qosLevel;
            Retain = retain;
        }

        /// <summary>The topic.</summary>
        public string Topic { get; }

        /// <summary>The payload.</summary>
        public byte[] Message { get; }

        /// <summary>Whether the broker sent it again.</summary>
        public bool DupFlag { get; }

        /// <summary>The QoS it arrived with.</summary>
        public byte QosLevel { get; }

        /// <summary>Whether it is a retained message.</summary>
        public bool Retain { get; }
    }
}
