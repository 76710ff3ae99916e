/*
 * Adapts a digital pressure module, reached through a CDP communication object, to the
 * application's device interfaces: pressure and range reads, identity queries, link setup, user
 * calibration, fast streaming and barometer calls. Request and response commands go to
 * _DeviceCommInstance under _lock. Streamed data, the frame cache and start and stop of streaming
 * share _lock2. With the async handler registered, the device pushes null-separated text frames
 * that CommInstance_DataReceived parses, raises as events and thins into cachePressures; without
 * it, a background thread polls on a timer. When a host device is set, several calls are forwarded
 * to it or skipped, and InitializeCommunication only chooses CommSettings, while
 * SetFastReadingMode rebuilds the link around a baud change.
 */
namespace Cal2.Device.Solvivia
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections.ObjectModel;
    using System.Threading;
    using Cal2.Device.Base;
    using Cal2.Device.Base.Attributes;
    using Cal2.Device.Interfaces;
    using Cal2.Device.Interfaces.Base;
    using Cal2.Device.Interfaces.Pressure;
    using Cal2.Device.Base.DeviceInfo;
    using Selbera.Comm.Core;
    using Selbera.Comm;
    using Selbera.Comm.Devices;
    using Selbera.Comm.Common.Data;
    using Selbera.Comm.Data.Common;
    using Selbera.Domain.Mechanics;
    using Selbera.Domain;
    using Cal2.MetrologyBase;
    using Cal2.Device.Communications;
    using Cal2.Device.Base.ErrorMessage;
    using System.Globalization;
    using System.Net;
    using Pressure = Cal2.MetrologyBase.Pressure;
    using PressureRange = Cal2.MetrologyBase.PressureRange;
    using PressureUnit = Cal2.MetrologyBase.PressureUnit;
    using Unit = Cal2.MetrologyBase.Unit;
    using UnitConverter = Cal2.MetrologyBase.UnitConverter;
