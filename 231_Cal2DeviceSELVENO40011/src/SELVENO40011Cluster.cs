/*
 * Drives a channel-switching measurement unit through a ConST40011 communication object. It
 * exposes channel multiplexing, test-mode selection, a constant current source, current-direction
 * reversal, RTD wiring selection and a fixed 40-channel profile to the host application. The
 * expected order is: InitializeCommunication builds CommSettings, Open creates and opens a new
 * ConST40011 from those settings, and InitializeDevice then probes the unit and applies the
 * starting test mode, current direction and current source. Most hardware calls go through
 * _DeviceCommInstance under _lock, so any of them made before Open dereference a null instance.
 * Two values are cached between calls: _PresentMeasuringGear holds the last test mode the unit
 * accepted, and _CurrentDirection holds the last current direction it accepted.
 */
using System;
using System.Net;
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.Device.Communications;
using Cal2.Exceptions;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Cal2.Device.Base;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.Temperatures;

namespace Cal2.Device.SELVENO40011
{
    [ConfigurableDevice("6520")]
    public class SELVENO40011Cluster : ISolutionDevice, IMultiplexChannelSwitch, ISharingDevice, IConstantCurrentSource, ICurrentCommutation, IAutoMeasuringWire3RTD, IGetDataAcquisitionChannelProfile
    {
        /// <summary>
        /// Holds this same object typed as ISolutionDevice, so the class can reach explicitly
        /// implemented interface members such as CommSettings, which cannot be called through
        /// "this" directly.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        #region Private members
        /// <summary>
        /// This initial value is replaced in the constructor by the stored configuration, and
        /// InitializeCommunication may replace it again when the supplied configuration carries its
        /// own serial settings.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;

        private DeviceDataReceivedHandler     _OnInstrumentComm;

        /// <summary>
        /// Stays null until IDevice.Open runs, and every member that talks to the hardware
        /// dereferences it. Open creates a fresh instance each time it is called.
        /// </summary>
        private ConST40011 _DeviceCommInstance = null;

        /// <summary>
        /// Serialises commands to the unit across threads. Monitor locks are re-entrant, so
        /// SwitchChannel can call SetTestMode while already holding this lock without deadlocking.
        /// </summary>
        private object _lock = new object();
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("SELVENO40011");

        private Thread SyncDataUploadThread;
        private int _SyncReceiveInterval = 300;
        private CommSettings _CommSettings;
        private bool _IsASyncReceived;
        private bool _IsHandlingAsyncMessage;

        /// <summary>
        /// Both capability flags are cleared at the start of InitializeDevice and set only when
        /// ReadVersion succeeds. They are reported through IsSupportCurrentCommutationCommand and
        /// IsSupportChangingChannelWiringMethodCommand.
        /// </summary>
        private bool _IsSupportCurrentCommutation;
        private bool _IsSupportChangingChannelWiringMethod;

        private string MemoryStr = string.Empty;
        /// <summary>
        /// The value -1 marks "no direction confirmed yet". The toggling CurrentCommunicate
        /// overload turns that value into a request for Positive.
        /// </summary>
        private DirectionOfCurrent _CurrentDirection = (DirectionOfCurrent)(-1);

        #endregion

        #region Constructor
        public SELVENO40011Cluster()
        {
            this.ISolutionDeviceInterface = this;
            // Loads the serial line parameters stored under this device's key. Only the port name
            // is supplied later by InitializeCommunication.
            this._SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("SELVENO40011");  //default serial port settings
        }
        #endregion

