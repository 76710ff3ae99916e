/*
 * Adapts a Keithley2000 communication object to the calibration system's multimeter interfaces.
 * InitializeCommunication builds CommSettings from the chosen serial, network or GPIB
 * configuration, and Open then creates the communication instance that every instrument call uses,
 * so nothing touching the meter works before Open. Ranges are picked in one of two ways.
 * SetMeasureGear maps a gear to an instrument range and records it in _PresentMeasuringGear, which
 * GetMeasurementValue dispatches on. SetRangeGear derives a range from a physical quantity, with
 * 10% headroom, records it in currentRange, and its GetMeasureValue converts readings into that
 * quantity's unit. The NPLC value set by SetPresentRate or SetNPLC is sent with every range
 * change, and instrument traffic is serialized on _lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;

using Cal2.Exceptions;
using Selbera.Comm.Core;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase;
using Selbera.Comm.Devices.Keithley20XX.Data;
using Selbera.Comm.Devices.Keithley20XX;
using Cal2.Device.Base.Multimeters;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Cal2.Device.Base.ErrorMessage;
using Cal2.MetrologyBase.Electricity;
using Cal2.DomainModel.Temperatures;
using Voltage = Cal2.MetrologyBase.Electricity.Voltage;
using Current = Cal2.MetrologyBase.Electricity.Current;
using Resistance = Cal2.MetrologyBase.Electricity.Resistance;
using ResistanceRange = Selbera.Comm.Devices.Keithley20XX.Data.ResistanceRange;
using VoltageRange = Selbera.Comm.Devices.Keithley20XX.Data.VoltageRange;
using CurrentRange = Selbera.Comm.Devices.Keithley20XX.Data.CurrentRange;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;

namespace Cal2.Device.KeithleyMultimeter
{
    [ConfigurableDeviceAttribute("6000")]
    public class Kel2000 : MultimeterBase, IMultimeter, ISolutionDevice, IMultiZero, ISetNPLC, IDataAcquisitionRate, ISharingDevice, IMultimeterAccuracyInfo, IMeasuringCapability, IMultimeterPortLine, IMultimeterRangeGear
    {
        /// <summary>
        /// Replaced in the constructor by the configuration loaded for "Keithley2000";
        /// InitializeCommunication may replace it again when a serial configuration is supplied.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig() ;
        /// <summary>
        /// Null until IDevice.Open succeeds in creating it; members that dereference it directly,
        /// such as IsExist, Online, Close and the zero calls, require Open to have run first.
        /// </summary>
        private Keithley2000 _DeviceCommInstance = null ;
        private ISolutionDevice ISolutionDeviceInterface;
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        /// <summary>
        /// Guards every exchange with the instrument. C# lock is re-entrant on the same thread, so
        /// nested calls such as GetSwitchValue into GetMeasureValue_Switch into GetMeasureValue_OHM
        /// do not deadlock.
        /// </summary>
        private object _lock = new object();
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Keithley2000");
        private int _SyncReceiveInterval = 300;
        private DeviceDataReceivedHandler _OnInstrumentComm;
        private Thread SyncDataUploadThread;
        private CommSettings _CommSettings;
        private bool _IsASyncReceived;
        private bool _IsHandlingAsyncMessage;
        /// <summary>
        /// Modes accepted by InitializeCommunication; any other mode leaves CommSettings unchanged.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>
                {
                    CommunicationMode.SerialPort,
                    CommunicationMode.Network,
                    CommunicationMode.GPIB
                };
        private string MemoryStr = string.Empty;
        /// <summary>
        /// Gears outside this list are not mapped to a specific range by the ChangeToMeasure_*
        /// methods, which then fall back to auto range.
        /// </summary>
        private List<MeasuringGearBase> _SupportMeasureingGearList;
        /// <summary>
        /// Decides which GetMeasureValue_* path GetMeasurementValue takes; starts as voltage auto
        /// range, so voltage reads work before any gear is set.
        /// </summary>
        private MeasuringGearBase _PresentMeasuringGear = VoltageMeasuringGear.AutoRange;
        /// <summary>
        /// Keeps the switch history across reads: Status1 and Status2 hold the previous and latest
        /// distinct states, and CurrentStatus holds the last reading.
        /// </summary>
        private SwitchValue _SwitchValue;
        /// <summary>
        /// NPLC is accepted only within 0.1 to 10 inclusive. The present value is sent to the
        /// instrument with every range change; it is not sent when it is set.
        /// </summary>
        private double _MinNPLC = 0.1;
        private double _MaxNPLC = 10;
        private double _PresentNPLC = 1;

        /// <summary>
        /// Each rate maps to one NPLC value in SetPresentRate: Fast to 0.1, Medium to 1, Slow to
        /// 10.
        /// </summary>
        private List<DataAcquisitionRate> _MyRates = new List<DataAcquisitionRate>() { DataAcquisitionRate.Fast, DataAcquisitionRate.Medium, DataAcquisitionRate.Slow };
        private DataAcquisitionRate _PresentRate = DataAcquisitionRate.Medium;

        /// <summary>
        /// Sets up only local state; the instrument connection is not created until IDevice.Open
        /// runs.
        /// </summary>
        public Kel2000()
        {
            // Holding this instance typed as the interface lets the class reach its own explicit
            // interface members, such as CommSettings, without casting each time.
            ISolutionDeviceInterface = this;
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Keithley2000");

            // The gear path covers voltage up to 1000 V, resistance up to 100 kΩ and current up to
            // 3 A. SetRangeGear does not consult this list and can choose resistance ranges up to
            // 100 MΩ.
            _SupportMeasureingGearList = new List<MeasuringGearBase>
            {
                VoltageMeasuringGear.AutoRange, VoltageMeasuringGear.U100mV, VoltageMeasuringGear.U1V, VoltageMeasuringGear.U10V,
                VoltageMeasuringGear.U100V, VoltageMeasuringGear.U1000V, 
                ResistanceMeasuringGear.AutoRange, ResistanceMeasuringGear.R100ohm,  ResistanceMeasuringGear.R1Kohm, ResistanceMeasuringGear.R10Kohm, ResistanceMeasuringGear.R100Kohm, 
                CurrentMeasuringGear.AutoRange, CurrentMeasuringGear.I10mA, CurrentMeasuringGear.I100mA, CurrentMeasuringGear.I1A, CurrentMeasuringGear.I3A
            };
        }

        #region ISolutionDevice 成员

        string ISolutionDevice.DeviceID//ISolutionDevice 成员
        {
            get { return "Keithley2000"; }//Keithley2000
        }

        List<ISolutionDevice> ISolutionDevice.ISubDevices//ISolutionDevice 成员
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

        ISolutionDevice ISolutionDevice.HostDevice//ISolutionDevice 成员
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
        /// Asks the communication instance whether the meter answers; it requires Open to have been
        /// called.
        /// </summary>
        bool ISolutionDevice.IsExist()//ISolutionDevice 成员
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

        bool ISolutionDevice.HasError//ISolutionDevice 成员
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a new collection on each call, so nothing is ever accumulated here.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new DeviceErrorMessageCollection(1) ;
            }
        }

        string ISolutionDevice.GetDeviceCode()//ISolutionDevice 成员
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()//ISolutionDevice 成员
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetName();
            }
        }

        /// <summary>
        /// Answers with the same instrument name query as GetDeviceType.
        /// </summary>
        string ISolutionDevice.GetDeviceVersion()//ISolutionDevice 成员
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetName();
            }
        }

        /// <summary>
        /// An Unknown rate leaves the present rate and NPLC as they were; any other rate is applied
        /// through SetPresentRate before the present gear is reset.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(Base.DeviceInitializationArgument argument)
        {
            if (argument.MultimeterRate != DataAcquisitionRate.Unknown)
            {
                ((IDataAcquisitionRate)this).SetPresentRate(argument.MultimeterRate);
            }

            // After this assignment GetMeasurementValue matches none of its gear branches and
            // returns Empty until SetMeasureGear or a ChangeToMeasure_* call succeeds.
            _PresentMeasuringGear = PluseMeasuringGear.AutoRange;
                
            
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

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return this._commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Only builds CommSettings; Open must be called afterwards to connect with them.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // Without a supplied serial configuration, the values loaded in the constructor,
                // or set by an earlier call, are used.
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }

                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort,_SerialPortConfig.Baudrate,
                    _SerialPortConfig.DataBits,_SerialPortConfig.StopBits,_SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw on a malformed address or port, and that
                // exception propagates to the caller. The socket settings pass true and a 10000
                // timeout value.
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000); 
            }
            else if (config.CommunicationMode == CommunicationMode.GPIB)
            {
                // An empty GPIB address keeps whatever CommSettings were set before.
                if (!string.IsNullOrEmpty(config.GPIBAddress))
                {
                    ISolutionDeviceInterface.CommSettings = new GPIBCommSettings(config.GPIBAddress);
                }
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(Base.DeviceInitializationArgument args)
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

        #region IDevice 成员


        /// <summary>
        /// Reports 0xff, but SupportDeviceAddress is false and SetDeviceAddress does nothing, so
        /// the address cannot be changed.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get { return 0xff; }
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
            get { return _CommSettings; }
            set { _CommSettings = value; }
        }

        bool IDevice.Online
        {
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
        /// Builds a fresh Keithley2000 on each call from the current CommSettings. A missing
        /// setting throws before the try block, so it reaches the caller; any failure while
        /// connecting is logged and reported as false.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                // A connected instance is closed before it is replaced, so the port is released
                // before the new instance opens it again.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected) _DeviceCommInstance.Close();
                _DeviceCommInstance = new Keithley2000(ISolutionDeviceInterface.CommSettings);

                // Gives each command two retries on the new instance before it reports failure.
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

        void IDevice.Close()
        {
            // Requires a prior Open; the instance is kept after closing, so a later Open replaces
            // it.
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
       
        void IDevice.RegisterAsyncReceivedHandler() { }
        void CommInstance_DataReceived()
        {
        }
        void IDevice.UnRegisiterAsyncReceivedHandler() { }

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Only the underlying communication channel is disposed, and only if Open ever created the
        /// instance.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        #region IMultimeter 成员

        List<MeasuringGearBase> IMultimeter.SupportMeasureingGearList
        {
            get { return _SupportMeasureingGearList; }
        }

        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get { return _PresentMeasuringGear; }
        }
           
        /// <summary>
        /// Defaults to four-wire when the gear is a resistance gear; other gear types ignore the
        /// wire argument.
        /// </summary>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear)
        {
            return ((IMultimeter)this).SetMeasureGear(gear, RTDWireType.Wire4);
        }

        /// <summary>
        /// Dispatches on the gear's runtime type. A gear of any other type returns false without
        /// contacting the instrument.
        /// </summary>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
        {
            bool rtnvalue = false;

            if (gear is CurrentMeasuringGear)
            {
                rtnvalue = ChangeToMeasure_A(gear);
            }
            else if (gear is VoltageMeasuringGear)
            {
                rtnvalue = ChangeToMeasure_V(gear);
            }
            else if (gear is ResistanceMeasuringGear)
            {
                rtnvalue = ChangeToMeasure_OHM(gear, wire);
            }
            else if (gear is SwitchMeasuringGear)
            {
                rtnvalue = ChangeToMeasure_Switch(gear);
            }
            return rtnvalue;
        }

        /// <summary>
        /// Routes on the gear recorded by the last successful range change and converts the raw
        /// reading in that branch. A switch gear or any other type yields PhysicalQuantity.Empty;
        /// switch states are read through GetSwitchValue instead.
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

                return PhysicalQuantity.Empty;
            }
        }

        SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (_lock)
            {
                return GetMeasureValue_Switch();
            }
        }
        /// <summary>
        /// Reads a resistance and treats a value within -10 to 10 Ω as closed. This is meaningful
        /// only after ChangeToMeasure_Switch has put the meter on a resistance gear; otherwise the
        /// reading is empty and null is returned.
        /// </summary>
        protected override SwitchValue GetMeasureValue_Switch()
        {
            lock (_lock)
            {
                var re = GetMeasureValue_OHM();
                if (re == null || re.IsEmpty())
                    return null;

                Cal2.MetrologyBase.Electricity.ResistanceRange range = new Cal2.MetrologyBase.Electricity.ResistanceRange(-10, 10, ResistanceUnit.Ohm);

                if (_SwitchValue == null)
                    _SwitchValue = new SwitchValue();

                // Example: a first reading of 2 Ω sets Status1 and Status2 to On. A later 1 MΩ
                // reading moves On into Status1 and stores Off in Status2. Further Off readings
                // change neither field, and only CurrentStatus follows every reading.
                var currentStatus = range.Contains(re) ? SwitchStatus.On : SwitchStatus.Off;
                // Unknown in Status2 marks a fresh or cleared history, so both slots are seeded
                // with the first state.
                if (_SwitchValue.Status2 == SwitchStatus.Unknown)
                {
                    _SwitchValue.Status1 = _SwitchValue.Status2 = currentStatus;
                }
                else
                {
                    if (currentStatus != _SwitchValue.Status2)
                    {
                        _SwitchValue.Status1 = _SwitchValue.Status2;
                        _SwitchValue.Status2 = currentStatus;
                    }
                }

                _SwitchValue.CurrentStatus = currentStatus;

                return _SwitchValue;
            }
        }

        /// <summary>
        /// Creates the history object on first use, otherwise clears it, so the next switch read
        /// seeds both states again.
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

        /// <summary>
        /// The gear argument is ignored. The meter is set to the 100 Ω range with two wires, and on
        /// success the present gear becomes that resistance gear, so later reads go through
        /// GetMeasureValue_OHM.
        /// </summary>
        protected override bool ChangeToMeasure_Switch(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                return ChangeToMeasure_OHM(ResistanceMeasuringGear.R100ohm, RTDWireType.Wire2);
            }
        }
        #endregion

        #region IMultiZero 成员

        /// <summary>
        /// Reports that a zero opened with OpenZero must be closed again with CloseZero.
        /// </summary>
        public bool IsNeedCloseZero { get { return true; } }

        public bool OpenZero()
        {
            return _DeviceCommInstance.OpenZero().IsCorrect;
        }

        public bool CloseZero()
        {
            return _DeviceCommInstance.CloseZero().IsCorrect;
        }
        #endregion
       
        #region ISetNPLC 成员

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
        /// Values outside 0.1 to 10 are rejected and the previous NPLC is kept. An accepted value
        /// only takes effect on the next range change, because each ChangeToMeasure call sends
        /// PresentNPLC.
        /// </summary>
        bool ISetNPLC.SetNPLC(double nplc)
        {
            if (nplc > _MaxNPLC || nplc < _MinNPLC)
                return false;
            else
            {
                _PresentNPLC = nplc;
                return true;
            }
        }
        #endregion

        #region IDataAcquisitionRate  

        List<DataAcquisitionRate> IDataAcquisitionRate.ConfigurableRates
        {
            get { return this._MyRates; }
        }

        DataAcquisitionRate IDataAcquisitionRate.PresentDataAcquisitionRate
        {
            get { return _PresentRate; }
        }

        /// <summary>
        /// Any rate other than Fast or Medium, including Unknown when it is passed here directly,
        /// is treated as Slow. All three NPLC values lie inside the accepted bounds, so SetNPLC
        /// accepts each of them.
        /// </summary>
        void IDataAcquisitionRate.SetPresentRate(DataAcquisitionRate rate)
        {
            this._PresentRate = rate;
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
        /// Only Slow reports an extra 200 ms integration time; Fast and Medium report 0.
        /// </summary>
        int IDataAcquisitionRate.GetIntegrationTimeMilliseconds()
        {
            if (this._PresentRate == DataAcquisitionRate.Slow)
            {
                return 200;
            }
            else
                return 0;
        }
        #endregion

        #region IMultimeterAccuracyInfo 成员

        /// <summary>
        /// Three lines for voltage, resistance and current.
        /// </summary>
        string IMultimeterAccuracyInfo.GetRangeInfo()
        {
            System.Text.StringBuilder rtn = new System.Text.StringBuilder();
            rtn.AppendLine("(-100~100)mV");
            rtn.AppendLine("(-1~1)kΩ");
            rtn.Append("(-100~100)mA");
            return rtn.ToString();
        }

        /// <summary>
        /// The three lines follow the same order as the ranges returned by GetRangeInfo.
        /// </summary>
        string IMultimeterAccuracyInfo.GetAccuracyInfo()
        {
            System.Text.StringBuilder rtn = new System.Text.StringBuilder();
            rtn.AppendLine("50ppm+35ppm");
            rtn.AppendLine("100ppm+10ppm");
            rtn.Append("500ppm+800ppm");
            return rtn.ToString();
        }

        #endregion
        /// <summary>
        /// Starts from auto range and narrows it only for a non-null gear that is in the supported
        /// list. A null or unlisted gear still sends auto range, and on success the gear is stored
        /// exactly as passed, so later reads dispatch on its type.
        /// </summary>
        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                VoltageRange vr = VoltageRange.A;
                if (gear != null)
                {
                    if (_SupportMeasureingGearList != null && _SupportMeasureingGearList.Count > 0 && _SupportMeasureingGearList.Contains(gear))
                    {

                        if (gear == VoltageMeasuringGear.AutoRange)
                        {
                            vr = VoltageRange.A;
                        }
                        else if (gear == VoltageMeasuringGear.U100mV)
                        {
                            vr = VoltageRange._100mV;
                        }
                        else if (gear == VoltageMeasuringGear.U1V)
                        {
                            vr = VoltageRange._1V;
                        }
                        else if (gear == VoltageMeasuringGear.U10V)
                        {
                            vr = VoltageRange._10V;
                        }
                        else if (gear == VoltageMeasuringGear.U100V)
                        {
                            vr = VoltageRange._100V;
                        }
                        else if (gear == VoltageMeasuringGear.U1000V)
                        {
                            vr = VoltageRange._1000V;
                        }
                    }
                }

                // The present NPLC goes out with the range, so an NPLC set earlier takes effect
                // here.
                iResponse rsp = _DeviceCommInstance.ChangeToMeasure_Voltage(vr, ((ISetNPLC)this).PresentNPLC);
                if (rsp.IsCorrect)
                {
                    // The present gear is updated only after the instrument confirms, so a failed
                    // switch leaves reads on the old gear.
                    _PresentMeasuringGear = gear;
                    return true;
                }

                return false;

            }
        }

        /// <summary>
        /// The instrument answers in volts. Example: a reading of 0.05 V on a gear whose Unit is mV
        /// comes back as 50 mV. A gear unit of V or unknown keeps volts, and any other unit, a
        /// failed read or a non-voltage gear gives Empty.
        /// </summary>
        protected override PhysicalQuantity GetMeasureValue_V()
        {
            lock (_lock)
            {
                VoltageMeasuringGear currentGear = _PresentMeasuringGear as VoltageMeasuringGear;
                if (currentGear != null)
                {
                    iResponse<double> rev = _DeviceCommInstance.GetMeasureValue();
                    if (rev.IsCorrect)
                    {
                        Selbera.Domain.Electricity.Voltage v = new Selbera.Domain.Electricity.Voltage(rev.Result, VoltageUnit.V);
                        if (currentGear.Unit == VoltageUnit.mV)
                        {
                            var mVoltage = v.ToUnit(VoltageUnit.mV);
                            return PhysicalQuantity.CreateRightInstance(mVoltage.Value, mVoltage.Unit);
                        }
                        if (currentGear.Unit == VoltageUnit.V)
                        {
                            return PhysicalQuantity.CreateRightInstance(v.Value, v.Unit);
                        }
                        if (currentGear.Unit == VoltageUnit.unknown)
                        {
                            return PhysicalQuantity.CreateRightInstance(v.Value, v.Unit);
                        }
                    }
                }

                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// Range and wiring default to auto range and four-wire. The wire type is examined only
        /// when the gear is non-null, and it is applied even when the gear is not in the supported
        /// list. On success the gear is stored as passed.
        /// </summary>
        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType)
        {
            lock (_lock)
            {
                ResistanceRange rr = ResistanceRange.A;
                OhmWires wires =  OhmWires._4;
                if (gear != null)
                {
                    if (_SupportMeasureingGearList != null && _SupportMeasureingGearList.Count > 0 && _SupportMeasureingGearList.Contains(gear))
                    {

                        if (gear == ResistanceMeasuringGear.AutoRange)
                        {
                            rr = ResistanceRange.A;
                        }
                        else if (gear == ResistanceMeasuringGear.R100ohm)
                        {
                            rr = ResistanceRange.R100ohm;
                        }
                        else if (gear == ResistanceMeasuringGear.R1Kohm)
                        {
                            rr = ResistanceRange.R1Kohm;
                        }
                        else if (gear == ResistanceMeasuringGear.R10Kohm)
                        {
                            rr = ResistanceRange.R10Kohm;
                        }
                        else if (gear == ResistanceMeasuringGear.R100Kohm)
                        {
                            rr = ResistanceRange.R100Kohm;
                        }
                    }

                    // Wire2To4 is wired as four-wire; any wire type not listed here keeps the
                    // four-wire default.
                    if (wireType == RTDWireType.Wire2 )
                        wires = OhmWires._2 ;

                    else if (wireType == RTDWireType.Wire3)
                        wires = OhmWires._3;

                    else if (wireType == RTDWireType.Wire4 || wireType == RTDWireType.Wire2To4)
                        wires = OhmWires._4;
                }

               iResponse rsp = _DeviceCommInstance.ChangeToMeasure_Resistance(wires, rr, ((ISetNPLC)this).PresentNPLC);
                if (rsp.IsCorrect)
                {
                    _PresentMeasuringGear = gear;

                    return true;
                }

                return false;

            }

        }


        /// <summary>
        /// Returns the raw instrument value as ohms with no scaling, or Empty when the present gear
        /// is not a resistance gear or the read fails.
        /// </summary>
        protected override PhysicalQuantity GetMeasureValue_OHM()
        {
            lock (_lock)
            {
                if (_PresentMeasuringGear is ResistanceMeasuringGear)
                {

                    iResponse<double> rev = _DeviceCommInstance.GetMeasureValue();
                    if (rev.IsCorrect)
                    {
                        var curValue = rev.Result;
                        Unit unit = ResistanceUnit.Ohm;
                        return PhysicalQuantity.CreateRightInstance(curValue, unit.Display);
                        

                    }

                }

                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// Follows the same pattern as the voltage change: auto range unless a listed gear maps to
        /// a fixed range, then the present NPLC is sent and the gear is recorded only on success.
        /// </summary>
        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            lock (_lock)
            {

                CurrentRange cr = CurrentRange.A;
                if (gear != null)
                {
                    if (_SupportMeasureingGearList != null && _SupportMeasureingGearList.Count > 0 && _SupportMeasureingGearList.Contains(gear))
                    {
                        if (gear == CurrentMeasuringGear.AutoRange)
                        {
                            cr = CurrentRange.A;
                        }
                        else if (gear == CurrentMeasuringGear.I10mA)
                        {
                            cr = CurrentRange._10mA;
                        }
                        else if (gear == CurrentMeasuringGear.I100mA)
                        {
                            cr = CurrentRange._100mA;
                        }
                        else if (gear == CurrentMeasuringGear.I1A)
                        {
                            cr = CurrentRange._1A;
                        }
                        else if (gear == CurrentMeasuringGear.I3A)
                        {
                            cr = CurrentRange._3A;
                        }
                    }
                }

                iResponse rsp = _DeviceCommInstance.ChangeToMeasure_Current(cr, ((ISetNPLC)this).PresentNPLC);
                if (rsp.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }

                return false;

            }
        }

        /// <summary>
        /// The instrument answers in amperes, which are scaled by 1000 into milliamperes whatever
        /// the gear. Example: 0.0123 A becomes 12.3 mA.
        /// </summary>
        protected override PhysicalQuantity GetMeasureValue_A()
        {
            lock (_lock)
            {
                if (_PresentMeasuringGear is CurrentMeasuringGear)
                {
                    iResponse<double> rev = _DeviceCommInstance.GetMeasureValue();
                    if (rev.IsCorrect)
                    {
                        var curValue = rev.Result * 1000;
                        Unit unit = CurrentUnit.mA;
                        return PhysicalQuantity.CreateRightInstance(curValue, unit.Display);
                    }
                }

                return PhysicalQuantity.Empty;
            }
        }

        #region IMultimeterPortLine 成员

        /// <summary>
        /// Builds one extra port reusing the mA port ID, labelled "3A", with its own number list,
        /// and returns it after the five predefined ports.
        /// </summary>
        List<MultimeterPort> IMultimeterPortLine.GetMultimeterPorts()
        {
            MultimeterPort HCur = new MultimeterPort(MultimeterPort.mA.ID, "3A", new List<int>() { 8, 9,11 ,12,14,15, 13,  7, 10 });
            
            return new List<MultimeterPort>() { MultimeterPort.Ω_4Wire , MultimeterPort.V_Ω , MultimeterPort.Ω_4Wire_Com, MultimeterPort.COM , MultimeterPort.Null , HCur };
        }

        /// <summary>
        /// The meter is reported as having 7 display digits.
        /// </summary>
        int IMultimeterPortLine.GetDisplayBits()
        {
            return 7;
        }
        #endregion

        #region IMultimeterRangeGear 成员

        /// <summary>
        /// Defaults the resistance wiring to four-wire.
        /// </summary>
        bool IMultimeterRangeGear.SetRangeGear(PhysicalQuantity range, bool isAC = false)
        {
            return ((IMultimeterRangeGear)this).SetRangeGear(range, RTDWireType.Wire4, isAC);
        }

        /// <summary>
        /// Chooses the function from the quantity's runtime type: current, then voltage, then
        /// resistance. Negative ranges are rejected with no instrument call. Values below 1e-8 in
        /// magnitude count as zero and pick the smallest range, for example a zero current selects
        /// 10 mA. Any other quantity type returns false.
        /// </summary>
        bool IMultimeterRangeGear.SetRangeGear(PhysicalQuantity range, RTDWireType wire, bool isAC = false)
        {
            bool rtnvalue = false;
            if (range.Value > 0 || Math.Abs(range.Value) < Math.Pow(10, -8))
            {
                Current rg_Current = range as Current;
                if (rg_Current != null)
                {
                    rtnvalue = ChangeMeasureToCurrent(rg_Current, isAC);
                }
                else
                {
                    Voltage rg_Voltage = range as Voltage;
                    if (rg_Voltage != null)
                    {
                        rtnvalue = ChangeMeasureToVoltage(rg_Voltage, isAC);
                    }
                    else
                    {
                        Resistance rg_Res = range as Resistance;
                        if (rg_Res != null)
                        {
                            rtnvalue = ChangeMeasureToResistance(rg_Res, wire);
                        }
                    }
                }


                // Remembers the range only after the instrument accepted it, so GetMeasureValue
                // keeps converting into the last range that worked.
                if (rtnvalue)
                {
                    currentRange = range;
                }
            }

            return rtnvalue;

        }

        /// <summary>
        /// The last range accepted by SetRangeGear. Its type and unit decide how
        /// IMultimeterRangeGear.GetMeasureValue labels readings, and it stays null until the first
        /// success.
        /// </summary>
        PhysicalQuantity currentRange;

        /// <summary>
        /// Wraps the raw reading in the base unit of the remembered quantity type, then converts it
        /// to that range's unit. Example: after a 100 mA current range, a reading of 0.0123 A is
        /// returned as 12.3 mA. Returns Empty when no range has been set or the read fails.
        /// </summary>
        PhysicalQuantity IMultimeterRangeGear.GetMeasureValue()
        {
            lock (_lock)
            {
                var pq = PhysicalQuantity.Empty;
                if (currentRange != null)
                {

                    iResponse<double> rev = _DeviceCommInstance.GetMeasureValue();
                    if (rev.IsCorrect)
                    {
                        Current rg_Current = currentRange as Current;
                        if (rg_Current != null)
                        {
                            pq = new Current(rev.Result, CurrentUnit.A).ToOtherUnit(rg_Current.Unit);
                        }
                        else
                        {
                            Voltage rg_Voltage = currentRange as Voltage;
                            if (rg_Voltage != null)
                            {
                                pq = new Voltage(rev.Result, VoltageUnit.V).ToOtherUnit(rg_Voltage.Unit);
                            }
                            else
                            {
                                Resistance rg_Res = currentRange as Resistance;
                                if (rg_Res != null)
                                {
                                    pq = new Resistance(rev.Result, ResistanceUnit.Ohm).ToOtherUnit(rg_Res.Unit);
                                }
                            }
                        }
                    }
                }

                return pq;
            }

        }

        /// <summary>
        /// Picks the smallest range whose full scale, widened by 10%, still exceeds the request.
        /// Example: 0.5 A is not above 1.1 A but is above 0.11 A, so the 1 A range is used; 0.1 A
        /// is not above 0.11 A and lands on 100 mA. A null request keeps auto range.
        /// </summary>
        private bool ChangeMeasureToCurrent(Current rg, bool isAc)
        {
            lock (_lock)
            {
                CurrentRange cr = CurrentRange.A;
                const double tW = 0.1;
                var testW = 1 + tW;

                if (rg != null)
                {
                    if (rg > new Current(1 * testW, CurrentUnit.A))
                    {
                        cr = CurrentRange._3A;
                    }
                    else if (rg > new Current(0.1 * testW, CurrentUnit.A))
                    {
                        cr = CurrentRange._1A;
                    }
                    else if (rg > new Current(0.01 * testW, CurrentUnit.A))
                    {
                        cr = CurrentRange._100mA;
                    }
                    else
                    {
                        cr = CurrentRange._10mA;
                    }
                }

                iResponse rsp;
                // AC and DC use separate instrument commands; both carry the present NPLC.
                if (isAc)
                {
                    rsp = _DeviceCommInstance.ChangeToMeasure_AC_Current(cr, ((ISetNPLC)this).PresentNPLC);
                }
                else
                {
                    rsp = _DeviceCommInstance.ChangeToMeasure_Current(cr, ((ISetNPLC)this).PresentNPLC);
                }

                return rsp.IsCorrect;

            }
        }

        /// <summary>
        /// Uses the same 10% headroom steps as current. Example: 12 V is above 11 V but not 110 V,
        /// so the 100 V range is used; 0.1 V is not above 0.11 V and lands on 100 mV.
        /// </summary>
        private bool ChangeMeasureToVoltage(Voltage rg, bool isAc)
        {
            lock (_lock)
            {
                VoltageRange vr = VoltageRange.A;
                const double tW = 0.1;
                var testW = 1 + tW;

                if (rg != null)
                {
                    if (rg > new Voltage(100 * testW, VoltageUnit.V))
                    {
                        vr = VoltageRange._1000V;
                    }
                    else if (rg > new Voltage(10 * testW, VoltageUnit.V))
                    {
                        vr = VoltageRange._100V;
                    }
                    else if (rg > new Voltage(1 * testW, VoltageUnit.V))
                    {
                        vr = VoltageRange._10V;
                    }
                    else if (rg > new Voltage(0.1 * testW, VoltageUnit.V))
                    {
                        vr = VoltageRange._1V;
                    }
                    else
                    {
                        vr = VoltageRange._100mV;
                    }
                }

                iResponse rsp;
                if (isAc)
                {
                    rsp = _DeviceCommInstance.ChangeToMeasure_AC_Voltage(vr, ((ISetNPLC)this).PresentNPLC);
                }
                else
                {
                    rsp = _DeviceCommInstance.ChangeToMeasure_Voltage(vr, ((ISetNPLC)this).PresentNPLC);
                }

                return rsp.IsCorrect;

            }
        }

        /// <summary>
        /// Uses the same 10% headroom over decade steps from 100 Ω to 100 MΩ. Example: 5000 Ω is
        /// not above 11000 Ω but is above 1100 Ω, so the 10 kΩ range is used. Unlike the gear path,
        /// the wire type is applied even when the request is null.
        /// </summary>
        private bool ChangeMeasureToResistance(Resistance rg, RTDWireType wireType)
        {
            lock (_lock)
            {
                ResistanceRange rr = ResistanceRange.A;
                OhmWires wires =  OhmWires._4;
                const double tW = 0.1;
                var testW = 1 + tW;

                if (rg != null)
                {
                    if (rg > new Resistance(10000000 * testW, ResistanceUnit.Ohm))
                    {
                        rr = ResistanceRange.R100Mohm;
                    }
                    else if (rg > new Resistance(1000000 * testW, ResistanceUnit.Ohm))
                    {
                        rr = ResistanceRange.R10Mohm;
                    }
                    else if (rg > new Resistance(100000 * testW, ResistanceUnit.Ohm))
                    {
                        rr = ResistanceRange.R1Mohm;
                    }
                    else if (rg > new Resistance(10000 * testW, ResistanceUnit.Ohm))
                    {
                        rr = ResistanceRange.R100Kohm;
                    }
                    else if (rg > new Resistance(1000 * testW, ResistanceUnit.Ohm))
                    {
                        rr = ResistanceRange.R10Kohm;
                    }
                    else if (rg > new Resistance(100 * testW, ResistanceUnit.Ohm))
                    {
                        rr = ResistanceRange.R1Kohm;
                    }
                    else
                    {
                        rr = ResistanceRange.R100ohm;
                    }
                }

                iResponse rsp;
                

                 // Wire2To4 and any unlisted wire type end up as four-wire.
                 if (wireType == RTDWireType.Wire2 )
                    wires =OhmWires._2 ;

                 else if (wireType == RTDWireType.Wire3)
                    wires = OhmWires._3 ;

                 else if (wireType == RTDWireType.Wire4 || wireType == RTDWireType.Wire2To4)
                    wires = OhmWires._4;

                rsp = _DeviceCommInstance.ChangeToMeasure_Resistance(wires, rr, ((ISetNPLC)this).PresentNPLC);
 
                return rsp.IsCorrect;
              
            }

        }
        #endregion

        /// <summary>
        /// Tells callers to present this device's range information through the IMultimeter
        /// interface.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(Cal2.Device.Interfaces.Electrics.IMultimeter); }
        }
    }
}
