/*
 * Answers MQTT requests for the laboratory list. Initialize builds a configured copy whose Topic
 * is the one subscribed to. HandleAsync decodes each message, checks the sender against the shared
 * GlobalMemoryState.AppInfo list, reads every lab through LaboratoryDAO and publishes the
 * converted list back. The reply topic is the request topic with its "/0/" segment replaced by the
 * requester's id, plus "_reply", so each client is answered on its own channel. Senders that are
 * unknown or not enabled get code _10003 with no content. Any exception, including a failed
 * decode, is only logged and no reply is sent.
 */
using ACalAPIService.MAPServices;
using ACalAPIService.MAPServices.MapModel;
using Cal2.DataAccess.DataClass;
using ACalAPIService.Json;
using Cal2.DomainModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Common;

namespace ACalAPIService.MAP.Handler
{
    public class BaseDataLaboratoryHandler : IHandlerBase
    {
        public MapServiceInfoConfig mapConfig { get; set; }
        /// <summary>
        /// Passed as the third argument of every MqttSendParm this handler builds; the value is
        /// fixed at 1.
        /// </summary>
        public byte MyMqttMsgBase { get => 1; }
        #region property

        public bool IsLocal { get; set; }
        public ACalMAPService ACalMAPService { get; set; }
        public string Topic { get; set; }
        public string Key
        {
            get
            {
                return "base_data/list_labinfo";
            }
        }
        #endregion

        #region Initialize
        /// <summary>
        /// Returns a new handler instead of configuring this one, so the settings live on the
        /// returned object. Topic is map/{version}/{productKey}/{ServerGroupid}/0/{Key}; with
        /// version "v1", productKey "pk" and group "g1" it becomes
        /// map/v1/pk/g1/0/base_data/list_labinfo.
        /// </summary>
        public IHandlerBase Initialize(MapServiceInfoConfig _mapConfig, bool isLocal, ACalMAPService aCalMAPService, string productKey, string version)
        {
            BaseDataLaboratoryHandler instance = new BaseDataLaboratoryHandler();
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
                MqttResult<List<MAPLabInfo>> mAPRequest = new MqttResult<List<MAPLabInfo>>();
                // The sender is authorised only if its Publisher equals a DeviceId in the shared
                // AppInfo list and that first matching entry has State Enable.
                var appInfo = GlobalMemoryState.AppInfo.FirstOrDefault(x => x.DeviceId == request.Publisher);
                if (appInfo == null || appInfo.State != MapAppClientInfoState.Enable)
                {
                    mAPRequest.Publisher = mapConfig.Id;
                    mAPRequest.RequestId = request.RequestId;
                    mAPRequest.Content = null;
                    mAPRequest.Code = MqttResultCode._10003;
                    UnauthorizedAccessException exception = new UnauthorizedAccessException();
                    mAPRequest.Msg = exception.Message + Environment.NewLine + exception.StackTrace;
                    // For publisher "dev7", the request topic
                    // map/v1/pk/g1/0/base_data/list_labinfo yields the reply topic
                    // map/v1/pk/g1/dev7/base_data/list_labinfo_reply.
                    MqttSendParm mqttSendParm = new MqttSendParm(parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply", mAPRequest.ObjectToBase64Bytes(), MyMqttMsgBase, false);
                    await this.ACalMAPService.MqttContext.Publish(mqttSendParm);
                    // Returning here keeps the lab table from being read for a refused sender.
                    return;
                }

                var laboratory = LaboratoryDAO.GetData();
                List<MAPLabInfo> labInfos = new List<MAPLabInfo>();
                // Each row is copied field by field into the transport type, so a field added to
                // both classes stays at its default in the reply unless it is also copied here.
                foreach (CalibrationLabInfo lab in laboratory)
                {
                    MAPLabInfo mAPLabInfo = new MAPLabInfo();
                    mAPLabInfo.NewLabID = lab.NewLabID;
                    mAPLabInfo.Name = lab.Name;
                    mAPLabInfo.Address = lab.Address;
                    mAPLabInfo.Contacts = lab.Contacts;
                    mAPLabInfo.Telephone = lab.Telephone;
                    mAPLabInfo.ZipCode = lab.ZipCode;
                    mAPLabInfo.Fax = lab.Fax;
                    mAPLabInfo.Website = lab.Website;
                    mAPLabInfo.Email = lab.Email;
                    mAPLabInfo.Remark = lab.Remark;
                    mAPLabInfo.CalPlace = lab.CalPlace;
                    mAPLabInfo.GAcceleration = lab.GAcceleration;
                    mAPLabInfo.GrantCertNo = lab.GrantCertNo;
                    mAPLabInfo.ISOCertNo = lab.ISOCertNo;
                    mAPLabInfo.LabCertNo = lab.LabCertNo;
                    mAPLabInfo.IsDefault = lab.IsDefault;
                    mAPLabInfo.Operator = lab.Operator;
                    mAPLabInfo.CreateDate = lab.CreateDate;
                    mAPLabInfo.UpdateDate = lab.UpdateDate;
                    mAPLabInfo.ExtendFields = lab.ExtendFields;
                    labInfos.Add(mAPLabInfo);
                }
                // An empty lab table still produces a SUCCESS reply, with an empty list as
                // Content.
                mAPRequest.Publisher = mapConfig.Id;
                mAPRequest.RequestId = request.RequestId;
                mAPRequest.Content = labInfos;
                mAPRequest.Code = MqttResultCode.SUCCESS;
                MqttSendParm mqttSendParm2 = new MqttSendParm(parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply", mAPRequest.ObjectToBase64Bytes(), MyMqttMsgBase, false);
                await this.ACalMAPService.MqttContext.Publish(mqttSendParm2);
            }
            catch (Exception exception)
            {
                // Reached on a decode, lookup, DAO or publish failure; in all of these cases the
                // requester receives no reply.
                Cal2Logger.Instance.Exception(exception);
            }
        }

        #endregion
    }
}
