/*
 * Exposes MAP server administration calls: listing online apps, reading server info, status and
 * default terminal settings, changing one app's enabled state, saving the defaults, and restarting
 * the MQTT connections. Every method runs through AppServiceHelper.ApiFunc with
 * PermissionType.None and returns a status/value tuple. Setting changes go to the API settings INI
 * file and are announced over whichever MQTT contexts exist in GlobalMemoryState. Whether
 * MAPServiceSettingsFile exists decides if the info, settings, status and restart calls do
 * anything.
 */
using ACalAPIService.DataContracts;
using ACalAPIService.DataContracts.References;
using ACalAPIService.MAPServices.MapModel;
using ACalAPIService.MAPServices.MqttBase;
using ACalAPIService.ServiceContracts.MAP;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Util.Broadcast;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace ACalAPIService.MAPServices
{
    [MyAllowAnonymous]
    public class MapBaseService : IMapBaseService
    {
        public object GetOnlineApp()
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // Returns the list held in the shared ServerStatus as it is at this moment.
                return new Tuple<ResponseStatusCode, List<string>>(ResponseStatusCode.OK, ACalAPIService.ServerStatus.OnlineAppIds);
            }, PermissionType.None);
        }

        public object UpdateAppEnabled(UpdateAppEnabled updateAppEnabled)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // An ID that matches no client changes nothing and still returns OK.
                var client = GlobalMemoryState.AppInfo.FirstOrDefault(x => x.DeviceId == (updateAppEnabled.ID));
                if (client != null)
                {
                    // Only the in-memory AppInfo record changes here. That is the same list the
                    // MQTT handlers check to reject devices that are not enabled.
                    client.State = (Cal2.DomainModel.MapAppClientInfoState)updateAppEnabled.State;
                    // The local context is used when the client IsLocal, the cloud one otherwise;
                    // its GroupId and PublisherId shape the notice.
                    MqttContext ctx = client.IsLocal ? GlobalMemoryState.LocatMqttContexts : GlobalMemoryState.CloudMqttContexts;

                    // Sent only to the device's own topic, for example
                    // "map/v1/pk/g1/dev7/common/app_enabled_change", with the device id also used
                    // as RequestId.
                    MqttSendParm m = new MqttSendParm(
                                    "map/" + GlobalMemoryState.Version + "/" + updateAppEnabled.ProductKey + "/" + ctx.GroupId + "/" + updateAppEnabled.ID + "/common/app_enabled_change",
                                    global::ACalAPIService.Json.ObjectToBase64Converter.ObjectToBase64Bytes(new MqttRequest<object>() { RequestId = updateAppEnabled.ID, Publisher = ctx.PublisherId, Content = new { state = updateAppEnabled.State } }),
                                    1,
                                    false
                                );
                    // Not awaited, so the method returns OK before the publish finishes, and a
                    // failed publish is not reported to the caller.
                    Task handleTask = ctx.Publish(m);
                }
                return new Tuple<ResponseStatusCode, string>(ResponseStatusCode.OK, "");
            }, PermissionType.None);
        }

        public object GetServerInfo()
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // Without the MAP settings file the call still returns OK, with an empty string as
                // the value.
                if (File.Exists(Cal2FileSystem.Instance.MAPServiceSettingsFile))
                {
                    string json = File.ReadAllText(Cal2FileSystem.Instance.MAPServiceSettingsFile);
                    // The settings file is stored AES-encrypted and must be decrypted before JSON
                    // deserialization.
                    json = AES.AESDecrypt(json);
                    MapServiceInfoConfig serviceSettingConfig = JsonConvert.DeserializeObject<MapServiceInfoConfig>(json);

                    // Called without a deviceId, so States in the result covers every registered
                    // device.
                    return new Tuple<ResponseStatusCode, PlatformServiceInfo>(ResponseStatusCode.OK, PlatformService.GetPlatformInfo(serviceSettingConfig));


                }
                else
                {
                    return new Tuple<ResponseStatusCode, string>(ResponseStatusCode.OK, "");


                }

            }, PermissionType.None);
        }

        public object GetDefaultSetting()
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // The MAP settings file only gates the answer; both values are read from the API
                // settings INI, section MAPSetting.
                if (File.Exists(Cal2FileSystem.Instance.MAPServiceSettingsFile))
                {
                    string DefaultState = INIFile.ReadINIValue(Cal2FileSystem.Instance.APIServiceSettingsFile, "MAPSetting", "TerminalAuditDefaultState");
                    string TerminalRequireLogin = INIFile.ReadINIValue(Cal2FileSystem.Instance.APIServiceSettingsFile, "MAPSetting", "TerminalRequireLogin");
                    // Missing keys fall back to "2" and "0", and both of those map to false below.
                    if (string.IsNullOrEmpty(DefaultState))
                    {
                        DefaultState = "2";
                    }
                    if (string.IsNullOrEmpty(TerminalRequireLogin))
                    {
                        TerminalRequireLogin = "0";
                    }

                    // Only the text "1" counts as true, which matches what SetDefaultSetting
                    // writes. For example, a stored "2" gives TerminalAuditDefaultState false.
                    var ret = new
                    {
                        TerminalRequireLogin = TerminalRequireLogin == "1",
                        TerminalAuditDefaultState = DefaultState == "1"
                    };

                    return new Tuple<ResponseStatusCode, string>(ResponseStatusCode.OK, Newtonsoft.Json.JsonConvert.SerializeObject(ret));

                }
                else
                {
                    return new Tuple<ResponseStatusCode, string>(ResponseStatusCode.OK, "");

                }

            }, PermissionType.None);
        }

        public object SetDefaultSetting(MAPSetting enable)
        {
            return AppServiceHelper.ApiFunc(() =>
            {

                // Stored encoding: audit default on is 1 and off is 2; login required is 1 and not
                // required is 0.
                int eState = 2;
                if (enable.TerminalAuditDefaultState)
                {
                    eState = 1;
                }
                int TerminalRequireLogin = 0;
                if (enable.TerminalRequireLogin)
                {
                    TerminalRequireLogin = 1;

                }

                // The INI values are written before any notice is published, and they are written
                // even when no MQTT context exists.
                INIFile.WriteINIValue(Cal2FileSystem.Instance.APIServiceSettingsFile, "MAPSetting", "TerminalAuditDefaultState", eState.ToString());
                INIFile.WriteINIValue(Cal2FileSystem.Instance.APIServiceSettingsFile, "MAPSetting", "TerminalRequireLogin", TerminalRequireLogin.ToString());

                if (GlobalMemoryState.CloudMqttContexts != null)
                {


                    // The change notice goes to the group-wide /0/ topic, which has no product key
                    // segment. The context's own PublisherId is both RequestId and Publisher, and
                    // the local context gets the same notice below.
                    MqttSendParm m = new MqttSendParm(
                        "map/" + GlobalMemoryState.Version + "/" + GlobalMemoryState.CloudMqttContexts.GroupId + "/0/common/map_config_change",
                        global::ACalAPIService.Json.ObjectToBase64Converter.ObjectToBase64Bytes(new MqttRequest<object>() { RequestId = GlobalMemoryState.CloudMqttContexts?.PublisherId, Publisher = GlobalMemoryState.CloudMqttContexts?.PublisherId, Content = new { TerminalAuditDefaultState = enable.TerminalAuditDefaultState, TerminalRequireLogin = enable.TerminalRequireLogin } }),
                        1,
                        false
                    );
                    // Not awaited: the method returns OK whether or not the publish succeeds.
                    GlobalMemoryState.CloudMqttContexts?.Publish(m);
                }
                if (GlobalMemoryState.LocatMqttContexts != null)
                {
                    MqttSendParm m = new MqttSendParm(
                        "map/" + GlobalMemoryState.Version + "/" + GlobalMemoryState.LocatMqttContexts.GroupId + "/0/common/map_config_change",
                        global::ACalAPIService.Json.ObjectToBase64Converter.ObjectToBase64Bytes(new MqttRequest<object>() { RequestId = GlobalMemoryState.LocatMqttContexts?.PublisherId, Publisher = GlobalMemoryState.LocatMqttContexts?.PublisherId, Content = new { TerminalAuditDefaultState = enable.TerminalAuditDefaultState, TerminalRequireLogin = enable.TerminalRequireLogin } }),
                        1,
                        false
                    );
                    GlobalMemoryState.LocatMqttContexts?.Publish(m);
                }
                return new Tuple<ResponseStatusCode, string>(ResponseStatusCode.OK, "");

            }, PermissionType.None);
        }


        public object GetServerStatus()
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                if (File.Exists(Cal2FileSystem.Instance.MAPServiceSettingsFile))
                {


                    // Returns the shared ServerStatus object; its two connection flags are
                    // computed each time they are read.
                    return new Tuple<ResponseStatusCode, ServerStatus>(ResponseStatusCode.OK, ACalAPIService.ServerStatus);
                }
                else
                {
                    return new Tuple<ResponseStatusCode, string>(ResponseStatusCode.OK, "");

                }

            }, PermissionType.None);
        }

        public object SetServerConfigChangeType(MAPServerConfigChangeType mAPServerConfigChangeType)
        {


            return AppServiceHelper.ApiFunc(() =>
            {
                if (File.Exists(Cal2FileSystem.Instance.MAPServiceSettingsFile))
                {
                    // StopMqttCloudThread receives the ChangeType; after a two-second pause the
                    // MQTT server is started again.
                    ACalAPIService.StopMqttCloudThread(mAPServerConfigChangeType.ChangeType);
                    // Blocks the request thread, so this call takes at least two seconds.
                    Thread.Sleep(2000);
                    ACalAPIService.StartMqttServer();
                    return new Tuple<ResponseStatusCode, string>(ResponseStatusCode.OK, "");
                }
                else
                {
                    return new Tuple<ResponseStatusCode, string>(ResponseStatusCode.OK, "");

                }

            }, PermissionType.None);
        }


    }

    /// <summary>
    /// The two Connected flags are computed live from GlobalMemoryState, while the change times,
    /// OnlineAppIds and Version are plain settable properties.
    /// </summary>
    public class ServerStatus
    {
        public bool LocalMqttConnected
        {
            get
            {
                try
                {
                    // A null anywhere along the chain, or any exception from the client, reads as
                    // not connected.
                    return GlobalMemoryState.LocatMqttContexts?.MqttClient?.IsConnected ?? false;
                }
                catch (Exception) { return false; }
            }
        }
        public bool CloudMqttConnected
        {
            get
            {
                try
                {
                    return GlobalMemoryState.CloudMqttContexts?.MqttClient?.IsConnected ?? false;
                }
                catch (Exception) { return false; }
            }
        }
        public DateTime LocalMqttChangeTime { get; set; }
        public DateTime CloudMqttChangeTime { get; set; }

        public List<string> OnlineAppIds { get; set; }
        public string Version { get; set; }
    }
}
