/*
 * Declares the WCF web contract for saving, querying and deleting DUTs and for managing the to-cal
 * list. Several operations share a request type. QueryCount, QueryByCondition and
 * QueryDUTFromToCalListByCondition all take DUTQueryRequestByCondition, QueryByID and Delete share
 * DUTRequestByID, and adding to and removing from the to-cal list share DUTToCalListRequest. Every
 * operation is a POST with a bare JSON body and returns object, so the implementation sets the
 * reply shape.
 */
using ACalAPIService.DataContracts.DUT;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace ACalAPIService.Services
{
    /// <summary>
    /// The DUT service: each operation is a POST named after the method, with the request object as
    /// a bare JSON body.
    /// </summary>
    [ServiceContract]
    public interface IDUTService
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "Save", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object Save(DUTSaveRequest request);

        /// <summary>
        /// Takes one DUTBatchSaveRequest, so the whole batch arrives as a single JSON object body
        /// rather than a bare array.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "BatchSave", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object BatchSave(DUTBatchSaveRequest request);

        /// <summary>
        /// Uses the same request type as QueryByCondition, so a client can count with the same
        /// criteria it then uses to fetch the rows.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryCount", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QueryCount(DUTQueryRequestByCondition request);

        [OperationContract]
        [WebInvoke(UriTemplate = "QueryByCondition", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QueryByCondition(DUTQueryRequestByCondition request);

        [OperationContract]
        [WebInvoke(UriTemplate = "QueryByID", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QueryByID(DUTRequestByID request);

        [OperationContract]
        [WebInvoke(UriTemplate = "Delete", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object Delete(DUTRequestByID request);

        /// <summary>
        /// The URI template repeats the method name exactly, so clients must post to
        /// AddDUTToToCalList as spelled.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddDUTToToCalList", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object AddDUTToToCalList(DUTToCalListRequest request);

        /// <summary>
        /// Takes the same condition request as QueryByCondition, applied to the to-cal list.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryDUTFromToCalListByCondition", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object QueryDUTFromToCalListByCondition(DUTQueryRequestByCondition request);

        [OperationContract]
        [WebInvoke(UriTemplate = "RemoveDUTFromToCalList", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object RemoveDUTFromToCalList(DUTToCalListRequest request);
    }
}