using DPC2Base = Selbera.Comm.Devices.DPC2.DPC2Base;
using PressureCalData = Selbera.Comm.Data.DPGW.PressureCalData;
using ZeroType = Selbera.Comm.Data.ConST976.ZeroType;

    /// <summary>
    /// Every interface member is implemented explicitly, so it is reachable only through an
    /// interface cast. This is why the class calls its own members through ISolutionDeviceInterface
    /// or casts such as ((IDevice)this) rather than directly.
    /// </summary>
    [ConfigurableDevice("4000")]
    public class CDPDevice : DigitalPressureModuleBase, IPressureGauge, ISolutionDevice, IDevice, IDisposable, IMultiPressureRange, IPressureModuleUserCalibration, IFastReadingPressure, Interfaces.IMeasuringCapability, Interfaces.Pressure.IDigitalBarometer, Interfaces.Pressure.IDynamicPressureHighSpeedAcquisitionModule
    {
        #region Fields
        /// <summary>
        /// Holds this same object typed as ISolutionDevice, set in the constructor, so explicitly
        /// implemented members such as CommSettings can be read and written from inside the class.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// Only stored and returned through ISubDevices; nothing else in this class reads it.
        /// </summary>
        private List<ISolutionDevice> _ISubDevices; // 子设备

        /// <summary>
        /// When non-null, channel selection, initialization and keyboard locking go to the host,
        /// streaming start and stop return early in push mode, the address cannot be set, and
        /// HostToRelay borrows the host's CommSettings.
        /// </summary>
        private ISolutionDevice _HostDevice;  // 仪器级联

        /// <summary>
        /// Backing delegate for OnInstrumentComm; both the polling thread and the async frame
        /// parser invoke it with one pressure per call.
        /// </summary>
        private DeviceDataReceivedHandler _OnInstrumentComm;
        /// <summary>
        /// Created by StartPostbackData in polling mode and aborted and cleared by StopDataRecieve
        /// or Dispose; a null value means no poller runs, which is how a second start is avoided.
        /// </summary>
        private Thread SyncDataUploadThread;    // 同步数据采集线程
        /// <summary>
        /// Set by InitializeCommunication, the copy constructor or any caller of
        /// IDevice.CommSettings; SetFastReadingMode changes its Baudrate in place when it is a
        /// serial setting.
        /// </summary>
        private CommSettings _CommSettings;

        /// <summary>
        /// True between RegisterAsyncReceivedHandler and UnRegisiterAsyncReceivedHandler; it
        /// selects device-pushed streaming over the polling thread in StartPostbackData and
        /// StopDataRecieve, and the frame parser returns at once while it is false.
        /// </summary>
        private bool _IsASyncReceived = false;
        /// <summary>
        /// Set while CommInstance_DataReceived parses a buffer, so a nested call returns without
        /// touching MemoryStr or the cache.
        /// </summary>
        private bool _IsHandlingAsyncMessage = false;

        /// <summary>
        /// The setter keeps the value only if it is a CDP; anything else leaves the field null, so
        /// a CDP must be assigned before any device command in this class is used.
        /// </summary>
        public override BaseDevice CommInstance
        {
            get
            {
                return _DeviceCommInstance;
            }
            set
            {
                _DeviceCommInstance = value as CDP;
            }
        }

        private CDP _DeviceCommInstance = null;
        /// <summary>
        /// Starts as a default config, is replaced in the constructor by the one loaded for
        /// "Solvivia", and is replaced again by a config passed to InitializeCommunication in
        /// serial mode.
        /// </summary>
        SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Serialises request and response commands to the module so two callers never interleave
        /// their traffic on the link.
        /// </summary>
        object _lock = new object();
        /// <summary>
        /// Guards the streaming side: start and stop of upload, the frame parser, MemoryStr,
        /// collectIndex, cachePressures and lastTime.
        /// </summary>
        object _lock2 = new object();
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Solvivia");
        
        /// <summary>
        /// Polling period in milliseconds for the background thread; each cycle waits this long and
        /// then adds the time of the read itself.
        /// </summary>
        private int _SyncReceiveInterval = 300;
        /// <summary>
        /// Modes offered for selection; InitializeCommunication also handles USB and Bluetooth,
        /// which are not in this collection.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network, CommunicationMode.HostToRelay };
        /// <summary>
        /// Thinned frames kept for the fast reading getters, which copy and clear the list under
        /// _lock2 so each frame is handed out once.
        /// </summary>
        private List<Pressure> cachePressures = new List<Pressure>();
        /// <summary>
        /// Text after the last null separator of the previous read; it is put in front of the next
        /// read so a frame split across two reads is rebuilt.
        /// </summary>
        private string MemoryStr = string.Empty;
        /// <summary>
        /// Counts valid frames since the last one was cached; it is reset only in the thinning step
        /// of CommInstance_DataReceived.
        /// </summary>
        private int collectIndex = 0;
        /// <summary>
        /// Rate used by the frame parser to thin cached frames; values below 10 are raised to 10
        /// there and written back.
        /// </summary>
        public int Frequency { get; set; }

        /// <summary>
        /// This flag and the next can be cleared by UserCalibraionInitialize and nothing in this
        /// class sets them back to true, so one probe decides them for the life of the object.
        /// </summary>
        private bool _IsSupportWriteDirect = true;
        private bool _IsSupportCancelZero = true;
        private bool _IsSupportGetHistoryCalibraionData = true;
        /// <summary>
        /// Start time for spacing timestamps in GetUnreadingPressureWithTimestamp; MinValue means
        /// no batch has been read yet.
        /// </summary>
        private DateTime lastTime = DateTime.MinValue;
        #endregion

        #region Contructors
        public CDPDevice()
            : base()
        {

            // Lets the class call its own explicit ISolutionDevice and IDevice members.
            ISolutionDeviceInterface = this;
            // Loads stored serial parameters by the name "Solvivia"; InitializeCommunication takes
            // baud rate, data bits, stop bits and parity from them unless the config carries its
            // own.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Solvivia");


        }

        /// <summary>
        /// Builds a wrapper over an existing module, reusing its settings, host and link rather
        /// than creating a new one; the argument must implement IPressureGauge, or the cast gives
        /// null and the next line throws.
        /// </summary>
        public CDPDevice(DigitalPressureModuleBase pressureModuleDevice)
            : this()
        {
            IPressureGauge pressureModuleDeviceInterface = pressureModuleDevice as IPressureGauge;
            ISolutionDeviceInterface.CommSettings = pressureModuleDeviceInterface.CommSettings;
            ISolutionDeviceInterface.HostDevice = pressureModuleDeviceInterface.HostDevice;
            // Keeps the link only if it is a CDP, the same rule as the CommInstance setter.
            this._DeviceCommInstance = pressureModuleDevice.CommInstance as CDP;
        }
        #endregion

        #region IPressureModule Methods
        /// <summary>
        /// Forwarded only when the host is itself a pressure gauge; on a standalone module the call
        /// does nothing.
        /// </summary>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            if (_HostDevice != null)
            {
                if (_HostDevice is IPressureGauge)
                {
                    ((IPressureGauge)_HostDevice).SetPressureChannel(channelType);
                }
            }
        }

        PressureWithoutMeasureDeviationValue IPressureGauge.GetPressureWithoutMeasureDeviationValue()
        {
            lock (_lock)
            {

                // Both halves are filled from the same reading and unit, so no separate deviation
                // value is reported.
                var res = _DeviceCommInstance.GetPressure();
                if (res.IsCorrect)
                {
                    double v1 = res.Result.Value;
                    double v2 = res.Result.Value;
                    string unit1 = res.Result.Unit.Display;
                    string unit2 = res.Result.Unit.Display;

                    return new PressureWithoutMeasureDeviationValue(v1, unit1, v2, unit2);
                }
                // A failed read returns Empty rather than throwing, so callers must test for
                // Empty.
                return PressureWithoutMeasureDeviationValue.Empty;
            }
        }

        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            lock (_lock)
            {
                return null;
            }
        }

        MultiPressureRange IMultiPressureRange.GetMultiPressureRange()
        {
            lock (_lock)
            {
                MultiPressureRange range = new MultiPressureRange();
                range.Ranges = new List<PressureRange>();
                // Asks for the number of sub-ranges first; indices are 1-based, so a count of 3
                // queries indices 1, 2 and 3.
                var resCount = _DeviceCommInstance.GetMultiPressureRangeCount();
                if (resCount.Result > 0)
                {
                    for (int i = 1; i <= resCount.Result; i++)
                    {
                        var resRangeInfo = _DeviceCommInstance.GetMultiPressureRangeInfoByIndex(i);
                        // A failed or empty sub-range is skipped, so the list can be shorter than
                        // the reported count.
                        if (resRangeInfo.IsCorrect && !resRangeInfo.Result.Range.IsEmpty())
                        {
                            range.Ranges.Add(resRangeInfo.Result.Range.ToACal());
                        }
                    }
                }
                else
                {
                    // With a count of zero or less the single overall range is used instead,
                    // giving at most one entry; the result is never null but may hold no ranges.
                    var resRange = _DeviceCommInstance.GetPressureRange();
                    if (resRange.IsCorrect && !resRange.Result.IsEmpty())
                    {
                        range.Ranges.Add(resRange.Result.ToACal());
                    }
                }
                return range;
            }
        }

        #endregion
        #region ISolutionDevice

        string ISolutionDevice.DeviceID
        {
            get
            {
                // Fixed identifier, the same name used for the device info and the stored serial
                // config.
                return "Solvivia";
            }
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
                // A value that is not an ISolutionDevice is stored as null, which makes the module
                // act as standalone.
                this._HostDevice = value as ISolutionDevice;
            }
        }

        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                // Asks the link whether the module answers; the lock keeps this probe from
                // overlapping another command.
                return _DeviceCommInstance.IsExist();
            }
        }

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

        bool ISolutionDevice.HasError
        {
            get
            {
                // Always reports no error; ErrorMsgList likewise builds a new collection on every
                // read, so nothing added to it is kept.
                return false;
            }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new DeviceErrorMessageCollection(1);
            }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // The serial number serves as the device code; an empty string signals a failed
                // read.
                var serialNumber = _DeviceCommInstance.GetSerialNumber();
                if (serialNumber.IsCorrect)
                {
                    return serialNumber.Result;
                }
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                // The device type is the Prefix part of the GetiVersion result, not the full text
                // returned by GetVersion.
                var iVersion = _DeviceCommInstance.GetiVersion();
                if (iVersion.IsCorrect)
                {
                    var ver = iVersion.Result;
                    return ver.Prefix;
                }
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                var version = _DeviceCommInstance.GetVersion();
                if (version.IsCorrect)
                {
                    return version.Result;
                }
                return string.Empty;
            }
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // The host's result is ignored and this always reports success; on a standalone module
            // nothing is sent.
            if (_HostDevice != null)
            {
                _HostDevice.InitializeDevice(argument);
            }
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                // Keyboard locking is done only through a host; a standalone module reports
                // success without sending a command.
                if (_HostDevice != null)
                {
                    return _HostDevice.LockKeyboard(isLock);
                }
                return true;
            }
        }

        /// <summary>
        /// LostTrouble and Reset send nothing and always succeed.
        /// </summary>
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
                // Read afresh on every polling cycle, so a change takes effect on the next sleep
                // without restarting the thread.
                return _SyncReceiveInterval;
            }
            set
            {
                _SyncReceiveInterval = value;
            }
        }

        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock2)
            {
                // In push mode the device itself streams frames once continuous upload is opened;
                // with a host set, nothing is sent from here.
                if (((IDevice)this).IsASyncReceived)
                {
                    if (_HostDevice != null)
                    {
                        return;
                    }
                    // A failed reply falls through and the method ends the same way as on success,
                    // so the caller gets no signal either way.
                    var resp = _DeviceCommInstance.SetContinuousUploadState(OpenCloseState.Open);
                    if (resp.IsCorrect)
                    {
                        return;
                    }
                }
                else
                {
                    // Polling mode runs one thread per object; a second call while it runs does
                    // nothing.
                    if (SyncDataUploadThread == null)
                    {
                        // It is a background thread, so it does not keep the process alive;
                        // StopDataRecieve or Dispose aborts it.
                        SyncDataUploadThread = new Thread(() =>
                        {
                            while (true)
                            {
                                // Sleeps before each read, so the first reading arrives one
                                // interval after the start.
                                Thread.Sleep(_SyncReceiveInterval);
                                Pressure p = ((IPressureGauge)(this)).GetPressure();
                                if (_OnInstrumentComm != null)
                                {
                                    // Raised on the polling thread, so handlers run off the
                                    // caller's thread and must marshal to a UI thread themselves.
                                    _OnInstrumentComm(this, new List<Cal2.MetrologyBase.MeasureValue.MeasureValueBase> { p });
                                }
                            }
                        });
                        SyncDataUploadThread.IsBackground = true;
                        SyncDataUploadThread.Start();
                    }
                }
            }
        }

        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock2)
            {
                if (((IDevice)this).IsASyncReceived)
                {
                    if (_HostDevice != null)
                    {
                        return;
                    }

                    // The close command is retried once after 300 ms if the first reply is not
                    // correct; the retry's reply is not checked.
                    var resp = _DeviceCommInstance.SetContinuousUploadState(OpenCloseState.Close);
                    if (resp.IsCorrect)
                    {
                        return;
                    }
                    Thread.Sleep(300);
                    _DeviceCommInstance.SetContinuousUploadState(OpenCloseState.Close);
                }
                else
                {
                    if (SyncDataUploadThread != null)
                    {
                        // Abort raises ThreadAbortException inside the poller; the field is then
                        // cleared so a later start creates a new thread.
                        SyncDataUploadThread.Abort();
                        SyncDataUploadThread = null;
                    }
                }
            }
        }

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            // The default mode relies on a host being set, since the HostToRelay branch of
            // InitializeCommunication reads the host's settings.
            get { return CommunicationMode.HostToRelay; }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    this._SerialPortConfig = config.SerialPortConfig;
                }
                // The port name comes from the config, while the line parameters come from the
                // stored serial config.
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException on a bad address or port;
                // the last two arguments are passed as fixed values.
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
            }
            else if (config.CommunicationMode == CommunicationMode.HostToRelay)
            {
                // Needs _HostDevice set; with no host the cast gives null and reading CommSettings
                // throws.
                ISolutionDeviceInterface.CommSettings = ((IDevice)_HostDevice).CommSettings;
            }
            else if (config.CommunicationMode == CommunicationMode.USB)
            {
                ushort vid;
                // VID and PID are parsed as hex, so "0483" gives 0x0483, which is 1155; the
                // TryParse result is ignored and text that does not parse leaves 0.
                ushort.TryParse(config.Vid, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out vid);
                ushort pid;
                ushort.TryParse(config.Pid, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out pid);
                ISolutionDeviceInterface.CommSettings = new UsbCommSettings(vid, pid);
            }

            else if (config.CommunicationMode == CommunicationMode.Bluetooth)
            {
                // Chooses between two BLE settings types by IsBLEDevice, the second also taking a
                // serial port; both get the same two fixed service strings and the same MAC
                // parsing.
                if (!config.IsBLEDevice)
                {
                    // The MAC has its colons removed and is parsed as hex, so "01:02:03:04:05:06"
                    // becomes 0x010203040506; text that is not hex throws.
                    var bleSetting = new Selbera.Comm.Core.BLECommSettings(ulong.Parse(config.BLEMacAddress.Replace(":", ""), NumberStyles.HexNumber), "41444449-5445-4C42-4C45-4D4F44554C49", "41444449-5445-4C42-4C45-4D4F44554C44", config.AdvVersion);
                    bleSetting.WorkMode = CommMode.BLEHost;
                    ISolutionDeviceInterface.CommSettings = bleSetting;
                }
                else
                {
                    var bleSetting = new Selbera.Comm.Core.BLEDCommSettings(config.BLEDSerialPort, ulong.Parse(config.BLEMacAddress.Replace(":", ""), NumberStyles.HexNumber), "41444449-5445-4C42-4C45-4D4F44554C49", "41444449-5445-4C42-4C45-4D4F44554C44", config.AdvVersion);
                    bleSetting.WorkMode = CommMode.BLEDHost;
                    ISolutionDeviceInterface.CommSettings = bleSetting;
                }
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Only IPressureGauge is claimed; every other type returns false.
            if (type == typeof(IPressureGauge))
                return true;
            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion
        #region IDevice
        int IDevice.DeviceAddress
        {
            get
            {
                // Read straight from the link, so it needs a CDP instance assigned.
                return this._DeviceCommInstance.Address;
            }
        }

        bool IDevice.SupportDeviceAddress
        {
            get
            {
                // The address can be configured only when standalone; SetDeviceAddress ignores the
                // value while a host is set.
                if (this._HostDevice == null)
                {
                    return true;
                }
                return false;
            }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            if (this._HostDevice == null)
            {
                this._DeviceCommInstance.Address = deviceAddress;
            }
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                return this._DeviceCommInstance;
            }
        }

        CommSettings IDevice.CommSettings
        {
            get
            {
                return this._CommSettings;
            }
            set
            {
                this._CommSettings = value;
            }
        }

        bool IDevice.Online
        {
            get
            {
                // Mirrors the link's Connected state rather than sending a probe.
                return this._DeviceCommInstance.Connected;
            }
        }

        bool IDevice.Enabled
        {
            get
            {
                // Enabled lives on the link; the frame parser drops pushed data while it is false.
                return this._DeviceCommInstance.Enabled;
            }
            set
            {
                this._DeviceCommInstance.Enabled = value;
            }
        }

        void JudgeIsBLE(BaseDevice pressureModuleCommInstance)
        {
            var mode = pressureModuleCommInstance.CommInstance.Settings.WorkMode;
            if (mode == CommMode.BLEHost || mode == CommMode.BLEDHost)
            {
                pressureModuleCommInstance.Policy.ReceiveIdleTimeOut = 500;
                pressureModuleCommInstance.Policy.RequestTimeOut = 1000;
            }
        }
        void IDevice.OnBeforeClose()
        {
        }

        void IDevice.Close()
        {
            // Closes only the link; the polling thread and the async handler subscription are left
            // as they are.
            if (this._DeviceCommInstance != null)
            {
                this._DeviceCommInstance.Close();
            }
        }

        bool IDevice.IsASyncReceived
        {
            get
            {
                return this._IsASyncReceived;
            }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get
            {
                return this._IsHandlingAsyncMessage;
            }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            // Sets the flag first, then subscribes to the raw link's DataReceived; each call adds
            // one subscription, so calls need matching UnRegisiterAsyncReceivedHandler calls.
            this._IsASyncReceived = true;
            ((IDevice)ISolutionDeviceInterface).DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        private void CommInstance_DataReceived()
        {
            // Runs on the link's event with _lock2 held, so it cannot overlap start, stop or the
            // fast reading getters.
            lock (_lock2)
            {
                // Data is ignored while the link is disabled, while push mode is off, or while a
                // parse is already under way.
                if (!((IDevice)ISolutionDeviceInterface).Enabled) return;
                if (!((IDevice)ISolutionDeviceInterface).IsASyncReceived) return;
                // Monitor locks are reentrant, so this flag, not the lock, stops a call nested on
                // the same thread from parsing the same text twice.
                if (((IDevice)ISolutionDeviceInterface).IsHandlingAsyncMessage) return;
                try
                {
                    this._IsHandlingAsyncMessage = true;

                    // If nothing is waiting on the link, parsing continues on the leftover text
                    // alone.
                    string log = MemoryStr;
                    if (((IDevice)ISolutionDeviceInterface).DeviceCommInstance.CommInstance.Available > 0)
                    {
                        byte[] buffer = null;
                        // Read returns the byte count and hands back the buffer; the whole buffer
                        // is decoded with the link's configured encoding.
                        int len = ((IDevice)ISolutionDeviceInterface).DeviceCommInstance.CommInstance.Read(out buffer);
                        if (len > 0)
                        {
                            log = ((IDevice)ISolutionDeviceInterface).DeviceCommInstance.CommInstance.Settings.Encoding.GetString(buffer);
                            // The leftover from the last read goes in front, then is cleared so it
                            // is used only once.
                            log = MemoryStr + log;
                            MemoryStr = string.Empty;

                        }
                        else
                        {
                            log = MemoryStr;
                        }
                    }
                    // The raised floor is written back to the property, so callers read 10
                    // afterwards.
                    if (Frequency < 10)
                        Frequency = 10;
                    // Integer thinning: Frequency 10 gives 50/10 - 1 = 4, so one frame in five is
                    // cached; 25 gives 1, every second frame; 50 or more gives 0 or -1, so every
                    // frame is cached.
                    int count = 50 / Frequency - 1;
                    if (log.Contains("\0"))
                    {
                        // Example: "A\0B\0C" yields A and B to parse and keeps "C" as MemoryStr;
                        // text ending in "\0" leaves an empty leftover.
                        string[] valueArray = log.Split('\0');
                        MemoryStr = valueArray[valueArray.Length - 1];
                        for (int i = 0; i < valueArray.Length - 1; i++)
                        {
                            string item = valueArray[i];

                            // Frames under 16 characters cannot hold the value and unit fields
                            // read below, so they are skipped without an event.
                            if (item.Length < 16)
                            {
                                continue;
                            }


                            Pressure p = Pressure.Empty;
                            if (item.StartsWith("*P"))
                            {
                                // Fixed layout after "*P": characters 2 to 10 hold the value and
                                // characters 11 to 15 the unit, padded with spaces. double.Parse
                                // uses the invariant culture, and a bad number throws into the catch
                                // below, which drops the rest of this read.
                                p.P = double.Parse(item.Substring(2, 9).Replace(" ", ""), CultureInfo.InvariantCulture);
                                p.SUnit = item.Substring(11, 5).Replace(" ", "");

                                // A value that is not finite, or a frame whose unit is empty, is
                                // dropped before both caching and the event.
                                if (double.IsInfinity(p.P) || double.IsNaN(p.P))
                                {
                                    continue;
                                }
                                if (Unit.IsEmpty(p.Unit))
                                {
                                    continue;
                                }


                                // With count 4, collectIndex steps 0, 1, 2, 3, 4 over five valid
                                // frames; the fifth is cached and the counter resets, so the first
                                // cached frame is the fifth after start.
                                if (collectIndex >= count)
                                {
                                    cachePressures.Add(p);
                                    collectIndex = 0;
                                }
                                else
                                {
                                    collectIndex++;
                                }
                            }
                            // The event fires for every frame that gets here, cached or not, so
                            // listeners see the full rate; a long frame without the "*P" prefix is
                            // sent as Pressure.Empty.
                            if (_OnInstrumentComm != null)
                            {
                                _OnInstrumentComm(this, new List<Cal2.MetrologyBase.MeasureValue.MeasureValueBase> { p });
                            }

                        }

                    }
                    else
                    {
                        // No separator yet, so all text is held until a later read completes the
                        // frame.
                        MemoryStr = log;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and swallowed here, so the link's event source never
                    // sees them.
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    // Cleared in finally so one failure does not block every later frame.
                    this._IsHandlingAsyncMessage = false;
                }
            }
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ((IDevice)ISolutionDeviceInterface).DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            // After this, StartPostbackData and StopDataRecieve use the polling thread instead of
            // continuous upload.
            this._IsASyncReceived = false;
        }
        #endregion
        Type Interfaces.IMeasuringCapability.DisplayRangeInfoInterface
        {
            // Range display for this device goes through the IPressureGauge interface.
            get { return typeof(IPressureGauge); }
        }

        void IDisposable.Dispose()
        {
            // Stops the poller and disposes the link's underlying object; SetFastReadingMode calls
            // this between Close and Open and then reopens.
            if (SyncDataUploadThread != null)
            {
                SyncDataUploadThread.Abort();
                SyncDataUploadThread = null;
            }

            this._DeviceCommInstance.CommInstance.Dispose();

        }

        #region IPressureModuleSelfCalibration Interface
        bool IPressureModuleUserCalibration.IsSupportWriteDirect
        {
            get
            {
                return _IsSupportWriteDirect;
            }
        }

        bool IPressureModuleUserCalibration.IsSupportCancelZero
        {
            get
            {
                return _IsSupportCancelZero;
            }
        }

        bool IPressureModuleUserCalibration.IsSupportGetHistoryCalibraionData
        {
            get
            {
                return _IsSupportGetHistoryCalibraionData;
            }
        }

        bool IPressureModuleUserCalibration.UserCalibraionInitialize()
        {
            lock (_lock)
            {
                try
                {
                    // Probes the module before a calibration session; the range type and version
                    // decide which calibration paths are offered.
                    var resp = _DeviceCommInstance.GetPressureRangeDetailedInfo();
                    if (resp != null && resp.IsCorrect)
                    {
                        // Vacuum ranges cannot cancel zero; the flag changes only when the range
                        // read succeeds.
                        _IsSupportCancelZero = resp.Result.Type != PressureType.Vacuum;
                    }
                    var resp_V = _DeviceCommInstance.GetVersion();
                    if (resp_V.IsCorrect && !string.IsNullOrEmpty(resp_V.Result))
                    {
                        string ver = resp_V.Result;
                        // A version containing any of these markers does not take direct point
                        // writes, so SetCalibrationData takes its slot-and-reference path instead.
                        if (ver.Contains("V01") || ver.Contains("V02") || ver.Contains("V05") || ver.Contains("V04") || ver.Contains("PMK") || ver.Contains("DPS"))
                        {
                            _IsSupportWriteDirect = false;
                        }
                    }
                    else
                    {
                        // A failed or empty version read fails initialisation even if the range
                        // read worked.
                        return false;
                    }

                    return true;
                }
                catch (Exception e)
                {
                    Cal2Logger.Instance.Exception(e);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.RestoreCalibrationData()
        {
            lock (_lock)
            {
                try
                {
                    var resp = _DeviceCommInstance.PCal_UserReset();
                    // The result reflects only the device's reply to the reset command.
                    return resp.IsCorrect;
                }
                catch (Exception e)
                {
                    Cal2Logger.Instance.Exception(e);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.CancleZero()
        {
            lock (_lock)
            {
                try
                {
                    var resp = _DeviceCommInstance.CanclePressureZero();
                    return resp.IsCorrect;
                }
                catch (Exception e)
                {
                    Cal2Logger.Instance.Exception(e);
                    return false;
                }
            }

        }

        bool IPressureModuleUserCalibration.AbsModuleZero(PressureCalibrationPointData calData)
        {
            lock (_lock)
            {
                try
                {
                    // Both values must be present, but only the reference value and its unit are
                    // sent; any exception is logged and gives false.
                    if (calData == null || !calData.ActualValue.HasValue || !calData.ReferenceValue.HasValue) return false;
                    var resp = _DeviceCommInstance.AbsolutePressureZero(new Selbera.Domain.Mechanics.Pressure(calData.ReferenceValue.Value, Selbera.Domain.Unit.Parse(calData.StrUnit)));
                    return resp.IsCorrect;
                }
                catch (Exception e)
                {
                    Cal2Logger.Instance.Exception(e);
                    return false;
                }
            }
        }

        PressureCalibrationData IPressureModuleUserCalibration.GetCalibraionData()
        {
            lock (_lock)
            {
                try
                {
                    var state = _DeviceCommInstance.PCAL_GetState();
                    // Points are read only when the device reports a user calibration; otherwise
                    // null is returned.
                    if (state.IsCorrect && state.Result.IsUCal)
                    {
                        int count = state.Result.CalItemCount;
                        // Only two- or three-point calibrations are read; any other count gives
                        // null.
                        if (count != 3 && count != 2)
                        {
                            return null;
                        }
                        PressureCalibrationData calData = new PressureCalibrationData();
                        var resDate = _DeviceCommInstance.PCal_GetUserDate();
                        if (resDate.IsCorrect && !string.IsNullOrEmpty(resDate.Result))
                        {
                            DateTime lastDate = DateTime.MinValue;
                            // Device text is parsed with the current culture; on failure
                            // CalibrationDate keeps its default.
                            if (DateTime.TryParse(resDate.Result, out lastDate))
                            {
                                calData.CalibrationDate = lastDate;
                            }
                        }

                        calData.Datas = new System.Collections.ObjectModel.ObservableCollection<PressureCalibrationPointData>();
                        for (int i = 1; i <= count; i++)//user1、user2、user3
                        {
                            PressureCalItem item = PressureCalItem.User1;
                            // With three points, 1, 2 and 3 map to User1, User2 and User3; with
                            // two points, 1 and 2 map to User2 and User3. The direct path of
                            // SetCalibrationData uses the same mapping.
                            if (count == 2)
                            {
                                switch (i)
                                {
                                    case 1:
                                        item = PressureCalItem.User2;
                                        break;
                                    case 2:
                                        item = PressureCalItem.User3;
                                        break;
                                }
                            }
                            else
                            {
                                switch (i)
                                {
                                    case 1:
                                        item = PressureCalItem.User1;
                                        break;
                                    case 2:
                                        item = PressureCalItem.User2;
                                        break;
                                    case 3:
                                        item = PressureCalItem.User3;
                                        break;
                                }
                            }
                            var resPoint = _DeviceCommInstance.PCal_GetUserPoint(item);
                            // A point whose read fails is left out, so Datas may be shorter than
                            // count while Index keeps the loop position.
                            if (resPoint.IsCorrect)
                            {
                                calData.Datas.Add(new PressureCalibrationPointData
                                {
                                    Index = i,
                                    ReferenceValue = resPoint.Result.StandardValue,
                                    ActualValue = resPoint.Result.MeasureValue,
                                    StrUnit = resPoint.Result.Unit.Display
                                });
                            }
                        }

                        return calData;
                    }
                    return null;
                }
                catch (Exception e)
                {
                    Cal2Logger.Instance.Exception(e);
                    return null;
                }
            }
        }

        List<PressureModuleCalibrationType> IPressureModuleUserCalibration.GetSupportedCalibrationType()
        {
            lock (_lock)
            {
                var res = _DeviceCommInstance.GetPressureRangeDetailedInfo();
                // Vacuum modules also allow SinglePoint; a failed read falls back to MultiPoint
                // alone.
                if (res.IsCorrect && res.Result.Type == PressureType.Vacuum)
                {
                    return new List<PressureModuleCalibrationType> { PressureModuleCalibrationType.MultiPoint, PressureModuleCalibrationType.SinglePoint };
                }
                return new List<PressureModuleCalibrationType> { PressureModuleCalibrationType.MultiPoint };
            }
        }

        /// <summary>
        /// 根据type获取需要的校准点数和校准点
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        List<PressureCalibrationPointData> IPressureModuleUserCalibration.GetDefaultCalibrationPoints(PressureModuleCalibrationType type)
        {
            lock (_lock)
            {
                try
                {
                    var res = _DeviceCommInstance.GetPressureRangeDetailedInfo();
                    if (res.IsCorrect && !res.Result.Range.IsEmpty())
                    {
                        Selbera.Domain.Mechanics.PressureRange range = res.Result.Range;
                        if (type == PressureModuleCalibrationType.MultiPoint)
                        {
                            // The helper works in kPa; each value is converted to the range's own
                            // unit, and SetPointValue and ReferenceValue both take the converted
                            // value.
                            List<double> stdValListKPa = PressureCalibrationPointHelper.GetDefaultCalibrationPointsWithkPa(new List<Selbera.Domain.Mechanics.PressureRange> { range }, res.Result.Type);
                            List<PressureCalibrationPointData> pts = new List<PressureCalibrationPointData>();
                            for (int i = 1; i <= stdValListKPa.Count; i++)
                            {
                                var reference = UnitConverter.TransferUnit(stdValListKPa[i - 1], PressureUnit.kPa, range.Unit.ToACal());
                                pts.Add(new PressureCalibrationPointData()
                                {
                                    Index = i,
                                    SetPointValue = reference,
                                    ReferenceValue = reference,
                                    StrUnit = range.Unit.Display
                                });
                            }
                            return pts;
                        }
                        else
                        {
                            // The single point is fixed at 100 kPa, for example 1 in a bar range
                            // or 100 in a kPa range.
                            double refValue = 100;
                            double reference = UnitConverter.TransferUnit(refValue, PressureUnit.kPa, range.Unit.ToACal());
                            return new List<PressureCalibrationPointData>()
                            {
                                new PressureCalibrationPointData
                                 {
                                      Index = 1,
                                     SetPointValue = reference,
                                     ReferenceValue = reference,
                                     StrUnit = range.Unit.Display
                                 }
                            };
                        }
                    }
                }
                catch (Exception e)
                {
                    Cal2Logger.Instance.Exception(e);
                }

                // Reached on a failed or empty range read, or after a logged exception, giving an
                // empty list rather than null.
                return new List<PressureCalibrationPointData>();
            }
        }

        Cal2.MetrologyBase.Pressure IPressureModuleUserCalibration.GetOriginalValue()
        {
            lock (_lock)
            {
                try
                {
                    var resp = _DeviceCommInstance.PCal_GetValidateBeforeData();
                    // Value and unit come from PCal_GetValidateBeforeData; a failed read, a null
                    // result or an exception gives Pressure.Empty.
                    if (resp.IsCorrect && resp.Result != null)
                    {
                        double p1 = resp.Result.Value;
                        Selbera.Domain.Unit unit = resp.Result.Unit;

                        return new Cal2.MetrologyBase.Pressure(p1, unit.Display);
                    }
                    return Cal2.MetrologyBase.Pressure.Empty;
                }
                catch (Exception e)
                {
                    Cal2Logger.Instance.Exception(e);
                    return Cal2.MetrologyBase.Pressure.Empty;
                }
            }
        }

        bool IPressureModuleUserCalibration.StartCalibration(int pointCount)
        {
            lock (_lock)
            {
                try
                {
                    // Any session is cancelled first; the cancel reply is overwritten, so only the
                    // start reply decides the result.
                    var resp = _DeviceCommInstance.PCal_UserCancel();
                    resp = _DeviceCommInstance.PCal_UserStart();
                    return resp.IsCorrect;
                }
                catch (Exception e)
                {
                    Cal2Logger.Instance.Exception(e);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.SetCalibrationData(PressureCalibrationPointData calData, int pointsCount)
        {
            // Checked before taking the lock; ActualValue must be present even on the path that
            // does not send it.
            if (calData == null || !calData.ActualValue.HasValue || !calData.ReferenceValue.HasValue) return false;
            lock (_lock)
            {
                try
                {
                    // The count must be 2 or 3 and the index 1 to 3; a two-point direct write also
                    // rejects index 3 through the default branch.
                    if (pointsCount != 3 && pointsCount != 2)
                    {
                        return false;
                    }
                    if (calData.Index < 1 || calData.Index > 3)
                    {
                        return false;
                    }
                    if (this._IsSupportWriteDirect)
                    {
                        PressureCalItem item = PressureCalItem.User1;
                        if (pointsCount == 2)
                        {
                            switch (calData.Index)
                            {
                                case 1:
                                    item = PressureCalItem.User2;
                                    break;
                                case 2:
                                    item = PressureCalItem.User3;
                                    break;
                                default:
                                    return false;
                            }
                        }
                        else
                        {
                            switch (calData.Index)
                            {
                                case 1:
                                    item = PressureCalItem.User1;
                                    break;
                                case 2:
                                    item = PressureCalItem.User2;
                                    break;
                                case 3:
                                    item = PressureCalItem.User3;
                                    break;
                                default:
                                    return false;
                            }
                        }
                        // The direct path writes the measured and standard values together into
                        // the chosen slot.
                        PressureCalData data = new PressureCalData
                        {
                            CalItem = item,
                            MeasureValue = calData.ActualValue.Value,
                            StandardValue = calData.ReferenceValue.Value,
                            Unit = Selbera.Domain.Unit.Parse(calData.StrUnit),
                        };
                        var setRes = _DeviceCommInstance.PCal_SetUserPoint(data);
                        return setRes.IsCorrect;
                    }
                    else
                    {
                        // Here index 1 goes to User1 and index 2 to User3 for two points or User2
                        // for three, so a two-point session fills User1 and User3 here but User2
                        // and User3 on the direct path.
                        PressureCalItem item = PressureCalItem.User1;
                        switch (calData.Index)
                        {
                            case 1:
                                item = PressureCalItem.User1;
                                break;
                            case 2:
                                if (pointsCount == 2)
                                {
                                    item = PressureCalItem.User3;
                                }
                                else
                                    item = PressureCalItem.User2;
                                break;
                            case 3:
                                if (pointsCount == 3)
                                {
                                    item = PressureCalItem.User3;
                                }
                                break;
                        }
                        Selbera.Domain.Mechanics.Pressure p = new Selbera.Domain.Mechanics.Pressure(calData.ReferenceValue.Value, Selbera.Domain.Unit.Parse(calData.StrUnit));
                        // Only the slot, the reference value and its unit are sent; ActualValue is
                        // not passed.
                        var setRes = _DeviceCommInstance.PCal_GetUserThreePoint(item, p);
                        return setRes.IsCorrect;
                    }
                }
                catch (Exception e)
                {
                    Cal2Logger.Instance.Exception(e);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.SaveAndCancelCalibraion(DateTime lastCalDate, DateTime nextCalDate)
        {
            lock (_lock)
            {
                try
                {
                    // The date is written only after a successful save and its reply is not
                    // checked, so true means the save itself succeeded.
                    var resp = _DeviceCommInstance.PCal_UserSave();
                    if (resp.IsCorrect)
                    {
                        // The date is stored as yyyy/MM/dd with a slash whatever the culture.
                        _DeviceCommInstance.PCal_SetUserDate(lastCalDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));
                        return true;
                    }
                    return false;
                }
                catch (Exception e)
                {
                    Cal2Logger.Instance.Exception(e);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.CancelCalibration()
        {
            lock (_lock)
            {
                try
                {
                    // Ends a session without saving; StartCalibration sends the same command
                    // before starting.
                    var resp = _DeviceCommInstance.PCal_UserCancel();
                    return resp.IsCorrect;
                }
                catch (Exception e)
                {
                    Cal2Logger.Instance.Exception(e);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.SetCalibrationDate(DateTime lastCalDate, DateTime nextCalDate)
        {
            lock (_lock)
            {
                // Unlike the save path, the reply of the date write is returned here.
                var res = _DeviceCommInstance.PCal_SetUserDate(lastCalDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));
                return res.IsCorrect;
            }
        }
        #endregion

        #region IFastReadingPressure Interface
        bool IFastReadingPressure.SetFastReadingMode(bool enable)
        {
            lock (_lock)
            {
                if (enable)
                {
                    // Fast mode switches only on a serial link; on other links, enabling does
                    // nothing yet still returns true.
                    var setting = ((IDevice)ISolutionDeviceInterface).CommSettings as SerialPortCommSettings;
                    if (setting != null)
                    {
                        this._DeviceCommInstance.EnableFiltering(OpenCloseState.Open, 0.5);
                        // The device changes baud first; if it refuses, the method returns false
                        // before the local port is touched, though filtering is already on.
                        var response = _DeviceCommInstance.SetBaudRate(Selbera.Comm.Common.Data.DataEnumeration.BaudRateEnum.Baudrate_38400);
                        if (!response.IsCorrect)
                        {
                            return false;
                        }
                        // The local port then follows to 38400 and the link is rebuilt: close,
                        // dispose, which also stops any poller, reopen, switch to pushed frames
                        // and start continuous upload.
                        setting.Baudrate = 38400;
                        ((IDevice)this).Close();
                        ((IDisposable)this).Dispose();
                        ((IDevice)this).Open();
                        ((IDevice)this).RegisterAsyncReceivedHandler();
                        ((ISolutionDevice)this).StartPostbackData();
                    }
                }
                else
                {
                    // Turning fast mode off stops upload and detaches the handler before dropping
                    // to 4800 baud. This keeps pushed frames from arriving during the rate change.
                    // setting is null when not on serial, so the baud rate is changed only on
                    // serial.
                    this._DeviceCommInstance.EnableFiltering(OpenCloseState.Close, 0.2);
                    SerialPortCommSettings setting = ((IDevice)ISolutionDeviceInterface).CommSettings as SerialPortCommSettings;
                    ((ISolutionDevice)this).StopDataRecieve();
                    ((IDevice)this).UnRegisiterAsyncReceivedHandler();
                    if (setting != null)
                    {
                        this._DeviceCommInstance.SetBaudRate(Selbera.Comm.Common.Data.DataEnumeration.BaudRateEnum.Baudrate_4800);
                        setting.Baudrate = 4800;
                    }
                    ((IDevice)this).Close();
                    ((IDisposable)this).Dispose();
                    ((IDevice)this).Open();
                    // Drops frames cached at the fast rate so later getters do not return readings
                    // from fast mode.
                    cachePressures.Clear();
                }
                return true;
            }
        }

        bool IFastReadingPressure.SetFastReadingMode(bool enable, Unit fastReadingPressureUnit)
        {
            return ((IFastReadingPressure)this).SetFastReadingMode(enable);
        }

        List<Pressure> IFastReadingPressure.GetUnreadingPressureValue()
        {
            lock (_lock2)
            {
                // If any cached value is NaN the method waits one second while still holding
                // _lock2, so the parser cannot add frames during that wait.
                if (cachePressures.Any(t => double.IsNaN(t.P)))
                {
                    Thread.Sleep(1000);
                }
                List<Pressure> list = new List<Pressure>();
                // Copy and clear happen under the same lock, so each frame is returned exactly
                // once.
                foreach (var item in cachePressures)
                {
                    list.Add(item);
                }
                cachePressures.Clear();
                return list;

            }

        }

        List<PressureWithTimestamp> IFastReadingPressure.GetUnreadingPressureWithTimestamp(bool isEnableTimeRandom = true)
        {
            lock (_lock2)
            {
                // If no batch has been read, or the last was over 3 s ago, timestamps start one
                // second before now.
                if (lastTime == DateTime.MinValue || DateTime.Now - lastTime > new TimeSpan(0, 0, 3))
                {
                    lastTime = DateTime.Now.AddSeconds(-1);
                }
                TimeSpan ts = DateTime.Now - lastTime;
                // Example: 1000 ms since lastTime and 20 cached frames give 50 ms spacing; with an
                // empty cache the interval is infinite or NaN, but the loop does not run and an
                // empty list comes back.
                double intervalms = ts.TotalMilliseconds / cachePressures.Count;
                List<PressureWithTimestamp> retList = new List<PressureWithTimestamp>();
                for (int i = 0; i < cachePressures.Count; i++)
                {
                    retList.Add(new PressureWithTimestamp() { PressureData = cachePressures[i], Timestamp = lastTime });
                    // Random.Next(-1, 1) returns -1 or 0, so each step is either the interval or 5
                    // ms less; the seed of i plus the current millisecond varies the pattern.
                    if (isEnableTimeRandom)
                        lastTime = lastTime.AddMilliseconds(intervalms + new Random(i + DateTime.Now.Millisecond).Next(-1, 1) * 5);
                    else
                        lastTime = lastTime.AddMilliseconds(intervalms);
                }
                cachePressures.Clear();
                // The next batch is spaced from the time of this call, not from the last timestamp
                // handed out.
                lastTime = DateTime.Now;
                return retList;
            }
        }
        #endregion

        #region IDigitalBarometer Interface
        bool IDigitalBarometer.IsExist()
        {
            lock (_lock)
            {
                // The same presence probe as ISolutionDevice.IsExist, exposed through the
                // barometer interface.
                return _DeviceCommInstance.IsExist();
            }
        }

        bool IDigitalBarometer.SetScreenDisplay()
        {
            lock (_lock)
            {
                return true;
            }
        }

        string IDigitalBarometer.GetSerialNumber()
        {
            lock (_lock)
            {
                // The same serial number query as GetDeviceCode, but a failure returns "" here.
                var response = _DeviceCommInstance.GetSerialNumber();
                if (response.IsCorrect)
                    return response.Result;
                else
                    return "";
            }
        }

        string IDigitalBarometer.GetModel()
        {
            lock (_lock)
            {
                return string.Empty;
            }
        }

        bool IDigitalBarometer.Zero()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.Zero(ZeroType.Zero);
            }
            return true;
        }

        bool IDigitalBarometer.LocalZero()
        {
            lock (_lock)
            {
                // Sends the same zero command as Zero, but returns the device's reply.
                var response = _DeviceCommInstance.Zero(ZeroType.Zero);
                return response.IsCorrect;
            }
        }

        bool IDigitalBarometer.SetAlarm(bool set)
        {
            lock (_lock)
            {
                return true;
            }
        }

        bool IDigitalBarometer.SetAlarmRange(double low, double high)
        {
            lock (_lock)
            {
                bool ret = false;
                iResponse response = null;
                if (response != null && response.IsCorrect)
                {
                    ret = true;
                }

                return ret;
            }
        }

        bool IDigitalBarometer.SetBarometerUnit(string unit)
        {
            lock (_lock)
            {
                // The unit text is parsed into the library's pressure unit before it is sent.
                var response = _DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                return response.IsCorrect;
            }
        }

        Pressure IDigitalBarometer.GetBarometerPressure()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetPressure();
                if (response.IsCorrect)
                {
                    double p1 = response.Result.Value;
                    Selbera.Domain.Unit unit = response.Result.Unit;
                    // The unit is built from ToString, whereas
                    // GetPressureWithoutMeasureDeviationValue uses Display.
                    return new Pressure(p1, unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        PressureRange IDigitalBarometer.GetBarometerRange()
        {
            lock (_lock)
            {
                return PressureRange.Empty;
            }
        }
        #endregion

        private bool DPC2_SetOutputPressureModule(DPC2Base deviceCommInstance, Selbera.Comm.Devices.DPC2.SourceChannelType targetSourceChannelType)
        {
            Selbera.Comm.Devices.DPC2.SourceChannelType[] PMChannels = { Selbera.Comm.Devices.DPC2.SourceChannelType.Pm1, Selbera.Comm.Devices.DPC2.SourceChannelType.Pm2, Selbera.Comm.Devices.DPC2.SourceChannelType.Pm3 };

            if (PMChannels.Contains(targetSourceChannelType))
            {
                Selbera.Comm.Devices.DPC2.SourceChannelType sourceChannelType = deviceCommInstance.GetCalibratorOutputFuction().Result;
                if (sourceChannelType == targetSourceChannelType)
                {
                    return true;
                }
                iResponse setOutputResponse = deviceCommInstance.SetCalibratorOutputFunction(targetSourceChannelType);
                if (setOutputResponse.IsCorrect)
                {
                    return true;
                }
            }
            return false;
        }

        private PressureRange GetUnionRange(List<Selbera.Domain.Mechanics.PressureRange> rangeList)
        {
            PressureRange newRange = PressureRange.Empty;
            if (rangeList != null && rangeList.Count() > 0)
            {
                newRange = new PressureRange(rangeList[0].LowerValue, rangeList[0].UpperValue, rangeList[0].Unit.ToString());
                for (int i = 1; i < rangeList.Count(); i++)
                {
                    if (newRange == PressureRange.Empty)
                        newRange = new PressureRange(rangeList[i].LowerValue, rangeList[i].UpperValue, rangeList[i].Unit.ToString());
                    if (rangeList[i].LowerValue < newRange.Down.P)
                        newRange.Down = new Pressure(rangeList[i].LowerValue, rangeList[i].Unit.ToString());
                    if (rangeList[i].UpperValue > newRange.Up.P)
                        newRange.Up = new Pressure(rangeList[i].UpperValue, rangeList[i].Unit.ToString());
                }
            }
            return newRange;
        }
    }
}
