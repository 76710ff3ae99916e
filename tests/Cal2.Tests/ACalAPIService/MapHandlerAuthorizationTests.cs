using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ACalAPIService;
using ACalAPIService.Json;
using ACalAPIService.MAP;
using ACalAPIService.MAP.Handler;
using ACalAPIService.MAPServices.MapModel;
using ACalAPIService.MAPServices.MQTTHandler.Handler;
using Cal2.DomainModel.Common;
using MQTTnet;
using MQTTnet.Client;
using Xunit;

namespace Cal2.Tests.ACalAPIService
{
    /// <summary>
    /// The MAP handlers' device check, driven as ACalMAPService hands them a message, with the
    /// replies caught by a client that only records what is published.
    /// </summary>
    public class MapHandlerAuthorizationTests
    {
        [Theory]
        [InlineData(typeof(DUTTestQueueHandler))]
        [InlineData(typeof(DUTInfoGetHandler))]
        [InlineData(typeof(UserListHandler))]
        [InlineData(typeof(BaseDataMeasurementStandardHandler))]
        public void RequestFromUnregisteredDeviceIsRefused(Type handlerType)
        {
            var client = new RecordingMqttClient();
            var service = new ACalMAPService(true) { MqttContext = new MqttContext { MqttClient = client } };
            var handler = ((IHandlerBase)Activator.CreateInstance(handlerType))
                .Initialize(new MapServiceInfoConfig { Id = "server" }, true, service, "app", "v1");
            var request = new MqttRequest<object> { Publisher = "never-online-" + handlerType.Name, RequestId = "r1" };

            handler.HandleAsync(new MqttSubscribeParm(handler.Topic, request.ObjectToBase64Bytes(), null), handler.Topic);

            var reply = Assert.Single(client.Published);
            var result = reply.PayloadSegment.ToArray().Base64BytesToObject<MqttResult<object>>();
            Assert.Equal(MqttResultCode._10003, result.Code);
            Assert.Null(result.Content);
        }

        private class RecordingMqttClient : IMqttClient
        {
            public readonly List<MqttApplicationMessage> Published = new List<MqttApplicationMessage>();
            public event Func<MqttClientConnectedEventArgs, Task> ConnectedAsync { add { } remove { } }
            public event Func<MqttClientDisconnectedEventArgs, Task> DisconnectedAsync { add { } remove { } }
            public event Func<MqttApplicationMessageReceivedEventArgs, Task> ApplicationMessageReceivedAsync { add { } remove { } }
            public bool IsConnected => true;
            public MqttClientOptions Options => null;
            public Task<MqttClientConnectResult> ConnectAsync(MqttClientOptions options, CancellationToken cancellationToken = default(CancellationToken)) => throw new NotSupportedException();
            public Task DisconnectAsync(MqttClientDisconnectOptions options, CancellationToken cancellationToken = default(CancellationToken)) => throw new NotSupportedException();
            public Task<MqttClientSubscribeResult> SubscribeAsync(MqttClientSubscribeOptions options, CancellationToken cancellationToken = default(CancellationToken)) => throw new NotSupportedException();
            public Task<MqttClientUnsubscribeResult> UnsubscribeAsync(MqttClientUnsubscribeOptions options, CancellationToken cancellationToken = default(CancellationToken)) => throw new NotSupportedException();
            public Task<MqttClientPublishResult> PublishAsync(MqttApplicationMessage applicationMessage, CancellationToken cancellationToken = default(CancellationToken))
            {
                Published.Add(applicationMessage);
                return Task.FromResult(new MqttClientPublishResult());
            }
            public void Dispose() { }
        }
    }
}