        #region ISolutionDevice member
        string ISolutionDevice.DeviceID
        {
            get { return "SELVENO40011Cluster"; }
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

        /// <summary>
        /// Reports whether the unit answers, by delegating to the communication object under the
        /// lock.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (this._lock)
            {
                return this._DeviceCommInstance.IsExist();
            }
        }
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get
            {
                return this._DeviceInfo;
            }
            set
            {
                this._DeviceInfo = value;
            }
        }
        bool ISolutionDevice.HasError
        {
            get { return false; }
        }
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get { return new DeviceErrorMessageCollection(1); }
        }
        string ISolutionDevice.GetDeviceCode()
        {
            lock (this._lock)
            {
                return this._DeviceCommInstance.GetSN();
            }
        }
        string ISolutionDevice.GetDeviceType()
        {
            lock (this._lock)
            {
                return this._DeviceCommInstance.GetName();
            }
        }
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (this._lock)
            {
                return this._DeviceCommInstance.GetName();
            }
        }

        /// <summary>
        /// Probes the unit and prepares it for the kind of unit under test. Channel selection is
        /// left to later SwitchChannel calls.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            bool retFlag = false;
            // Clearing the cached mode forces the SetTestMode calls below to send a real command
            // rather than be skipped by the cache check.
            _PresentMeasuringGear = -1;
            this._IsSupportCurrentCommutation = false;
            this._IsSupportChangingChannelWiringMethod = false;

            // A correct version reply is the only thing that enables the capability flags and the
            // test-mode and direction setup. When the reply is not correct, both steps are
            // skipped.
            iResponse result = this._DeviceCommInstance.ReadVersion();
            if (result.IsCorrect)
            {
                retFlag = true;
                this._IsSupportCurrentCommutation = true;
                this._IsSupportChangingChannelWiringMethod = true;
            }

            if (retFlag)
            {
                // Thermocouple units use mode 1 and RTD units use mode 0, while other types keep
                // whatever mode the unit already has. A failed mode change returns false before
                // the direction or current source is sent.
                if (argument.UUTType.IsTC())
                {
                    if (!((IMultiplexChannelSwitch)this).SetTestMode(1))
                        return false;
                }
                else if (argument.UUTType.IsRTD())
                {
                    if (!((IMultiplexChannelSwitch)this).SetTestMode(0))
                        return false;
                }
                ((ICurrentCommutation)this).CurrentCommunicate(DirectionOfCurrent.Positive);
            }
            // This command is sent whether or not the version read succeeded, and the method then
            // returns true in both cases.
            this._DeviceCommInstance.SetIPower(1);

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
            add { this._OnInstrumentComm += value; }
            remove { this._OnInstrumentComm -= value; }
        }
        int ISolutionDevice.SyncReceiveInterval
        {
            get { return this._SyncReceiveInterval; }
            set { this._SyncReceiveInterval = value; }
        }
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

        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
        {
            CommunicationMode.SerialPort,
            CommunicationMode.Network
        };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                return this._commModes;
            }
        }
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get
            {
                return CommunicationMode.SerialPort;
            }
        }
        /// <summary>
        /// For serial mode, the port name comes from the configuration and the line parameters from
        /// _SerialPortConfig. For network mode, the address and port strings are parsed, and Parse
        /// throws FormatException on malformed text. Any other mode leaves CommSettings unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    this._SerialPortConfig = config.SerialPortConfig;
                }
                this.ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                var networksettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                // Allows up to four connection retries on the socket before giving up.
                networksettings.MaxConnectRetryCount = 4;
                this.ISolutionDeviceInterface.CommSettings = networksettings;
            }
        }
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            return true;
        }
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion

        #region IDevice member
        int IDevice.DeviceAddress
        {
            get
            {
                return 255;
            }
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
        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
        {
            get { return this._DeviceCommInstance; }
        }
        CommSettings IDevice.CommSettings
        {
            get { return this._CommSettings; }
            set { this._CommSettings = value; }
        }
        bool IDevice.Online
        {
            get { return this._DeviceCommInstance.Connected; }
        }
        bool IDevice.Enabled
        {
            get { return this._DeviceCommInstance.Enabled; }
            set { this._DeviceCommInstance.Enabled = value; }
        }
        /// <summary>
        /// Rebuilds the communication object from the current CommSettings and opens it, returning
        /// the open result.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                // A missing configuration throws instead of returning false, so callers must run
                // InitializeCommunication first.
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // A still-connected previous instance is closed before being replaced, so two
                // objects never hold the same port or socket.
                if ((this._DeviceCommInstance != null) && (_DeviceCommInstance.Connected))
                    _DeviceCommInstance.Close();
                this._DeviceCommInstance = new Selbera.Comm.Devices.ConST40011(ISolutionDeviceInterface.CommSettings);
                // A new connection means the unit's test mode is unknown, so the cache is reset
                // and the next SetTestMode sends a command.
                _PresentMeasuringGear = -1;
                // Each command may be retried twice by the communication object.
                this._DeviceCommInstance.RetryCount = 2;
                return this._DeviceCommInstance.Open();
            }
            catch (Exception e)
            {
                // Exceptions from construction or opening are logged and turned into a false
                // return.
                Cal2Logger.Instance.Exception(e);
                return false;
            }
        }
        void IDevice.OnBeforeClose()
        {
        }
        void IDevice.Close()
        {
            this._DeviceCommInstance.Close();
        }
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

        #endregion

        #region IDisposable Region
        void IDisposable.Dispose()
        {
            // Disposes the underlying comm object when Open has created it.
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }
        #endregion

        #region IMultiplexChannelSwitch members
        /// <summary>
        /// Switches to the channel described by channelInfo and then re-applies the test mode
        /// implied by the channel's gear. A gear that yields -1 has no mode applied. The result of
        /// the mode change is ignored, so the return value reflects only the channel switch.
        /// </summary>
        bool IMultiplexChannelSwitch.SwitchChannel(DataAcquisitionChannelInfoBase channelInfo)
        {
            lock (this._lock)
            {
                var oldTestmode = channelInfo.Gear.GetTestMode();

                var result = _DeviceCommInstance.SetChannels(channelInfo.ChannelNumber);

                if (result.IsCorrect)
                {
                    if (oldTestmode != -1)
                        ((IMultiplexChannelSwitch)this).SetTestMode(oldTestmode);
 		            return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Steps to the adjacent channel on the unit. True means the unit accepted the step.
        /// </summary>
        bool IMultiplexChannelSwitch.SwitchToNextChannel()
        {
            lock (this._lock)
            {
                var result = this._DeviceCommInstance.ChangeToNext();
                if (result.IsCorrect)
                {
                    return true;
                }                
                return false;
            }
        }
        bool IMultiplexChannelSwitch.SwitchToPreviousChannel()
        {
            lock (this._lock)
            {
                var result = this._DeviceCommInstance.ChangeToPrevious();
                if (result.IsCorrect)
                {
                    return true;
                }                
                return false;
            }
        }
        /// <summary>
        /// Returns int.MinValue when the reply is not correct, so callers must treat that value as
        /// "unknown" rather than as a channel number.
        /// </summary>
        int IMultiplexChannelSwitch.GetCurrentChannel()
        {
            lock (this._lock)
            {
                var result = this._DeviceCommInstance.ReadChannel();
                if (result.IsCorrect)
                {
                    return result.Result;
                }
                return int.MinValue;
            }
        }
        void IMultiplexChannelSwitch.CloseAllChannels()
        {
            lock (this._lock)
            {
                // The unit's reply is not passed back to the caller.
                iResponse result = this._DeviceCommInstance.CloseAllChannels();
                if (result.IsCorrect)
                {

                }
                else
                {
                }
            }

        }

        /// <summary>
        /// The last test mode the unit accepted. It is -1 after Open or InitializeDevice, which no
        /// real mode matches.
        /// </summary>
        private int _PresentMeasuringGear = -1;
        /// <summary>
        /// Sends a mode only when it differs from the cached one. For example, after
        /// InitializeDevice sets mode 0 for an RTD, a SwitchChannel whose gear also maps to 0 sends
        /// no command. The cache changes only on a correct reply, so a failed attempt is sent again
        /// on the next call.
        /// </summary>
        bool IMultiplexChannelSwitch.SetTestMode(int mode)
        {
            if(_PresentMeasuringGear==mode)
                return true;
            lock (this._lock)
            {
                var result = this._DeviceCommInstance.SetTestMode(mode);
                if (result.IsCorrect)
                {
                    _PresentMeasuringGear = mode;
                    return true;
                }
                return false;
            }
        }
        #endregion

        #region member of IGetDataAcquisitionChannelProfile
        bool IGetDataAcquisitionChannelProfile.FixedChannelProfile
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Builds a new list each call, holding one standalone board with 40 channels. Channels
        /// 1–12 support switch measurement and 2-, 3- and 4-wire RTDs. Channels 13–40 add voltage
        /// auto range but drop switch measurement, and allow 2-wire only. FixedChannelProfile
        /// reports this layout as fixed.
        /// </summary>
        List<DataAcquisitionBoardInfo> IGetDataAcquisitionChannelProfile.GetChannelProfile()
        {
            List<DataAcquisitionBoardInfo> retLst = new List<DataAcquisitionBoardInfo>();

            var selveno20011BoardInfo = new DataAcquisitionBoardInfo(null,string.Empty, DataAcquisitionBoardType.Standalone);
            // The board description is taken from its board type's name, because the board is
            // created with an empty name.
            selveno20011BoardInfo.Describtion = selveno20011BoardInfo.BoardType.Name ;
            for (int NO = 1; NO <= 12; NO++)
            {
                DataAcquisitionChannelInfo chanInfo = new DataAcquisitionChannelInfo(NO);
                chanInfo.BoardInfo = selveno20011BoardInfo;
                // Channels have no sub-channels, so the list is set to null rather than left
                // empty.
                chanInfo.SubChannelInfoList = null;
                chanInfo.HasAutoColdJunctionCompensation = false;

                chanInfo.MeasuringCapabilitys = new List<MeasuringGearBase>();
                chanInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.U100mV);
                chanInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.U1000V);
                chanInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.AutoRange);
                chanInfo.MeasuringCapabilitys.Add(RTDMeasuringGear.AutoRange);
                chanInfo.MeasuringCapabilitys.Add(TCMeasuringGear.AutoRange);
                chanInfo.MeasuringCapabilitys.Add(ThermistorMeasuringGear.AutoRange);
                chanInfo.MeasuringCapabilitys.Add(SwitchMeasuringGear.AutoRange);      //only switch

                chanInfo.WireCapabilitys = new List<RTDWireType>();
                chanInfo.WireCapabilitys.Add(RTDWireType.Wire2);
                chanInfo.WireCapabilitys.Add(RTDWireType.Wire3);
                chanInfo.WireCapabilitys.Add(RTDWireType.Wire4);

                selveno20011BoardInfo.Channels.Add(chanInfo);
            }

            for (int NO = 13; NO <= 40; NO++)
            {
                DataAcquisitionChannelInfo chanInfo = new DataAcquisitionChannelInfo(NO);
                chanInfo.BoardInfo = selveno20011BoardInfo;
                chanInfo.SubChannelInfoList = null;
                chanInfo.HasAutoColdJunctionCompensation = false;

                chanInfo.MeasuringCapabilitys = new List<MeasuringGearBase>();
                chanInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.U100mV);
                chanInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.U1000V);
                chanInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.AutoRange);
                chanInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.AutoRange);
                chanInfo.MeasuringCapabilitys.Add(RTDMeasuringGear.AutoRange);
                chanInfo.MeasuringCapabilitys.Add(TCMeasuringGear.AutoRange);
                chanInfo.MeasuringCapabilitys.Add(ThermistorMeasuringGear.AutoRange);

                chanInfo.WireCapabilitys = new List<RTDWireType>();
                chanInfo.WireCapabilitys.Add(RTDWireType.Wire2);

                selveno20011BoardInfo.Channels.Add(chanInfo);
            }

            retLst.Add(selveno20011BoardInfo);
            return retLst;
        }
        #endregion

        #region IConstantCurrentSource member
        /// <summary>
        /// Passes the index straight to the unit's current-source command without any range check
        /// here. True means the unit accepted it.
        /// </summary>
        bool IConstantCurrentSource.SetConstantCurrentSource(int index)
        {
            lock (this._lock)
            {
                var result = this._DeviceCommInstance.SetIPower(index);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

        #region ILineCommutation 成员
        bool ICurrentCommutation.HardwareCurrentCommutation
        {
            get
            {
                return false;
            }
        }
        ushort ICurrentCommutation.DefaultDelayOfCurrentCommutation
        {
            get { return 2000; }
        }
        bool ICurrentCommutation.IsSupportCurrentCommutationCommand
        {
            get
            {
                return this._IsSupportCurrentCommutation;
            }
        }

        public DirectionOfCurrent CurrentDirection
        {
            get { return this._CurrentDirection; }
        }

        /// <summary>
        /// Sends the direction as its integer value. The cached direction is updated only on a
        /// correct reply, so the toggle overload always works from the last confirmed direction.
        /// </summary>
        bool ICurrentCommutation.CurrentCommunicate(DirectionOfCurrent direction)
        {
            lock (this._lock)
            {
                var result = _DeviceCommInstance.SetPowerDir((int)direction);
                if (result.IsCorrect)
                {
                    this._CurrentDirection = direction;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Toggles the current direction: unset (-1) becomes Positive, Positive becomes Negative,
        /// and anything else becomes Positive. Starting after InitializeDevice at Positive,
        /// successive calls give Negative, then Positive, then Negative. When a command fails, the
        /// cache keeps the old value, so the next call aims for the same target again.
        /// </summary>
        bool ICurrentCommutation.CurrentCommunicate()
        {
            lock (this._lock)
            {
                DirectionOfCurrent newDirection = (DirectionOfCurrent)(-1);
                if (this._CurrentDirection == (DirectionOfCurrent)(-1))
                    newDirection = DirectionOfCurrent.Positive;
                else if (this._CurrentDirection == DirectionOfCurrent.Positive)
                    newDirection = DirectionOfCurrent.Negative;
                else
                    newDirection = DirectionOfCurrent.Positive;
                var result = _DeviceCommInstance.SetPowerDir((int)newDirection);
                if (result.IsCorrect)
                {
                    this._CurrentDirection = newDirection;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reports any non-null multimeter as compatible except one whose DeviceID, lower-cased,
        /// equals the single ID listed here.
        /// </summary>
        bool ICurrentCommutation.IsCompatibleWithSpecifiedMultimeter(ISolutionDevice multimeter)
        {
            if (multimeter == null)
                return false;
            if (multimeter.DeviceID.ToLower().Equals("hp34401a"))
                return false;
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

        /// <summary>
        /// Selects a channel together with its wiring method in one command. Unlike
        /// IMultiplexChannelSwitch.SwitchChannel, it does not re-apply a test mode afterwards.
        /// </summary>
        bool IAutoMeasuringWire3RTD.SwitchChannel(int channelNum, int wiringMethod)
        {
            lock (this._lock)
            {
                var result = _DeviceCommInstance.SetChannels(channelNum, wiringMethod);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion
    }
}
