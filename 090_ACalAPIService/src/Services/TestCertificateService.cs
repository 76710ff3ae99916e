/*
 * Serves certificate endpoints over a Swagger-described WCF service: counting and paging unsynced
 * certificates, marking them synced, deleting them, querying by IDs or by filters, updating
 * certificate file info together with calibration records, and building certificate Excel data
 * from a matched calibration record. Every public method puts its work in a lambda that it hands
 * to AppServiceHelper.ApiFunc with a PermissionType, and returns an anonymous object that carries
 * a ResponseStatusCode. The three mutating methods set ApiLogContext.WriteLogAction to a deferred
 * action. That action builds CertificateDataView pairs of record number and certificate number and
 * passes them to AddSystemLog, which writes a SystemLog only when the global logging flag is on.
 */
using ACalAPIService.ApiLog;
using ACalAPIService.DataContracts;
using ACalAPIService.DataContracts.TestReports;
using ACalAPIService.DtoConverters.Instruments;
using ACalAPIService.DtoConverters.TestCertificates;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.Business.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using SwaggerWcf.Attributes;


namespace ACalAPIService.Services
{
    /// <summary>
    /// These attributes publish the service in the Swagger description under this path, with the
    /// title "TestCertificate" and version "1.0.0".
    /// </summary>
    [SwaggerWcf("ACal/TestCertificateService")]
    [SwaggerWcfServiceInfo("TestCertificate", "1.0.0")]
    public class TestCertificateService : ITestCertificateService
    {
        #region unsync v1

