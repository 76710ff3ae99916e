/*
 * Declares the WCF web contract for the MAP base service. Each operation is mapped to a URI
 * template equal to its name and accepts only POST, including the ones without parameters. Bare
 * body style means a request object is the whole JSON body, not wrapped in an element named after
 * the parameter. Every operation returns object, so each implementation decides the shape of the
 * JSON reply.
 */
using ACalAPIService.DataContracts.References;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace ACalAPIService.ServiceContracts.MAP
{
    /// <summary>
    /// The MAP base service (apps online, server info and settings): each operation is a POST named
    /// after the method, with the request object, if any, as a bare JSON body.
    /// </summary>
    [ServiceContract]
    public interface IMapBaseService
    {
        /// <summary>
        /// Has no parameters, yet a client must still use POST, because WebInvoke fixes the method.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetOnlineApp", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object GetOnlineApp();

        /// <summary>
        /// The JSON body is deserialized directly into a single UpdateAppEnabled object.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateAppEnabled", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object UpdateAppEnabled(UpdateAppEnabled updateAppEnabled);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetServerInfo", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object GetServerInfo();

        [OperationContract]
        [WebInvoke(UriTemplate = "GetDefaultSetting", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object GetDefaultSetting();

        /// <summary>
        /// The JSON body is read into one MAPSetting, which the implementation receives as the
        /// parameter called enable.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SetDefaultSetting", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object SetDefaultSetting(MAPSetting enable);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetServerStatus", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object GetServerStatus();

        /// <summary>
        /// The bare JSON body becomes the MAPServerConfigChangeType argument without any wrapper
        /// element.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SetServerConfigChangeType", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object SetServerConfigChangeType(MAPServerConfigChangeType mAPServerConfigChangeType);
    }
}
