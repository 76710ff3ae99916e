/*
 * Drives one Jaldatro3002 unit through a Jaldatro3000 communication object, acting as temperature
 * controller, 12-channel multiplexer and solution device at once. InitializeCommunication builds
 * CommSettings, and Open turns them into a new Jaldatro3000 instance. Controller, channel and
 * identity commands then go through that instance while holding _lock, so requests from different
 * callers don't interleave. Subclasses supply TempControllerType, which selects the controller
 * addressed by the standby and set-point commands. Many interface members answer with fixed values
 * instead of querying the device.
 */
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using Cal2.MetrologyBase.Temperatures;
using System;
using System.Collections.Generic;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base.ErrorMessage;
using Selbera.Comm.Devices.Cspmk;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Base.Multimeters;
using Cal2.DomainModel.Temperatures;
using System.Collections.ObjectModel;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Exceptions;
using Cal2.Device.Interfaces.Electrics;
using DeviceDataReceivedHandler = Cal2.Device.Interfaces.DeviceDataReceivedHandler;


namespace Cal2.Device.BRILALIO.Temperatures
{
    /// <summary>
    /// Abstract because TempControllerType has to come from a subclass. Nearly every member is an
    /// explicit interface implementation, so callers reach it only through an interface-typed
    /// reference.
    /// </summary>
    public abstract class Jaldatro3002SystemBase: ISolutionDevice,ISharingDevice, ITemperatureController,IMultiplexChannelSwitch,IConstantCurrentSource, ICurrentCommutation, IAutoMeasuringWire3RTD, IGetDataAcquisitionChannelProfile
    {
        /// <summary>
        /// Holds this same object typed as ISolutionDevice, so code inside the class can reach
        /// explicit members such as CommSettings, DeviceID, Enabled and DeviceCommInstance without
        /// casting each time.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Serializes traffic on _DeviceCommInstance: each command method holds it for its whole
        /// request and response.
        /// </summary>
        protected object _lock = new object();
        /// <summary>
        /// Null until Open runs, and Open replaces it on every call. Members that use it without a
        /// null check, such as Online, Enabled, Close and the channel and controller commands,
        /// throw NullReferenceException before the first Open.
        /// </summary>
        protected Jaldatro3000 _DeviceCommInstance = null;
        CommSettings _CommSettings;
        ISolutionDevice _HostDevice;
        bool _IsASyncReceived;
        bool _IsHandlingAsyncMessage;
        List<ISolutionDevice> _ISubDevices;
        DeviceDataReceivedHandler _OnInstrumentComm;

        /// <summary>
        /// Private and never reassigned in this class, so RatedControlRange and SetPointRange
        /// report TemperatureRange.Empty. The concrete limits reach callers through
        /// ITemperatureField in the subclasses.
        /// </summary>
        TemperatureRange _RatedControlRange = TemperatureRange.Empty;
        TemperatureRange _SetPointRange = TemperatureRange.Empty;

        bool _IsSupportCurrentCommutation = false;
        DirectionOfCurrent _CurrentDirection = DirectionOfCurrent.None;
        bool _IsSupportChangingChannelWiringMethod = true;
        /// <summary>
        /// Nothing in the class changes this field, so DeviceAddress always reads 1.
        /// </summary>
        int _DeviceAddress = 1;
        Cal2.Device.Base.DeviceInfo.DeviceInfoBase _DeviceInfo = new Cal2.Device.Base.DeviceInfo.DeviceInfoBase("Jaldatro3002");
        /// <summary>
        /// Offers serial and network modes. InitializeCommunication handles both, but Open proceeds
        /// only with serial settings.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };
        /// <summary>
        /// Default for SyncReceiveInterval; this class only stores the value and reads it back.
        /// </summary>
        int _SyncReceiveInterval = 300;
        public Jaldatro3002SystemBase()
        {
            this.ISolutionDeviceInterface = this;
            // Runs in the base constructor, so the saved serial settings are keyed by the fixed ID
            // "Jaldatro3002" for both the furnace and the oil bath.
            this._SerialPortConfig = SerialPortConfig.LoadSerialPortConfig(this.ISolutionDeviceInterface.DeviceID);
        }
        /// <summary>
        /// 测温仪的类型
        /// </summary>
        protected virtual TemperatureControllerType TempControllerType
        {
            // Returns the enum's default value, 0. Each concrete subclass overrides this.
            get { return default(TemperatureControllerType); }
        }
        #region ITemperatureController


