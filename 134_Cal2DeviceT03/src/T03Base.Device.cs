/*
 * Connects the device and tracks its link state. The usual order is to set CommSettings
 * (InitializeCommunication in the ISolutionDevice part does this), then call Open, which builds a
 * new TCBBase_P from those settings and replaces the previous instance. After that, Online,
 * Enabled and Close forward to that instance. The async handler is subscribed to the comm
 * instance's DataReceived event, so RegisterAsyncReceivedHandler also needs a successful Open
 * first. The two flag fields are shared between the register calls and the event handler.
 */
using Cal2.Device.Interfaces.Base;
using Cal2.Exceptions;
using System;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;

namespace Cal2.Device.T03
{
    public partial class T03Base:IDevice
    {
        /// <summary>
        /// The address is fixed at 255 and cannot be set, because SupportDeviceAddress is false and
        /// SetDeviceAddress does nothing.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get { return 255; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return true; }
        }


        BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                return _DeviceCommInstance;
            }
        }
        /// <summary>
        /// Stores the settings that Open reads through ISolutionDeviceInterface; it stays null
        /// until something assigns it.
        /// </summary>
        CommSettings _CommSettings;
        CommSettings IDevice.CommSettings
        {
            get
            {
                return _CommSettings;
            }
            set
            {
                _CommSettings = value;
            }
        }
        /// <summary>
        /// This reads _DeviceCommInstance directly, so it can only be used after Open has created
        /// the instance.
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                return _DeviceCommInstance.Connected;
            }
        }

        /// <summary>
        /// thermeter device enabled or disabled, if device is disable, then it should not process any handlers
        /// </summary>
        bool IDevice.Enabled
        {
            get
            {
                return _DeviceCommInstance.Enabled;
            }
            set
            {
                _DeviceCommInstance.Enabled = value;
            }
        }

        /// <summary>
        /// open device resource
        /// </summary>
        bool IDevice.Open()
        {
            // Missing settings raise an exception to the caller, while every failure during the
            // connect itself is logged and returned as false.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                if (ISolutionDeviceInterface.CommSettings == null)
                {
                    throw new MissingCommSettingException("please set communication parameter before connecting");
                }
                try
                {
                    // An instance that is still connected is closed before it is replaced, so the
                    // old one is not left connected.
                    if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                        _DeviceCommInstance.Close();
                    _DeviceCommInstance = new TCBBase_P(ISolutionDeviceInterface.CommSettings);
                    // Sets the retry count on the new instance before Open, so the connection
                    // attempt uses it.
                    _DeviceCommInstance.RetryCount = 2;
                    return _DeviceCommInstance.Open();
                }
                catch (Exception e)
                {
                    Cal2Logger.Instance.Exception(e);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {
        }

        /// <summary>
        /// close device resource
        /// </summary>
        void IDevice.Close()
        {
            // This needs an instance created by Open; it does not check for null.
            _DeviceCommInstance.Close();
        }

        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }
        bool _IsASyncReceived = false;

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }
        bool _IsHandlingAsyncMessage = false;

        /// <summary>
        /// Register Async receive event handler
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing because CommInstance_DataReceived returns early
            // while it is false.
            _IsASyncReceived = true;

            //register event
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }
        void CommInstance_DataReceived()
        {
            //should not be process
            if (!ISolutionDeviceInterface.Enabled) return; //not enable, not process

            if (!ISolutionDeviceInterface.IsASyncReceived)
                return;

            // Guards against re-entrant handling: an event that arrives while
            // _IsHandlingAsyncMessage is true is dropped.
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
                return;

            try
            {
                _IsHandlingAsyncMessage = true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // Clearing the flag in finally means an exception cannot leave it stuck at true,
                // which would block all later events.
                _IsHandlingAsyncMessage = false;
            }
        }

        /// <summary>
        /// UnRegister Async receive event handler
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Unsubscribes first and then clears the flag, matching the reverse of the register
            // order.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }
    }
}
