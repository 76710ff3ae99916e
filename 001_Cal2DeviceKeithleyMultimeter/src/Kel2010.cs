/*
 * Adapts a bench multimeter reached over serial port, network socket or GPIB to the application's
 * device interfaces, so callers can open it, choose a measuring function and range, and read
 * values as physical quantities. InitializeCommunication builds the communication settings and
 * Open consumes them, creating the comm instance that later device calls delegate to; that
 * instance stays null until Open runs. There are two separate selection paths. SetMeasureGear
 * picks from a fixed gear list and records _PresentMeasuringGear for GetMeasurementValue, while
 * SetRangeGear derives a range from a target quantity and records currentRange for the range-gear
 * GetMeasureValue. The acquisition rate fixes the NPLC value, which every function or range change
 * command sends along, and _lock serializes most device calls.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using Cal2.Device.Base;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.Device.Base.DeviceInfo;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Domain;
using Cal2.DomainModel.Temperatures;
using Selbera.Domain.Electricity;
using System.Collections.ObjectModel;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Voltage = Cal2.MetrologyBase.Electricity.Voltage;
using Current = Cal2.MetrologyBase.Electricity.Current;
using Resistance = Cal2.MetrologyBase.Electricity.Resistance;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;

namespace Cal2.Device.KeithleyMultimeter
{
    /// <summary>
    /// Multimeter driver that implements each interface explicitly, so most members are reachable
    /// only through an interface-typed reference; this is why the class calls its own members via
    /// casts such as ((ISetNPLC)this) or through ISolutionDeviceInterface.
    /// </summary>
    [ConfigurableDeviceAttribute("6000")]
    public class Kel2010 :MultimeterBase,
        IMultimeter,
        ISolutionDevice,
        IDevice,
        IDisposable,
        ISetNPLC,
        IDataAcquisitionRate,
        ISharingDevice,
        IMultimeterAccuracyInfo,
        IMeasuringCapability,
        IMultimeterPortLine,
        IMultimeterRangeGear
        
    {
        #region private fields
        /// <summary>
        /// Starts as a fresh default config and is replaced in the constructor by the saved one;
        /// InitializeCommunication may replace it again when the caller supplies its own serial
        /// settings.
        /// </summary>
        private Communications.SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Live connection object created by Open; any member that dereferences it throws
        /// NullReferenceException if called before Open.
        /// </summary>
        private Selbera.Comm.Devices.Keithley2010 _DeviceCommInstance = null;
        /// <summary>
        /// Shared monitor for device traffic; C# locks are re-entrant, so GetMeasurementValue can
        /// hold it while calling GetMeasureValue_V and the other helpers that lock it again.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// Self reference typed as ISolutionDevice, used to reach explicitly implemented members
        /// such as CommSettings from inside the class.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Keithley2010");
        /// <summary>
        /// Only stored and returned through ISolutionDevice.SyncReceiveInterval; no code here reads
        /// it to schedule anything.
        /// </summary>
        private int _SyncReceiveInterval = 300;
        /// <summary>
        /// Communication modes offered to callers; InitializeCommunication handles exactly these
        /// three modes.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
                    {
                        CommunicationMode.SerialPort,
                        CommunicationMode.Network,
                        CommunicationMode.GPIB
                    };
        /// <summary>
        /// Created lazily by ClearSwitchStatus; GetSwitchValue does not return it.
        /// </summary>
        private MetrologyBase.Electricity.SwitchValue _SwitchValue;
        #endregion
        private string MemoryStr = string.Empty;

        /// <summary>
        /// Whitelist used by the ChangeToMeasure_* methods: a gear that is missing from it, or
        /// null, falls back to the auto range instead of a fixed one.
        /// </summary>
        private List<MeasuringGearBase> _SupportMeasureingGearList;

        // 每个电表默认的档位
        private MeasuringGearBase _PresentMeasuringGear = VoltageMeasuringGear.AutoRange;

        // 可设的NPLC 为 0.1~10
        private double _MinNPLC = 0.1;
        /// <summary>
        /// SetNPLC accepts values from _MinNPLC to this bound inclusive and rejects anything
        /// outside.
        /// </summary>
        private double _MaxNPLC = 10;
        // 默认1
        private double _PresentNPLC = 1;

        // 数据采集速度 3个
        private List<DataAcquisitionRate> _MyRates = new List<DataAcquisitionRate>() { DataAcquisitionRate.Fast,DataAcquisitionRate.Medium,DataAcquisitionRate.Slow};
        /// <summary>
        /// Medium maps to NPLC 1 in SetPresentRate, which matches the default _PresentNPLC, so the
        /// two fields agree before any rate is set.
        /// </summary>
        private DataAcquisitionRate _PresentRate = DataAcquisitionRate.Medium;


        /// <summary>
        /// Plain storage for the solution-device hierarchy; this class never reads it itself.
        /// </summary>
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;

        /// <summary>
        /// Multicast delegate built up by the OnInstrumentComm event accessors.
        /// </summary>
        private DeviceDataReceivedHandler _OnInstrumentComm;

        private Thread SyncDataUploadThread;
        /// <summary>
        /// Connection parameters that Open requires; they are set only through the
        /// IDevice.CommSettings setter, usually by InitializeCommunication.
        /// </summary>
        private CommSettings _CommSettings;
        private bool _IsASyncReceived;
        private bool _IsHandlingAsyncMessage;

        public Kel2010()
            : base()
        {
            // Must be assigned before anything else uses it, because InitializeCommunication and
            // Open reach CommSettings through this reference.
            ISolutionDeviceInterface = this ;
            // Loads the stored serial parameters under the device key; these are the defaults when
            // a serial configuration arrives without its own settings.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Keithley2010");
            // Lists an auto range plus fixed ranges for each function: five voltage, four
            // resistance and four current ranges. The ChangeToMeasure_* methods map exactly these
            // fixed gears to device ranges.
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
                        CurrentMeasuringGear.I3A,
                   
                        };
            
        }

        #region ISolutionDevice implement
            string ISolutionDevice.DeviceID
            {
                // Fixed identifier, independent of whatever the connected instrument reports.
                get { return "Keithley2010"; }
            }

            List<ISolutionDevice> ISolutionDevice.ISubDevices
            {
                get
                {
                    // Returns the list as stored, which may be null if no one has assigned it.
                    return _ISubDevices;
                }
                set
                {
                    _ISubDevices=value;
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
                    _HostDevice=value;
                }
            }

            /// <summary>
            /// Locked query of whether the instrument answers; requires an earlier successful Open.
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
                    _DeviceInfo=value;
                }
            }

            /// <summary>
            /// Constant false, paired with the ErrorMsgList getter below, which returns a new
            /// collection on every call.
            /// </summary>
            bool ISolutionDevice.HasError
            {
                get { return false; }
            }

            DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
            {
                get { return new DeviceErrorMessageCollection(1); }
            }

            /// <summary>
            /// The device code comes from the instrument's serial number, read under the lock.
            /// </summary>
            string ISolutionDevice.GetDeviceCode()
            {
                lock (_lock)
                {
                    return _DeviceCommInstance.GetSN();
                }
            }

            /// <summary>
            /// The device type is the name string the instrument reports.
            /// </summary>
            string ISolutionDevice.GetDeviceType()
            {
                lock (_lock)
                {
                    return _DeviceCommInstance.GetName();                    
                }
            }

            /// <summary>
            /// Returns the same name query as GetDeviceType.
            /// </summary>
            string ISolutionDevice.GetDeviceVersion()
            {
                lock (_lock)
                {
                    return _DeviceCommInstance.GetName(); 
                }
            }

            /// <summary>
            /// Applies the requested acquisition rate only when it is known, which also updates
            /// NPLC through SetPresentRate; a rate of Unknown leaves both rate and NPLC as they
            /// were.
            /// </summary>
            bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
            {
                if (argument.MultimeterRate != DataAcquisitionRate.Unknown)
                {
                    ((IDataAcquisitionRate)this).SetPresentRate(argument.MultimeterRate);
                }
                // Resets the present gear; a later SetMeasureGear is what selects a function on
                // the instrument, because nothing is sent here.
                _PresentMeasuringGear = PluseMeasuringGear.AutoRange;

                return true;
            }

            /// <summary>
            /// The keyboard, lost-trouble and reset hooks below all report success without talking
            /// to the instrument.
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

            event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
            {
                // Standard delegate combination: adding the same handler twice makes it run twice,
                // and removing one handler removes a single copy.
                add { _OnInstrumentComm += value; }
                remove { _OnInstrumentComm -= value; }
            }

            int ISolutionDevice.SyncReceiveInterval
            {
                get
                {
                    return _SyncReceiveInterval;
                }
                set
                {
                    _SyncReceiveInterval=value;
                }
            }

            /// <summary>
            /// Both postback hooks are empty, so data is obtained only by polling the GetMeasure*
            /// methods.
            /// </summary>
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
                get { return _commModes; }
            }

            CommunicationMode ISolutionDevice.DefaultCommMode
            {
                // Serial port is the default mode, matching the serial config loaded in the
                // constructor.
                get { return CommunicationMode.SerialPort; }
            }

            /// <summary>
            /// Builds CommSettings for the selected mode; any mode outside the three branches
            /// leaves the previous settings unchanged.
            /// </summary>
            void ISolutionDevice.InitializeCommunication(Communications.CommunicationConfiguration config)
            {
                if (config.CommunicationMode == CommunicationMode.SerialPort)
                {
                    if(config.SerialPortConfig!=null)
                    {
                        // A supplied serial config replaces the stored one and persists for later
                        // calls; without one, the config loaded in the constructor is used.
                        _SerialPortConfig = config.SerialPortConfig;
                    }
                    ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                }
                else if (config.CommunicationMode == CommunicationMode.Network)
                {
                    // IPAddress.Parse and int.Parse throw on malformed address or port text, and
                    // the exception propagates to the caller because there is no catch here.
                    ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
                }
                else if(config.CommunicationMode == CommunicationMode.GPIB)
                {
                    // An empty or null GPIB address skips the assignment, so any earlier settings
                    // stay in effect.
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
            /// Claims compatibility with every type, and AsDeviceHost below never accepts
            /// sub-devices.
            /// </summary>
            bool ISolutionDevice.AsOneTypeOf(Type type)
            {
                return true;
            }

            bool ISolutionDevice.AsDeviceHost(string deviceID)
            {
                return false;
            }
        #endregion

        #region IDevice implement
            int IDevice.DeviceAddress
            {
                // Address-related members are constants or no-ops: the address is fixed at 0xFF
                // and addressing is reported as unsupported.
                get { return 0xFF; }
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

            CommSettings IDevice.CommSettings
            {
                get
                {
                    return _CommSettings;
                }
                set
                {
                    _CommSettings=value;
                }
            }

            bool IDevice.Online
            {
                // Connection state comes straight from the comm instance, so reading it before
                // Open throws.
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
            /// Each call builds a new comm instance from the current CommSettings, so settings
            /// changed after an earlier Open take effect only on the next Open.
            /// </summary>
            bool IDevice.Open()
            {
                // A missing configuration is a programming error and throws, while connection
                // failures below only return false.
                if (ISolutionDeviceInterface.CommSettings == null)
                {
                    throw new Exceptions.MissingCommSettingException("please set communication parameter before connecting");
                }
                try
                {
                    // A still-connected previous instance is closed before it is replaced, so the
                    // port is free for the new instance.
                    if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                        _DeviceCommInstance.Close();


                    _DeviceCommInstance = new Keithley2010(ISolutionDeviceInterface.CommSettings);
                    // Sets how many times the comm instance retries a failing exchange, before the
                    // connection is opened.
                    _DeviceCommInstance.RetryCount = 2;
                    return _DeviceCommInstance.Open();
                }
                catch (Exception ex)
                {
                    // Any failure while constructing or opening is logged and turned into false;
                    // the field may then hold an instance that did not connect.
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }

            void IDevice.OnBeforeClose()
            {
            }

            void IDevice.Close()
            {
                // Keeps the instance, so a later Open can close and replace it; Close throws if
                // Open was never called.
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
            /// The async handler hooks and CommInstance_DataReceived have empty bodies, so
            /// registering them has no effect.
            /// </summary>
            void IDevice.RegisterAsyncReceivedHandler()
            {            
            }

            private void CommInstance_DataReceived()
            {
                
                
            }

            void IDevice.UnRegisiterAsyncReceivedHandler()
            {
                
            }

        #endregion

            /// <summary>
            /// Disposes only the underlying communication object, and only if Open has created an
            /// instance.
            /// </summary>
            void IDisposable.Dispose()
            {
                if (_DeviceCommInstance != null)
                    _DeviceCommInstance.CommInstance.Dispose();
            }

        #region IMultimeter implement
            List<MeasuringGearBase> IMultimeter.SupportMeasureingGearList
            {
                get { return _SupportMeasureingGearList; }
            }

            MeasuringGearBase IMultimeter.PresentMeasuringGear
            {
                get { return _PresentMeasuringGear; }
            }

            bool IMultimeter.SetMeasureGear(MeasuringGearBase gear)
            {
                // The one-argument overload defaults to four-wire resistance wiring.
                return ((IMultimeter)this).SetMeasureGear(gear, RTDWireType.Wire4);
            }
            /// <summary>
            /// Dispatches on the runtime type of the gear. A null gear or an unhandled gear type
            /// falls through every branch and returns false without contacting the instrument.
            /// </summary>
            bool IMultimeter.SetMeasureGear(MeasuringGearBase gear,RTDWireType wire)
            {
                          
                bool r = false;
                if (gear is CurrentMeasuringGear)
                {
                    r = ChangeToMeasure_A(gear);
                }
                else if (gear is VoltageMeasuringGear)
                {
                    r = ChangeToMeasure_V(gear);
                }
                else if (gear is ResistanceMeasuringGear)
                {
                    r = ChangeToMeasure_OHM(gear,wire);
                }
                return r;
            }

            /// <summary>
            /// Chooses the reading routine by the type of the gear last applied through
            /// SetMeasureGear. Ranges chosen by SetRangeGear do not change _PresentMeasuringGear
            /// and so do not affect this dispatch.
            /// </summary>
            PhysicalQuantity IMultimeter.GetMeasurementValue()
            {
                lock (_lock)
                {
                    if(_PresentMeasuringGear is CurrentMeasuringGear)
                    {
                                return GetMeasureValue_A();
                    }
                    else if(_PresentMeasuringGear is ResistanceMeasuringGear)
                    {
                                return GetMeasureValue_OHM();
                       
                    }
                    else if(_PresentMeasuringGear is VoltageMeasuringGear)
                    {
                                return GetMeasureValue_V();                       
                    }
                    // Returned when no gear of a handled type has been applied yet.
                    return PhysicalQuantity.Empty;

                }
            }

            MetrologyBase.Electricity.SwitchValue IMultimeter.GetSwitchValue()
            {
                lock (_lock)
                {
                    // Always yields null.
                    return null;
                }
            }

            /// <summary>
            /// Lazily creates the switch value on first use and clears it afterwards; it reports
            /// success either way.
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

        #endregion

        #region ISetNPLC implement
            double ISetNPLC.MinNPLC
            {
                get { return _MinNPLC; }
            }

            double ISetNPLC.MaxNPLC
            {
                get { return _MaxNPLC; }
            }

            double ISetNPLC.PresentNPLC
            {
                get { return _PresentNPLC; }
            }

            /// <summary>
            /// Validates and stores only; the new NPLC reaches the instrument with the next
            /// ChangeToMeasure_* or SetRangeGear command. For example, 0.05 is below 0.1 and
            /// returns false, leaving the previous value in place.
            /// </summary>
            bool ISetNPLC.SetNPLC(double nplc)
            {
                if (nplc > _MaxNPLC || nplc < _MinNPLC)
                    return false;

                _PresentNPLC = nplc;
                return true;
            }
        #endregion

        #region IDataAcquisitionRate implement
            List<DataAcquisitionRate> IDataAcquisitionRate.ConfigurableRates
            {
                get { return _MyRates; }
            }

            DataAcquisitionRate IDataAcquisitionRate.PresentDataAcquisitionRate
            {
                get { return _PresentRate; }
            }

            /// <summary>
            /// The rate is stored before NPLC is derived from it. Fast gives 0.1, Medium gives 1,
            /// and every other value, including Slow and Unknown, gives 10; all three lie within
            /// the SetNPLC bounds.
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
            /// Extra waiting time in milliseconds: 200 for Slow and 0 for every other rate.
            /// </summary>
            int IDataAcquisitionRate.GetIntegrationTimeMilliseconds()
            {
                if (_PresentRate == DataAcquisitionRate.Slow)
                {
                    return 200;
                }
                return 0;

            }

        #endregion     
      
        #region Multimeter implement
            /// <summary>
            /// Maps a voltage gear to the instrument's DC voltage range and sends it with the
            /// current NPLC. It starts from the auto range, so a null or unsupported gear still
            /// issues an auto-range command.
            /// </summary>
            protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
            {
             
                 lock (_lock)
                 {

                    Selbera.Comm.Devices.Keithley20XX.Data.VoltageRange range = Selbera.Comm.Devices.Keithley20XX.Data.VoltageRange.AutoRange;
                    if (gear != null)
                    {

                               // Only gears from the constructor's whitelist are translated; any
                               // other gear keeps the auto-range default.
                               if (_SupportMeasureingGearList != null && _SupportMeasureingGearList.Count > 0)
                               {
                                   if (_SupportMeasureingGearList.Contains(gear))
                                   {
                                       // 自动档  直流
                                       if (gear == VoltageMeasuringGear.AutoRange)
                                       {
                                           range = Selbera.Comm.Devices.Keithley20XX.Data.VoltageRange.AutoRange;
                                       }

                                       //直流
                                       #region 直流
                                       else if (gear == VoltageMeasuringGear.U100mV)
                                       {
                                           range = Selbera.Comm.Devices.Keithley20XX.Data.VoltageRange.R100mV;
                                       }
                                       else if (gear == VoltageMeasuringGear.U1V)
                                       {
                                           range = Selbera.Comm.Devices.Keithley20XX.Data.VoltageRange.R1V;
                                       }
                                       else if (gear == VoltageMeasuringGear.U10V)
                                       {
                                           range = Selbera.Comm.Devices.Keithley20XX.Data.VoltageRange.R10V;
                                       }
                                       else if (gear == VoltageMeasuringGear.U100V)
                                       {
                                           range = Selbera.Comm.Devices.Keithley20XX.Data.VoltageRange.R100V;
                                       }
                                       else if (gear == VoltageMeasuringGear.U1000V)
                                       {
                                           range = Selbera.Comm.Devices.Keithley20XX.Data.VoltageRange.R1000V;
                                       }
                                       #endregion 
                                   }
                               }
                    }
                   
                    // The present gear is updated only when the instrument confirms the command.
                    // On failure the previous gear stays in effect, so readings still follow the
                    // earlier function.
                    iResponse r = _DeviceCommInstance.ChangeToMeasure_Voltage(range, ((ISetNPLC)this).PresentNPLC);
                    if (r.IsCorrect)
                    {
                        // Stores the gear exactly as given, including null or an unsupported gear,
                        // even though the range actually sent may have been auto.
                        _PresentMeasuringGear = gear;
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                 }
            }

            /// <summary>
            /// The raw reading is treated as volts and scaled to millivolts; for example, a reading
            /// of 1.2345 becomes 1234.5 mV.
            /// </summary>
            protected override PhysicalQuantity GetMeasureValue_V()
            {
                 lock (_lock)
                 {

                    // Guards against reading while a different function is selected, so a voltage
                    // call returns Empty until a voltage gear is applied.
                    if (_PresentMeasuringGear is VoltageMeasuringGear)
                    {
                        iResponse<double> r = _DeviceCommInstance.GetMeasureValue();
                        if (r.IsCorrect)
                        {
                            double v = r.Result * 1000;
                            Selbera.Domain.Unit unit = Selbera.Domain.Electricity.VoltageUnit.mV;
                            return PhysicalQuantity.CreateRightInstance(v, unit.Display);

                        }

                    }

                    // Returned both for a wrong present gear and for a failed instrument response.
                    return PhysicalQuantity.Empty;
                 }
            }

            /// <summary>
            /// Same pattern as the voltage method, plus wiring selection: both range and wires
            /// start at auto range and four-wire.
            /// </summary>
            protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear,RTDWireType wireType)
            {
                lock (_lock)
                {
                    Selbera.Comm.Devices.Keithley20XX.Data.ResistanceRange range = Selbera.Comm.Devices.Keithley20XX.Data.ResistanceRange.AutoRange;
                    Selbera.Comm.Data.Common.OhmWires wires = Selbera.Comm.Data.Common.OhmWires.WireA4;
                    if (gear != null)
                    {
                        if (_SupportMeasureingGearList != null && _SupportMeasureingGearList.Count > 0)
                        {
                            // Only whitelisted resistance gears are mapped; R1Kohm corresponds to
                            // the instrument's 1000 ohm range.
                            if (_SupportMeasureingGearList.Contains(gear))
                            {
                                // 自动档 电阻
                                if (gear == ResistanceMeasuringGear.AutoRange)
                                {
                                    range = Selbera.Comm.Devices.Keithley20XX.Data.ResistanceRange.AutoRange;
                                }

                                #region 电阻
                                // 电阻
                                else if (gear == ResistanceMeasuringGear.R100ohm)
                                {
                                    range = Selbera.Comm.Devices.Keithley20XX.Data.ResistanceRange.R100ohm;
                                }
                                else if (gear == ResistanceMeasuringGear.R1Kohm)
                                {
                                    range = Selbera.Comm.Devices.Keithley20XX.Data.ResistanceRange.R1000ohm;
                                }
                                else if (gear == ResistanceMeasuringGear.R10Kohm)
                                {
                                    range = Selbera.Comm.Devices.Keithley20XX.Data.ResistanceRange.R10Kohm;
                                }
                                else if (gear == ResistanceMeasuringGear.R100Kohm)
                                {
                                    range = Selbera.Comm.Devices.Keithley20XX.Data.ResistanceRange.R100Kohm;
                                }
                                #endregion
                            }
                        }

                        // Wire mapping runs only for a non-null gear. Wire2To4 is sent as
                        // four-wire, and any other wire value keeps the four-wire default.
                        if(wireType ==  RTDWireType.Wire2)
                            wires = Selbera.Comm.Data.Common.OhmWires.WireA2;
                        else if (wireType ==  RTDWireType.Wire3)
                            wires = Selbera.Comm.Data.Common.OhmWires.WireA3;
                        else if (wireType ==  RTDWireType.Wire4 || wireType == RTDWireType.Wire2To4)
                            wires = Selbera.Comm.Data.Common.OhmWires.WireA4;
                        
                    }


                    // Wiring, range and the current NPLC go to the instrument in one command; the
                    // gear is recorded only when the instrument confirms it.
                    iResponse r = _DeviceCommInstance.ChangeToMeasure_Resistance(wires,range, ((ISetNPLC)this).PresentNPLC);
                    if (r.IsCorrect)
                    {
                        _PresentMeasuringGear = gear;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            /// <summary>
            /// Resistance readings are already in ohms and pass through unscaled.
            /// </summary>
            protected override PhysicalQuantity GetMeasureValue_OHM()
            {
                lock (_lock)
                {
                    if (_PresentMeasuringGear is ResistanceMeasuringGear)
                    {
                        iResponse<double> r = _DeviceCommInstance.GetMeasureValue();
                        if (r.IsCorrect)
                        {
                            double v = r.Result;
                            Selbera.Domain.Unit unit = Selbera.Domain.Electricity.ResistanceUnit.Ohm;
                            return PhysicalQuantity.CreateRightInstance(v, unit.Display);
                        }
                    }
                    return PhysicalQuantity.Empty;
                }
            }

            /// <summary>
            /// Maps a current gear to the instrument's DC current range in the same way; a null or
            /// unsupported gear is sent as auto range.
            /// </summary>
            protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
            {
                 lock (_lock)
                 {
                     Selbera.Comm.Devices.Keithley20XX.Data.CurrentRange range = Selbera.Comm.Devices.Keithley20XX.Data.CurrentRange.AutoRange;
                    if (gear != null)
                    {
                        if (_SupportMeasureingGearList != null && _SupportMeasureingGearList.Count > 0)
                        {
                            if (_SupportMeasureingGearList.Contains(gear))
                            {
                                // 自动档  电流
                                if (gear == CurrentMeasuringGear.AutoRange)
                                {
                                    range = Selbera.Comm.Devices.Keithley20XX.Data.CurrentRange.AutoRange;
                                }


                                #region 电流
                                // 电流
                                else if (gear == CurrentMeasuringGear.I10mA)
                                {
                                    range = Selbera.Comm.Devices.Keithley20XX.Data.CurrentRange.R10mA;
                                }
                                else if (gear == CurrentMeasuringGear.I100mA)
                                {
                                    range = Selbera.Comm.Devices.Keithley20XX.Data.CurrentRange.R100mA;
                                }
                                else if (gear == CurrentMeasuringGear.I1A)
                                {
                                    // The 1 A gear corresponds to the instrument's 1000 mA range.
                                    range = Selbera.Comm.Devices.Keithley20XX.Data.CurrentRange.R1000mA;
                                }
                                else if (gear == CurrentMeasuringGear.I3A)
                                {
                                    range = Selbera.Comm.Devices.Keithley20XX.Data.CurrentRange.R3A;
                                }
                                #endregion
                            }
                        }
                    }


                    // DC current is always selected here; AC current is reachable only through
                    // SetRangeGear.
                    iResponse r = _DeviceCommInstance.ChangeToMeasure_Current(range, ((ISetNPLC)this).PresentNPLC);
                    if (r.IsCorrect)
                    {
                        _PresentMeasuringGear = gear;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                 }
            }

            /// <summary>
            /// The raw reading is treated as amperes and scaled to milliamperes; for example,
            /// 0.0025 becomes 2.5 mA.
            /// </summary>
            protected override PhysicalQuantity GetMeasureValue_A()
            {
                lock (_lock)
                {
                    if (_PresentMeasuringGear is CurrentMeasuringGear)
                    {
                        iResponse<double> r = _DeviceCommInstance.GetMeasureValue();
                        if (r.IsCorrect)
                        {
                            double v = r.Result*1000;
                            Selbera.Domain.Unit unit = Selbera.Domain.Electricity.CurrentUnit.mA;
                            return PhysicalQuantity.CreateRightInstance(v, unit.Display);
                        }

                    }

                    return PhysicalQuantity.Empty;
                }
            }

            #region IAutoCloseZeroSupport implement
            /// <summary>
            /// Public rather than explicit members; each zero call returns whether the instrument
            /// acknowledged it and needs an open connection.
            /// </summary>
            public bool IsNeedCloseZero
            { get { return true; } }

            public bool OpenZero()
            {
                return _DeviceCommInstance.OpenZero().IsCorrect;
            }

            public bool CloseZero()
            {
                return _DeviceCommInstance.CloseZero().IsCorrect;
            }
            #endregion
        #endregion

            #region IMultimeterAccuracyInfo 成员

            /// <summary>
            /// Three lines, for voltage, resistance and current, listed in the same order as
            /// GetAccuracyInfo. The last line uses Append, so the text has no trailing newline.
            /// </summary>
            string IMultimeterAccuracyInfo.GetRangeInfo()
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("(-100~100)mV");
                sb.AppendLine("(-1~1)kΩ");
                sb.Append("(-100~100)mA");
                return sb.ToString();
            }

            /// <summary>
            /// Each line pairs one-to-one with the matching line of GetRangeInfo.
            /// </summary>
            string IMultimeterAccuracyInfo.GetAccuracyInfo()
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("37ppm+9ppm");
                sb.AppendLine("50ppm+2ppm");
                sb.Append("500ppm+800ppm");
                return sb.ToString();
            }

            #endregion

            #region IMultimeterPortLine 成员
            //获取万用表的输入端口
            List<MultimeterPort> IMultimeterPortLine.GetMultimeterPorts()
            {
                // Adds a current input built from the predefined mA port's ID with the label "3A"
                // and the listed integers, and puts it last after the standard ports.
                MultimeterPort port = new MultimeterPort(MultimeterPort.mA.ID,"3A",new List<int>() { 8, 9, 11, 12, 14, 15, 13, 7, 10});
                return new List<MultimeterPort>()
                {
                    MultimeterPort.Ω_4Wire,
                    MultimeterPort.V_Ω,
                    MultimeterPort.Ω_4Wire_Com,
                    MultimeterPort.COM,                    
                    MultimeterPort.Null,
                    port,
                    
                };               
            }

            int IMultimeterPortLine.GetDisplayBits()
            {
                // Fixed display resolution value reported to callers.
                return 8;
            }
            #endregion

            #region IMultimeterRangeGear 成员
            /// <summary>
            /// Last quantity applied through SetRangeGear; it sets the unit for readings from
            /// IMultimeterRangeGear.GetMeasureValue and stays null until a range change succeeds.
            /// </summary>
            private PhysicalQuantity currentRange;

            bool IMultimeterRangeGear.SetRangeGear(PhysicalQuantity range, bool isAC = false)
            {
                // The short overload defaults to four-wire resistance wiring.
                return ((IMultimeterRangeGear)this).SetRangeGear(range, RTDWireType.Wire4, isAC);
            }
            /// <summary>
            /// Picks the function from the runtime type of range (Current, Voltage or Resistance)
            /// and lets the helpers derive the instrument range from its magnitude.
            /// </summary>
            bool IMultimeterRangeGear.SetRangeGear(PhysicalQuantity range, RTDWireType wire,bool isAC = false)
            {
                bool r = false;
                // Accepts positive values and values within 1e-8 of zero, so a zero target is
                // allowed while, for example, -0.5 returns false without contacting the
                // instrument.
                if (range.Value > 0 || Math.Abs(range.Value) < Math.Pow(10, -8))
                {
                    Current rg = range as Current;
                    if (rg != null)
                    {
                        r = ChangeMeasureToCurrent(rg, isAC);
                    }
                    else
                    {
                        Voltage v = range as Voltage;
                        if (v != null)
                        {
                            r = ChangeMeasureToVoltage(v, isAC);
                        }
                        else
                        {
                            Resistance rr = range as Resistance;
                            if (rr != null)
                            {
                                // Resistance takes the wiring instead of the AC flag, so isAC has
                                // no effect for resistance targets.
                                r = ChangeMeasureToResistance(rr,wire);
                            }
                        }
                    }
                    // The range is remembered only on success; a failed change leaves the previous
                    // currentRange, and its unit, in force.
                    if (r)
                    {
                        currentRange = range;
                    }
                }
                return r;
            }


            /// <summary>
            /// Reads without taking _lock. The raw reading is interpreted in the base unit of the
            /// last range's function and converted to that range's unit; for example, with a 100 mA
            /// range, a reading of 0.05 becomes 50 mA.
            /// </summary>
            PhysicalQuantity IMultimeterRangeGear.GetMeasureValue()
            {
                PhysicalQuantity p = PhysicalQuantity.Empty;
                // Stays Empty until a range has been applied, and also when the instrument
                // response is not correct.
                if (currentRange != null)
                {
                    Selbera.Comm.Devices.iResponse<double> r = _DeviceCommInstance.GetMeasureValue();
                    if (r.IsCorrect)
                    {
                        Current rg = currentRange as Current;
                        if (rg != null)
                        {
                            p = (new Current(r.Result, CurrentUnit.A)).ToOtherUnit(rg.Unit);
                        }
                        else
                        {
                            Voltage v = currentRange as Voltage;
                            if (v != null)
                            {
                                p = (new Voltage(r.Result, VoltageUnit.V)).ToOtherUnit(v.Unit);
                            }
                            else
                            {
                                Resistance rr = currentRange as Resistance;
                                if (rr != null)
                                {
                                    p = (new Resistance(r.Result, ResistanceUnit.Ohm)).ToOtherUnit(rr.Unit);
                                }
                            }
                        }
                    }
                }
                return p;
            }

            /// <summary>
            /// Each threshold is a decade multiplied by 1.1, giving 10% headroom: a 1.05 A target
            /// stays on the 1000 mA range, while 1.2 A exceeds 1.1 A and selects 3A. Targets of
            /// 0.011 A and below, including zero, use 10 mA.
            /// </summary>
            private bool ChangeMeasureToCurrent(Current rg, bool isAc)
            {
                Selbera.Comm.Devices.Keithley20XX.Data.CurrentRange range = Selbera.Comm.Devices.Keithley20XX.Data.CurrentRange.AutoRange;
                double t = 1.1;
                if (rg != null)
                {
                    if (rg > new Current(1 * t, CurrentUnit.A))
                    {
                        range = Selbera.Comm.Devices.Keithley20XX.Data.CurrentRange.R3A;
                    }
                    else if (rg > new Current(0.1 * t, CurrentUnit.A))
                    {
                        range = Selbera.Comm.Devices.Keithley20XX.Data.CurrentRange.R1000mA;
                    }
                    else if (rg > new Current(0.01 * t, CurrentUnit.A))
                    {
                        range = Selbera.Comm.Devices.Keithley20XX.Data.CurrentRange.R100mA;
                    }
                    else
                    {
                        range = Selbera.Comm.Devices.Keithley20XX.Data.CurrentRange.R10mA;
                    }
                }
                iResponse r;
                // The AC flag switches between the AC and DC current commands; both carry the
                // current NPLC.
                if (isAc)
                {
                    r = _DeviceCommInstance.ChangeToMeasure_AC_Current(range, ((ISetNPLC)this).PresentNPLC);
                }
                else
                {
                    r = _DeviceCommInstance.ChangeToMeasure_Current(range, ((ISetNPLC)this).PresentNPLC);
                }
                return r.IsCorrect;
            }

            /// <summary>
            /// Uses the same decade-times-1.1 thresholds: 5 V exceeds 1.1 V but not 11 V and
            /// selects 10V, 105 V stays on 100V, and 0.11 V or less selects 100mV.
            /// </summary>
            private bool ChangeMeasureToVoltage(Voltage rg, bool isAc)
            {
                Selbera.Comm.Devices.Keithley20XX.Data.VoltageRange range = Selbera.Comm.Devices.Keithley20XX.Data.VoltageRange.AutoRange;
                double t = 1.1;
                if (rg != null)
                {
                    if (rg > new Voltage(100 * t, VoltageUnit.V))
                    {
                        range = Selbera.Comm.Devices.Keithley20XX.Data.VoltageRange.R1000V;
                    }
                    else if (rg > new Voltage(10 * t, VoltageUnit.V))
                    {
                        range = Selbera.Comm.Devices.Keithley20XX.Data.VoltageRange.R100V;
                    }
                    else if (rg > new Voltage(1 * t, VoltageUnit.V))
                    {
                        range = Selbera.Comm.Devices.Keithley20XX.Data.VoltageRange.R10V;
                    }
                    else if (rg > new Voltage(0.1 * t, VoltageUnit.V))
                    {
                        range = Selbera.Comm.Devices.Keithley20XX.Data.VoltageRange.R1V;
                    }
                    else
                    {
                        range = Selbera.Comm.Devices.Keithley20XX.Data.VoltageRange.R100mV;
                    }
                }
                iResponse r;
                if (isAc)
                {
                    r = _DeviceCommInstance.ChangeToMeasure_AC_Voltage(range, ((ISetNPLC)this).PresentNPLC);
                }
                else
                {
                    r = _DeviceCommInstance.ChangeToMeasure_Voltage(range, ((ISetNPLC)this).PresentNPLC);
                }
                return r.IsCorrect;
            }

            /// <summary>
            /// Thresholds run from above 11 MΩ down to above 11 Ω. For example, 100 Ω exceeds 11 Ω
            /// but not 110 Ω and selects 100ohm, while 5 Ω falls to the auto range instead of a
            /// fixed one.
            /// </summary>
            private bool ChangeMeasureToResistance(Resistance rg,RTDWireType wireType)
            {
                Selbera.Comm.Devices.Keithley20XX.Data.ResistanceRange range = Selbera.Comm.Devices.Keithley20XX.Data.ResistanceRange.AutoRange;
                Selbera.Comm.Data.Common.OhmWires wires =Selbera.Comm.Data.Common.OhmWires.WireA4;
                double t = 1.1;
                if (rg != null)
                {
                    if (rg > new Resistance(10000000 * t, ResistanceUnit.Ohm))
                    {
                        range = Selbera.Comm.Devices.Keithley20XX.Data.ResistanceRange.R100Mohm;
                    }
                    else if (rg > new Resistance(1000000 * t, ResistanceUnit.Ohm))
                    {
                        range = Selbera.Comm.Devices.Keithley20XX.Data.ResistanceRange.R10Mohm;
                    }
                    else if (rg > new Resistance(100000 * t, ResistanceUnit.Ohm))
                    {
                        range = Selbera.Comm.Devices.Keithley20XX.Data.ResistanceRange.R1Mohm;
                    }
                    else if (rg > new Resistance(10000 * t, ResistanceUnit.Ohm))
                    {
                        range = Selbera.Comm.Devices.Keithley20XX.Data.ResistanceRange.R100Kohm;
                    }
                    else if (rg > new Resistance(1000 * t, ResistanceUnit.Ohm))
                    {
                        range = Selbera.Comm.Devices.Keithley20XX.Data.ResistanceRange.R10Kohm;
                    }
                    else if (rg > new Resistance(100 * t, ResistanceUnit.Ohm))
                    {
                        range = Selbera.Comm.Devices.Keithley20XX.Data.ResistanceRange.R1000ohm;
                    }
                    else if (rg > new Resistance(10 * t, ResistanceUnit.Ohm))
                    {
                        range = Selbera.Comm.Devices.Keithley20XX.Data.ResistanceRange.R100ohm;
                    }
                    else
                    {
                        range = Selbera.Comm.Devices.Keithley20XX.Data.ResistanceRange.AutoRange;
                    }
                }
                iResponse r;

                 // Wiring is mapped as in ChangeToMeasure_OHM: Wire2To4 and unlisted values are
                 // sent as four-wire.
                 if (wireType ==  RTDWireType.Wire2)
                    wires = Selbera.Comm.Data.Common.OhmWires.WireA2;
                else if (wireType ==  RTDWireType.Wire3)
                    wires = Selbera.Comm.Data.Common.OhmWires.WireA3;
                else if (wireType ==  RTDWireType.Wire4 || wireType == RTDWireType.Wire2To4)
                    wires = Selbera.Comm.Data.Common.OhmWires.WireA4;

                 // This helper and the other two range helpers change the instrument without
                 // updating _PresentMeasuringGear; only SetRangeGear's currentRange records the
                 // change.
                 r = _DeviceCommInstance.ChangeToMeasure_Resistance(wires,range, ((ISetNPLC)this).PresentNPLC);
               
                return r.IsCorrect;
            }

            /// <summary>
            /// Points callers to IMultimeter as the interface that carries the displayable range
            /// information.
            /// </summary>
            Type IMeasuringCapability.DisplayRangeInfoInterface
            {
                get
                {
                    return typeof(Cal2.Device.Interfaces.Electrics.IMultimeter);
                }
            }

            #endregion

       
        
    }
}
