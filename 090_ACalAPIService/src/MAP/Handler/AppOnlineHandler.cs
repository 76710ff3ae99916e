/*
 * Handles app-online announcements that arrive over MQTT. Initialize acts as a factory: it returns
 * a new handler with its config, connection and subscription topic set, and HandleAsync then
 * processes each message on that handler. A valid announcement adds the device to
 * ServerStatus.OnlineAppIds, saves or updates its stored record, and writes a system log when a
 * record is created. It then replaces the device's entry in GlobalMemoryState.AppInfo and
 * publishes the platform service info back to that device. UserListHandler and UserLoginHandler
 * check that AppInfo entry before serving a publisher, so a device must announce itself here
 * before those requests can succeed.
 */
using ACalAPIService.MAPServices.MapModel;
using ACalAPIService.Json;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using ACalAPIService.MAPServices;
using Cal2.Util;

namespace ACalAPIService.MAP.Handler
{
    public class AppOnlineHandler : IHandlerBase
    {
        /// <summary>
        /// MAP 服务节点配置信息
        /// </summary>
        public MapServiceInfoConfig mapConfig { get; set; }
        /// <summary>
        /// 是否本地连接
        /// </summary>
        public bool IsLocal { get; set; }
        /// <summary>
        /// 本地MAP连接
        /// </summary>
        public ACalMAPService ACalMAPService { get; set; }
        /// <summary>
        /// 发布主题
        /// </summary>
        public string Topic { get; set; }

        /// <summary>
        /// 获取请求数据信息解析类信息
        /// </summary>
        public byte MyMqttMsgBase
        {
            get
            {
                return 1;
            }
        }

        public string Key
        {
            get
            {
                // Key is the last part of Topic, and its app_online part is what HandleAsync swaps
                // for platform_service_info when it builds the reply topic.
                return "common/app_online";
            }
        }


        #region 工程化方法
        /// <summary>
        /// 初始化方法
        /// </summary>
        /// <param name="_mapConfig">MAP服务节点配置信息</param>
        /// <param name="isLocal">是否本地连接</param>
        public IHandlerBase Initialize(MapServiceInfoConfig _mapConfig, bool isLocal, ACalMAPService aCalMAPService, string productKey, string version)
        {
            // Builds a new handler instead of configuring the current one, so the instance this is
            // called on serves only as a factory. For example, with version v1, productKey pk and
            // ServerGroupid g1, the topic becomes map/v1/pk/g1/0/common/app_online, and replies
            // swap the 0 segment for a device id.
            var _Instance = new AppOnlineHandler();
            _Instance.mapConfig = _mapConfig;

            _Instance.IsLocal = isLocal;
            _Instance.ACalMAPService = aCalMAPService;
            _Instance.Topic = "map/" + version + "/" + productKey + "/" + aCalMAPService.ServerGroupid + "/0/" + Key;
            return _Instance;

        }

