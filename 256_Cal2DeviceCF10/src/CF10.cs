/*
 * Adapts a CF10Device communication object to the Cal2 device interfaces, so the CF10 can be used
 * as a 32-channel multiplexer switch, a current-direction commutator and a 3-wire RTD channel
 * switcher. The expected order is InitializeCommunication to build CommSettings, then IDevice.Open
 * to create a fresh CF10Device from them, then InitializeDevice, which probes the hardware by
 * closing channel 1 and sets the support flags. All later channel, wiring and direction commands
 * go through the same _DeviceCommInstance under the shared _lock. Many interface members return
 * fixed values or do nothing, so callers get a uniform answer without any device traffic.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
 
using System.Threading;
using System.Net;
 
 
using Selbera.Comm.Core;
using Selbera.Comm.Devices.CF10;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
 
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Base.Multimeters;
using Selbera.Comm.Devices;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Exceptions;
using Cal2.DomainModel.Temperatures;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Base.ErrorMessage;
 
namespace Cal2.Device.CF10
{
    /// <summary>
    /// Every interface is implemented explicitly, so almost all members can only be reached through
    /// an interface reference. SetTestMode and CurrentDirection are the only public members apart
    /// from the constructor.
    /// </summary>
    [ConfigurableDevice("6520")]
    public class CF10 : ISolutionDevice, IMultiplexChannelSwitch, ISharingDevice, IConstantCurrentSource, ICurrentCommutation, IAutoMeasuringWire3RTD,IGetDataAcquisitionChannelProfile
    {
        /// <summary>
        /// Holds this instance typed as ISolutionDevice so the class can reach its own explicit
        /// members, such as CommSettings, from inside its methods.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        private List<ISolutionDevice> _ISubDevices;
        ISolutionDevice _HostDevice;
        private Thread SyncDataUploadThread;
 
        #region Solution Device implements
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        public CF10()
        {
 
            ISolutionDeviceInterface = this;
            // Replaces the default config from the field initializer with the one loaded under the
            // "CF10" key. InitializeCommunication overwrites it again only when the caller's
            // configuration carries a serial port config.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("CF10");
        }
 
       
        string ISolutionDevice.DeviceID
        {
            get { return "CF10"; }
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
        /// Stays null until IDevice.Open succeeds in creating it. IsExist, GetDeviceCode, Online,
        /// Enabled and Close use it without a null check, so they must only be called after Open.
        /// </summary>
        private CF10Device _DeviceCommInstance = null;
        /// <summary>
        /// Serializes every command sent to the device, so multi-step sequences such as closing
        /// channel 1 and then the target channel, or setting a channel and then its wiring, cannot
        /// interleave with other callers.
        /// </summary>
        private object _lock = new object();
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("CF10");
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

        /// <summary>
        /// A new collection is built on every read, so anything a caller adds to it is not kept.
        /// </summary>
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

        bool _IsSupportInnerConstantCurrentSource =false;
        private bool _IsInitialized = false;
        /// <summary>
        /// The already-initialized check runs outside the lock, so a non-forced call after a
        /// successful initialization returns true at once. Open does not reset _IsInitialized, so
        /// reopening still needs ForceInitialization to run the probe again. The method returns
        /// true even when the probe fails; a failed probe only leaves the three support flags
        /// false.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            if (_IsInitialized && !argument.ForceInitialization) return true;
            lock (_lock)
            {
                _IsInitialized = false;
                bool isOpenOrCloseOutputHighTerminal = false;

              


                if (isOpenOrCloseOutputHighTerminal)
                {
                    if (argument.UUTType.IsTC())
                    {
                        if (!((IMultiplexChannelSwitch)this).SetTestMode((int)MultiplexSwitchTestMode.TC))
                            return false;
                    }
                    else if (argument.UUTType.IsRTD())
                    {
                        if (!((IMultiplexChannelSwitch)this).SetTestMode((int)MultiplexSwitchTestMode.RTD))
                            return false;
                    }
                    //首先打开输出高端
                    ((ICurrentCommutation)this).CurrentCommunicate(DirectionOfCurrent.Positive); //启用高端，关闭低端
                }
                _IsSupportCurrentCommutation = false;
                _IsSupportInnerConstantCurrentSource = false;
                _IsSupportChangingChannelWiringMethod = false;

               // The channel-1 command doubles as the capability probe. All three support flags
               // become true only when it answers correctly, and channel 1 is left closed
               // afterwards.
               iResponse<int> resSet = this._DeviceCommInstance.SetChannel(1); //闭合通道CH1
                if (resSet.IsCorrect && !string.IsNullOrEmpty(resSet.Result.ToString()))
                {
                    _IsSupportCurrentCommutation = true;
                    _IsSupportInnerConstantCurrentSource = true;
                    _IsSupportChangingChannelWiringMethod = true;
                }
                this._IsInitialized = true;
            }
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

        event DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add
            {
                // Handlers are stored in the private event field _OnInstrumentComm.
                _OnInstrumentComm += value;
            }
            remove
            {
                _OnInstrumentComm -= value;
            }
        }

        /// <summary>
        /// Stored and returned as given; it starts at 300.
        /// </summary>
        int _SyncReceiveInterval = 300;
        int ISolutionDevice.SyncReceiveInterval
        {
            get { return _SyncReceiveInterval; }
            set { _SyncReceiveInterval = value; }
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

        /// <summary>
        /// The same collection instance is returned on every read, so a caller that edits it
        /// changes what later callers see.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network};
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Modes other than SerialPort and Network leave CommSettings unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                // The port name comes from the call's configuration, while baud rate, data bits,
                // stop bits and parity come from _SerialPortConfig.
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException on malformed address or port
                // text, and nothing here catches it.
                SocketCommSettings set= new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port),true,2500);
                set.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = set;
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(Cal2.Device.Base.DeviceInitializationArgument args)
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

        #region device base implements
        /// <summary>
        /// The device reports a fixed address of 255 and says it does not support addressing. For
        /// that reason SetDeviceAddress below ignores its argument.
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
            get { return false; }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }
        private CommSettings _CommSettings;
        CommSettings IDevice.CommSettings
        {
            get { return _CommSettings; }
            set { _CommSettings = value; }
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
        /// The missing-settings exception is thrown before the try block, so it reaches the caller.
        /// Any failure inside the try is logged and reported as false.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null) throw new MissingCommSettingException("please set communication parameter before connecting");
            try
            {
                // A connected instance is closed before it is replaced, because every Open builds
                // a new CF10Device from the current settings.
                if (this._DeviceCommInstance != null && this._DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                _DeviceCommInstance = new CF10Device(ISolutionDeviceInterface.CommSettings);
                // RetryCount is set before Open so the connection attempt and later commands use
                // it.
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                global::Cal2Logger.Instance.Exception(ex);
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



        private bool _IsASyncReceived;
        bool IDevice.IsASyncReceived
        {
            get { return this._IsASyncReceived; }
        }
        private bool _IsHandlingAsyncMessage;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return this._IsHandlingAsyncMessage; }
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

        void IDisposable.Dispose()
        {
            // This disposes only the underlying channel of the comm instance.
            _DeviceCommInstance?.CommInstance?.Dispose();
        }
        #endregion

        #region multiplex switch inferface
        /// <summary>
        /// Returns true only when the channel command answers correctly. Test-mode changes never
        /// fail, so they cannot turn a success into false.
        /// </summary>
        bool IMultiplexChannelSwitch.SwitchChannel(DataAcquisitionChannelInfoBase channelInfo)
        {
           
            lock (_lock)
            {
                // When the earlier probe succeeded, channel 1 is closed first on every switch. The
                // result of that command is ignored.
                if (_IsSupportInnerConstantCurrentSource)
                {
                    _DeviceCommInstance.SetChannel(1); //闭合通道CH1以便开启电流源
                }

                // For this specific sub-UUT type ID combined with a current gear, the channel
                // number is shifted by 12. For example, channel 5 sends SetChannel(17). On success
                // it then sends SetChannel(0), whose result is ignored, and returns true without
                // applying any test mode.
                if (channelInfo.SubUUTType != null && channelInfo.SubUUTType.UUTTypeID == 22001010
                    && channelInfo.Gear is Cal2.Device.Base.Multimeters.CurrentMeasuringGear)
                {
                    iResponse resHp = this._DeviceCommInstance.SetChannel(channelInfo.ChannelNumber + 12);
                    if (resHp.IsCorrect)
                    {
                        this._DeviceCommInstance.SetChannel(0);  
                        return true;
                    }
                    return false;
                }
                // A gear test mode of -1 means no mode is applied. Any other value is passed to
                // SetTestMode, but only after the channel command succeeds.
                int currentTestMode = channelInfo.Gear.GetTestMode();
                iResponse res = this._DeviceCommInstance.SetChannel(channelInfo.ChannelNumber); //闭合通道
                if (res.IsCorrect)
                {
                    if (!(channelInfo.Gear.GetTestMode() == -1))
                        ((IMultiplexChannelSwitch)this).SetTestMode(currentTestMode);
                    return true;
                }
                return false;
            }
        }

        bool IMultiplexChannelSwitch.SwitchToNextChannel()
        {
            lock (_lock)
            {
                // NextChannel and UpperChannel below only map the response's IsCorrect to the
                // return value. The channel number reached is not tracked here.
                iResponse res = this._DeviceCommInstance.NextChannel();
                if (res.IsCorrect)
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
                iResponse res = this._DeviceCommInstance.UpperChannel();
                if (res.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 获取当前通道, 用于CJC
        /// </summary>
        /// <returns></returns>
        int IMultiplexChannelSwitch.GetCurrentChannel()
        {
            lock (_lock)
            {
                // The value read is returned as is, with no response check around it.
                int currentNumber = this._DeviceCommInstance.ReadChannel();
                return currentNumber;
            }
        }
        /// <summary>
        /// Does nothing; no command is sent to the device.
        /// </summary>
        void IMultiplexChannelSwitch.CloseAllChannels()
        {

        }

        private string MemoryStr = string.Empty;

        /// <summary>
        /// Starts at -1 and is the only state SetTestMode touches.
        /// </summary>
        int _PresentMeasuringGear = -1;

        /// <summary>
        /// Sets the test mode.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <returns>
        /// 	<c>true</c> if [is set test mode] [the specified mode]; otherwise, <c>false</c>.
        /// </returns> set the multiplexer-->MUX  gear
        public bool SetTestMode(int mode)
        {
            // SetTestMode only records the requested mode and always returns true. No command is
            // sent to the device, and a repeated mode returns early without reassigning.
            if (_PresentMeasuringGear == mode) return true; ;
            _PresentMeasuringGear = mode;
            return true;
        }

        /// <summary>
        /// True tells callers the channel layout from GetChannelProfile is fixed and not
        /// user-configurable.
        /// </summary>
        bool IGetDataAcquisitionChannelProfile.FixedChannelProfile
        {
            get { return true; }
        }
        /// <summary>
        /// Builds a new profile on every call: one standalone board with channels 1 to 32. Each
        /// channel gets the same eight measuring gears and 2-, 3- and 4-wire RTD options, with
        /// automatic cold-junction compensation turned off.
        /// </summary>
        List<DataAcquisitionBoardInfo> IGetDataAcquisitionChannelProfile.GetChannelProfile()
        {

            List<DataAcquisitionBoardInfo> boardList = new List<DataAcquisitionBoardInfo>();

            DataAcquisitionBoardInfo board = new DataAcquisitionBoardInfo(null, string.Empty, DataAcquisitionBoardType.Standalone);
            // Adding the board before filling its channels is harmless, because the list holds a
            // reference to the same board object.
            boardList.Add(board);
            board.Channels = new ObservableCollection<DataAcquisitionChannelInfo>();

            board.Describtion = board.BoardType.Name;
            for (int i = 1; i <= 32; i++)
            {
                DataAcquisitionChannelInfo channelInfo = new DataAcquisitionChannelInfo(board, i);
                channelInfo.HasAutoColdJunctionCompensation = false;
                channelInfo.MeasuringCapabilitys = new List<MeasuringGearBase>();
                channelInfo.MeasuringCapabilitys.Add(CurrentMeasuringGear.I100mA);
                channelInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.U100mV);
                channelInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.U1000V);
                channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.AutoRange);
                channelInfo.MeasuringCapabilitys.Add(RTDMeasuringGear.AutoRange);
                channelInfo.MeasuringCapabilitys.Add(TCMeasuringGear.AutoRange);
                channelInfo.MeasuringCapabilitys.Add(ThermistorMeasuringGear.AutoRange);
                channelInfo.MeasuringCapabilitys.Add(SwitchMeasuringGear.AutoRange);

                channelInfo.WireCapabilitys = new List<RTDWireType>();
                channelInfo.WireCapabilitys.Add(RTDWireType.Wire2);
                channelInfo.WireCapabilitys.Add(RTDWireType.Wire3);
                channelInfo.WireCapabilitys.Add(RTDWireType.Wire4);
                board.Channels.Add(channelInfo);
            }
            return boardList;
        }

        /// <summary>
        /// Ignores the index and always reports success.
        /// </summary>
        bool IConstantCurrentSource.SetConstantCurrentSource(int index)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// False means direction changes go through the CurrentCommunicate commands below rather
        /// than happening in hardware on their own.
        /// </summary>
        bool ICurrentCommutation.HardwareCurrentCommutation
        {
            get { return false; }
        }
        ushort ICurrentCommutation.DefaultDelayOfCurrentCommutation
        {
            get { return 2000; }
        }

        /// <summary>
        /// Written only by the InitializeDevice probe, so it stays false until initialization
        /// succeeds.
        /// </summary>
        private bool _IsSupportCurrentCommutation = false;
        bool ICurrentCommutation.IsSupportCurrentCommutationCommand
        {
            get { return this._IsSupportCurrentCommutation; }
        }

        private DirectionOfCurrent _CurrentDirection = DirectionOfCurrent.Unknown;
        /// <summary>
        /// Holds the last direction the device accepted and reads Unknown until the first
        /// successful command.
        /// </summary>
        public DirectionOfCurrent CurrentDirection
        {
            get { return this._CurrentDirection; }
        }
        /// <summary>
        /// Unknown is rejected without sending anything. SetDirection gets true for Positive and
        /// false for any other value, so Negtive sends false. The stored direction changes only
        /// when the device answers correctly, so a failed command keeps the old value.
        /// </summary>
        bool ICurrentCommutation.CurrentCommunicate(DirectionOfCurrent direction)
        {
            lock (this._lock)
            {
                if (direction == DirectionOfCurrent.Unknown) return false;
                iResponse resSetDirection = this._DeviceCommInstance.SetDirection(direction == DirectionOfCurrent.Positive);
                if (resSetDirection.IsCorrect)
                {
                    this._CurrentDirection = direction;
                    return true;
                }
                return false;
            }
        }

        bool ICurrentCommutation.CurrentCommunicate()
        {
            lock (this._lock)
            {
                DirectionOfCurrent oppotiteDirection = DirectionOfCurrent.Unknown;
                // The toggle goes Unknown to Positive, Positive to Negtive, and Negtive to
                // Positive. For example, two successful calls starting from Unknown leave the
                // direction at Negtive.
                if (this._CurrentDirection == DirectionOfCurrent.Unknown)
                    oppotiteDirection = DirectionOfCurrent.Positive;
                else if (this._CurrentDirection == DirectionOfCurrent.Positive)
                    oppotiteDirection = DirectionOfCurrent.Negtive;
                else
                    oppotiteDirection = DirectionOfCurrent.Positive;

                iResponse resSetDirection = this._DeviceCommInstance.SetDirection(oppotiteDirection == DirectionOfCurrent.Positive);
                if (resSetDirection.IsCorrect)
                {
                    this._CurrentDirection = oppotiteDirection;
                    return true;
                }
                return false;
            }
        }


        bool ICurrentCommutation.IsCompatibleWithSpecifiedMultimeter(ISolutionDevice multimeter)
        {
            // Only a null multimeter or one whose DeviceID lowercases to "hp34401a" is rejected;
            // every other device is accepted.
            if (multimeter == null || multimeter.DeviceID.ToLower().Equals("hp34401a")) return false;
            return true;
        }

        bool IAutoMeasuringWire3RTD.HardwareMeasuringWirewoundResistance
        {
            get { return false; }
        }
 
        /// <summary>
        /// Set to true only by a successful InitializeDevice probe.
        /// </summary>
        private bool _IsSupportChangingChannelWiringMethod = false;
        bool IAutoMeasuringWire3RTD.IsSupportChangingChannelWiringMethodCommand
        {
            get { return _IsSupportChangingChannelWiringMethod; }
        }
        /// <summary>
        /// Both commands are always sent, even when the channel command fails. The result is true
        /// only when both answer correctly. A wiringMethod of 1 sends true to SetLine, and any
        /// other value sends false.
        /// </summary>
        bool IAutoMeasuringWire3RTD.SwitchChannel(int channelNum, int wiringMethod)
        {
            lock (_lock)
            {
                iResponse<int> resChannel = this._DeviceCommInstance.SetChannel(channelNum);

                // The 100 ms pause between the channel and wiring commands happens while _lock is
                // held, so other device calls wait through it.
                System.Threading.Thread.Sleep(100);

                iResponse<int> resWire = this._DeviceCommInstance.SetLine(wiringMethod == 1);

                return resChannel.IsCorrect && resWire.IsCorrect;
            }
        }
    }
}
