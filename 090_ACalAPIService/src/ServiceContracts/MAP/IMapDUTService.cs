using ACalAPIService.DataContracts.References;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace ACalAPIService.ServiceContracts.MAP
{
    /// <summary>
    /// The MAP DUT service (sending DUTs to apps): each operation is a POST named after the method,
    /// with the request object, if any, as a bare JSON body.
    /// </summary>
    [ServiceContract]
    public interface IMapDUTService
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "Download", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object Download(DUTDownloadModel dUTDownloadModel);

        [OperationContract]
        [WebInvoke(UriTemplate = "DownloadTest", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object DownloadTest();
    }
}
