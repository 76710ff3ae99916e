/*
 * Declares the WCF web contract for the queues a calibrator keeps of DUTs and of test records.
 * Each queue has add, remove and clear operations. Add and remove take a request type specific to
 * the item, while clear takes the plain CalibratorRequest. All operations are JSON POSTs with bare
 * bodies that return object, leaving the reply shape to the implementation.
 */
using ACalAPIService.DataContracts.Calibrators;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace ACalAPIService.Services
{
    /// <summary>
    /// The calibrator queue service: each operation is a POST named after the method, with the
    /// request object as a bare JSON body.
    /// </summary>
    [ServiceContract]
    public interface ICalibratorQueueService
    {
        /// <summary>
        /// Add and remove share DUTCalibratorRequest, so one request type describes the DUT for
        /// both directions.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddDUT", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object AddDUT(DUTCalibratorRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "RemoveDUT", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object RemoveDUT(DUTCalibratorRequest request);

        /// <summary>
        /// Takes CalibratorRequest rather than DUTCalibratorRequest, so clearing names no single
        /// DUT.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ClearDUT", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object ClearDUT(CalibratorRequest request);

        /// <summary>
        /// Add and remove share TestRecordCalibratorRequest, in the same way as for DUTs.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddTestRecord", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object AddTestRecord(TestRecordCalibratorRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "RemoveTestRecord", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object RemoveTestRecord(TestRecordCalibratorRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "ClearTestRecord", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        object ClearTestRecord(CalibratorRequest request);
    }
}
