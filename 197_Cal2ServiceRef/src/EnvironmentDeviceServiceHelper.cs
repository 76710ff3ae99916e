/*
 * Wraps a client for the environment-device service, opened against baseUri plus
 * "/ACal/EnvironmentDeviceService". The client returns live readings either for every device or
 * for a chosen list of device IDs, and Dispose closes it.
 */
using System;
using System.Collections.Generic;
using Cal2.ServiceRef.EnvironmentDeviceServiceReference;
using System.ServiceModel;


namespace Cal2.ServiceRef
{
    public class EnvironmentDeviceServiceHelper : IDisposable
    {
        private EnvironmentDeviceServiceClient serviceClient = new EnvironmentDeviceServiceClient();

        public EnvironmentDeviceServiceHelper(string baseUri)
        {
            serviceClient.Endpoint.Address = new EndpointAddress(string.Format("{0}/ACal/EnvironmentDeviceService", baseUri));
            serviceClient.Open();
        }

        public List<EnvironmentDeviceLiveData> GetAllEnvironmentLiveData()
        {
            return serviceClient.GetAllEnvironmentLiveData();
        }

        /// <summary>
        /// The ID list is passed through unchanged. Which IDs match, and the order of results, are
        /// decided by the service.
        /// </summary>
        public List<EnvironmentDeviceLiveData> GetEnvironmentLiveData(List<string> deviceIDList)
        {
            return serviceClient.GetEnvironmentLiveData(deviceIDList);
        }

        public void Dispose()
        {
            try
            {
                if (serviceClient.State != CommunicationState.Closed)
                    serviceClient.Close();
            }
            catch { }
        }
    }
}
