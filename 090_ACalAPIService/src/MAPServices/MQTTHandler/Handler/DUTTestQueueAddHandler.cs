/*
 * Adds devices under test to a user's test queue on request over MQTT. Initialize returns a new
 * handler subscribed to a topic ending in "dut/add_test_queue". HandleAsync decodes the Base64
 * request, resolves the user from its content, checks the publishing device against
 * GlobalMemoryState.AppInfo, passes the requested item ids to MyUUTTestQueueDAO.UpdateQueues and
 * publishes a reply. The user check runs before the device check, and each failed check ends the
 * call after sending code _10003. Every reply goes to the incoming topic with the publisher's id
 * in place of "/0/" and "_reply" appended.
 */
using ACalAPIService.ApiLog;
using ACalAPIService.DataContracts.DUT;
using ACalAPIService.MAP;
using ACalAPIService.MAPServices.MapModel;
using ACalAPIService.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ACalAPIService.MAPServices.MQTTHandler.Handler
{
    public class DUTTestQueueAddHandler : IHandlerBase
    {
        #region 属性
        public byte MyMqttMsgBase => 0x01;
        public Cal2.DomainModel.Common.MapServiceInfoConfig mapConfig { get; set; }
        public ACalMAPService ACalMAPService { get; set; }
        public bool IsLocal { get; set; }
        public string Topic { get; set; }
        public string Key => "dut/add_test_queue";

        #endregion

        #region 方法
        /// <summary>
        /// 中间服务初始化
        /// </summary>
        /// <param name="mapConfig"></param>
        /// <param name="isLocal"></param>
        /// <param name="aCalMAPService"></param>
        /// <returns></returns>
        public IHandlerBase Initialize(MapServiceInfoConfig _mapConfig, bool isLocal, ACalMAPService aCalMAPService, string productKey, string version)
        {
            // A fresh instance is returned, so the caller must use it; with version "v1",
            // productKey "pk" and ServerGroupid "g1" the topic is
            // "map/v1/pk/g1/0/dut/add_test_queue".
            var mapRequest = new DUTTestQueueAddHandler
            {
                mapConfig = _mapConfig,
                IsLocal = isLocal,
                ACalMAPService = aCalMAPService,
                Topic = "map/" + version + "/" + productKey + "/" + aCalMAPService.ServerGroupid + "/0/" + Key
            };

            return mapRequest;
        }
        /// <summary>
        /// 中间服务处理业务逻辑
        /// </summary>
        /// <param name="parm"></param>
        /// <param name="topic"></param>
        public async void HandleAsync(MqttSubscribeParm parm,string topic)
        {
            try
            {
                var requestMessage = Json.ObjectToBase64Converter.Base64BytesToObject<MqttRequest<DUTToCalListRequest>>(parm.Message);
                var userId = ServicesCommon.GetUserID(requestMessage.Content);
                var mapresponse = new MqttResult<string>();
                // An empty or null user id ends the call before any device check or queue change,
                // and the reply carries the localized user-not-found text in Content.
                if (string.IsNullOrEmpty(userId) == true)
                {
                    string msgUserNotExists = LanguageHelper.Instance.GetString("LANG_MODULE_USER_USERNAMENOTEXISTS");
                    mapresponse.Publisher = mapConfig.Id;
                    mapresponse.RequestId = requestMessage.RequestId;
                    mapresponse.Content = msgUserNotExists;
                    mapresponse.Code = MqttResultCode._10003;
                    UnauthorizedAccessException ex = new UnauthorizedAccessException();
                    // As the exception is never thrown, its StackTrace is null and only its
                    // default message and a newline reach Msg.
                    mapresponse.Msg = ex.Message + Environment.NewLine + ex.StackTrace;
                    // For publisher "devA" the reply goes to the incoming topic with "/0/"
                    // replaced by "/devA/" and "_reply" appended.
                    MqttSendParm mqttSendParm = new MqttSendParm(parm.Topic.Replace("/0/", "/" + requestMessage.Publisher + "/")+"_reply", Json.ObjectToBase64Converter.ObjectToBase64Bytes(mapresponse), 1, false);
                    await ACalMAPService.MqttContext.Publish(mqttSendParm);
                    return;
                }
                var appInfo = GlobalMemoryState.AppInfo.FirstOrDefault(x => x.DeviceId == requestMessage.Publisher);
                // A device that is unknown or not Enable gets the same code but with null Content,
                // so the two rejections differ only in Content.
                if (appInfo == null || appInfo.State != MapAppClientInfoState.Enable)
                {
                    mapresponse.Publisher = mapConfig.Id;
                    mapresponse.RequestId = requestMessage.RequestId;
                    mapresponse.Content = null;
                    mapresponse.Code = MqttResultCode._10003;
                    UnauthorizedAccessException ex = new UnauthorizedAccessException();
                    mapresponse.Msg = ex.Message + Environment.NewLine + ex.StackTrace;
                    MqttSendParm mqttSendParm = new MqttSendParm(parm.Topic.Replace("/0/", "/" + requestMessage.Publisher + "/") + "_reply", Json.ObjectToBase64Converter.ObjectToBase64Bytes(mapresponse), 1, false);
                    await ACalMAPService.MqttContext.Publish(mqttSendParm);
                    return;
                }
                var data = new List<string>();
                // Only the Id of each requested item is passed on; a null Content or Items
                // collection throws here, which ends in the catch block with no reply sent.
                foreach (var itemTmp in requestMessage.Content.Items)
                {
                    data.Add(itemTmp.Id);
                }
                string reMessage = "";
                List<MyUUTTestQueueItem> addedItems = null;
                // The DAO fills reMessage, but this method never reads it afterwards; addedItems
                // receives the queue entries that the DAO reports as added.
                MyUUTTestQueueDAO.UpdateQueues(userId, data, ref reMessage, out addedItems);
                // The action is stored on ApiLogContext, replacing any earlier one, and is not run
                // here. Its closure captures addedItems, so if it is invoked later the system log
                // lists the items this call added.
                ApiLogContext.WriteLogAction = () =>
                {
                    var toCalListSystemLog = new ToCalListSystemLogBuilder();
                    toCalListSystemLog.MyUUTTestQueueItems = addedItems;
                    ApiLogContext.SaveSystemLog(toCalListSystemLog);
                };

                // A success reply carries an empty string as Content, whatever reMessage holds.
                mapresponse.Content = "";
                mapresponse.Publisher =  mapConfig.Id;
                mapresponse.RequestId = requestMessage.RequestId;
                mapresponse.Code = MqttResultCode.SUCCESS;
                MqttSendParm mqttSendParm1 = new MqttSendParm(parm.Topic.Replace("/0/", "/" + requestMessage.Publisher + "/") + "_reply", Json.ObjectToBase64Converter.ObjectToBase64Bytes(mapresponse), 1, false);
                await ACalMAPService.MqttContext.Publish(mqttSendParm1);
            }
            catch (Exception ex)
            {
                // Exceptions from decoding, the user lookup, the DAO or publishing are only
                // logged; because the method is async void, the caller has no way to see them.
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #endregion

    }
}
