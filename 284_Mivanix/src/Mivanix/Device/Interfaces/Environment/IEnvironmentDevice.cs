/*
 * Base contract for environment devices: an existence check, a device ID and code, and
 * communication setup from a CommunicationConfiguration.
 */
using System;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Communications;

namespace Cal2.Device.Interfaces.Environment
{
    public interface IEnvironmentDevice : IDevice
    {
        bool IsExist();
        string DeviceID { get; }
        string GetDeviceCode();
        void InitializeCommunication(CommunicationConfiguration config);
    }
}
