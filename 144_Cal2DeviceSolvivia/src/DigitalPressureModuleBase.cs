/*
 * Models a digital pressure module that can stand alone or sit under a host device, and builds the
 * matching concrete device for a given communication instance. The constructor points
 * ISolutionDeviceInterface at the object itself, so the class can reach its own explicit interface
 * members, and loads default serial settings. InitializeCommunication turns a
 * CommunicationConfiguration into the CommSettings kept in _CommSettings.
 * CreateInstanceByDeviceCommInstance copies those settings and the host link into the device it
 * creates. Most gauge and device members here do nothing and return fixed values such as null,
 * false or true.
 */
namespace Cal2.Device.Solvivia
{
#pragma warning disable 1591
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Cal2.Device.Interfaces;
    using Cal2.Device.Communications;
    using Cal2.Device.Base.DeviceInfo;
    using Cal2.Device.Base.ErrorMessage;
    using Cal2.Device.Base;
    using Selbera.Comm.Core;
    using Selbera.Comm.Devices;
    using Cal2.Device.Interfaces.Base;
    using Cal2.Device.Base.Attributes;
    using Cal2.MetrologyBase;

    using ISolutionDevice = Cal2.Device.Interfaces.Base.ISolutionDevice;
    using Cal2.Device.Interfaces.Pressure;




#pragma warning restore 1591




    /// <summary>
    /// <para>Digital Pressure Module Base Class</para>
    /// </summary>
    [ConfigurableDevice("4000")]
    public class DigitalPressureModuleBase : IPressureGauge, ISolutionDevice, IDevice, IDisposable, IMultiPressureRange, IMeasuringCapability
    {
        #region Constructure..

        /// <summary>
        /// Initializes a new instance of the <see cref="DigitalPressureModuleBase"/> class.
        /// </summary>
        public DigitalPressureModuleBase()
        {
            // Explicit interface members can only be reached through an interface reference, so
            // this cached self-reference is how the class reads and writes its own CommSettings
            // and HostDevice.
            this.ISolutionDeviceInterface = this;
            // This replaces the empty config from the field initializer, so a SerialPort setup
            // that brings no SerialPortConfig of its own still gets a baud rate, data bits, stop
            // bits and parity.
            this._SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Solvivia");
        }


        #endregion

        public virtual BaseDevice CommInstance { get; set; }

        /// <summary>
        /// Chooses the subclass by the runtime type of the comm instance, testing CDP before
        /// DPSEXBase; any other type, or null, returns null. The new device gets this module's
        /// current CommSettings and HostDevice, so call InitializeCommunication first if the child
        /// should share a configured link.
        /// </summary>
        public DigitalPressureModuleBase CreateInstanceByDeviceCommInstance(BaseDevice deviceCommInstance)
        {
            DigitalPressureModuleBase instance = null;
            if (deviceCommInstance is CDP)
            {
                instance = new CDPDevice();
            }
            else if (deviceCommInstance is DPSEXBase)
            {
                instance = new DPSEXDevice();

            }
            if (instance != null)
            {
                instance.CommInstance = deviceCommInstance;
                // The casts are needed because CommSettings and HostDevice are implemented
                // explicitly and are not visible through the class type.
                IDevice device = instance;
                device.CommSettings = ISolutionDeviceInterface.CommSettings;
                ISolutionDevice solutionDevice = instance;
                solutionDevice.HostDevice = this.ISolutionDeviceInterface.HostDevice;
            }

            return instance;
        }

        #region Private Fields

        private ISolutionDevice ISolutionDeviceInterface;


        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;

        private DeviceDataReceivedHandler _OnInstrumentComm;

        private CommSettings _CommSettings;

        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Solvivia");




        /// <summary>
        /// The default sync receive interval; the SyncReceiveInterval property reads and replaces
        /// it.
        /// </summary>
        private int _SyncReceiveInterval = 300;

        private bool _IsASyncReceived, _IsHandlingAsyncMessage;




        /// <summary>
        /// SupportCommModes returns this same collection instance, so a change a caller makes to it
        /// is seen by every later read.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes =
            new ObservableCollection<CommunicationMode>()
            {
                CommunicationMode.SerialPort,
                CommunicationMode.Network,
                CommunicationMode.HostToRelay
            };


        #endregion

        #region Methods

        /// <summary>
        /// These gauge members are placeholders: setters do nothing, getters return null, and the
        /// bool operations report false.
        /// </summary>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
        }

        Cal2.MetrologyBase.Pressure IPressureGauge.GetPressure()
        {
            return null;
        }

        Cal2.MetrologyBase.PressureRange IPressureGauge.GetPressureRange()
        {
            return null;
        }

        bool IPressureGauge.SetPressureUnit(string unit)
        {
            return false;
        }

        bool IPressureGauge.Zero()
        {
            return false;
        }

