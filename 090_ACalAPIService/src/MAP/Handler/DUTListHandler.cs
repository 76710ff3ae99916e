/*
 * Serves paged, filtered DUT list queries to MQTT clients. HandleAsync decodes a
 * MqttDUTQueryRequestByCondition and checks the sender against GlobalMemoryState.AppInfo. It turns
 * the request into a paging config and a NewQueryModel, then runs two UUTViewDAO queries on that
 * one model: one for the count and one for the rows. The rows are converted to instrument views
 * and returned together with the count in a DUTPageInfo. The reply goes to the request topic with
 * "/0/" replaced by the requester's id plus "_reply". Any failure is only logged, so the client
 * gets no reply in that case.
 */
using ACalAPIService.DataContracts.DUT;
using ACalAPIService.MAPServices;
using ACalAPIService.MAPServices.MapModel;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using ACalAPIService.Json;
using Cal2.DomainModel;
using System;
using System.Linq;
using ACalAPIService.DtoConverters.Instruments;
using Cal2.DomainModel.Common;
using ACalAPIService.DtoConverters;

namespace ACalAPIService.MAP.Handler
{
    public class DUTListHandler : IHandlerBase
    {
        public byte MyMqttMsgBase { get => 1; }

        #region property
        public MapServiceInfoConfig mapConfig { get; set; }
        public ACalMAPService ACalMAPService { get; set; }
        public bool IsLocal { get; set; }
        public string Topic { get; set; }
        public string Key
        {
            get
            {
                return "dut/list_info";
            }
        }
        #endregion

        #region Initialize
        /// <summary>
        /// Returns a new configured handler whose topic ends in /0/dut/list_info.
        /// </summary>
        public IHandlerBase Initialize(MapServiceInfoConfig _mapConfig, bool isLocal, ACalMAPService aCalMAPService, string productKey, string version)
        {
            DUTListHandler instance = new DUTListHandler();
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
                MqttRequest<MqttDUTQueryRequestByCondition> mqttrequest = ObjectToBase64Converter.Base64BytesToObject<MqttRequest<MqttDUTQueryRequestByCondition>>(parm.Message);

                MqttResult<DUTPageInfo> mAPRequest = new MqttResult<DUTPageInfo>();
                var appInfo = GlobalMemoryState.AppInfo.FirstOrDefault(x => x.DeviceId == mqttrequest.Publisher);
                // Refusal path: the reply has code _10003 and null content, and no query is run.
                if (appInfo == null || appInfo.State != MapAppClientInfoState.Enable)
                {
                    mAPRequest.Publisher = mapConfig.Id;
                    mAPRequest.RequestId = mqttrequest.RequestId;
                    mAPRequest.Content = null;
                    mAPRequest.Code = MqttResultCode._10003;
                    UnauthorizedAccessException exception = new UnauthorizedAccessException();
                    mAPRequest.Msg = exception.Message + Environment.NewLine + exception.StackTrace;
                    MqttSendParm mqttSendParm = new MqttSendParm(parm.Topic.Replace("/0/", "/" + mqttrequest.Publisher + "/") + "_reply", mAPRequest.ObjectToBase64Bytes(), MyMqttMsgBase, false);
                    await this.ACalMAPService.MqttContext.Publish(mqttSendParm);
                    return;
                }

                var request = mqttrequest.Content;
                //create paging config model
                var config = AppServiceHelper.GetRequestPagingConfig(request);
                // Filters are copied directly from the request. isTemplate and CycleCal are fixed
                // at false and 0 for every query, the type fields go through UUTTypeDtoConverter,
                // and DateType is cast to its integer value.
                var queryModel = new NewQueryModel
                {
                    isTemplate = false,
                    installLocation = request.InstallLocation,
                    CycleCal = 0,
                    IsNullDueDate = request.IsNullDueDate,
                    IsOverdue = request.IsOverdue,
                    DateHigh = request.EndDate,
                    DateLow = request.StartDate,
                    OperatorValue = request.Operator,
                    ReserveNoTwoValue = request.ReserveNoTwo,
                    ReserveNoOneValue = request.ReserveNoOne,
                    DUTNo = request.DUTNo,
                    ConsignationNoValue = request.OrderNo,
                    SampleNoValue = request.SampleNo,
                    FactoryNoValue = request.FactoryNo,
                    ManufacturerValue = request.Manufacturer,
                    ModelValue = request.Model,
                    NameValue = request.Name,
                    customerText = request.Customer,
                    dutTypeID = UUTTypeDtoConverter.GetDUTType(request.DUTType),
                    nDateType = (Int32)request.DateType,
                    DUTTypes = UUTTypeDtoConverter.GetDUTTypeList(request.DUTTypes),
                    InstallMode = request.InstallMode,
                    RangeLow = request.RangeLow,
                    RangeUp = request.RangeUp,
                    RangeUnit = request.RangeUnit,
                    pagingConfig = config
                };
                //call paging dao
                var count = UUTViewDAO.GetDataCountNew(queryModel);
                // Count is whatever GetDataCountNew returns for the model, set independently of
                // how many rows this call yields.
                var uutList = UUTViewDAO.GetDataByConditionNew(queryModel);
                DUTPageInfo dutPageInfo = new DUTPageInfo();
                dutPageInfo.Count = count;
                // The query result is materialised with ToList before conversion to instrument
                // views.
                dutPageInfo.InstrumentList = UUTDtoConverter.GetInstrumentViews(uutList.ToList());
                mAPRequest.Content = dutPageInfo;
                mAPRequest.Publisher = mapConfig.Id;
                mAPRequest.RequestId = mqttrequest.RequestId;
                mAPRequest.Code = MqttResultCode.SUCCESS;
                MqttSendParm mqttSendParm2 = new MqttSendParm(parm.Topic.Replace("/0/", "/" + mqttrequest.Publisher + "/") + "_reply", mAPRequest.ObjectToBase64Bytes(), MyMqttMsgBase, false);
                await this.ACalMAPService.MqttContext.Publish(mqttSendParm2);
            }
            catch (Exception exception)
            {
                // Covers decode, authorisation lookup, query, conversion and publish failures.
                // None of these sends a reply to the requester.
                Cal2Logger.Instance.Exception(exception);
            }
        }


        #endregion
    }
}
