/*
 * Pushes stored devices under test to a registered app over MQTT and waits for the app to confirm.
 * Download looks up the target app in GlobalMemoryState.AppInfo and converts the requested UUTs
 * into instrument DTOs. It picks the local or cloud context from the app's IsLocal flag,
 * subscribes to a reply topic, publishes the instruments, and then polls the context's
 * ReplyDataSet for an answer. DownloadTest sends the same kind of message to one fixed device
 * without waiting for a reply. Both run inside AppServiceHelper.ApiFunc with PermissionType.None.
 */
using ACalAPIService.DataContracts;
using ACalAPIService.DataContracts.DUT;
using ACalAPIService.DataContracts.References;
using ACalAPIService.DtoConverters.Instruments;
using ACalAPIService.MAPServices.MapModel;
using ACalAPIService.Services;
using ACalAPIService.ServiceContracts.MAP;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using MQTTnet.Protocol;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Selbera.ACal.Dto.Instruments;

namespace ACalAPIService.MAPServices
{
    [MyAllowAnonymous]
    public class MapDUTService : IMapDUTService
    {
        public object Download(DUTDownloadModel dUTDownloadModel)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // Every path inside the loop body returns, so only the first entry of AppIds is
                // served. An empty list falls through to the final UndefinedError result.
                foreach (var appid in dUTDownloadModel.AppIds)
                {
                    var appInfo = GlobalMemoryState.AppInfo.FirstOrDefault(x => x.DeviceId == appid);
                    // An app id not found in memory, for example one whose app-info message was
                    // never received, returns UndefinedError without sending anything.
                    if (appInfo == null)
                    {
                        return new { StatusCode = ResponseStatusCode.UndefinedError, Message = "" };
                    }
                    var result = UUTDAO.GetUUTToService(dUTDownloadModel.DUTIds.ToArray(), 0);
                    List<Instrument> dtoInstruments = new List<Instrument>();
                    if (result != null)
                    {
                        // All is used only to visit every entry, since the lambda always returns
                        // true. Each item in an entry's Value becomes one Instrument DTO. A null
                        // result leaves the list empty, and the message is still sent.
                        result.All(t =>
                        {
                            foreach (var item in t.Value)
                            {
                                var dto = UUTDtoConverter.GetDtoObject(item);
                                dtoInstruments.Add(dto);
                            }
                            return true;
                        });
                    }
                    var userContext = appInfo.IsLocal ? GlobalMemoryState.LocatMqttContexts : GlobalMemoryState.CloudMqttContexts;
                    MapModel.MqttRequest<DUTSaveRequest> request = new MapModel.MqttRequest<DUTSaveRequest>()
                    {
                        Content = new DUTSaveRequest()
                        {
                            IDType = DUTIdentityIDType.ID,
                            Instruments = dtoInstruments
                        },
                        RequestId = userContext.PublisherId,
                        Publisher = userContext.PublisherId
                    };
                    var base64 = Json.ObjectToBase64Converter.ObjectToBase64Bytes(request);
                    // With version "v1", product key "P", group "G" and app id "D1", the reply
                    // topic is "map/v1/P/G/D1/dut/download_reply". The request goes to the same
                    // path ending in "download".
                    var replyTopic = "map/" + GlobalMemoryState.Version + "/" + appInfo.ProductKey + "/" + userContext.GroupId + "/" + appid + "/" + "dut" + "/" + "download_reply";
                    // Stale replies for this topic are cleared before subscribing, so a leftover
                    // answer from an earlier download cannot count as confirmation of this one.
                    var deleteDatas = userContext.ReplyDataSet.Where(x => x.Topic == replyTopic).ToList();
                    foreach (var subscribe in deleteDatas)
                        userContext.ReplyDataSet.Remove(subscribe);
                    userContext.Subscribe(new string[] { replyTopic }, new byte[] { uPLibrary.Networking.M2Mqtt.Messages.MqttMsgBase.QOS_LEVEL_AT_LEAST_ONCE });
                    var topic = "map/" + GlobalMemoryState.Version + "/" + appInfo.ProductKey + "/" + userContext.GroupId + "/" + appid + "/" + "dut" + "/" + "download";
                    MqttSendParm sendParam = new MqttSendParm(topic,
                        base64, uPLibrary.Networking.M2Mqtt.Messages.MqttMsgBase.QOS_LEVEL_AT_LEAST_ONCE, false);
                    // The publish task is not awaited, so polling starts at once and the timer
                    // bounds the wait whether or not the send has finished.
                    var sendTask = userContext.Publish(sendParam);
                    Stopwatch aTimer = new Stopwatch();
                    aTimer.Start();
                    // The wait is capped at 7 seconds with a check every 100 ms, about 70 checks
                    // before giving up.
                    var timeout = 7;
                    while (aTimer.Elapsed.TotalSeconds < timeout)
                    {
                        var findItem = userContext.ReplyDataSet.Where(x => x.Topic == replyTopic).ToList();
                        if (findItem.Count > 0)
                        {
                            // Matching replies are consumed so later calls do not see them. On
                            // this path the reply topic stays subscribed, whereas the timeout path
                            // unsubscribes before returning UndefinedError.
                            foreach (var kv in findItem)
                            {
                                userContext.ReplyDataSet.Remove(kv);
                            }
                            return new { StatusCode = ResponseStatusCode.OK, Message = "" };
                        }
                        Thread.Sleep(100);
                    }
                    userContext.Unsubscribe(new string[] { replyTopic });
                    return new { StatusCode = ResponseStatusCode.UndefinedError, Message = "" };
                }
                return new { StatusCode = ResponseStatusCode.UndefinedError, Message = "" };
            }, PermissionType.None);

        }

        public object DownloadTest()
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // Uses a fixed device id and a single fixed UUT id. It returns OK whether or not
                // that device is known, and sends nothing when the device is absent.
                var appInfo = GlobalMemoryState.AppInfo.FirstOrDefault(x => x.DeviceId == "0ce7d786059d40e5");
                if (appInfo != null)
                {
                    var result = UUTDAO.GetUUTToService(new List<string>() { "A543AEF6645C4B5EAACCFFB9AC9A5FF6" }.ToArray(), 0);
                    List<Instrument> dtoInstruments = new List<Instrument>();
                    if (result != null)
                    {
                        result.All(t =>
                        {
                            foreach (var item in t.Value)
                            {
                                var dto = UUTDtoConverter.GetDtoObject(item);
                                dtoInstruments.Add(dto);
                            }
                            return true;
                        });
                    }
                    var userContext = appInfo.IsLocal ? GlobalMemoryState.LocatMqttContexts : GlobalMemoryState.CloudMqttContexts;
                    MapModel.MqttRequest<DUTSaveRequest> request = new MapModel.MqttRequest<DUTSaveRequest>()
                    {
                        Content = new DUTSaveRequest() { IDType = DUTIdentityIDType.ID, Instruments = dtoInstruments }
                        ,
                        RequestId = userContext.PublisherId,
                        Publisher = userContext.PublisherId
                    };
                    var base64 = Json.ObjectToBase64Converter.ObjectToBase64Bytes(request);
                    // The version and product-key segments are written out here rather than taken
                    // from the app record. The publish is neither awaited nor followed by a wait
                    // for a reply.
                    MqttSendParm sendParam = new MqttSendParm("map/v1/A05a/" + userContext.GroupId + "/0ce7d786059d40e5/dut/download",
                        base64, uPLibrary.Networking.M2Mqtt.Messages.MqttMsgBase.QOS_LEVEL_AT_LEAST_ONCE, false);
                    var sendTask = userContext.Publish(sendParam);
                }
                return new { StatusCode = ResponseStatusCode.OK, Message = "" };
            }, PermissionType.None);

        }

    }
}
