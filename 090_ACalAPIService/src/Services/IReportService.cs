using ACalAPIService.DataContracts.Templates;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace ACalAPIService.Services
{
    /// <summary>
    /// 报表
    /// </summary>
    [ServiceContract]
    public interface IReportService
    {
        // [webinvoke]注册为webinvoke是为了让OperationContract规范支持json的数据传输格式
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryCount", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QueryCount(BriefReportQueryRequest request);

        /// <summary>
        /// 生成CSV
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetReportCSV", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object GetReportCSV(BriefReportWithPagingQueryRequest request);

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetReport", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object GetReport(BriefReportWithPagingQueryRequest request);
    }
}
