/*
 * Answers MQTT queries for base-data settings. Each incoming message is decoded from Base64 into a
 * request, and its QueryType picks one of four lookups: barcode settings, serial numbers, the five
 * global number settings, or a checked dynamic query. The result is wrapped in an MqttResult and
 * published on a reply topic derived from the incoming one. Initialize builds the configured
 * instance whose Topic this handler answers. Any failure is only logged, so the requester gets no
 * reply then; an unmatched QueryType also publishes nothing.
 */
using ACalAPIService.DataContracts.SettingService;
using ACalAPIService.MAP;
using ACalAPIService.MAPServices.MapModel;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.ACal.Dto;

namespace ACalAPIService.MAPServices.MQTTHandler
{

    /// <summary>
    /// Instances must come from Initialize, since HandleAsync reads mapConfig.Id and
    /// ACalMAPService.MqttContext, which only Initialize sets.
    /// </summary>
    public class BaseDataSettingServiceHandler : IHandlerBase
    {
        /// <summary>
        /// Fixed type key passed to SystemSetDAO.GetValues, so the QRCode query reads only
        /// barcode-setting rows, narrowed further by the request's SubType and Tag.
        /// </summary>
        private const string TYPE_BARCODESETTING = "BarCodeSetting";
        public byte MyMqttMsgBase
        {
            get
            {
                return 0x01;
            }

        }

        public MapServiceInfoConfig mapConfig { get ; set; }
        public ACalMAPService ACalMAPService { get; set; }
        public bool IsLocal { get; set; }
        public string Topic { get; set; }
        public string Key
        {
            get
            {
                return "base_data/list_sys_setting";

            }
        }

        /// <summary>
        /// Returns a new handler instead of configuring this one, so the instance it is called on
        /// serves only as a template. Example: version "v1", productKey "pk" and ServerGroupid "g1"
        /// give Topic "map/v1/pk/g1/0/base_data/list_sys_setting".
        /// </summary>
        public IHandlerBase Initialize(MapServiceInfoConfig _mapConfig, bool isLocal, ACalMAPService aCalMAPService, string productKey, string version)
        {
            BaseDataSettingServiceHandler service = new BaseDataSettingServiceHandler();
            service.mapConfig = _mapConfig;
            service.IsLocal = isLocal;
            service.ACalMAPService = aCalMAPService;
            service.Topic = "map/" + version + "/" + productKey + "/" + aCalMAPService.ServerGroupid + "/0/" + Key;
            return service;


        }


