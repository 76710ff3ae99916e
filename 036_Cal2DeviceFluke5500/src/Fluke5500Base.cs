/*
 * Adapts a calibrator's communication driver to the application's device interfaces, so the
 * instrument can act as a DC and AC multi-source and as a temperature source.
 * InitializeCommunication picks the communication settings, and Open builds a new driver object
 * from them. Most other members pass their work to that driver, so Open must succeed before they
 * are called. Producing an output takes two steps. SetSourceType switches the instrument function,
 * or only records an AC type. SetSourceValue then checks the recorded type and calls the DC or AC
 * helper, which converts units and sends the value. Many driver calls run under one shared lock
 * object.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.Communications;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.Fluke5500;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using Unit = Selbera.Domain.Unit;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;

namespace Cal2.Device.Fluke5500
{
    /// <summary>
    /// Abstract base: subclasses supply CurrentDeviceID. Every interface member is implemented
    /// explicitly, so callers reach them only through the interfaces.
    /// </summary>
    public abstract class Fluke5500Base : IMultiSource, ISolutionDevice, IMultiSourceAccuracyInfo,ITemperatureMultiSource
    {
        #region fileds

        /// <summary>
        /// Holds this same object typed as the interface (set in the constructor). The class uses
        /// it to call its own explicit members, such as CommSettings, Enabled and
        /// DeviceCommInstance.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;

        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        private DeviceDataReceivedHandler _OnInstrumentComm;
        private Thread SyncDataUploadThread;
        protected abstract string CurrentDeviceID { get; }
        protected SerialPortConfig SerialPortConfig { get; set; } = new SerialPortConfig();
        /// <summary>
        /// Stays null until Open creates it. Members that dereference it without a null-conditional
        /// operator throw NullReferenceException if called before Open.
        /// </summary>
        protected Selbera.Comm.Devices.Fluke5500Base _DeviceCommInstance = null;
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Fluke5500");
        /// <summary>
        /// Set through the CommSettings property, normally by InitializeCommunication. Open refuses
        /// to run while it is null.
        /// </summary>
        private CommSettings _CommSettings;
        /// <summary>
        /// True between RegisterAsyncReceivedHandler and UnRegisiterAsyncReceivedHandler.
        /// CommInstance_DataReceived ignores events while it is false.
        /// </summary>
        private bool _IsASyncReceived;
        /// <summary>
        /// Set while CommInstance_DataReceived is running, so a second event arriving during that
        /// time returns at once.
        /// </summary>
        private bool _IsHandlingAsyncMessage;
        /// <summary>
        /// Serializes calls to the driver that go through members using this lock, so two commands
        /// do not interleave on the connection.
        /// </summary>
        protected object _lock = new object();
        /// <summary>
        /// Only stored and returned through ISolutionDevice.SyncReceiveInterval in this class.
        /// </summary>
        private int _SyncReceiveInterval = 300;
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort,CommunicationMode.Network,CommunicationMode.GPIB};
        /// <summary>
        /// Defaults to 255. IDevice.SetDeviceAddress and IDevice.DeviceAddress store and return it.
        /// </summary>
        private int _DeviceAddress = 255;
        private string MemoryStr = string.Empty;


        #endregion

        #region Construction

        /// <summary>
        /// Loads the serial-port parameters saved under the given key. InitializeCommunication can
        /// later replace them.
        /// </summary>
        public Fluke5500Base()
        {
            ISolutionDeviceInterface = this;
            SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Fluke5500");
        }

        #endregion

        #region Interface ISolutionDevice

        #region BaseDeviceInterface

        string ISolutionDevice.DeviceID
        {
            get { return CurrentDeviceID; }
        }

        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return _ISubDevices; }
            set { _ISubDevices = value; }
        }

        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set { _HostDevice = value; }
        }

        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                // In system test mode the device reports present without touching the driver.
                if (SystemTestDevice.IsTestMode)
                    return true;
                return _DeviceCommInstance.IsExist();
            }
        }

        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return _DeviceInfo; }
            set { this._DeviceInfo = value; }
        }

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // Returns a new collection on every call. HasError is always false here.
            get { return new DeviceErrorMessageCollection(1); }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                // A failed type query yields an empty string instead of an exception.
                var response = _DeviceCommInstance.GetDevType();
                if (response.IsCorrect)
                    return response.Result;
                else
                    return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            return string.Empty;
        }

        /// <summary>
        /// The instrument is first put in standby. With no driver yet, response is null and this
        /// step counts as passed. Temperature setup runs only when the argument asks for
        /// ITemperatureMultiSource and names a sub type. The method returns true when temperature
        /// setup is not requested or no sub type is given.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            var response = _DeviceCommInstance?.Standby();
            if (response!=null && !response.IsCorrect)
            {
                return false;
            }

            if (argument.ContainInterface(typeof(ITemperatureMultiSource)))
            {
                if (argument.SubUUTType != null)
                {
                    // A UUTTypeID that is not a defined SensorType value fails initialization
                    // instead of sending an undefined sensor code.
                    if (Enum.IsDefined(typeof(SensorType), argument.SubUUTType.UUTTypeID))
                    {
                        var sensorType = (SensorType)(argument.SubUUTType.UUTTypeID);

                        // Thermocouples need cold-junction settings before the sensor type is set.
                        // If the cold-junction command fails, the sensor type is never sent.
                        if (Wpf.ModuleBase.SubUUTTypeConstant.IsTc(argument.SubUUTType.UUTTypeID))
                        {
                            // Only an explicit External request maps to EXT. Every other CJCType
                            // value uses the internal reference.
                            var cjcType = argument.CJCType == Selbera.Comm.Data.Common.CJCType.External
                                    ? Selbera.Comm.Devices.Fluke5500.CJCType.EXT
                                    : Selbera.Comm.Devices.Fluke5500.CJCType.INT;

                            var fixValue = argument.FixedValue;

                            // Celsius is the default. Only TemperatureUnit.F switches to FAR, so
                            // any other unit, Kelvin included, is sent as CEL.
                            var unitType = Selbera.Comm.Devices.Fluke5500.Unit.CEL;
                            if (argument.Unit == Selbera.Domain.Thermology.TemperatureUnit.F)
                                unitType = Selbera.Comm.Devices.Fluke5500.Unit.FAR;
                            var r1 = _DeviceCommInstance.SetCJCType_TC(cjcType, fixValue, unitType);
                            if (!r1.IsCorrect)
                            {
                                return false;
                            }
                        }

                        var response1 = _DeviceCommInstance.SetSensorType(sensorType);
                        if (!response1.IsCorrect)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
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

        /// <summary>
        /// Reset means standby here. The result reflects only whether that command was accepted.
        /// </summary>
        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.Standby();
                if (response.IsCorrect)
                    return true;
                else
                    return false;
            }
        }

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { this._OnInstrumentComm += value; }
            remove { this._OnInstrumentComm -= value; }
        }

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

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes;}
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Builds CommSettings from the chosen mode. A mode not covered here leaves the previous
        /// settings unchanged. Open must be called afterwards for the new settings to take effect.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // Serial parameters from the configuration replace the ones loaded in the
                // constructor only when supplied. The port name always comes from
                // config.SerialPort.
                if (config.SerialPortConfig != null)
                {
                    SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, SerialPortConfig.Baudrate,
                    SerialPortConfig.DataBits, SerialPortConfig.StopBits, SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw on a malformed address or port. The
                // connection uses a 3000 timeout value and up to 3 connect retries.
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 3000)
                {
                    MaxConnectRetryCount = 3
                };
            }
            else if (config.CommunicationMode == CommunicationMode.GPIB)
            {
                // An empty or null GPIB address leaves the existing CommSettings in place.
                if (!string.IsNullOrEmpty(config.GPIBAddress))
                {
                    ISolutionDeviceInterface.CommSettings = new GPIBCommSettings(config.GPIBAddress);
                }
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == null) return false;
            // Matches by the type's simple name among the interfaces this object implements. A
            // class type therefore gives false unless an interface with the same name exists.
            return this.GetType().GetInterface(type.Name) != null;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion

        #region GeneralInterface

        int IDevice.DeviceAddress
        {
            get { return _DeviceAddress; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return true; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            _DeviceAddress = deviceAddress;
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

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
            get { return _DeviceCommInstance.Enabled; }
            set { _DeviceCommInstance.Enabled = value; }
        }

        /// <summary>
        /// Throws MissingCommSettingException when no settings exist; this throw is outside the
        /// try, so it reaches the caller. Any exception during open is logged and reported as
        /// false.
        /// </summary>
        bool IDevice.Open()
        {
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
                    // A driver that is still connected is closed first, so the old connection is
                    // not left open when it is replaced.
                    if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                        _DeviceCommInstance.Close();
                    // A fresh driver is built from the current settings each time. This is how new
                    // settings from InitializeCommunication take effect.
                    _DeviceCommInstance = new Selbera.Comm.Devices.Fluke5500Base(ISolutionDeviceInterface.CommSettings);
                    _DeviceCommInstance.RetryCount = 2;
                    return _DeviceCommInstance.Open();
                }
                catch (Exception exception)
                {
                    Cal2Logger.Instance.Exception(exception);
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
        /// The flag is set before subscribing, so the first event that arrives already passes the
        /// IsASyncReceived check. A driver must already exist.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived +=
                       new DataReceivedEventHandler(CommInstance_DataReceived);

        }
        /// <summary>
        /// Returns early when the device is disabled, async receiving is off, or another event is
        /// still being handled. The handling flag is cleared in finally, so an exception cannot
        /// leave it stuck at true.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            if (!ISolutionDeviceInterface.Enabled)
                return;
            if (!ISolutionDeviceInterface.IsASyncReceived)
                return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
                return;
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
            // A new delegate for the same instance method compares equal to the one added earlier,
            // so this removes the handler that RegisterAsyncReceivedHandler added.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -=
                       new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }

        /// <summary>
        /// Disposes only the driver's communication object. Without a driver, the null-conditional
        /// operators make this a no-op.
        /// </summary>
        void IDisposable.Dispose()
        {
            ((IDisposable)_DeviceCommInstance?.CommInstance)?.Dispose();
        }

        #endregion Interface ISolutionDevice

        #endregion Interface ISolutionDevice

        #region IMultiSource

        /// <summary>
        /// The source functions this device reports. IsContainSourceType compares entries by ID,
        /// not by reference.
        /// </summary>
        private List<SourceType> _SupportSourceTypes = new List<SourceType>()
        {
            SourceType.Ampere, SourceType.MilliAmpere,SourceType.MicroAmpere,
            SourceType.MillVolt, SourceType.Voltage,
            SourceType.Resistance,
            SourceType.Frequency,

            SourceType.ACAmpere,SourceType.ACMilliAmpere,SourceType.ACMicroAmpere,
            SourceType.ACMillVolt, SourceType.ACVoltage
        };

        List<SourceType> IMultiSource.SupportSourceTypes
        {
            get
            {
                return _SupportSourceTypes;
            }
        }

        SourceType _CurrentSourceType = SourceType.Unknown;
        SourceType IMultiSource.CurrentSourceType
        {
            get { return _CurrentSourceType; }
        }

        bool IMultiSource.IsContainSourceType(SourceType type)
        {
            return _SupportSourceTypes.Any(t => t.ID == type.ID);
        }

        /// <summary>
        /// An AC type is only recorded and no command is sent. The AC helper later sends amplitude
        /// and frequency together. For the other types the function switch runs under the lock. The
        /// type is recorded only when the instrument accepts the switch, so a failed switch keeps
        /// the previous type. Example: MilliAmpere goes to ChangeToSource_mA, and if IsCorrect then
        /// _CurrentSourceType becomes MilliAmpere.
        /// </summary>
        bool IMultiSource.SetSourceType(SourceType type)
        {
            if (SourceType.IsACType(type))
            {
                this._CurrentSourceType = type;
                return true;
            }
            lock (_lock)
            {
                iResponse r = new iResponse<bool>();
                if (IsCurrentSourceType(type))
                {
                    r = _DeviceCommInstance.ChangeToSource_mA();
                }
                else if (IsVoltageSourceType(type))
                {
                    r = _DeviceCommInstance.ChangeToSource_V();
                }
                else if (type == SourceType.Resistance)
                {
                    r = _DeviceCommInstance.ChangeToSource_OHM();
                }
                else if (type == SourceType.Frequency)
                {
                    r = _DeviceCommInstance.ChangeToSource_Hz();
                }
                else
                {
                    // Types outside current, voltage, resistance and frequency are rejected
                    // without any command.
                    return false;
                }
                if (r.IsCorrect)
                {
                    this._CurrentSourceType = type;
                    return true;
                }
                else
                    return false;
            }

        }

        /// <summary>
        /// The DC path needs a non-empty quantity and a recorded DC type. An AC type or Unknown
        /// type returns false, so SetSourceType must have succeeded first.
        /// </summary>
        bool IMultiSource.SetSourceValue(PhysicalQuantity source)
        {
            lock (_lock)
            {
                if (source == null || source.IsEmpty())
                    return false;
                if (_CurrentSourceType == SourceType.Unknown || SourceType.IsACType(_CurrentSourceType))
                    return false;
                return SetSourceValue(source);
            }
        }

        /// <summary>
        /// The AC path needs both quantities non-empty and a recorded AC type.
        /// </summary>
        bool IMultiSource.SetSourceValue(PhysicalQuantity source, PhysicalQuantity frequency)
        {
            lock (_lock)
            {
                if (source == null || source.IsEmpty() || frequency == null || frequency.IsEmpty())
                    return false;
                if (_CurrentSourceType == SourceType.Unknown || !SourceType.IsACType(_CurrentSourceType))
                    return false;
                return SetSourceValue(source, frequency);
            }

        }

        bool IMultiSource.SupportStandbyFunction
        {
            get { return true; }
        }

        bool IMultiSource.Standby()
        {
            lock (_lock)
            {
                // With no driver yet, response is null and standby reports false.
                var response = _DeviceCommInstance?.Standby();
                if (response != null && response.IsCorrect)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Returns PhysicalQuantity.Empty when the driver reports a failed query.
        /// </summary>
        PhysicalQuantity IMultiSource.GetSourceValue()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetSourceValue();
                if (response.IsCorrect)
                    return Cal2.MetrologyBase.PhysicalQuantity.CreateRightInstance(response.Result.Value,
                        response.Result.Unit);
            }
            return PhysicalQuantity.Empty;
        }

        List<PhysicalQuantity> IMultiSource.GetSourceValues()
        {
            lock (_lock)
            {
                // Each NaN reading becomes PhysicalQuantity.Empty, so the result keeps one entry
                // per reading. A failed query returns exactly two Empty entries.
                var response = _DeviceCommInstance.GetSourceValues();
                if (response.IsCorrect)
                {
                    List<Cal2.MetrologyBase.PhysicalQuantity> values = new List<Cal2.MetrologyBase.PhysicalQuantity>();
                    foreach (var item in response.Result)
                    {
                        if (double.IsNaN(item.Value))
                            values.Add(PhysicalQuantity.Empty);
                        else
                            values.Add(Cal2.MetrologyBase.PhysicalQuantity.CreateRightInstance(item.Value, item.Unit));
                    }
                    return values;
                }
            }
            return new List<Cal2.MetrologyBase.PhysicalQuantity>()
            {
                PhysicalQuantity.Empty,PhysicalQuantity.Empty
            };
        }

        /// <summary>
        /// No correction entries are supplied for this device.
        /// </summary>
        List<CorrectionBase> IMultiSourceAccuracyInfo.GetCorrectionList()
        {
            return new List<CorrectionBase>()
            {
               
            };
        }

        bool ITemperatureMultiSource.SetSourceOutput(Wpf.ModuleBase.UUTType sensorType, Cal2.MetrologyBase.Temperatures.Temperature temperature, TemperatureSourceCJCMode cjcMode, double fixValue)
        {
            // Converts the temperature by parsing the text form of its unit into the domain unit
            // type. Unit.Parse throws if that text is not recognized.
            var temperature1 =  new Selbera.Domain.Thermology.Temperature(temperature.Value, Selbera.Domain.Unit.Parse(temperature.Unit.ToString()));
            // The sensor type and cold-junction mode are configured by InitializeDevice. This call
            // sends only the temperature value.
            return (_DeviceCommInstance?.SetSourceValue_T(temperature1).IsCorrect).Value;
        }

        TemperatureSourceOutputInfo ITemperatureMultiSource.GetTemperatureSourceOutputInfo()
        {
            // Returns a default-constructed info object on every call.
            return new TemperatureSourceOutputInfo();
        }

        #endregion

        #region private method

        /// <summary>
        /// The DC helper: it finds the unit from its display text and returns false if the text
        /// cannot be parsed. Current, voltage and resistance are converted to base units and sent.
        /// Operate runs only if the value was accepted. Example: 20 mA becomes Current(20, mA), is
        /// converted to 0.02 A, is sent as 0.02, and then Operate turns the output on.
        /// </summary>
        private bool SetSourceValue(PhysicalQuantity physicalQuantity)
        {
            iResponse r = new iResponse();
            Unit unit;
            if (!Unit.TryParse(physicalQuantity.Unit.Display, out unit))
                return false;
            double value = 0;
            if (CurrentUnit.IsUnit(unit))
            {
                var c = new Selbera.Domain.Electricity.Current(physicalQuantity.Value, unit);
                value = c.ToUnit(CurrentUnit.A).Value;
            }
            else if (VoltageUnit.IsUnit(unit))
            {
                var c = new Selbera.Domain.Electricity.Voltage(physicalQuantity.Value, unit);
                value = c.ToUnit(VoltageUnit.V).Value;
            }
            else if (ResistanceUnit.IsUnit(unit))
            {
                var c = new Selbera.Domain.Electricity.Resistance(physicalQuantity.Value, unit);
                value = c.ToUnit(ResistanceUnit.Ohm).Value;
            }
            else if (FrequencyUnit.IsUnit(unit))
            {
                // Frequency is sent together with a fixed 5 V amplitude in its given unit. The
                // method returns straight away, without the Operate step used by the other
                // functions.
                var freq = new Selbera.Domain.Electricity.Frequency(physicalQuantity.Value, unit);
                r = _DeviceCommInstance.SetSourceValue_Hz(new Voltage(5, VoltageUnit.V), freq);
                return r.IsCorrect;
            }
            r = _DeviceCommInstance.SetSourceValue(value);
            if (r.IsCorrect)
            {
                r = _DeviceCommInstance.Operate();
            }
            return r.IsCorrect;
        }
        /// <summary>
        /// The AC helper: both units must parse from their display text. Amplitude and frequency
        /// are passed to the driver in their own units, with no conversion to base units.
        /// </summary>
        private bool SetSourceValue(PhysicalQuantity source, PhysicalQuantity frequency)
        {
            iResponse r = new iResponse();
            Unit sourceUnit, freqUnit;
            if (!Unit.TryParse(source.Unit.Display, out sourceUnit)
                || !Unit.TryParse(frequency.Unit.Display, out freqUnit))
                return false;
            var freq = new Selbera.Domain.Electricity.Frequency(frequency.Value, freqUnit);

            if (CurrentUnit.IsUnit(sourceUnit))
            {
                var current = new Current(source.Value, sourceUnit);
                r = _DeviceCommInstance.SetSourceValue_AC_Current(current, freq);
            }
            else if (VoltageUnit.IsUnit(sourceUnit))
            {
                var volt = new Voltage(source.Value, sourceUnit);
                r = _DeviceCommInstance.SetSourceValue_AC_Voltage(volt, freq);
            }
            return r.IsCorrect;
        }

        /// <summary>
        /// Counts both DC and AC current types, compared by ID. In SetSourceType, AC types return
        /// before reaching this check.
        /// </summary>
        private bool IsCurrentSourceType(SourceType type)
        {
            List<SourceType> directCurrenctTypes = new List<SourceType>()
            {
                    SourceType.Ampere,SourceType.MilliAmpere,SourceType.MicroAmpere,
                    SourceType.ACAmpere,SourceType.ACMilliAmpere,SourceType.ACMicroAmpere
            };
            return directCurrenctTypes.Any(t => t.ID == type.ID);
        }

        /// <summary>
        /// Like IsCurrentSourceType, this includes the AC voltage types and compares by ID. Both
        /// millivolt and volt types select the same voltage function.
        /// </summary>
        private bool IsVoltageSourceType(SourceType type)
        {
            List<SourceType> directCurrenctTypes = new List<SourceType>()
            {
                   SourceType.Voltage,SourceType.MillVolt, SourceType.ACVoltage, SourceType.ACMillVolt
            };
            return directCurrenctTypes.Any(t => t.ID == type.ID);
        }

        #endregion
    }
}
