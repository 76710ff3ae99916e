using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Base.ErrorMessage;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;

namespace Cal2.Device.TemperatureSensor
{
    /// <summary>
    /// Virtual instrument: General temperature sensor device
    /// </summary>
    [ConfigurableDevice("6580")]
    public class GeneralTemperatureSensor : IGeneralTemperatureSensor, ITemperatureReference
    {
        /// <summary>
        /// The device information
        /// </summary>
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("UnknownDevice");

        /// <summary>
        /// This is virtual instrument
        /// </summary>
        private readonly ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>();

        #region ISolutionDevice Member

        /// <summary>
        /// Device id
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get
            {
                // The same literal is passed to the DeviceInfoBase that initialises _DeviceInfo,
                // so both must be changed together to stay consistent.
                return "UnknownDevice";
            }
        }

        /// <summary>
        /// Subdevices
        /// </summary>
        List<ISolutionDevice> _ISubDevices;

        /// <summary>
        /// Main device
        /// </summary>
        ISolutionDevice _HostDevice;

        /// <summary>
        /// Communication module
        /// </summary>
        DeviceDataReceivedHandler _OnInstrumentComm;

        /// <summary>
        /// interval between 2 sync receivings
        /// </summary>
        int _SyncReceiveInterval;

        /// <summary>
        /// Gets or sets the subdevices.
        /// </summary>
        /// <value>The subdevices.</value>
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get
            {
                // This can be null, because nothing in this class assigns the list until a caller
                // sets it.
                return _ISubDevices;
            }
            set
            {
                _ISubDevices = value;
            }
        }

        /// <summary>
        /// Gets or sets the main device.
        /// </summary>
        /// <value>The host device.</value>
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get
            {
                // This stays null until a host assigns itself; this device never sets it.
                return _HostDevice;
            }
            set
            {
                _HostDevice = value;
            }
        }

        /// <summary>
        /// Determines whether this instance is exist.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is exist; otherwise, <c>false</c>.
        /// </returns>
        bool ISolutionDevice.IsExist()
        {
            //this is a virtual device
            return true;
        }

        /// <summary>
        /// Gets or sets the device info.
        /// </summary>
        /// <value>The device info.</value>
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get
            {
                // Replacing this through the setter does not change DeviceID, which always returns
                // the fixed literal.
                return _DeviceInfo;
            }
            set
            {
                _DeviceInfo = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has error.
        /// </summary>
        /// <value><c>true</c> if this instance has error; otherwise, <c>false</c>.</value>
        bool ISolutionDevice.HasError
        {
            get
            {
                // The device always reports no error, so callers never see a fault from it.
                return false;
            }
        }

        /// <summary>
        /// Gets the error message list.
        /// </summary>
        /// <value>The error MSG list.</value>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // Each read returns a new, empty collection, so messages added to it are lost on the
            // next read.
            get { return new DeviceErrorMessageCollection(1); }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            // The code, type and version queries have no hardware to ask, so each returns an empty
            // string.
            return string.Empty;
        }

        string ISolutionDevice.GetDeviceType()
        {
            return string.Empty;
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            return string.Empty;
        }

        /// <summary>
        /// Initialisation, keyboard lock, LostTrouble and reset always report success, so setup
        /// code never stops on this device.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            return true;
        }

        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        bool ISolutionDevice.Reset()
        {
            return true;
        }

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add
            {
                // The handler is stored but never raised here, because the device never receives
                // data.
                _OnInstrumentComm += value;
            }
            remove
            {
                _OnInstrumentComm -= value;
            }
        }

        int ISolutionDevice.SyncReceiveInterval
        {
            get
            {
                // This is stored only to satisfy the interface; nothing in this class reads it.
                return _SyncReceiveInterval;
            }
            set
            {
                _SyncReceiveInterval = value;
            }
        }

        void ISolutionDevice.StartPostbackData()
        {
            //not support
        }

        void ISolutionDevice.StopDataRecieve()
        {
            //not support
        }

        bool ISolutionDevice.IsVirtualed
        {
            get
            {
                return true;
            }
        }

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            // This collection starts empty and is never filled, which together with mode NA marks
            // the device as having no communication channel.
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.NA; }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // Do nothing
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// This always returns false, so the device never matches another type in type-based
        /// lookups.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            //according to design
            return false;
        }

        /// <summary>
        /// This always returns false, so the device never acts as a host for subdevices.
        /// </summary>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            //not support in this device level
            return false;
        }

        #endregion

        #region IDevice

        int IDevice.DeviceAddress
        {
            // The value 255 is returned while SupportDeviceAddress is false, and SetDeviceAddress
            // ignores its argument.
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
            get { return false; }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            // Each read builds a new ConSTBaseDevice from the current CommSettings, which may be
            // null if they were never set, so callers should not rely on getting the same instance
            // twice.
            get { return new ConSTBaseDevice(((IDevice)this).CommSettings); }
        }

        private CommSettings _CommSettings;

        CommSettings IDevice.CommSettings
        {
            get { return _CommSettings; }
            set { _CommSettings = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Cal2.Device.Interfaces.Base.IDevice"/> is online.
        /// </summary>
        /// <value><c>true</c> if online; otherwise, <c>false</c>.</value>
        bool IDevice.Online
        {
            // The device always reports online and Open always succeeds, so connection checks pass
            // without any port.
            get { return true; }
        }

        bool _Enabled;

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Cal2.Device.Interfaces.Base.IDevice"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        bool IDevice.Enabled
        {
            get { return _Enabled; }
            // This is stored only; enabling or disabling it changes no other behaviour in this
            // class.
            set { _Enabled = value; }
        }

        /// <summary>
        /// Open communication port
        /// </summary>
        /// <returns></returns>
        bool IDevice.Open()
        {
            return true;
        }

        void IDevice.OnBeforeClose()
        {
        }

        void IDevice.Close()
        {
        }

        bool IDevice.IsASyncReceived
        {
            // No asynchronous receiving takes place, so the register and unregister handlers below
            // are left empty.
            get { return false; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return false; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }

        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            //Empty body, this virtual class has no protected resources.
        }

        #endregion
    }
}
