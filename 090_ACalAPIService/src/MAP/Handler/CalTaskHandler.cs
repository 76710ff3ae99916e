/*
 * Receives calibration records uploaded by a client over MQTT and saves them. HandleAsync decodes
 * a TestReportSaveRequest and checks the sender against GlobalMemoryState.AppInfo. It then loads
 * calibration settings, converts the reports into CalibrationRecord objects tagged as ACalMobile
 * data, gives each record a number and saves the batch through CalibrationDataBAO. The reply goes
 * to the request topic with "/0/" replaced by the requester's id plus "_reply", and lists each
 * record's RecordID and RecordNo. A reply is published only after a successful save, on a refused
 * sender, or on an exception raised after authorisation.
 */
using ACalAPIService.DataContracts.TestReports;
using ACalAPIService.DtoConverters.TestRecords;
using ACalAPIService.MAP;
using ACalAPIService.MAPServices;
using ACalAPIService.MAPServices.MapModel;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using ACalAPIService.Json;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.Business.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.ACal.Dto.Reports;
using Cal2.DomainModel.Common;

namespace ACalAPIService.MAP.Handler
{
    public class CalTaskHandler : IHandlerBase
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
                return "caltask/upload";
            }
        }
        #endregion

        #region Initialize
        /// <summary>
        /// Returns a new configured handler listening on
        /// map/{version}/{productKey}/{ServerGroupid}/0/caltask/upload.
        /// </summary>
        public IHandlerBase Initialize(MapServiceInfoConfig _mapConfig, bool isLocal, ACalMAPService aCalMAPService, string productKey, string version)
        {
            CalTaskHandler instance = new CalTaskHandler();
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
                // Decoded with Base64BytesToObjectV2, whereas the other handlers in this folder
                // use Base64BytesToObject.
                MqttRequest<TestReportSaveRequest> request = ObjectToBase64Converter.Base64BytesToObjectV2<MqttRequest<TestReportSaveRequest>>(parm.Message);
                var appInfo = GlobalMemoryState.AppInfo.FirstOrDefault(x => x.DeviceId == request.Publisher);
                // Created before the authorisation check, so every reply, including the refusal
                // and the error reply, carries a non-null list.
                List<CalibrationRecordResult> results = new List<CalibrationRecordResult>();
                if (appInfo == null || appInfo.State != MapAppClientInfoState.Enable)
                {
                    MqttResult<List<CalibrationRecordResult>> mAPRequest = new MqttResult<List<CalibrationRecordResult>>();
                    mAPRequest.Publisher = mapConfig.Id;
                    mAPRequest.RequestId = request.RequestId;
                    mAPRequest.Content = results;
                    mAPRequest.Code = MqttResultCode._10003;
                    UnauthorizedAccessException exception = new UnauthorizedAccessException();
                    mAPRequest.Msg = exception.Message + Environment.NewLine + exception.StackTrace;
                    MqttSendParm mqttSendParm = new MqttSendParm(parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply", mAPRequest.ObjectToBase64Bytes(), MyMqttMsgBase, false);
                    await this.ACalMAPService.MqttContext.Publish(mqttSendParm);
                    return;
                }

                try
                {
                    var testReportSaveRequest = request.Content;
                    // Runs on every upload, before any report in it is converted or numbered.
                    GlobalParamDAO.LoadCalibrationSettings();
                    // Every converted record is stamped with CalRecordDataSource.ACalMobile as its
                    // data source.
                    ObservableCollection<CalibrationRecord> acalRecords = new ObservableCollection<CalibrationRecord>(TestRecordDtoConverter.GetACalRecords(testReportSaveRequest.Reports, CalRecordDataSource.ACalMobile));
                    foreach (CalibrationRecord cr in acalRecords)
                    {
                        // Called before the result entry is built, so the RecordNo read on the
                        // next line is what SetRecordNo leaves on the record.
                        SnHelper.SetRecordNo(cr, null);
                        // Results are gathered before saving. If a later step throws, the error
                        // reply lists the records processed up to that point.
                        results.Add(new CalibrationRecordResult { RecordID = cr.RecordID, RecordNo = cr.CalibrationInfo.RecordNo });
                    }
                    // When Save returns false, neither branch publishes, so the requester receives
                    // nothing.
                    if (CalibrationDataBAO.Save(acalRecords))
                    {
                        MqttResult<List<CalibrationRecordResult>> mAPRequest = new MqttResult<List<CalibrationRecordResult>>();
                        mAPRequest.Publisher = mapConfig.Id;
                        mAPRequest.RequestId = request.RequestId;
                        mAPRequest.Content = results;
                        mAPRequest.Code = MqttResultCode.SUCCESS;
                        MqttSendParm mqttSendParm = new MqttSendParm(parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply", mAPRequest.ObjectToBase64Bytes(), MyMqttMsgBase, false);
                        await this.ACalMAPService.MqttContext.Publish(mqttSendParm);
                    }
                }
                catch (Exception exception)
                {
                    // The failure is logged and also answered: Code ERROR, the exception text in
                    // Msg, and whatever results were gathered before the failure.
                    Cal2Logger.Instance.Exception(exception);
                    MqttResult<List<CalibrationRecordResult>> mAPRequest = new MqttResult<List<CalibrationRecordResult>>();
                    mAPRequest.Publisher = mapConfig.Id;
                    mAPRequest.RequestId = request.RequestId;
                    mAPRequest.Content = results;
                    mAPRequest.Code = MqttResultCode.ERROR;
                    mAPRequest.Msg = exception.Message + Environment.NewLine + exception.StackTrace;
                    MqttSendParm mqttSendParm = new MqttSendParm(parm.Topic.Replace("/0/", "/" + request.Publisher + "/") + "_reply", mAPRequest.ObjectToBase64Bytes(), MyMqttMsgBase, false);
                    await this.ACalMAPService.MqttContext.Publish(mqttSendParm);
                }
            }
            catch (Exception exception)
            {
                // Reached for failures before the inner try, such as an undecodable message, and
                // for a failed publish inside the inner catch. Nothing is sent in these cases.
                Cal2Logger.Instance.Exception(exception);
            }
        }

        #endregion
    }
}
