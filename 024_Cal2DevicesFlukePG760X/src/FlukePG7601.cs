/*
 * Adapts a piston-gauge style instrument, reached over a serial port or network socket, to the
 * application's pressure source, pressure controller and pressure gauge interfaces. A caller first
 * supplies communication settings, either through InitializeCommunication or the CommSettings
 * property, and then calls Open, which builds the communication-layer driver object. Most
 * device-backed members forward to that driver, so they must run after Open, because
 * _DeviceCommInstance is null until then. Device exchanges run under one shared lock, so
 * command/response pairs from different threads do not interleave on the link. Ranges and the
 * serial number are read once and cached, and many controller and gauge operations send no command
 * and return fixed results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Cal2.Device.Base;
using Cal2.MetrologyBase;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.MetrologyBase.Electricity;
using Cal2.Device.Communications;
using System.Net;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Exceptions;
using Cal2.DomainModel;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Device.FlukePG760X
{
    [ConfigurableDevice("2000")]
    public class FlukePG7601 :  IPressureSource, IPressureController, IPressureGauge, IMeasuringCapability
    {
        /// <summary>
        /// Holds this same object typed as the interface, so explicit interface members such as
        /// CommSettings, Enabled and DeviceCommInstance can be reached from inside the class; it is
        /// assigned in the constructor.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        public FlukePG7601()
        {
            ISolutionDeviceInterface = this;
            // Loads the default serial parameters for this device family by name;
            // InitializeCommunication replaces them when its configuration carries its own
            // SerialPortConfig.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("FlukePG760X");
        }

        /// <summary>
        /// Communication-layer driver created by Open and replaced on every reopen; it stays null
        /// until the first Open, so members that dereference it need Open to have run.
        /// </summary>
        private FlukePG7000Base _DeviceCommInstance = null;
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// One lock object shared by the device queries, so only one command/response exchange runs
        /// at a time; C# locks are reentrant, so a locked member may read another locked member on
        /// the same thread.
        /// </summary>
        private object _lock = new object();

        private string MemoryStr = string.Empty;

        string ISolutionDevice.DeviceID
        {
            get { return "FlukePG760X"; }
        }

        List<ISolutionDevice> _ISubDevices = null;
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

        /// <summary>
        /// Kthe referencen ne pajisje host
        /// </summary>
        private ISolutionDevice _HostDevice = null;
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
        /// Returns True if its a valid device.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                // Identifies the instrument by its version text: true only when the reply is valid
                // and contains "PG", so an instrument that answers with other text is reported as
                // not present.
                iResponse<string> response = _DeviceCommInstance.GetVersion();

                if (response.IsCorrect == true)
                {
                    if (response.Result.Contains("PG"))
                    {
                        return true;
                    }
                    else
                        return false;
                }
                else
                {
                    return false;
                }
            }
        }



        /// <summary>
        /// Starts with the fixed device ID; the interface setter lets the host replace the whole
        /// info object.
        /// </summary>
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("FlukePG760X");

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

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                // A new collection is built on every read, so nothing added to a returned
                // collection is kept for the next caller.
                return new DeviceErrorMessageCollection(1);
            }
        }

        string _DeviceSN = null;
        /// <summary>
        /// Returns the serial number of the device.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // Only a null cache triggers a device query, so the first non-null serial number
                // is kept for the object's lifetime, while a null reply leads to another query on
                // the next call.
                if (_DeviceSN == null)
                {
                    _DeviceSN = this._DeviceCommInstance.GetSN();
                }
                return _DeviceSN;
            }
        }

        /// <summary>
        /// Returns the model number of the device.
        /// </summary>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                // An invalid reply yields an empty string, so a failed query and a blank model
                // text look the same to the caller.
                iResponse<string> response = _DeviceCommInstance.GetDevType();

                if (response.IsCorrect == true)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the firmware version of the specified device.
        /// </summary>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                // Same version query as IsExist, but the raw text is returned without the "PG"
                // check, or an empty string when the reply is invalid.
                iResponse<string> response = _DeviceCommInstance.GetVersion();

                if (response.IsCorrect == true)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 初始化设备的指定参数
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // No device command is sent for initialization, so success is reported whatever the
            // argument holds.
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                return true;
            }
        }

        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                return true;
            }
        }


        DeviceDataReceivedHandler _OnInstrumentComm;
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
        /// Default receive interval of 300 for synchronous data; the host may change it through the
        /// property, and nothing else in this class reads it.
        /// </summary>
        private int _SyncReceiveInterval = 300;
        /// <summary>
        /// 可以自定义设备同步数据返接收时间
        /// </summary>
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
        }

        void ISolutionDevice.StopDataRecieve()
        {
        }



        /// <summary>
        /// 设备是否为虚的
        /// </summary>
        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        /// <summary>
        /// Serial port and network are offered; InitializeCommunication builds matching settings
        /// for each of them, and any other mode leaves the current settings untouched.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<Cal2.Device.Communications.CommunicationMode> _commModes = new System.Collections.ObjectModel.ObservableCollection<Cal2.Device.Communications.CommunicationMode>()
        {
            CommunicationMode.SerialPort,
            CommunicationMode.Network
        };
        System.Collections.ObjectModel.ObservableCollection<Cal2.Device.Communications.CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        void ISolutionDevice.InitializeCommunication(Cal2.Device.Communications.CommunicationConfiguration config)
        {
            // In serial mode a configuration-supplied SerialPortConfig replaces the loaded
            // defaults and is kept for later calls, while the port name is always taken from
            // config.SerialPort.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    this._SerialPortConfig = config.SerialPortConfig;
                }

                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort,
                    _SerialPortConfig.Baudrate,
                    _SerialPortConfig.DataBits,
                    _SerialPortConfig.StopBits,
                    _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // Address and port are parsed from text, so a malformed IP address or a
                // non-numeric or null port throws here, before any settings are stored; the
                // remaining true and 2500 are passed to the socket settings as given.
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Claims only the three pressure interfaces; any other type, including
            // IMeasuringCapability which the class also implements, returns false.
            if (type == typeof(IPressureSource)) { return true; }
            else if (type == typeof(IPressureController)) return true;
            else if (type == typeof(IPressureGauge)) return true;
            else return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        int IDevice.DeviceAddress
        {
            // A fixed address with SupportDeviceAddress false; SetDeviceAddress below ignores its
            // argument, so the address cannot change.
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
            get { return true; }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            get { return this._DeviceCommInstance; }
        }

        CommSettings _CommSettings = null;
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
                return this._DeviceCommInstance.Connected;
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

        bool IDevice.Open()
        {
            // Settings are checked before any existing connection is touched, so a missing
            // configuration throws and leaves a current driver open.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // A still-connected previous driver is closed before the field is overwritten, so
                // its port or socket is released before a new driver opens the same settings.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                // A new driver is built from the current settings on every Open, so settings
                // changed since the last Open take effect; its retry count is set before the
                // connection attempt.
                this._DeviceCommInstance = new Selbera.Comm.Devices.FlukePG7601(ISolutionDeviceInterface.CommSettings);
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                // Any exception during creation or opening is logged and reported as false, unlike
                // the missing-settings case above, which throws to the caller.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {

        }

        void IDevice.Close()
        {
            // Closes through the driver field, so Open must have created a driver first.
            this._DeviceCommInstance.Close();
        }




        private bool _IsASyncReceived = false;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        private bool _IsHandlingAsyncMessage = false;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            // Sets the flag before subscribing to the driver's raw data event; the handler checks
            // that flag, so it only acts while registered.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        private void CommInstance_DataReceived()
        {
            // Events are skipped when the device is disabled, not registered, or already handling
            // a message; the busy flag is set in try and cleared in finally, so it is reset even
            // after a logged exception.
            if (ISolutionDeviceInterface.Enabled == false) return;
            if (ISolutionDeviceInterface.IsASyncReceived == false) return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage == true) return;

            try
            {
                this._IsHandlingAsyncMessage = true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                this._IsHandlingAsyncMessage = false;
            }
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Unsubscribes from the same driver's event that registration used; a driver replaced
            // by a later Open keeps any subscription made on it.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }


        #region IDisposable Members

        void IDisposable.Dispose()
        {
            // Only the driver's communication object is disposed, and only when Open has created a
            // driver; the driver field itself is left set.
            if (this._DeviceCommInstance != null)
            {
                _DeviceCommInstance.CommInstance.Dispose();
            }
        }

        #endregion

        #region IPressureSource 成员

        string IPressureSource.WorkMedium
        {
            // Reports air as the working medium on every read; there is no device query behind it.
            get { return WorkMediumHelper.Air; }
        }

        #endregion

        #region IPressureController 成员

        Cal2.MetrologyBase.PressureRange[] _ControllerRanges = null;
        Cal2.MetrologyBase.PressureRange[] IPressureController.ControllerRanges
        {
            get
            {
                lock (_lock)
                {
                    if (_ControllerRanges == null)
                    {
                        // The range is queried once and cached as a one-element array; a failed,
                        // null or empty reply leaves the cache null, so callers get null and the
                        // next read queries the device again.
                        iResponse<Selbera.Domain.Mechanics.PressureRange> rangeResponse = this._DeviceCommInstance.GetPressureRange();
                        if (rangeResponse.IsCorrect && rangeResponse.Result != null && rangeResponse.Result.IsEmpty() == false)
                        {
                            // Copies lower value, upper value and unit text into the metrology
                            // range type, e.g. a reply of 0 to 100 with some unit becomes one
                            // range from 0 to 100 carrying that unit's name.
                            _ControllerRanges = new Cal2.MetrologyBase.PressureRange[] { new Cal2.MetrologyBase.PressureRange(rangeResponse.Result.LowerValue, rangeResponse.Result.UpperValue, rangeResponse.Result.Unit.ToString()) };
                        }
                    }
                }
                return _ControllerRanges;
            }
        }

        private Cal2.MetrologyBase.PressureRange _RatedRange = null;

        Cal2.MetrologyBase.PressureRange IPressureController.RatedRange
        {
            get
            {
                if (_RatedRange == null)
                {
                    // Takes the first controller range; a non-empty one is rebuilt from its Down
                    // and Up values into a separate object, so the cached rated range is not the
                    // same instance as ControllerRanges[0].
                    Cal2.MetrologyBase.PressureRange[] AllRatedRange = (this as IPressureController).ControllerRanges;

                    Cal2.MetrologyBase.PressureRange curRatedRange = null;
                    if (AllRatedRange == null || AllRatedRange.Length == 0)
                        curRatedRange = null;
                    else
                        curRatedRange = AllRatedRange[0];

                    if (curRatedRange != null && curRatedRange.IsEmpty() == false)
                        curRatedRange = new Cal2.MetrologyBase.PressureRange(curRatedRange.Down.P, curRatedRange.Up.P, curRatedRange.Unit);

                    // A null result is cached as null, so the rated range is recomputed, and the
                    // device possibly queried, on the next read.
                    _RatedRange = curRatedRange;
                }
                return _RatedRange;
            }
        }

        private Cal2.MetrologyBase.PressureRange _SetPointRange = null;

        Cal2.MetrologyBase.PressureRange IPressureController.SetPointRange
        {
            get
            {
                lock (_lock)
                {
                    if (_SetPointRange == null)
                    {
                        // Reads ControllerRanges under this lock, which the reentrant lock allows;
                        // the cached set-point range is the very same object as
                        // ControllerRanges[0], not a copy.
                        if ((this as IPressureController).ControllerRanges != null && (this as IPressureController).ControllerRanges.Length > 0)
                        {
                            _SetPointRange = (this as IPressureController).ControllerRanges[0];
                        }
                    }
                }
                return _SetPointRange;
            }
        }

        bool IPressureController.GetSetPointLimitsState()
        {
            lock (_lock)
            {
                // No device command is sent; set-point limits are always reported as enabled.
                return true;
            }
        }

        Cal2.MetrologyBase.PressureRange[] IPressureController.InvalidRange
        {
            // A new empty array on every read, so the invalid-band check in SetTargetPressure
            // finds no bands and never throws.
            get { return new Cal2.MetrologyBase.PressureRange[0]; }
        }

        /// <summary>
        /// Fixed wait of 15 seconds reported to callers after venting; the device is not consulted.
        /// </summary>
        int IPressureController.VentWaitSeconds => 15;

        bool IPressureController.IsControlMode()
        {
            lock (_lock)
            {
                // Always reports measure mode, while SetMeasureMode and SetControlMode below send
                // nothing and return true.
                return false;
            }
        }

        bool IPressureController.SetMeasureMode()
        {
            lock (_lock)
            {
                return true;
            }
        }

        bool IPressureController.SetControlMode()
        {
            lock (_lock)
            {
                return true;
            }
        }

        bool IPressureController.Vent()
        {
            lock (_lock)
            {
                // One of the few controller operations sent to the instrument; the result only
                // tells whether the reply was valid.
                iResponse response = this._DeviceCommInstance.Vent();
                return response.IsCorrect;
            }
        }

        Cal2.MetrologyBase.Pressure IPressureController.GetVentPressure()
        {
            lock (_lock)
            {
                // No vent pressure is read from the device, so an empty pressure is returned.
                return Cal2.MetrologyBase.Pressure.Empty;
            }
        }

        bool IPressureController.Zero()
        {
            lock (_lock)
            {
                return true;
            }
        }

        bool IPressureController.SetTargetPressure(Cal2.MetrologyBase.Pressure pressure)
        {
            //此方式调用，超出量程或者不在量程点，也会触发设置命令
            if (SystemTestDevice.IsTestMode) return true;

            // In test mode the method returns earlier, before this check or any device traffic;
            // comparisons are strict, so a pressure equal to a band's Down or Up is accepted and
            // only values strictly inside a band throw.
            if ((this as IPressureController).InvalidRange != null)
            {
                for (int i = 0; i < (this as IPressureController).InvalidRange.Length; i++)
                {
                    if (pressure > (this as IPressureController).InvalidRange[i].Down && pressure < (this as IPressureController).InvalidRange[i].Up)
                    {
                        throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.OutOfInvalidRange);
                    }
                }
            }
            lock (_lock)
            {
                // Converts the pressure to the communication-layer type and returns whether the
                // reply was valid; the instrument's own range handling is not checked here.
                iResponse response = this._DeviceCommInstance.SetTargetPressure_ACal(pressure.ToSelbera());
                return response.IsCorrect;
            }
        }

        bool IPressureController.SetPressureControllerUnit(string unit)
        {
            lock (_lock)
            {
                return true;
            }
        }

        Cal2.MetrologyBase.SlewRateType IPressureController.SlewRateType
        {
            // Slew rate is described as percent based, while the two value setters below return
            // false and send nothing.
            get { return Cal2.MetrologyBase.SlewRateType.Percent; }
        }

        bool IPressureController.SetMaxSlewrateValue()
        {
            return false;
        }

        bool IPressureController.SetSlewrateValue(Cal2.MetrologyBase.Pressure value)
        {
            return false;
        }

        bool IPressureController.SetSlewrate(Cal2.MetrologyBase.SlewRateMode mode)
        {
            lock (_lock)
            {
                return true;
            }
        }

        Cal2.MetrologyBase.PressureRange IPressureController.GetSlewrateRange()
        {
            // No slew-rate range is read from the device, so the empty range is returned.
            return Cal2.MetrologyBase.PressureRange.Empty;
        }

        T IPressureController.GetPressureRate<T>()
        {
            lock (_lock)
            {
                // Returns default(T): zero for numeric types, null for reference types; no rate is
                // read from the instrument.
                return default(T);
            }
        }

        Cal2.MetrologyBase.Pressure IPressureController.GetTargetPressure()
        {
            lock (_lock)
            {
                // Value and unit from the reply are copied, with the unit passed as its ToString
                // text; an invalid reply gives an empty pressure.
                iResponse<Selbera.Domain.Mechanics.Pressure> response = this._DeviceCommInstance.GetTargetPressure();
                if (response.IsCorrect)
                {
                    double dPressure = response.Result.Value;
                    Selbera.Domain.Unit dUnit = response.Result.Unit;
                    return new Cal2.MetrologyBase.Pressure(dPressure, dUnit.ToString());
                }
                else
                    return Cal2.MetrologyBase.Pressure.Empty;
            }
        }

        Cal2.MetrologyBase.MeasureValue.PressureControllerMeasureValue IPressureController.GetPressureControllerLiveData()
        {
            lock (_lock)
            {
                // Starts from empty pressures, null values and a control mode cast from -1 in an
                // unchecked context; when the reply is invalid these initial values are returned
                // unchanged.
                Cal2.MetrologyBase.MeasureValue.PressureControllerMeasureValue result = new Cal2.MetrologyBase.MeasureValue.PressureControllerMeasureValue(Cal2.MetrologyBase.Pressure.Empty,Cal2.MetrologyBase.Pressure.Empty,null,null,false,unchecked((Cal2.MetrologyBase.MeasureValue.PressureControlMode)(-1)),false,false);
                iResponse<Selbera.Comm.Data.Common.PressureControllerData_AllData> response = this._DeviceCommInstance.GetPressureControllerData_AllData();
                if (response.IsCorrect)
                {
                    result.TargetPressure = response.Result.TargetPressure.ToACal();
                    // Stable is true only when the device reports exactly the Stable state; any
                    // other state gives false.
                    result.StableState = response.Result.StableState == PressureStableState.Stable;
                    result.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.SET;
                    // Current pressure is filled with the converted target pressure from the same
                    // reply, so both fields carry the same value.
                    result.CurrentPressure = result.TargetPressure;
                    result.IsFault = false;
                    result.RangeChangingState = false;
                    
                }
                return result;
            }
        }

        bool IPressureController.SetPressureType(Cal2.MetrologyBase.PressureSensorType sensorType)
        {
            lock (_lock)
            {
                return true;
            }
        }

        Cal2.MetrologyBase.PressureSensorType IPressureController.GetPressureType()
        {
            lock (_lock)
            {
                // No sensor type is read from the device; the enum member Unknow is returned as
                // named.
                return Cal2.MetrologyBase.PressureSensorType.Unknow;
            }
        }

        string IPressureController.GetPressureControllerUnit()
        {
            lock (_lock)
            {
                // Returns the unit's text form when the reply is valid, otherwise an empty string,
                // so a failed query looks like an empty unit.
                iResponse<Unit> response = this._DeviceCommInstance.GetPressureUnit();

                if (response.IsCorrect == true)
                {
                    Unit dUnit = response.Result;
                    return dUnit.ToString();
                }
                else
                    return string.Empty;
            }
        }

        PressureModuleInfo IPressureController.GetExtenalPressureModuleInfo()
        {
            // External module information is not provided, so callers receive null here and from
            // the standard-device method below.
            return null;
        }

        PressureModuleInfo IPressureController.GetExtenalPressureStandardDeviceInfo()
        {
            return null;
        }


        #endregion

        #region IPressureGauge 成员

        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {

        }

        MetrologyBase.Pressure IPressureGauge.GetPressure()
        {
            lock (_lock)
            {
                // Uses the same device query and conversion as
                // IPressureController.GetTargetPressure, so both members return the same pressure
                // for the same reply.
                iResponse<Selbera.Domain.Mechanics.Pressure> response = this._DeviceCommInstance.GetTargetPressure();
                if (response.IsCorrect)
                {
                    double dPressure = response.Result.Value;
                    Selbera.Domain.Unit dUnit = response.Result.Unit;
                    return new MetrologyBase.Pressure(dPressure, dUnit.ToString());
                }
                else
                    return MetrologyBase.Pressure.Empty;
            }
        }

        MetrologyBase.PressureRange IPressureGauge.GetPressureRange()
        {
            lock (_lock)
            {
                // No range is queried for the gauge role; the empty range is returned, unlike
                // ControllerRanges, which reads the device.
                return MetrologyBase.PressureRange.Empty;
            }
        }

        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (_lock)
            {
                return true;
            }
        }

        bool IPressureGauge.Zero()
        {
            lock (_lock)
            {
                return true;
            }
        }

        Cal2.MetrologyBase.PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            // Accuracy is not provided; callers receive null.
            return null;
        }

        #endregion

        #region IMeasuringCapability 成员

        System.Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            // Points display range information to the gauge interface, whose GetPressureRange
            // returns an empty range.
            get { return typeof(IPressureGauge); }
        }

        #endregion
    }
}
