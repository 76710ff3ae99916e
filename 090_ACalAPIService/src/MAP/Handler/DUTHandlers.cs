/*
 * Answers three MQTT request topics about devices under test: a paged test-queue listing, a lookup
 * of instruments by an ID list, and a filtered count. Initialize builds a fresh handler that holds
 * the service config, the MQTT service and a subscription topic of the form
 * map/{version}/{productKey}/{group}/0/{Key}. HandleAsync decodes the Base64 payload into an
 * MqttRequest and queries the data-access classes. It wraps the result in an MqttResult stamped
 * with this service's Id and the caller's RequestId, and publishes it on a reply topic made from
 * the request topic. The listing and lookup handlers first turn away publishers that are unknown
 * or not enabled, and any exception is logged with no reply sent.
 */
using ACalAPIService.DataContracts.DUT;
using ACalAPIService.DtoConverters.Instruments;
using ACalAPIService.Json;
using ACalAPIService.MAP;
using ACalAPIService.MAPServices;
using ACalAPIService.MAPServices.MapModel;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using MQTTnet.Protocol;
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.ACal.Dto.Instruments;

namespace ACalAPIService.MAP.Handler
{
    /// <summary>
    /// 设备查询例子
    /// </summary>
    public class DUTTestQueueHandler : IHandlerBase
    {
        /// <summary>
        /// MQTT quality-of-service level for this handler, given as the byte of the MQTTnet enum.
        /// AtLeastOnce lets the broker deliver a request more than once, and the handler answers
        /// each delivery it gets.
        /// </summary>
        public byte MyMqttMsgBase
        {
            get { return (byte)MqttQualityOfServiceLevel.AtLeastOnce; }
        }
        /// <summary>
        /// mqtt连接配置
        /// </summary>
        public MapServiceInfoConfig mapConfig { get; set; }
        /// <summary>
        /// MQTT service whose MqttContext publishes replies and whose ServerGroupid goes into the
        /// topic; HandleAsync fails on a handler that Initialize did not fill in.
        /// </summary>
        public ACalMAPService ACalMAPService { get; set; }

        public bool IsLocal { get; set; }

        public string Topic { get; set; }

        /// <summary>
        /// Last part of the subscription topic; Initialize appends it after the "/0/" segment.
        /// </summary>
        public string Key
        {
            get { return "dut/list_test_queue"; }
        }

