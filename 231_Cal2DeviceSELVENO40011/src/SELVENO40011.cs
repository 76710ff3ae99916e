/*
 * Drives a channel-switching instrument that is reached over a serial port or a TCP socket,
 * exposing it through several explicitly implemented device interfaces. InitializeCommunication
 * builds the connection settings, Open creates the ConST40011 link from them, and InitializeDevice
 * then probes the instrument and records which optional features answered. Channel switching,
 * test-mode selection, current-direction changes and constant-current commands all pass through
 * the same lock and the same link object. The test-mode cache and the current-direction field are
 * shared state that later calls depend on, so Open, then InitializeDevice, should run before the
 * switching members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Collections.ObjectModel;

using Selbera.Comm;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;

using Cal2.Exceptions;

using Cal2.DomainModel.Temperatures;

using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Base.ErrorMessage;

namespace Cal2.Device.SELVENO40011
{
    /// <summary>
    /// All interface members below are implemented explicitly, so they are reachable only through
    /// an interface reference; inside the class this is why calls go through
    /// ISolutionDeviceInterface or a cast such as (IMultiplexChannelSwitch)this.
    /// </summary>
    [ConfigurableDevice("6520")]
    public class SELVENO40011 : ISolutionDevice, IMultiplexChannelSwitch, ISharingDevice, IConstantCurrentSource, ICurrentCommutation, IAutoMeasuringWire3RTD, IGetDataAcquisitionChannelProfile
    {
        /// <summary>
        /// Holds this same object typed as ISolutionDevice, so the class can read and write its own
        /// explicitly implemented CommSettings without casting at each use.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// The instance created here is replaced in the constructor by the configuration loaded
        /// under the device ID.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// Stays null until IDevice.Open creates it, and is replaced on every later Open; every
        /// member that talks to the instrument expects Open to have run first.
        /// </summary>
        private ConST40011 _DeviceCommInstance = null;

        /// <summary>
        /// Serialises every command exchange with the instrument, so one request and its response
        /// finish before another thread sends the next command.
        /// </summary>
        private object _lock = new object();

        private string MemoryStr = string.Empty;

        /// <summary>
        /// SELVENO40011
        /// </summary>
        public SELVENO40011()
        {
            ISolutionDeviceInterface = this;

            // Uses the same string as DeviceID as the key, so the baud rate, data bits, stop bits
            // and parity come from that named entry unless InitializeCommunication supplies its
            // own.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("SELVENO40011");
        }

        #region Members
        /// <summary>
        /// Device ID
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get { return "SELVENO40011"; }
        }

        /// <summary>
        /// subordinate Devices 
        /// </summary>
        private List<ISolutionDevice> _ISubDevices;
        List<ISolutionDevice> ISolutionDevice.ISubDevices { get { return _ISubDevices; } set { this._ISubDevices = value; } }

        /// <summary>
        /// HostDevice
        /// </summary>
        private ISolutionDevice _HostDevice;
        ISolutionDevice ISolutionDevice.HostDevice { get { return _HostDevice; } set { _HostDevice = value; } }

        /// <summary>
        /// whether the device is exist in the system
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.IsExist()
        {
            // Taken so that the existence probe does not interleave with a command already in
            // progress on the same link.
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        /// <summary>
        /// OnInstrumentComm
        /// </summary>
        private DeviceDataReceivedHandler _OnInstrumentComm = null;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

        /// <summary>
        /// DeviceInfo
        /// </summary>
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("SELVENO40011");
        DeviceInfoBase ISolutionDevice.DeviceInfo { get { return _DeviceInfo; } set { _DeviceInfo = value; } }

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get 
            {
                return new DeviceErrorMessageCollection(1);
            }
        }

        /// <summary>
        /// Get Device Code
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // The device code is the serial number read from the instrument, so each call is a
                // fresh round trip rather than a cached value.
                return _DeviceCommInstance.GetSN();
            }
        }

        /// <summary>
        /// Get Device Type
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetName();
            }
        }

        /// <summary>
        /// Get device version information
        /// </summary>
        /// <returns>device version information</returns>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetName();
            }
        }

        /// <summary>
        /// initialize device.
        /// </summary>
        bool _IsInitialized = false;
        /// <summary>
        /// Probes the instrument and sets the three capability flags, the starting test mode and
        /// the current direction; a failed version read still returns true, only without the
        /// optional features.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // Skips all probing when initialization already succeeded and the caller does not
            // force it; this check runs before the lock is taken.
            if (_IsInitialized == true && argument.ForceInitialization == false)
                return true;

            lock (_lock)
            {
                // Cleared first so that an early return false below leaves the device marked
                // uninitialized and the next call probes again.
                _IsInitialized = false;
                // Forgets the cached test mode so the SetTestMode calls below always send the
                // command instead of trusting a value from an earlier session.
                _PresentMeasuringGear = -1;

                bool setDefaultState = false;

                // All flags start false, so each one ends true only if the probe that enables it
                // succeeds during this call.
                _IsSupportCurrentCommutation = false;
                _IsSupportChangingChannelWiringMethod = false;
                _IsSupportInnerConstantCurrentSource = false;

                // A correct version reply is the only evidence used for both current commutation
                // and the wiring-method command.
                iResponse response = _DeviceCommInstance.ReadVersion();
                if (response.IsCorrect == true)
                {
                    setDefaultState = true;
                    _IsSupportCurrentCommutation = true;
                    _IsSupportChangingChannelWiringMethod = true;
                }

                if (setDefaultState == true)  
                {
                    // Per the mode table on SetTestMode, a thermocouple UUT gets mode 1 and an RTD
                    // UUT gets mode 0; any other UUT type leaves the mode unchanged.
                    if (argument.UUTType.IsTC())
                    {
                        if (((IMultiplexChannelSwitch)this).SetTestMode(1) == false)
                            return false;
                    }
                    else if (argument.UUTType.IsRTD())
                    {
                        if (((IMultiplexChannelSwitch)this).SetTestMode(0) == false)
                            return false;
                    }
                    ((ICurrentCommutation)this).CurrentCommunicate(DirectionOfCurrent.DirCurrentOut);  
                }

                // Selects constant-current index 1 before reading caption 13; the inner source is
                // marked supported only when that read is correct and its text lacks the
                // out-of-range phrase.
                _DeviceCommInstance.SetIPower(1);
                iResponse<string> response2 = _DeviceCommInstance.ReadCaption(13);   
                if (response2.IsCorrect == true && response2.Result.Contains("超出范围") == false)
                {
                    _IsSupportInnerConstantCurrentSource = true;
                }

                _IsInitialized = true;
                return true;
            }
        }

        /// <summary>
        /// LockKeyboard
        /// </summary>
        /// <param name="isLock"></param>
        /// <returns></returns>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            // Keyboard locking, trouble clearing and reset send no command and report success, so
            // callers see these operations as always succeeding.
            return true;
        }

        /// <summary>
        /// LostTrouble
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        /// <summary>
        /// Restore device to its factory setting
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.Reset()
        {
            return true;
        }

        /// <summary>
        /// 同步/异步数据接收间隔时间
        /// </summary>
        int _SyncReceiveInterval = 300;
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

        private Thread SyncDataUploadThread;

        /// <summary>
        /// Start to post data.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
        }

        /// <summary>
        /// Stop Data.
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
        }

        /// <summary>
        /// whether Virtualed?
        /// If it is Virtualed board.
        /// </summary>
        bool ISolutionDevice.IsVirtualed    
        {
            get { return false; }
        }

        /// <summary>
        /// 支持的通信模式
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes
            = new ObservableCollection<CommunicationMode>()
        { CommunicationMode.SerialPort, CommunicationMode.Network };
        /// <summary>
        /// The same collection instance is returned on every call, so a caller that changes it
        /// changes the modes every later caller sees.
        /// </summary>
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                return _commModes;
            }
        }

        /// <summary>
        /// 默认的通信模式
        /// </summary>
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get
            {
                return CommunicationMode.SerialPort;
            }
        }

        /// <summary>
        /// 初始化通信模块
        /// </summary>
        /// <param name="config"></param>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // A null serial configuration in the argument keeps the one loaded from the
                // "SELVENO40011" entry at construction; only the port name always comes from the
                // argument.
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings =
                    new SerialPortCommSettings
                    (
                        config.SerialPort,
                        _SerialPortConfig.Baudrate,
                        _SerialPortConfig.DataBits,
                        _SerialPortConfig.StopBits,
                        _SerialPortConfig.Parity
                    );
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException for malformed address or
                // port text, and that exception leaves this method uncaught.
                var commSettings = new SocketCommSettings
                    (
                        System.Net.IPAddress.Parse(config.IPAddress),
                        int.Parse(config.Port),
                        true,
                        2500
                    );
                // Set after construction so this count applies only to socket connections; serial
                // settings carry no such value.
                commSettings.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = commSettings;
            }
        }

        /// <summary>
        /// Whether it is satisfied to the test requirement.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// As one type of
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            return true;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        /// <summary>
        /// Device Address of SELVENO40011.
        /// </summary>
        int IDevice.DeviceAddress
        {
            // The address is fixed and SupportDeviceAddress is false, so SetDeviceAddress below
            // has nothing to change.
            get { return 255; }
        }

        /// <summary>
        /// whether it supports the DeviceAddress?
        /// </summary>
        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        /// <summary>
        /// Set up forDevice Address.
        /// </summary>
        /// <param name="deviceAddress"></param>
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        /// <summary>
        /// whether it supports the Config UsbLocation?
        /// </summary>
        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        /// <summary>
        /// DeviceCommInstance
        /// </summary>
        BaseDevice IDevice.DeviceCommInstance
        {
            // Returns null until Open has created the link.
            get { return _DeviceCommInstance; }
        }

        /// <summary>
        /// CommSettings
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

        bool IDevice.Online
        {
            get { return _DeviceCommInstance.Connected; }
        }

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
        /// Builds a new link from the current settings on every call, so reopening also resets the
        /// retry count and the test-mode cache.
        /// </summary>
        bool IDevice.Open()
        {
            // Missing settings throw here instead of returning false, because
            // InitializeCommunication has to run first.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                // A previous link is closed only when it reports itself connected; a disconnected
                // one is replaced without a Close call.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                _DeviceCommInstance = new ConST40011(ISolutionDeviceInterface.CommSettings);
                // A new connection means the instrument's mode is unknown again, so the next
                // SetTestMode must send its command.
                _PresentMeasuringGear = -1;
                // Set before Open so the retry count already applies to the first exchanges.
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                // Any failure while closing, creating or opening is logged and turned into false,
                // so callers see no exception from this part.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {
        }

        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }

        bool _IsASyncReceived = false;
        bool IDevice.IsASyncReceived
        {
            get
            {
                return _IsASyncReceived;
            }
        }

        bool _IsHandlingAsyncMessage = false;
        bool IDevice.IsHandlingAsyncMessage
        {
            get
            {
                return _IsHandlingAsyncMessage;
            }
        }
        
        void IDevice.RegisterAsyncReceivedHandler()
        {
        }

        private void CommInstance_DataReceived()
        {
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }

        /// <summary>
        /// Disposes only the underlying communication object, and does nothing when Open never ran.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion Members

        #region IMultiplexChannelSwitch Members
        /// <summary>
        /// Switch To The Specified Channel
        /// </summary>
        /// <param name="channelInfo"></param>
        /// <returns></returns>
        bool IMultiplexChannelSwitch.SwitchChannel(Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase channelInfo)
        {
            // Switches the multiplexer to the channel in channelInfo and applies that gear's test
            // mode, with a separate relay path for current measurement.
            lock (_lock)
            {
                // When initialization found the inner current source, index 1 is selected again
                // and 500 ms pass before any relay moves.
                if (_IsSupportInnerConstantCurrentSource)
                {
                        _DeviceCommInstance.SetIPower(1);
                        Thread.Sleep(500);
                }

                // 测量电流档需要开启继电器
                if (channelInfo.SubUUTType != null
                    && channelInfo.SubUUTType.UUTTypeID == 22001010
                    && channelInfo.Gear is CurrentMeasuringGear
                    )
                {
                    // Current measurement on this UUT type uses a relay numbered 12 above the
                    // channel, so channel 3 sends 15; GetChannelProfile numbers channels 1 to 12,
                    // which maps them to 13 to 24.
                    iResponse response2 = _DeviceCommInstance.SetChannels(channelInfo.ChannelNumber + 12);
                    if (response2.IsCorrect)
                    {
                        Thread.Sleep(500);
                        // After the relay settles, the source is set to index 0, and the method
                        // returns without touching the test mode.
                        _DeviceCommInstance.SetIPower(0);
                        return true;
                    }
                    return false;
                }

                // Read before the channel command; a value of -1 means the gear needs no mode
                // change, so the device keeps its current mode.
                int testmode = channelInfo.Gear.GetTestMode();
                iResponse response = _DeviceCommInstance.SetChannels(channelInfo.ChannelNumber);
                if (response.IsCorrect)
                {
                    if (channelInfo.Gear.GetTestMode() != -1)
                        ((IMultiplexChannelSwitch)this).SetTestMode(testmode);

                    return true;
                }
                return false;
            }
        }

        bool IMultiplexChannelSwitch.SwitchToNextChannel()
        {
            lock (_lock)
            {
                iResponse response = _DeviceCommInstance.ChangeToNext();
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        bool IMultiplexChannelSwitch.SwitchToPreviousChannel()
        {
            lock (_lock)
            {
                iResponse response = _DeviceCommInstance.ChangeToPrevious();
                if (response.IsCorrect)
                {
                    return true;    
                }
                return false;
            }
        }

        int IMultiplexChannelSwitch.GetCurrentChannel()
        {
            lock (_lock)
            {
                // int.MinValue signals a failed read, so callers must check for it before using
                // the value as a channel number.
                iResponse<int> response = _DeviceCommInstance.ReadChannel();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return int.MinValue;
            }
        }

        void IMultiplexChannelSwitch.CloseAllChannels()
        {
            lock (_lock)
            {
                // Same current-source preparation as SwitchChannel, so opening or closing relays
                // happens after the 500 ms settle time.
                if (_IsSupportInnerConstantCurrentSource)
                {
                        _DeviceCommInstance.SetIPower(1);
                        Thread.Sleep(500);
                }
                _DeviceCommInstance.CloseAllChannels();
            }
        }

        /// <summary>
        /// Caches the last mode the instrument accepted; -1 means unknown, which no real mode
        /// equals, so the first SetTestMode after Open or InitializeDevice always sends.
        /// </summary>
        private int _PresentMeasuringGear = -1;
        /// <summary>
        /// For TC:   0-> 内部补偿; 1-> 热电偶参考接点置0; 2-> 热电偶参考接点置50; 3->热电偶参考接点置100
        /// For RTD:  0-> 2线制(二线电阻信号线补偿); 1-> 3线制(三线电阻信号线补偿); 2-> 4线制(四线电阻)
        /// </summary>
        /// <param name="mode"></param>
        bool IMultiplexChannelSwitch.SetTestMode(int mode)
        {
            // A repeated mode skips the round trip: SetTestMode(1) twice sends one command, and
            // the second call returns true at once. This check runs outside the lock.
            if (_PresentMeasuringGear == mode)
                return true;

            lock (_lock)
            {
                iResponse response = _DeviceCommInstance.SetTestMode(mode);
                if (response.IsCorrect)
                {
                    // The cache changes only when the instrument accepts the mode, so a failed
                    // call is retried on the next request.
                    _PresentMeasuringGear = mode;
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region ISharing Device Members
        #endregion

        #region IGetDataAcquisitionChannelProfile
        /// <summary>
        /// True tells callers that the channel list is fixed by the hardware and GetChannelProfile
        /// builds it rather than reading it from the instrument.
        /// </summary>
        bool IGetDataAcquisitionChannelProfile.FixedChannelProfile
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Get the channel profile.
        /// </summary>
        /// <returns></returns>
        List<DataAcquisitionBoardInfo> IGetDataAcquisitionChannelProfile.GetChannelProfile()
        {
            // Builds one standalone board with channels 1 to 12, each offering the same eight
            // measuring gears and the 2, 3 and 4 wire RTD types; a new list is built on every
            // call.
            List<DataAcquisitionBoardInfo> dabis = new List<DataAcquisitionBoardInfo>();
            DataAcquisitionBoardInfo dabi = new DataAcquisitionBoardInfo(null, string.Empty, DataAcquisitionBoardType.Standalone);	// SELVENO40011
            dabis.Add(dabi);
            
            // Add channel.
            dabi.Channels = new ObservableCollection<DataAcquisitionChannelInfo>();
            dabi.Describtion = dabi.BoardType.Name;

            // 12 channels currently
            for (int i = 1; i <= 12; i++)
            {
                // The channel number passed here is the one SwitchChannel later sends, and it is
                // also the base of the plus 12 current relay.
                DataAcquisitionChannelInfo channelInfo = new DataAcquisitionChannelInfo(dabi, i);
                channelInfo.HasAutoColdJunctionCompensation = false;
                channelInfo.MeasuringCapabilitys = new List<MeasuringGearBase>();

                // CurrentMeasuringGear
                channelInfo.MeasuringCapabilitys.Add(CurrentMeasuringGear.I100mA);

                // VoltageMeasuringGear
                channelInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.U100mV);
                channelInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.U1000V);
                // ResistanceMeasuringGear
                channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.AutoRange);
                // RTDMeasuringGear
                channelInfo.MeasuringCapabilitys.Add(RTDMeasuringGear.AutoRange);
                // TCMeasuringGear
                channelInfo.MeasuringCapabilitys.Add(TCMeasuringGear.AutoRange);
                // ThermistorMeasuringGear
                channelInfo.MeasuringCapabilitys.Add(ThermistorMeasuringGear.AutoRange);
                // SwitchMeasuringGear
                channelInfo.MeasuringCapabilitys.Add(SwitchMeasuringGear.AutoRange);

                channelInfo.WireCapabilitys = new List<RTDWireType>();
                channelInfo.WireCapabilitys.Add(RTDWireType.Wire2);
                channelInfo.WireCapabilitys.Add(RTDWireType.Wire3);
                channelInfo.WireCapabilitys.Add(RTDWireType.Wire4);

                dabi.Channels.Add(channelInfo);
            }

            return dabis;
        }
        #endregion

        #region ISharing Device Members
        /// <summary>
        /// Set only by InitializeDevice; when true, SwitchChannel and CloseAllChannels select
        /// source index 1 and wait before switching.
        /// </summary>
        bool _IsSupportInnerConstantCurrentSource = false;

        /// <summary>
        /// 设置恒流源参数
        /// </summary>
        /// <param name="index"></param>
        bool IConstantCurrentSource.SetConstantCurrentSource(int index)
        {
            lock (_lock)
            {
                // The index goes to the instrument unchanged, so its meaning and valid range are
                // whatever the instrument accepts.
                iResponse response = _DeviceCommInstance.SetIPower(index);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region ICurrentCommutation

        bool ICurrentCommutation.HardwareCurrentCommutation
        {
            get { return false; }
        }

        /// <summary>
        /// default delay of current commutation
        /// </summary>
        ushort ICurrentCommutation.DefaultDelayOfCurrentCommutation
        {
            // Suggested wait in milliseconds between commutation steps, reported for callers;
            // nothing in this class waits on it.
            get { return 2000; }
        }

        /// <summary>
        /// Set only by InitializeDevice after a correct version reply.
        /// </summary>
        bool _IsSupportCurrentCommutation = false;
        bool ICurrentCommutation.IsSupportCurrentCommutationCommand
        {
            get { return this._IsSupportCurrentCommutation; }
        }

        /// <summary>
        /// Stays Unknown until a direction command succeeds and changes only on success, so a
        /// failed command leaves the last accepted direction.
        /// </summary>
        DirectionOfCurrent _CurrentDirection = DirectionOfCurrent.Unknown;
        /// <summary>
        /// 获取上一次设置的电流方向
        /// </summary>
        public DirectionOfCurrent CurrentDirection
        {
            get { return _CurrentDirection; }
        }

        /// <summary>
        /// set CurrentCurrentCommuncation Status.
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        bool ICurrentCommutation.CurrentCommunicate(DirectionOfCurrent direction)
        {
            lock (_lock)
            {
                // The enum value is cast to int and sent as the instrument's direction code.
                iResponse response = _DeviceCommInstance.SetPowerDir((int)direction);
                if (response.IsCorrect)
                {
                    _CurrentDirection = direction;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Flips direction from the last accepted value: Unknown becomes Out, Out becomes In, and
        /// In, like any other value, becomes Out.
        /// </summary>
        bool ICurrentCommutation.CurrentCommunicate()
        {
            lock (_lock)
            {
                DirectionOfCurrent targetDir = DirectionOfCurrent.Unknown;
                if (_CurrentDirection == DirectionOfCurrent.Unknown)
                {
                    targetDir = DirectionOfCurrent.DirCurrentOut;
                }
                else if (_CurrentDirection == DirectionOfCurrent.DirCurrentOut)
                {
                    targetDir = DirectionOfCurrent.DirCurrentIn;
                }
                else
                {
                    targetDir = DirectionOfCurrent.DirCurrentOut;
                }
                // On failure the stored direction is kept, so calling again retries the same
                // target.
                iResponse response = _DeviceCommInstance.SetPowerDir((int)targetDir);
                if (response.IsCorrect)
                {
                    _CurrentDirection = targetDir;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Whether it is compatible with the specified multimeter
        /// </summary>
        /// <param name="multimeter"></param>
        /// <returns></returns>
        bool ICurrentCommutation.IsCompatibleWithSpecifiedMultimeter(ISolutionDevice multimeter)
        {
            // A null multimeter or one whose device ID matches the fixed string is incompatible;
            // ToLower before Equals makes the match case-insensitive.
            if (multimeter == null || multimeter.DeviceID.ToLower().Equals("hp34401a"))
                return false;

            return true;
        }
        #endregion

        #region IAutoMeasuringWire3RTD 成员
        bool IAutoMeasuringWire3RTD.HardwareMeasuringWirewoundResistance
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Set only by InitializeDevice, together with the current commutation flag, from the same
        /// version reply.
        /// </summary>
        bool _IsSupportChangingChannelWiringMethod = false;
        bool IAutoMeasuringWire3RTD.IsSupportChangingChannelWiringMethodCommand
        {
            get
            {
                return _IsSupportChangingChannelWiringMethod;
            }
        }
        bool IAutoMeasuringWire3RTD.SwitchChannel(int channelNum, int wiringMethod)
        {
            lock (_lock)
            {
                // Channel and wiring method are sent in one command; this path does not change the
                // cached test mode or the current source.
                iResponse response = _DeviceCommInstance.SetChannels(channelNum, wiringMethod);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion
    }
}
