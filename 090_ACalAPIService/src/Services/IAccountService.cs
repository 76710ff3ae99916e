/*
 * Declares sign-in and sign-out as WCF POST endpoints that exchange JSON and return an untyped
 * object, whose shape the implementing class decides.
 */
using ACalAPIService.DataContracts;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace ACalAPIService.Services
{
    [ServiceContract]
    public interface IAccountService
    {
        /// <summary>
        /// Bare style deserializes the JSON body directly into Account, without a wrapper named
        /// after the parameter.
        /// </summary>
        [OperationContract]
        // [webinvoke]注册为webinvoke是为了让OperationContract规范支持json的数据传输格式
        /// <summary>
        /// 登录系统
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        [WebInvoke(UriTemplate = "Login", Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        object Login(Account account);

        /// <summary>
        /// Logout takes no parameter, so its POST has no body to read.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "Logout", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object Logout();

    }


}
