/*
 * Adapts a temperature controller driver, reached over a serial port or a network socket, to the
 * application's device interfaces, so one object can act as solution device, temperature
 * controller, field, gauge and reference. Callers first call InitializeCommunication, which stores
 * CommSettings; Open then builds a fresh driver from those settings, and most other members
 * forward to that driver and convert its result types into the application's temperature types.
 * Members that read identity, reset the device, check existence or fill the cached ranges all take
 * the shared _lock, while the control and measurement calls go to the driver without it.
 * Subclasses supply the device ID and may override the range hooks, the field type and the
 * target-temperature write. A static helper converts sensor records with coefficient data into
 * TemperatureSensorInfo.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Net;
using System.Collections.ObjectModel;

using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Domain;

using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces;
using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;

using Cal2;
using Cal2.Exceptions;
using Unit = Selbera.Domain.Unit;
using DataReceivedEventHandler = Selbera.Comm.Core.DataReceivedEventHandler;

#endregion

namespace Cal2.Device.CF41
{
    /// <summary>
    /// Abstract because subclasses must supply CurrentDeviceID. Nearly every interface member is
    /// implemented explicitly, so it can only be reached through an interface reference.
    /// </summary>
    public abstract class CF41Base : ISolutionDevice, IDevice, IDisposable, ITemperatureController, ITemperatureField, ITemperatureGauge, ITemperatureReference, IMeasuringCapability, ISupportBlackbody
    {
        #region prop

        /// <summary>
        /// Self-reference typed as the interface, set in the constructor, so the class can reach
        /// its own explicitly implemented members such as CommSettings, Enabled and
        /// DeviceCommInstance.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// Serial parameters used to build serial CommSettings. The constructor replaces this
        /// default with the stored "CF41" configuration, and InitializeCommunication may replace it
        /// again from the caller's configuration.
        /// </summary>
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// Shared by the members that query identity, reset, existence and the cached ranges, so
        /// those driver exchanges don't interleave across threads.
        /// </summary>
        protected object _lock = new object();
        /// <summary>
        /// Created only by Open. Most members use it without a null check, so they require a
        /// successful Open first; Close and Dispose use null-conditional calls and tolerate null.
        /// </summary>
        protected Selbera.Comm.Devices.CF41 _DeviceCommInstance = null;
        /// <summary>
        /// Returned and replaced as is through ISolutionDevice.DeviceInfo; nothing here reads it
        /// from the device.
        /// </summary>
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("CF41");
        #endregion

        #region ctor
        public CF41Base()
        {
            // Must be set before any member uses ISolutionDeviceInterface, including
            // InitializeCommunication and Open.
            this.ISolutionDeviceInterface = this;
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("CF41");
        }

        #endregion

        #region Hook

        /// <summary>
        /// The field's available range.(For most reference field, it's the control range)
        /// </summary>
        protected virtual TemperatureRange TemperatureFieldRatedRange
        {
            // Used by GetTemperatureFieldRatedRange only when IsFixedTemperatureRange is true, so
            // a subclass that reports a fixed range should override both this and
            // GetIsFixedTemperatureRange.
            get { return TemperatureRange.Empty; }
        }

        /// <summary>
        /// The field's stable range
        /// </summary>
        protected virtual TemperatureRange TemperatureFieldSetPointRange
        {
            // Returned unchanged by GetTemperatureFieldSetPointRange; no device query backs it.
            get { return TemperatureRange.Empty; }
        }

        /// <summary>
        /// Initialize a device
        /// </summary>
        /// <param name="argument"></param>
        protected virtual bool InitializeDevice(DeviceInitializationArgument argument)
        {
            if (argument.ContainInterface(typeof(ITemperatureController)))
            {
            }
            // The base version reports success for every argument; subclasses override it to add
            // device-specific initialization.
            return true;
        }

        #endregion

        #region ISolutionDevice

        /// <summary>
        /// Sub-device list and host are only stored and returned through the ISolutionDevice
        /// properties; this class never fills them itself.
        /// </summary>
        List<ISolutionDevice> _ISubDevices;
        ISolutionDevice _HostDevice;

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
                // Needs the driver created by Open.
                return _DeviceCommInstance.IsExist();
            }
        }

        /// <summary>
        /// Exposed to callers as ISolutionDevice.DeviceID.
        /// </summary>
        protected abstract string CurrentDeviceID { get; }

        string ISolutionDevice.DeviceID { get { return this.CurrentDeviceID; } }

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
                // No error state is tracked, so this is fixed at false and ErrorMsgList below
                // returns a new empty collection on every read.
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
                // Returns the driver's serial-number reply directly, while type and version below
                // fall back to string.Empty when the reply is not correct.
                return _DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                var ret = _DeviceCommInstance.GetDevType();
                // A reply that is not correct yields string.Empty instead of an exception, so
                // callers must treat an empty string as a failed read.
                if (ret.IsCorrect)
                {
                    return ret.Result;
                }
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                var ret = _DeviceCommInstance.GetVersion();
                if (ret.IsCorrect)
                {
                    return ret.Result;
                }
                return string.Empty;
            }
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return InitializeDevice(argument);
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            // Returns true without talking to the device; the same holds for LostTrouble.
            return true;
        }

        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                // Maps the driver's reply status to a bool; the reply payload is ignored.
                var ret = _DeviceCommInstance.Reset();
                if (ret.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        //用于异步通讯的事件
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

        /// <summary>
        /// Only stored and returned here; the default is 300.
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

        Thread SyncDataUploadThread;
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

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        /// <summary>
        /// InitializeCommunication handles exactly these two modes; any other mode leaves
        /// CommSettings unchanged.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>(new CommunicationMode[] { CommunicationMode.SerialPort, CommunicationMode.Network });
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            try
            {
                // The port name always comes from the configuration. A null SerialPortConfig keeps
                // the parameters loaded in the constructor, so only the port changes.
                if (config.CommunicationMode == CommunicationMode.SerialPort)
                {
                    if (config.SerialPortConfig != null) { _SerialPortConfig = config.SerialPortConfig; }
                    ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                }
                else if (config.CommunicationMode == CommunicationMode.Network)
                {
                    // IPAddress.Parse and int.Parse throw on a malformed address or port; the
                    // catch below then logs the error and CommSettings keeps its previous value.
                    ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged, not rethrown, so the caller gets no signal here; Open
                // later throws MissingCommSettingException if no settings were ever stored.
                Cal2Logger.Instance.Exception(e);
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == null) return false;
            // Matches by simple interface name only, so an interface from another namespace that
            // has the same name also counts. For example, typeof(ITemperatureGauge) returns true
            // because the class implements ITemperatureGauge.
            return this.GetType().GetInterface(type.Name) != null;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #region IDevice

        int IDevice.DeviceAddress
        {
            // Fixed at 255; SupportDeviceAddress is false and SetDeviceAddress ignores its
            // argument.
            get { return 255; }
        }

        //地址设置权限给Xmas
        bool IDevice.SupportDeviceAddress
        {
            get
            {
                return false;
            }
        }

        //地址设置权限给Xmas
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return true; }
        }

        /// <summary>
        /// 获取驱动器。
        /// </summary>
        BaseDevice IDevice.DeviceCommInstance
        {
            get { return this._DeviceCommInstance; }
        }

        CommSettings _CommSettings;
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
                // Reflects the driver's Connected flag, so it needs Open to have run.
                return this._DeviceCommInstance.Connected;
            }
        }

        //指示是否由程序控制起用和禁用状态。属性可修改。
        bool IDevice.Enabled
        {
            get
            {
                return this._DeviceCommInstance.Enabled;
            }
            set
            {
                this._DeviceCommInstance.Enabled = value;
            }
        }

        bool IDevice.Open()
        {
            // Settings must exist before a driver can be built; this throws instead of returning
            // false, unlike the failures inside the try.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                if (ISolutionDeviceInterface.CommSettings == null)
                {
                    throw new MissingCommSettingException("please set communication parameter before connecting");
                }

                try
                {
                    // A connected earlier driver is closed before its reference is replaced, so a
                    // repeated Open does not leave the old connection open.
                    if (this._DeviceCommInstance != null && this._DeviceCommInstance.Connected)
                        this._DeviceCommInstance.Close();
                    // Every Open builds a new driver from the current CommSettings, so settings
                    // changed after an earlier Open take effect here.
                    this._DeviceCommInstance = new Selbera.Comm.Devices.CF41(ISolutionDeviceInterface.CommSettings);
                    // Set on each new instance because the previous driver, and its retry setting,
                    // is discarded.
                    _DeviceCommInstance.RetryCount = 2;
                    return _DeviceCommInstance.Open();
                }
                catch (Exception ex)
                {
                    // Any failure while building or opening the driver is logged and reported as
                    // false, not thrown.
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

        void IDevice.OnBeforeClose()
        {
        }

        void IDevice.Close()
        {
            // The null-conditional call lets Close run safely before any Open.
            _DeviceCommInstance?.Close();
        }

        #endregion

        #region ASyncReceive
        /// <summary>
        /// _IsASyncReceived is true while the DataReceived handler is registered;
        /// _IsHandlingAsyncMessage marks a notification that is being processed.
        /// </summary>
        bool _IsASyncReceived = false;
        bool _IsHandlingAsyncMessage = false;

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
                return _IsHandlingAsyncMessage;
            }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            this._IsASyncReceived = true;
            // Subscribes to the driver's underlying comm instance, so Open must have created the
            // driver first; the flag is set before subscribing.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        private void CommInstance_DataReceived()
        {
            // A notification is dropped when the device is disabled, async receive is off, or an
            // earlier notification is still being handled.
            if (!ISolutionDeviceInterface.Enabled) return;
            if (!ISolutionDeviceInterface.IsASyncReceived) return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage) return;
            try
            {
                this._IsHandlingAsyncMessage = true;
            }
            catch (Exception ex) { Cal2Logger.Instance.Exception(ex); }
            finally
            {
                // Cleared in finally so a failure during handling cannot leave later notifications
                // blocked.
                this._IsHandlingAsyncMessage = false;
            }
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Removing a new delegate instance still detaches the earlier one, because delegate
            // equality compares the target object and the method.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            this._IsASyncReceived = false;
        }
        #endregion

        #region IDispose
        /// <summary>
        /// Disposes only the driver's comm instance; with no driver yet, the null-conditional calls
        /// make this a no-op.
        /// </summary>
        void IDisposable.Dispose()
        {
            ((IDisposable)this._DeviceCommInstance?.CommInstance)?.Dispose();
        }
        #endregion

        #region ITemperatureController
        /// <summary>
        /// Null means not read yet. It is filled from the first correct reply and then never
        /// re-read while this object lives.
        /// </summary>
        TemperatureRange _RatedControlRange=null;
        TemperatureRange ITemperatureController.RatedControlRange
        {
            get
            {
                lock (this._lock)
                {
                    // If the reply is not correct the cache stays null, the getter returns null,
                    // and the next read asks the device again.
                    if (_RatedControlRange == null)
                    {
                        var ret = _DeviceCommInstance.GetRatedControlRange();
                        if (ret.IsCorrect)
                        {
                            _RatedControlRange = new TemperatureRange(ret.Result.LowerValue, ret.Result.UpperValue, ret.Result.Unit);
                        }
                    }
                }
                return _RatedControlRange;
            }
        }

        TemperatureRange _SetPointRange=null;
        TemperatureRange ITemperatureController.SetPointRange
        {
            get
            {
                // Filled through the out parameter; the reply's Result is a success flag, so both
                // IsCorrect and Result must be true before the range is cached.
                Selbera.Domain.Thermology.TemperatureRange tr=default(Selbera.Domain.Thermology.TemperatureRange);
                lock (this._lock)
                {
                    if (_SetPointRange == null)
                    {
                        var ret = _DeviceCommInstance.GetSetTemperatureRange(out tr);
                        if (ret.IsCorrect && ret.Result)
                        {
                            _SetPointRange = new TemperatureRange(tr.LowerValue, tr.UpperValue, tr.Unit);
                        }
                    }
                }
                return _SetPointRange;
            }
        }

        /// <summary>
        /// Both decimal counts are fixed at 3, as are the three capability flags that follow.
        /// </summary>
        int ITemperatureController.MaxDisplayDecimals { get { return 3; } }

        int ITemperatureController.DefaultDisplayDecimals { get { return 3; } }

        bool ITemperatureController.CanWriteControllingTemperature { get { return true; } }

        bool ITemperatureController.SupportSetControlRate { get { return true; } }

        bool ITemperatureController.SupportReadControlStatus { get { return true; } }

        bool ITemperatureController.SupportExternalControlTemperature
        {
            get
            {
                // Routed through a virtual method so that subclasses without external control can
                // return false.
                return this.IsSupportExternalControlTemperature();
            }
        }

        /// <summary>
        /// General controller does not have independent control section, that is, it cannot be equipped with one more control temperature.
        /// But some special temperature controller, it consist of a general controller with multithermometer that can read the temperatures
        /// and calculates their average value. So, this type of controller supports control temperature by using another source of 
        /// temperature's data.
        /// </summary>
        /// <returns></returns>
        protected virtual bool IsSupportExternalControlTemperature()
        {
            return true;
        }

        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            // Sends the decimal count straight to the device without range checks or locking.
            var res = _DeviceCommInstance.SetCurrentTemperatureDisplayDecimals(decimals);
            return res.IsCorrect;
        }

        bool ITemperatureController.SetControllingTemperatureSettings(Selbera.Comm.Data.Common.ControllingTemperatureSettings settings)
        {
            // Reads the device's current settings first. If that fails, nothing is written and
            // false is returned.
            var ret = _DeviceCommInstance.GetControllingTemperatureSettings();
            if (!ret.IsCorrect) return false;
            // Overwrites the caller's SetPointRange with the device's own range converted to the
            // caller's unit, and this change persists on the passed object.
            settings.SetPointRange = ret.Result.SetPointRange.ToUnit(settings.Unit);
            var res = _DeviceCommInstance.SetControllingTemperatureSettings(settings);
            return res.IsCorrect;
        }

        bool ITemperatureController.SetTargetTemperature(Temperature t)
        {
            return this.SetTargetTemperautureWithinLimit(t);
        }

        protected virtual bool SetTargetTemperautureWithinLimit(Temperature t)
        {
            // Sends the target together with a fixed second value of 1000 in the target's unit;
            // for example, a target of 150 °C is sent as 150 °C and 1000 °C. Subclasses override
            // this method to change the call.
            var res = _DeviceCommInstance.SetTargetTemperatureWithinLimit(new Selbera.Domain.Thermology.Temperature(t.Value, t.Unit), new Selbera.Domain.Thermology.Temperature(1000, t.Unit));
            return res.IsCorrect;
        }

        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            var res = _DeviceCommInstance.GetCurrentSetTemperature();
            if (res.IsCorrect)
                return new Temperature(res.Result.Value, res.Result.Unit);
            else
                return Temperature.Empty;
        }

        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            var res = _DeviceCommInstance.GetCurrentControlData();
            if (res.IsCorrect)
            {
                TemperatureControllerProcessValue val = new TemperatureControllerProcessValue();
                ControllingTemperatureState state = (ControllingTemperatureState)(-1);
                // Converts by numeric value: a driver state with value 2 becomes the string "2"
                // and parses to this enum's member with value 2. A value with no named member
                // passes through as that number.
                Enum.TryParse<ControllingTemperatureState>(((int)res.Result.ControlState).ToString(), out state);
                val.ControlState = state;
                val.DiffTemperature = new Temperature(res.Result.DiffTemperature.Value, res.Result.DiffTemperature.Unit);
                val.MeasureTemperature = new Temperature(res.Result.MeasureTemperature.Value, res.Result.MeasureTemperature.Unit);
                val.IsStable = res.Result.IsStable;
                val.IsCompressor = res.Result.IsCompressor;
                val.StirSpeed = res.Result.StirSpeed;
                return val;
            }
            else
            {
                // A failed read returns null here, while the other getters in this class return
                // Temperature.Empty.
                return null;
            }
        }

        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            // Exactly these five states count as supported control modes; every other state
            // returns false.
            if(state == ControllingTemperatureState.ConstantControlling 
                || state == ControllingTemperatureState.FixedPowerOutputControl
                || state == ControllingTemperatureState.OverTemperatureControlling
                || state == ControllingTemperatureState.OverDifferencePowerOutputControl
                || state == ControllingTemperatureState.Cooling)
                return true;
            return false;
        }

        bool ITemperatureController.SetMeasureMode()
        {
            return this._DeviceCommInstance.SetTemperatureMeasureMode().IsCorrect;
        }

        #endregion

        #region ITemperatureField

        protected virtual TemperatureFieldType GetTemperatureFieldType()
        {
            // Defaults to None; subclasses report their own field type, and likewise override
            // GetIsFixedTemperatureRange.
            return TemperatureFieldType.None;
        }

        protected virtual bool GetIsFixedTemperatureRange() { return false; }
        bool ITemperatureField.IsFixedTemperatureRange 
            { get { return this.GetIsFixedTemperatureRange(); } }

        TemperatureFieldType ITemperatureField.DeviceType
        { get { return GetTemperatureFieldType(); } }

        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            // A fixed range comes from the hook; otherwise the device is asked on every call,
            // without the cache used by RatedControlRange.
            if (((ITemperatureField)this).IsFixedTemperatureRange)
            {
                return this.TemperatureFieldRatedRange;
            }
            else if (_DeviceCommInstance != null)
            {
                var d = _DeviceCommInstance.GetRatedControlRange();
                if (d.IsCorrect && !d.Result.IsEmpty())
                {
                    return new TemperatureRange(d.Result.LowerValue, d.Result.UpperValue, d.Result.Unit);
                }
                else
                {
                    // An empty reply range is treated like a failed read, so callers only see
                    // Empty or a usable range.
                    return TemperatureRange.Empty;
                }
            }
            else
            {
                // Returns Empty when Open has not created a driver yet.
                return TemperatureRange.Empty;
            }
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return this.TemperatureFieldSetPointRange;
        }

        #endregion

        #region ITemperatureGauge

        bool ITemperatureGauge.IsStandaloneDevice { get { return false; } }

        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            // Reuses the cached controller range through the self-reference, so this can trigger
            // the first device read and returns null if that read failed.
            return (this.ISolutionDeviceInterface as ITemperatureController).RatedControlRange;
        }

        Temperature ITemperatureGauge.GetTemperature()
        {
            // Uses the same control-data request as GetProcessTemperature but keeps only the
            // measured temperature.
            var res = _DeviceCommInstance.GetCurrentControlData();
            if (res.IsCorrect)
                return new Temperature(res.Result.MeasureTemperature.Value, res.Result.MeasureTemperature.Unit);
            else
                return Temperature.Empty;
        }

        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            // Changes the unit on the device itself; it does not convert values returned earlier.
            return _DeviceCommInstance.SetTemperatureUnit(unit).IsCorrect;
        }

        #endregion

        #region IMeasuringCapability

        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            // Tells callers to take range information for display from the ITemperatureField
            // members.
            get { return typeof(ITemperatureField); }
        }

        #endregion

        #region Block

        private String MemoryStr = String.Empty;

        /// <summary>
        /// Returns null for null input or for coefficient data of any type other than the two
        /// handled below. In that case the common fields already copied are discarded.
        /// </summary>
        public static TemperatureSensorInfo ConvertSensorInfo(Selbera.Comm.Devices.TCB_P.TemperatureSensorInfoData xmasSensor)
        {
            if (xmasSensor == null) return null;
            TemperatureSensorInfo ti = new TemperatureSensorInfo();

            var coefficientData = xmasSensor.Base64Data;
            // The due date comes from the coefficient data, while serial number and name come from
            // the record itself.
            ti.DueDate = coefficientData.NextCalDate;
            ti.SerialNumber = xmasSensor.SerialNumber;
            ti.Name = xmasSensor.Name;
            Guid x;
            // Id is set only when the ID parses as a GUID, and it is rewritten in "N" form, 32 hex
            // digits without hyphens or braces; otherwise Id stays unset.
            if(Guid.TryParse(xmasSensor.ID,out x))
            {
                ti.Id = x.ToString("N");
            }

            // CVD resistance sensor: R0 and the A, B and C coefficients are copied, and the
            // interface ID is the simple name of ICVDSensor.
            if (coefficientData is Selbera.Comm.Devices.TCB_P.RTDCVDSensor)
            {
                var temp = coefficientData as Selbera.Comm.Devices.TCB_P.RTDCVDSensor;
                RTDTechnicalIndicator rti = new RTDTechnicalIndicator();
                rti.R0 = temp.R0;
                rti.a = temp.A;
                rti.b = temp.B;
                rti.c = temp.C;
                rti.Range = new TemperatureRange(xmasSensor.MeasureRange.LowerValue, xmasSensor.MeasureRange.UpperValue, xmasSensor.MeasureRange.Unit);
                rti.InterfaceID = typeof(Cal2.Device.Interfaces.Temperatures.ICVDSensor).Name;
                ti.TechnicalIndicator = rti;
                // Set through ti.TechnicalIndicator, so the indicator must be assigned first;
                // read-only coefficient data marks a smart sensor.
                ti.TechnicalIndicator.IsSmartSensor = coefficientData.IsReadOnly;
                return ti;
            }
            else if (coefficientData is Selbera.Comm.Devices.TCB_P.SPRTSensor)
            {
                // SPRT: Rtp and the a, b, c, a4 and b4 coefficients are copied, and the interface
                // ID is the simple name of IPlatinumThermalResistance.
                var temp = coefficientData as Selbera.Comm.Devices.TCB_P.SPRTSensor;
                SPRTTechnicalIndicator ci = new SPRTTechnicalIndicator();
                ci.Rtp = temp.Rtp;
                ci.a = temp.a;
                ci.b = temp.b;
                ci.c = temp.c;
                ci.a4 = temp.a4;
                ci.b4 = temp.b4;
                ci.Range = new TemperatureRange(xmasSensor.MeasureRange.LowerValue, xmasSensor.MeasureRange.UpperValue, xmasSensor.MeasureRange.Unit);
                ci.InterfaceID = typeof(Cal2.Device.Interfaces.Temperatures.IPlatinumThermalResistance).Name;
                ti.TechnicalIndicator = ci;
                ti.TechnicalIndicator.IsSmartSensor = coefficientData.IsReadOnly;
                return ti;
            }
            else
            {
                // Any other coefficient type is unsupported and yields null.
                return null;
            }
        }

        #endregion

    }
}
