/*
 * Calls DUTService.QueryCount directly under a hand-made OperationContext, one with no API key in
 * it, and checks that the answer's ResponseStatus is InvalidSession.
 */
using System.ServiceModel;
using ACalAPIService.DataContracts;
using ACalAPIService.DataContracts.DUT;
using ACalAPIService.Services;
using Xunit;

namespace Cal2.Tests.ACalAPIService
{
    /// <summary>
    /// The API service's request handling, called on its service class inside an operation context
    /// as WCF dispatches a request.
    /// </summary>
    public class DUTServiceTests
    {
        [Fact]
        public void QueryCountWithoutApiKeyIsRefusedAsInvalidSession()
        {
            var factory = new ChannelFactory<IDUTService>(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:8600/ACal/DUTService/"));
            var previous = OperationContext.Current;
            // The context wraps a client channel that is never opened, which gives the service
            // code a current OperationContext without any request being sent. The previous context
            // is put back in finally, so a failing assert does not leak this one to later tests.
            OperationContext.Current = new OperationContext((IContextChannel)factory.CreateChannel());
            try
            {
                object answer = new DUTService().QueryCount(new DUTQueryRequestByCondition { Name = "PG-01" });

                // Because the answer is read through reflection, the test depends only on a public
                // ResponseStatus property on whatever type QueryCount returns.
                Assert.Equal(ResponseStatusCode.InvalidSession, answer.GetType().GetProperty("ResponseStatus").GetValue(answer));
            }
            finally
            {
                OperationContext.Current = previous;
                // Abort ends the factory that was never opened without trying to talk to the
                // endpoint, so no service needs to run there.
                factory.Abort();
            }
        }
    }
}