        /// <summary>
        /// Being async void, callers cannot await it or see its errors, so the outer catch is the
        /// only place failures surface.
        /// </summary>
        public async void HandleAsync(MqttSubscribeParm parm, string topic)
        {
            try
            {

                
                // A message that cannot be decoded, or a request whose Content is null, throws
                // here or on the next line and ends in the log.
                MqttRequest<SettingServiceQuery> request = global::ACalAPIService.Json.ObjectToBase64Converter.Base64BytesToObject<MqttRequest<SettingServiceQuery>>(parm.Message);
                if (request.Content.QueryType == QueryType.QRCode)
                {
                    MqttResult<List<SystemSet>> mAPRequest = new MqttResult<List<SystemSet>>();

                    List<SystemSet> uutList = new List<SystemSet>();
                    SystemSetDAO systemSetDAO = new SystemSetDAO();
                    uutList = systemSetDAO.GetValues(TYPE_BARCODESETTING, request.Content.SubType, request.Content.Tag).ToList();
                    mAPRequest.Content = uutList;
                    mAPRequest.Publisher = mapConfig.Id;
                    mAPRequest.RequestId = request.RequestId;
                    mAPRequest.Code = MqttResultCode.SUCCESS;
                    // The reply topic replaces the /0/ segment with the requester's Publisher id
                    // and appends _reply; every branch builds it the same way. Example:
                    // "map/v1/pk/g1/0/base_data/list_sys_setting" from publisher "dev7" becomes
                    // "map/v1/pk/g1/dev7/base_data/list_sys_setting_reply".
                    MqttSendParm mqttSendParm = new MqttSendParm(
                        parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply",
                        global::ACalAPIService.Json.ObjectToBase64Converter.ObjectToBase64Bytes(mAPRequest),
                        1,
                        false
                    );
                    await ACalMAPService.MqttContext.Publish(mqttSendParm);
                }
                else if (request.Content.QueryType == QueryType.SerialNumber)
                {
                    MqttResult<List<SerialNumberResult>> mAPRequest = new MqttResult<List<SerialNumberResult>>();

                    SerialNumberDAO serialNumberDAO = new SerialNumberDAO();
                    // Static lookup by serial type, using the request's SubType.
                    var SerialNumberList = SerialNumberDAO.GetDataBySerialTypeV2(request.Content.SubType);

                    List<SerialNumberResult> serialNumberResults = new List<SerialNumberResult>();
                    foreach (var serialNumber in SerialNumberList)
                    {
                        SerialNumberResult serialNumberResult = new SerialNumberResult();
                        // Each SerialNumber is copied property by property into a
                        // SerialNumberResult, so the reply carries the data-contract type.
                        PropertyAutoMapping.AutoMappingV3<SerialNumber, SerialNumberResult>(serialNumber, serialNumberResult);
                        serialNumberResults.Add(serialNumberResult);
                    }

                    mAPRequest.Content = serialNumberResults;
                    mAPRequest.Publisher = mapConfig.Id;
                    mAPRequest.RequestId = request.RequestId;
                    mAPRequest.Code = MqttResultCode.SUCCESS;
                    MqttSendParm mqttSendParm = new MqttSendParm(
                        parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply",
                        global::ACalAPIService.Json.ObjectToBase64Converter.ObjectToBase64Bytes(mAPRequest),
                        1,
                        false
                    );
                    await ACalMAPService.MqttContext.Publish(mqttSendParm);
                }
                else if (request.Content.QueryType == QueryType.NumberSetting)
                {
                    // No database access: the reply is the five number settings held in
                    // GlobalParam.Instance, always in this order, with consignation first and the
                    // two reserve settings last.
                    MqttResult<List<NumberSetting>> mAPRequest = new MqttResult<List<NumberSetting>>();
                    List<NumberSetting> numbers = new List<NumberSetting>();
                    numbers.Add(GlobalParam.Instance.ConsignationNoSetting);
                    numbers.Add(GlobalParam.Instance.FactoryNoSetting);
                    numbers.Add(GlobalParam.Instance.SampleNoSetting);
                    numbers.Add(GlobalParam.Instance.ReserveNoOneSetting);
                    numbers.Add(GlobalParam.Instance.ReserveNoTwoSetting);


                    mAPRequest.Content = numbers;
                    mAPRequest.Publisher = mapConfig.Id;
                    mAPRequest.RequestId = request.RequestId;
                    mAPRequest.Code = MqttResultCode.SUCCESS;
                    MqttSendParm mqttSendParm = new MqttSendParm(
                        parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply",
                        global::ACalAPIService.Json.ObjectToBase64Converter.ObjectToBase64Bytes(mAPRequest),
                        1,
                        false
                    );
                    await ACalMAPService.MqttContext.Publish(mqttSendParm);
                }
                else if (request.Content.QueryType == QueryType.DynamicQuery)
                {
                    var mAPResult = new MqttResult<List<Dictionary<string, object>>>();

                    DynamicQueryDto dto = request.Content.DynamicQuery;

                    // One context per request; the using block disposes it after the reply has
                    // been published.
                    using (var ctx = Cal2Context.CreateInstance(false))
                    {
                        // The dynamic query DTO is run through SecureDslQueryService on this
                        // context, and each row comes back as a string-keyed dictionary.
                        var service = new SecureDslQueryService(ctx);

                        try
                        {
                            List<System.Collections.Generic.Dictionary<string, object>> resultContent = new List<Dictionary<string, object>>();
                            resultContent = service.Execute(dto);



                            mAPResult.Content = resultContent;
                            mAPResult.Publisher = mapConfig.Id;
                            mAPResult.RequestId = request.RequestId;
                            mAPResult.Code = MqttResultCode.SUCCESS;
                            MqttSendParm mqttSendParm = new MqttSendParm(
                                parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply",
                                global::ACalAPIService.Json.ObjectToBase64Converter.ObjectToBase64Bytes(mAPResult),
                                1,
                                false
                            );
                            await ACalMAPService.MqttContext.Publish(mqttSendParm);
                        }
                        catch (SecurityException ex)
                        {
                            // The rethrown exception reaches the outer catch, so a blocked query
                            // is logged with this prefix and no reply is published.
                            throw new Exception("Security interception: " + ex.Message);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed for every branch.
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
