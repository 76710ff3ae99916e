/*
 * Typed WCF client for the environment device service: each call forwards its arguments to the
 * ClientBase channel and returns the service's list of live data.
 */
namespace Cal2.ServiceRef.EnvironmentDeviceServiceReference
{
    using System.Collections.Generic;
    using System.ServiceModel;

    /// <summary>
    /// The WCF client of the environment device service; its address is set by
    /// EnvironmentDeviceServiceHelper.
    /// </summary>
    public class EnvironmentDeviceServiceClient : ClientBase<IEnvironmentDeviceService>, IEnvironmentDeviceService
    {
        /// <summary>
        /// Takes binding and address from the configured endpoint for the contract.
        /// </summary>
        public EnvironmentDeviceServiceClient()
        {
        }

        /// <summary>
        /// Binding and address are given in code, so no configuration is needed.
        /// </summary>
        public EnvironmentDeviceServiceClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        public List<EnvironmentDeviceLiveData> GetAllEnvironmentLiveData()
        {
            return base.Channel.GetAllEnvironmentLiveData();
        }

        public List<EnvironmentDeviceLiveData> GetEnvironmentLiveData(List<string> deviceIDList)
        {
            return base.Channel.GetEnvironmentLiveData(deviceIDList);
        }
    }
}