        [SwaggerWcfTag("Certificates")]
        public object GetUnsyncCount(GetUnsyncReportListRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // The filter arguments here match those GetUnsyncData passes to GetUnsyncList, so
                // a client can use this count to size its paging over that list.
                var nCount = CertificateDataViewDAO.GetUnsyncCount(UUTTypeDtoConverter.GetDUTType(request.DUTTypeID), (int)request.DateType,
                    request.StartDate, request.EndDate, request.AuditStatus, request.ApprovalStatus);
                return new
                {
                    Status = ResponseStatusCode.OK,
                    TestCertificateCount = nCount
                };
            }, PermissionType.TestCertificate_Query);

        }

        #endregion

        #region sync v1

        [SwaggerWcfTag("Certificates")]
        public object GetUnsyncData(GetUnsyncReportListRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {

                // The paging window is read from the request. The other filters are the same ones
                // GetUnsyncCount uses.
                var pagingConfig = AppServiceHelper.GetRequestPagingConfig(request);
                // The DUT type ID is converted to the domain DUT type, and the DateType enum is
                // cast to int before it reaches the DAO.
                var data = CertificateDataViewDAO.GetUnsyncList(pagingConfig, UUTTypeDtoConverter.GetDUTType(request.DUTTypeID), (int)request.DateType,
                    request.StartDate,
                    request.EndDate, request.AuditStatus, request.ApprovalStatus);
                return new
                {
                    Status = ResponseStatusCode.OK,
                    TestCertificates = TestCertificateDtoConverter.GetDtoTestCerts(data)
                };
            }, PermissionType.TestCertificate_Query);
        }

        [SwaggerWcfTag("Certificates")]
        public object UpdateSyncStatus(TestReportIDRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                List<CertificateData> updatedItems;
                // The DAO fills updatedItems through the out parameter. It is read only inside the
                // deferred log action below, which captures it in its closure.
                if (CertificateDAO.UpdateDataSyncStatus(request.IDList, (int)request.IDType, out updatedItems))
                {
                    // The action is assigned here, not run, so the log entries are built later,
                    // whenever ApiLogContext runs WriteLogAction.
                    ApiLogContext.WriteLogAction = () =>
                    {
                        List <CertificateDataView> loggedItems = new List<CertificateDataView>();
                        foreach (CertificateData item in updatedItems)
                        {
                            // Sync-status changes carry no record number, so DataNumber is an
                            // empty string and only CertNo identifies each entry.
                            CertificateDataView loggedItem = new CertificateDataView
                            {
                                DataNumber = string.Empty,
                                CertNo = item.CertNo
                            };

                            loggedItems.Add(loggedItem);
                        }

                        AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_EDITRECORD", loggedItems);
                    };

                    return new
                    {
                        Status = ResponseStatusCode.OK
                    };
                }
                // When the DAO returns false, no log action is set and the InvalidSession status
                // is returned.
                return new
                {
                    Status = ResponseStatusCode.InvalidSession
                };
            }, PermissionType.TestCertificate_Delete);
        }

        [SwaggerWcfTag("Certificates")]
        public object Delete(TestReportIDRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                List<CertificateData> deletedItems;
                // The deleted certificates come back through the out parameter, so the log can
                // still show their CertNo after the rows are gone.
                if (CertificateDAO.Delete(request.IDList, (int)request.IDType, out deletedItems))
                {
                    ApiLogContext.WriteLogAction = () =>
                    {
                        List<CertificateDataView> loggedItems = new List<CertificateDataView>();
                        foreach (CertificateData item in deletedItems)
                        {
                            CertificateDataView loggedItem = new CertificateDataView
                            {
                                DataNumber = string.Empty,
                                CertNo = item.CertNo
                            };

                            loggedItems.Add(loggedItem);
                        }

                        // The same helper as UpdateSyncStatus is used, with the delete-record
                        // resource name as the operation type.
                        AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_DELETERECORD", loggedItems);
                    };

                    return new
                    {
                        Status = ResponseStatusCode.OK
                    };
                }
                return new
                {
                    Status = ResponseStatusCode.InvalidSession
                };
            }, PermissionType.TestCertificate_Delete);

        }

        #endregion

        #region Query v1

        [SwaggerWcfTag("Certificates")]
        public object QueryByID(TestReportIDRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // The ID list and the int-cast IDType go to the DAO together, and the DAO decides
                // which identifier the list holds.
                var certs = CertificateDAO.GetCertificateByIDType(request.IDList, (int)request.IDType);
                var dto = TestCertificateDtoConverter.GetDtoTestCerts(certs);
                return new
                {
                    Status = ResponseStatusCode.OK,
                    TestCertificates = dto
                };
            }, PermissionType.TestCertificate_Query);
        }

        [SwaggerWcfTag("Certificates")]
        public object QueryCount(TestReportQueryRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // This takes the same filter arguments, in the same order, as Query below, so a
                // count and its pages agree. Any change to one call has to be made to the other.
                var nCount = CertificateDataViewDAO.QueryCount(UUTTypeDtoConverter.GetDUTTypeList(request.DUTTypeIDList), request.RecordNo, request.CertNo,
                    request.OrderNo, request.Name, request.FactoryNo, request.SampleNo,
                    request.ReserveNoOne, request.ReserveNoTwo, request.Operator, request.Customer,
                    request.Model, (int)request.DateType, request.StartDate, request.EndDate,
                    request.AuditStatus, request.ApprovalStatus, request.DataSyncStatus, request.ContainNotPassData
                    );
                return new
                {
                    Status = ResponseStatusCode.OK,
                    TestCertificateCount = nCount
                };
            }, PermissionType.TestCertificate_Query);
        }

        [SwaggerWcfTag("Certificates")]
        public object Query(TestReportQueryRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                var pagingConfig = AppServiceHelper.GetRequestPagingConfig(request);
                // The paging config comes first. The rest mirrors QueryCount.
                var certs = CertificateDataViewDAO.Query(pagingConfig, 
                    UUTTypeDtoConverter.GetDUTTypeList(request.DUTTypeIDList), request.RecordNo, request.CertNo,
                    request.OrderNo, request.Name, request.FactoryNo, request.SampleNo,
                    request.ReserveNoOne, request.ReserveNoTwo, request.Operator, request.Customer,
                    request.Model, (int)request.DateType, request.StartDate, request.EndDate,
                    request.AuditStatus, request.ApprovalStatus, request.DataSyncStatus, request.ContainNotPassData
                    );
                var dto = TestCertificateDtoConverter.GetDtoTestCerts(certs);
                return new
                {
                    Status = ResponseStatusCode.OK,
                    TestCertificates = dto
                };
            }, PermissionType.TestCertificate_Query);
        }

        [SwaggerWcfTag("Certificates")]
        public object Update(CertificateUpdateRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // A fresh RecordUpdateRequest goes first to GetCertificateDatas and then to
                // GetCalibrationDatas, which sees only what the first call put into it. These
                // calls must therefore stay in this order.
                RecordUpdateRequest certUpdateRequest = new RecordUpdateRequest();
                ObservableCollection<CertificateData> updatedItems = ServicesCommon.GetCertificateDatas(request, certUpdateRequest);
                ObservableCollection<CalibrationData> updatedCalDatas = ServicesCommon.GetCalibrationDatas(certUpdateRequest);
                // The calibration data is turned into CalibrationRecord objects before anything is
                // saved. These records both feed the update and supply the record numbers for the
                // log.
                ObservableCollection<CalibrationRecord> updatedCalRecords = CalibrationDataDAO.CreateCalibrationRecord(updatedCalDatas);

                // The && short-circuits: if UpdateCertFileInfo returns false,
                // CalibrationDataBAO.Update is never called and UndefinedError is returned.
                if (CertificateDAO.UpdateCertFileInfo(updatedItems) && CalibrationDataBAO.Update(updatedCalRecords))
                {
                    ApiLogContext.WriteLogAction = () =>
                    {
                        List<CertificateDataView> loggedItems = new List<CertificateDataView>();
                        // Certificates and calibration records are paired by index. For example,
                        // with 3 certificates and 2 records, the third entry gets a null
                        // DataNumber from ElementAtOrDefault and the null-conditional chain.
                        for (int i = 0; i < updatedItems.Count; i++)
                        {
                            CertificateData updatedItem = updatedItems.ElementAtOrDefault(i);
                            CalibrationRecord updatedCalRecord = updatedCalRecords.ElementAtOrDefault(i);
                            CertificateDataView loggedItem = new CertificateDataView
                            {
                                DataNumber = updatedCalRecord?.CalibrationInfo?.RecordNo,
                                CertNo = updatedItem?.CertNo
                            };

                            loggedItems.Add(loggedItem);
                        }

                        AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_EDITRECORD", loggedItems);
                    };

                    return new
                    {
                        Status = ResponseStatusCode.OK
                    };
                }
                else
                {
                    return new
                    {
                        Status = ResponseStatusCode.UndefinedError
                    };
                }
            }, PermissionType.TestRecord_Save);
        }

        #endregion

        #region Data panel CertificateExport v11

        [SwaggerWcfTag("Certificates")]
        public object GetCertificateExcelData(ReportExcelDataQueryRequest excelDataRequest)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // The Excel request is converted to a TestReportQueryRequest so the normal report
                // filters can be reused.
                TestReportQueryRequest request = ServicesCommon.GetTestReportQueryRequest(excelDataRequest);

                // The paging config, DUT type list, operator and customer are passed as null. Only
                // the first matching record is used, so a filter that matches several records
                // still yields one certificate.
                var calibrationRecord = CalibrationDataDAO.Query(null,
                    null, request.RecordNo, request.CertNo,
                    request.OrderNo, request.Name, request.FactoryNo, request.SampleNo,
                    request.ReserveNoOne, request.ReserveNoTwo, null, null,
                    request.Model, (int)request.DateType, request.StartDate, request.EndDate,
                    request.AuditStatus, request.ApprovalStatus, request.DataSyncStatus, request.ContainNotPassData, request.CertGenerated
                    ).FirstOrDefault();

                if (calibrationRecord != null)
                {
                    // Local user templates are refreshed on every call before the certificate data
                    // is built.
                    TemplateTypeHelper.RefreshLocalUserTemplates();
                    var buff = ServicesCommon.GetCertificateExcelData(calibrationRecord, excelDataRequest.ExcelDataCompressionToZIP);

                    // The flag echoes whether ZIP compression was requested, so the client knows
                    // how to read CertData.
                    string compressionFlag = excelDataRequest.ExcelDataCompressionToZIP ? ServicesCommon.COMPRESSED : ServicesCommon.UNCOMPRESSED;
                    // A null or empty buffer, or no matching record, falls through to
                    // UndefinedError with no message.
                    if (buff != null && buff.Length > 0)
                    {
                        return new
                        {
                            Status = ResponseStatusCode.OK,
                            ResultCompressionFlag = compressionFlag,
                            CertData = buff
                        };
                    }
                }

                return new
                {
                    Status = ResponseStatusCode.UndefinedError
                };
            }, PermissionType.TestRecord_Query);
        }

        [SwaggerWcfTag("Certificates")]
        public object GetCertificateCustomizeExcelData(ReportCustomizeExcelDataQueryRequest excelDataRequest)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                TestReportQueryRequest request = ServicesCommon.GetTestReportQueryRequest(excelDataRequest);
                // The record selection is the same as in GetCertificateExcelData, so the same
                // first-match rule applies.
                var calibrationRecord = CalibrationDataDAO.Query(null,
                    null, request.RecordNo, request.CertNo,
                    request.OrderNo, request.Name, request.FactoryNo, request.SampleNo,
                    request.ReserveNoOne, request.ReserveNoTwo, null, null,
                    request.Model, (int)request.DateType, request.StartDate, request.EndDate,
                    request.AuditStatus, request.ApprovalStatus, request.DataSyncStatus, request.ContainNotPassData, request.CertGenerated
                    ).FirstOrDefault();

                if (calibrationRecord != null)
                {
                    // The template is looked up by TemplateFileID. The null-conditional means a
                    // null result or an empty result both end in the "Cannot find the template
                    // file" error.
                    DocumentDataView template = DocumentDataViewDAO.SelectDocumentDataViewWhere(v => v.FileID == excelDataRequest.TemplateFileID)?.FirstOrDefault();
                    if (template != null)
                        calibrationRecord.CertificateTemplateFilePath = TemplateTypeHelper.GetTemplatePath(template);
                    else
                        return new
                        {
                            Status = ResponseStatusCode.UndefinedError,
                            ErrorMessage = "Cannot find the template file"
                        };
                    // Unlike GetCertificateExcelData, this method refreshes local templates only
                    // when the resolved template path is not on disk.
                    if (!File.Exists(calibrationRecord.CertificateTemplateFilePath))
                    {
                        TemplateTypeHelper.RefreshLocalUserTemplates();
                    }
                    var buff = ServicesCommon.GetCertificateExcelData(calibrationRecord, excelDataRequest.ExcelDataCompressionToZIP);

                    string compressionFlag = excelDataRequest.ExcelDataCompressionToZIP ? ServicesCommon.COMPRESSED : ServicesCommon.UNCOMPRESSED;
                    if (buff != null && buff.Length > 0)
                    {
                        return new
                        {
                            Status = ResponseStatusCode.OK,
                            ResultCompressionFlag = compressionFlag,
                            CertData = buff
                        };
                    }
                }

                return new
                {
                    Status = ResponseStatusCode.UndefinedError
                };
            }, PermissionType.TestRecord_Query);
        }

        [SwaggerWcfTag("Certificates")]
        public object GetCertificateExcelDataByID(TestReportSingleIDRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // The record is fetched directly by the int-cast IDType and ID, with none of the
                // filter-based lookup.
                CalibrationRecord calibrationRecord = CalibrationDataDAO.GetCalibrationRecordByID((int)request.IDType, request.ID);

                if (calibrationRecord != null)
                {
                    // A template ID is optional here. When it is null or empty, the record keeps
                    // its own CertificateTemplateFilePath.
                    if (!string.IsNullOrEmpty(request.TemplateFileID))
                    {
                        DocumentDataView template = DocumentDataViewDAO.SelectDocumentDataViewWhere(v => v.FileID == request.TemplateFileID)?.FirstOrDefault();
                        if (template != null)
                            calibrationRecord.CertificateTemplateFilePath = TemplateTypeHelper.GetTemplatePath(template);
                        else
                            return new
                            {
                                Status = ResponseStatusCode.UndefinedError,
                                ErrorMessage = "Cannot find the template file"
                            };
                    }
                    TemplateTypeHelper.RefreshLocalUserTemplates();
                    // Compression is always off for this endpoint, so the response carries no
                    // ResultCompressionFlag.
                    var buff = ServicesCommon.GetCertificateExcelData(calibrationRecord, false);

                    if (buff != null && buff.Length > 0)
                    {
                        return new
                        {
                            Status = ResponseStatusCode.OK,
                            CertData = buff
                        };
                    }
                }

                return new 
                {
                    Status = ResponseStatusCode.UndefinedError
                };
            }, PermissionType.TestRecord_Query);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// This builds and stores one SystemLog for a batch of certificates, using the resource
        /// name passed by the caller. When GlobalParam.Instance.IsRecordSystemLog is false, it does
        /// nothing.
        /// </summary>
        private void AddSystemLog(string operationTypeResxName, IEnumerable<CertificateDataView> loggedItems)
        {
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                SystemLog tmpLogs = new SystemLog();
                String certNamingRule = null;
                String operatorUsername = null;

                // The two lists are filled in step, so index i in each describes the same logged
                // item. An empty loggedItems still creates a log with empty lists.
                List<String> serialNumberList = new List<string>();
                List<String> certificateNumberList = new List<string>();

                foreach (CertificateDataView item in loggedItems)
                {
                    serialNumberList.Add(item.DataNumber);
                    certificateNumberList.Add(item.CertNo);
                }

                // summaryData Information part
                String summaryData = null;

                // Create System Log
                tmpLogs = SystemLog.CreateLog(certNamingRule, operatorUsername, summaryData, serialNumberList, certificateNumberList, null);
                // A new DAO instance writes the log. Because this method is reached only through
                // WriteLogAction, the write happens only after the data operation has succeeded.
                SystemLogDAO tmpDAO = new SystemLogDAO();
                tmpDAO.AddLog(tmpLogs);

            }
        }

        #endregion
    }
}
