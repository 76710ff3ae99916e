/*
 * Wraps an HP34401A communication object as a Cal2 multimeter device and exposes it through many
 * explicitly implemented interfaces. InitializeCommunication builds the CommSettings, and Open
 * then creates the communication object from them. Most other members dereference that object, so
 * Open has to run first. There are two measurement paths. SetMeasureGear records a gear, and
 * GetMeasurementValue dispatches on that gear's type to the protected voltage, resistance and
 * current readers. SetRangeGear instead records a physical range, and GetMeasureValue converts
 * readings into that range's unit.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading;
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
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using CommSettings = Selbera.Comm.Core.CommSettings;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Voltage = Cal2.MetrologyBase.Electricity.Voltage;
using Current = Cal2.MetrologyBase.Electricity.Current;
using Resistance = Cal2.MetrologyBase.Electricity.Resistance;
using Unit = Selbera.Domain.Unit;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;

#endregion

namespace Cal2.Device.Agilent3458A
{
    #region device
    /// <summary>
    /// Every interface member below is implemented explicitly, so callers must hold the object as
    /// the interface type. Inside the class the same holds, which is why casts such as
    /// ((IMultimeter)this) and the ISolutionDeviceInterface field appear.
    /// </summary>
    [ConfigurableDevice("6000")]
    public class Agilent34401A : MultimeterBase, ISetNPLC, IDataAcquisitionRate,ISharingDevice,IMultimeterAccuracyInfo, IMultimeterPortLine, IMultimeterRangeGear, ISolutionDevice, IDevice, IDisposable, IMultimeter, IMeasuringCapability
    {
        #region field

        /// <summary>
        /// Holds this same object typed as ISolutionDevice, so the class can reach its own
        /// explicitly implemented CommSettings property, which cannot be called through this
        /// directly.
        /// </summary>
        private  ISolutionDevice ISolutionDeviceInterface = null;

        /// <summary>
        /// Created by ClearSwitchStatus on its first call and cleared on later calls.
        /// </summary>
        private SwitchValue _SwitchValue = null;
       
        private List<ISolutionDevice> _ISubDevices = null;
        private ISolutionDevice _HostDevice = null;

        /// <summary>
        /// The default instance is replaced in the constructor by the saved configuration for this
        /// model, and again by InitializeCommunication when the caller supplies one.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// Null until IDevice.Open creates it. Online, IsExist, Close, Dispose, InitializeDevice
        /// and the measurement calls that reach the instrument all dereference it, so Open must run
        /// before them.
        /// </summary>
        private HP34401A _DeviceCommInstance = null;
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("HP34401A");
        private int _SyncReceiveInterval = 300;

        /// <summary>
        /// Shared monitor for most instrument calls. C# locks are reentrant, so GetMeasurementValue
        /// can hold it and call GetMeasureValue_V and the others, which take it again on the same
        /// thread without blocking.
        /// </summary>
        private object _lock = new object();

        private DeviceDataReceivedHandler _OnInstrumentComm;

        private Thread SyncDataUploadThread;

        private CommSettings _CommSettings;

        private bool _IsASyncReceived = false;
        private bool _IsHandlingAsyncMessage;

        #endregion

        #region gear,rate,nlpc

        /// <summary>
        /// Filled in the constructor and handed out as this same instance by
        /// SupportMeasureingGearList, so a caller that edits the returned list edits this device's
        /// list.
        /// </summary>
        private List<MeasuringGearBase> _SupportMeasureingGearList = null;
        /// <summary>
        /// Modes offered to callers. InitializeCommunication builds settings for the serial and
        /// GPIB entries and leaves CommSettings as it was for any other mode.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
      {
                CommunicationMode.SerialPort,
                CommunicationMode.Network,
                CommunicationMode.GPIB
        };
        private string MemoryStr = string.Empty;
        /// <summary>
        /// 万用表范围 挡位
        /// </summary>
        private MeasuringGearBase _PresentMeasuringGear = VoltageMeasuringGear.AutoRange;
        /// <summary>
        /// Bounds used by SetNPLC, which rejects any value outside 0.02 to 100. The starting value
        /// of 10 matches what the Medium rate sets.
        /// </summary>
        private double _MinNPLC = 0.02;
        private double _MaxNPLC = 100.0;
        private double _PresentNPLC = 10.0;

        /// <summary>
        /// Set only by a successful SetRangeGear. GetMeasureValue returns Empty while it is null
        /// and otherwise uses its type and unit to shape the result.
        /// </summary>
        private PhysicalQuantity currentRange = null;

        /// <summary>
        /// Returned as this same instance by ConfigurableRates.
        /// </summary>
        private List<DataAcquisitionRate> _MyRates = new List<DataAcquisitionRate> { DataAcquisitionRate.Fast, DataAcquisitionRate.Medium, DataAcquisitionRate.Slow };
        private DataAcquisitionRate _PresentRate = DataAcquisitionRate.Medium;
        #endregion

        /// <summary>
        /// Loads the saved serial settings for this model name and fills the gear list with an
        /// auto-range entry plus fixed voltage, resistance and current gears. No communication
        /// object is created here.
        /// </summary>
        public Agilent34401A()
        {
            ISolutionDeviceInterface = this;

            this._SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("HP34401A");
            _SupportMeasureingGearList =  new List<MeasuringGearBase>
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

        #region ISolutionDevice(device interface)

        /// <summary>
        /// Fixed model string, the same one used for the device info and for the serial config
        /// lookup.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get
            {
                return "HP34401A";
            }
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

        /// <summary>
        /// Forwards to the communication object under the lock, so it throws if Open has not
        /// created that object yet.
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
        /// HasError is constant false, and ErrorMsgList builds a new collection on each read, so
        /// anything added to a returned collection is not seen by the next caller.
        /// </summary>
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
                return new DeviceErrorMessageCollection(1);
            }
        }

        /// <summary>
        /// Serial number as reported by the communication object, read under the shared lock.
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
        /// Reports the same value as GetDeviceType.
        /// </summary>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetName();
            }
        }

        /// <summary>
        /// Sends the instrument init only when connected, then applies a requested rate, which in
        /// turn sets the NPLC. It resets the present gear to the pulse auto-range entry whether or
        /// not the device was online. It returns true in every case, even when offline and nothing
        /// was sent.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            lock (_lock)
            {
                if (((IDevice)this).Online)
                    _DeviceCommInstance.Init();                
                    
                // Unknown means keep the present rate and NPLC unchanged.
                if (argument.MultimeterRate != DataAcquisitionRate.Unknown)
                {
                    ((IDataAcquisitionRate)this).SetPresentRate(argument.MultimeterRate);

                }
                this._PresentMeasuringGear = PluseMeasuringGear.AutoRange;
            }
               
            return true;
        }

        /// <summary>
        /// LockKeyboard, LostTrouble and Reset send nothing to the instrument and report success.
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
        /// Stored and returned only; nothing in this class reads it for timing.
        /// </summary>
        int ISolutionDevice.SyncReceiveInterval
        {
            get
            {
                return this._SyncReceiveInterval;
            }

            set
            {
                this._SyncReceiveInterval = value;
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

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Prepares CommSettings for a later Open. For the serial port, a supplied SerialPortConfig
        /// replaces the stored one. The port name then comes from config, while baud rate, data
        /// bits, stop bits and parity come from the stored config. For GPIB, a null or empty
        /// address leaves the previous settings untouched.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    this._SerialPortConfig = config.SerialPortConfig;
                }

                this.ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.GPIB)
            {
                if (!string.IsNullOrEmpty(config.GPIBAddress))
                {
                    this.ISolutionDeviceInterface.CommSettings = new GPIBCommSettings(config.GPIBAddress);
                }
            }
        }

        /// <summary>
        /// IsMeetTestRequirements and AsOneTypeOf accept anything, while AsDeviceHost below refuses
        /// every device ID.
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

        #region IDeviceConnection(device comm interface)

        /// <summary>
        /// Fixed at 255 with address support reported off, and SetDeviceAddress below does nothing.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get
            {
                return 255;
            }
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
            get
            {
                return false;
            }
        }

        BaseDevice IDevice.DeviceCommInstance { get { return this._DeviceCommInstance; } }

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
        /// device whether connected
        /// </summary>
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
                return this._DeviceCommInstance.Enabled;
            }

            set
            {
                this._DeviceCommInstance.Enabled = value;
            }
        }

        /// <summary>
        /// Throws MissingCommSettingException before any I/O when no settings exist. Otherwise a
        /// connected old instance is closed first, then a new one is built from the current
        /// settings, so settings changed since the last Open take effect. Any exception while
        /// building or opening is logged and reported as false.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                _DeviceCommInstance = new HP34401A(ISolutionDeviceInterface.CommSettings);

                _DeviceCommInstance.RetryCount = 2;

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
        /// Closes the connection but keeps the instance, so Online still reads its state afterwards
        /// and the next Open builds a fresh one.
        /// </summary>
        void IDevice.Close()
        {
            this._DeviceCommInstance.Close();
        }

        bool IDevice.IsASyncReceived
        {
            get { return this._IsASyncReceived; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return this._IsHandlingAsyncMessage; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
        }

        void CommInstance_DataReceived()
        {
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }

        /// <summary>
        /// Disposes the communication object's underlying channel, which requires Open to have
        /// created that object.
        /// </summary>
        void IDisposable.Dispose()
        {
            this._DeviceCommInstance.CommInstance.Dispose();
        }
        #endregion

        #region IMultimeter interface (comm data 

        List<MeasuringGearBase> IMultimeter.SupportMeasureingGearList
        {
            get
            {
               return  _SupportMeasureingGearList;
            }
        }

        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get
            {
                return this._PresentMeasuringGear;
            }
        }

        /// <summary>
        /// Defaults to four-wire, which only matters for resistance gears.
        /// </summary>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear)
        {
           return  ((IMultimeter)this).SetMeasureGear(gear, RTDWireType.Wire4);
        }

        /// <summary>
        /// Dispatches on the runtime gear type. Each ChangeToMeasure_ method records the gear only
        /// when the instrument accepts the switch. A gear of any other type, including null,
        /// returns false and leaves the present gear unchanged.
        /// </summary>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
        {
          
            bool succeed = false;
            if (gear is CurrentMeasuringGear)
            {
                succeed = ChangeToMeasure_A(gear);
            }
            else if (gear is VoltageMeasuringGear)
            {
                succeed = ChangeToMeasure_V(gear);
            }
            else if (gear is ResistanceMeasuringGear)
            {
                succeed = ChangeToMeasure_OHM(gear, wire);
            }
            return succeed;

        }

        /// <summary>
        /// Reads according to the recorded gear's type under the lock, and the helpers repeat the
        /// type check. A failed read or an unmatched gear type yields PhysicalQuantity.Empty.
        /// Voltage comes back in mV, current in mA and resistance in ohms.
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
            }
            return PhysicalQuantity.Empty;
        }

        #endregion
        #region IMultimeter3458A(contain switch part)
        /// <summary>
        /// Returns null on every call for this model.
        /// </summary>
        SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (_lock)
            {
                    return null;
            }

        }

        /// <summary>
        /// Reports success on every call.
        /// </summary>
        bool IMultimeter.ClearSwitchStatus()
        {
            lock (_lock)
            {
                if (_SwitchValue == null)
                    _SwitchValue = new SwitchValue();
                else
                    _SwitchValue.ClearStatus();
            }
            return true;
        }

        #endregion

        #region  ISetNPLC 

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
        /// Inclusive range check: 0.02 and 100 are accepted, while 0.01 or 150 return false and
        /// keep the old value. Only the stored value changes, and PresentNPLC then reports it.
        /// </summary>
        bool ISetNPLC.SetNPLC(double nplc)
        {
            if (nplc > _MaxNPLC || nplc < _MinNPLC)
                return false;
            _PresentNPLC = nplc;

            return true;
        }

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
        /// Records the rate first, then maps Fast to 1, Medium to 10 and every other value,
        /// including Slow, to 100 NPLC. All three lie inside the NPLC bounds, so SetNPLC accepts
        /// each of them.
        /// </summary>
        void IDataAcquisitionRate.SetPresentRate(DataAcquisitionRate rate)
        {
            this._PresentRate = rate;

            if (rate == DataAcquisitionRate.Fast)
            {
                ((ISetNPLC)this).SetNPLC(1);
            }
            else if (rate == DataAcquisitionRate.Medium)
            {
                ((ISetNPLC)this).SetNPLC(10);
            }
            else
            {
                ((ISetNPLC)this).SetNPLC(100);
            }
        }

        /// <summary>
        /// Medium gives 200 ms, ten cycles at the 20 ms period of 50 Hz, matching its 10 NPLC. Fast
        /// and any other rate fall through to 0.
        /// </summary>
        int IDataAcquisitionRate.GetIntegrationTimeMilliseconds()
        {
            if (this._PresentRate == DataAcquisitionRate.Slow)
            {
                return 2000; //50HZ 100cycle 
            }
            else if (this._PresentRate == DataAcquisitionRate.Medium)
            {
                return 200;
            }

            return 0;
        }
        #endregion

        #region compensater zero

        /// <summary>
        /// Constant true. OpenZero and CloseZero below pass the instrument response status straight
        /// back as their result.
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
            return this._DeviceCommInstance.CloseZero().IsCorrect;
        }

        #endregion

        #region MultimeterAccuracyInfo
        /// <summary>
        /// Three fixed lines with no newline after the last. GetAccuracyInfo lists its three lines
        /// in the same order of mV, kΩ and mA.
        /// </summary>
        string IMultimeterAccuracyInfo.GetRangeInfo()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("(-100~100)mV");
            builder.AppendLine("(-1~1)kΩ");
            builder.Append("(-100~100)mA");
            return builder.ToString();
        }

        string IMultimeterAccuracyInfo.GetAccuracyInfo()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("0.005%+0.0035%");
            builder.AppendLine("0.010%+0.001%");
            builder.Append("0.050%+0.005%");
            return builder.ToString();
        }
        #endregion

        #region IMeasuringCapability(display parameter)

        Type IMeasuringCapability.DisplayRangeInfoInterface { get { return typeof(IMultimeter); } }

        #endregion


        #region IMultimeterPortLine ()
        /// <summary>
        /// Builds six ports on every call. The last is a 3A port that reuses the mA port's ID and
        /// carries its own list of numbers.
        /// </summary>
        List<MultimeterPort> IMultimeterPortLine.GetMultimeterPorts()
        {
            var _dialA = new MultimeterPort(MultimeterPort.mA.ID, "3A", new List<int>() { 8, 9, 11, 12, 14, 15, 13, 7, 10 });
            return new List<MultimeterPort>() { MultimeterPort.Ω_4Wire, MultimeterPort.V_Ω, MultimeterPort.Ω_4Wire_Com, MultimeterPort.COM, MultimeterPort.Null, _dialA };
        }

        int IMultimeterPortLine.GetDisplayBits()
        {
            return 7;
        }
        #endregion

        #region IMultimeterRangeGear

        /// <summary>
        /// Defaults to four-wire, which only affects resistance ranges.
        /// </summary>
        bool IMultimeterRangeGear.SetRangeGear(PhysicalQuantity range, bool isAC = false)
        {
            return ((IMultimeterRangeGear)this).SetRangeGear(range, RTDWireType.Wire4, isAC);
        }

        /// <summary>
        /// Accepts a positive value or one within 1e-8 of zero: 0.1 A and 0 pass, while -10 V
        /// returns false before any command is sent. Only the measuring function is switched, and
        /// the range magnitude is not sent. The range's type and unit then shape GetMeasureValue.
        /// currentRange is replaced only when the switch succeeds, and a range of any other type
        /// returns false.
        /// </summary>
        bool IMultimeterRangeGear.SetRangeGear(PhysicalQuantity range, RTDWireType wire, bool isAC = false)
        {
            bool reply = false;
            if (range.Value > 0 || Math.Abs(range.Value) < Math.Pow(10, -8))
            {
                if (range is Current)
                {
                    reply = ChangeMeasureToCurrent(range as Current, isAC);
                }
                else if (range is Voltage)
                {
                    reply = ChangeMeasureToVoltage(range as Voltage, isAC);
                }
                else if (range is Resistance)
                {
                    reply = ChangeMeasureToResistance(range as Resistance, wire);
                }
                if (reply)
                {
                    currentRange = range;
                }
            }
            return reply;
        }

        /// <summary>
        /// Reads the instrument in base units, then converts into the unit of the recorded range.
        /// For example, with a 100 mA range a reading of 0.0123 A becomes 12.3 mA. It returns Empty
        /// when no range is recorded or the read fails.
        /// </summary>
        PhysicalQuantity IMultimeterRangeGear.GetMeasureValue()
        {
            PhysicalQuantity reply = PhysicalQuantity.Empty;
            if (currentRange != null)
            {
                iResponse<double> response = this._DeviceCommInstance.GetMeasureValue();
                if (response.IsCorrect)
                {
                    if (currentRange is Current)
                        reply = new Current(response.Result, CurrentUnit.A).ToOtherUnit(currentRange.Unit);
                    else if (currentRange is Voltage)
                        reply = new Voltage(response.Result, VoltageUnit.V).ToOtherUnit(currentRange.Unit);
                    else if (currentRange is Resistance)
                        reply = new Resistance(response.Result, ResistanceUnit.Ohm).ToOtherUnit(currentRange.Unit);
                }
            }
            return reply;
        }

        /// <summary>
        /// isAc picks the AC or the plain current command. Neither command call takes a range
        /// argument.
        /// </summary>
        private bool ChangeMeasureToCurrent(Current rg, bool isAc)
        {
            iResponse response;
            if (isAc)
            {
                response = _DeviceCommInstance.ChangeToMeasure_AC_Current();
            }
            else
            {
                response = _DeviceCommInstance.ChangeToMeasure_Current();
            }
            return response.IsCorrect;
        }

        private bool ChangeMeasureToVoltage(Voltage rg, bool isAc)
        {
            iResponse response;
            if (isAc)
            {
                response = _DeviceCommInstance.ChangeToMeasure_AC_Voltage();
            }
            else
            {
                response = _DeviceCommInstance.ChangeToMeasure_Voltage();
            }
            return response.IsCorrect;
        }

        /// <summary>
        /// Maps the wire type to OhmWires. Wire2To4 and any unmatched type stay at the initial
        /// four-wire value.
        /// </summary>
        private bool ChangeMeasureToResistance(Resistance rg, RTDWireType wireType)
        {
            OhmWires wr = OhmWires._4;
            iResponse response;
            if (wireType == RTDWireType.Wire2) wr = OhmWires._2;
            else if (wireType == RTDWireType.Wire3) wr = OhmWires._3;
            else if (wireType == RTDWireType.Wire4 || wireType == RTDWireType.Wire2To4) wr = OhmWires._4;

            response = _DeviceCommInstance.ChangeToMeasure_Resistance(wr);
            return response.IsCorrect;
        }

        /// <summary>
        /// Switches to the plain (non-AC) voltage function under the lock and records the gear only
        /// on success, so a failed switch leaves the previous gear in place.
        /// </summary>
        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                iResponse response = this._DeviceCommInstance.ChangeToMeasure_Voltage();
                if (response.IsCorrect)
                {
                    this._PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }

        }

        /// <summary>
        /// Converts volts to millivolts, so 0.25 becomes 250 mV, and CreateRightInstance receives
        /// the unit's display text. Returns Empty if the present gear is not a voltage gear or the
        /// read fails.
        /// </summary>
        protected override PhysicalQuantity GetMeasureValue_V()
        {
            lock (_lock)
            {
                if (this._PresentMeasuringGear is VoltageMeasuringGear)
                {
                    iResponse<double> response = this._DeviceCommInstance.GetMeasureValue();
                    if (response.IsCorrect)
                    {
                        double value = response.Result * 1000;
                        Unit unit = VoltageUnit.mV;

                        return PhysicalQuantity.CreateRightInstance(value, unit.Display);
                    }
                }
                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// Same wire mapping as ChangeMeasureToResistance, but done under the lock and recording
        /// the gear when the switch succeeds.
        /// </summary>
        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType)
        {
            lock (_lock)
            {
                OhmWires wr = OhmWires._4;
                iResponse response;

                if (wireType == RTDWireType.Wire2) wr = OhmWires._2;
                else if (wireType == RTDWireType.Wire3) wr = OhmWires._3;
                else if (wireType == RTDWireType.Wire4 || wireType == RTDWireType.Wire2To4) wr = OhmWires._4;

                response = this._DeviceCommInstance.ChangeToMeasure_Resistance(wr);

                if (response.IsCorrect)
                {
                    this._PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }


        }

        /// <summary>
        /// Passes the reading through unchanged in ohms, so 1000.4 stays 1000.4 Ω.
        /// </summary>
        protected override PhysicalQuantity GetMeasureValue_OHM()
        {
            lock (_lock)
            {
                if (this._PresentMeasuringGear is ResistanceMeasuringGear)
                {
                    iResponse<double> response = this._DeviceCommInstance.GetMeasureValue();
                    if (response.IsCorrect)
                    {
                        double value = response.Result;
                        Unit unit = ResistanceUnit.Ohm;

                        return PhysicalQuantity.CreateRightInstance(value, unit.Display);
                    }
                }
                return PhysicalQuantity.Empty;
            }

        }

        /// <summary>
        /// Switches to the plain current function and records the gear only on success.
        /// </summary>
        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                iResponse response = this._DeviceCommInstance.ChangeToMeasure_Current();
                if (response.IsCorrect)
                {
                    this._PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Scales amps to milliamps, so 0.0123 A becomes 12.3 mA. Returns Empty if the present gear
        /// is not a current gear or the read fails.
        /// </summary>
        protected override PhysicalQuantity GetMeasureValue_A()
        {
            lock (_lock)
            {
                if (this._PresentMeasuringGear is CurrentMeasuringGear)
                {
                    iResponse<double> response = this._DeviceCommInstance.GetMeasureValue();
                    if (response.IsCorrect)
                    {
                        double value = response.Result * 1000;
                        Unit unit = CurrentUnit.mA;

                        return PhysicalQuantity.CreateRightInstance(value, unit.Display);
                    }
                }
                return PhysicalQuantity.Empty;
            }

        }
        #endregion
    }

    #endregion
}