        /// <summary>
        /// 初始处理器入口
        /// </summary>
        /// <param name="_mapConfig">mqtt服务配置</param>
        /// <param name="isLocal">是否本地服务</param>
        /// <param name="aCalMAPService">mqtt服务</param>
        /// <param name="productKey">mqtt端key</param>
        /// <returns></returns>
        public IHandlerBase Initialize(MapServiceInfoConfig _mapConfig, bool isLocal, ACalMAPService aCalMAPService, string productKey, string version)
        {
            // Works as a factory: the instance this is called on stays unset, and only the
            // returned handler is ready for HandleAsync.
            DUTTestQueueHandler handler = new DUTTestQueueHandler();
            handler.mapConfig = _mapConfig;
            handler.IsLocal = isLocal;
            handler.ACalMAPService = aCalMAPService;
            // Example: version "v1", productKey "pk", group "g1" give
            // "map/v1/pk/g1/0/dut/list_test_queue"; the "0" segment is where HandleAsync later
            // puts the requester's ID.
            handler.Topic = $"map/{version}/{productKey}/{aCalMAPService.ServerGroupid}/0/{Key}";
            return handler;
        }
        /// <summary>
        /// 处理程序
        /// </summary>
        /// <param name="parm">mqtt接收的数据</param>
        /// <param name="topic">主题</param>
        public async void HandleAsync(MqttSubscribeParm parm, string topic)
        {
            // Nothing escapes this method, because an async void method cannot hand an exception
            // back to its caller; failures go to the catch block, which logs them.
            try
            {
                #region

                MqttRequest<MqttDUTQueryRequestByCondition> mqttrequest = parm.Message.Base64BytesToObject<MqttRequest<MqttDUTQueryRequestByCondition>>();
                MqttResult<DUTTestQueuePageInfo> messageResult = new MqttResult<DUTTestQueuePageInfo>();

                // Authorization: the request's Publisher must match a DeviceId in the in-memory
                // app list, and that entry's State must be Enable.
                var appInfo = GlobalMemoryState.AppInfo.FirstOrDefault(x => x.DeviceId == mqttrequest.Publisher);
                if (appInfo == null || appInfo.State != MapAppClientInfoState.Enable)
                {
                    messageResult.Publisher = mapConfig.Id;
                    messageResult.RequestId = mqttrequest.RequestId;
                    messageResult.Content = null;
                    messageResult.Code = MqttResultCode._10003;
                    UnauthorizedAccessException exception = new UnauthorizedAccessException();
                    // The error text is built from a new exception that is never thrown; it is
                    // used only for its message.
                    messageResult.Msg = exception.Message + Environment.NewLine + exception.StackTrace;
                    // Reply topic: "map/v1/pk/g1/0/dut/list_test_queue" from publisher "dev42"
                    // becomes "map/v1/pk/g1/dev42/dut/list_test_queue_reply".
                    MqttSendParm sendParmValue = new MqttSendParm(parm.Topic.Replace("/0/", $"/{mqttrequest.Publisher}/") + "_reply"
                   , messageResult.ObjectToBase64Bytes());
                    await ACalMAPService.MqttContext.Publish(sendParmValue);
                    return;
                }
                var request = mqttrequest.Content;
                // Paging settings come from the request and go into the query model below, so the
                // DAO returns the page the caller asked for.
                PagingConfig config = AppServiceHelper.GetRequestPagingConfig(request);

                // Maps each request filter onto the query model by name; isTemplate and CycleCal
                // are fixed here and are not taken from the request.
                var q = new NewQueryModel();
                q.isTemplate = false;
                q.installLocation = request.InstallLocation;
                q.CycleCal = 0;
                q.IsNullDueDate = request.IsNullDueDate;
                q.IsOverdue = request.IsOverdue;
                q.DateHigh = request.EndDate;
                q.DateLow = request.StartDate;
                q.OperatorValue = request.Operator;
                q.ReserveNoTwoValue = request.ReserveNoTwo;
                q.ReserveNoOneValue = request.ReserveNoOne;
                q.DUTNo = request.DUTNo;
                q.ConsignationNoValue = request.OrderNo;
                q.SampleNoValue = request.SampleNo;
                q.FactoryNoValue = request.FactoryNo;
                q.ManufacturerValue = request.Manufacturer;
                q.ModelValue = request.Model;
                q.NameValue = request.Name;
                q.customerText = request.Customer;
                // DUTType is a single type and DUTTypes is a list; each goes through its own
                // converter and lands in its own field.
                q.dutTypeID = UUTTypeDtoConverter.GetDUTType(request.DUTType);
                q.nDateType = (int)request.DateType;
                q.DUTTypes = UUTTypeDtoConverter.GetDUTTypeList(request.DUTTypes);
                q.InstallMode = request.InstallMode;
                q.RangeLow = request.RangeLow;
                q.RangeUp = request.RangeUp;
                q.RangeUnit = request.RangeUnit;

                q.pagingConfig = config;

                // The count and the list come from two separate DAO calls that get the same query
                // model, including pagingConfig.
                int count = MyUUTTestQueueDAO.GetDataCountNew(q);
                var uutList = MyUUTTestQueueDAO.GetDataByConditionNew(q);
                DUTTestQueuePageInfo dUTPageInfo = new DUTTestQueuePageInfo();
                dUTPageInfo.Count = count;
                // Rows are turned into DTO views for the reply; Count keeps the value from the
                // count call and does not take the length of this list.
                dUTPageInfo.InstrumentList = UUTDtoConverter.GetUUTTestQueueView(uutList.ToList());
                //這里裝載返回數據
                messageResult.Content = dUTPageInfo;
                #endregion

                messageResult.Publisher = mapConfig.Id;
                messageResult.RequestId = mqttrequest.RequestId;
                messageResult.Code = MqttResultCode.SUCCESS;
                MqttSendParm sendParm = new MqttSendParm(parm.Topic.Replace("/0/", $"/{mqttrequest.Publisher}/") + "_reply"
                    , messageResult.ObjectToBase64Bytes());
                await ACalMAPService.MqttContext.Publish(sendParm);


            }
            catch (Exception ex)
            {
                // On failure nothing is published, so the requester gets no reply on this path.
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
    /// <summary>
    /// 设备查询例子
    /// </summary>
    public class DUTInfoGetHandler : IHandlerBase
    {
        public byte MyMqttMsgBase
        {
            // Same QoS choice as the other handlers here.
            get { return (byte)MqttQualityOfServiceLevel.AtLeastOnce; }
        }

        /// <summary>
        /// mqtt连接配置
        /// </summary>
        public MapServiceInfoConfig mapConfig { get; set; }
        public ACalMAPService ACalMAPService { get; set; }


        public bool IsLocal { get; set; }

        public string Topic { get; set; }

        public string Key
        {
            // Appended after "/0/" in the topic that Initialize builds for this handler.
            get { return "dut/get_info"; }
        }


        /// <summary>
        /// 初始处理器入口
        /// </summary>
        /// <param name="_mapConfig">mqtt服务配置</param>
        /// <param name="isLocal">是否本地服务</param>
        /// <param name="aCalMAPService">mqtt服务</param>
        /// <param name="productKey">mqtt端key</param>
        /// <returns></returns>
        public IHandlerBase Initialize(MapServiceInfoConfig _mapConfig, bool isLocal, ACalMAPService aCalMAPService, string productKey, string version)
        {
            // Returns a new configured instance and leaves the receiver as it is; see the listing
            // handler above for the topic form.
            DUTInfoGetHandler handler = new DUTInfoGetHandler();
            handler.mapConfig = _mapConfig;
            handler.IsLocal = isLocal;
            handler.ACalMAPService = aCalMAPService;
            handler.Topic = $"map/{version}/{productKey}/{aCalMAPService.ServerGroupid}/0/{Key}";
            return handler;
        }
        /// <summary>
        /// 处理程序
        /// </summary>
        /// <param name="parm">mqtt接收的数据</param>
        /// <param name="topic">主题</param>
        public async void HandleAsync(MqttSubscribeParm parm, string topic)
        {
            try
            {
                #region 此部分按需要得到请求请求数据及返回数据jsonDemo，是固定格式，接口则含此Code读取数据包含主题Id处理数据
                // The payload carries an ID list and an ID type; the ID type is passed to the DAO
                // as an int.
                var requestMessage = parm.Message.Base64BytesToObject<MqttRequest<DUTRequestByID>>();

                MqttResult<List<Instrument>> messageResult = new MqttResult<List<Instrument>>();

                // Same enabled-app check as the listing handler; a rejected caller gets code
                // _10003 and null content.
                var appInfo = GlobalMemoryState.AppInfo.FirstOrDefault(x => x.DeviceId == requestMessage.Publisher);
                if (appInfo == null || appInfo.State != MapAppClientInfoState.Enable)
                {
                    messageResult.Publisher = mapConfig.Id;
                    messageResult.RequestId = requestMessage.RequestId;
                    messageResult.Content = null;
                    messageResult.Code = MqttResultCode._10003;
                    UnauthorizedAccessException exception = new UnauthorizedAccessException();
                    messageResult.Msg = exception.Message + Environment.NewLine + exception.StackTrace;
                    MqttSendParm sendParmValue = new MqttSendParm(parm.Topic.Replace("/0/", $"/{requestMessage.Publisher}/") + "_reply"
                   , messageResult.ObjectToBase64Bytes());
                    await ACalMAPService.MqttContext.Publish(sendParmValue);
                    return;
                }

                var request = requestMessage.Content;
                // ToArray on a null IDList throws, so that request ends in the catch block with no
                // reply.
                var uutDictionary = UUTDAO.GetUUTToService(request.IDList.ToArray(), (int)request.IDType);
                List<Instrument> dtoInstruments = new List<Instrument>();
                // A null dictionary from the DAO is not an error: the reply is SUCCESS with an
                // empty list.
                if (uutDictionary != null)
                {
                    // All is used only to loop: the lambda always returns true, so every entry is
                    // visited, and each entry's values are flattened into one instrument list.
                    uutDictionary.All(t =>
                   {
                       foreach (var uutViewModel in t.Value)
                       {
                           Instrument instrument = UUTDtoConverter.GetDtoObject(uutViewModel);
                           dtoInstruments.Add(instrument);
                       }
                       return true;
                   });
                }

                // Instruments come in dictionary order and then in the order of each entry's
                // values; no sorting is applied.
                messageResult.Content = dtoInstruments;
                #endregion

                messageResult.Publisher = mapConfig.Id;
                messageResult.RequestId = requestMessage.RequestId;
                messageResult.Code = MqttResultCode.SUCCESS;
                // The reply topic is built from parm.Topic, not from the topic argument, in all
                // three handlers.
                MqttSendParm sendParm = new MqttSendParm(parm.Topic.Replace("/0/", $"/{requestMessage.Publisher}/") + "_reply"
                    , messageResult.ObjectToBase64Bytes());
                await ACalMAPService.MqttContext.Publish(sendParm);


            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
    /// <summary>
    /// 设备查询数量
    /// </summary>
    public class DUTCountGetHandler : IHandlerBase
    {
        public byte MyMqttMsgBase
        {
            // Same QoS choice as the other handlers here.
            get { return (byte)MqttQualityOfServiceLevel.AtLeastOnce; }
        }
        /// <summary>
        /// mqtt连接配置
        /// </summary>
        public MapServiceInfoConfig mapConfig { get; set; }
        public ACalMAPService ACalMAPService { get; set; }
        public bool IsLocal { get; set; }

        public string Topic { get; set; }

        public string Key
        {
            // Appended after "/0/" in the topic that Initialize builds for this handler.
            get { return "dut/get_count"; }
        }

        /// <summary>
        /// 初始处理器入口
        /// </summary>
        /// <param name="_mapConfig">mqtt服务配置</param>
        /// <param name="isLocal">是否本地服务</param>
        /// <param name="aCalMAPService">mqtt服务</param>
        /// <param name="productKey">mqtt端key</param>
        /// <returns></returns>
        public IHandlerBase Initialize(MapServiceInfoConfig _mapConfig, bool isLocal, ACalMAPService aCalMAPService, string productKey, string version)
        {
            // Returns a new configured instance and leaves the receiver as it is.
            DUTCountGetHandler handler = new DUTCountGetHandler();
            handler.mapConfig = _mapConfig;
            handler.IsLocal = isLocal;
            handler.ACalMAPService = aCalMAPService;
            handler.Topic = $"map/{version}/{productKey}/{aCalMAPService.ServerGroupid}/0/{Key}";
            return handler;
        }
        /// <summary>
        /// 处理程序
        /// </summary>
        /// <param name="parm">mqtt接收的数据</param>
        /// <param name="topic">主题</param>
        public async void HandleAsync(MqttSubscribeParm parm, string topic)
        {
            try
            {
                #region 此部分按需要得到请求请求数据及返回数据jsonDemo，是固定格式，接口则含此Code读取数据包含主题Id处理数据
                // This handler decodes DUTQueryRequestByCondition, a different type from the
                // MqttDUTQueryRequestByCondition that the listing handler uses, and it does no
                // enabled-app check before querying.
                var mqttrequest = parm.Message.Base64BytesToObject<MqttRequest<DUTQueryRequestByCondition>>();

                var request = mqttrequest.Content;
                // Arguments are positional, so their order must match the DAO signature exactly.
                // Two empty strings, the 0 and the final false are fixed values here and are not
                // taken from the request.
                int count = UUTViewDAO.GetDataCount(
                    (int)request.DateType,
                    UUTTypeDtoConverter.GetDUTType(request.DUTType),
                    request.Customer,
                    request.Name,
                    request.Model,
                    request.Manufacturer,
                    request.FactoryNo,
                    request.SampleNo,
                    request.OrderNo,
                    request.ReserveNoOne,
                    request.ReserveNoTwo,
                    "",
                    "",//dut编码
                    request.Operator,
                    request.StartDate,
                    request.EndDate,
                    request.IsOverdue,
                    request.IsNullDueDate,
                    0,
                    request.InstallLocation,
                    false//只包含启用的
                    );
                //這里裝載返回數據
                MqttResult<int> messageResult = new MqttResult<int>();
                // The reply content is only the integer count; no paging is applied to it.
                messageResult.Content = count;
                #endregion

                messageResult.Publisher = mapConfig.Id;
                messageResult.RequestId = mqttrequest.RequestId;
                messageResult.Code = MqttResultCode.SUCCESS;
                // Same reply-topic rule: the publisher's ID replaces "/0/" and "_reply" is
                // appended.
                MqttSendParm sendParm = new MqttSendParm(parm.Topic.Replace("/0/", $"/{mqttrequest.Publisher}/") + "_reply"
                    , messageResult.ObjectToBase64Bytes());
                await ACalMAPService.MqttContext.Publish(sendParm);


            }
            catch (Exception ex)
            {
                // As in the other handlers, an error is only logged and no reply is published.
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
