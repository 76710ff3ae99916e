/*
 * Adapts a six-and-a-half-digit bench multimeter to the Cal2 device interfaces by wrapping a
 * Keithley2001 comm object created in Open. InitializeCommunication turns a
 * CommunicationConfiguration into CommSettings. Open then builds the comm object from those
 * settings, so every member that calls the meter needs Open to have run first. Two measuring paths
 * share that object: SetMeasureGear maps a named gear to a meter range and records
 * _PresentMeasuringGear, which GetMeasurementValue reads back in mV, Ω or mA. SetRangeGear instead
 * picks a range from a target quantity, records it in currentRange, and its GetMeasureValue
 * returns readings in that quantity's unit. Device calls on the gear path serialize on _lock.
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
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.Temperatures;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading;
using Selbera;
using Selbera.Comm;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.Keithley20XX.Data;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using CommSettings = Selbera.Comm.Core.CommSettings;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Voltage = Cal2.MetrologyBase.Electricity.Voltage;
using Current = Cal2.MetrologyBase.Electricity.Current;
using Resistance = Cal2.MetrologyBase.Electricity.Resistance;
using VoltageRange = Selbera.Comm.Devices.Keithley20XX.Data.VoltageRange;
using Unit = Selbera.Domain.Unit;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;
using ResistanceRange = Selbera.Comm.Devices.Keithley20XX.Data.ResistanceRange;
using CurrentRange = Selbera.Comm.Devices.Keithley20XX.Data.CurrentRange;

namespace Cal2.Device.KeithleyMultimeter
{
    /// <summary>
    /// Kel2001 六位半数字万用表
    /// </summary>
    [ConfigurableDevice("6000")]
    public class Kel2001 : MultimeterBase, IMultimeter, ISolutionDevice, IDevice, IDisposable, ISetNPLC, IDataAcquisitionRate, ISharingDevice, IMultimeterAccuracyInfo, IMeasuringCapability, IMultimeterPortLine, IMultimeterRangeGear
    {
        #region property
        /// <summary>
        /// <see cref="SerialPort"/> config
        /// </summary>
        SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// device commune instance
        /// </summary>
        Keithley2001 _DeviceCommInstance = null;

        /// <summary>
        /// Guards access to the comm object so that range changes and reads from different threads
        /// do not interleave on the same connection.
        /// </summary>
        object _lock = new object();

        private Thread SyncDataUploadThread;

        private string MemoryStr = string.Empty;

        /// <summary>
        /// Fills the fixed list of gears that the gear path accepts; SetMeasureGear maps gears in
        /// this list to meter ranges and sends Auto for all others.
        /// </summary>
        public Kel2001()
        {
            // Lets the class reach its own explicitly implemented interface members, such as
            // CommSettings, through a field instead of casting at each use.
            ISolutionDeviceInterface = this;
            // Loads the stored serial defaults for this meter; InitializeCommunication replaces
            // them when the configuration carries its own SerialPortConfig.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Keithley2001");
            _SupportMeasureingGearList = new List<MeasuringGearBase>()
            {
                VoltageMeasuringGear.AutoRange,
                VoltageMeasuringGear.U100mV,
                VoltageMeasuringGear.U1V,
                VoltageMeasuringGear.U10V,
                VoltageMeasuringGear.U100V,
                VoltageMeasuringGear.U1000V,
                ResistanceMeasuringGear.AutoRange,
                ResistanceMeasuringGear.R100ohm,
                ResistanceMeasuringGear.R1Kohm,
                ResistanceMeasuringGear.R10Kohm,
                ResistanceMeasuringGear.R100Kohm,
                CurrentMeasuringGear.AutoRange,
                CurrentMeasuringGear.I10mA,
                CurrentMeasuringGear.I100mA,
                CurrentMeasuringGear.I1A,
                CurrentMeasuringGear.I3A
            };
        }


        #region DeviceInfo
        /// <summary>
        /// Descriptor handed out through ISolutionDevice.DeviceInfo; callers may replace it through
        /// the setter.
        /// </summary>
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Keithley2001");
        ISolutionDevice ISolutionDeviceInterface;


        /// <summary>
        /// Fixed identifier, the same text used to load the serial defaults and to name the
        /// DeviceInfoBase.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get
            {
                return "Keithley2001";
            }
        }


        /// <summary>
        /// Created lazily by ClearSwitchStatus and cleared on later calls; GetSwitchValue does not
        /// return it.
        /// </summary>
        private SwitchValue _SwitchValue;

        #region NodeInfo
        private List<ISolutionDevice> _ISubDevices;
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return _ISubDevices; }
            set
            {
                _ISubDevices = value;
            }
        }
        private ISolutionDevice _HostDevice;
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set
            {
                _HostDevice = value;
            }
        }
        #endregion

        /// <summary>
        /// Queries the meter under _lock; _DeviceCommInstance is null until Open succeeds in
        /// creating it, so calling this earlier throws NullReferenceException.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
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

        /// <summary>
        /// whether had error
        /// </summary>
        bool ISolutionDevice.HasError
        {
            // Reports no error at any time; no meter state is consulted.
            get { return false; }
        }

        /// <summary>
        /// error message
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // Builds a new collection on every get, constructed with 1, so entries added by a
            // caller are not kept.
            get { return new DeviceErrorMessageCollection(1); }
        }

        /// <summary>
        /// The serial number read from the meter serves as the device code; like the other queries
        /// it needs Open to have created the comm object.
        /// </summary>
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
                return _DeviceCommInstance.GetName();
            }
        }

        /// <summary>
        /// get device version
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetName();
            }
        }


        /// <summary>
        /// Applies the requested acquisition rate when one is given, which also sets the NPLC
        /// through SetPresentRate. It then resets the present gear to the pulse auto-range gear, so
        /// a gear chosen earlier must be set again. No command is sent to the meter here.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            if (argument.MultimeterRate != DataAcquisitionRate.Unknown)
            {
                ((IDataAcquisitionRate)this).SetPresentRate(argument.MultimeterRate);
            }
            _PresentMeasuringGear = PluseMeasuringGear.AutoRange;
            return true;
        }


        /// <summary>
        /// Keyboard locking has no effect on this meter and always reports success, as do
        /// LostTrouble and Reset below.
        /// </summary>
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


        /// <summary>
        /// Backing delegate for OnInstrumentComm; handlers are stored but nothing in this class
        /// raises the event.
        /// </summary>
        private DeviceDataReceivedHandler _OnInstrumentComm;

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }


        /// <summary>
        /// Stored and returned as set; no code in this class reads it to time any receive loop.
        /// </summary>
        private int _SyncReceiveInterval = 300;

        /// <summary>
        /// synchronous sync receive interval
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

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        /// <summary>
        /// The three transports that InitializeCommunication knows how to turn into CommSettings;
        /// any other mode leaves the settings unchanged.
        /// </summary>
        ObservableCollection<Cal2.Device.Communications.CommunicationMode> _commModes
            = new ObservableCollection<Cal2.Device.Communications.CommunicationMode> { 
                                                                                                   Cal2.Device.Communications.CommunicationMode.SerialPort ,
                                                                                                   Cal2.Device.Communications.CommunicationMode.Network,
                                                                                        CommunicationMode.GPIB
                                                                                                };

        ObservableCollection<Cal2.Device.Communications.CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                return _commModes;
            }
        }

        Cal2.Device.Communications.CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return Cal2.Device.Communications.CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Must run before Open, which throws if no settings exist. Serial mode combines the port
        /// name from the config with the baud rate, data bits, stop bits and parity of
        /// _SerialPortConfig. Network mode parses the address and port text, so malformed text
        /// throws FormatException. GPIB mode only applies a non-empty address and otherwise keeps
        /// whatever settings were already there.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(Cal2.Device.Communications.CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // A null SerialPortConfig keeps the serial parameters loaded in the constructor or
                // by an earlier call.
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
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


        /// <summary>
        /// Accepts every test argument and every type without checking, and never acts as a host
        /// for another device.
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
        /// Fixed value returned while SupportDeviceAddress is false; SetDeviceAddress ignores its
        /// argument.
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


        /// <summary>
        /// Null until Open runs; after Open it is the instance created there.
        /// </summary>
        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }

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

        /// <summary>
        /// Reads the connection state of the comm object, so it throws NullReferenceException
        /// before the first Open.
        /// </summary>
        bool IDevice.Online
        {
            get { return _DeviceCommInstance.Connected; }
        }

        bool IDevice.Enabled
        {
            get
            { return _DeviceCommInstance.Enabled; }
            set
            {
                _DeviceCommInstance.Enabled = value;
            }

        }

        /// <summary>
        /// Requires CommSettings to be set, which InitializeCommunication does. It closes any
        /// connected earlier instance, builds a fresh comm object that retries failed exchanges
        /// twice, and returns the result of its Open. Any exception raised while building or
        /// opening is logged and reported as false, so callers see one failure value. The
        /// MissingCommSettingException thrown before the try is not caught here.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                // Closing a still-connected instance before replacing it keeps the old connection
                // from holding the port when the new object opens it.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected) _DeviceCommInstance.Close();
                _DeviceCommInstance = new Keithley2001(ISolutionDeviceInterface.CommSettings);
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
        /// Closes the connection without disposing it; Dispose releases the underlying CommInstance
        /// separately. Throws if Open never ran.
        /// </summary>
        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }

        private bool _IsASyncReceived = false;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }


        private bool _IsHandlingAsyncMessage;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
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
        /// Disposes only the inner CommInstance; if Open never created the comm object there is
        /// nothing to release.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        /// <summary>
        /// Filled in the constructor; the ChangeToMeasure methods only translate gears found in
        /// this list.
        /// </summary>
        private List<MeasuringGearBase> _SupportMeasureingGearList;
        /// <summary>
        /// Set by a successful ChangeToMeasure call or by InitializeDevice; its runtime type
        /// decides which reader GetMeasurementValue uses.
        /// </summary>
        private MeasuringGearBase _PresentMeasuringGear;

        List<MeasuringGearBase> IMultimeter.SupportMeasureingGearList
        {
            get
            {
                return _SupportMeasureingGearList;
            }
        }

        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get
            {
                return _PresentMeasuringGear;
            }
        }

        /// <summary>
        /// Uses four-wire resistance by default; the wire type only matters for resistance gears.
        /// </summary>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear)
        {
            return ((IMultimeter)this).SetMeasureGear(gear, RTDWireType.Wire4);
        }

        /// <summary>
        /// Dispatches by the runtime type of the gear. A gear that is none of current, voltage or
        /// resistance, including null, returns false without contacting the meter.
        /// </summary>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
        {
            bool isSet = false;
            if (gear is CurrentMeasuringGear)
            {
                isSet = ChangeToMeasure_A(gear);
            }
            else if (gear is VoltageMeasuringGear)
            {
                isSet = ChangeToMeasure_V(gear);
            }
            else if (gear is ResistanceMeasuringGear)
            {
                isSet = ChangeToMeasure_OHM(gear, wire);
            }

            return isSet;
        }

        /// <summary>
        /// Picks the reader from the type of the present gear, checking current, then resistance,
        /// then voltage. Each reader takes _lock again; Monitor lets the same thread re-enter, so
        /// the nested lock does not block. A gear of any other type yields PhysicalQuantity.Empty.
        /// </summary>
        PhysicalQuantity IMultimeter.GetMeasurementValue()
        {
            lock (_lock)
            {
                if (_PresentMeasuringGear is CurrentMeasuringGear)
                {
                    return GetMeasureValue_A();
                }

                if (_PresentMeasuringGear is ResistanceMeasuringGear)
                {
                    return GetMeasureValue_OHM();
                }

                if (_PresentMeasuringGear is VoltageMeasuringGear)
                {
                    return GetMeasureValue_V();
                }

                return PhysicalQuantity.Empty;
            }
        }


        SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (_lock)
            {
                //currently multimeter manul read doesn't support get switch status
                return null;

            }
        }

        /// <summary>
        /// Creates the switch value on first use and clears it on later calls; it reports success
        /// on every call.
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


        #endregion

        #region ISetNPLC
        /// <summary>
        /// NPLC limits and current value; SetNPLC rejects values outside 0.1 to 10.
        /// </summary>
        private double _MinNPLC = 0.1;
        private double _MaxNPLC = 10;
        private double _PresentNPLC = 1;

        double ISetNPLC.MinNPLC
        {
            get
            {
                return _MinNPLC;
            }

        }

        double ISetNPLC.MaxNPLC
        {
            get
            {
                return _MaxNPLC;
            }
        }

        double ISetNPLC.PresentNPLC
        {
            get
            {
                return _PresentNPLC;
            }

        }

        /// <summary>
        /// Bounds are inclusive: 0.1 and 10 are accepted, while 0.09 or 10.5 return false and leave
        /// _PresentNPLC unchanged. The value is only stored in this field; no code shown here sends
        /// it to the meter.
        /// </summary>
        bool ISetNPLC.SetNPLC(double nplc)
        {
            if (nplc > _MaxNPLC || nplc < _MinNPLC)
                return false;
            _PresentNPLC = nplc;
            return true;
        }
        #endregion

        #region IDataAcquisitionRate
        /// <summary>
        /// Rates offered to callers; SetPresentRate maps each one to an NPLC value.
        /// </summary>
        List<DataAcquisitionRate> _MyRates = new List<DataAcquisitionRate>()
        {
           DataAcquisitionRate.Fast ,
           DataAcquisitionRate.Medium ,
           DataAcquisitionRate.Slow
        };


        private DataAcquisitionRate _PresentRate = DataAcquisitionRate.Medium;


        List<DataAcquisitionRate> IDataAcquisitionRate.ConfigurableRates
        {
            get
            {
                return _MyRates;
            }
        }

        DataAcquisitionRate IDataAcquisitionRate.PresentDataAcquisitionRate
        {
            get
            {
                return _PresentRate;
            }
        }

        /// <summary>
        /// Stores the rate and derives the NPLC from it: Fast gives 0.1, Medium gives 1, and any
        /// other rate, including Slow or Unknown, gives 10. All three values lie within the NPLC
        /// limits, so the SetNPLC call always succeeds here.
        /// </summary>
        void IDataAcquisitionRate.SetPresentRate(DataAcquisitionRate rate)
        {
            _PresentRate = rate;

            if (rate == DataAcquisitionRate.Fast)
            {
                ((ISetNPLC)this).SetNPLC(0.1);
            }
            else if (rate == DataAcquisitionRate.Medium)
            {
                ((ISetNPLC)this).SetNPLC(1);
            }
            else
            {
                ((ISetNPLC)this).SetNPLC(10);
            }
        }

        /// <summary>
        /// Only Slow asks callers to wait 200 ms for integration; Fast and Medium report 0.
        /// </summary>
        int IDataAcquisitionRate.GetIntegrationTimeMilliseconds()
        {
            if (_PresentRate == DataAcquisitionRate.Slow)
            {
                return 200;//milliseconds
            }
            else
                return 0;
        }
        #endregion

        #region IMultimeterAccuracyInfo
        /// <summary>
        /// Tells callers to zero the meter; OpenZero and CloseZero forward to the comm object and
        /// report whether its response was correct.
        /// </summary>
        public bool IsNeedCloseZero
        {
            get { return true; }
        }
        public bool OpenZero()
        {
            return _DeviceCommInstance.OpenZero().IsCorrect;
        }
        public bool CloseZero()
        {
            return _DeviceCommInstance.CloseZero().IsCorrect;
        }
        /// <summary>
        /// Three fixed lines, for voltage, resistance and current in that order; GetAccuracyInfo
        /// returns matching lines in the same order, so the two texts pair up line by line.
        /// </summary>
        string IMultimeterAccuracyInfo.GetRangeInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("(-200~200)mV");
            sb.AppendLine("(-200~200)Ω");
            sb.Append("(-20~20)mA");

            return sb.ToString();
        }

        string IMultimeterAccuracyInfo.GetAccuracyInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("37ppm+6ppm");
            sb.AppendLine("56ppm+7ppm");
            sb.Append("400ppm+20ppm");

            return sb.ToString();
        }

        #endregion

        #region multimeter measurement function

        /// <summary>
        /// 设置万用表为电压测量模式
        /// </summary>
        /// <returns></returns>
        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            // Starts from Auto and only narrows the range when the gear is in the supported list
            // and matches a voltage entry. A null gear, a gear not in the list, or a non-voltage
            // gear therefore still switches the meter to voltage with auto range.
            lock (_lock)
            {
                VoltageRange vr = VoltageRange.Auto;
                if (gear != null)
                {
                    if (_SupportMeasureingGearList != null && _SupportMeasureingGearList.Count > 0)
                    {
                        if (_SupportMeasureingGearList.Contains(gear))
                        {
                            if (gear == VoltageMeasuringGear.AutoRange)
                            {
                                vr = VoltageRange.Auto;
                            }
                            else
                                if (gear == VoltageMeasuringGear.U100mV)
                                {
                                    vr = VoltageRange.U100mV;
                                }
                                else
                                    if (gear == VoltageMeasuringGear.U1V)
                                    {
                                        vr = VoltageRange.U1V;
                                    }
                                    else
                                        if (gear == VoltageMeasuringGear.U10V)
                                        {
                                            vr = VoltageRange.U10V;
                                        }
                                        else
                                            if (gear == VoltageMeasuringGear.U100V)
                                            {
                                                vr = VoltageRange.U100V;
                                            }
                                            else
                                                if (gear == VoltageMeasuringGear.U1000V)
                                                {
                                                    vr = VoltageRange.U1000V;
                                                }
                        }
                    }
                }


                Selbera.Comm.Devices.iResponse r = _DeviceCommInstance.ChangeToMeasure_Voltage(vr);
                if (r.IsCorrect)
                {
                    // The gear is stored only after the meter confirms the switch, so a failed
                    // command leaves the earlier gear and its reader in place. A null or unlisted
                    // gear that the meter accepts is stored as given.
                    _PresentMeasuringGear = gear;
                    return true;
                }

                return false;
            }
        }


        /// <summary>
        /// Returns Empty unless the present gear is a voltage gear, so a reading is never labeled
        /// with the wrong quantity.
        /// </summary>
        protected override PhysicalQuantity GetMeasureValue_V()
        {
            lock (_lock)
            {
                if (_PresentMeasuringGear is VoltageMeasuringGear)
                {
                    iResponse<double> result = _DeviceCommInstance.GetMeasureValue();
                    if (result.IsCorrect)
                    {
                        // The meter value is taken as volts and scaled to millivolts, for example
                        // 1.234 V becomes 1234 mV.
                        double val = result.Result * 1000;
                        Unit myUnit = VoltageUnit.mV;
                        return PhysicalQuantity.CreateRightInstance(val, myUnit.Display);
                    }
                }
                return PhysicalQuantity.Empty;
            }
        }


        /// <summary>
        /// Range selection follows the voltage method: only listed resistance gears narrow the
        /// range, and everything else measures with auto range. The wire type chooses two, three or
        /// four-wire sensing.
        /// </summary>
        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType)
        {
            lock (_lock)
            {
                ResistanceRange rr = ResistanceRange.Auto;
                OhmWires ow = OhmWires.Wire_4;
                if (gear != null)
                {
                    if (_SupportMeasureingGearList != null && _SupportMeasureingGearList.Count > 0)
                    {
                        if (_SupportMeasureingGearList.Contains(gear))
                        {
                            if (gear == ResistanceMeasuringGear.AutoRange)
                            {
                                rr = ResistanceRange.Auto;
                            }
                            else
                                if (gear == ResistanceMeasuringGear.R100ohm)
                                {
                                    rr = ResistanceRange.R100ohm;
                                }
                                else
                                    if (gear == ResistanceMeasuringGear.R1Kohm)
                                    {
                                        rr = ResistanceRange.R1Kohm;
                                    }
                                    else
                                        if (gear == ResistanceMeasuringGear.R10Kohm)
                                        {
                                            rr = ResistanceRange.R10Kohm;
                                        }
                                        else
                                            if (gear == ResistanceMeasuringGear.R100Kohm)
                                            {
                                                rr = ResistanceRange.R100Kohm;
                                            }
                        }
                    }
                }
                bool isSet = true;
                // Wire2 and Wire3 map directly, while Wire4 and Wire2To4 both use four-wire
                // sensing; any other value keeps the four-wire default.
                if (wireType == RTDWireType.Wire2) ow = OhmWires.Wire_2;
                else if (wireType == RTDWireType.Wire3) ow = OhmWires.Wire_3;
                else if (wireType == RTDWireType.Wire4 || wireType == RTDWireType.Wire2To4) ow = OhmWires.Wire_4;

                Selbera.Comm.Devices.iResponse r = _DeviceCommInstance.ChangeToMeasure_Resistance(ow, rr);
                if (r.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }

                return false;
            }
        }


        protected override PhysicalQuantity GetMeasureValue_OHM()
        {
            lock (_lock)
            {
                if (_PresentMeasuringGear is ResistanceMeasuringGear)
                {
                    iResponse<double> result = _DeviceCommInstance.GetMeasureValue();
                    if (result.IsCorrect)
                    {
                        // The resistance reading is used in ohms as returned, with no scaling.
                        double val = result.Result;
                        Unit myUnit = ResistanceUnit.Ohm;
                        return PhysicalQuantity.CreateRightInstance(val, myUnit.Display);
                    }
                }

                return PhysicalQuantity.Empty;
            }
        }


        /// <summary>
        /// Same mapping scheme for current: listed current gears narrow the range, and a null,
        /// unlisted or mismatched gear falls back to auto range.
        /// </summary>
        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                CurrentRange cr = CurrentRange.Auto;
                if (gear != null)
                {
                    if (_SupportMeasureingGearList != null && _SupportMeasureingGearList.Count > 0)
                    {
                        if (_SupportMeasureingGearList.Contains(gear))
                        {
                            if (gear == CurrentMeasuringGear.AutoRange)
                            {
                                cr = CurrentRange.Auto;
                            }
                            else
                                if (gear == CurrentMeasuringGear.I10mA)
                                {
                                    cr = CurrentRange.I10mA;
                                }
                                else
                                    if (gear == CurrentMeasuringGear.I100mA)
                                    {
                                        cr = CurrentRange.I100mA;
                                    }
                                    else
                                        if (gear == CurrentMeasuringGear.I1A)
                                        {
                                            cr = CurrentRange.I1A;
                                        }
                                        else
                                            if (gear == CurrentMeasuringGear.I3A)
                                            {
                                                cr = CurrentRange.I3A;
                                            }
                        }
                    }
                }
                Selbera.Comm.Devices.iResponse r = _DeviceCommInstance.ChangeToMeasure_Current(cr);
                if (r.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }

                return false;
            }
        }


        protected override PhysicalQuantity GetMeasureValue_A()
        {
            lock (_lock)
            {
                if (_PresentMeasuringGear is CurrentMeasuringGear)
                {
                    iResponse<double> result = _DeviceCommInstance.GetMeasureValue();
                    if (result.IsCorrect)
                    {
                        // The meter value is taken as amperes and scaled to milliamperes, for
                        // example 0.0025 A becomes 2.5 mA.
                        double val = result.Result * 1000;
                        Unit myUnit = CurrentUnit.mA;
                        return PhysicalQuantity.CreateRightInstance(val, myUnit.Display);
                    }
                }
                return PhysicalQuantity.Empty;
            }
        }

        #endregion

        /// <summary>
        /// The current terminal is built here with the shared mA port ID, a "2A" label and its own
        /// pin list instead of the stock mA entry. The other terminals come from the predefined
        /// ports.
        /// </summary>
        List<MultimeterPort> IMultimeterPortLine.GetMultimeterPorts()
        {
            ///24 as 4 connect to ground,pin 22 not in the table.
            MultimeterPort mA = new MultimeterPort(MultimeterPort.mA.ID, "2A", new List<int>() { 8, 9, 11, 12, 14, 15, 13, 7, 10 });
            return new List<MultimeterPort>()
            {
                 MultimeterPort.Ω_4Wire,
                 MultimeterPort.V_Ω,
                 MultimeterPort.Ω_4Wire_Com,
                 MultimeterPort.COM,
                 MultimeterPort.Null,
                 mA
              
              };
        }

        /// <summary>
        /// Fixed number of display digits reported for this meter.
        /// </summary>
        int IMultimeterPortLine.GetDisplayBits()
        {
            return 8;
        }

        #region IMultimeterRangeGear

        /// <summary>
        /// Uses four-wire resistance by default; isAC is passed through to the current and voltage
        /// switches only.
        /// </summary>
        bool IMultimeterRangeGear.SetRangeGear(PhysicalQuantity range, bool isAC = false)
        {
            return ((IMultimeterRangeGear)this).SetRangeGear(range, RTDWireType.Wire4, isAC);
        }

        /// <summary>
        /// Accepts only positive targets or values within 1e-8 of zero. A negative target such as
        /// -1 V returns false without contacting the meter. Inside that, the type test runs in the
        /// order current, voltage, resistance.
        /// </summary>
        bool IMultimeterRangeGear.SetRangeGear(PhysicalQuantity range, RTDWireType wire, bool isAC = false)
        {
            bool isSet = false;
            if (range.Value > 0 || Math.Abs(range.Value) < Math.Pow(10, -8))
            {

                Current curRg = range as Current;
                if (curRg != null)
                {
                    isSet = ChangeMeasureToCurrent(curRg, isAC);
                }
                else
                {
                    Voltage volRg = range as Voltage;
                    if (volRg != null)
                    {
                        isSet = ChangeMeasureToVoltage(volRg, isAC);
                    }
                    else
                    {
                        Resistance reRg = range as Resistance;
                        if (reRg != null)
                        {
                            isSet = ChangeMeasureToResistance(reRg, wire);
                        }
                    }
                }

                // currentRange changes only after the meter accepts the switch, so a failed call
                // leaves readings converted to the previous range's unit.
                if (isSet)
                {
                    currentRange = range;
                }
            }
            return isSet;
        }
        /// <summary>
        /// Target quantity from the last successful SetRangeGear; its type picks the base unit a
        /// reading is wrapped in, and its unit picks the unit returned.
        /// </summary>
        PhysicalQuantity currentRange;
        /// <summary>
        /// Returns Empty until a range has been set or when the meter response is not correct.
        /// Otherwise the raw value is wrapped in A, V or Ω by the type of currentRange and
        /// converted to that range's unit. For example, with a 10 mA range a reading of 0.005 is
        /// returned as 5 mA.
        /// </summary>
        PhysicalQuantity IMultimeterRangeGear.GetMeasureValue()
        {
            PhysicalQuantity v = PhysicalQuantity.Empty;
            if (currentRange != null)
            {
                iResponse<double> result = _DeviceCommInstance.GetMeasureValue();
                if (result.IsCorrect)
                {
                    Current cr = currentRange as Current;
                    if (cr != null)
                    {
                        v = new Current(result.Result, CurrentUnit.A).ToOtherUnit(cr.Unit);
                    }
                    else
                    {
                        Voltage valc = currentRange as Voltage;
                        if (valc != null)
                        {
                            v = new Voltage(result.Result, VoltageUnit.V).ToOtherUnit(valc.Unit);
                        }
                        else
                        {
                            Resistance rc = currentRange as Resistance;
                            if (rc != null)
                            {
                                v = new Resistance(result.Result, ResistanceUnit.Ohm).ToOtherUnit(rc.Unit);
                            }
                        }
                    }
                }
            }

            return v;
        }

        /// <summary>
        /// Picks the smallest range whose nominal value, scaled by 1.05, still holds the target,
        /// using thresholds of 2.1 A, 0.21 A, 0.021 A and 0.0021 A. For example, 0.5 A exceeds 0.21
        /// A and selects 1 A, while 0.1 A exceeds 0.021 A and selects 100 mA. Targets up to 0.0021
        /// A, including zero, use auto range.
        /// </summary>
        private bool ChangeMeasureToCurrent(Current rg, bool isAc)
        {
            CurrentRange cr = CurrentRange.Auto;
            double r = 1.05;
            if (rg != null)
            {
                if (rg > new Current(2.0 * r, Selbera.Domain.Electricity.CurrentUnit.A))
                {
                    cr = CurrentRange.I3A;
                }
                else if (rg > new Current(0.2*r, Selbera.Domain.Electricity.CurrentUnit.A))
                {
                    cr = CurrentRange.I1A;
                }
                else if (rg > new Current(0.02 * r, Selbera.Domain.Electricity.CurrentUnit.A))
                {
                    cr = CurrentRange.I100mA;
                }
                else if (rg > new Current(0.002 * r, Selbera.Domain.Electricity.CurrentUnit.A))
                {
                    cr = CurrentRange.I10mA;
                }
                else
                {
                    cr = CurrentRange.Auto;
                }
            }
            // The same range code is sent to either the AC or the DC current command, depending on
            // isAc.
            iResponse r1;
            if (isAc)
            {
                r1=_DeviceCommInstance.ChangeToMeasure_AC_Current(cr);
            }
            else
            {
                r1=_DeviceCommInstance.ChangeToMeasure_Current(cr);
            }
            return r1.IsCorrect;
        }

        /// <summary>
        /// Uses thresholds of 210 V, 21 V, 2.1 V and 0.21 V. For example, 10 V exceeds 2.1 V but
        /// not 21 V and selects 10 V, while 0.1 V selects 100 mV. Unlike the current method, small
        /// targets fall to the lowest fixed range, and only a null target keeps auto range.
        /// </summary>
        private bool ChangeMeasureToVoltage(Voltage rg, bool isAc)
        {
            VoltageRange vr = VoltageRange.Auto;
            double r = 1.05;
            if (rg != null)
            {
                if (rg > new Voltage(200.0*r, VoltageUnit.V))
                {
                    vr = VoltageRange.U1000V;
                }
                else if (rg > new Voltage(20.0 * r, VoltageUnit.V))
                {
                    vr = VoltageRange.U100V;
                }
                else if (rg > new Voltage(2.0 * r, VoltageUnit.V))
                {
                    vr = VoltageRange.U10V;
                }
                else if (rg > new Voltage(0.2 * r, VoltageUnit.V))
                {
                    vr = VoltageRange.U1V;
                }
                else
                {
                    vr = VoltageRange.U100mV;
                }
            }
            iResponse r1;
            if (isAc)
            {
                r1=_DeviceCommInstance.ChangeToMeasure_AC_Voltage(vr);
            }
            else
            {
                r1=_DeviceCommInstance.ChangeToMeasure_Voltage(vr);
            }
            return r1.IsCorrect;
        }

        /// <summary>
        /// Walks down from 210 MΩ to 21 Ω in steps of ten using the same 1.05 factor. For example,
        /// 100 Ω exceeds 21 Ω but not 210 Ω and selects 100 Ω, while 5 kΩ exceeds 2.1 kΩ and
        /// selects 10 kΩ. Targets above 210 MΩ and at or below 21 Ω both use auto range.
        /// </summary>
        private bool ChangeMeasureToResistance(Resistance rg, RTDWireType wireType)
        {
            ResistanceRange rr = ResistanceRange.Auto;
            OhmWires ow = OhmWires.Wire_4;
            double r = 1.05;
            if (rg != null)
            {
                if (rg > new Resistance(200.0 * r, ResistanceUnit.MOhm))
                {
                    rr = ResistanceRange.Auto;
                }
                else if (rg > new Resistance(20.0 * r, ResistanceUnit.MOhm))
                {
                    rr = ResistanceRange.R100Mohm;
                }
                else if (rg > new Resistance(2.0 * r, ResistanceUnit.MOhm))
                {
                    rr = ResistanceRange.R10Mohm;
                }
                else if (rg > new Resistance(200.0 * r, ResistanceUnit.kOhm))
                {
                    rr = ResistanceRange.R1Mohm;
                }
                else if (rg > new Resistance(20.0 * r, ResistanceUnit.kOhm))
                {
                    rr = ResistanceRange.R100Kohm;
                }
                else if (rg > new Resistance(2.0 * r, ResistanceUnit.kOhm))
                {
                    rr = ResistanceRange.R10Kohm;
                }
                else if (rg > new Resistance(200.0 * r, ResistanceUnit.Ohm))
                {
                    rr = ResistanceRange.R1Kohm;
                }
                else if (rg > new Resistance(20.0 * r, ResistanceUnit.Ohm))
                {
                    rr = ResistanceRange.R100ohm;
                }
                else
                {
                    rr = ResistanceRange.Auto;
                }
            }


            // Wire mapping matches ChangeToMeasure_OHM, so both resistance paths pick the same
            // sensing mode for the same RTDWireType.
            if (wireType == RTDWireType.Wire2) ow = OhmWires.Wire_2;
            else if (wireType == RTDWireType.Wire3) ow = OhmWires.Wire_3;
            else if (wireType == RTDWireType.Wire4 || wireType == RTDWireType.Wire2To4) ow = OhmWires.Wire_4;
            var r1=_DeviceCommInstance.ChangeToMeasure_Resistance(ow, rr);
            return r1.IsCorrect;
        }

        #endregion

        #region IMeasuringCapability
        /// <summary>
        /// Tells callers to read range information through the IMultimeter members of this device.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IMultimeter); }
        }
        #endregion

    }
}
