/*
 * Defines the P26d device variant. It reuses the InitializeCommunication method of ConST218A and
 * replaces only the device ID, the device info and the protocol object that Open builds.
 */
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Interfaces.Base;
using Cal2.Exceptions;
using System;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.DPG2.DPG4;

#pragma warning disable 1591
namespace Cal2.Device.P26
{
    [ConfigurableDeviceAttribute("4000")]
    public class ConST218P : ConST218A, ISolutionDevice, IDevice
    {
        string ISolutionDevice.DeviceID
        {
            get
            {
                return "P26d";
            }
        }

        public ConST218P()
            : base()
        {
            // base() first sets the P26c info, and this line then replaces it.
            _DeviceInfo = new DeviceInfoBase("P26d");
        }

        /// <summary>
        /// Follows the same order as the base Open: throw on missing settings, close a live link,
        /// build the protocol object, apply BLE timeouts and two retries, then open. Other failures
        /// are logged and return false.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected) _DeviceCommInstance.Close();
                // Telveria680P is the protocol class that separates this model from ConST218A,
                // which uses Telveria680A.
                _DeviceCommInstance = new Telveria680P(ISolutionDeviceInterface.CommSettings);
                // The 500 and 1000 timeout values apply only to the two BLE work modes; other
                // links keep the protocol object's own policy.
                if (_DeviceCommInstance.CommInstance.Settings.WorkMode == CommMode.WinBleDevice || _DeviceCommInstance.CommInstance.Settings.WorkMode == CommMode.WinBleDeviceNative)
                {
                    _DeviceCommInstance.Policy.ReceiveIdleTimeOut = 500;
                    _DeviceCommInstance.Policy.RequestTimeOut = 1000;
                }
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
    }
}
