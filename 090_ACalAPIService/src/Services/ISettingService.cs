using ACalAPIService.DataContracts.References;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace ACalAPIService.Services
{
    /// <summary>
    /// The settings service: each operation is a POST named after the method, with the request
    /// object as a bare JSON body.
    /// </summary>
    [ServiceContract]
    public interface ISettingService
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryByCondition", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QueryByCondition(SettingServiceQueryRequestByCondition request);

        [OperationContract]
        [WebInvoke(UriTemplate = "QueryDBCode", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QueryDBCode(QueryDBCodeRequestByCondition request);

        [OperationContract]
        [WebInvoke(UriTemplate = "QuerySerialNumber", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QuerySerialNumber(SerialNumberRequestByCondition serialNumberRequestByCondition);
    }
}
