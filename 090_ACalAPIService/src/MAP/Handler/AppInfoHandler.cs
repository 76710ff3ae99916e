/*
 * Registers connected mobile app clients from MQTT app-info messages. Initialize builds a
 * configured handler bound to one topic. HandleAsync then decodes each incoming request, marks the
 * device online and stores the device record through MapAppInfoDAO. A system log entry is written
 * when that record is new. It finally replaces the device's entry in the shared in-memory list
 * GlobalMemoryState.AppInfo.
 */
using ACalAPIService.MAPServices.MapModel;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Linq;
using Localization = Cal2.Wpf.ModuleBase.Localization;
using ACalAPIService.MAPServices;

namespace ACalAPIService.MAP.Handler
{
    public class AppInfoHandler : IHandlerBase
    {
        public Cal2.DomainModel.Common.MapServiceInfoConfig mapConfig { get; set; }
        /// <summary>
        /// Messages for this handler use MQTT QoS 1 (at least once), so the same app info can
        /// arrive more than once; the handling below tolerates repeats.
        /// </summary>
        public byte MyMqttMsgBase => uPLibrary.Networking.M2Mqtt.Messages.MqttMsgBase.QOS_LEVEL_AT_LEAST_ONCE;
        public bool IsLocal { get; set; }
        public ACalMAPService ACalMAPService { get; set; }
        public string Topic { get; set; }
        public string Key => "common/app_info";
        /// <summary>
        /// Returns a new handler rather than configuring this instance, so this instance only
        /// serves as a factory; its Key supplies the topic suffix.
        /// </summary>
        public IHandlerBase Initialize(Cal2.DomainModel.Common.MapServiceInfoConfig _mapConfig, bool isLocal
            , ACalMAPService aCalMAPService, string productKey, string version)
        {
            // With version "v1", productKey "PK" and server group "G", the topic becomes
            // "map/v1/PK/G/0/common/app_info".
            AppInfoHandler res = new AppInfoHandler()
            {
                mapConfig = _mapConfig,
                IsLocal = isLocal,
                ACalMAPService = aCalMAPService,
                Topic = "map/" + version + "/" + productKey + "/" + aCalMAPService.ServerGroupid + "/" + "0/" + this.Key
            };
            return res;
        }
        public void HandleAsync(MqttSubscribeParm parm, string topic)
        {
            try
            {
                // The message payload is base64-encoded JSON wrapping an APPClientInfo in its
                // Content.
                var request = Json.ObjectToBase64Converter.Base64BytesToObject<MqttRequest<MAPServices.MapModel.APPClientInfo>>(parm.Message);
                var dto = request.Content;
                // Both identifiers are required, because the device is tracked and matched by
                // DeviceId; messages missing either are dropped silently.
                if (string.IsNullOrEmpty(dto.DeviceSN)
                    || string.IsNullOrEmpty(dto.DeviceId))
                {
                    return;
                }
                // For topics shaped like the one Initialize builds, index 2 is the product key,
                // which is stored on the record below.
                var topics = parm.Topic.Split('/');
                // The Contains check keeps each device id in the online list only once.
                if (!ACalAPIService.ServerStatus.OnlineAppIds.Contains(dto.DeviceId))
                    ACalAPIService.ServerStatus.OnlineAppIds.Add(dto.DeviceId);
                MapAppClientInfo item = new MapAppClientInfo
                {
                    Name = dto.Name,
                    AppVersion = dto.AppVersion,
                    Manufacturer = dto.Manufacturer,
                    Model = dto.Model,
                    Platform = dto.Platform,
                    SystemVersion = dto.SystemVersion,
                    DeviceId = dto.DeviceId,
                    DeviceSN = dto.DeviceSN,
                    ProductKey=topics[2]
                };
                // The audit state falls back to 2 when the settings file has no
                // TerminalAuditDefaultState entry. A non-numeric entry makes int.Parse throw,
                // which the catch below absorbs, so the message is not stored.
                int defaultState = 2;
                var defaultStateSettings = INIFile.ReadINIValue(Cal2FileSystem.Instance.APIServiceSettingsFile, "MAPSetting", "TerminalAuditDefaultState");
                if (!string.IsNullOrEmpty(defaultStateSettings))
                {
                    defaultState = int.Parse(defaultStateSettings);
                }
                bool isInsertToDB = false;
                // SaveOrUpdate sets isInsertToDB through the ref argument when it created a new
                // row rather than updating one.
                MapAppClientInfo mapappInfo = MapAppInfoDAO.SaveOrUpdate(item, ref isInsertToDB, false, (MapAppClientInfoState)defaultState);
                if (isInsertToDB)
                {
                    AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_NEWRECORD", "MODULE_SYSTEM_SYSTEMTERMINALAPP"
                     , "LANG_SYSTEM_SYSTEMLOG_TERMINALNAME", item.Name);
                }
                mapappInfo.IsLocal = IsLocal;
                // Any existing entry with the same DeviceId is removed first, so the in-memory
                // list holds at most one entry per device after this step.
                var app = GlobalMemoryState.AppInfo.FirstOrDefault(x => x.DeviceId == mapappInfo.DeviceId);
                if (app != null)
                    GlobalMemoryState.AppInfo.Remove(app);
                GlobalMemoryState.AppInfo.Add(mapappInfo);

            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so one bad message cannot break the
                // subscription.
                Cal2Logger.Instance.Exception(ex);
            }
        }
        public void AddSystemLog(string operationTypeResxName, string typeNameTempResxName, string nameTempResxName, string nameTemp)
        {
            // The log entry is only written when system logging is enabled globally.
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                SystemLog systemLog = new SystemLog();
                var strType = Localization.LanguageHelper.Instance.GetString("MODULE_CLASS_SYSTEM");
                var strFuncName = Localization.LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMTERMINALAPP");
                var strOperationType = Localization.LanguageHelper.Instance.GetString(operationTypeResxName);
                var strInformation = Localization.LanguageHelper.Instance.GetString("LANG_MODULE_USER_INFORMATIONTYPE") + ":   " + Localization.LanguageHelper.Instance.GetString(typeNameTempResxName);
                var strNameTemp = ",     " + Localization.LanguageHelper.Instance.GetString(nameTempResxName) + ":   " + nameTemp;
                systemLog = SystemLog.CreateLog(strType, strFuncName, strOperationType, strInformation, strNameTemp);
                SystemLogDAO systemLogDAO = new SystemLogDAO();
                systemLogDAO.AddLog(systemLog);
            }
        }
    }
}