        /// <summary>
        /// The controller capabilities here are fixed constants: no writing of the controlling
        /// temperature, no external control, no status or rate support, and two display decimals
        /// that SetDisplayDecimals cannot change.
        /// </summary>
        bool ITemperatureController.CanWriteControllingTemperature
        {
            get { return false; }
        }

        int ITemperatureController.DefaultDisplayDecimals
        {
            get { return 2; }
        }

        int ITemperatureController.MaxDisplayDecimals
        {
            get { return 2; }
        }

        TemperatureRange ITemperatureController.RatedControlRange
        {
            get { return _RatedControlRange; }
        }

        TemperatureRange ITemperatureController.SetPointRange
        {
            get { return _SetPointRange; }
        }

        bool ITemperatureController.SupportExternalControlTemperature
        {
            get { return false; }
        }

        bool ITemperatureController.SupportReadControlStatus
        {
            get { return false; }
        }

        bool ITemperatureController.SupportSetControlRate
        {
            get { return false; }
        }

        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            return false;
        }

        bool ITemperatureController.SetControllingTemperatureSettings(Selbera.Comm.Data.Common.ControllingTemperatureSettings settings)
        {
            return true;
        }

        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            return false;
        }

        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            lock (this)
            {
                return Temperature.Empty;
            }
        }

        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            TemperatureControllerProcessValue x = new TemperatureControllerProcessValue();
            x.ControlState = ControllingTemperatureState.Standby;
            x.DiffTemperature = Temperature.Empty;
            x.MeasureTemperature = Temperature.Empty;
            x.IsStable = false;
            return x;
        }

        bool ITemperatureController.SetMeasureMode()
        {
            lock (this._lock)
            {
                // Measure mode is entered by sending Standby to the controller chosen by
                // TempControllerType. The method returns true only when the device's response is
                // flagged correct.
                iResponse data = this._DeviceCommInstance.Standby(TempControllerType);
                if (data.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        bool ITemperatureController.SetTargetTemperature(Temperature t)
        {
            lock (this._lock)
            {
                // The temperature is converted with ToXmasValue before it is sent. No check
                // against SetPointRange happens here.
                iResponse code = this._DeviceCommInstance.SetTargetTemperature(TempControllerType, t.ToXmasValue());
                return code.IsCorrect;
            }
        }

        #endregion

        #region IMultiplexChannelSwitch 成员

        bool IMultiplexChannelSwitch.SwitchChannel(DataAcquisitionChannelInfoBase channelInfo)
        {
            lock (_lock)
            {
                iResponse data = null;

                // Routes by gear type. Resistance and RTD gears select an RTD channel with the
                // channel's wire type; voltage and thermocouple gears select a thermocouple
                // channel. Current, thermistor and switch gears, although the profile lists them,
                // reach the else branch and return false without sending anything.
                if (channelInfo.MeasuringItem is ResistanceMeasuringGear || channelInfo.MeasuringItem is RTDMeasuringGear)
                {
                    // The byte cast keeps only the low 8 bits of ChannelNumber, and the profile's
                    // channels 1 to 12 fit within that. Example: channel 3 with RTDWireType.Wire4
                    // sends SetRTDChannel(3, Wire4).
                    data = this._DeviceCommInstance.SetRTDChannel((byte)channelInfo.ChannelNumber, channelInfo.RTDWireType);
                }
                else if (channelInfo.MeasuringItem is VoltageMeasuringGear || channelInfo.MeasuringItem is TCMeasuringGear)
                {
                    data = this._DeviceCommInstance.SetTCChannel((byte)channelInfo.ChannelNumber);
                }
                else
                {
                    return false;
                }
                if (data.IsCorrect)
                {
                    return true;

                }
                return false;
            }
        }
        bool IMultiplexChannelSwitch.SwitchToNextChannel()
        {
            return true;
        }

        bool IMultiplexChannelSwitch.SwitchToPreviousChannel()
        {
            return true;
        }
        int IMultiplexChannelSwitch.GetCurrentChannel()
        {
            lock (this._lock)
            {
                // Returns int.MinValue without querying the device, so the active channel cannot
                // be learned through this call.
                return int.MinValue;
            }
        }

        void IMultiplexChannelSwitch.CloseAllChannels()
        {
            lock (this._lock)
            {
                iResponse data = this._DeviceCommInstance.CloseChannels();
                if (data.IsCorrect)
                {

                }
                else
                {

                }
            }
        }

        bool IMultiplexChannelSwitch.SetTestMode(int mode)
        {
            return true;
        }

        bool IGetDataAcquisitionChannelProfile.FixedChannelProfile
        {
            get { return true; }
        }

        /// <summary>
        /// Builds a new profile on every call: one standalone board with a null first argument and
        /// an empty name, holding channels numbered 1 to 12. FixedChannelProfile is true, and the
        /// layout comes from constants rather than from the connected unit.
        /// </summary>
        List<DataAcquisitionBoardInfo> IGetDataAcquisitionChannelProfile.GetChannelProfile()
        {
            List<DataAcquisitionBoardInfo> list = new List<DataAcquisitionBoardInfo>();

            DataAcquisitionBoardInfo systemOnlyFCT = new DataAcquisitionBoardInfo(null, string.Empty, DataAcquisitionBoardType.Standalone);
            list.Add(systemOnlyFCT);

            // The board is already in the list, and filling Channels afterwards still shows up
            // because the list holds a reference to that same board object.
            systemOnlyFCT.Channels = new ObservableCollection<DataAcquisitionChannelInfo>();
            systemOnlyFCT.Describtion = systemOnlyFCT.BoardType.Name;

            for (int i = 0; i < 12; i++)
            {
                DataAcquisitionChannelInfo channelA = new DataAcquisitionChannelInfo(systemOnlyFCT, i + 1);
                channelA.HasAutoColdJunctionCompensation = false;
                channelA.MeasuringCapabilitys = new List<Cal2.Device.Base.Multimeters.MeasuringGearBase>();
                channelA.WireCapabilitys = new List<Cal2.DomainModel.Temperatures.RTDWireType>();
                // Channel 1 (i = 0) offers only resistance and RTD with four-wire connection.
                // Channels 2 to 12 (i = 1 to 11) offer all eight gears plus two-, three- and
                // four-wire RTD.
                if (i > 0)
                {
                    channelA.MeasuringCapabilitys.Add(CurrentMeasuringGear.I100mA);
                    channelA.MeasuringCapabilitys.Add(VoltageMeasuringGear.U100mV);
                    channelA.MeasuringCapabilitys.Add(VoltageMeasuringGear.U1000V);
                    channelA.MeasuringCapabilitys.Add(TCMeasuringGear.AutoRange);
                    channelA.MeasuringCapabilitys.Add(ThermistorMeasuringGear.AutoRange);
                    channelA.MeasuringCapabilitys.Add(SwitchMeasuringGear.AutoRange);
                    channelA.MeasuringCapabilitys.Add(ResistanceMeasuringGear.AutoRange);
                    channelA.MeasuringCapabilitys.Add(RTDMeasuringGear.AutoRange);

                    channelA.WireCapabilitys.Add(RTDWireType.Wire2);
                    channelA.WireCapabilitys.Add(RTDWireType.Wire3);
                    channelA.WireCapabilitys.Add(RTDWireType.Wire4);
                }
                else
                {
                    channelA.MeasuringCapabilitys.Add(ResistanceMeasuringGear.AutoRange);
                    channelA.MeasuringCapabilitys.Add(RTDMeasuringGear.AutoRange);
                    channelA.WireCapabilitys.Add(RTDWireType.Wire4);
                }

                systemOnlyFCT.Channels.Add(channelA);
            }
            return list;
        }

        bool IConstantCurrentSource.SetConstantCurrentSource(int index)
        {
            return true;
        }
        bool ICurrentCommutation.HardwareCurrentCommutation
        {
            get { return false; }
        }

        ushort ICurrentCommutation.DefaultDelayOfCurrentCommutation
        {
            get { return 2000; }
        }
        bool ICurrentCommutation.IsSupportCurrentCommutationCommand
        {
            // _IsSupportCurrentCommutation starts false and nothing in this class sets it, so this
            // reports false.
            get { return this._IsSupportCurrentCommutation; }
        }

        public DirectionOfCurrent CurrentDirection
        {
            // _CurrentDirection is never assigned after initialization, and CurrentCommunicate
            // does not touch it, so this reads DirectionOfCurrent.None.
            get { return _CurrentDirection; }
        }

        bool ICurrentCommutation.CurrentCommunicate(DirectionOfCurrent direction)
        {
            return true;
        }

        bool ICurrentCommutation.CurrentCommunicate()
        {
            return true;
        }
        bool ICurrentCommutation.IsCompatibleWithSpecifiedMultimeter(ISolutionDevice multimeter)
        {
            return true;
        }
        #endregion

        #region IAutoMeasuringWire3RTD 成员


        bool IAutoMeasuringWire3RTD.HardwareMeasuringWirewoundResistance
        {
            get { return false; }
        }

        bool IAutoMeasuringWire3RTD.IsSupportChangingChannelWiringMethodCommand
        {
            get { return _IsSupportChangingChannelWiringMethod; }
        }

        bool IAutoMeasuringWire3RTD.SwitchChannel(int channelNum, int wiringMethod)
        {
            lock (_lock)
            {
                // wiringMethod is not forwarded; the channel is always set with wire code 3.
                // Example: SwitchChannel(5, 4) sends SetRTDChannel(5, 3).
                iResponse data = this._DeviceCommInstance.SetRTDChannel((byte)channelNum, 3);
                if (data.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region ISolutionDevice 成员

        CommSettings IDevice.CommSettings
        {
            // Written by InitializeCommunication and read by Open. Storing a value here opens no
            // connection.
            get
            {
                return this._CommSettings;
            }
            set { this._CommSettings = value; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        int IDevice.DeviceAddress
        {
            get { return this._DeviceAddress; }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        string ISolutionDevice.DeviceID
        {
            get { return "Jaldatro3002"; }
        }
        public virtual Cal2.Device.Base.DeviceInfo.DeviceInfoBase DeviceInfo
        {
            get { return _DeviceInfo; }
            set { _DeviceInfo = value; }
        }
        bool IDevice.Enabled
        {
            get
            {
                // Reads and writes go straight to the current comm instance. When Open replaces
                // that instance, this code does not carry the previous Enabled value over.
                return _DeviceCommInstance.Enabled;

            }
            set
            {
                this._DeviceCommInstance.Enabled = value;
            }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A new collection is built on every read, so anything added to it is not kept between
            // reads.
            get { return new DeviceErrorMessageCollection(1); }
        }

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        ISolutionDevice ISolutionDevice.HostDevice
        {
            get
            {
                return this._HostDevice;
            }
            set
            {
                this._HostDevice = value;

            }
        }

        bool IDevice.IsASyncReceived
        {
            get { return this._IsASyncReceived; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return this._IsHandlingAsyncMessage; }
        }

        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get
            {
                return this._ISubDevices;
            }
            set
            {
                this._ISubDevices = value;
            }
        }

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        public bool Online
        {
            get
            {
                return this._DeviceCommInstance.Connected;
            }
        }

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return this._commModes; }
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        int ISolutionDevice.SyncReceiveInterval
        {
            get
            {
                return _SyncReceiveInterval;
            }
            set
            {
                _SyncReceiveInterval = value;
            }
        }

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add
            {
                _OnInstrumentComm += value;
            }
            remove
            {
                _OnInstrumentComm -= value;
            }
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            return true;
        }

        void IDevice.Close()
        {
            this._DeviceCommInstance.Close();
        }

        void IDisposable.Dispose()
        {
            // Disposes only the transport, and only when Open has created the comm instance.
            if (this._DeviceCommInstance != null)
                this._DeviceCommInstance.CommInstance.Dispose();
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (this._lock)
            {
                // The serial number comes from the device, whereas GetDeviceType and
                // GetDeviceVersion return constants without contacting it.
                return this._DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (this._lock)
            {

                return "Jaldatro3002";
            }

        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (this._lock)
            {
                return string.Empty;
            }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // In serial mode, a SerialPortConfig supplied in config replaces the one loaded in the
            // constructor. Otherwise the loaded baud rate, data bits, stop bits and parity are
            // combined with config.SerialPort. A mode other than serial or network leaves
            // CommSettings unchanged.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    this._SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, this._SerialPortConfig.Baudrate, this._SerialPortConfig.DataBits, this._SerialPortConfig.StopBits, this._SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException on malformed address or port
                // text. The stored SocketCommSettings is not a SerialPortCommSettings, so a later
                // Open returns false for it.
                SocketCommSettings setting = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                setting.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = setting;
            }
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }

        bool ISolutionDevice.IsExist()
        {
            lock (this._lock)
            {
                return this._DeviceCommInstance.IsExist();
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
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

        void IDevice.OnBeforeClose()
        {

        }

        bool IDevice.Open()
        {
            // Null settings throw MissingCommSettingException straight to the caller because this
            // check sits outside the try. Non-serial settings raise the same exception inside the
            // try, where it is logged and Open returns false.
            if (this.ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");;
            }
            try
            {
                SerialPortCommSettings serialPortSettings = this.ISolutionDeviceInterface.CommSettings as SerialPortCommSettings;
                if (serialPortSettings == null)
                {
                    throw new MissingCommSettingException("please set communication parameter before connecting"); ;
                }
                try
                {
                    // The previous instance is closed only if it is still connected, then
                    // replaced; it is not disposed here.
                    if (this._DeviceCommInstance != null && this._DeviceCommInstance.Connected)
                        this._DeviceCommInstance.Close();
                    this._DeviceCommInstance = new Jaldatro3000(serialPortSettings.PortName, serialPortSettings.Baudrate, serialPortSettings.DataBits, serialPortSettings.StopBits, serialPortSettings.Parity);
                    // Every new instance gets RetryCount 2, and the result of its Open is returned
                    // directly.
                    this._DeviceCommInstance.RetryCount = 2;
                    return this._DeviceCommInstance.Open();
                }
                catch (Exception ex)
                {
                    // Construction or opening failures are logged and reported as false. If the
                    // new instance's Open throws, _DeviceCommInstance already points to that
                    // unopened instance.
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// Requires an opened comm instance, because the handler is attached to
        /// DeviceCommInstance.CommInstance. The flag is set first, so CommInstance_DataReceived
        /// passes its IsASyncReceived check from the first event. Calling this twice subscribes the
        /// handler twice.
        /// </summary>
        public void RegisterAsyncReceivedHandler()
        {
            this._IsASyncReceived = true;
            this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        void CommInstance_DataReceived()
        {
            // Events are ignored while the device is disabled, while asynchronous receiving is
            // off, or while an earlier event is still marked as being handled.
            if (!this.ISolutionDeviceInterface.Enabled) return;
            if (!this.ISolutionDeviceInterface.IsASyncReceived) return;
            if (this.ISolutionDeviceInterface.IsHandlingAsyncMessage) return;

            try
            {
                try
                {
                    this._IsHandlingAsyncMessage = true;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
            finally
            {
                this._IsHandlingAsyncMessage = false;
            }
        }

        bool ISolutionDevice.Reset()
        {
            return true;
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
            }
        }

        void ISolutionDevice.StopDataRecieve()
        {

            lock (_lock)
            {
            }
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // A newly built delegate for the same method and target still removes the earlier
            // subscription, because delegate equality compares target and method. Each call
            // removes one subscription.
            this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            this._IsASyncReceived = false;
        }
        #endregion
    }
}
