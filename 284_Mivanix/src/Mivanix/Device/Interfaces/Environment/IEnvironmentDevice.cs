using System;
using Mivanix.Device.Interfaces.Base;
using Mivanix.Device.Communications;

namespace Mivanix.Device.Interfaces.Environment
{
    /// <summary>
    /// Common base for environment sensors; communication must be initialized before other calls
    /// reach the device.
    /// </summary>
    public interface IEnvironmentDevice : IDevice
    {
        bool IsExist();
        string DeviceID { get; }
        string GetDeviceCode();
        void InitializeCommunication(CommunicationConfiguration config);
    }
}
