/*
 * Answers MQTT requests in which a registered app uploads instruments to be stored as devices
 * under test. HandleAsync decodes the request and refuses it unless the publishing device is
 * present in GlobalMemoryState.AppInfo with state Enable. It then converts the instruments to UUT
 * records, saves them, and publishes a result back to the sender. Replies go to the request topic
 * with the "/0/" segment swapped for the publisher's id and "_reply" appended, so each app listens
 * on its own reply topic. Initialize returns a new configured instance, as in the app-info
 * handler.
 */
using ACalAPIService.DataContracts.DUT;
using ACalAPIService.Json;
using ACalAPIService.MAPServices.MapModel;
using ACalAPIService.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.ACal.Dto.Instruments;
using ACalAPIService.MAPServices;

namespace ACalAPIService.MAP.Handler
{
    public class DUTHandler : IHandlerBase
    {
        public byte MyMqttMsgBase => uPLibrary.Networking.M2Mqtt.Messages.MqttMsgBase.QOS_LEVEL_AT_LEAST_ONCE;
        public Cal2.DomainModel.Common.MapServiceInfoConfig mapConfig { get; set; }
        public ACalMAPService ACalMAPService { get; set; }
        public bool IsLocal { get; set; }
        public string Topic { get; set; }
        public string Key => "dut/upload";
        public IHandlerBase Initialize(Cal2.DomainModel.Common.MapServiceInfoConfig _mapConfig, bool isLocal, ACalMAPService aCalMAPService,
            string productKey, string version)
        {
            // With version "v1", productKey "P" and group "G" this gives
            // "map/v1/P/G/0/dut/upload".
            DUTHandler res = new DUTHandler()
            {
                mapConfig = _mapConfig,
                IsLocal = isLocal,
                ACalMAPService = aCalMAPService,
                Topic = "map/" + version + "/" + productKey + "/" + aCalMAPService.ServerGroupid + "/" + "0/" + this.Key
            };
            return res;
        }

        /// <summary>
        /// Because the method is async void, callers cannot await or observe it. The outer catch
        /// keeps failures from escaping, logging decode errors and failed publishes alike.
        /// </summary>
        public async void HandleAsync(MqttSubscribeParm parm, string topic)
        {
            try
            {
                var request = Json.ObjectToBase64Converter.Base64BytesToObject<MqttRequest<DUTSaveRequest>>(parm.Message);
                // The request's Publisher must match a DeviceId recorded by AppInfoHandler.
                // Devices never seen there, or in any state other than Enable, get code _10003 and
                // nothing is stored.
                var appInfo = GlobalMemoryState.AppInfo.FirstOrDefault(x => x.DeviceId == request.Publisher);
                if (appInfo == null || appInfo.State != MapAppClientInfoState.Enable)
                {
                    MqttResult<string> mAPRequest = new MqttResult<string>()
                    {
                        Publisher = this.mapConfig.Id,
                        RequestId = request.RequestId,
                        Content = "Disabled by server",
                        Code = MAPServices.MapModel.MqttResultCode._10003,
                        Msg = new System.UnauthorizedAccessException().Message + Environment.NewLine + new System.UnauthorizedAccessException().StackTrace
                    };
                    // For request topic "map/v1/P/G/0/dut/upload" from publisher "D1", the reply
                    // goes to "map/v1/P/G/D1/dut/upload_reply".
                    MqttSendParm sendParam = new MqttSendParm(parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply",
                        Json.ObjectToBase64Converter.ObjectToBase64Bytes(mAPRequest), uPLibrary.Networking.M2Mqtt.Messages.MqttMsgBase.QOS_LEVEL_AT_LEAST_ONCE, false);
                    await this.ACalMAPService.MqttContext.Publish(sendParam);
                    return;
                };
                try
                {
                    var dutSaveRequest = request.Content;
                    // UpdateInstrument runs on the request before conversion, so GetUUTList works
                    // from the request as it stands after that call.
                    ServicesCommon.UpdateInstrument(dutSaveRequest);
                    List<UUT> uutList = global::ACalAPIService.DtoConverters.Instruments.UUTDtoConverter.GetUUTList(dutSaveRequest.Instruments);

                    // The success reply carries the UUTID of the first converted record. An empty
                    // instrument list makes uutList[0] throw, which the inner catch turns into an
                    // ERROR reply. When the save returns false, no reply is sent at all.
                    if (UUTDAO.SaveOrUpdateImportedDuts(uutList, ServicesCommon.GetDUTUniqueNumberType(dutSaveRequest.IDType)))
                    {
                        MqttResult<string> mAPRequest = new MqttResult<string>()
                        {
                            Publisher = this.mapConfig.Id,
                            RequestId = request.RequestId,
                            Content = uutList[0].UUTID,
                            Code = MAPServices.MapModel.MqttResultCode.SUCCESS
                        };
                        MqttSendParm sendParam = new MqttSendParm(parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply",
                            Json.ObjectToBase64Converter.ObjectToBase64Bytes(mAPRequest), uPLibrary.Networking.M2Mqtt.Messages.MqttMsgBase.QOS_LEVEL_AT_LEAST_ONCE, false);
                        await this.ACalMAPService.MqttContext.Publish(sendParam);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in conversion or saving is reported to the sender with code
                    // ERROR, the exception message as content, and the message plus stack trace in
                    // Msg.
                    string base64 = Encoding.UTF8.GetString(parm.Message);
                    MqttResult<string> mAPRequest = new MqttResult<string>()
                    {
                        Publisher = this.mapConfig.Id,
                        RequestId = request.RequestId,
                        Content = ex.Message,
                        Code = MAPServices.MapModel.MqttResultCode.ERROR,
                        Msg = ex.Message + Environment.NewLine + ex.StackTrace
                    };
                    MqttSendParm sendParam = new MqttSendParm(parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply",
                        Json.ObjectToBase64Converter.ObjectToBase64Bytes(mAPRequest), uPLibrary.Networking.M2Mqtt.Messages.MqttMsgBase.QOS_LEVEL_AT_LEAST_ONCE, false);
                    await this.ACalMAPService.MqttContext.Publish(sendParam);
                }

            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

    }
}
