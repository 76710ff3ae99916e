/*
 * Exposes test-record (calibration data) operations as web service endpoints: counting, listing
 * and paging unsynchronised records, querying by filter, ID or DUT number, marking records as
 * synced, deleting, saving, updating, and producing Excel report data. Every public endpoint wraps
 * its body in a lambda and passes it, together with a PermissionType, to AppServiceHelper.ApiFunc,
 * and returns whatever that call returns. Record reads and writes go through CalibrationDataDAO or
 * CalibrationDataBAO, and converters turn results into DTOs or anonymous response objects.
 * Successful writes do not log immediately: they store a closure in ApiLogContext.WriteLogAction
 * that builds and adds a SystemLog entry when invoked, and only if
 * GlobalParam.Instance.IsRecordSystemLog is set.
 */
using ACalAPIService.ApiLog;
using ACalAPIService.DataContracts;
using ACalAPIService.DataContracts.TestReports;
using ACalAPIService.DtoConverters;
using ACalAPIService.DtoConverters.Instruments;
using ACalAPIService.DtoConverters.TestRecords;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.Business.Helper;
using SwaggerWcf.Attributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using Selbera.ACal.Dto.Reports;

namespace ACalAPIService.Services
{
    /// <summary>
    /// Stateless WCF service implementation. It has no fields, so each call depends only on its
    /// request, the DAO/BAO layers and the global GlobalParam and ApiLogContext objects.
    /// </summary>
    [SwaggerWcf("ACal/TestRecordService")
        , SwaggerWcfServiceInfo("TestRecord", "1.0.0")]
    public class TestRecordService : ITestRecordService
    {
        /// <summary>
        /// Returns how many unsynchronised records match the DUT type, date range and
        /// audit/approval filters. It uses the same filter arguments as GetUnsyncRecords and
        /// GetUnsyncRecordMessage, so a client can use this count to plan its paging over those two
        /// endpoints.
        /// </summary>
        [SwaggerWcfTag("Test Records", false)]
        public object GetUnsyncCount(GetUnsyncReportListRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // DUTTypeID is converted to a domain DUT type, and the DateType enum is passed as
                // its underlying int value, which the DAO uses to pick the date field to filter
                // on.
                var count = CalibrationDataDAO.GetUnsyncCount(
                    UUTTypeDtoConverter.GetDUTType(request.DUTTypeID),
                    (int)request.DateType,
                    request.StartDate,
                    request.EndDate,
                    request.AuditStatus,
                    request.ApprovalStatus);

                return new
                {
                    ResponseStatusCode = ResponseStatusCode.OK,
                    Count = count
                };
            }, PermissionType.TestRecord_Query);
        }

        /// <summary>
        /// Returns one page of unsynchronised records as full test-record DTOs. The filters are the
        /// same as in GetUnsyncCount, and paging is taken from the request.
        /// </summary>
        [SwaggerWcfTag("Test Records", false)]
        public object GetUnsyncRecords(GetUnsyncReportListRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // The paging settings are derived from the request itself, because the request
                // type also carries the page fields.
                var pageConfig = AppServiceHelper.GetRequestPagingConfig(request);

                var calDataList = CalibrationDataDAO.GetUnsyncList(
                    pageConfig,
                    UUTTypeDtoConverter.GetDUTType(request.DUTTypeID),
                    (int)request.DateType,
                    request.StartDate,
                    request.EndDate,
                    request.AuditStatus,
                    request.ApprovalStatus);

                return new
                {
                    ResponseStatusCode = ResponseStatusCode.OK,
                    TestRecords = TestRecordDtoConverter.GetDtoTestRecords(calDataList)
                };
            }, PermissionType.TestRecord_Query);
        }

        /// <summary>
        /// Same filters and paging as GetUnsyncRecords, but it reads lightweight CalibrationData
        /// rows and returns only the identifying fields that GetReportMessages builds, not full
        /// records.
        /// </summary>
        [SwaggerWcfTag("Test Records", false)]
        public object GetUnsyncRecordMessage(GetUnsyncReportListRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                var pageConfig = AppServiceHelper.GetRequestPagingConfig(request);

                var calDataList = CalibrationDataDAO.GetUnsyncCalDataList(
                    pageConfig,
                    UUTTypeDtoConverter.GetDUTType(request.DUTTypeID),
                    (int)request.DateType,
                    request.StartDate,
                    request.EndDate,
                    request.AuditStatus,
                    request.ApprovalStatus);

                return new
                {
                    ResponseStatusCode = ResponseStatusCode.OK,
                    Messages = GetReportMessages(calDataList)
                };
            }, PermissionType.TestRecord_Query);
        }

        /// <summary>
        /// Marks the records named by IDList as synchronised. IDType is passed as an int and tells
        /// the DAO how to interpret the IDs. The endpoint returns OK when the DAO reports success
        /// and UndefinedError otherwise, and it logs only on success.
        /// </summary>
        [SwaggerWcfTag("Test Records", false)]
        public object UpdateSyncStatus(TestReportIDRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // The DAO returns the rows it changed through updatedItems. The log closure below
                // captures this list, so the log reflects the rows that were actually updated
                // rather than the requested IDs.
                if (CalibrationDataDAO.UpdateDataSyncStatus(request.IDList, (int)request.IDType, out List<CalibrationData> updatedItems))
                {
                    // The log write is deferred. The closure is stored in
                    // ApiLogContext.WriteLogAction and is not run here, so building and adding the
                    // log entry happens only when that action is invoked.
                    ApiLogContext.WriteLogAction = () =>
                    {
                        if (GlobalParam.Instance.IsRecordSystemLog)
                        {
                            SystemLog sLogUnit = new SystemLog();
                            string strOperator = null;
                            string strOprateObject = null;
                            string strMain = null;
                            List<string> lstPreNumOfReport = new List<string>();
                            List<string> lstNumOfReport = new List<string>();
                            List<string> lstChangeOldValStatement = new List<string>();
                            // The two lists are filled in the same order, so index n of the
                            // DataNumber list and index n of the DataID list describe the same
                            // record.
                            foreach (var i in updatedItems)
                            {
                                lstPreNumOfReport.Add(i.DataNumber);
                                lstNumOfReport.Add(i.DataID);
                            }

                            // The operator, the operated object and the main text are passed as
                            // null, and the change-statement list stays empty. Only the two number
                            // lists carry data into the log entry.
                            sLogUnit = SystemLog.CreateLog(strOperator, strOprateObject, strMain, lstPreNumOfReport, lstChangeOldValStatement, lstNumOfReport);
                            SystemLogDAO syslog = new SystemLogDAO();
                            var recordReuslt = syslog.AddLog(sLogUnit);
                        }
                    };

                    return new
                    {
                        ResponseStatusCode = ResponseStatusCode.OK,
                    };
                }
                else
                {
                    // A false result from the DAO becomes UndefinedError with no detail message,
                    // and no log action is set.
                    return new
                    {
                        ResponseStatusCode = ResponseStatusCode.UndefinedError,
                    };
                }
            }, PermissionType.TestRecord_Delete);
        }

        /// <summary>
        /// Counts records that match the full query filter: DUT type list, several number and name
        /// fields, operator, customer, model, date range, and audit, approval, sync, pass and
        /// certificate flags.
        /// </summary>
        [SwaggerWcfTag("Test Records", false)]
        public object QueryCount(TestReportQueryRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // The argument order here must match the order used in QueryByCondition and
                // QueryMessageByCondition. If they differ, the count will no longer describe the
                // pages those endpoints return.
                var count = CalibrationDataDAO.QueryCount(
                    UUTTypeDtoConverter.GetDUTTypeList(request.DUTTypeIDList),
                    request.RecordNo,
                    request.CertNo,
                    request.OrderNo,
                    request.Name,
                    request.FactoryNo,
                    request.SampleNo,
                    request.ReserveNoOne,
                    request.ReserveNoTwo,
                    request.Operator,
                    request.Customer,
                    request.Model,
                    (int)request.DateType,
                    request.StartDate,
                    request.EndDate,
                    request.AuditStatus,
                    request.ApprovalStatus,
                    request.DataSyncStatus,
                    request.ContainNotPassData,
                    request.CertGenerated);

                return new
                {
                    ResponseStatusCode = ResponseStatusCode.OK,
                    Count = count
                };
            }, PermissionType.TestRecord_Query);
        }

        /// <summary>
        /// Returns one page of records that match the full filter, converted to test-record DTOs by
        /// TestRecordDtoConverter.
        /// </summary>
        [SwaggerWcfTag("Test Records", false)]
        public object QueryByCondition(TestReportQueryRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                var pageConfig = AppServiceHelper.GetRequestPagingConfig(request);

                var calDataList = CalibrationDataDAO.Query(
                    pageConfig,
                    UUTTypeDtoConverter.GetDUTTypeList(request.DUTTypeIDList),
                    request.RecordNo,
                    request.CertNo,
                    request.OrderNo,
                    request.Name,
                    request.FactoryNo,
                    request.SampleNo,
                    request.ReserveNoOne,
                    request.ReserveNoTwo,
                    request.Operator,
                    request.Customer,
                    request.Model,
                    (int)request.DateType,
                    request.StartDate,
                    request.EndDate,
                    request.AuditStatus,
                    request.ApprovalStatus,
                    request.DataSyncStatus,
                    request.ContainNotPassData,
                    request.CertGenerated);

                return new
                {
                    ResponseStatusCode = ResponseStatusCode.OK,
                    TestRecords = TestRecordDtoConverter.GetDtoTestRecords(calDataList)
                };
            }, PermissionType.TestRecord_Query);
        }

        /// <summary>
        /// Uses the same filter as QueryByCondition but calls QueryData, which yields
        /// CalibrationData rows. Only the message fields from GetReportMessages are returned.
        /// </summary>
        [SwaggerWcfTag("Test Records", false)]
        public object QueryMessageByCondition(TestReportQueryRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                var pageConfig = AppServiceHelper.GetRequestPagingConfig(request);

                var calDataList = CalibrationDataDAO.QueryData(
                    pageConfig,
                    UUTTypeDtoConverter.GetDUTTypeList(request.DUTTypeIDList),
                    request.RecordNo,
                    request.CertNo,
                    request.OrderNo,
                    request.Name,
                    request.FactoryNo,
                    request.SampleNo,
                    request.ReserveNoOne,
                    request.ReserveNoTwo,
                    request.Operator,
                    request.Customer,
                    request.Model,
                    (int)request.DateType,
                    request.StartDate,
                    request.EndDate,
                    request.AuditStatus,
                    request.ApprovalStatus,
                    request.DataSyncStatus,
                    request.ContainNotPassData,
                    request.CertGenerated);

                return new
                {
                    ResponseStatusCode = ResponseStatusCode.OK,
                    Messages = GetReportMessages(calDataList)
                };
            }, PermissionType.TestRecord_Query);
        }

        /// <summary>
        /// Looks up calibration data by a list of IDs of the given IDType and returns their message
        /// projections. Any null entry in the DAO result stays in the output as null.
        /// </summary>
        [SwaggerWcfTag("Test Records", false)]
        public object QueryMessageByID(TestReportIDRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                var message = CalibrationDataDAO.GetCalibrationDatByIDType(request.IDList, (int)request.IDType);
                return new
                {
                    ResponseStatusCode = ResponseStatusCode.OK,
                    Messages = GetReportMessages(message)
                };
            }, PermissionType.TestRecord_Query);
        }

        /// <summary>
        /// Same as QueryMessageByID, but the IDs in the list are DUT numbers and the lookup goes
        /// through the DUT-number DAO method.
        /// </summary>
        [SwaggerWcfTag("Test Records", false)]
        public object QueryMessageByDUTNumber(TestRecordQueryByDUTNumberRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                var message = CalibrationDataDAO.GetCalibrationDataByDUTNumberType(request.IDList, (int)request.IDType);
                return new
                {
                    ResponseStatusCode = ResponseStatusCode.OK,
                    Messages = GetReportMessages(message)
                };
            }, PermissionType.TestRecord_Query);
        }

        /// <summary>
        /// Returns full test-record DTOs for the requested IDs.
        /// </summary>
        [SwaggerWcfTag("Test Records", false)]
        public object QueryByID(TestReportIDRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                var calRecordList = CalibrationDataDAO.GetCalibrationRecordByIDType(request.IDList, (int)request.IDType);
                // A null DAO result still produces an OK response, with an empty TestReport list
                // instead of null, so clients always receive an array.
                if (calRecordList != null)
                {
                    var testRecords = TestRecordDtoConverter.GetDtoTestRecords(calRecordList);

                    return new
                    {
                        ResponseStatusCode = ResponseStatusCode.OK,
                        TestRecords = testRecords
                    };
                }
                else
                {
                    return new
                    {
                        ResponseStatusCode = ResponseStatusCode.OK,
                        TestRecords = new List<TestReport>()
                    };
                }
            }, PermissionType.TestRecord_Query);
        }

        /// <summary>
        /// Runs the same paged Query as QueryByCondition but returns only header information built
        /// by ServicesCommon.GetRecordHeaderInfo, not full DTOs.
        /// </summary>
        [SwaggerWcfTag("Test Records", false)]
        public object QueryHeaderByCondition(TestReportQueryRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                var pageConfig = AppServiceHelper.GetRequestPagingConfig(request);
                var calRecordList = CalibrationDataDAO.Query(
                    pageConfig,
                    UUTTypeDtoConverter.GetDUTTypeList(request.DUTTypeIDList),
                    request.RecordNo,
                    request.CertNo,
                    request.OrderNo,
                    request.Name,
                    request.FactoryNo,
                    request.SampleNo,
                    request.ReserveNoOne,
                    request.ReserveNoTwo,
                    request.Operator,
                    request.Customer,
                    request.Model,
                    (int)request.DateType,
                    request.StartDate,
                    request.EndDate,
                    request.AuditStatus,
                    request.ApprovalStatus,
                    request.DataSyncStatus,
                    request.ContainNotPassData,
                    request.CertGenerated);

                var recordInfos = ServicesCommon.GetRecordHeaderInfo(calRecordList);

                return new
                {
                    ResponseStatusCode = ResponseStatusCode.OK,
                    Infos = recordInfos
                };
            }, PermissionType.TestRecord_Query);
        }

        /// <summary>
        /// Deletes the records named by IDList and IDType. It mirrors UpdateSyncStatus: on success
        /// it sets a deferred system-log action built from the deleted rows, and on failure it
        /// returns UndefinedError.
        /// </summary>
        [SwaggerWcfTag("Test Records", false)]
        public object Delete(TestReportIDRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // deletedItems holds the removed rows. The closure captures them after the call,
                // so the log can still report their numbers and IDs once they are gone from
                // storage.
                if (CalibrationDataDAO.Delete(request.IDList, (int)request.IDType, out List<CalibrationData> deletedItems))
                {
                    ApiLogContext.WriteLogAction = () =>
                    {
                        if (GlobalParam.Instance.IsRecordSystemLog)
                        {
                            SystemLog sLogUnit = new SystemLog();
                            string strOperator = null;
                            string strOprateObject = null;
                            string strMain = null;
                            List<string> lstPreNumOfReport = new List<string>();
                            List<string> lstNumOfReport = new List<string>();
                            List<string> lstChangeOldValStatement = new List<string>();
                            foreach (var i in deletedItems)
                            {
                                lstPreNumOfReport.Add(i.DataNumber);
                                lstNumOfReport.Add(i.DataID);
                            }

                            sLogUnit = SystemLog.CreateLog(strOperator, strOprateObject, strMain, lstPreNumOfReport, lstChangeOldValStatement, lstNumOfReport);
                            SystemLogDAO syslog = new SystemLogDAO();
                            var recordReuslt = syslog.AddLog(sLogUnit);
                        }
                    };

                    return new
                    {
                        ResponseStatusCode = ResponseStatusCode.OK,
                    };
                }
                else
                {
                    return new
                    {
                        ResponseStatusCode = ResponseStatusCode.UndefinedError,
                    };
                }
            }, PermissionType.TestRecord_Delete);
        }

        /// <summary>
        /// Converts the request's DTO reports into domain calibration records marked with the API
        /// data source, sets record numbers, and saves them all in one BAO call. It returns OK and
        /// a deferred "new record" log on success, and UndefinedError otherwise.
        /// </summary>
        [SwaggerWcfTag("Test Records", false)]
        public object Save(TestReportSaveRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // The converted records are wrapped in an ObservableCollection, which is the
                // collection type that CalibrationDataBAO.Save and the later log closure receive.
                var acalRecords = new ObservableCollection<CalibrationRecord>(
                    TestRecordDtoConverter.GetACalRecords(request.Reports,
                        CalRecordDataSource.API));
                // SnHelper.SetRecordNo is called with a null second argument on every record
                // before Save. The log built afterwards reads CalibrationInfo.RecordNo, so it sees
                // whatever value this step sets.
                foreach (var calRecord in acalRecords)
                {
                    SnHelper.SetRecordNo(calRecord, null);
                }

                // A single boolean covers the whole batch, so a partial failure is reported the
                // same way as a full one.
                if (CalibrationDataBAO.Save(acalRecords))
                {
                    ApiLogContext.WriteLogAction = () =>
                    {
                        // isEdit is false here, which selects the new-record resource key in
                        // AddSaveLog.
                        AddSaveLog(false, acalRecords);
                    };

                    return new
                    {
                        ResponseStatusCode = ResponseStatusCode.OK,
                    };
                }
                else
                {
                    return new
                    {
                        ResponseStatusCode = ResponseStatusCode.UndefinedError,
                    };
                }
            }, PermissionType.TestRecord_Save);
        }


        /// <summary>
        /// Get calibration data message
        /// </summary>
        [SwaggerWcfTag("Test Records", false)]
        private object GetReportMessages(IEnumerable<CalibrationData> calDataList)
        {
            // Projects each CalibrationData into an anonymous object holding its identifying
            // numbers and the certificate custom-data XML. The result is typed as object, so it
            // can be placed directly into the response objects.
            List<object> messages = new List<object>();
            foreach (var m in calDataList)
            {
                // A null input row becomes a null entry instead of being skipped, so output
                // positions match input positions. For example, input [a, null, b] gives [msgA,
                // null, msgB].
                if (m == null)
                {
                    messages.Add(null);
                    continue;
                }
                // RecordID is filled from DataNumber, not DataID. CertCustomDataXml is turned into
                // an empty string when the source is null or empty, so clients never receive null
                // for it.
                messages.Add( new
                {
                    DataID = m.DataID,
                    RecordID = m.DataNumber,
                    CertNo = m.CertNo,
                    UUTFactoryNo = m.UUTFactoryNo,
                    UUTSampleNo = m.UUTSampleNo,
                    OrderNo = m.OrderNo,
                    ReserveNoOne = m.ReserveNoOne,
                    ReserveNoTwo = m.ReserveNoTwo,
                    CertCustomDataXml = string.IsNullOrEmpty(m.CertDataXml) ? string.Empty : m.CertDataXml,
                });
            }

            return messages;
        }
        /// <summary>
        /// Update test record
        /// </summary>
        [SwaggerWcfTag("Test Records", false)]
        public object Update(RecordUpdateRequest request)
        {
            // Updates existing records. The request is turned into CalibrationData rows, those
            // rows into CalibrationRecord objects, and the result is passed to the BAO update.
            return AppServiceHelper.ApiFunc(() =>
            {
                // The two conversions must happen in this order, because CreateCalibrationRecord
                // works from the CalibrationData collection built from the request.
                ObservableCollection<CalibrationData> messageList = ServicesCommon.GetCalibrationDatas(request);
                ObservableCollection<CalibrationRecord> calibrationRecords = CalibrationDataDAO.CreateCalibrationRecord(messageList);
                bool updateRes = CalibrationDataBAO.Update(calibrationRecords);
                if (updateRes)
                {
                    // isEdit is true, so the log uses the edit-record resource key. The closure
                    // captures calibrationRecords, which are the converted records sent to the
                    // update.
                    ApiLogContext.WriteLogAction = () =>
                    {
                        AddSaveLog(true, calibrationRecords);
                    };

                    return new
                    {
                        ResponseStatusCode = ResponseStatusCode.OK,
                    };
                }
                else
                {
                    // Unlike Save, the failure response here also carries a Message text.
                    return new
                    {
                        ResponseStatusCode = ResponseStatusCode.UndefinedError,
                        Message = "The record update error!"
                    };
                }
            }, PermissionType.TestRecord_Save);
        }

        /// <summary>
        /// Builds Excel report data for the first record that matches the filter derived from the
        /// request. The data can be zipped, and a Flag tells which form it is in.
        /// </summary>
        [SwaggerWcfTag("Test Records", false)]
        public object GetRecordExcelData(ReportExcelDataQueryRequest excelDataRequest)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // ServicesCommon turns the Excel request into the standard query filter, so the
                // same Query method can be reused here.
                TestReportQueryRequest filter = ServicesCommon.GetTestReportQueryRequest(excelDataRequest);
                // Paging, the DUT type list, operator and customer are passed as null, and only
                // the first match is used. If several records match, every one after the first is
                // ignored.
                var report = CalibrationDataDAO.Query(
                    null,
                    null,
                    filter.RecordNo,
                    filter.CertNo,
                    filter.OrderNo,
                    filter.Name,
                    filter.FactoryNo,
                    filter.SampleNo,
                    filter.ReserveNoOne,
                    filter.ReserveNoTwo,
                    null,
                    null,
                    filter.Model,
                    (int)filter.DateType,
                    filter.StartDate,
                    filter.EndDate,
                    filter.AuditStatus,
                    filter.ApprovalStatus,
                    filter.DataSyncStatus,
                    filter.ContainNotPassData,
                    filter.CertGenerated).FirstOrDefault();

                // Both "no matching record" and "empty generated data" fall through to the same
                // "return value is empty" error below.
                if (report != null)
                {
                    // The local user templates are refreshed before every generation here. The
                    // custom-template endpoint refreshes only when its template file is missing.
                    TemplateTypeHelper.RefreshLocalUserTemplates();
                    var data = ServicesCommon.GetReportExcelData(report, excelDataRequest.ExcelDataCompressionToZIP);
                    // The Flag must agree with the compression option passed to
                    // GetReportExcelData, so the client knows whether Data holds a ZIP archive or
                    // plain Excel content.
                    var flag = excelDataRequest.ExcelDataCompressionToZIP ? ServicesCommon.COMPRESSED : ServicesCommon.UNCOMPRESSED;
                    if (data != null && data.Length > 0)
                    {
                        return new
                        {
                            ResponseStatusCode = ResponseStatusCode.OK,
                            Flag = flag,
                            Data = data
                        };
                    }
                }
                return new
                {
                    ResponseStatusCode = ResponseStatusCode.UndefinedError,
                    ErrorMessage = "The return value is empty",
                };
            }, PermissionType.TestRecord_Query);
        }

        /// <summary>
        /// Works like GetRecordExcelData, but first looks up a template by TemplateFileID and uses
        /// its path as the record's certificate template.
        /// </summary>
        [SwaggerWcfTag("Test Records", false)]
        public object GetRecordCustomizeExcelData(ReportCustomizeExcelDataQueryRequest excelDataRequest)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                TestReportQueryRequest filter = ServicesCommon.GetTestReportQueryRequest(excelDataRequest);
                var report = CalibrationDataDAO.Query(
                    null,
                    null,
                    filter.RecordNo,
                    filter.CertNo,
                    filter.OrderNo,
                    filter.Name,
                    filter.FactoryNo,
                    filter.SampleNo,
                    filter.ReserveNoOne,
                    filter.ReserveNoTwo,
                    null,
                    null,
                    filter.Model,
                    (int)filter.DateType,
                    filter.StartDate,
                    filter.EndDate,
                    filter.AuditStatus,
                    filter.ApprovalStatus,
                    filter.DataSyncStatus,
                    filter.ContainNotPassData,
                    filter.CertGenerated).FirstOrDefault();

                if (report != null)
                {
                    // An unknown TemplateFileID stops the call with a specific error before any
                    // report data is built.
                    var templateFilePath = DocumentDataViewDAO.SelectDocumentDataViewWhere(v => v.FileID == excelDataRequest.TemplateFileID).FirstOrDefault();
                    if (templateFilePath == null)
                    {
                        return new
                        {
                            ResponseStatusCode = ResponseStatusCode.UndefinedError,
                            ErrorMessage = "Cannot find the template file",
                        };
                    }

                    // The template path is set on the matched record object, so GetReportExcelData
                    // receives it through the report argument.
                    report.CertificateTemplateFilePath = TemplateTypeHelper.GetTemplatePath(templateFilePath);
                    // Templates are refreshed only when the resolved template file is not present
                    // on disk, which avoids a refresh on every call when the file already exists.
                    if (File.Exists(report.CertificateTemplateFilePath) == false)
                    {
                        TemplateTypeHelper.RefreshLocalUserTemplates();
                    }
                    var data = ServicesCommon.GetReportExcelData(report, excelDataRequest.ExcelDataCompressionToZIP);
                    var flag = excelDataRequest.ExcelDataCompressionToZIP ? ServicesCommon.COMPRESSED : ServicesCommon.UNCOMPRESSED;
                    // This emptiness check uses LINQ Count() where the other endpoints use Length.
                    // Both reject null or zero-length data.
                    if (data != null && data.Count() > 0)
                    {
                        return new
                        {
                            ResponseStatusCode = ResponseStatusCode.OK,
                            Flag = flag,
                            Data = data
                        };
                    }
                }
                return new
                {
                    ResponseStatusCode = ResponseStatusCode.UndefinedError,
                    ErrorMessage = "The return value is empty",
                };
            }, PermissionType.TestRecord_Query);
        }

        /// <summary>
        /// Builds Excel data for one record found by a single ID of the given IDType. The template
        /// override is optional, and the output is never compressed.
        /// </summary>
        [SwaggerWcfTag("Test Records", false)]
        public object GetRecordExcelDataByID(TestReportSingleIDRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // The IDType int is passed first and the ID second, which is the reverse of how
                // the list lookups take their arguments.
                var report = CalibrationDataDAO.GetCalibrationRecordByID((int)request.IDType, request.ID);
                if (report != null)
                {
                    // When TemplateFileID is empty, the record keeps whatever certificate template
                    // path it was loaded with.
                    if (!string.IsNullOrEmpty(request.TemplateFileID))
                    {
                        var templateFilePath = DocumentDataViewDAO.SelectDocumentDataViewWhere(v => v.FileID == request.TemplateFileID).FirstOrDefault();
                        if (templateFilePath == null)
                        {
                            return new
                            {
                                ResponseStatusCode = ResponseStatusCode.UndefinedError,
                                ErrorMessage = "Cannot find the template file",
                            };
                        }
                        report.CertificateTemplateFilePath = TemplateTypeHelper.GetTemplatePath(templateFilePath);
                    }
                    TemplateTypeHelper.RefreshLocalUserTemplates();
                    // Compression is fixed to false, so the response has no Flag field and Data is
                    // always uncompressed.
                    var data = ServicesCommon.GetReportExcelData(report, false);
                    if (data != null && data.Length > 0)
                    {
                        return new
                        {
                            ResponseStatusCode = ResponseStatusCode.OK,
                            Data = data
                        };
                    }
                }
                return new
                {
                    ResponseStatusCode = ResponseStatusCode.UndefinedError,
                    ErrorMessage = "The return value is empty",
                };
            }, PermissionType.TestRecord_Query);
        }

        /// <summary>
        /// Returns one page of message projections for the task data linked to a record number.
        /// Null rows are kept as null entries by GetReportMessages.
        /// </summary>
        [SwaggerWcfTag("Test Records", false)]
        public object QueryTaskRecordsByRecordNo(TaskRecordsQueryRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                var pageConfig = AppServiceHelper.GetRequestPagingConfig(request);

                var calDataList = CalibrationDataDAO.QueryTaskDatasByRecordNo(
                    pageConfig,
                    request.RecordNo);

                return new
                {
                    ResponseStatusCode = ResponseStatusCode.OK,
                    Messages = GetReportMessages(calDataList)
                };
            }, PermissionType.TestRecord_Query);
        }


        #region Log Related
        /// <summary>
        /// Chooses the edit or new-record resource key from isEdit and hands the records on for
        /// logging. Save calls it with false and Update with true.
        /// </summary>
        private void AddSaveLog(bool isEdit, IEnumerable<CalibrationRecord> loggedItems)
        {
            AddCalRecordLog(isEdit ? "MODULE_SYSTEM_SYSTEMLOG_EDITRECORD" : "MODULE_SYSTEM_SYSTEMLOG_NEWRECORD", loggedItems);
        }

        /// <summary>
        /// Adds one system-log entry listing the record numbers and record IDs of the given
        /// records. It does nothing when system logging is off.
        /// </summary>
        private void AddCalRecordLog(string opResxName, IEnumerable<CalibrationRecord> loggedItems)
        {
            // The logging switch is read when the deferred action runs, not when the request sets
            // it, so a change to the setting in between affects whether the entry is written.
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                string strOperator = null;
                string strOprateObject = null;
                string strMain = null;

                List<string> lstPreNumOfReport = new List<string>();
                // Every record must have a non-null CalibrationInfo, because this projection reads
                // its RecordNo for each item.
                lstPreNumOfReport.AddRange(loggedItems.Select(i => i.CalibrationInfo.RecordNo));

                List<string> lstNumOfReport = new List<string>();
                // This list is built from the same sequence in the same order as the record-number
                // list above, keeping the two lists aligned index by index.
                lstNumOfReport.AddRange(loggedItems.Select(i => i.RecordID));

                // The change-statement list is a new empty list, so, as in the delete and sync
                // logs, only the two number lists carry data.
                SystemLog sLogUnit = SystemLog.CreateLog(strOperator, strOprateObject, strMain, lstPreNumOfReport, new List<string>(), lstNumOfReport);
                SystemLogDAO syslog = new SystemLogDAO();
                var recordReuslt = syslog.AddLog(sLogUnit);
            }
        }
        #endregion
    }
}
