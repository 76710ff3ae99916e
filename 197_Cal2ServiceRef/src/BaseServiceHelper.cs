/*
 * Wraps one base-service client for the helper's lifetime. A constructor sets the client's address
 * from the given base URI and opens it, the query methods forward calls to it, and Dispose closes
 * it.
 */
using System;
using System.ServiceModel;
using Cal2.ServiceRef.BaseServiceReference;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
namespace Cal2.ServiceRef
{
    public class BaseServiceHelper : IDisposable
    {
        private BaseServiceClient serviceClient = new BaseServiceClient();

        public BaseServiceClient ServiceClient
        {
            get { return serviceClient; }
        }

        /// <summary>
        /// The address is baseUri with "/ACal/BaseService" appended, so a baseUri of "X" gives
        /// "X/ACal/BaseService".
        /// </summary>
        public BaseServiceHelper(string baseUri)
        {
            serviceClient.Endpoint.Address = new EndpointAddress(string.Format("{0}/ACal/BaseService", baseUri));
            serviceClient.Open();
        }

        public BaseServiceHelper(string baseUri, TimeSpan openTimeout, TimeSpan sendTimeout)
        {
            serviceClient.Endpoint.Address = new EndpointAddress(string.Format("{0}/ACal/BaseService", baseUri));
            // Both timeouts are set on the binding before Open is called.
            serviceClient.Endpoint.Binding.OpenTimeout = openTimeout;
            serviceClient.Endpoint.Binding.SendTimeout = sendTimeout;
            serviceClient.Open();
        }

        public DateTime GetServerDateTime()
        {
            return serviceClient.GetServerDateTime();
        }

        public DbConnectionStringResponse GetDbConnectionString()
        {
            return serviceClient.GetDbConnectionString(ClientIDHelper.BuildClientID(GlobalParam.Instance.SessionID));
        }

        public void Dispose()
        {
            try
            {
                // Close is skipped when the client is already closed. Any exception from State or
                // Close is discarded, so Dispose does not throw.
                if (serviceClient.State != CommunicationState.Closed)
                    serviceClient.Close();
            }
            catch { }
        }
        
    }
}
