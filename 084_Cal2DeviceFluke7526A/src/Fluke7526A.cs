/*
 * Exposes one instrument through the application's device interfaces: pressure gauge, multimeter,
 * multi-function source, zeroing, 24 V loop power and temperature source. Each instrument
 * operation is forwarded to a communication object that IDevice.Open builds from the CommSettings
 * prepared by InitializeCommunication, so InitializeCommunication and then Open must run before
 * any instrument call. Commands from the measurement, source and pressure members are wrapped in
 * _lock, so the polling thread started by StartPostbackData and caller threads cannot interleave
 * commands. Reads choose their command from the gear last accepted by SetMeasureGear, and source
 * calls record the source type only after the instrument acknowledges.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.Temperatures;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.Fluke7526;
using Selbera.Comm.Devices.Fluke7526.Data;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Comm.Data.Fluke7526;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;

namespace Cal2.Device.Fluke7526A
{
    /// <summary>
    /// Nearly every member is an explicit interface implementation and is reachable only through a
    /// cast to that interface. The public surface is the constructor, PressureChannelType,
    /// SupportMeasureingGearList and the two SetMeasureGear overloads.
    /// </summary>
    [ConfigurableDevice("6000")]
    public class Fluke7526A : ISolutionDevice, IPressureGauge, IMultimeter, IMultiSource, IMultiZero, ISharingDevice, I24VPower, ITemperatureMultiSource, INotSupportFixCompensationGreaterThan0
    {
        /// <summary>
        /// Self-reference typed as the interface, so code inside the class can reach explicitly
        /// implemented members such as CommSettings, DeviceInfo, Enabled and DeviceCommInstance.
        /// </summary>
        ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// Stored by SetPressureChannel; GetPressure in this class does not read it.
        /// </summary>
        public PressureChannelType PressureChannelType { get; set; } = PressureChannelType.Unknown;

        /// <summary>
        /// Kept between GetSwitchValue calls so it can record the previous and current switch
        /// states; it is created on first use.
        /// </summary>
        SwitchValue _SwitchValue;
        private List<ISolutionDevice> _ISubDevices;
        /// <summary>
        /// Stays null until IDevice.Open succeeds in constructing it, so any member that
        /// dereferences it before Open throws a NullReferenceException.
        /// </summary>
        private Fluke7526Base _DeviceCommInstance = null;
        private ISolutionDevice _HostDevice;
        private DeviceDataReceivedHandler _OnInstrumentComm;
        /// <summary>
        /// Polling thread for StartPostbackData; null when no polling is running.
        /// </summary>
        Thread SyncDataUploadThread;
        /// <summary>
        /// Serialises every command sent to _DeviceCommInstance.
        /// </summary>
        private object _lock = new object();

        SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        public Fluke7526A()
        {
            ISolutionDeviceInterface = this;
            // Starts with the saved serial defaults stored under the device identifier;
            // InitializeCommunication replaces them when the configuration it receives carries its
            // own serial settings.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Fluke7526A");
            // Gears advertised to callers. SetMeasureGear also accepts voltage gears outside this
            // list (U100mV, U1V and U50V) because it maps them onto the same two instrument
            // ranges.
            _SupportMeasureingGearList = new List<MeasuringGearBase>()
            {
                VoltageMeasuringGear.U10V,
                VoltageMeasuringGear.U100V,
                CurrentMeasuringGear.I50mA,
                SwitchMeasuringGear.AutoRange
            };
        }

        string ISolutionDevice.DeviceID { get { return "Fluke7526A"; } }

        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                // Asks the communication object directly, so Open must have run first.
                return _DeviceCommInstance.IsExist();
            }
        }
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get => _ISubDevices;
            set { _ISubDevices = value; }
        }
        ISolutionDevice ISolutionDevice.HostDevice { get => _HostDevice; set => _HostDevice = value; }

        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Fluke7526A");
        DeviceInfoBase ISolutionDevice.DeviceInfo { get => _DeviceInfo; set => _DeviceInfo = value; }
        bool ISolutionDevice.HasError { get { return false; } }
        /// <summary>
        /// HasError is always false, and every read of ErrorMsgList returns a new empty collection,
        /// so errors are never accumulated here.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList { get { return new DeviceErrorMessageCollection(1); } }

        string ISolutionDevice.GetDeviceCode() { lock (_lock) return _DeviceCommInstance.GetSN(); }

        /// <summary>
        /// A failed query returns an empty string rather than throwing; GetDeviceVersion below
        /// follows the same rule.
        /// </summary>
        string ISolutionDevice.GetDeviceType() { lock (_lock) { var result = this._DeviceCommInstance.GetDevType(); return result.IsCorrect ? result.Result : string.Empty; } }

        string ISolutionDevice.GetDeviceVersion() { lock (_lock) { var result = this._DeviceCommInstance.GetVersion(); return result.IsCorrect ? result.Result : string.Empty; } }


        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // The rate is applied only when it is known and this object implements
            // IDataAcquisitionRate; otherwise the `as` cast yields null and the call is skipped.
            if(argument.MultimeterRate != DataAcquisitionRate.Unknown)
            {
                (this as IDataAcquisitionRate)?.SetPresentRate(argument.MultimeterRate);
            }
            // Resets the stored gear on every initialisation. Later reads depend on SetMeasureGear
            // replacing it with a current, voltage or switch gear.
            _PresentMeasuringGear = PluseMeasuringGear.AutoRange;
            return true;
        }
        bool ISolutionDevice.LockKeyboard(bool isLock) { lock (_lock) return true; }

        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }
        bool ISolutionDevice.Reset() { lock (_lock) return true; }
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm { add { _OnInstrumentComm += value; } remove { _OnInstrumentComm -= value; } }

        /// <summary>
        /// Polling period in milliseconds, used as the sleep between reads on the polling thread.
        /// </summary>
        int _SyncReceiveInterval = 300;
        int ISolutionDevice.SyncReceiveInterval { set { _SyncReceiveInterval = value; } get { return _SyncReceiveInterval; } }

        /// <summary>
        /// Polling and the asynchronous receive mode do not run together: this returns at once
        /// while RegisterAsyncReceivedHandler is in effect. A second call while a thread already
        /// exists does nothing, so at most one polling thread is created.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
                if (((IDevice)this).IsASyncReceived) return;
                if (SyncDataUploadThread == null)
                {
                    SyncDataUploadThread = new Thread(() =>
                    {
                        // The loop has no exit condition; it ends only when StopDataRecieve or
                        // Dispose aborts the thread, or when the process exits.
                        while (true)
                        {
                            System.Threading.Thread.Sleep(_SyncReceiveInterval);
                            try
                            {
                            // GetMeasurementValue takes _lock on its own, so a read on this thread
                            // waits for any command in progress on a caller thread.
                            PhysicalQuantity value = ((IMultimeter)this).GetMeasurementValue();
                            if (_OnInstrumentComm != null)
                            {
                                // Handlers receive a one-element list on every tick, including
                                // ticks where the read returned PhysicalQuantity.Empty.
                                _OnInstrumentComm((ISolutionDevice)this, new List<MeasureValueBase>() { value });
                            }
                            }
                            catch (Exception e) when (!(e is ThreadAbortException))
                            {
                                // Errors from a read or from a handler are logged and polling
                                // carries on at the next interval; the filter keeps
                                // ThreadAbortException out of the log when the thread is stopped.
                                Cal2Logger.Instance.Exception(e);
                            }
                        }

                    });
                    // As a background thread it does not keep the process alive on shutdown.
                    SyncDataUploadThread.IsBackground = true;
                    SyncDataUploadThread.Start();
                }
            }
        }

        /// <summary>
        /// Also returns early while the asynchronous mode is registered, so a polling thread
        /// started before registration keeps running until the mode is removed and this is called
        /// again, or until Dispose runs.
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
                if (((IDevice)this).IsASyncReceived) return;
                if (SyncDataUploadThread != null)
                {
                    SyncDataUploadThread.Abort();
                    SyncDataUploadThread = null;
                }
            }

        }
        bool ISolutionDevice.IsVirtualed { get { return false; } }

        /// <summary>
        /// The three transports that InitializeCommunication handles; SerialPort is the default.
        /// </summary>
        readonly ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network, CommunicationMode.GPIB };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes { get { return _commModes; } }
        CommunicationMode ISolutionDevice.DefaultCommMode { get { return CommunicationMode.SerialPort; } }

        /// <summary>
        /// Builds CommSettings only and does not connect; the new settings take effect on the next
        /// Open. For any other mode, and for GPIB with an empty address, the existing CommSettings
        /// are left unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                // Takes the port name from the configuration, and the baud rate, data bits, stop
                // bits and parity from _SerialPortConfig, which is either the saved default or the
                // configuration's override.
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException on malformed text, and that
                // exception reaches the caller.
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
            }
            else if (config.CommunicationMode == CommunicationMode.GPIB)
            {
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
        /// <summary>
        /// The object reports itself as being of type IMultimeter only, even though it implements
        /// several other device interfaces.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IMultimeter)) return true;
            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        /// <summary>
        /// Addressing is not supported: the address is a fixed value and SetDeviceAddress ignores
        /// its argument.
        /// </summary>
        int IDevice.DeviceAddress { get { return 0xff; } }
        bool IDevice.SupportDeviceAddress { get { return false; } }
        void IDevice.SetDeviceAddress(int deviceAddress) { }
        bool IDevice.SupportConfigUsbLocation { get { return false; } }
        BaseDevice IDevice.DeviceCommInstance { get { return _DeviceCommInstance; } }

        CommSettings _CommSettings;
        CommSettings IDevice.CommSettings { get => this._CommSettings; set => this._CommSettings = value; }

        /// <summary>
        /// Both properties read the communication object directly and throw before the first Open.
        /// </summary>
        bool IDevice.Online { get { return _DeviceCommInstance.Connected; } }
        bool IDevice.Enabled { get { return _DeviceCommInstance.Enabled; } set { _DeviceCommInstance.Enabled = value; } }
        /// <summary>
        /// A missing CommSettings throws MissingCommSettingException from outside the try block, so
        /// that case reaches the caller. Failures while closing, constructing or opening are logged
        /// and reported as false.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException($"please set communication parameter before connecting");
            }

            try
            {
                // Closes a still-connected earlier instance before replacing it, so the old
                // channel is not left open.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                // A new communication object is created on every Open. Settings changed by
                // InitializeCommunication are applied here, and a failed command is retried twice.
                _DeviceCommInstance = new Fluke7526Base(ISolutionDeviceInterface.CommSettings) { RetryCount = 2 };
                return _DeviceCommInstance.Open();
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
                return false;
            }
        }
        void IDevice.OnBeforeClose()
        {
        }
        /// <summary>
        /// Closes only the channel; a polling thread keeps running until StopDataRecieve or
        /// Dispose.
        /// </summary>
        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }
        bool _IsASyncReceived = false;
        bool IDevice.IsASyncReceived => _IsASyncReceived;

        bool _IsHandlingAsyncMessage = false;
        bool IDevice.IsHandlingAsyncMessage => _IsHandlingAsyncMessage;

        /// <summary>
        /// The flag is set before subscribing, so StartPostbackData and StopDataRecieve already
        /// return early by the time notifications can arrive. DeviceCommInstance must exist, so
        /// Open must have run.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        /// <summary>
        /// Returns early unless the device is enabled, the asynchronous mode is registered and no
        /// other notification is being handled. The finally block always clears the handling flag.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            if (!ISolutionDeviceInterface.Enabled) return;
            if (!ISolutionDeviceInterface.IsASyncReceived) return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage) return;
            try
            {
                _IsHandlingAsyncMessage = true;
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
            finally { _IsHandlingAsyncMessage = false; }
        }
        /// <summary>
        /// Unsubscribes first and then clears the flag, which lets polling be started again.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }
        /// <summary>
        /// Stops polling and disposes the underlying channel; this dereferences
        /// _DeviceCommInstance, so it expects Open to have run.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (SyncDataUploadThread != null)
            {
                SyncDataUploadThread.Abort();
                SyncDataUploadThread = null;
            }

            _DeviceCommInstance.CommInstance.Dispose();
        }
        #region IPressureGauge

        /// <summary>
        /// Only records the channel type and sends nothing to the instrument.
        /// </summary>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType) { PressureChannelType = channelType; }

        /// <summary>
        /// A failed read returns Pressure.Empty. On success the instrument's unit is passed on as
        /// text, so the returned Pressure carries whatever unit the instrument reports.
        /// </summary>
        Pressure IPressureGauge.GetPressure()
        {
            lock (_lock)
            {
                Pressure result = Pressure.Empty;
                var resultp = _DeviceCommInstance.GetMeasureValue_P();
                if (resultp.IsCorrect)
                {
                    result = new Pressure(resultp.Result.Value, resultp.Result.Unit.ToString());
                }
                return result;
            }
        }

        /// <summary>
        /// No range is read from the instrument; callers always get PressureRange.Empty.
        /// </summary>
        PressureRange IPressureGauge.GetPressureRange() { lock (_lock) return PressureRange.Empty; }

        /// <summary>
        /// Returns the instrument's acknowledgement of the parsed unit, or false when it is not
        /// acknowledged.
        /// </summary>
        bool IPressureGauge.SetPressureUnit(string unit) { lock (_lock) { bool result = false; var resultp = _DeviceCommInstance.SetPressureUnit(Unit.Parse(unit)); if (resultp.IsCorrect) { result = resultp.IsCorrect; } return result; } }

        bool IPressureGauge.Zero()
        {
            lock (_lock)
            {
                // Sends the same zero command with argument 0 that IMultiZero.OpenZero sends.
                var resultp = _DeviceCommInstance.SetCalibrationMeasureZero(0);
                return resultp.IsCorrect;
            }
        }

        /// <summary>
        /// Accuracy is not provided; callers receive null.
        /// </summary>
        PressureAccuracy IPressureGauge.GetPressureAccuracy() { return null; }

        #endregion
        MeasuringGearBase IMultimeter.PresentMeasuringGear => _PresentMeasuringGear;
        MeasuringGearBase _PresentMeasuringGear;
        List<MeasuringGearBase> _SupportMeasureingGearList;
        public List<MeasuringGearBase> SupportMeasureingGearList
        {
            get { return _SupportMeasureingGearList; }
        }

        /// <summary>
        /// Uses a four-wire RTD connection by default.
        /// </summary>
        public bool SetMeasureGear(MeasuringGearBase gear)
        {
            return ((IMultimeter)this).SetMeasureGear(gear, RTDWireType.Wire4);
        }
        /// <summary>
        /// Maps the gear onto an instrument function. For example, U1V selects the DC10V type and
        /// U50V selects DC100V. Any gear without a branch, such as another voltage gear or a TC
        /// gear, leaves result null, so the call returns false and keeps the previous gear.
        /// </summary>
        public bool SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
        {
            lock (_lock)
            {
                iResponse result = null;
                if (gear is CurrentMeasuringGear)
                {
                    result = _DeviceCommInstance.SetDCIMeasurementType();
                }
                else if (gear is VoltageMeasuringGear gear1)
                {
                    if (gear1 == VoltageMeasuringGear.U100mV || gear1 == VoltageMeasuringGear.U1V || gear1 == VoltageMeasuringGear.U10V)
                    {
                        result = _DeviceCommInstance.SetMeasurementType(Selbera.Comm.Devices.Fluke7526.MeasurementType.DC10V);
                    }
                    else if (gear1 == VoltageMeasuringGear.U50V || gear1 == VoltageMeasuringGear.U100V)
                    {
                        result = _DeviceCommInstance.SetMeasurementType(Selbera.Comm.Devices.Fluke7526.MeasurementType.DC100V);
                    }
                }
                else if (gear is SwitchMeasuringGear)
                {
                    result = _DeviceCommInstance.SetSwitchMeasurementType();
                }

                if (result != null && result.IsCorrect)
                {
                    // The gear is stored only after the instrument acknowledges, because
                    // GetMeasurementValue chooses its read command from this field.
                    _PresentMeasuringGear = gear;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Chooses the read command from the stored gear's type. A switch gear, or any other gear
        /// without a branch, leaves result null and returns PhysicalQuantity.Empty; switch states
        /// are read through GetSwitchValue instead.
        /// </summary>
        PhysicalQuantity IMultimeter.GetMeasurementValue()
        {
            lock (_lock)
            {
                iResponse<IPhysicalQuantity> result = null;
                if (_PresentMeasuringGear is CurrentMeasuringGear)
                {
                    result = _DeviceCommInstance.GetMeasureValue_mA();
                }
                else if (_PresentMeasuringGear is VoltageMeasuringGear gear)
                {
                    result = _DeviceCommInstance.GetMeasureValue_V();
                }
                else if (_PresentMeasuringGear is TCMeasuringGear)
                {
                    result = _DeviceCommInstance.GetMeasureValue_Temperature();
                }
                // Treats a failed response, a missing result and an empty quantity the same way,
                // so callers never receive null from this method.
                if (result?.IsCorrect == true && result.Result?.IsEmpty() == false)
                {
                    return PhysicalQuantity.CreateRightInstance(result.Result.Value, result.Result.Unit.ToString());
                }
                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// Returns the same SwitchValue instance on every call, so a reference kept by a caller
        /// changes with later reads. A failed read or an Unknown state returns null and leaves the
        /// stored states alone.
        /// </summary>
        SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetMeasureValue_Switch();
                if (result.IsCorrect)
                {
                    if (_SwitchValue == null) _SwitchValue = new SwitchValue();
                    if (result.Result == OpenCloseState.Unknown) return null;
                    // An Open reading is reported as SwitchStatus.On and any other known state as
                    // Off.
                    var status = result.Result == OpenCloseState.Open ? SwitchStatus.On : SwitchStatus.Off;
                    // Trace: the first read is Open, so Status1 and Status2 both become On with
                    // empty action pressures. A later Closed read moves On into Status1, sets
                    // Status2 to Off and clears ActionPressure2. Repeated reads of the same state
                    // update only CurrentStatus.
                    if (_SwitchValue.Status2 == SwitchStatus.Unknown)
                    {
                        _SwitchValue.Status1 = _SwitchValue.Status2 = status;
                        _SwitchValue.ActionPressure1 = _SwitchValue.ActionPressure2 = Pressure.Empty;
                    }
                    else if (status != _SwitchValue.Status2)
                    {
                        _SwitchValue.Status1 = _SwitchValue.Status2;
                        _SwitchValue.ActionPressure1 = _SwitchValue.ActionPressure2;
                        _SwitchValue.Status2 = status;
                        _SwitchValue.ActionPressure2 = Pressure.Empty;
                    }
                    _SwitchValue.CurrentStatus = status;
                    return _SwitchValue;
                }
                return null;
            }
        }
        /// <summary>
        /// Always returns true. It creates the tracker if none exists and otherwise clears its
        /// recorded states, so the next GetSwitchValue starts tracking again.
        /// </summary>
        bool IMultimeter.ClearSwitchStatus()
        {
            lock (_lock)
            {
                if (_SwitchValue == null) _SwitchValue = new SwitchValue();
                else _SwitchValue.ClearStatus();
                return true;
            }
        }

        private string MemoryStr=string.Empty;

        List<SourceType> _SupportSourceTypes = new List<SourceType>() { SourceType.MilliAmpere, SourceType.MillVolt, SourceType.Resistance, SourceType.Voltage, SourceType.Voltage24 };
        SourceType _CurrentSourceType = SourceType.Unknown;
        List<SourceType> IMultiSource.SupportSourceTypes => _SupportSourceTypes;
        SourceType IMultiSource.CurrentSourceType => _CurrentSourceType;

        bool IMultiSource.IsContainSourceType(SourceType type) { return _SupportSourceTypes?.Contains(type) ?? false; }
        /// <summary>
        /// Selects the function by sourcing a zero value (0 mA, 0 V or 0 mV) and does not call
        /// Operate. Any type without a branch, including Unknown and Voltage24, returns false
        /// before any command is sent. CurrentSourceType changes only on success.
        /// </summary>
        bool IMultiSource.SetSourceType(SourceType type)
        {
            lock (_lock)
            {
                iResponse result = null;
                if (type == SourceType.MilliAmpere)
                {
                    result = _DeviceCommInstance.Source_mA(0);
                }
                else if (type == SourceType.Voltage)
                {
                    result = _DeviceCommInstance.Source_V(0);
                }
                else if (type == SourceType.MillVolt)
                {
                    result = _DeviceCommInstance.Source_mV(0);
                }
                else if (type == SourceType.Resistance)
                {
                    // Resistance first sources 10 ohms and then selects the range from DeviceInfo.
                    // This is the reverse of the order used in SetSourceValue, and the range is
                    // skipped if the first command fails.
                    result = _DeviceCommInstance.Source_OHM(10);
                    if (result.IsCorrect)
                    {
                        if (ISolutionDeviceInterface.DeviceInfo.Is4000ohmSourceRanges)
                        {
                            result = _DeviceCommInstance.TransformRTD_Types(RTD_Types.RES4000OHM);
                        }
                        else
                            result = _DeviceCommInstance.TransformRTD_Types(RTD_Types.RES400OHM);
                    }
                }
                else
                {
                    return false;
                }

                if (result.IsCorrect)
                {
                    _CurrentSourceType = type;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// The source function is chosen by comparing the unit's display text. For example, 12 mA
        /// calls Source_mA(12) and then Operate, and records MilliAmpere. An unmatched unit leaves
        /// result null and returns false without sending a command.
        /// </summary>
        bool IMultiSource.SetSourceValue(PhysicalQuantity value)
        {
            lock (_lock)
            {
                iResponse result = null;

                SourceType type = SourceType.Unknown;
                if (value.Unit.Display == CurrentUnit.mA.Display)
                {
                    result = _DeviceCommInstance.Source_mA(value.Value);
                    type = SourceType.MilliAmpere;
                }
                else if (value.Unit.Display == VoltageUnit.mV.Display)
                {
                    result = _DeviceCommInstance.Source_mV(value.Value);
                    type = SourceType.MillVolt;
                }
                else if (value.Unit.Display == VoltageUnit.V.Display)
                {
                    result = _DeviceCommInstance.Source_V(value.Value);
                    type = SourceType.Voltage;
                }
                else if (value.Unit.Display == ResistanceUnit.Ohm.Display)
                {
                    // For resistance the range is selected before the value is sent, and the value
                    // is sent only if the range change is acknowledged.
                    if (ISolutionDeviceInterface.DeviceInfo.Is4000ohmSourceRanges)
                    {
                        result = _DeviceCommInstance.TransformRTD_Types(RTD_Types.RES4000OHM);
                    }
                    else
                        result = _DeviceCommInstance.TransformRTD_Types(RTD_Types.RES400OHM);

                    if (result.IsCorrect)
                    {
                        result = _DeviceCommInstance.Source_OHM(value.Value);
                        type = SourceType.Resistance;
                    }
                }
                if (result?.IsCorrect == true)
                {
                    // Output is switched on only after the set command succeeds, and the source
                    // type is recorded only when Operate also succeeds.
                    result = _DeviceCommInstance.Operate(); ;
                    if (result.IsCorrect)
                    {
                        _CurrentSourceType = type;
                        return true;
                    }
                }

                return false;
            }
        }
        /// <summary>
        /// A failed read returns null here, while GetSourceValues below returns a list holding
        /// PhysicalQuantity.Empty.
        /// </summary>
        PhysicalQuantity IMultiSource.GetSourceValue()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetSourceValue();
                if (result.IsCorrect)
                {
                    return PhysicalQuantity.CreateRightInstance(result.Result.Value, result.Result.Unit);
                }
            }
            return null;
        }
        List<PhysicalQuantity> IMultiSource.GetSourceValues()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetSourceValue();
                if (result.IsCorrect)
                {
                    return new List<PhysicalQuantity>()
                {
                    PhysicalQuantity.CreateRightInstance(result.Result.Value, result.Result.Unit)
                };
                }
            }
            return new List<PhysicalQuantity>() { PhysicalQuantity.Empty };
        }

        /// <summary>
        /// Sourcing with a frequency is not supported; this always returns false without a command.
        /// </summary>
        bool IMultiSource.SetSourceValue(PhysicalQuantity source, PhysicalQuantity frequency)
        {
            return false;
        }


        bool IMultiSource.SupportStandbyFunction { get { return true; } }
        /// <summary>
        /// Returns the instrument's acknowledgement of the standby command.
        /// </summary>
        bool IMultiSource.Standby()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.Standby();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Zeroing needs no closing step: IsNeedCloseZero is false and CloseZero always returns
        /// false.
        /// </summary>
        bool IMultiZero.IsNeedCloseZero => false;
        bool IMultiZero.OpenZero()
        {
            // Like the other device commands, this call takes _lock.
            lock (_lock) return _DeviceCommInstance.SetCalibrationMeasureZero(0).IsCorrect ;

        }
        bool IMultiZero.CloseZero()
        {
            return false;
        }

        /// <summary>
        /// True switches the loop power on and false switches it off; the result is the
        /// instrument's acknowledgement.
        /// </summary>
        bool I24VPower.Open24V(bool open)
        {
            lock (_lock)
            {
                iResponse result;
                if (open)
                {
                    result = _DeviceCommInstance.EnablesLoopPower();
                }
                else
                {
                    result = _DeviceCommInstance.DisablesLoopPower();
                }
                return result.IsCorrect;
            }
        }

        /// <summary>
        /// Thermocouples always use internal cold-junction compensation, and a request for
        /// FixCompensation is refused with false. Ids that GetTCSensorType or GetRTDSensorType do
        /// not list fall back to their defaults. Output is switched on with Operate only after the
        /// source change is acknowledged.
        /// </summary>
        bool ITemperatureMultiSource.SetSourceOutput(UUTType sensorType, Temperature temperature, TemperatureSourceCJCMode cjcMode,double fixValue)
        {
            lock (_lock)
            {
            bool result = false;
            // This method holds _lock. TC and RTD types are handled; any other sensor type
            // returns false without sending a command.
            if(SubUUTTypeConstant.IsTc(sensorType.UUTTypeID))
            {
                if(cjcMode == TemperatureSourceCJCMode.FixCompensation)
                {
                    return false;
                }
                // Example: a J-type id maps to TC_Types.J; an id not listed in GetTCSensorType
                // becomes K.
                var type = GetTCSensorType(sensorType.UUTTypeID);
                result= _DeviceCommInstance.ChangeToSource_TC(
                    type,
                    ColdJunctionCompensation.INT,
                    temperature.ToXmasValue()
                    ).IsCorrect;
            }
            else if(SubUUTTypeConstant.IsRTD(sensorType.UUTTypeID))
            {
                // RTD ids not listed in GetRTDSensorType become RES400OHM, which sources plain
                // resistance rather than a sensor curve.
                var type = GetRTDSensorType(sensorType.UUTTypeID);
                result = _DeviceCommInstance.ChangeToSource_RTD(
                    type,
                    temperature.ToXmasValue()
                    ).IsCorrect;
            }
            if(result)
            {
                return _DeviceCommInstance.Operate().IsCorrect;
            }
            return false;
            }
        }

        /// <summary>
        /// Returns null when the query fails. The `as Temperature` cast yields null if the created
        /// quantity is not a Temperature.
        /// </summary>
        TemperatureSourceOutputInfo ITemperatureMultiSource.GetTemperatureSourceOutputInfo()
        {
            lock (_lock)
            {
            var result = _DeviceCommInstance.GetTemperatureSourceInfo();
            if(result.IsCorrect)
            {
                TemperatureSourceOutputInfo info = new TemperatureSourceOutputInfo();
                info.Temperature = PhysicalQuantity.CreateRightInstance(result.Result.Temperature.Value, result.Result.Temperature.Unit)as Temperature;
                info.Electric = PhysicalQuantity.CreateRightInstance(result.Result.Electric.Value, result.Result.Electric.Unit);
                info.SourceItemSubType = result.Result.SourceItemSubType;
                // Any compensation other than INT is reported as FixCompensation, and the
                // cold-junction temperature is always NaN. A mode other than TC or RTD leaves
                // SourceItem and the CJC fields at their defaults.
                if(result.Result.Mode == TemperatureMode.TC)
                {
                    info.SourceItem = TemperatureSourceItem.TC;
                    if(result.Result.ColdJunctionCompensation == ColdJunctionCompensation.INT)
                    {
                        info.CJCMode = TemperatureSourceCJCMode.InternalCompensation.ToString();
                    }
                    else
                    {
                        info.CJCMode = TemperatureSourceCJCMode.FixCompensation.ToString();
                    }
                    info.CJCTemperatureValue = double.NaN;
                }
                else if(result.Result.Mode == TemperatureMode.RTD)
                {
                    info.CJCMode = string.Empty;
                    info.CJCTemperatureValue = double.NaN;
                    info.SourceItem = TemperatureSourceItem.RTD;

                }
                return info;
            }
            return null;
            }
        }
        /// <summary>
        /// Maps an application sensor id to the instrument's thermocouple type, starting from K, so
        /// K and any id not listed produce K.
        /// </summary>
        TC_Types GetTCSensorType(int uutTypeId)
        {
            var type = TC_Types.K;
            switch (uutTypeId)
            {
                case SubUUTTypeConstant.T_NOBLE_METAL_TC_B:
                    type = TC_Types.B;
                    break;
                case SubUUTTypeConstant.T_CHEAP_METAL_TC_C:
                    type = TC_Types.C;
                    break;
                case SubUUTTypeConstant.T_CHEAP_METAL_TC_E:
                    type = TC_Types.E;
                    break;
                case SubUUTTypeConstant.T_CHEAP_METAL_TC_J:
                    type = TC_Types.J;
                    break;
                case SubUUTTypeConstant.T_CHEAP_METAL_TC_L:
                    type = TC_Types.L;
                    break;
                case SubUUTTypeConstant.T_CHEAP_METAL_TC_N:
                    type = TC_Types.N;
                    break;
                case SubUUTTypeConstant.T_NOBLE_METAL_TC_R:
                    type = TC_Types.R;
                    break;
                case SubUUTTypeConstant.T_NOBLE_METAL_TC_S:
                    type = TC_Types.S;
                    break;
                case SubUUTTypeConstant.T_CHEAP_METAL_TC_T:
                    type = TC_Types.T;
                    break;
                case SubUUTTypeConstant.T_CHEAP_METAL_TC_U:
                    type = TC_Types.U;
                    break;
                case SubUUTTypeConstant.XK:
                    type = TC_Types.XK;
                    break;
            }
            return type;
        }
        /// <summary>
        /// Maps an application sensor id to the instrument's RTD curve. Ids not listed keep the
        /// RES400OHM default.
        /// </summary>
        RTD_Types GetRTDSensorType(int uutTypeId)
        {
            var type = RTD_Types.RES400OHM;
            switch (uutTypeId)
            {
                case SubUUTTypeConstant.PT100_3851:
                    type = RTD_Types.PT3851;
                    break;
                case SubUUTTypeConstant.T_RTD_PT100_385:
                    type = RTD_Types.PT385_100;
                    break;
                case SubUUTTypeConstant.T_RTD_PT100_3916:
                    type = RTD_Types.PT3916;
                    break;
                case SubUUTTypeConstant.JPT100_385:
                    type = RTD_Types.JPT100;
                    break;
                case SubUUTTypeConstant.JPT100_426:
                    type = RTD_Types.JPT100_O;
                    break;
                case SubUUTTypeConstant.T_RTD_NI100_617:
                    type = RTD_Types.Ni100;
                    break;
                case SubUUTTypeConstant.T_RTD_NI120_672:
                    type = RTD_Types.NI120;
                    break;
                case SubUUTTypeConstant.Cu100_427:
                    type = RTD_Types.Cu100;
                    break;
            }
            return type;
        }
    }
}
