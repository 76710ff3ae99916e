/*
 * Implements a pressure controller and gauge driver that hands its instrument work to a script
 * contract built from a device configuration, passing the current comm object into each call.
 * Setup runs in order: InitializeCommunication builds CommSettings and loads the contract, and
 * Open then creates the XDeviceComm that the gauge and controller calls pass on. Live readings
 * reach OnInstrumentComm subscribers along two paths: a polling thread started by
 * StartPostbackData, and an async handler that parses '\0'-delimited "*P" frames from the port.
 * Most instrument calls and the async handler share _lock, and the handler keeps a partial-frame
 * buffer between reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Resources;
using System.Threading;
using System.Collections.ObjectModel;
using System.Data;

using Selbera.Comm.Core;
using Selbera.Comm.Devices;

using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Base;

using Cal2.Device.Communications;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;

using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Device.Interfaces.Scripts;

namespace Cal2.Device.XPressureController
{
    /// <summary>
    /// This driver sends every instrument command through the script contract. Gauge and identity
    /// calls, the rated-range lookup and the controller commands are serialized on _lock.
    /// </summary>
    public class XPressureController : IPressureController, ISolutionDevice, IDevice, IDisposable, IPressureGauge, ICustomDevice, IMeasuringCapability
    {
        /// <summary>
        /// Holds this same object typed as ISolutionDevice, so the class can reach its own
        /// explicitly implemented members, such as CommSettings, Enabled and DeviceCommInstance,
        /// which have no public names.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// Replaced by each call to Open and null before the first one, so Online, Enabled, Close
        /// and every script call depend on Open having run.
        /// </summary>
        private XDeviceComm _DeviceCommInstance = null;
        private object _lock = new object();
        private SerialPortConfig _SerialPortConfig = null;
        /// <summary>
        /// Set only after the contract has been built and cleared on unload, so LoadScriptContract
        /// builds at most one contract per load.
        /// </summary>
        private bool _LoadedScriptContract = false;
        private PressureControllerScriptContract scriptContract;
        private XDeviceConfig _DeviceConfig = null;
        /// <summary>
        /// Filled on the first read of RatedRange and not reassigned anywhere else in this class,
        /// so later reads never contact the instrument.
        /// </summary>
        private PressureRange _RatedRange = null;
        /// <summary>
        /// Records the mode set by the last successful command and is not read back from the
        /// instrument. SetControlMode sets it, and SetMeasureMode and Vent clear it.
        /// </summary>
        private bool _IsControlMode = false;
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("XPressureGauge");
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        /// <summary>
        /// Milliseconds the polling thread sleeps before each reading. It is read on every pass, so
        /// a new value applies from the next sleep.
        /// </summary>
        private int _SyncReceiveInterval = 300;
        private DeviceDataReceivedHandler _OnInstrumentComm;
        private Thread SyncDataUploadThread;
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
        {
            CommunicationMode.SerialPort,
            CommunicationMode.Network,
            CommunicationMode.USB
        };
        private CommSettings _CommSettings;
        /// <summary>
        /// Set by RegisterAsyncReceivedHandler and cleared by UnRegisiterAsyncReceivedHandler.
        /// While it is false, the data handler ignores events.
        /// </summary>
        private bool _IsASyncReceived;
        /// <summary>
        /// Re-entry guard for CommInstance_DataReceived, set inside the lock and reset in its
        /// finally block.
        /// </summary>
        private bool _IsHandlingAsyncMessage;

        /// <summary>
        /// Serial settings loaded here under the name "XDevice" stay in use unless a later
        /// communication configuration brings its own.
        /// </summary>
        public XPressureController()
        {
            this.ISolutionDeviceInterface = this;
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("XDevice");
        }

        #region ICustomDevice
        bool ICustomDevice.LoadedScriptContract
        {
            get { return _LoadedScriptContract; }
        }

        XDeviceConfig ICustomDevice.DeviceConfig
        {
            get { return _DeviceConfig; }
            set { _DeviceConfig = value; }
        }

        XDeviceScriptContract ICustomDevice.ScriptContract
        {
            get { return scriptContract; }
        }

        /// <summary>
        /// Builds the contract only on the first call. Later calls return true and ignore the new
        /// config, so a different config takes effect only after UnloadScriptContract. A failure
        /// during construction is logged and then rethrown to the caller.
        /// </summary>
        bool ICustomDevice.LoadScriptContract(XDeviceConfig userDeviceConfig)
        {
            try
            {
                lock (_lock)
                {
                    if (!_LoadedScriptContract)
                    {
                        scriptContract = new PressureControllerScriptContract(userDeviceConfig);
                        _LoadedScriptContract = true;
                    }
                    return true;
                }
            }
            catch (Exception exc)
            {
                Cal2Logger.Instance.Exception(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Needs a loaded contract, because the field is used without a null check. Afterward the
        /// next LoadScriptContract builds a fresh one.
        /// </summary>
        void ICustomDevice.UnloadScriptContract()
        {
            lock (_lock)
            {
                scriptContract.CloseScriptContract();
                this.scriptContract = null;
                this._LoadedScriptContract = false;
            }
        }
        #endregion

        #region IPressureController
        /// <summary>
        /// An empty array rather than null, so callers can iterate without checking.
        /// </summary>
        PressureRange[] IPressureController.ControllerRanges
        {
            get { return new PressureRange[0]; }
        }

        /// <summary>
        /// The script contract is asked only on the first read, and that value is then served from
        /// the cache. That first read needs Open to have run, because the current comm object is
        /// passed in.
        /// </summary>
        PressureRange IPressureController.RatedRange
        {
            get
            {
                lock (_lock)
                {
                    if (_RatedRange == null)
                    {
                        _RatedRange = scriptContract.GetControllerRatedRange(_DeviceCommInstance);
                    }
                    return _RatedRange;
                }
            }
        }

        PressureRange IPressureController.SetPointRange
        {
            get { return PressureRange.Empty; }
        }

        bool IPressureController.GetSetPointLimitsState()
        {
            return false;
        }

        PressureRange[] IPressureController.InvalidRange
        {
            get { return new PressureRange[0]; }
        }

        /// <summary>
        /// Reports the cached flag without taking the lock or querying the instrument.
        /// </summary>
        bool IPressureController.IsControlMode()
        {
            return this._IsControlMode;
        }

        /// <summary>
        /// The flag changes only when the script reports success, so a failed command leaves the
        /// previously recorded mode in place.
        /// </summary>
        bool IPressureController.SetMeasureMode()
        {
            lock (_lock)
            {
                if (scriptContract.SetMeasureMode(_DeviceCommInstance))
                {
                    _IsControlMode = false;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        bool IPressureController.SetControlMode()
        {
            lock (_lock)
            {
                if (scriptContract.SetControlMode(_DeviceCommInstance))
                {
                    _IsControlMode = true;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// A successful vent also counts as leaving control mode.
        /// </summary>
        bool IPressureController.Vent()
        {
            lock (_lock)
            {
                if (scriptContract.Vent(_DeviceCommInstance))
                {
                    _IsControlMode = false;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        Pressure IPressureController.GetVentPressure()
        {
            return Pressure.Empty;
        }

        /// <summary>
        /// Uses the same script call as IPressureGauge.Zero, so both interfaces zero the instrument
        /// the same way.
        /// </summary>
        bool IPressureController.Zero()
        {
            lock (_lock)
            {
                return scriptContract.Zero(_DeviceCommInstance);
            }
        }

        bool IPressureController.SetTargetPressure(Pressure pressure)
        {
            lock (_lock)
            {
                return scriptContract.SetTargetPressure(_DeviceCommInstance, pressure);
            }
        }

        PressureRange IPressureController.GetSlewrateRange()
        {
            return PressureRange.Empty;
        }

        /// <summary>
        /// Shares the script's SetPressureUnit with IPressureGauge.SetPressureUnit, so a unit set
        /// through either interface goes through one command.
        /// </summary>
        bool IPressureController.SetPressureControllerUnit(string unit)
        {
            lock (_lock)
            {
                return scriptContract.SetPressureUnit(_DeviceCommInstance, unit);
            }
        }

        /// <summary>
        /// Fixed at Automatic without consulting the script.
        /// </summary>
        SlewRateType IPressureController.SlewRateType
        {
            get { return SlewRateType.Automatic; }
        }

        bool IPressureController.SetMaxSlewrateValue()
        {
            lock (_lock)
            {
                return scriptContract.SetMaxSlewrateValue(_DeviceCommInstance);
            }
        }

        bool IPressureController.SetSlewrateValue(Pressure value)
        {
            lock (_lock)
            {
                return scriptContract.SetSlewrateValue(_DeviceCommInstance, value);
            }
        }

        bool IPressureController.SetSlewrate(SlewRateMode mode)
        {
            lock (_lock)
            {
                return scriptContract.SetSlewrate(_DeviceCommInstance, mode);
            }
        }

        Pressure IPressureController.GetTargetPressure()
        {
            return Pressure.Empty;
        }

        PressureControllerMeasureValue IPressureController.GetPressureControllerLiveData()
        {
            lock (_lock)
            {
                return scriptContract.GetPressureControllerLiveData(_DeviceCommInstance);
            }
        }

        bool IPressureController.SetPressureType(PressureSensorType sensorType)
        {
            lock (_lock)
            {
                return scriptContract.SetPressureType(_DeviceCommInstance, sensorType);
            }
        }

        PressureSensorType IPressureController.GetPressureType()
        {
            return PressureSensorType.Unknow;
        }

        string IPressureController.GetPressureControllerUnit()
        {
            return string.Empty;
        }

        PressureModuleInfo IPressureController.GetExtenalPressureModuleInfo()
        {
            return null;
        }

        PressureModuleInfo IPressureController.GetExtenalPressureStandardDeviceInfo()
        {
            return null;
        }

        /// <summary>
        /// Each read runs the script call under the lock, and unlike RatedRange the value is not
        /// cached.
        /// </summary>
        int IPressureController.VentWaitSeconds
        {
            get { lock (_lock) { return scriptContract.GetVentWaitSeconds(_DeviceCommInstance); } }
        }

        /// <summary>
        /// Returns default(T), zero or null, for every T without contacting the instrument.
        /// </summary>
        T IPressureController.GetPressureRate<T>()
        {
            lock (_lock)
            {
                return default(T);
            }
        }
        #endregion
        #region IPressureGauge
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            lock (_lock)
            {
                this.scriptContract.SetPressureChannel(_DeviceCommInstance, channelType);
            }
        }
        /// <summary>
        /// Also the reading source for the polling thread. The thread calls this explicit
        /// implementation, so each pass competes for the same lock as every other instrument call.
        /// </summary>
        Pressure IPressureGauge.GetPressure()
        {
            lock (_lock)
            {
                return scriptContract.GetPressure(_DeviceCommInstance);
            }
        }
        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (_lock)
            {
                return scriptContract.GetPressureRange(_DeviceCommInstance);
            }
        }
        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (_lock)
            {
                return scriptContract.SetPressureUnit(_DeviceCommInstance, unit);
            }
        }
        bool IPressureGauge.Zero()
        {
            lock (_lock)
            {
                return scriptContract.Zero(_DeviceCommInstance);
            }
        }
        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            return null;
        }
        #endregion
        #region  ISolutionDevice
        /// <summary>
        /// Needs DeviceConfig to be set first, because the model is read from it directly.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get { return _DeviceConfig.DeviceModel; }
        }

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

        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return scriptContract.isExist(this._DeviceCommInstance);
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
                return false;
            }
        }

        /// <summary>
        /// A new collection is created on each read, so nothing added to one is kept.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get { return new DeviceErrorMessageCollection(1); }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return scriptContract.getSerialNumber(this._DeviceCommInstance);
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return scriptContract.getDeviceType(this._DeviceCommInstance);
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return scriptContract.getVersion(this._DeviceCommInstance);
            }
        }

        /// <summary>
        /// Returns true whenever initDevice does not throw, whatever the script does.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            scriptContract.initDevice(this._DeviceCommInstance, argument);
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
            get
            {
                return _SyncReceiveInterval;
            }
            set
            {
                _SyncReceiveInterval = value;
            }
        }

        /// <summary>
        /// Starts at most one polling thread, and a call while one exists does nothing. Each pass
        /// sleeps, reads the pressure through the gauge interface and raises OnInstrumentComm with
        /// a one-item list. Other exceptions are logged and the loop goes on, so the thread runs
        /// until it is aborted.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
                if (SyncDataUploadThread == null)
                {
                    SyncDataUploadThread = new Thread(() =>
                    {
                        while (true)
                        {
                            // The interval is read on each pass, so a change to
                            // SyncReceiveInterval applies without restarting the thread.
                            Thread.Sleep(_SyncReceiveInterval);

                            try
                            {
                                var liveData = (this as IPressureGauge).GetPressure();

                                if (_OnInstrumentComm != null)
                                {
                                    _OnInstrumentComm(this, new List<MeasureValueBase>() { liveData });
                                }
                            }
                            catch (ThreadAbortException)
                            {
                                // Caught ahead of the general handler so that an abort is not
                                // logged as an error. Rethrowing lets the abort end the loop.
                                throw;
                            }
                            catch (Exception exc)
                            {
                                Cal2Logger.Instance.Exception(exc);
                            }
                        }
                    });
                    // A background thread, so the polling loop does not keep the process alive at
                    // exit.
                    SyncDataUploadThread.IsBackground = true;
                    SyncDataUploadThread.Start();
                }
            }
        }

        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
                if (SyncDataUploadThread != null)
                {
                    // The thread only ends by Abort, here or in Dispose.
                    SyncDataUploadThread.Abort();
                    // Clearing the field lets a later StartPostbackData create a fresh thread.
                    SyncDataUploadThread = null;
                }
            }
        }

        bool ISolutionDevice.IsVirtualed
        {
            get
            {
                return false;
            }
        }

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// In serial mode the port name comes from config, and line settings come from
        /// config.SerialPortConfig when given, else from those loaded by the constructor. In
        /// network mode the IP and port strings are parsed, and a malformed value makes Parse throw
        /// before anything is loaded. Any other mode leaves CommSettings unchanged. In every mode
        /// the script contract is then loaded from _DeviceConfig, which must be set beforehand.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }

                this.ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(
                                config.SerialPort,
                                _SerialPortConfig.Baudrate,
                                _SerialPortConfig.DataBits,
                                _SerialPortConfig.StopBits,
                                _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                this.ISolutionDeviceInterface.CommSettings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress),
                    int.Parse(config.Port),
                    true,
                    10000);
            }


            (this as ICustomDevice).LoadScriptContract(this._DeviceConfig);
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Only IPressureGauge is reported as a matching type, even though the class also
        /// implements IPressureController.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IPressureGauge))
                return true;

            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #region  IDevice

        int IDevice.DeviceAddress
        {
            get { return 0; }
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
            get { return this._DeviceCommInstance; }
        }

        CommSettings IDevice.CommSettings
        {
            get
            {
                return _CommSettings;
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
                return _DeviceCommInstance.Connected;
            }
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
        /// Missing settings throw before the try, so that exception reaches the caller, while any
        /// later failure is logged and reported as false. A previous comm object that is still
        /// connected is closed before a new one replaces it.
        /// </summary>
        bool IDevice.Open()
        {
            if (this.ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                if (this._DeviceCommInstance != null && this._DeviceCommInstance.Connected)
                    this._DeviceCommInstance.Close();

                this._DeviceCommInstance = new XDeviceComm(this.ISolutionDeviceInterface.CommSettings);
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception exc)
            {
                Cal2Logger.Instance.Exception(exc);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {

        }

        /// <summary>
        /// Needs a prior Open, because the comm object is used without a null check.
        /// </summary>
        void IDevice.Close()
        {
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
        /// Subscribes to the comm object created by Open, so it must follow Open. After another
        /// Open, the subscription stays on the object it was made on.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        /// <summary>
        /// Text after the last '\0' of earlier reads, an unfinished frame, which is prepended to
        /// the next read.
        /// </summary>
        private string MemoryStr = string.Empty;

        /// <summary>
        /// Runs under _lock, so it waits while any script call is in progress. It returns early
        /// unless the device is enabled, registered and not already handling an event.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            lock (_lock)
            {
                if (!this.ISolutionDeviceInterface.Enabled)
                    return;

                if (!this.ISolutionDeviceInterface.IsASyncReceived)
                    return;

                if (this.ISolutionDeviceInterface.IsHandlingAsyncMessage)
                    return;

                try
                {
                    _IsHandlingAsyncMessage = true;

                    var datastr = MemoryStr;
                    // When nothing is available, datastr starts from MemoryStr and falls to the
                    // else branch, which keeps any partial frame held from an earlier read.
                    if (this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Available > 0)
                    {
                        byte[] buffer = null;
                        int nReadCount = this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Read(out buffer);
                        if (nReadCount > 0)
                        {
                            datastr = this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Settings.Encoding.GetString(buffer);
                            datastr = MemoryStr + datastr;
                            MemoryStr = string.Empty;
                        }
                        else
                        {
                            datastr = MemoryStr;
                        }
                    }

                    // Example: MemoryStr "*P  12" and a read of ".3450  kPa\0*P" give "*P  12.3450
                    // kPa\0*P". Splitting yields one complete 16-character frame, parsed as P
                    // 12.345 with unit "kPa", and the trailing "*P" is kept for the next event.
                    if (datastr.Contains('\0'))
                    {
                        string[] vList = datastr.Split('\0');
                        this.MemoryStr = vList[vList.Length - 1];

                        for (int i = 0; i < vList.Length - 1; i++)
                        {
                            var v = vList[i];

                            // Sixteen is also the least length for which Substring(11, 5) below
                            // stays in range.
                            if (v.Length < 16)       //返回值最少是*P    0.0000 mmH20
                                continue;

                            // A frame of 16 or more characters that does not start with "*P" is
                            // still raised to subscribers, as an empty Pressure.
                            var liveData = Pressure.Empty;

                            if (v.StartsWith("*P"))
                            {
                                // The fixed layout is "*P", then 9 characters of value at index 2,
                                // then 5 characters of unit at index 11. Spaces are stripped from
                                // both. double.Parse uses the invariant culture, and a value that
                                // fails to parse throws into the catch below. That drops every
                                // frame still left in this batch, because MemoryStr has already
                                // been reset.
                                liveData.P = double.Parse(v.Substring(2, 9).Replace(" ", ""), System.Globalization.CultureInfo.InvariantCulture);
                                liveData.SUnit = v.Substring(11, 5).Replace(" ", "");
                            }

                            if (_OnInstrumentComm != null)
                            {
                                _OnInstrumentComm(this, new List<MeasureValueBase>() { liveData });
                            }
                        }

                        // The last piece of the split is already saved in MemoryStr, and it is
                        // empty when the text ended with '\0'.
                        return;
                    }
                    else
                    {
                        // With no delimiter yet, the whole text waits in MemoryStr for the next
                        // event.
                        this.MemoryStr = datastr;
                        return;
                    }
                }
                catch (Exception exc)
                {
                    Cal2Logger.Instance.Exception(exc);
                }
                finally
                {
                    // Resetting in finally keeps an exception from blocking every later event.
                    _IsHandlingAsyncMessage = false;
                }
            }
        }

        /// <summary>
        /// Removes the handler from the current comm object, which is the one the subscription was
        /// made on only if Open has not run again since.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }

        #endregion

        /// <summary>
        /// The polling thread is stopped and the underlying comm object disposed. The script
        /// contract is not stopped here.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (SyncDataUploadThread != null)
            {
                SyncDataUploadThread.Abort();
                SyncDataUploadThread = null;
            }

            // The null checks let Dispose run even before Open has created a comm object.
            if (_DeviceCommInstance != null && _DeviceCommInstance.CommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }

        /// <summary>
        /// Names the gauge interface, the same single type AsOneTypeOf accepts.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface { get { return typeof(IPressureGauge); } }
    }
}
