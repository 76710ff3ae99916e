/*
 * Adapts a script-driven temperature source to the application's device interfaces, and forwards
 * most measurement and control calls to a TemperatureSourceScriptContract together with the
 * current XDeviceComm connection. The expected order is to set DeviceConfig, then call
 * InitializeCommunication, which builds CommSettings and loads the script contract from that
 * config, and then call Open to create the connection. Script calls made before that either hit a
 * null contract or pass a null connection. A shared _lock serializes the script calls with the
 * asynchronous receive handler. That handler rejoins '\0'-terminated frames across reads in
 * MemoryStr and raises OnInstrumentComm. Capability flags and ranges that the script does not
 * supply are fixed constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Communications;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain;
using System.Diagnostics;
using System.Collections.ObjectModel;
using Cal2.Device.Base.ErrorMessage;
using System.Threading;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using System.Net;
using Cal2.Device.Base.DeviceInfo;
using Selbera.Comm.Data.Common;
using Cal2.Wpf.ModuleBase.Scripts;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2;
using Unit = Selbera.Domain.Unit;
using ControllingTemperatureState = Cal2.MetrologyBase.Temperatures.ControllingTemperatureState;
using TemperatureControllerProcessValue = Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue;
using DataReceivedEventHandler = Selbera.Comm.Core.DataReceivedEventHandler;

namespace Cal2.Device.XTemperatureSource
{
    /// <summary>
    /// Every interface member is implemented explicitly, so callers reach members only through an
    /// interface reference; ISolutionDeviceInterface gives the class its own such reference.
    /// Derived classes add ITemperatureField.
    /// </summary>
    public abstract class XTemperatureSourceBase : ISolutionDevice, ITemperatureController, ITemperatureGauge, ITemperatureReference, ICustomDevice, IMeasuringCapability
    {
        /// <summary>
        /// 脚本类
        /// </summary>
        protected TemperatureSourceScriptContract scriptContract;

        /// <summary>
        /// 设备接口
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// Starts from the serial settings loaded for the "XDevice" key; InitializeCommunication
        /// keeps them unless its configuration carries its own.
        /// </summary>
        public XTemperatureSourceBase()
        {
            ISolutionDeviceInterface = this;
            //加载串口配置
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("XDevice");
        }

        #region ICustomDevice

        private XDeviceConfig _DeviceConfig = null;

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

        private bool _LoadedScriptContract = false;
        /// <summary>
        /// Creates the script contract once, under the lock. Later calls return true without
        /// rebuilding it, even with a different config, until UnloadScriptContract resets the flag.
        /// An exception from the contract constructor is logged and rethrown, leaving the flag
        /// false.
        /// </summary>
        bool ICustomDevice.LoadScriptContract(XDeviceConfig userDeviceConfig)
        {
            try
            {
                lock (_lock)
                {
                    if (!_LoadedScriptContract)
                    {
                        scriptContract = new TemperatureSourceScriptContract(userDeviceConfig);
                        _LoadedScriptContract = true;
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Runs without the lock and dereferences scriptContract, so calling it while nothing is
        /// loaded throws NullReferenceException. Afterwards LoadScriptContract builds a fresh
        /// contract.
        /// </summary>
        void ICustomDevice.UnloadScriptContract()
        {
            scriptContract.CloseScriptContract();
            scriptContract = null;
            _LoadedScriptContract = false;
        }

        #endregion ICustomDevice


        #region "ISolutionDevice"

        /// <summary>
        /// Read from the XDeviceConfig assigned through ICustomDevice.DeviceConfig; reading it
        /// before that is set throws NullReferenceException.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get { return _DeviceConfig.DeviceModel; }
        }

        private List<ISolutionDevice> _ISubDevices;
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

        private ISolutionDevice _HostDevice;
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
        /// Like the other script-backed queries below, holds _lock so the request cannot interleave
        /// with another script call or with the async receive handler on the same connection.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return this.scriptContract.isExist(this._DeviceCommInstance);
            }
        }

        private Cal2.Device.Base.DeviceInfo.DeviceInfoBase _DeviceInfo = new Cal2.Device.Base.DeviceInfo.DeviceInfoBase("XTemperatureSource");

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
            get { return false; }
        }

        /// <summary>
        /// Returns a new, empty collection on every read, in line with HasError being fixed at
        /// false.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new DeviceErrorMessageCollection(1) { };
            }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return this.scriptContract.getSerialNumber(this._DeviceCommInstance);
            }
        }


        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return this.scriptContract.getDeviceType(this._DeviceCommInstance);
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return this.scriptContract.getVersion(this._DeviceCommInstance);
            }
        }

        /// <summary>
        /// Unlike the other script calls, this runs without _lock and reports true whatever
        /// initDevice does; an exception from the script reaches the caller.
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

        private DeviceDataReceivedHandler _OnInstrumentComm;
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

        private Thread SyncDataUploadThread;

        /// <summary>
        /// Milliseconds the postback thread sleeps on each pass; 300 unless changed through
        /// SyncReceiveInterval.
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

        /// <summary>
        /// Starts at most one background thread: while the field is non-null, further calls do
        /// nothing, and StopDataRecieve clears it so a later call can start another. IsBackground
        /// lets the process exit without stopping the thread.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
                if (SyncDataUploadThread == null)
                {
                    SyncDataUploadThread = new Thread(new ThreadStart(() =>
                    {
                        while (true)
                        {
                            Thread.Sleep(_SyncReceiveInterval);
                        }
                    }));
                    this.SyncDataUploadThread.IsBackground = true;
                    this.SyncDataUploadThread.Start();
                }
            }
        }

        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
                if (this.SyncDataUploadThread != null)
                {
                    this.SyncDataUploadThread.Abort();
                    this.SyncDataUploadThread = null;
                }
            }
        }


        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        /// <summary>
        /// USB is listed as supported, but InitializeCommunication only builds settings for the
        /// serial and network modes.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode> { CommunicationMode.SerialPort, CommunicationMode.Network, CommunicationMode.USB };

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Shared by the script-backed calls, contract loading, postback thread control and the
        /// async receive handler.
        /// </summary>
        protected object _lock = new object();

        /// <summary>
        /// 串口配置对象
        /// </summary>
        protected SerialPortConfig _SerialPortConfig = null;

        /// <summary>
        /// In serial mode the constructor's (or an earlier call's) settings are kept unless config
        /// carries its own, and the port name always comes from config.SerialPort. Network mode
        /// parses config.IPAddress and config.Port and throws FormatException on malformed text.
        /// Any other mode leaves CommSettings as it was. In every case the script contract is then
        /// built from _DeviceConfig, so DeviceConfig should be set first.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
            }

            ((ICustomDevice)this).LoadScriptContract(_DeviceConfig);
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Answers true only for ITemperatureField, ITemperatureGauge and ITemperatureController.
        /// Any other type gives false, including ITemperatureReference, which the class also
        /// implements.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if ((type == typeof(Cal2.Device.Interfaces.Temperatures.ITemperatureField)) ||
                (type == typeof(Cal2.Device.Interfaces.Temperatures.ITemperatureGauge)) ||
                (type == typeof(Cal2.Device.Interfaces.Temperatures.ITemperatureController)))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 仪器设备可能作设备宿主设备
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion "ISolutionDevice"

        #region "IDevice"

        int IDevice.DeviceAddress
        {
            get { return 0; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get
            {
                return false;
            }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        /// <summary>
        /// Null until Open constructs it. Online, Enabled and Close dereference it and throw before
        /// Open; the script calls receive it as it is.
        /// </summary>
        private XDeviceComm _DeviceCommInstance = null;
        BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                return _DeviceCommInstance;
            }
        }

        private CommSettings _CommSettings;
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
        /// Requires CommSettings, normally built by InitializeCommunication; the missing-settings
        /// exception is thrown outside the try and reaches the caller. Any connected instance is
        /// closed and replaced by a new XDeviceComm with RetryCount 2. Failures while creating or
        /// opening it are logged and reported as false.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                if (this._DeviceCommInstance != null)
                    if (_DeviceCommInstance.Connected) _DeviceCommInstance.Close();
                this._DeviceCommInstance = new XDeviceComm(this.ISolutionDeviceInterface.CommSettings);
                _DeviceCommInstance.RetryCount = 2;
                return this._DeviceCommInstance.Open();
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

        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }

        #endregion

        #region "IAsyncDevice"

        /// <summary>
        /// 是否启用异步快速通信
        /// </summary>
        private bool _IsASyncReceived = false;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        /// <summary>
        /// 是否正在进行异步接收数据中
        /// </summary>
        private bool _IsHandlingAsyncMessage;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            // Sets the flag before subscribing so the first DataReceived event is not discarded by
            // the handler's IsASyncReceived check. Goes through DeviceCommInstance, so Open must
            // already have run.
            _IsASyncReceived = true;
            ((ISolutionDevice)this).DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        /// <summary>
        /// Holds the text received after the last '\0' terminator and carries it into the next
        /// DataReceived call, so a frame split across reads is rejoined.
        /// </summary>
        string MemoryStr = string.Empty;

        /// <summary>
        /// Skipped when the device is disabled, async receive is off, or a message is already being
        /// handled. The last case includes a nested call on the same thread, which the reentrant
        /// lock would let through.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            lock (_lock)
            {
                if (ISolutionDeviceInterface.Enabled == false) return;
                if (ISolutionDeviceInterface.IsASyncReceived == false) return;
                if (ISolutionDeviceInterface.IsHandlingAsyncMessage) return;

                try
                {
                    _IsHandlingAsyncMessage = true;
                    String message = MemoryStr;

                    // When nothing is available, or the read returns no bytes, message stays as
                    // the carried-over MemoryStr, so buffered text is still re-examined.
                    if (ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Available > 0)
                    {
                        byte[] buffer = null;
                        int len = ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Read(out buffer);
                        if (len > 0)
                        {
                            message = ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Settings.Encoding.GetString(buffer);
                            message = MemoryStr + message;
                            MemoryStr = string.Empty;
                        }
                        else
                        {
                            message = MemoryStr;
                        }
                    }

                    String[] retArrr;
                    // Splits on '\0' and keeps the last piece as the new carry-over; that piece is
                    // empty when the data ends with a terminator. Example: carry "*P  1" plus read
                    // "01.325  kPa\0*P" gives the pieces "*P  101.325  kPa" and "*P". The first
                    // piece is processed and "*P" waits for more data.
                    if (message.Contains("\0"))
                    {
                        retArrr = message.Split('\0');
                        MemoryStr = retArrr[retArrr.Length - 1];
                        for (int i = 0; i < retArrr.Length - 1; i++)
                        {
                            String singleMeesage = retArrr[i];
                            // Frames shorter than 16 characters are dropped, which also keeps the
                            // fixed substrings below within range.
                            if (singleMeesage.Length < 16)
                            {
                                continue;
                            }

                            Pressure p = Pressure.Empty;
                            // Fixed layout: characters 2–10 hold the value and 11–15 hold the
                            // unit, with spaces removed. With the frame above, P is 101.325 and
                            // SUnit is "kPa". The invariant culture keeps '.' as the decimal
                            // separator. A frame of 16 or more characters that does not start with
                            // "*P" is still reported, as Pressure.Empty.
                            if (singleMeesage.StartsWith("*P"))
                            {
                                p.P = double.Parse(singleMeesage.Substring(2, 9).Replace(" ", ""), System.Globalization.CultureInfo.InvariantCulture);
                                p.SUnit = singleMeesage.Substring(11, 5).Replace(" ", "");
                            }

                            if (_OnInstrumentComm != null)
                            {
                                _OnInstrumentComm(this, new List<MeasureValueBase> { p });
                            }
                        }
                    }
                    else
                    {
                        MemoryStr = message;
                    }
                }
                catch (Exception ex)
                {
                    // A parse failure is logged and ends this call. MemoryStr already holds the
                    // new tail, so the remaining frames of this batch are not reported.
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    // Reset in finally so that a failure cannot leave later events skipped by the
                    // IsHandlingAsyncMessage check.
                    _IsHandlingAsyncMessage = false;
                }
            }
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ((ISolutionDevice)this).DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            // The unsubscription above removes a newly created delegate. This matches the one
            // added in RegisterAsyncReceivedHandler because delegates compare equal by target and
            // method.
            _IsASyncReceived = false;
        }

        /// <summary>
        /// Stops the postback thread and disposes the connection's CommInstance; the script
        /// contract is not closed here.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (SyncDataUploadThread != null)
            {
                SyncDataUploadThread.Abort();
                SyncDataUploadThread = null;
            }

            if (this._DeviceCommInstance != null && this._DeviceCommInstance.CommInstance != null)
                this._DeviceCommInstance.CommInstance.Dispose();
        }
        #endregion


        #region ITemperatureController

        TemperatureRange ITemperatureController.RatedControlRange
        {
            get { return TemperatureRange.Empty; }

        }

        TemperatureRange ITemperatureController.SetPointRange
        {
            get { return TemperatureRange.Empty; }
        }

        bool ITemperatureController.SupportSetControlRate
        {
            get { return false; }
        }

        bool ITemperatureController.SupportReadControlStatus
        {
            get { return false; }
        }

        bool ITemperatureController.SupportExternalControlTemperature
        {
            get
            {
                return false;
            }
        }

        bool ITemperatureController.CanWriteControllingTemperature
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts and ignores the settings, reporting success.
        /// </summary>
        bool ITemperatureController.SetControllingTemperatureSettings(ControllingTemperatureSettings settings)
        {
            return true;
        }

        /// <summary>
        /// SetDisplayDecimals below forwards its argument to the script without checking it against
        /// this maximum.
        /// </summary>
        int ITemperatureController.MaxDisplayDecimals
        {
            get { return 3; }
        }

        int ITemperatureController.DefaultDisplayDecimals
        {
            get { return 2; }
        }

        /// <summary>
        /// Reports no control mode as supported, whatever state is passed.
        /// </summary>
        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            lock (_lock)
            {
                return false;
            }
        }

        bool ITemperatureController.SetTargetTemperature(Temperature t)
        {
            lock (_lock)
            {
                return this.scriptContract.SetTargetTemperature(this._DeviceCommInstance, t);
            }
        }

        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            lock (_lock)
            {
                return this.scriptContract.GetCurrentSetTemperature(this._DeviceCommInstance);
            }
        }

        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            lock (_lock)
            {
                return this.scriptContract.GetProcessTemperature(this._DeviceCommInstance);
            }
        }


        bool ITemperatureController.SetMeasureMode()
        {
            lock (_lock)
            {
                return this.scriptContract.SetMeasureMode(this._DeviceCommInstance);
            }
        }


        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            lock (_lock)
            {
                return this.scriptContract.SetDisplayDecimals(this._DeviceCommInstance, decimals);
            }
        }

        #endregion ITemperatureController

        #region ITemperatureGauge

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }

        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            lock (_lock)
            {
                return this.scriptContract.GetTemperatureRange(this._DeviceCommInstance);
            }
        }

        Temperature ITemperatureGauge.GetTemperature()
        {
            lock (_lock)
            {
                return this.scriptContract.GetTemperature(this._DeviceCommInstance);
            }
        }

        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            lock (_lock)
            {
                return this.scriptContract.SetTemperatureUnit(this._DeviceCommInstance, unit);
            }
        }
        #endregion ITemperatureGauge

        #region IMeasuringCapability 成员

        /// <summary>
        /// Points display code at ITemperatureField for range information; only the derived classes
        /// implement that interface.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(ITemperatureField); }
        }

        #endregion
    }
}
