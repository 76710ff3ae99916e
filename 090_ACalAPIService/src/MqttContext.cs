/*
 * Wraps one MQTTnet client that connects on construction, keeps a running list of subscribed topic
 * filters, and publishes or receives byte payloads. The three-argument constructor calls
 * CreateClient. CreateClient builds connection options from MqttClientConfig, attaches the
 * connected, message and disconnected handlers, and then starts connecting. Subscribe and
 * Unsubscribe change both the live subscription and mqttClientSubscribeOptionsAll, which the
 * connected handler replays after every connection so topics survive reconnects.
 * IsProactivelyDisconnect is shared by DisConnectAsync, ReconnectAsync and the disconnected
 * handler, and decides whether a dropped connection is followed by an automatic reconnect. The
 * remaining classes carry configuration, will messages, outgoing and incoming messages, and status
 * callbacks.
 */
using Cal2.Util;
using MQTTnet;
using MQTTnet.Client;
using MQTTnet.Packets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ACalAPIService
{
    public class MqttContext : IDisposable
    {
        /// <summary>
        /// Kept from the constructor; CreateClient's handlers capture this same instance and read
        /// its callbacks at call time, so later changes to those properties take effect.
        /// </summary>
        private readonly MqttClientConfig config;
        private bool disposedValue;
        public string GroupId { get; set; }
        public string PublisherId { get; set; }
        public List<MqttSubscribeParm> ReplyDataSet { get; set; }

        public IMqttClient MqttClient { get; set; }

        /// <summary>
        /// Set true just before a requested disconnect and false on create or reconnect; the
        /// disconnected handler reads it to skip the automatic 2-second reconnect.
        /// </summary>
        private bool IsProactivelyDisconnect = false;

        /// <summary>
        /// Every topic filter the client should hold, with one entry per topic string; the
        /// connected handler replays it, and it is filled from config.SubscribeTopics and kept in
        /// step by Subscribe and Unsubscribe.
        /// </summary>
        private MqttClientSubscribeOptions mqttClientSubscribeOptionsAll;

        /// <summary>
        /// Leaves config, MqttClient and mqttClientSubscribeOptionsAll null, so Subscribe,
        /// Unsubscribe and the connection methods need an instance built with the three-argument
        /// constructor.
        /// </summary>
        public MqttContext()
        {

        }

        public MqttContext(MqttClientConfig config, string groupId, string publisherId)
        {
            this.config = config;

            // CreateClient runs synchronously up to its ConnectAsync await. The client, handlers
            // and filter list therefore exist when the constructor continues, but the constructor
            // returns without waiting for the connection itself.
            CreateClient(config);

            GroupId = groupId;
            ReplyDataSet = new List<MqttSubscribeParm>();
            PublisherId = publisherId;
        }

        /// <summary>
        /// subscribe topic
        /// </summary>
        /// <param name="topics"></param>//要订阅的消息列表
        /// <param name="qosLevels"></param>//0-最多一次；1-至少一次（保证收到，但不排除收到重复的消息）；2-一次（确保消息收到）。
        public void Subscribe(string[] topics, byte[] qosLevels)
        {
            // A null or empty topic list does nothing, and this is checked before qosLevels is
            // looked at.
            if (topics == null || topics.Length == 0) return;

            // QoS values pair with topics by index, e.g. topics {"a","b"} with qosLevels {1,0}
            // subscribes a at level 1 and b at level 0.
            if (qosLevels == null || qosLevels.Length != topics.Length) throw new Exception($"when Subscribe topic, qosLevels count is not equals topics count!");

            MqttClientSubscribeOptions mqttClientSubscribeOptions = new MqttClientSubscribeOptions();
            for (int i = 0; i < topics.Length; i++)
            {
                var mqttTopicFilter = new MqttTopicFilter() { Topic = topics[i], QualityOfServiceLevel = (MQTTnet.Protocol.MqttQualityOfServiceLevel)qosLevels[i] };

                mqttClientSubscribeOptions.TopicFilters.Add(mqttTopicFilter);

                // Only a topic not yet recorded is added. Re-subscribing an existing topic with
                // another QoS sends the new level now, but a reconnect replays the first recorded
                // level.
                if (!mqttClientSubscribeOptionsAll.TopicFilters.Any(x => x.Topic == topics[i]))
                    mqttClientSubscribeOptionsAll.TopicFilters.Add(mqttTopicFilter);

            }

            // Only the filters from this call are sent, and the method returns without waiting for
            // the broker's reply.
            MqttClient.SubscribeAsync(mqttClientSubscribeOptions);
        }

        public void Unsubscribe(string[] topics)
        {
            if (topics == null || topics.Length == 0) return;

            MqttClientUnsubscribeOptions mqttClientUnsubscribeOptions = new MqttClientUnsubscribeOptions()
            {
                TopicFilters = topics.ToList()
            };

            // Removing the recorded filters keeps the connected handler from subscribing these
            // topics again after a reconnect.
            var topicFilterList = mqttClientSubscribeOptionsAll.TopicFilters.Where(topicFilter => topics.Contains(topicFilter.Topic)).ToList();

            foreach (var mqttTopicFilter in topicFilterList)
            {
                mqttClientSubscribeOptionsAll.TopicFilters.Remove(mqttTopicFilter);
            }


            MqttClient.UnsubscribeAsync(mqttClientUnsubscribeOptions);
        }

        public async Task Publish(MqttSendParm pram)
        {
            try
            {
                // A null pram sends nothing. Any exception from building or publishing is caught,
                // so the returned task completes without error either way.
                if (pram != null)
                {
                    var applicationMessage = new MqttApplicationMessageBuilder()
                               .WithTopic(pram.Topic)//要发插的主题
                               .WithPayload(pram.Message)//要发插的消息
                               .WithQualityOfServiceLevel((MQTTnet.Protocol.MqttQualityOfServiceLevel)pram.QosLevel)//发布消息质量等级,0:最多一次分发消息，根据底层网络保证传送。消息丢失或重复。这个级别可用于，比如环境传感器数据，单次的数据丢失没关系，因为不久后还会有第二次发送。
                                                                                                                    //1:最少一次分发消息，保证消息能到达，但消息可能会重复。
                                                                                                                    //2：只有一次分发消息，保证消息只能到达一次，，例如，在计费系统中，这种事情就是非常重要的。
                               .WithRetainFlag(pram.Retain)
                               .Build();
                    await MqttClient.PublishAsync(applicationMessage, System.Threading.CancellationToken.None);
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reports true both when the disconnect succeeds and when it throws.
        /// </summary>
        public async Task<bool> DisConnectAsync(MqttClientDisconnectOptionsReason reason = MqttClientDisconnectOptionsReason.NormalDisconnection, string reasonString = null)
        {
            try
            {
                // Set before DisconnectAsync so that the disconnected handler, which can fire as
                // soon as the connection drops, already sees the flag and skips its automatic
                // reconnect.
                IsProactivelyDisconnect = true;
                await MqttClient.DisconnectAsync(new MqttClientDisconnectOptions { Reason = reason, ReasonString = reasonString });
                return true;
            }
            catch (Exception)
            {
                return true;
            }
        }

        public async Task ReconnectAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Cleared first so that a later unrequested drop is again followed by the automatic
            // reconnect.
            IsProactivelyDisconnect = false;
            await MQTTnet.Client.MqttClientExtensions.ReconnectAsync(MqttClient, cancellationToken);
        }

        #region private
        /// <summary>
        /// Builds the options, creates the client, seeds the replay list and attaches the handlers
        /// before connecting, so the first ConnectedAsync event is already handled.
        /// </summary>
        private async Task CreateClient(MqttClientConfig config)
        {
            var _this = this;
            _this.IsProactivelyDisconnect = false;

            // KeepAlivePeriod is in seconds, e.g. 60 gives a one-minute keep-alive; Username and
            // Password are always passed as credentials.
            var optionsBuilder = new MqttClientOptionsBuilder()
                                   .WithTcpServer(config.Host, config.Port)
                                   .WithClientId(config.ClientId)
                                   .WithCredentials(config.Username, config.Password)
                                   .WithKeepAlivePeriod(TimeSpan.FromSeconds(config.KeepAlivePeriod))
                                   .WithCleanSession(config.CleanSession);

            if (config.MqttWillMessage != null)//遗嘱消息
                optionsBuilder
                                    .WithWillTopic(config.MqttWillMessage.Topic)//遗嘱消息主题
                                    .WithWillPayload(config.MqttWillMessage.Payload)//遗嘱消息内容
                                    .WithWillQualityOfServiceLevel(config.MqttWillMessage.QualityOfServiceLevel)//遗嘱消息级别
                                    .WithWillRetain(config.MqttWillMessage.Retain);//遗嘱消息是否保留

            var options = optionsBuilder.Build();

            var factory = new MqttFactory();
            this.MqttClient = factory.CreateMqttClient();

            // Starts empty on each CreateClient call, so the replay list holds only the config
            // topics plus topics from later Subscribe calls.
            _this.mqttClientSubscribeOptionsAll = factory.CreateSubscribeOptionsBuilder().Build();

            //订阅动作优先级 config.SubscribeAction > config.SubscribeTopics
            if (config.SubscribeAction != null)
            {
                // The custom action runs before the client connects and receives the factory and
                // client. Its subscriptions are not added to the replay list.
                config.SubscribeAction(factory, _this.MqttClient);
            }
            else
            {
                if (config.SubscribeTopics != null)
                {
                    foreach (var item in config.SubscribeTopics)
                    {
                        // Each dictionary entry maps a topic to a QoS byte, e.g. {"x/y", 1}
                        // becomes a level-1 filter.
                        MqttTopicFilter topicFilter = new MqttTopicFilter() { Topic = item.Key, QualityOfServiceLevel = (MQTTnet.Protocol.MqttQualityOfServiceLevel)item.Value };

                        _this.mqttClientSubscribeOptionsAll.TopicFilters.Add(topicFilter);
                    }
                }
            }




            //连接成功后事件处理
            _this.MqttClient.ConnectedAsync += async (args) =>
            {
                // StatusAction and its ConnectedAction may each be null. It fires on the first
                // connection and on every reconnect.
                config.StatusAction?.ConnectedAction?.Invoke();

                // Also performs the initial subscription for config.SubscribeTopics, since
                // CreateClient only records them before connecting.
                if (_this.mqttClientSubscribeOptionsAll.TopicFilters.Any())
                {
                    //自动重连后重新订阅消息，以保证服务端能主动推送数据到客户端
                    var subscribeResult = await _this.MqttClient.SubscribeAsync(_this.mqttClientSubscribeOptionsAll, System.Threading.CancellationToken.None);
                }
            };

            //收到消息事件
            _this.MqttClient.ApplicationMessageReceivedAsync += async (MqttApplicationMessageReceivedEventArgs args) =>
            {
                try
                {
                    // PayloadSegment.Array is passed as the message bytes. Exceptions from the
                    // callback are caught so they do not reach the client's event dispatch.
                    await config.MsgPublishReceivedAction(new MqttSubscribeParm(args.ApplicationMessage.Topic, args.ApplicationMessage.PayloadSegment.Array, args.ApplicationMessage));
                }
                catch (Exception)
                {
                }

            };

            //断开连接后事件处理
            _this.MqttClient.DisconnectedAsync += async (MqttClientDisconnectedEventArgs e) =>
            {
                // Invoked on every disconnect, requested or not, before the reconnect decision.
                config.StatusAction?.DisConnectedAction?.Invoke();

                //客户端主动断开连接
                if (_this.IsProactivelyDisconnect)
                {
                    return;
                }

                //被动断开后2秒自动尝试重连
                await Task.Delay(TimeSpan.FromSeconds(2));
                try
                {
                    // Exceptions from the reconnect attempt are caught so the handler itself never
                    // faults.
                    await _this.MqttClient.ReconnectAsync();
                }
                catch
                {
                }
            };

            //连接服务器
            try
            {
                // A failed connect is caught here, so CreateClient's task completes without error.
                await _this.MqttClient.ConnectAsync(options, System.Threading.CancellationToken.None);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// disposedValue makes repeated calls do nothing; only the MQTT client is released, and
        /// only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {

                    MqttClient?.Dispose();
                }

                disposedValue = true;
            }
        }
        public void Dispose()
        {
            // 请勿更改此代码。将清理代码放入“Dispose(bool disposing)”方法中
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Connection and subscription settings consumed by CreateClient. SubscribeTopics maps topic
    /// names to QoS bytes and is ignored when SubscribeAction is set.
    /// </summary>
    public class MqttClientConfig
    {
        public string Host { get; set; }

        public int Port { get; set; }

        public string ClientId { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public bool CleanSession { get; set; }

        public ushort KeepAlivePeriod { get; set; }

        public Dictionary<string, byte> SubscribeTopics { get; set; }

        /// <summary>
        /// Receives every incoming message from the client's message handler.
        /// </summary>
        public Func<MqttSubscribeParm, Task> MsgPublishReceivedAction { get; set; }

        public Action<MqttFactory, IMqttClient> SubscribeAction { get; set; }

        public StatusAction StatusAction { get; set; }

        public MqttWillMessage MqttWillMessage { get; set; }

        public MqttClientConfig(string host,
                                int port,
                                string clientId,
                                string username,
                                string password,
                                bool cleanSession,
                                ushort keepAlivePeriod,
                                Dictionary<string, byte> subscribeTopics,
                                Func<MqttSubscribeParm, Task> msgPublishReceivedAction,
                                Action<MqttFactory, IMqttClient> subscribeAction = null,
                                StatusAction statusAction = null,
                                MqttWillMessage mqttWillMessage = null)
        {
            Host = host;
            Port = port;
            ClientId = clientId;
            Username = username;
            Password = password;
            CleanSession = cleanSession;
            KeepAlivePeriod = keepAlivePeriod;
            SubscribeTopics = subscribeTopics;
            MsgPublishReceivedAction = msgPublishReceivedAction;
            SubscribeAction = subscribeAction;

            StatusAction = statusAction;
            MqttWillMessage = mqttWillMessage;
        }
    }
    /// <summary>
    /// Last-will message the broker publishes if the client drops without a clean disconnect;
    /// CreateClient applies it only when it is non-null.
    /// </summary>
    public class MqttWillMessage
    {
        public string Topic { get; set; }

        public byte[] Payload { get; set; }

        public MQTTnet.Protocol.MqttQualityOfServiceLevel QualityOfServiceLevel { get; set; }

        public bool Retain { get; set; }

        public MqttWillMessage(string topic, byte[] payload, MQTTnet.Protocol.MqttQualityOfServiceLevel qos, bool retain)
        {
            Topic = topic;
            Payload = payload;
            QualityOfServiceLevel = qos;
            Retain = retain;
        }
    }
    /// <summary>
    /// Outgoing message for Publish. QosLevel is cast to the MQTTnet level enum, so 0, 1 and 2 are
    /// the meaningful values, and the defaults are level 0 without retain.
    /// </summary>
    public class MqttSendParm
    {
        public string Topic { get; set; }
        public byte[] Message { get; set; }
        public byte QosLevel { get; set; }
        public bool Retain { get; set; }

        public MqttSendParm(string topic, byte[] message, byte qosLevel = 0, bool retain = false)
        {
            Topic = topic;
            Message = message;
            QosLevel = qosLevel;
            Retain = retain;
        }
    }
    /// <summary>
    /// Incoming message handed to MsgPublishReceivedAction, with the topic and payload bytes
    /// alongside the full MQTTnet message for its other properties.
    /// </summary>
    public class MqttSubscribeParm
    {
        public string Topic { get; set; }
        public byte[] Message { get; set; }
        public MqttApplicationMessage ApplicationMessage { get; set; }
        public MqttSubscribeParm(string topic, byte[] message, MqttApplicationMessage appMsg)
        {
            Topic = topic;
            Message = message;
            ApplicationMessage = appMsg;
        }
    }
    /// <summary>
    /// Connection settings that carry a GroupName instead of subscription topics and a message
    /// callback.
    /// </summary>
    public class MqttConfig
    {
        public string Host { get; set; }

        public int Port { get; set; }

        public string ClientId { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }
        public string GroupName { get; set; }
        public StatusAction StatusAction { get; set; }

        public MqttWillMessage MqttWillMessage { get; set; }

        public MqttConfig(string host,
                                int port,
                                string clientId,
                                string username,
                                string password,
                                string groupName,
                                StatusAction statusAction = null,
                                MqttWillMessage mqttWillMessage = null)
        {
            Host = host;
            Port = port;
            ClientId = clientId;
            Username = username;
            Password = password;
            GroupName = groupName;

            StatusAction = statusAction;
            MqttWillMessage = mqttWillMessage;
        }
    }

    /// <summary>
    /// Optional callbacks run from the connected and disconnected handlers, including on automatic
    /// reconnects; either may be left null.
    /// </summary>
    public class StatusAction
    {
        public Action ConnectedAction { get; set; }

        public Action DisConnectedAction { get; set; }
    }
}