        /// <summary>
        /// 实际处理方法
        /// </summary>
        /// <param name="parm">订阅到的数据内容</param>
        /// <param name="topic">topic主题</param>
        /// <returns></returns>
        public async void HandleAsync(MqttSubscribeParm parm, string topic)
        {
            // The outer catch only logs. A message that cannot be decoded has no RequestId or
            // Publisher to reply to, and because the method is async void the caller cannot
            // observe any failure.
            try
            {
                var request = ObjectToBase64Converter.Base64BytesToObject<MqttRequest<APPClientInfo>>(parm.Message);
                try
                {
                    //解析请求的数据
                    var clientInfo = request.Content;

                    // A null or empty DeviceId is rejected with an ERROR result whose Msg holds
                    // the message of an ArgumentNullException, and no state is changed.
                    if (string.IsNullOrEmpty(clientInfo.DeviceId) || string.IsNullOrEmpty(clientInfo.DeviceId))
                    {

                        var result = new MqttResult<string>();
                        result.Publisher = mapConfig.Id;
                        result.RequestId = request.RequestId;
                        result.Content = "parameter error";
                        result.Code = MqttResultCode.ERROR;
                        var ex = new ArgumentNullException("DeviceId");
                        result.Msg = ex.Message + Environment.NewLine + ex.StackTrace;
                        // The reply goes to the request topic with /0/ replaced by the requester's
                        // id, plus _reply. For example, map/v1/pk/g1/0/common/app_online from
                        // publisher d7 becomes map/v1/pk/g1/d7/common/app_online_reply. Replace
                        // changes every /0/ in the topic.
                        var mqttSendParm = new MqttSendParm(parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply", ObjectToBase64Converter.ObjectToBase64Bytes(result));
                        await ACalMAPService.MqttContext.Publish(mqttSendParm);
                    }
                    else
                    {

                        // Checking Contains before Add stops this handler from listing the same
                        // device id twice.
                        if (!ACalAPIService.ServerStatus.OnlineAppIds.Contains(clientInfo.DeviceId))
                            ACalAPIService.ServerStatus.OnlineAppIds.Add(clientInfo.DeviceId);

                        Cal2Logger.Instance.Info("app_online" + clientInfo.DeviceId + "&" + clientInfo.DeviceSN);

                        // ProductKey comes from the third segment of the topic, not from the
                        // message body; for a topic shaped like map/v1/pk/... that segment is pk.
                        var topicParts = parm.Topic.Split('/');
                        var MapAppInfo = new MapAppClientInfo()
                        {
                            Name = clientInfo.Name,
                            AppVersion = clientInfo.AppVersion,
                            Manufacturer = clientInfo.Manufacturer,
                            Model = clientInfo.Model,
                            Platform = clientInfo.Platform,
                            ProductKey = topicParts[2], //主题带过来的数据
                            SystemVersion = clientInfo.SystemVersion,
                            DeviceId = clientInfo.DeviceId,
                            DeviceSN = clientInfo.DeviceSN,
                            LastOnlineDate = DateTime.Now
                        };

                        //默认值是2
                        int DefaultState = 2;
                        // An INI value for TerminalAuditDefaultState overrides the default of 2. A
                        // value that is not a number makes int.Parse throw, which lands in the
                        // inner catch and sends an error reply. The resulting number is cast to
                        // MapAppClientInfoState and passed to SaveOrUpdate, which sets isNew by
                        // ref.
                        var defaultStateValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.APIServiceSettingsFile, "MAPSetting", "TerminalAuditDefaultState");
                        if (!string.IsNullOrEmpty(defaultStateValue))
                            DefaultState = int.Parse(defaultStateValue);

                        bool isNew = false;
                        var mapappInfo = MapAppInfoDAO.SaveOrUpdate(MapAppInfo, ref isNew, false, (MapAppClientInfoState)DefaultState);

                        // A system-log entry is written only when SaveOrUpdate reports that it
                        // created a new record.
                        if (isNew)
                        {
                            AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_NEWRECORD", "MODULE_SYSTEM_SYSTEMTERMINALAPP", "LANG_SYSTEM_SYSTEMLOG_TERMINALNAME", MapAppInfo.Name);
                        }
                        // IsLocal is set on the returned record after the save call, so the cached
                        // copy carries this handler's connection type.
                        mapappInfo.IsLocal = IsLocal;
                        // Removes the first cached entry with the same DeviceId before adding the
                        // new one, so a repeated announcement replaces the entry instead of
                        // appending another; the other handlers read State from this entry.
                        var oldAppInfo = GlobalMemoryState.AppInfo.FirstOrDefault(x => x.DeviceId == mapappInfo.DeviceId);
                        if (oldAppInfo != null)
                            GlobalMemoryState.AppInfo.Remove(oldAppInfo);
                        GlobalMemoryState.AppInfo.Add(mapappInfo);

                        // Unlike the error replies, this builds on the topic parameter: /0/
                        // becomes the DeviceId and app_online becomes platform_service_info. For
                        // example, map/v1/pk/g1/0/common/app_online becomes
                        // map/v1/pk/g1/d7/common/platform_service_info.
                        var mqttSendParm = new MqttSendParm(topic.Replace("/0/", "/" + MapAppInfo.DeviceId + "/").Replace("app_online", "platform_service_info"), ObjectToBase64Converter.ObjectToBase64Bytes(ACalMAPService.GetPlatformServiceInfo(clientInfo.DeviceId)));
                        await ACalMAPService.MqttContext.Publish(mqttSendParm);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure after decoding, such as a save error or a bad INI value, is
                    // logged and answered with an ERROR result that carries the exception message.
                    // If this publish throws as well, the outer catch logs it.
                    Cal2Logger.Instance.Exception(ex);

                    var result = new MqttResult<string>();
                    result.Publisher = mapConfig.Id;
                    result.RequestId = request.RequestId;
                    result.Content = ex.Message;
                    result.Code = MqttResultCode.ERROR;
                    result.Msg = ex.Message + Environment.NewLine + ex.StackTrace;
                    var mqttSendParm = new MqttSendParm(parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply", ObjectToBase64Converter.ObjectToBase64Bytes(result));
                    await ACalMAPService.MqttContext.Publish(mqttSendParm);
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Writes one system-log record, and only when GlobalParam.Instance.IsRecordSystemLog is
        /// on. The module and terminal-app labels are fixed resource keys. The first three
        /// parameters are resource keys, while nameTemp is inserted as given.
        /// </summary>
        public void AddSystemLog(string operationTypeResxName, string typeNameTempResxName, string nameTempResxName, string nameTemp)
        {
            //判断配置是否允许记录系统日志
            //“系统配置-常规配置-系统日志配置-是否记录日志”
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                var log = new SystemLog();
                string moduleFile = LanguageHelper.Instance.GetString("MODULE_CLASS_SYSTEM");
                string operateLanguage = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMTERMINALAPP");
                //"创建":
                string operationType = LanguageHelper.Instance.GetString(operationTypeResxName);
                //DefaultUser  "用户名称：".
                string valueBefore = LanguageHelper.Instance.GetString("LANG_MODULE_USER_INFORMATIONTYPE") + ":   " + LanguageHelper.Instance.GetString(typeNameTempResxName);
                //",     终端名称："
                string valueAfter = ",     " + LanguageHelper.Instance.GetString(nameTempResxName) + ":   " + nameTemp;
                // valueBefore reads "label:   type name" and valueAfter reads ",     name label:
                // nameTemp", so the two read as one line in the log.
                log = SystemLog.CreateLog(moduleFile, operateLanguage, operationType, valueBefore, valueAfter);
                SystemLogDAO systemLogDAO=new SystemLogDAO();
                systemLogDAO.AddLog(log);
            }

        }

        #endregion
    }
}
