/*
 * Runs one MQTT side of the MAP platform, either the local broker or the cloud broker, as chosen
 * by the constructor flag. The constructor decrypts the settings and creates a handler for each
 * handler key listed per product in MapConfigs.xml. It then subscribes to the handlers' topics and
 * builds the MqttContext. Received messages come back through MsgPublishReceivedAction, which
 * queues replies and passes requests to the handler with the matching topic. Connection events
 * publish online status and stamp status times, while a last-will message covers going offline.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Reflection;
using MQTTnet;
using System.IO;
using System.Net.Http;
using ACalAPIService.Json;
using ACalAPIService.MAPServices;
using Cal2.DomainModel.TestConfiguration;
using ACalAPIService.MAPServices.MqttBase;
using ACalAPIService.MAPServices.MapModel;
using Newtonsoft.Json;
using System.Net.NetworkInformation;
using MQTTnet.Protocol;

namespace ACalAPIService.MAP
{
    public class ACalMAPService : ServiceBase
    {
        /// <summary>
        /// Selects the connection settings, the GlobalMemoryState slot and the status time field.
        /// </summary>
        public bool IsLocal;
        public string ServerGroupid;

        /// <summary>
        /// Stays null when settings are missing or construction fails; handlers publish their
        /// replies through it.
        /// </summary>
        public MqttContext MqttContext { get; set; }
        /// <summary>
        /// mqtt连接配置
        /// </summary>
        public MapServiceInfoConfig mapConfig { get; set; }

        /// <summary>
        /// 处理器列表
        /// </summary>
        public List<IHandlerBase> handlers = new List<IHandlerBase>();
        
        public ACalMAPService(bool isLocal)
        {
            try
            {
                this.IsLocal = isLocal;
                #region 初始化mqtt相关
                //配置集合，格式为Item1(产品Key)|Item2(处理方类型)
                if (File.Exists(Cal2FileSystem.Instance.MAPServiceSettingsFile))
                {
                    string settingsText = File.ReadAllText(Cal2FileSystem.Instance.MAPServiceSettingsFile);
                    // The settings file is AES-encrypted and is decrypted before JSON parsing.
                    settingsText = AES.AESDecrypt(settingsText);
                    // 将设置转换为对象

                    mapConfig = Newtonsoft.Json.JsonConvert.DeserializeObject<MapServiceInfoConfig>(settingsText);
                }
                // Without usable settings, no handlers, connection or MqttContext are created.
                if (mapConfig == null) return;

                ServerGroupid = AppServiceHelper.ServerNumber;
                string mapconfigsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configs/MapConfigs.xml");
                // Maps each product key to a comma-separated list of handler keys.
                var mapConfigKeys = XmlConfigParser.ParseProductAbilities(mapconfigsPath);

                var ihandlersDataSet = new List<IHandlerBase>();
                var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "ACalAPIService");
                // Each IHandlerBase type in this assembly is created through its parameterless
                // constructor; these instances serve only to find handlers by Key.
                var iHandlerTypeList = assembly.GetTypes().Where(t => t.GetInterfaces().Contains(typeof(IHandlerBase))).ToList();
                foreach (var iHandlerType in iHandlerTypeList)
                {
                    ihandlersDataSet.Add(Activator.CreateInstance(iHandlerType) as IHandlerBase);
                }
                foreach (var iHandler in mapConfigKeys)
                {
                    var ihandlerKey = iHandler.Value.ToString();

                    var keys = ihandlerKey.Split(',');
                    foreach (var key in keys)
                    {
                        // Keys are trimmed and unknown keys are skipped. A key listed under two
                        // products yields two handlers with different topics.
                        var handler = ihandlersDataSet.FirstOrDefault(x => x.Key == key.Trim());
                        if (handler != null)
                            handlers.Add(handler.Initialize(mapConfig, IsLocal, this, iHandler.Key.ToString(), GlobalMemoryState.Version));
                    }
                }

                // Dictionary.Add throws on a repeated topic, which lands in the catch below and
                // leaves MqttContext null.
                Dictionary<string, byte> topicDictionary = new Dictionary<string, byte>();
                foreach (var handler in handlers)
                {
                    topicDictionary.Add(handler.Topic, handler.MyMqttMsgBase);
                }

                var host = "";
                var port = 0;
                var userName = "";
                var userPwd = "";


                // The broker sends this as the last-will message if the connection drops without a
                // clean disconnect, with the same payload as the online announcement.
                var userDisconnectedTopic = $"map/{GlobalMemoryState.Version}/{ServerGroupid}/0/common/platform_offline";
                //本地服务
                if (isLocal)
                {
                    host = mapConfig.LocalService.UrlOrIp;
                    port = int.Parse(mapConfig.LocalService.Port);
                    userName = "";
                    userPwd = "";
                }
                else
                {
                    // Cloud broker settings come from license items. A missing code makes
                    // FirstOrDefault return null, and the resulting exception is logged by the
                    // catch.
                    host = mapConfig.Licenses.LicenseItemValue
                         .FirstOrDefault(x => x.Code == "MQTT_BROKER_SERVER_URI").Value.ToString();
                    port = Convert.ToInt32(mapConfig.Licenses.LicenseItemValue
                       .FirstOrDefault(x => x.Code == "MQTT_BROKER_SERVER_PORT").Value);
                    userName = mapConfig.Licenses.LicenseItemValue
                        .FirstOrDefault(x => x.Code == "MQTT_BROKER_SERVER_USERNAME").Value.ToString();
                    userPwd = mapConfig.Licenses.LicenseItemValue
                        .FirstOrDefault(x => x.Code == "MQTT_BROKER_SERVER_PWD").Value.ToString();
                }

                StatusAction stat = new StatusAction();
                stat.ConnectedAction += ConnectedAction;
                stat.DisConnectedAction += DisConnectedAction;

                // A new GUID suffix gives each instance its own client id.
                MqttClientConfig mqttClientConfig = new MqttClientConfig(
                    host.Trim(), port, "map_server" + Guid.NewGuid().ToString(), userName.Trim(), userPwd.Trim(), true, 60,
                    topicDictionary, MsgPublishReceivedAction, null, stat, new MqttWillMessage(userDisconnectedTopic, GetPlatformServiceInfo("").ObjectToBase64Bytes(), MqttQualityOfServiceLevel.AtLeastOnce, false));

                this.MqttContext = new MqttContext(mqttClientConfig, ServerGroupid, mapConfig.Id);
                if (isLocal)
                {
                    GlobalMemoryState.LocatMqttContexts = this.MqttContext;
                }
                else
                {
                    GlobalMemoryState.CloudMqttContexts = this.MqttContext;
                }
                #endregion
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        private async Task MsgPublishReceivedAction(MqttSubscribeParm parm)
        {

            try
            {
                // Topics ending in _reply answer requests this side sent, so they are queued in
                // ReplyDataSet instead of being dispatched.
                if (parm.Topic.EndsWith("_reply"))
                {
                    this.MqttContext.ReplyDataSet.Add(parm);
                }
                else
                {
                    // Every request first loads the admin user, sets it as the current and
                    // logged-in user, and reloads settings.
                    UserDAO userDAO = new UserDAO();
                    User user = userDAO.GetUser("admin");
                    Services.ServicesCommon.SetCurrentUser(user);
                    Services.ServicesCommon.LoadSettings();
                    GlobalParam.Instance.LoginUser = user;
                    var handler = handlers.FirstOrDefault(x => x.Topic == parm.Topic);
                    if (handler != null)
                    {
                        // HandleAsync is async void, so this call returns at the handler's first
                        // await without waiting for the reply.
                        handler.HandleAsync(parm, parm.Topic);
                    }
                }
            }
            catch (Exception ex)
            {

                Cal2Logger.Instance.Exception(ex);
            }
        }

        public MqttRequest<PlatformServiceInfo> GetPlatformServiceInfo(string deviceId = "")
        {
            var platformInfo = PlatformService.GetPlatformInfo(mapConfig, deviceId);
            // Publisher and RequestId both carry the service's own config Id, and the receiver
            // list is empty.
            var platformInfoMqtt = new MqttRequest<PlatformServiceInfo>
            {
                Publisher = mapConfig.Id,
                RequestId = mapConfig.Id,
                ReceiveIds = new List<string>(),
                Content = platformInfo
            };
            return platformInfoMqtt;
        }

        private void ConnectedAction()
        {
            try
            {
                Cal2Logger.Instance.Info("platform_online"+IsLocal.ToString());
                // Runs whenever StatusAction reports a connection, publishing the online
                // announcement with the platform info payload.
                MqttSendParm sendParm = new MqttSendParm($"map/{GlobalMemoryState.Version}/{ServerGroupid}/0/common/platform_online", GetPlatformServiceInfo("").ObjectToBase64Bytes());
                this.MqttContext.Publish(sendParm);
                if (IsLocal)
                {
                    ACalAPIService.ServerStatus.LocalMqttChangeTime = DateTime.Now;
                }
                else
                {
                    ACalAPIService.ServerStatus.CloudMqttChangeTime = DateTime.Now;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
        private void DisConnectedAction()
        {
            // The same field is stamped on connect, so it holds the latest change in either
            // direction.
            if (IsLocal)
            {
                ACalAPIService.ServerStatus.LocalMqttChangeTime = DateTime.Now;
            }
            else
            {
                ACalAPIService.ServerStatus.CloudMqttChangeTime = DateTime.Now;
            }
            Cal2Logger.Instance.Info( "DisConnectedAction");
        }

    }
}
