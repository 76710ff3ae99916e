/*
 * Drives a networked data-acquisition instrument through a communication object created in Open.
 * Through one device it serves as a single multimeter, a multi-channel temperature and signal
 * collector, and a pressure-switch tester. The expected order is InitializeCommunication, which
 * builds socket settings, then Open, which creates _DeviceCommInstance, then InitializeDevice,
 * which sets the rate and reading format. Most members dereference _DeviceCommInstance, which
 * stays null until Open has run. The Create… config helpers embed an NPLC taken from the present
 * rate and record each configured channel's unit in _ChannelUnitDictionary. Readings are then
 * converted to the unit recorded for CurrentChannel, the last channel a scan succeeded on, and
 * most instrument calls serialize on _lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Selbera.Domain;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Cal2.MetrologyBase;
using Cal2.Device.Interfaces.Base;
using Selbera.Comm.Devices.DAQ970A.Data;
using Cal2.Exceptions;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Electricity.Switch;
using Selbera.Comm.Data.Common;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Interfaces;
using Cal2.Device.Communications;
using System.Collections.ObjectModel;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.Temperatures;
using Selbera.Comm.Devices.DAQ970A;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
using ResistanceRange = Cal2.MetrologyBase.Electricity.ResistanceRange;
using ResistanceUnit = Selbera.Domain.Electricity.ResistanceUnit;
using CJCType = Selbera.Comm.Devices.DAQ970A.Data.CJCType;

namespace Cal2.Device.DAQ970A
{
    /// <summary>
    /// Most capability members below are explicit interface implementations. Inside the class they
    /// are reached through ISolutionDeviceInterface or through casts such as (this as
    /// IDataAcquisitionRate), not by plain member names.
    /// </summary>
    [ConfigurableDevice("6535")]
    public class DAQ970A : MultimeterBase, ISharingDevice, IMultimeterWithMultiChannel, IMultiChannelTemperatureCollector, 
        IMultiSwitchOfMeasuringGear, IGetDataAcquisitionChannelProfile, IReadingMultiChannelData, IPressureMultiplexSwitch,
        IPressureSwitchOfChannelCount, IPressureSwitchOfSetChannel, ITestPressureSwitchOfBELLEMEX, IInnerColdJunctionCompensator, IDataAcquisitionRate, 
        IMeasuringCapability, ISetDataAcquisitionChannelProfile, ICurrentCommutation
    {
        #region Fields
        /// <summary>
        /// Holds this same object typed as ISolutionDevice, so the class can call its own explicit
        /// members such as CommSettings, Enabled, IsASyncReceived and DeviceCommInstance.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// Channel scanned for single-meter voltage, resistance and switch readings.
        /// ChangeToMeasure_OHM and ChangeToMeasure_Switch build their configs for it even in
        /// secondary-box mode.
        /// </summary>
        public const int MULTIMETER_CHANNEL_INDEX = 101;
        /// <summary>
        /// Channel scanned for single-meter current readings outside secondary-box mode. It is also
        /// the channel GetMeasureValueInner returns to when the present gear is a current gear.
        /// </summary>
        public const int MULTIMETER_CURR_CHANNEL_NAME = 122;
        private int _CurrentChannel;
        /// <summary>
        /// Set only after a successful Scan, by SetMultimeterChannel, SetChannel, ScanChannel and
        /// ReScanChannel. It starts at 0, so the first SetMultimeterChannel call always scans.
        /// ToChannelUnit also uses it as the key for the unit lookup, so it must match the channel
        /// whose reading is being converted.
        /// </summary>
        public int CurrentChannel//为了便于区分，将它独立出来
        {
            get { return _CurrentChannel; }
            private set { _CurrentChannel = value; }
        }

        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        private DeviceDataReceivedHandler _OnInstrumentComm;
        private Thread SyncDataUploadThread;
        /// <summary>
        /// Written by InitializeCommunication and read by Open. Open throws if it is still null.
        /// </summary>
        private CommSettings _CommSettings;
        /// <summary>
        /// True between RegisterAsyncReceivedHandler and UnRegisiterAsyncReceivedHandler.
        /// CommInstance_DataReceived ignores events while it is false.
        /// </summary>
        private bool _IsASyncReceived;
        /// <summary>
        /// Guard flag that CommInstance_DataReceived sets on entry and clears in its finally block,
        /// so a second event arriving meanwhile returns at once.
        /// </summary>
        private bool _IsHandlingAsyncMessage;
        /// <summary>
        /// Shared monitor for instrument calls. C# lock is re-entrant on the same thread, so nested
        /// paths such as GetMeasurementValue → GetMeasureValue_V → GetMeasureValueInner →
        /// SetMultimeterChannel do not deadlock.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// Gear last applied successfully by SetMeasureGear, or PluseMeasuringGear.AutoRange after
        /// InitializeDevice. GetMeasurementValue uses it to pick the read path, and
        /// GetMeasureValueInner uses it to pick the channel.
        /// </summary>
        private MeasuringGearBase _PresentMeasuringGear;
        private List<MeasuringGearBase> _SupportMeasureingGearList;
        /// <summary>
        /// One SwitchValue object is reused across calls, so its Status1/Status2 history builds up
        /// until ClearSwitchStatus resets it.
        /// </summary>
        private SwitchValue _SwitchValue;
        /// <summary>
        /// Instrument connection created by Open. It is replaced on every Open, and the old one is
        /// closed first if it is still connected.
        /// </summary>
        protected Selbera.Comm.Device.DAQ970A _DeviceCommInstance = null;
        private string MemoryStr = string.Empty;
        /// <summary>
        /// Once SetChannel or SetMeasuringGear sets this flag, single-meter voltage and current
        /// configs target CurrentChannel instead of the fixed channels, and GetMeasureValueInner no
        /// longer rescans. No member of this class sets it back to false.
        /// </summary>
        private bool _IsUseSecondaryBox = false;
        /// <summary>
        /// False while SetSwitchMode is sending its config and true once it returns. Until then
        /// GetSwitchValue only sleeps.
        /// </summary>
        private bool isSwitchInitial = false;
        #endregion

        /// <summary>
        /// 配置的机箱通道
        /// </summary>
        private List<string> _ConfigedChannels = new List<string>();

        /// <summary>
        /// Maps each configured channel to the unit of the last config built for it. Every Create…
        /// helper fills it, and ChannelUnit reads it to convert readings.
        /// </summary>
        Dictionary<int, Unit> _ChannelUnitDictionary = new Dictionary<int, Unit>();

        /// <summary>
        /// The constructor only fills the gear list reported through SupportMeasureingGearList. The
        /// per-channel capability lists are built separately by the Add…Capabilitys helpers.
        /// </summary>
        public DAQ970A()
        {
            ISolutionDeviceInterface = this;
            _SupportMeasureingGearList = new List<MeasuringGearBase>()
            {
                VoltageMeasuringGear.AutoRange,
                VoltageMeasuringGear.U100mV,
                VoltageMeasuringGear.U1V,
                VoltageMeasuringGear.U10V,
                VoltageMeasuringGear.U50V,
                ResistanceMeasuringGear.AutoRange,
                ResistanceMeasuringGear.R100ohm, 
                ResistanceMeasuringGear.R1Kohm, 
                ResistanceMeasuringGear.R10Kohm, 
                ResistanceMeasuringGear.R100Kohm, 
                ResistanceMeasuringGear.R1Mohm, 
                ResistanceMeasuringGear.R10Mohm, 
                ResistanceMeasuringGear.R100Mohm,

                CurrentMeasuringGear.AutoRange,
                CurrentMeasuringGear.I100uA,
                CurrentMeasuringGear.I1mA,
                CurrentMeasuringGear.I10mA,
                CurrentMeasuringGear.I100mA,
                SwitchMeasuringGear.AutoRange,
            };
        }

        #region Inherited Functions
        #region MultimeterBase
        /// <summary>
        /// Sends a resistance config for channel 101 in every mode, with the wire type taken from
        /// the caller. It returns whether the instrument accepted it.
        /// </summary>
        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType)
        {
            lock (_lock)
            {
                DIFunctionResistanceMeasureConfig config = CreateDIFunctionResistanceMeasureConfig(new List<int>() { MULTIMETER_CHANNEL_INDEX }, gear, wireType.Value);
                iResponse ir = _DeviceCommInstance.SetMeasureConfig(config);
                return ir.IsCorrect;
            }
        }

        /// <summary>
        /// Builds the config for channel 122 first, then rebuilds it for CurrentChannel in
        /// secondary-box mode. Only the second config is sent, but both builds write entries into
        /// _ChannelUnitDictionary.
        /// </summary>
        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                DIFunctionCurrentMeasureConfig config = CreateDIFunctionCurrentMeasureConfig(new List<int>() { MULTIMETER_CURR_CHANNEL_NAME }, gear);
                if (_IsUseSecondaryBox)
                {
                    config = CreateDIFunctionCurrentMeasureConfig(new List<int>() { CurrentChannel }, gear);
                }
                iResponse ir = _DeviceCommInstance.SetMeasureConfig(config);
                return ir.IsCorrect;
            }
        }

        /// <summary>
        /// Same pattern as ChangeToMeasure_A: channel 101 by default, or CurrentChannel in
        /// secondary-box mode. Both built configs record their channel's unit.
        /// </summary>
        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                DIFunctionVoltageMeasureConfig config = CreateDIFunctionVoltageChannelConfig(new List<int>() { MULTIMETER_CHANNEL_INDEX }, gear);
                if (_IsUseSecondaryBox)
                {
                    config = CreateDIFunctionVoltageChannelConfig(new List<int>() { CurrentChannel }, gear);
                }
                iResponse ir = _DeviceCommInstance.SetMeasureConfig(config);
                return ir.IsCorrect;
            }
        }

        /// <summary>
        /// Switch sensing is a 2-wire resistance measurement on channel 101. A SwitchMeasuringGear
        /// matches none of the resistance gears in CreateDIFunctionResistanceMeasureConfig, so the
        /// range becomes Auto.
        /// </summary>
        protected override bool ChangeToMeasure_Switch(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                DIFunctionResistanceMeasureConfig config = CreateDIFunctionResistanceMeasureConfig(new List<int>() { MULTIMETER_CHANNEL_INDEX }, gear, RTDWireType.Wire2.Value);
                iResponse ir = _DeviceCommInstance.SetMeasureConfig(config);
                return ir.IsCorrect;
            }
        }

        /// <summary>
        /// The voltage, resistance and current getters all share GetMeasureValueInner. The quantity
        /// type therefore comes from the unit the instrument reports, not from which getter was
        /// called.
        /// </summary>
        protected override PhysicalQuantity GetMeasureValue_V()
        {
            return GetMeasureValueInner();
        }

        protected override PhysicalQuantity GetMeasureValue_OHM()
        {
            return GetMeasureValueInner();
        }

        protected override PhysicalQuantity GetMeasureValue_A()
        {
            return GetMeasureValueInner();
        }

        /// <summary>
        /// Derives an on/off state from one resistance reading and folds it into the shared
        /// _SwitchValue history.
        /// </summary>
        protected override SwitchValue GetMeasureValue_Switch()
        {
            lock (_lock)
            {
                //获取电阻值
                SwitchStatus status;
                var resistance = GetMeasureValue_OHM();
                // A failed or empty reading counts as Off rather than raising an error.
                if (resistance == null || resistance.IsEmpty())
                {
                    status = SwitchStatus.Off;
                }
                else
                {
                    // Anything within -10 to 10 Ω is treated as a closed contact. For example, 0.4
                    // Ω gives On and 2 kΩ gives Off.
                    ResistanceRange range = new ResistanceRange(-10, 10, ResistanceUnit.Ohm);
                    status = range.Contains(resistance) ? SwitchStatus.On : SwitchStatus.Off;
                }
                if (_SwitchValue == null)
                    _SwitchValue = new SwitchValue();

                // On the first reading after a clear, Status2 is Unknown, and both slots take the
                // new state. Later, only a change shifts the history. For example, On, On, Off
                // leaves Status1 = On and Status2 = Off.
                if (_SwitchValue.Status2 == SwitchStatus.Unknown)
                    _SwitchValue.Status1 = _SwitchValue.Status2 = status;
                else
                {
                    if (status != _SwitchValue.Status2)
                    {
                        _SwitchValue.Status1 = _SwitchValue.Status2;
                        _SwitchValue.Status2 = status;
                    }
                }

                // CurrentStatus always holds the latest reading, even when the history slots did
                // not move.
                _SwitchValue.CurrentStatus = status;

                return _SwitchValue;
            }
            
        }
        #endregion

        #region ISolutionDevice

        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get
            {
                return _ISubDevices;
            }
            set
            {
                _ISubDevices = value;
            }
        }

        ISolutionDevice ISolutionDevice.HostDevice
        {
            get
            {
                return _HostDevice;
            }
            set
            {
                _HostDevice = value;
            }
        }

        /// <summary>
        /// Forwards to the connection object, so it requires Open to have run.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        string ISolutionDevice.DeviceID
        {
            // Fixed identifier. The instrument is not queried.
            get { return "DAQ970A"; }
        }

        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("DAQ970A");
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get
            {
                return _DeviceInfo;
            }
            set
            {
                _DeviceInfo = value;
            }
        }

        /// <summary>
        /// The error reporting is constant: HasError is always false, and ErrorMsgList returns a
        /// new empty collection on each access.
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get { return new DeviceErrorMessageCollection(1) { }; }
        }

        /// <summary>
        /// Returns the serial number reported by the instrument.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetSN();
            }
        }

        /// <summary>
        /// Returns the instrument's type string, or an empty string when the query fails.
        /// </summary>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                iResponse<string> ir = _DeviceCommInstance.GetDeviceType();
                if (ir.IsCorrect)
                {
                    return ir.Result;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Returns the instrument's version string, or an empty string when the query fails.
        /// </summary>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                iResponse<string> ir = _DeviceCommInstance.GetVersion();
                if (ir.IsCorrect)
                {
                    return ir.Result;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Resets the remembered gear and applies the requested rate, then sets the instrument's
        /// reading format. The result is true only when that format command succeeds.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            _PresentMeasuringGear = PluseMeasuringGear.AutoRange;
            // Unknown leaves the present rate as it is. Medium is mapped to MediumUnableFilter
            // because _MyRates does not list Medium. The rate only changes the NPLC of configs
            // built afterwards; nothing is sent here.
            if (argument.MultimeterRate != DataAcquisitionRate.Unknown)
            {
                if (argument.MultimeterRate == DataAcquisitionRate.Medium)
                    (this as IDataAcquisitionRate).SetPresentRate(DataAcquisitionRate.MediumUnableFilter);
                else
                    (this as IDataAcquisitionRate).SetPresentRate(argument.MultimeterRate);
            }
            // Unlike most members, this call runs outside _lock.
            var result = _DeviceCommInstance.FormatReading();
            if (result == null || !result.IsCorrect)
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// When the device is offline or was never opened, this does nothing and reports success.
        /// Locking maps to OpenCloseState.Close and unlocking to Open.
        /// </summary>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                {
                    iResponse ir = _DeviceCommInstance.SetKeyboardState(isLock ? OpenCloseState.Close : OpenCloseState.Open);
                    if (ir.IsCorrect)
                    {
                        return true;
                    }
                    else
                        return false;
                }
                return true;
            }
        }

        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        /// <summary>
        /// Returns true only when the instrument confirms the reset command.
        /// </summary>
        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                iResponse ir = _DeviceCommInstance.Reset();
                if (ir.IsCorrect)
                {
                    return true;
                }
                else
                    return false;
            }
        }
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }
        /// <summary>
        /// Default of 300. The value is only stored and returned here.
        /// </summary>
        private int _SyncReceiveInterval = 300;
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
        bool ISolutionDevice.IsVirtualed { get { return false; } }

        /// <summary>
        /// Network is the only communication mode offered, and it is also the default.
        /// </summary>
        private ObservableCollection<Cal2.Device.Communications.CommunicationMode> _commModes = new ObservableCollection<Cal2.Device.Communications.CommunicationMode>() { Cal2.Device.Communications.CommunicationMode.Network };
        ObservableCollection<Cal2.Device.Communications.CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        Cal2.Device.Communications.CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return Cal2.Device.Communications.CommunicationMode.Network; }
        }

        /// <summary>
        /// Only the Network mode builds settings, using a 2500 timeout and up to 4 connect retries.
        /// Any other mode leaves the existing settings untouched.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(Cal2.Device.Communications.CommunicationConfiguration config)
        {
            try
            {
                if (config.CommunicationMode == Cal2.Device.Communications.CommunicationMode.Network)
                {
                    // IPAddress.Parse and int.Parse throw on malformed text. The catch below logs
                    // the error and leaves CommSettings unchanged, so a later Open throws
                    // MissingCommSettingException if nothing was set before.
                    SocketCommSettings socketSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                    socketSettings.MaxConnectRetryCount = 4;
                    ISolutionDeviceInterface.CommSettings = socketSettings;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }


        /// <summary>
        /// These three checks return fixed answers: every test requirement is met, every type
        /// matches, and the device never acts as a host.
        /// </summary>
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

        #region IDevice
        /// <summary>
        /// Starts at 0xFF. SetDeviceAddress overwrites it even though SupportDeviceAddress reports
        /// false.
        /// </summary>
        private int _DeviceAddress = 0xFF;//255
        int IDevice.DeviceAddress
        {
            get { return _DeviceAddress; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            _DeviceAddress = deviceAddress;
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return true; }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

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
        /// False before Open, otherwise the connection's own Connected state.
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                if (_DeviceCommInstance == null)
                    return false;
                else
                    return _DeviceCommInstance.Connected;
            }
        }
        /// <summary>
        /// Both get and set forward to the connection object, so they require Open to have run.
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
        /// Opens a fresh connection from the stored settings. It throws when no settings exist; any
        /// other failure is logged and returns false.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
			{
				throw new MissingCommSettingException("please set communication parameter before connecting");
			}

            try
            {
                // Closes an existing live connection before it is replaced, so the socket is not
                // left open.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                _DeviceCommInstance = new Selbera.Comm.Device.DAQ970A(ISolutionDeviceInterface.CommSettings);
                // Each command is retried twice by the connection object.
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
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
        /// Safe to call before Open; it does nothing while no connection exists.
        /// </summary>
        void IDevice.Close()
        {
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.Close();
        }

        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        /// <summary>
        /// Sets the flag before subscribing, so the first event is not dropped by the
        /// IsASyncReceived check in the handler.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        /// <summary>
        /// Returns at once unless the device is enabled, registered and not already handling an
        /// event. The finally block clears the busy flag even if an exception is logged.
        /// </summary>
        void CommInstance_DataReceived()
        {
            if (!ISolutionDeviceInterface.Enabled)
                return;
            if (!ISolutionDeviceInterface.IsASyncReceived)
                return;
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
                _IsHandlingAsyncMessage = false;
            }
        }

        /// <summary>
        /// Unsubscribes before clearing the flag, which mirrors the order of registration.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes the connection's underlying comm object. This requires Open to have created
        /// _DeviceCommInstance.
        /// </summary>
        void IDisposable.Dispose()
        {
            _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        #region IMultimeterWithMultiChannel
        bool IMultimeterWithMultiChannel.SetMultimeterChanne1()
        {
            return SetMultimeterChanne1();
        }

        /// <summary>
        /// Scans channel 101 first and fails early if that scan fails. The config sent afterwards
        /// is built for channelInfo.ChannelNumber and chosen by its measuring item, as in
        /// CreateChannelConfig.
        /// </summary>
        bool IMultimeterWithMultiChannel.SetMeasureGearByChannelInfo(DataAcquisitionChannelInfoBase channelInfo)
        {
            if (!SetMultimeterChanne1())
                return false;
            var config = CreateChannelConfig(channelInfo);
            iResponse ir = _DeviceCommInstance.SetMeasureConfig(config);
            return ir.IsCorrect;
        }

        /// <summary>
        /// Decides whether two channel profiles can share one instrument setting. Both null counts
        /// as equal, one null as different, and different measuring items as different.
        /// </summary>
        bool IMultimeterWithMultiChannel.IsSameMeasureGearByChannelInfo(DataAcquisitionChannelInfoBase channelInfo1, DataAcquisitionChannelInfoBase channelInfo2)
        {
            if (channelInfo1 == null && channelInfo2 == null)
                return true;
            else if (channelInfo1 == null || channelInfo2 == null)
                return false;
            else if (channelInfo1.MeasuringItem != channelInfo2.MeasuringItem)
                return false;
            else
            {
                // For RTDs, the compared gears are derived from each sensor's maximum resistance
                // through GetResistanceGear, not taken from channelInfo.Gear. Two sensors topping
                // out at 100 Ω and 350 Ω therefore differ: R100ohm against R1Kohm.
                if (channelInfo1.MeasuringItem is RTDMeasuringGear)
                {
                    if (!(channelInfo1.RTDWireType == channelInfo2.RTDWireType))
                        return false;
                    var gear1 = GetResistanceGear(channelInfo1);
                    var gear2 = GetResistanceGear(channelInfo2);
                    if (!(gear1 == gear2))
                        return false;
                }
                else if (channelInfo1.MeasuringItem is ThermistorMeasuringGear || channelInfo1.MeasuringItem is ResistanceMeasuringGear)
                {
                    if (channelInfo1.Gear != channelInfo2.Gear)
                        return false;
                    if (!(channelInfo1.RTDWireType == channelInfo2.RTDWireType))
                        return false;
                }
                else if (channelInfo1.MeasuringItem is CurrentMeasuringGear || channelInfo1.MeasuringItem is VoltageMeasuringGear)
                {
                    if (channelInfo1.Gear != channelInfo2.Gear)
                        return false;
                }
                // Other items, such as thermocouple or switch, match as soon as their measuring
                // items are equal.
                return true;
            }
        }
        #endregion

        #region IMultimeter

        /// <summary>
        /// Reports the gear from the last successful SetMeasureGear, or the initial gear set by
        /// InitializeDevice.
        /// </summary>
        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get { return _PresentMeasuringGear; }
        }

        /// <summary>
        /// Exposes the fixed gear list filled in the constructor.
        /// </summary>
        public List<MeasuringGearBase> SupportMeasureingGearList
        {
            get { return _SupportMeasureingGearList; }
        }

        /// <summary>
        /// The one-argument form always uses 4-wire resistance.
        /// </summary>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear)
        {
            return (this as IMultimeter).SetMeasureGear(gear, RTDWireType.Wire4);
        }

        /// <summary>
        /// Selects the fixed meter channel when needed, then applies the gear through the matching
        /// ChangeToMeasure_ method. A gear of any other type returns false, even though the channel
        /// scan may already have happened.
        /// </summary>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
        {
            // Outside secondary-box mode, every gear change first moves to channel 101, or to
            // channel 122 for current.
            if (!_IsUseSecondaryBox)
            {
                if (!(gear is CurrentMeasuringGear ? SetMultimeterChannel(MULTIMETER_CURR_CHANNEL_NAME) : SetMultimeterChanne1()))
                    return false;
            }
            bool result = false;
            if (gear is CurrentMeasuringGear)
            {
                result = ChangeToMeasure_A(gear);
            }
            else if (gear is VoltageMeasuringGear)
            {
                result = ChangeToMeasure_V(gear);
            }
            else if (gear is ResistanceMeasuringGear)
            {
                result = ChangeToMeasure_OHM(gear, wire);
            }
            else if (gear is SwitchMeasuringGear)
            {
                result = ChangeToMeasure_Switch(gear);
            }
            // The remembered gear changes only when the instrument accepted the config, so a
            // failed change leaves the previous gear in effect for reads.
            if (result)
                _PresentMeasuringGear = gear;
            return result;
        }

        /// <summary>
        /// Creates the history object on first use or clears the existing one. It always returns
        /// true.
        /// </summary>
        bool IMultimeter.ClearSwitchStatus()
        {
            lock (_lock)
            {
                if (_SwitchValue == null)
                    _SwitchValue = new SwitchValue();
                else
                    _SwitchValue.ClearStatus();
                return true;
            }
        }

        /// <summary>
        /// Chooses a getter by the remembered gear. Any other gear, such as a switch gear or the
        /// initial pulse gear, still reads through GetMeasureValueInner.
        /// </summary>
        PhysicalQuantity IMultimeter.GetMeasurementValue()
        {
            lock (_lock)
            {
                if (_PresentMeasuringGear is CurrentMeasuringGear)
                {
                    return GetMeasureValue_A();
                }
                else if (_PresentMeasuringGear is ResistanceMeasuringGear)
                {
                    return GetMeasureValue_OHM();
                }
                else if (_PresentMeasuringGear is VoltageMeasuringGear)
                {
                    return GetMeasureValue_V();
                }
                return GetMeasureValueInner();
            }
        }

        /// <summary>
        /// Takes _lock, then GetMeasureValue_Switch takes it again re-entrantly and reads
        /// resistance through GetMeasureValueInner.
        /// </summary>
        SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (_lock)
            {
                return GetMeasureValue_Switch();
            }
        }
        #endregion

        #region IPressureSwitchOfChannelCount & IPressureSwitchOfSetChannel & ITestPressureSwitchOfBELLEMEX
        /// <summary>
        /// Fixed value reported for the channel count.
        /// </summary>
        int IPressureSwitchOfChannelCount.ChannelCount
        {
            get { return 9; }
        }

        bool IPressureSwitchOfChannelCount.IsAutoGetChannelCount
        {
            get { return true; }
        }

        private List<DataAcquisitionChannelInfo> _Channels;
        /// <summary>
        /// Built lazily from the installed modules and cached after the first successful query. If
        /// the query fails or reports no modules, the result is null and the next access queries
        /// again.
        /// </summary>
        List<DataAcquisitionChannelInfo> IPressureSwitchOfChannelCount.Channels
        {
            get
            {
                if (_Channels == null)
                {
                    iResponse<List<DIModuleInfo>> moduleInfo = _DeviceCommInstance.GetModuleInfo();
                    if (moduleInfo != null && moduleInfo.IsCorrect && moduleInfo.Result.Count > 0)
                    {
                        _Channels = new List<DataAcquisitionChannelInfo>();
                        // Channel count per module: 20 for DAQM900A and DAQM902A, 22 for DAQM901A.
                        // Modules of any other category are skipped.
                        int byChannel = 20;
                        foreach (DIModuleInfo module in moduleInfo.Result)
                        {
                            DataAcquisitionBoardInfo boardInfo = new DataAcquisitionBoardInfo();
                            boardInfo.BoardNumber = module.Index;
                            boardInfo.Describtion = module.Describtion;
                            boardInfo.SerialNumber = module.SerialNumber;

                            if (module.Category == ModuleCategory.DAQM900A)//DAQM900A
                            {
                                boardInfo.BoardType = DataAcquisitionBoardType.DAQM900A;
                                byChannel = 20;
                            }
                            else if (module.Category == ModuleCategory.DAQM901A0)//DAQM901A
                            {
                                boardInfo.BoardType = DataAcquisitionBoardType.DAQM901A;
                                byChannel = 22;
                            }
                            else if (module.Category == ModuleCategory.DAQM902A)//DAQM902A
                            {
                                boardInfo.BoardType = DataAcquisitionBoardType.DAQM902A;
                                byChannel = 20;
                            }
                            else
                            {
                                continue;
                            }

                            for (int i = 1; i <= byChannel; i++)
                            {
                                // Channel numbers are the module index times 100 plus the
                                // position. For example, module 2, position 5 gives 205.
                                DataAcquisitionChannelInfo channel = new DataAcquisitionChannelInfo(module.Index * 100 + i);
                                channel.MeasuringCapabilitys = new List<MeasuringGearBase>();
                                channel.BoardInfo = boardInfo;
                                bool IsVoltage;
                                bool IsCurrent;
                                // On a DAQM901A, positions 21 and 22 get only current
                                // capabilities. All other positions get only voltage capabilities.
                                if (boardInfo.BoardType == DataAcquisitionBoardType.DAQM901A && (i == 21 || i == 22))
                                {
                                    IsVoltage = false;
                                    IsCurrent = true;
                                }
                                else
                                {
                                    IsVoltage = true;
                                    IsCurrent = false;
                                }
                                if (IsCurrent)
                                {
                                    AddCurrentMeasuringCapabilitys(channel);
                                }

                                if (IsVoltage)
                                {
                                    AddVoltageMeasuringCapabilitys(channel);
                                }
                                _Channels.Add(channel);
                            }
                        }
                    }
                }
                return _Channels;
            }
        }

        /// <summary>
        /// Enters secondary-box mode before scanning, so the flag is set even when the scan fails.
        /// On success, the scanned channel becomes CurrentChannel and later single-meter configs
        /// target it.
        /// </summary>
        bool IPressureSwitchOfSetChannel.SetChannel(int channel, int board)
        {
            _IsUseSecondaryBox = true;
            iResponse ir = _DeviceCommInstance.Scan(channel);
            if (ir != null && ir.IsCorrect)
            {
                CurrentChannel = channel;
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Configures every listed channel for 2-wire resistance on the 100 Ω range in one command.
        /// It then marks switch sensing ready so GetSwitchValue starts reading.
        /// </summary>
        bool ITestPressureSwitchOfBELLEMEX.SetSwitchMode(List<SwitchConfig> channelConfigs)
        {
            lock (_lock)
            {
                List<int> channels = new List<int>();
                isSwitchInitial = false;
                foreach (var c in channelConfigs)
                {
                    channels.Add(c.ChannelNum);
                }
                var Config = CreateDIFunctionResistanceMeasureConfig(channels, ResistanceMeasuringGear.R100ohm, 2);
                var result = _DeviceCommInstance.SetMeasureConfig(Config);
                isSwitchInitial = true;
                return result.IsCorrect;
            }
        }

        /// <summary>
        /// Scans the channels of the given switch values and reads once. Each reading is matched by
        /// channel number and turned into an on/off state. State changes are recorded together with
        /// the reference pressure at which they happened.
        /// </summary>
        void ITestPressureSwitchOfBELLEMEX.GetSwitchValue(List<SwitchValue> switchValues, Pressure realReferencePressure)
        {
            lock (_lock)
            {
                try
                {
                    // Before SetSwitchMode has run, the call only waits 100 ms and returns,
                    // leaving all switch values unchanged.
                    if (!isSwitchInitial)
                    {
                        Thread.Sleep(100);
                        return;
                    }
                    Thread.Sleep(100);
                    var channelList = switchValues.Select(t => t.ChannelNum).ToList();
                    //使用Scan语句扫描并返回指定的通道测量值
                    var result = _DeviceCommInstance.Scan(channelList);
                    // Readings are fetched only after the scan of the listed channels succeeds. A
                    // failure at either step leaves all switch values unchanged.
                    if (result != null && result.IsCorrect)
                    {
                        var DIReadingsResult = _DeviceCommInstance.GetMeasureValues(1);
                        if (DIReadingsResult != null && DIReadingsResult.IsCorrect)
                        {
                            var DIReadings = DIReadingsResult.Result;
                            foreach (var reading in DIReadings)
                            {
                                foreach (var switchValue in switchValues)
                                {
                                    if (switchValue.ChannelNum == reading.ChannelIndex)
                                    {
                                        // Uses the same -10 to 10 Ω contact threshold as the
                                        // single-meter switch reading.
                                        ResistanceRange range = new ResistanceRange(-10, 10, ResistanceUnit.Ohm);
                                        Resistance resistance = new Resistance(reading.Value, reading.Unit);
                                        SwitchStatus status = range.Contains(resistance) ? SwitchStatus.On : SwitchStatus.Off;
                                        // The first reading only fills CurrentStatus. Status2 and
                                        // the action pressures stay untouched until the first
                                        // change.
                                        if (switchValue.CurrentStatus == SwitchStatus.Unknown)
                                            switchValue.CurrentStatus = status;
                                        else
                                        {
                                            // On a change, the previous transition moves into slot
                                            // 1 and the new one into slot 2. For example, On then
                                            // Off at 3 bar gives Status2 = Off and ActionPressure2
                                            // = 3 bar, while slot 1 takes the old slot 2 values.
                                            if (switchValue.CurrentStatus != status)
                                            {
                                                switchValue.Status1 = switchValue.Status2;
                                                switchValue.ActionPressure1 = switchValue.ActionPressure2;
                                                switchValue.CurrentStatus = switchValue.Status2 = status;
                                                switchValue.ActionPressure2 = realReferencePressure;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch { }
            }
        }

        #endregion

        #region IMultiSwitchOfMeasuringGear
        /// <summary>
        /// Reports true, so callers must call SetMeasuringGear before reading.
        /// </summary>
        bool IMultiSwitchOfMeasuringGear.IsNeedSetMeasuringGear
        {
            get { return true; }
        }
        /// <summary>
        /// Groups the requested channels into current and voltage sets and sends both configs in
        /// one command. It switches to secondary-box mode first, whatever the outcome.
        /// </summary>
        bool IMultiSwitchOfMeasuringGear.SetMeasuringGear(List<MeasuringGearConfig> MeasuringGearConfigs)
        {
            _IsUseSecondaryBox = true;
            List<int> currentChannelLists = new List<int>();
            List<int> voltageChannelLists = new List<int>();

            // A null list is treated as empty.
            foreach (var config in MeasuringGearConfigs ?? new List<MeasuringGearConfig>())
            {
                if (config.MeasuringGear is CurrentMeasuringGear)
                {
                    currentChannelLists.Add(config.ChannelNum);
                }
                else if (config.MeasuringGear is VoltageMeasuringGear)
                {
                    voltageChannelLists.Add(config.ChannelNum);
                }
                else
                {
                    // Any gear other than current or voltage rejects the whole request before
                    // anything is sent to the instrument.
                    return false;
                }
            }
            DIFunctionCurrentMeasureConfig config1 = null;
            DIFunctionVoltageMeasureConfig config2 = null;
            List<DIFunctionMeasureConfigBase> Config = new List<DIFunctionMeasureConfigBase>();

            // The requested ranges are not used: current channels always get I100mA and voltage
            // channels always get U10V.
            if (currentChannelLists.Count != 0)
            {
                config1 = CreateDIFunctionCurrentMeasureConfig(currentChannelLists, CurrentMeasuringGear.I100mA);
                Config.Add(config1);
            }
            if (voltageChannelLists.Count != 0)
            {
                config2 = CreateDIFunctionVoltageChannelConfig(voltageChannelLists, VoltageMeasuringGear.U10V);
                Config.Add(config2);
            }
            // When both groups are empty, an empty config list is sent and the instrument's answer
            // decides the result.
            var result = _DeviceCommInstance.SetMeasureConfig(Config);
            return result.IsCorrect;
        }
        #endregion

        #region IGetDataAcquisitionChannelProfile && IReadingMultiChannelData
        /// <summary>
        /// Reports false for FixedChannelProfile, so callers use the profile GetChannelProfile
        /// builds from the installed modules.
        /// </summary>
        bool IGetDataAcquisitionChannelProfile.FixedChannelProfile
        {
            get { return false; }
        }

        /// <summary>
        /// Builds a board and channel tree from the modules the instrument reports. Each channel
        /// gets two sub-channels, and the capabilities are chosen by module category. It returns
        /// null when offline and an empty list when the module query fails.
        /// </summary>
        List<DataAcquisitionBoardInfo> IGetDataAcquisitionChannelProfile.GetChannelProfile()
        {
            List<DataAcquisitionBoardInfo> data = new List<DataAcquisitionBoardInfo>();
            iResponse<List<DIModuleInfo>> relayBoards = null;
            bool fixedClamp = false;
            if (!((IDevice)this).Online)
                return null;
            relayBoards = _DeviceCommInstance.GetModuleInfo();
            if (relayBoards.IsCorrect || fixedClamp)
            {
                List<DIModuleInfo> relayList = relayBoards.Result;
                foreach (DIModuleInfo relay in relayList)
                {
                    DataAcquisitionBoardInfo boardData = new DataAcquisitionBoardInfo();
                    boardData.BoardNumber = relay.Index;
                    boardData.FirewareVersion = relay.Version;
                    boardData.SerialNumber = relay.SerialNumber;
                    boardData.Describtion = relay.Describtion;
                    // Defaults for each module: 10 main channels and 2 sub-channels per channel. A
                    // DAQM901A gets 11 main channels, and any other category except the host entry
                    // keeps these defaults.
                    int channelNumber = 10;
                    byte? maxCJCSubChannelNumber = 2;
                    bool isCurrent = false;
                    if (relay.Category == ModuleCategory.DAQM900A)//DAQM900A
                    {
                        boardData.BoardType = DataAcquisitionBoardType.DAQM900A;
                    }
                    else if (relay.Category == ModuleCategory.DAQM901A0)//DAQM901A
                    {
                        boardData.BoardType = DataAcquisitionBoardType.DAQM901A;
                        channelNumber = 11;
                    }
                    else if (relay.Category == ModuleCategory.DAQM902A)//DAQM902A
                    {
                        boardData.BoardType = DataAcquisitionBoardType.DAQM902A;
                    }
                    else if (relay.Category == ModuleCategory.InformationAboutHost)//主机通道
                    {
                      // The host entry is not a plug-in board and contributes no channels.
                      continue;
                    }

                    for (int chIndex = 1; chIndex <= channelNumber; chIndex++)
                    {
                        // Only position 11 of a DAQM901A is a current channel. Its number is
                        // shifted by 10, so module 1 gives 121 rather than 111.
                        isCurrent = relay.Category == ModuleCategory.DAQM901A0 && chIndex == 11;
                        int channelIndex = isCurrent ? relay.Index * 100 + chIndex + 10 : relay.Index * 100 + chIndex;
                        DataAcquisitionChannelInfo ch = new DataAcquisitionChannelInfo(channelIndex);
                        ch.BoardInfo = boardData;
                        ch.SubChannelInfoList = new ObservableCollection<DataAcquisitionSubChannelInfo>();
                        ch.MeasuringCapabilitys = new List<MeasuringGearBase>();
                        if (isCurrent)
                        {
                            AddCurrentMeasuringCapabilitys(ch);
                            ch.WireCapabilitys = new List<RTDWireType>() { RTDWireType.Wire2, RTDWireType.Wire4 };

                        }
                        else
                        {
                            AddVoltageMeasuringCapabilitys(ch);
                            AddResistanceMeasuringCapabilitys(ch);
                            ch.MeasuringCapabilitys.Add(TCMeasuringGear.AutoRange);
                            ch.HasAutoColdJunctionCompensation = true;
                            if (relay.Category == ModuleCategory.DAQM901A0 || relay.Category == ModuleCategory.DAQM902A)
                            {
                                ch.MeasuringCapabilitys.Add(RTDMeasuringGear.AutoRange);
                                ch.MeasuringCapabilitys.Add(ThermistorMeasuringGear.AutoRange);
                            }
                            ch.MeasuringCapabilitys.Add(SwitchMeasuringGear.AutoRange);
                            ch.WireCapabilitys = new List<RTDWireType>() { RTDWireType.Wire2, RTDWireType.Wire4 };

                        }
                        // Sub-channel loop: with the default of 2, each main channel gets two
                        // sub-channel entries.
                        if (maxCJCSubChannelNumber.HasValue)
                        {
                            for (int sclIndex = 0; sclIndex < maxCJCSubChannelNumber; sclIndex++)
                            {
                                // Voltage-type sub-channels are spaced by 10 from the main
                                // position. For example, module 1, position 3 gives 103 and 113.
                                int subChannelIndex = relay.Index * 100 + sclIndex * 10 + chIndex;
                                DataAcquisitionSubChannelInfo sch = new DataAcquisitionSubChannelInfo(subChannelIndex);
                                if (isCurrent)
                                {
                                    // Current sub-channels instead count on from 20. For module 1
                                    // this gives 121 and 122, and 122 equals
                                    // MULTIMETER_CURR_CHANNEL_NAME.
                                    subChannelIndex = relay.Index * 100 + maxCJCSubChannelNumber.Value * 10 + sclIndex + 1;
                                    sch = new DataAcquisitionSubChannelInfo(subChannelIndex);
                                }
                                sch.ParentChannelInfo = ch;
                                sch.HasAutoColdJunctionCompensation = true;
                                sch.MeasuringCapabilitys = new List<MeasuringGearBase>();
                                if (isCurrent)
                                {
                                    AddCurrentMeasuringCapabilitys(sch);
                                }
                                else
                                {
                                    AddVoltageMeasuringCapabilitys(sch);
                                    AddResistanceMeasuringCapabilitys(sch);
                                    sch.MeasuringCapabilitys.Add(TCMeasuringGear.AutoRange);
                                    sch.HasAutoColdJunctionCompensation = true;
                                    if (relay.Category == ModuleCategory.DAQM901A0||relay.Category==ModuleCategory.DAQM902A)
                                    {
                                        sch.MeasuringCapabilitys.Add(RTDMeasuringGear.AutoRange);
                                        sch.MeasuringCapabilitys.Add(ThermistorMeasuringGear.AutoRange);
                                    }
                                    sch.MeasuringCapabilitys.Add(SwitchMeasuringGear.AutoRange);
                                }
                                // Sub-channels offer only 2-wire connection, while main channels
                                // also offer 4-wire.
                                sch.WireCapabilitys = new List<RTDWireType>() { RTDWireType.Wire2 };
                                ch.SubChannelInfoList.Add(sch);
                            }
                        }
                        boardData.Channels.Add(ch);
                    }
                    // A module reported with index 0 is left out of the result, even after its
                    // channels were built.
                    if (relay.Index!=0)
                        data.Add(boardData);
                }
            }
            return data;
        }

        /// <summary>
        /// Scans the channel and records it as CurrentChannel on success. GetChannelData relies on
        /// this, because the unit conversion looks up CurrentChannel. It returns null on failure.
        /// </summary>
        CommResponse IReadingMultiChannelData.ScanChannel(DataAcquisitionChannelInfoBase channel)
        {
            int channelIndex = channel.ChannelNumber;
            iResponse result = _DeviceCommInstance.Scan(channelIndex);
            if (result != null && result.IsCorrect)
            {
                CurrentChannel = channelIndex;
                return new CommResponse(result);
            }
            return null;
        }
        /// <summary>
        /// Same steps as ScanChannel: the scan is repeated and CurrentChannel is updated again.
        /// </summary>
        CommResponse IReadingMultiChannelData.ReScanChannel(DataAcquisitionChannelInfoBase channel)
        {
            int channelIndex = channel.ChannelNumber;
            iResponse result = _DeviceCommInstance.Scan(channelIndex);
            if (result != null && result.IsCorrect)
            {
                CurrentChannel = channelIndex;
                return new CommResponse(result);
            }
            return null;
        }
        /// <summary>
        /// Sleeps long enough for the requested number of readings. The integer value of the NPLC
        /// member chosen for the rate is used as milliseconds per reading, with the same
        /// rate-to-NPLC mapping as GetNPLC.
        /// </summary>
        void IReadingMultiChannelData.WaitingForDataReady(DataAcquisitionChannelInfoBase channel)
        {
            NPLCType channelRate = NPLCType.R60Hz;
            if (channel.Rate == DataAcquisitionRate.Slow)
            {
                channelRate = NPLCType.R10Hz;
            }
            else if (channel.Rate == DataAcquisitionRate.MediumUnableFilter)
            {
                channelRate = NPLCType.R50Hz;
            }
            int timesaveoff = 0;
            // RTD channels also wait for the compensation interval plus 100 ms per reading: (rate
            // + CompensateInterval + 100) × Times. Other items wait rate × Times.
            if (channel.MeasuringItem is RTDMeasuringGear)
            {
                timesaveoff = ((int)channelRate + channel.CompensateInterval + 100) * channel.Times;
            }
            else
            {
                timesaveoff = (int)channelRate * channel.Times;
            }
            Thread.Sleep(timesaveoff);
        }

        /// <summary>
        /// Reads Times values for the last scanned channel and condenses them into one quantity. It
        /// adds a cold-junction temperature for non-current channels and fills analysis with the
        /// raw command traffic and a text summary. On any failure it returns null, and exceptions
        /// are logged.
        /// </summary>
        DataAcquisitionChannelData IReadingMultiChannelData.GetChannelData(DataAcquisitionChannelInfoBase channel, out DataAcquistionChannelDataAnalysis analysis)
        {
            lock (_lock)
            {
                analysis = new DataAcquistionChannelDataAnalysis();
                try
                {
                    int channelIndex = channel.ChannelNumber;
                    // Expects the sequence ScanChannel, then WaitingForDataReady, then this call,
                    // so the readings belong to the scanned channel.
                    iResponse<DIReading> iresult = _DeviceCommInstance.GetMeasureValue(channel.Times);
                    // The command and response strings are captured even when the read failed, so
                    // analysis still shows the exchange.
                    if (iresult != null && iresult.Content.Count > 0)
                    {
                        analysis.SendContents = iresult.Content.Select(t => t.GetCommandString()).ToList();
                        analysis.ResultContents = iresult.Content.Select(t => t.GetResultString()).ToList();
                    }
                    if (iresult != null && iresult.IsCorrect && iresult.Result != null)
                    {
                        CJCValue CJCValue = null;
                        DIReading Value = iresult.Result;
                        // Current channels skip the cold-junction query, so their CJCTemperature
                        // stays unset and the summary shows dashes.
                        if (!(channel.Gear is CurrentMeasuringGear))
                        {
                            var CJCResult = _DeviceCommInstance.GetCJCTemperature(channelIndex);
                            CJCValue = CJCResult.Result;
                            // For a fixed-CJC channel, the configured value replaces the measured
                            // temperature but keeps the instrument's unit.
                            if (channel.CJCType == Selbera.Comm.Data.Common.CJCType.FixCJC)
                                CJCValue.TemperatureValue = channel.CJCFixedValue;
                        }
                        DataAcquisitionChannelData result = new DataAcquisitionChannelData();
                        result.ChannelInfo = channel;
                        StringBuilder builder = new StringBuilder();
                        builder.AppendLine("Channel: " + Value.ChannelIndex);
                        builder.AppendLine("Values: " + string.Join(",", Value.Values));
                        builder.AppendLine("Unit: " + Value.Unit);
                        if (CJCValue == null)
                        {
                            builder.AppendLine("CJCs: ---");
                            builder.AppendLine("CJCUnit: ---");
                        }
                        else
                        {
                            builder.AppendLine("CJCs: " + CJCValue.TemperatureValue);
                            builder.AppendLine("CJCUnit: ---" + CJCValue.Unit.Display);
                        }
                        analysis.Description = builder.ToString();
                        // Reduces the values by averaging or by the channel's filter. An empty
                        // value list yields NaN, which the next check turns into a null result.
                        double measureValue = GetMeasureValue(result.ChannelInfo, Value.Values);
                        if (double.IsNaN(measureValue) || double.IsInfinity(measureValue))
                        {
                            return null;
                        }
                        PhysicalQuantity pq = PhysicalQuantity.CreateRightInstance(measureValue, Value.Unit);
                        // Converts to the unit recorded for CurrentChannel, which matches this
                        // reading only when ScanChannel selected this channel.
                        pq = ToChannelUnit(pq);
                        result.ChannelData = pq;
                        if (CJCValue != null)
                        {
                            result.CJCTemperature = new Cal2.MetrologyBase.Temperatures.Temperature(CJCValue.TemperatureValue, CJCValue.Unit);
                        }
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                return null;
            }
        }

        /// <summary>
        /// Reads the channel as resistance and reduces it to a pass/fail Switch, true only for a
        /// resistance within -10 to 10 Ω.
        /// </summary>
        DataAcquisitionChannelData IReadingMultiChannelData.GetSwitchChannelData(DataAcquisitionChannelInfoBase channel)
        {
            lock (_lock)
            {
                DataAcquisitionChannelData result = new DataAcquisitionChannelData() { ChannelInfo = channel };
                DataAcquistionChannelDataAnalysis analysis = new DataAcquistionChannelDataAnalysis();
                int i = 0;
                DataAcquisitionChannelData data = null;
                // Tries at most three reads. With i = 0, 1 and 2, the loop stops once ++i reaches
                // 3. A 100 ms pause follows each failed read, including the last.
                do
                {
                    data = (this as IReadingMultiChannelData).GetChannelData(channel, out analysis);
                    if (data == null)
                        Thread.Sleep(100);
                } while (data == null && ++i < 3);
                bool successed = false;
                if (data != null)
                {
                    var value = data.ChannelData;
                    // A reading that is not a Resistance, or no reading at all, gives false.
                    if (value is Resistance)
                    {
                        ResistanceRange range = new ResistanceRange(-10, 10, ResistanceUnit.Ohm);
                        successed = range.Contains((Resistance)value);
                    }
                }
                result.ChannelData = new Cal2.MetrologyBase.Electricity.Switch.Switch(successed);
                return result;
            }
        }

        /// <summary>
        /// Returns NaN for no values, the plain mean when filtering is off, and otherwise the value
        /// from a DataFilter configured with the channel's count, method and extreme-value
        /// exclusion.
        /// </summary>
        private double GetMeasureValue(DataAcquisitionChannelInfoBase channel, List<double> values)
        {
            if (values == null || values.Count == 0)
                return double.NaN;
            if (channel.DataFilterMethod == DataCollectorFilteringMethod.None)
            {
                return values.Average();
            }
            else
            {
                DataFilter filter = new DataFilter(channel.Times, channel.DataFilterMethod, channel.LeaveOutExtremums);
                filter.AddRange(values.ToArray());
                return filter.GetValue();
            }
        }
        /// <summary>
        /// Builds a config per channel and sends them all in one command. Channels whose measuring
        /// item has no config are skipped without failing the whole profile.
        /// </summary>
        bool ISetDataAcquisitionChannelProfile.SetChannelProfile(List<DataAcquisitionChannelInfoBase> boardProfile, bool isCloseOtherChannel)
        {
            List<DIFunctionMeasureConfigBase> Config = new List<DIFunctionMeasureConfigBase>();
            foreach (var channel in boardProfile)
            {
                var c = CreateChannelConfig(channel);
                if (c == null)
                    continue;
                Config.Add(c);
            }
            var result = _DeviceCommInstance.SetMeasureConfig(Config);
            return result.IsCorrect;
        }

        /// <summary>
        /// Reports true, so callers should lock the device while a profile is being applied.
        /// </summary>
        bool ISetDataAcquisitionChannelProfile.IsNeedLockDevice
        {
            get {  return true; }
        }
        #endregion

        #region IDataAcquisitionRate

        /// <summary>
        /// Rates offered to callers. Medium is absent, which is why InitializeDevice maps it to
        /// MediumUnableFilter.
        /// </summary>
        List<DataAcquisitionRate> _MyRates = new List<DataAcquisitionRate>()
        {
             DataAcquisitionRate.Fast,
             DataAcquisitionRate.MediumUnableFilter,
             DataAcquisitionRate.Slow,
        };
        List<DataAcquisitionRate> IDataAcquisitionRate.ConfigurableRates
        {
            get { return _MyRates; }
        }

        /// <summary>
        /// MediumUnableFilter until a rate is set, which gives NPLCType.R50Hz configs and a 500 ms
        /// integration time.
        /// </summary>
        private DataAcquisitionRate _PresentRate = DataAcquisitionRate.MediumUnableFilter;

        DataAcquisitionRate IDataAcquisitionRate.PresentDataAcquisitionRate
        {
            get { return _PresentRate; }
        }

        /// <summary>
        /// Only stores the rate. Configs sent earlier keep their NPLC until they are rebuilt.
        /// </summary>
        void IDataAcquisitionRate.SetPresentRate(DataAcquisitionRate rate)
        {
            _PresentRate = rate;
        }

        /// <summary>
        /// Slow gives 1000 ms, MediumUnableFilter 500 ms, and any other rate 100 ms.
        /// GetMeasureValueInner uses this to settle after a channel switch.
        /// </summary>
        int IDataAcquisitionRate.GetIntegrationTimeMilliseconds()
        {
            if (_PresentRate == DataAcquisitionRate.Slow)
            {
                return 1000;
            }
            else if (_PresentRate == DataAcquisitionRate.MediumUnableFilter)
            {
                return 500;
            }
            else
            {
                return 100;
            }
        }
        #endregion

        /// <summary>
        /// Range display for this device is described through IMultiChannelTemperatureCollector.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IMultiChannelTemperatureCollector); }
        }

        #region ICurrentCommutation
        /// <summary>
        /// Commutation is reported as hardware-based. There is no command support, and both
        /// CurrentCommunicate overloads return false.
        /// </summary>
        bool ICurrentCommutation.HardwareCurrentCommutation { get { return true; } }
        /// <summary>
        /// 设置开始人工电流换相的默认延时，单位ms
        /// </summary>
        ushort ICurrentCommutation.DefaultDelayOfCurrentCommutation { get { return 0; } }

        bool ICurrentCommutation.IsSupportCurrentCommutationCommand { get { return false; } }
        public DirectionOfCurrent CurrentDirection
        {
            get { return (DirectionOfCurrent)(-1); }
        }
        bool ICurrentCommutation.CurrentCommunicate()
        {
            return false;
        }

        bool ICurrentCommutation.CurrentCommunicate(DirectionOfCurrent direction)
        {
            return false;
        }
        bool ICurrentCommutation.IsCompatibleWithSpecifiedMultimeter(ISolutionDevice multimeter)
        {
            return false;
        }
        #endregion

        #endregion


        #region Private Methods

        /// <summary>
        /// Selects channel 101. The name ends in the digit 1, not a letter.
        /// </summary>
        private bool SetMultimeterChanne1()
        {
            return SetMultimeterChannel(MULTIMETER_CHANNEL_INDEX);
        }
        /// <summary>
        /// Scans the channel only when it is not already selected, and caches it as CurrentChannel
        /// on success. It returns false when the scan fails or returns nothing.
        /// </summary>
        private bool SetMultimeterChannel(int channel)
        {
            lock (_lock)
            {
                // Skips the scan when the channel is already selected, because a repeat scan only
                // costs time.
                if (CurrentChannel != channel)
                {
                    //在执行操作之前，我们需要先看下当前是否已经是通道1；不是的话才设置
                    iResponse result = _DeviceCommInstance.Scan(channel);
                    if (result != null && result.IsCorrect)
                    {
                        CurrentChannel = channel;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        /// <summary>
        /// Maps a channel profile to one instrument config, or null for measuring items it does not
        /// handle.
        /// </summary>
        private DIFunctionMeasureConfigBase CreateChannelConfig(DataAcquisitionChannelInfoBase channel)
        {
            int channelIndex = channel.ChannelNumber;
            // Thermocouple channels are measured as raw voltage on the 100 mV range.
            if (channel.MeasuringItem is TCMeasuringGear)
            {
                return CreateDIFunctionVoltageChannelConfig(new List<int>() { channelIndex }, VoltageMeasuringGear.U100mV);
            }
            else if (channel.MeasuringItem is RTDMeasuringGear || channel.MeasuringItem is ThermistorMeasuringGear)
            {
                // RTD and thermistor channels use the channel's own gear and wire type here, not
                // the range derived by GetResistanceGear.
                return CreateDIFunctionResistanceMeasureConfig(new List<int>() { channelIndex }, channel.Gear, channel.RTDWireType);
            }
            else if (channel.MeasuringItem is CurrentMeasuringGear)
            {
                return CreateDIFunctionCurrentMeasureConfig(new List<int>() { channelIndex }, channel.Gear);
            }
            else if (channel.MeasuringItem is VoltageMeasuringGear)
            {
                return CreateDIFunctionVoltageChannelConfig(new List<int>() { channelIndex }, channel.Gear);
            }
            else if (channel.MeasuringItem is ResistanceMeasuringGear || channel.MeasuringItem is SwitchMeasuringGear)
            {
                return CreateDIFunctionResistanceMeasureConfig(new List<int>() { channelIndex }, channel.Gear, channel.RTDWireType);
            }
            return null;
        }
        /// <summary>
        /// Reads one value, first returning to the fixed meter channel outside secondary-box mode.
        /// It returns PhysicalQuantity.Empty when the channel switch or the read fails, or when the
        /// value is NaN, infinite or without a unit.
        /// </summary>
        private PhysicalQuantity GetMeasureValueInner()
        {
            lock (_lock)
            {
                if (!_IsUseSecondaryBox)
                {
                    // After switching back to channel 101 (or 122 for current), the read waits
                    // one integration time plus 500 ms. For example, Slow waits 1000 + 500 =
                    // 1500 ms before the first reading.
                    int multimeterChannel = _PresentMeasuringGear is CurrentMeasuringGear ? MULTIMETER_CURR_CHANNEL_NAME : MULTIMETER_CHANNEL_INDEX;
                    if (CurrentChannel != multimeterChannel)
                    {
                        if (!SetMultimeterChannel(multimeterChannel))
                            return PhysicalQuantity.Empty;
                        int times = (this as IDataAcquisitionRate).GetIntegrationTimeMilliseconds();
                        Thread.Sleep(times + 500);
                    }
                }
                // Reads exactly one value, with no averaging.
                iResponse<DIReading> iresult = _DeviceCommInstance.GetMeasureValue(1);
                if (iresult.IsCorrect && iresult.Result != null)
                {
                    DIReading diReading = iresult.Result;
                    double value1 = diReading.Value;
                    // The quantity type, for example voltage or resistance, comes from the unit
                    // the instrument reports, and is then converted to the unit recorded for
                    // CurrentChannel.
                    if (!double.IsNaN(value1) && !double.IsInfinity(value1) && !diReading.Unit.IsEmpty())
                    {
                        PhysicalQuantity pq = PhysicalQuantity.CreateRightInstance(value1, diReading.Unit);
                        return ToChannelUnit(pq);
                    }
                }
                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// Current capabilities run from AutoRange up to 1 A. Note that
        /// CreateDIFunctionCurrentMeasureConfig sends I1A as Auto.
        /// </summary>
        private void AddCurrentMeasuringCapabilitys(DataAcquisitionChannelInfoBase channelInfo)
        {
            channelInfo.MeasuringCapabilitys.Add(CurrentMeasuringGear.AutoRange);
            channelInfo.MeasuringCapabilitys.Add(CurrentMeasuringGear.I100uA);
            channelInfo.MeasuringCapabilitys.Add(CurrentMeasuringGear.I1mA);
            channelInfo.MeasuringCapabilitys.Add(CurrentMeasuringGear.I10mA);
            channelInfo.MeasuringCapabilitys.Add(CurrentMeasuringGear.I100mA);
            channelInfo.MeasuringCapabilitys.Add(CurrentMeasuringGear.I1A);
        }

        /// <summary>
        /// Voltage capabilities run up to 100 V, and each of them has its own range in
        /// CreateDIFunctionVoltageChannelConfig.
        /// </summary>
        private void AddVoltageMeasuringCapabilitys(DataAcquisitionChannelInfoBase channelInfo)
        {
            channelInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.AutoRange);
            channelInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.U100mV);
            channelInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.U1V);
            channelInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.U10V);
            channelInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.U100V);
        }

        /// <summary>
        /// Resistance capabilities run from AutoRange up to 100 MΩ, and each has a matching
        /// instrument range.
        /// </summary>
        private void AddResistanceMeasuringCapabilitys(DataAcquisitionChannelInfoBase channelInfo)
        {
            channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.AutoRange);
            channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R100ohm);
            channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R1Kohm);
            channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R10Kohm);
            channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R100Kohm);
            channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R1Mohm);
            channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R10Mohm);
            channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R100Mohm);
        }

        /// <summary>
        /// Builds a resistance config for the given channels, with the NPLC taken from the present
        /// rate and the unit recorded per channel.
        /// </summary>
        private DIFunctionResistanceMeasureConfig CreateDIFunctionResistanceMeasureConfig(List<int> channels, Cal2.Device.Base.Multimeters.MeasuringGearBase gear, byte wireType)
        {
            DIFunctionResistanceMeasureConfig config = new DIFunctionResistanceMeasureConfig();
            config.AddChannel(channels);
            config.NPLC = GetNPLC();
            // Wire2 selects the 2-wire function. Any other wire type selects the function marked
            // 4-wire.
            if (wireType == RTDWireType.Wire2.Value)
                config.Function = Function.ResistanceM2;//Wires=2w
            else
                config.Function = Function.ResistanceM3;//Wires=4w
            // Gears without a matching range, such as AutoRange or switch and RTD gears, fall
            // through to Auto.
            if (gear == ResistanceMeasuringGear.R100ohm)
                config.Range = ResistanceGear.R100ohm;
            else if (gear == ResistanceMeasuringGear.R1Kohm)
                config.Range = ResistanceGear.R1Kohm;
            else if (gear == ResistanceMeasuringGear.R10Kohm)
                config.Range = ResistanceGear.R10Kohm;
            else if (gear == ResistanceMeasuringGear.R100Kohm)
                config.Range = ResistanceGear.R100Kohm;
            else if (gear == ResistanceMeasuringGear.R1Mohm)
                config.Range = ResistanceGear.R1Mohm;
            else if (gear == ResistanceMeasuringGear.R10Mohm)
                config.Range = ResistanceGear.R10Mohm;
            else if (gear == ResistanceMeasuringGear.R100Mohm)
                config.Range = ResistanceGear.R100Mohm;
            else
                config.Range = ResistanceGear.Auto;
            // Every config builder records units whether or not the config is later sent, so
            // building alone changes later unit conversions.
            SetChannelUnitDictionary(config);
            return config;
        }

        /// <summary>
        /// Maps current gears to instrument ranges. AutoRange, I1A and any non-current gear become
        /// Auto.
        /// </summary>
        private DIFunctionCurrentMeasureConfig CreateDIFunctionCurrentMeasureConfig(List<int> channels, Cal2.Device.Base.Multimeters.MeasuringGearBase gear)
        {
            DIFunctionCurrentMeasureConfig config = new DIFunctionCurrentMeasureConfig();
            config.AddChannel(channels);
            config.NPLC = GetNPLC();
            if (gear == CurrentMeasuringGear.I100uA)
                config.Range = CurrentGear.I100uA;
            else if (gear == CurrentMeasuringGear.I1mA)
                config.Range = CurrentGear.I1mA;
            else if (gear == CurrentMeasuringGear.I10mA)
                config.Range = CurrentGear.I10mA;
            else if (gear == CurrentMeasuringGear.I100mA)
                config.Range = CurrentGear.I100mA;
            else
                config.Range = CurrentGear.Auto;
            SetChannelUnitDictionary(config);
            return config;
        }

        /// <summary>
        /// Maps voltage gears to instrument ranges. AutoRange, U50V and any non-voltage gear become
        /// Auto.
        /// </summary>
        private DIFunctionVoltageMeasureConfig CreateDIFunctionVoltageChannelConfig(List<int> channels, Cal2.Device.Base.Multimeters.MeasuringGearBase gear)
        {
            DIFunctionVoltageMeasureConfig config = new DIFunctionVoltageMeasureConfig();
            config.AddChannel(channels);
            config.NPLC = GetNPLC();
            if (gear == VoltageMeasuringGear.U100mV)
                config.Range = VoltageGear.U100mV;
            else if (gear == VoltageMeasuringGear.U1V)
                config.Range = VoltageGear.U1V;
            else if (gear == VoltageMeasuringGear.U10V)
                config.Range = VoltageGear.U10V;
            else if (gear == VoltageMeasuringGear.U100V)
                config.Range = VoltageGear.U100V;
            else
                config.Range = VoltageGear.Auto;
            SetChannelUnitDictionary(config);
            return config;
        }

        /// <summary>
        /// MediumUnableFilter gives R50Hz, Slow gives R10Hz, and Fast or any other rate gives
        /// R60Hz.
        /// </summary>
        private NPLCType GetNPLC()
        {
            DataAcquisitionRate rate = (this as IDataAcquisitionRate).PresentDataAcquisitionRate;
            if (rate == DataAcquisitionRate.MediumUnableFilter)
            {
                return NPLCType.R50Hz;
            }
            else if (rate == DataAcquisitionRate.Slow)
            {
                return NPLCType.R10Hz;
            }
            else
            {
                return NPLCType.R60Hz;
            }
        }

        /// <summary>
        /// Picks a resistance range from the channel sensor's maximum resistance. Without a
        /// recognised sensor, it assumes 400, which gives R1Kohm.
        /// </summary>
        private ResistanceGear GetResistanceGear(DataAcquisitionChannelInfoBase channel)
        {
            double MaxEValue = 400;
            if (channel.Instrument is TemperatureSensorInfo)
            {
                MaxEValue = (channel.Instrument as TemperatureSensorInfo).GetRTDSensorMaxEValue();
            }
            else if (channel.Instrument is Cal2.DomainModel.Calibration.UUTInfo.RTDInfo)
            {
                MaxEValue = (channel.Instrument as Cal2.DomainModel.Calibration.UUTInfo.RTDInfo).GetSensorMaxEValue();
            }
            else if (channel.Instrument is Cal2.DomainModel.Calibration.UUTInfo.SPRTInfo)
            {
                MaxEValue = (channel.Instrument as Cal2.DomainModel.Calibration.UUTInfo.SPRTInfo).GetSensorMaxEValue();
            }
            // 100 or less gives R100ohm, up to 400 gives R1Kohm, and anything larger gives
            // R10Kohm. For example, 138.5 gives R1Kohm and 500 gives R10Kohm.
            if (MaxEValue <= 100)
            {
                return ResistanceGear.R100ohm;
            }
            else if (MaxEValue <= 400)
            {
                return ResistanceGear.R1Kohm;
            }
            else
            {
                return ResistanceGear.R10Kohm;
            }
        }

        /// <summary>
        /// Last writer wins: a channel configured again takes the unit of the newest config.
        /// </summary>
        private void SetChannelUnitDictionary(DIFunctionMeasureConfigBase config)
        {
            foreach (var channel in config.Channels)
            {
                if (_ChannelUnitDictionary.ContainsKey(channel))
                {
                    _ChannelUnitDictionary[channel] = config.Unit;
                }
                else
                {
                    _ChannelUnitDictionary.Add(channel, config.Unit);
                }
            }
        }

        /// <summary>
        /// Returns Unit.unknown for channels that no config has named.
        /// </summary>
        private Unit ChannelUnit(int channel)
        {
            if (_ChannelUnitDictionary.ContainsKey(channel))
                return _ChannelUnitDictionary[channel];
            else
                return Unit.unknown;
        }
        /// <summary>
        /// An unknown unit leaves the quantity unchanged. Otherwise the quantity is converted to
        /// the unit recorded for CurrentChannel.
        /// </summary>
        private PhysicalQuantity ToChannelUnit(PhysicalQuantity physicalQuantity)
        {
            Unit unit = ChannelUnit(CurrentChannel);
            if (unit == Unit.unknown)
                return physicalQuantity;
            else
                return physicalQuantity.ToOtherUnit(unit);
        }
        #endregion
    }
}
