using ACalAPIService.DataContracts.TestReports;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace ACalAPIService.Services
{
    /// <summary>
    /// 测试结果
    /// </summary>
    [ServiceContract]
    public interface ITestRecordService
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
        [WebInvoke(UriTemplate = "GetUnsyncRecords", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object GetUnsyncRecords(GetUnsyncReportListRequest request);

        /// <summary>
        /// 获取测试记录数据（各个表的数据）
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetUnsyncRecordMessage", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object GetUnsyncRecordMessage(GetUnsyncReportListRequest request);

        /// <summary>
        /// 更新测试记录同步状态
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateSyncStatus", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object UpdateSyncStatus(TestReportIDRequest request);

        /// <summary>
        /// 删除测试记录
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Delete", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object Delete(TestReportIDRequest request);

        /// <summary>
        /// 根据ID查找测试记录
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryByID", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QueryByID(TestReportIDRequest request);

        /// <summary>
        /// 保存测试记录
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Save", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object Save(TestReportSaveRequest request);

        /// <summary>
        /// 查询测试记录数量
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryCount", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QueryCount(TestReportQueryRequest request);


        /// <summary>
        /// 按条件查询带有测试说明的测试记录
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryMessageByCondition", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QueryMessageByCondition(TestReportQueryRequest request);

        /// <summary>
        /// 按条件查询测试记录
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryByCondition", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QueryByCondition(TestReportQueryRequest request);

        /// <summary>
        /// 更新测试记录
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Update", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object Update(RecordUpdateRequest request);



        /// <summary>
        /// 获取Excel数据
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetRecordExcelData", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object GetRecordExcelData(ReportExcelDataQueryRequest request);

        /// <summary>
        /// 获取Excel数据(自定义)
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetRecordCustomizeExcelData", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object GetRecordCustomizeExcelData(ReportCustomizeExcelDataQueryRequest request);

        /// <summary>
        /// 查询表头信息通过查询条件
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryHeaderByCondition", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QueryHeaderByCondition(TestReportQueryRequest request);

        /// <summary>
        /// 根据ID查找带有测试说明的测试记录
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryMessageByID", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QueryMessageByID(TestReportIDRequest request);

        /// <summary>
        /// 按照序列号查找带有测试说明的测试记录
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryMessageByDUTNumber", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QueryMessageByDUTNumber(TestRecordQueryByDUTNumberRequest request);

        /// <summary>
        /// 按照ID查询并构建Excel数据
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetRecordExcelDataByID", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object GetRecordExcelDataByID(TestReportSingleIDRequest request);

        /// <summary>
        /// 查询任务记录，通过记录序列号
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryTaskRecordsByRecordNo", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QueryTaskRecordsByRecordNo(TaskRecordsQueryRequest request);
    }
}
