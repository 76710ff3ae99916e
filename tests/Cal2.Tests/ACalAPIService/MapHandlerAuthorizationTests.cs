using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ACalAPIService;
using ACalAPIService.Json;
using ACalAPIService.MAP;
using ACalAPIService.DataContracts.References;
using ACalAPIService.MAP.Handler;
using ACalAPIService.MAPServices;
using ACalAPIService.MAPServices.MapModel;
using ACalAPIService.MAPServices.MQTTHandler.Handler;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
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

    /// <summary>
    /// The administrator's "audit new terminals" setting, saved as the settings screen saves it,
    /// applied to a device that first reports itself, against the factory database copied to a
    /// temporary folder that also holds the API service settings file.
    /// </summary>
    // Beside the other EF tests: it points the user data folder at a temporary one.
    [Collection("ModuleBase")]
    public class MapNewDeviceStateTests
    {
        [Fact]
        public void NewDeviceIsPendingWhenNewTerminalsAreAudited()
        {
            string folder = Path.Combine(Path.GetTempPath(), "MapNewDeviceStateTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Configs"));
            FieldInfo apiBasePath = typeof(Cal2FileSystem).GetField("_APIServiceManagerBasePath", BindingFlags.NonPublic | BindingFlags.Instance);
            object oldApiBasePath = apiBasePath.GetValue(Cal2FileSystem.Instance);
            AuthorizationMode oldMode = AppServiceHelper.ApiServiceSettings.AuthorizationMode;
            ServerStatus oldStatus = global::ACalAPIService.ACalAPIService.ServerStatus;
            apiBasePath.SetValue(Cal2FileSystem.Instance, folder);
            AppServiceHelper.ApiServiceSettings.AuthorizationMode = AuthorizationMode.None;
            global::ACalAPIService.ACalAPIService.ServerStatus = new ServerStatus { OnlineAppIds = new List<string>() };
            Cal2FileSystem.Instance.ClientDataBasePath = folder;
            try
            {
                Cal2FileSystem.Instance.SaveCustomDbPath(folder);
                Assert.True(ACalStandaloneDbService.Instance.CreateDatabase());
                new MapBaseService().SetDefaultSetting(new MAPSetting { TerminalAuditDefaultState = true });

                var handler = new AppInfoHandler().Initialize(new MapServiceInfoConfig { Id = "server" }, true, new ACalMAPService(true), "app", "v1");
                var request = new MqttRequest<APPClientInfo> { Publisher = "new-device", RequestId = "r1", Content = new APPClientInfo { DeviceId = "new-device", DeviceSN = "SN1", Name = "pad" } };
                handler.HandleAsync(new MqttSubscribeParm(handler.Topic, request.ObjectToBase64Bytes(), null), handler.Topic);

                Assert.Equal(MapAppClientInfoState.Pending, MapAppInfoDAO.ListAll().Single(x => x.DeviceId == "new-device").State);
            }
            finally
            {
                GlobalMemoryState.AppInfo.RemoveAll(x => x.DeviceId == "new-device");
                global::ACalAPIService.ACalAPIService.ServerStatus = oldStatus;
                AppServiceHelper.ApiServiceSettings.AuthorizationMode = oldMode;
                apiBasePath.SetValue(Cal2FileSystem.Instance, oldApiBasePath);
                Cal2FileSystem.Instance.ClientDataBasePath = null;
                SQLiteConnection.ClearAllPools();
                Directory.Delete(folder, true);
            }
        }
    }
}
