/*
 * Answers MQTT requests for the full list of measurement standards. Initialize builds a configured
 * copy of the handler whose subscription topic ends in Key. HandleAsync decodes each incoming
 * Base64 payload and checks that the publishing device is registered and enabled in
 * GlobalMemoryState.AppInfo. It then either replies with an authorization error, or loads every
 * standard through MeasurementStandarDAO, converts each one to a DTO and publishes the list. Both
 * kinds of reply go to a per-device reply topic derived from the incoming topic.
 */
using ACalAPIService.DtoConverters;
using ACalAPIService.MAP;
using ACalAPIService.MAPServices.MapModel;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.ACal.Dto.Base;
using Selbera.ACal.Dto.Data;

namespace ACalAPIService.MAPServices.MQTTHandler.Handler
{
    public class BaseDataMeasurementStandardHandler : IHandlerBase
    {
        #region 属性
        public MapServiceInfoConfig mapConfig { get; set; }
        public byte MyMqttMsgBase => 0x01;
        public bool IsLocal { get; set; }
        public ACalMAPService ACalMAPService { get; set; }
        public string Topic { get; set; }
        public string Key => "base_data/list_metrology_standard";

        #endregion

        #region 方法
        /// <summary>
        /// 中间服务初始化
        /// </summary>
        /// <param name="isLocal"></param>
        /// <param name="mapConfig"></param>
        /// <param name="aCalMAPService"></param>
        /// <returns></returns>
        public IHandlerBase Initialize(MapServiceInfoConfig _mapConfig, bool isLocal, ACalMAPService aCalMAPService, string productKey, string version)
        {
            // Returns a new handler rather than configuring this instance, so the caller must use
            // the returned object. For version "v1", productKey "pk" and ServerGroupid "g1", the
            // topic becomes "map/v1/pk/g1/0/base_data/list_metrology_standard".
            var mapRequest = new BaseDataMeasurementStandardHandler
            {
                mapConfig = _mapConfig,
                IsLocal = isLocal,
                ACalMAPService = aCalMAPService,
                Topic = "map/" + version + "/" + productKey + "/" + aCalMAPService.ServerGroupid + "/0/" + Key
            };

            return mapRequest;
        }
        /// <summary>
        /// 期间标准处理_查询标准器具
        /// </summary>
        /// <param name="parm"></param>
        /// <param name="topic"></param>
        /// <returns></returns>
        public async void HandleAsync(MqttSubscribeParm parm, string topic)
        {
            try
            {
                var request = Json.ObjectToBase64Converter.Base64BytesToObject<MqttRequest<object>>(parm.Message);
                MqttResult<List<MeasurementStandardDtoModel>> mAPRequest = new MqttResult<List<MeasurementStandardDtoModel>>();
                // Only a publisher whose DeviceId is found and whose State is Enable receives
                // data; a missing or disabled device gets code _10003 with null Content.
                MapAppClientInfo appInfo = GlobalMemoryState.AppInfo.FirstOrDefault(x => x.DeviceId == request.Publisher);
                if (appInfo == null || appInfo.State != MapAppClientInfoState.Enable)
                {
                    mAPRequest.Publisher = mapConfig.Id;
                    mAPRequest.RequestId = request.RequestId;
                    mAPRequest.Content = null;
                    mAPRequest.Code = MqttResultCode._10003;
                    UnauthorizedAccessException ex = new UnauthorizedAccessException();
                    // The exception is created but never thrown, so its StackTrace is null and Msg
                    // carries only the default message followed by a newline.
                    mAPRequest.Msg = ex.Message + Environment.NewLine + ex.StackTrace;
                    // The reply topic replaces every "/0/" segment with the publisher's id and
                    // appends "_reply", so for publisher "devA" the topic
                    // ".../g1/0/base_data/list_metrology_standard" becomes
                    // ".../g1/devA/base_data/list_metrology_standard_reply".
                    MqttSendParm mqttSendParm = new MqttSendParm(parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply", Json.ObjectToBase64Converter.ObjectToBase64Bytes(mAPRequest), 1, false);
                    await ACalMAPService.MqttContext.Publish(mqttSendParm);
                    return;
                }
                ObservableCollection<MeasurementStandardInfo> insList = MeasurementStandarDAO.GetAllMeasurementStandard();
                var measurementStandard = new List<MeasurementStandardDtoModel>();
                // A null or empty result still produces a SUCCESS reply whose Content is an empty
                // list, not null.
                if (insList != null && insList.Count() != 0)
                {
                    foreach (var item in insList)
                    {
                        measurementStandard.Add(MeasurementStandardConverter.GetMeasurementStandardDtoModel(item));
                    }
                }
                mAPRequest.Content = measurementStandard;
                mAPRequest.Publisher = mapConfig.Id;
                mAPRequest.RequestId = request.RequestId;
                mAPRequest.Code = MqttResultCode.SUCCESS;
                MqttSendParm mqttSendParm1 = new MqttSendParm(parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply", Json.ObjectToBase64Converter.ObjectToBase64Bytes(mAPRequest), 1, false);
                await ACalMAPService.MqttContext.Publish(mqttSendParm1);
            }
            catch (Exception ex)
            {
                // Because the method is async void, the caller cannot observe failures; any
                // exception, including a payload that fails to decode, is only logged and no reply
                // is published.
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #endregion
    }
}
