using ACalAPIService.DataContracts.Templates;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace ACalAPIService.Services
{
    /// <summary>
    /// 模板服务
    /// </summary>
    [ServiceContract]
    public interface ITemplateService
    {
        // [webinvoke]注册为webinvoke是为了让OperationContract规范支持json的数据传输格式
        [OperationContract]
        [WebInvoke(UriTemplate = "GetUserTemplate", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object GetUserTemplate(TemplateQueryRequest request);

    }
}
