/*
 * Declares the WCF contract for reference plans: counting, lookup by condition or by ID, saving,
 * deleting and listing device types. Every operation is a POST with a bare JSON body and returns
 * an untyped object, so the implementing class decides the response shape. Two request types are
 * shared by pairs of operations: ReferenceQueryRequestByCondition by the count and condition
 * queries, and ReferenceRequestByID by lookup and delete.
 */
using ACalAPIService.DataContracts.References;
using ACalAPIService.DataContracts.Templates;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace ACalAPIService.Services
{
    /// <summary>
    /// 测试参考方案
    /// </summary>
    [ServiceContract]
    public interface IReferenceService
    {
        // [webinvoke]注册为webinvoke是为了让OperationContract规范支持json的数据传输格式


        /// <summary>
        /// 根据参数，查询相关参考方案数量
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryCount", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QueryCount(ReferenceQueryRequestByCondition request);

        /// <summary>
        /// Shares its request type with QueryCount, so one condition object can yield both the
        /// total and the matching plans.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryByCondition", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QueryByCondition(ReferenceQueryRequestByCondition request);

        /// <summary>
        /// 根据参考方案ID，查询参考方案
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryByID", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QueryByID(ReferenceRequestByID request);

        /// <summary>
        /// Save is the only write route in this contract, and a single ReferenceSaveRequest body is
        /// all it receives.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "Save", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object Save(ReferenceSaveRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "Delete", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object Delete(ReferenceRequestByID request);

        /// <summary>
        /// With no parameter, nothing in a request body can narrow the returned device types.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryDeviceTypes", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QueryDeviceTypes();


    }
}
