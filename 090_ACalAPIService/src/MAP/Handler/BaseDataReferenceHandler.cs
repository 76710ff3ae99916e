/*
 * Answers MQTT requests for the list of enabled reference instruments. HandleAsync decodes the
 * request and checks the sender against GlobalMemoryState.AppInfo. It then loads enabled lab
 * devices through LabDeviceDAO, converts them to StandardInstrument DTOs, maps each one onto a
 * StandardInstrumentView and fills DeviceTypeID from the matching system device. Replies go to the
 * request topic with "/0/" replaced by the requester's id and "_reply" appended. Failures are
 * split across two catch levels: anything after authorisation is answered with an ERROR result
 * carrying the exception text, while a failure before that point, such as an undecodable message,
 * is only logged.
 */
using ACalAPIService.DtoConverters.References;
using ACalAPIService.MAPServices;
using ACalAPIService.MAPServices.MapModel;
using Cal2.Util;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using ACalAPIService.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.ACal.Dto.References;
using Cal2.DomainModel.Common;

namespace ACalAPIService.MAP.Handler
{
    public class BaseDataReferenceHandler : IHandlerBase
    {
        public MapServiceInfoConfig mapConfig { get; set; }
        public byte MyMqttMsgBase { get => 1; }

        #region

        public bool IsLocal { get; set; }
        public ACalMAPService ACalMAPService { get; set; }
        public string Topic { get; set; }
        public string Key
        {
            get
            {
                return "base_data/list_reference";
            }
        }
        #endregion

        #region Initialize
        /// <summary>
        /// Builds and returns a new configured handler. Its topic ends in
        /// /0/base_data/list_reference, and that /0/ is the segment later swapped for the
        /// requester's id when replying.
        /// </summary>
        public IHandlerBase Initialize(MapServiceInfoConfig _mapConfig, bool isLocal, ACalMAPService aCalMAPService, string productKey, string version)
        {
            BaseDataReferenceHandler instance = new BaseDataReferenceHandler();
            instance.mapConfig = _mapConfig;
            instance.IsLocal = isLocal;
            instance.ACalMAPService = aCalMAPService;
            instance.Topic = "map/" + version + "/" + productKey + "/" + aCalMAPService.ServerGroupid + "/0/" + Key;
            return instance;
        }
        #endregion
        #region Handle
        public async void HandleAsync(MqttSubscribeParm parm, string topic)
        {
            try
            {
                MqttRequest<object> request = ObjectToBase64Converter.Base64BytesToObject<MqttRequest<object>>(parm.Message);
                MqttResult<List<StandardInstrumentView>> mAPRequest = new MqttResult<List<StandardInstrumentView>>();
                var appInfo = GlobalMemoryState.AppInfo.FirstOrDefault(x => x.DeviceId == request.Publisher);
                // Senders that are missing or not enabled get code _10003 with null content, and
                // the method returns before any device data is read.
                if (appInfo == null || appInfo.State != MapAppClientInfoState.Enable)
                {
                    mAPRequest.Publisher = mapConfig.Id;
                    mAPRequest.RequestId = request.RequestId;
                    mAPRequest.Content = null;
                    mAPRequest.Code = MqttResultCode._10003;
                    UnauthorizedAccessException exception = new UnauthorizedAccessException();
                    mAPRequest.Msg = exception.Message + Environment.NewLine + exception.StackTrace;
                    MqttSendParm mqttSendParm = new MqttSendParm(parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply", mAPRequest.ObjectToBase64Bytes(), MyMqttMsgBase, false);
                    await this.ACalMAPService.MqttContext.Publish(mqttSendParm);
                    return;
                }
                // From here on the request id is known and the sender is authorised, so failures
                // can be reported back to the requester instead of only being logged.
                try
                {
                    var insList = LabDeviceDAO.GetAllEnabledLabDevice();
                    List<StandardInstrument> standardInstruments = new List<StandardInstrument>();
                    // The converter is skipped for a null or empty device list. The list then
                    // stays empty and the reply is SUCCESS with no instruments.
                    if (insList != null && insList.Count() != 0)
                    {
                        standardInstruments = ReferenceDtoConverter.GetDtoObjects(insList);
                    }
                    List<StandardInstrumentView> standardInstrumentViews = new List<StandardInstrumentView>();
                    
                    // Loaded once before the loop, so every instrument is matched against the same
                    // in-memory list rather than queried one by one.
                    var systemDevices = DeviceDAO.GetSystemDevices();
                    foreach (var instr in standardInstruments)
                    {
                        // Null entries from the converter are dropped rather than sent as empty
                        // views.
                        if (instr == null)
                            continue;
                        StandardInstrumentView standardInstrumentView = new StandardInstrumentView();
                        // Copies matching properties from the DTO into the view. DeviceTypeID is
                        // then taken from the system device whose ID equals SystemDeviceID; if
                        // there is no match, it keeps whatever the mapping left.
                        PropertyAutoMapping.AutoMapping<StandardInstrument, StandardInstrumentView>(instr, standardInstrumentView);
                        var systemDevice = systemDevices.FirstOrDefault(x => x.ID == instr.SystemDeviceID);
                        if (systemDevice != null)
                            standardInstrumentView.DeviceTypeID = systemDevice.DeviceTypeID;
                        standardInstrumentViews.Add(standardInstrumentView);
                    }

                    mAPRequest.Content = standardInstrumentViews;
                    mAPRequest.Publisher = mapConfig.Id;
                    mAPRequest.RequestId = request.RequestId;
                    mAPRequest.Code = MqttResultCode.SUCCESS;
                    MqttSendParm mqttSendParm = new MqttSendParm(parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply", mAPRequest.ObjectToBase64Bytes(), MyMqttMsgBase, false);
                    await this.ACalMAPService.MqttContext.Publish(mqttSendParm);
                }
                catch (Exception ex)
                {
                    // The error reply is a string-typed result with no Content. It carries only
                    // Code ERROR, plus the exception message and stack trace in Msg.
                    MqttResult<string> exceptionMAPRequest = new MqttResult<string>();
                    exceptionMAPRequest.Publisher = mapConfig.Id;
                    exceptionMAPRequest.RequestId = request.RequestId;
                    exceptionMAPRequest.Code = MqttResultCode.ERROR;
                    exceptionMAPRequest.Msg = ex.Message + Environment.NewLine + ex.StackTrace;
                    MqttSendParm exceptionMqttSendParm = new MqttSendParm(parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply", exceptionMAPRequest.ObjectToBase64Bytes(), MyMqttMsgBase, false);
                    await this.ACalMAPService.MqttContext.Publish(exceptionMqttSendParm);
                }
            }
            catch (Exception exception)
            {
                // Only failures outside the inner try land here, for example an undecodable
                // message or a failed publish of the error reply. No reply is sent in these cases.
                Cal2Logger.Instance.Exception(exception);
            }
        }
        #endregion
    }
}
