/*
 * Handles the MQTT request that removes items from a user's DUT test queue, and publishes one
 * reply back to the device that sent it. Initialize builds a configured handler whose Topic ends
 * in Key. HandleAsync decodes the Base64 payload, then checks two things in order: that a user ID
 * can be resolved, and that the publishing device is known and enabled. Only then does it remove
 * the requested IDs through MyUUTTestQueueDAO. Each outcome sends a MqttResult<string> to a reply
 * topic derived from the incoming one, and any exception thrown along the way is logged rather
 * than rethrown.
 */
using ACalAPIService.ApiLog;
using ACalAPIService.DataContracts.DUT;
using ACalAPIService.MAP;
using ACalAPIService.MAPServices.MapModel;
using ACalAPIService.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace ACalAPIService.MAPServices.MQTTHandler.Handler
{
    public class DUTTestQueueRemoveHandler : IHandlerBase
    {
        public byte MyMqttMsgBase
        {
            get
            {
                return 0x01;
            }

        }

        public MapServiceInfoConfig mapConfig { get; set; }
        public ACalMAPService ACalMAPService { get; set; }
        public bool IsLocal { get; set; }
        public string Topic { get; set; }
        /// <summary>
        /// Routing key that Initialize appends to the subscription topic.
        /// </summary>
        public string Key
        {
            get
            {
                return "dut/remove_test_queue";

            }
        }
        
        /// <summary>
        /// Returns a new handler rather than configuring this one, so the instance it is called on
        /// only acts as a factory. For example, version "v1", productKey "pk" and ServerGroupid "g"
        /// give the topic "map/v1/pk/g/0/dut/remove_test_queue".
        /// </summary>
        public IHandlerBase Initialize(MapServiceInfoConfig _mapConfig, bool isLocal, ACalMAPService aCalMAPService, string productKey, string version)
        {
            DUTTestQueueRemoveHandler service = new DUTTestQueueRemoveHandler();
            service.mapConfig = _mapConfig;
            service.IsLocal = isLocal;
            service.ACalMAPService = aCalMAPService;
            service.Topic = "map/" + version + "/" + productKey + "/" + aCalMAPService.ServerGroupid + "/0/" + Key;
            return service;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or see its failures; the outer catch is
        /// the only place errors end up.
        /// </summary>
        public async void HandleAsync(MqttSubscribeParm parm, string topic)
        {
            try
            {
                var requestMessage = global::ACalAPIService.Json.ObjectToBase64Converter.Base64BytesToObject<MqttRequest<DUTToCalListRequest>>(parm.Message);
               
                // An empty or null user ID stops processing before the device check or any
                // removal.
                var userID = ServicesCommon.GetUserID(requestMessage.Content);

                MqttResult<string> mAPRequest = new MqttResult<string>();

                if (string.IsNullOrEmpty(userID))
                {
                    var errorMessage = LanguageHelper.Instance.GetString("LANG_MODULE_USER_USERNAMENOTEXISTS");
                    mAPRequest.Publisher = mapConfig.Id;
                    mAPRequest.RequestId = requestMessage.RequestId;
                    mAPRequest.Content = errorMessage;
                    mAPRequest.Code = MqttResultCode.ERROR;
                    mAPRequest.Msg = errorMessage;
                    // The reply topic swaps every "/0/" for the publisher's ID and appends
                    // "_reply". For example, publisher "dev7" turns
                    // "map/v1/pk/g/0/dut/remove_test_queue" into
                    // "map/v1/pk/g/dev7/dut/remove_test_queue_reply".
                    MqttSendParm mqttSendParm = new MqttSendParm(
                        parm.Topic.Replace("/0/", "/" + requestMessage.Publisher + "/") + "_reply",
                        global::ACalAPIService.Json.ObjectToBase64Converter.ObjectToBase64Bytes(mAPRequest),
                        1,
                        false
                    );
                    await ACalMAPService.MqttContext.Publish(mqttSendParm);
                    return;
                }

                // The sending device must have an entry in GlobalMemoryState.AppInfo whose State
                // is Enable. A missing entry and a disabled one both get code _10003 with no
                // content.
                var appInfo = GlobalMemoryState.AppInfo.FirstOrDefault(x => x.DeviceId == requestMessage.Publisher);
                if (appInfo == null || appInfo.State != Cal2.DomainModel.MapAppClientInfoState.Enable)
                {
                    mAPRequest.Publisher = mapConfig.Id;
                    mAPRequest.RequestId = requestMessage.RequestId;
                    mAPRequest.Content = null;
                    mAPRequest.Code = MqttResultCode._10003;
                    var unauthorizedAccessException = new UnauthorizedAccessException();
                    mAPRequest.Msg = unauthorizedAccessException.Message + Environment.NewLine + unauthorizedAccessException.StackTrace;
                    MqttSendParm mqttSendParm = new MqttSendParm(
                            parm.Topic.Replace("/0/", "/" + requestMessage.Publisher + "/") + "_reply",
                            global::ACalAPIService.Json.ObjectToBase64Converter.ObjectToBase64Bytes(mAPRequest),
                            1,
                            false
                        );
                    await ACalMAPService.MqttContext.Publish(mqttSendParm);
                    return;
                }

                // Only the Id of each requested item is passed on, so other fields in the request
                // items play no part in the removal.
                var idList = requestMessage.Content.Items.Select(t => t.Id).ToList();
                // RemoveItem reports success as its return value and hands back the removed rows
                // through deletedItems, which the log builder below uses.
                if (MyUUTTestQueueDAO.RemoveItem(userID, idList, out var deletedItems))
                {
                    // The system log is not written here. A closure over deletedItems is stored in
                    // ApiLogContext.WriteLogAction for later execution.
                    ApiLogContext.WriteLogAction = () =>
                    {
                        var systemLogBuilder = new ToCalListSystemLogBuilder()
                        {
                            MyUUTTestQueueItems = deletedItems
                        };
                        ApiLogContext.SaveSystemLog(systemLogBuilder);
                    };

                    // A success reply carries an empty string as content and leaves Msg unset.
                    mAPRequest.Content = "";
                    mAPRequest.Publisher = mapConfig.Id;
                    mAPRequest.RequestId = requestMessage.RequestId;
                    mAPRequest.Code = MqttResultCode.SUCCESS;
                    MqttSendParm mqttSendParm = new MqttSendParm(
                        parm.Topic.Replace("/0/", "/" + requestMessage.Publisher + "/") + "_reply",
                        global::ACalAPIService.Json.ObjectToBase64Converter.ObjectToBase64Bytes(mAPRequest),
                        1,
                        false
                    );
                    await ACalMAPService.MqttContext.Publish(mqttSendParm);
                }
                else
                {
                    // When RemoveItem returns false, the reply uses the same localized message and
                    // ERROR code as the missing-user branch.
                    var errorMessage = LanguageHelper.Instance.GetString("LANG_MODULE_USER_USERNAMENOTEXISTS");
                    mAPRequest.Publisher = mapConfig.Id;
                    mAPRequest.RequestId = requestMessage.RequestId;
                    mAPRequest.Content = errorMessage;
                    mAPRequest.Code = MqttResultCode.ERROR;
                    mAPRequest.Msg = errorMessage;
                    MqttSendParm mqttSendParm = new MqttSendParm(
                        parm.Topic.Replace("/0/", "/" + requestMessage.Publisher + "/") + "_reply",
                        global::ACalAPIService.Json.ObjectToBase64Converter.ObjectToBase64Bytes(mAPRequest),
                        1,
                        false
                    );
                    await ACalMAPService.MqttContext.Publish(mqttSendParm);
                    return;
                }

            }
            catch (Exception ex)
            {
               // Exceptions from decoding, data access or publishing are logged here, and no reply
               // is sent to the device.
               Cal2Logger.Instance.Exception(ex);
            }
        }

    }
}