        Cal2.MetrologyBase.PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            return null;
        }

        Cal2.MetrologyBase.MultiPressureRange Interfaces.Pressure.IMultiPressureRange.GetMultiPressureRange()
        {
            return null;
        }





        string ISolutionDevice.DeviceID { get { return "Solvivia"; } }

        List<ISolutionDevice> ISolutionDevice.ISubDevices { get { return _ISubDevices; } set { _ISubDevices = value; } }

        ISolutionDevice ISolutionDevice.HostDevice { get { return _HostDevice; } set { _HostDevice = value; } }

        bool ISolutionDevice.IsExist()
        {
            return false;
        }

        DeviceInfoBase ISolutionDevice.DeviceInfo { get { return _DeviceInfo; } set { _DeviceInfo = value; } }

        bool ISolutionDevice.HasError { get { return false; } }

        /// <summary>
        /// A new collection is built on every read, so errors cannot build up through this
        /// property.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList { get { return new DeviceErrorMessageCollection(1); } }

        string ISolutionDevice.GetDeviceCode()
        {
            return null;
        }

        string ISolutionDevice.GetDeviceType()
        {
            return null;
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            return null;
        }

        /// <summary>
        /// The host's result is ignored, so this returns true whether or not a host is set and
        /// whatever the host reports.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            if (_HostDevice != null) { _HostDevice.InitializeDevice(argument); }
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            // With a host, the host's answer is returned; a standalone module reports success.
            if (_HostDevice != null) return _HostDevice.LockKeyboard(isLock);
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

        /// <summary>
        /// Handlers are combined into _OnInstrumentComm, which starts as null until the first add.
        /// </summary>
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm { add { _OnInstrumentComm += value; } remove { _OnInstrumentComm -= value; } }

        int ISolutionDevice.SyncReceiveInterval { get { return _SyncReceiveInterval; } set { _SyncReceiveInterval = value; } }

        void ISolutionDevice.StartPostbackData()
        {
        }

        void ISolutionDevice.StopDataRecieve()
        {
        }

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes { get { return _commModes; } }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.HostToRelay; }
        }

        /// <summary>
        /// Sets CommSettings according to the mode; a mode that matches no branch leaves the
        /// earlier settings in place.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // A null SerialPortConfig keeps the earlier values, either the loaded defaults or
                // the ones from a previous call.
                if (config.SerialPortConfig != null)
                {
                    this._SerialPortConfig = config.SerialPortConfig;
                }
                this.ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings
                    (
                      config.SerialPort,
                      this._SerialPortConfig.Baudrate,
                      this._SerialPortConfig.DataBits,
                      this._SerialPortConfig.StopBits,
                      this._SerialPortConfig.Parity
                     );
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // int.Parse and IPAddress.Parse throw on text they cannot read; for example, Port
                // "502" gives 502, while an empty Port throws before any settings are stored.
                this.ISolutionDeviceInterface.CommSettings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
            }
            else if (config.CommunicationMode == CommunicationMode.HostToRelay)
            {
                // HostDevice has to be set before this mode is used. The module then shares the
                // host's CommSettings object instead of making its own.
                this.ISolutionDeviceInterface.CommSettings = this._HostDevice.CommSettings;
            }
            else if (config.CommunicationMode == CommunicationMode.USB)
            {
                ushort vid;
                // The text is read as bare hex: "04D8" gives 0x04D8 = 1240. With AllowHexSpecifier
                // a "0x" prefix is rejected, so "0x04D8" or an empty string fails the parse and
                // leaves 0.
                ushort.TryParse(config.Vid, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out vid);
                ushort pid;
                ushort.TryParse(config.Pid, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out pid);

                this.ISolutionDeviceInterface.CommSettings = new UsbCommSettings(vid, pid);
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return false;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Only an exact match with typeof(IPressureGauge) counts; any other interface this
            // class implements, such as IMultiPressureRange, returns false.
            if(type == typeof(IPressureGauge)) return true;
            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }






        int IDevice.DeviceAddress
        {
            get { return 0; }
        }

        /// <summary>
        /// Only a standalone module reports address support; once a host is attached, this returns
        /// false.
        /// </summary>
        bool IDevice.SupportDeviceAddress { get { if (_HostDevice == null) { return true; } else return false; } }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        bool IDevice.SupportConfigUsbLocation { get { return false; } }

        BaseDevice IDevice.DeviceCommInstance { get { return null; } }

        /// <summary>
        /// This is the store that ISolutionDeviceInterface.CommSettings writes through, both in
        /// InitializeCommunication and in the factory method.
        /// </summary>
        CommSettings IDevice.CommSettings { get { return _CommSettings; } set { _CommSettings = value; } }

        bool IDevice.Online
        {
            get { return false; }
        }

        bool IDevice.Enabled
        {
            get { return false; }
            set { }
        }

        bool IDevice.Open()
        {
            return false;
        }

        void IDevice.OnBeforeClose()
        {
        }

        void IDevice.Close()
        {
        }

        /// <summary>
        /// These flags come straight from _IsASyncReceived and _IsHandlingAsyncMessage, which keep
        /// their default of false unless something assigns them.
        /// </summary>
        bool IDevice.IsASyncReceived
        {
            get { return this._IsASyncReceived; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return this._IsHandlingAsyncMessage; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
        }

        void CommInstance_DataReceived()
        {
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }

        /// <summary>
        /// Range display is described through IPressureGauge, which matches the one type that
        /// AsOneTypeOf accepts.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IPressureGauge); }
        }

        #region IDisposable Members

        void IDisposable.Dispose()
        {
        }

        #endregion


        #endregion
    }
}
