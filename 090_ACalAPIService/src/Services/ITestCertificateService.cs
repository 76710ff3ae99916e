/*
 * Declares the WCF contract for test certificates, where every operation is a POST taking a bare
 * JSON body and returning an untyped object. Unsynced certificates are counted and fetched through
 * GetUnsyncReportListRequest. UpdateSyncStatus, Delete and QueryByID share TestReportIDRequest, so
 * one ID body serves all three. QueryCount and Query share TestReportQueryRequest, giving totals
 * and results under one set of conditions. Excel data comes from three routes, each with its own
 * request type: standard conditions, customized conditions, or TestReportSingleIDRequest, which
 * differs from the ID request used elsewhere.
 */
using ACalAPIService.DataContracts.TestReports;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace ACalAPIService.Services
{
    /// <summary>
    /// 测试结果
    /// </summary>
    [ServiceContract]
    public interface ITestCertificateService
    {
        // [webinvoke]注册为webinvoke是为了让OperationContract规范支持json的数据传输格式

        [OperationContract]
        [WebInvoke(UriTemplate = "GetUnsyncCount", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object GetUnsyncCount(GetUnsyncReportListRequest request);

        /// <summary>
        /// 获取测试记录数据（综合记录）
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetUnsyncData", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object GetUnsyncData(GetUnsyncReportListRequest request);

        /// <summary>
        /// 更新实验报告同步状态
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateSyncStatus", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object UpdateSyncStatus(TestReportIDRequest request);

        /// <summary>
        /// 删除实验报告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Delete", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object Delete(TestReportIDRequest request);


        /// <summary>
        /// QueryByID, Delete and QueryCount reuse template names from the reference contract. WCF
        /// matches each UriTemplate against its own endpoint's base address, so renaming a template
        /// here changes only this service's route. The ID body here is TestReportIDRequest, not the
        /// TestReportSingleIDRequest taken by GetCertificateExcelDataByID, so the same JSON cannot
        /// be assumed valid for both.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryByID", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QueryByID(TestReportIDRequest request);

        /// <summary>
        /// 查询实验报告数量
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryCount", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QueryCount(TestReportQueryRequest request);

        /// <summary>
        /// 按条件查询测试记录
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Query", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object Query(TestReportQueryRequest request);

        /// <summary>
        /// 更新实验报告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Update", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object Update(CertificateUpdateRequest request);

        /// <summary>
        /// 获取实验报告信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetCertificateExcelData", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object GetCertificateExcelData(ReportExcelDataQueryRequest request);

        /// <summary>
        /// 获取实验报告信息(自定义)
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetCertificateCustomizeExcelData", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object GetCertificateCustomizeExcelData(ReportCustomizeExcelDataQueryRequest request);


        /// <summary>
        /// 按照ID查询并构建Excel数据
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetCertificateExcelDataByID", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object GetCertificateExcelDataByID(TestReportSingleIDRequest request);


    }
}
