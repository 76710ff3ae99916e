/*
 * Defines the P26b device variant on top of ConST218A. It reuses the inherited communication setup
 * but reports its own ID and lists Bluetooth as its default and only mode. It opens the link
 * through a Telveria601 protocol object, with the same BLE timeouts and retry count as its base.
 */
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Exceptions;
using System;
using System.Collections.ObjectModel;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.DPG2.DPG4;
#pragma warning disable 1591
 
namespace Cal2.Device.P26
{
    [ConfigurableDeviceAttribute("4000")]
    public class ConST210 : ConST218A, ISolutionDevice, IDevice
    {
        string ISolutionDevice.DeviceID
        {
            get
            {
                return "P26b";
            }
        }

        Cal2.Device.Communications.CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.Bluetooth; }
        }

        public ConST210()
            : base()
        {
            // base() has already set the P26c info, so this overwrite must stay after the base
            // constructor; the next line narrows _commModes to Bluetooth alone.
            _DeviceInfo = new DeviceInfoBase("P26b");
            _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.Bluetooth };
        }

        /// <summary>
        /// Missing settings throw before the try block, so the caller sees that exception; any
        /// other failure while building or opening the link is logged and returns false.
        /// </summary>
        bool Cal2.Device.Interfaces.Base.IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected) _DeviceCommInstance.Close();
                _DeviceCommInstance = new Telveria601(ISolutionDeviceInterface.CommSettings);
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
