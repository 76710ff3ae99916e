/*
 * Adapts a bench multimeter driver to the calibration framework's device, multimeter, NPLC and
 * acquisition-rate interfaces. InitializeCommunication only stores communication settings. Open
 * consumes those settings to build the low-level device object, and every device-facing member
 * after that goes through this object. A gear selection is routed by gear type to
 * ChangeToMeasure_A, _V or _OHM, which map the gear to a device range enum and send it together
 * with the current NPLC; the gear is recorded only when the device answers correctly.
 * GetMeasurementValue uses that recorded gear to choose how to read and scale the value. Calls
 * that touch the device are serialized on one lock object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.KeithleyMultimeter;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Exceptions;
using Cal2.Device.Communications;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;

using Selbera.Comm;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Data.Common;

using Selbera.Domain;
using Selbera.Domain.Electricity;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Base;
using System.Threading;
using System.Net;
using Selbera.Comm.Devices.Keithley20XX;
using Selbera.Comm.Devices.Keithley20XX.Data;
using Cal2.Device.Base.ErrorMessage;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;


namespace Cal2.Device.KeithleyMultimeter
{
    [ConfigurableDevice("6000")]
    public class Kel2002 : MultimeterBase, ISolutionDevice, IMultimeter, ISetNPLC, IDataAcquisitionRate,
                              ISharingDevice, IMultimeterAccuracyInfo,IDisposable, IMeasuringCapability
    {
        /// <summary>
        /// Self-reference typed as the interface, so that explicitly implemented members such as
        /// CommSettings can be reached from inside the class; it is assigned in the constructor
        /// before anything else runs.
        /// </summary>
        ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// Created on the first ClearSwitchStatus call and cleared in place on later calls;
        /// GetSwitchValue does not return it.
        /// </summary>
        SwitchValue _SwitchValue;

        /// <summary>
        /// Only stored and returned through the interface; nothing in this class adds entries to
        /// it.
        /// </summary>
        List<ISolutionDevice> _ISubDevices;

        /// <summary>
        /// Guards the device object so a range change and a reading from different threads cannot
        /// interleave. C# lock is reentrant for the same thread, so GetMeasurementValue can hold it
        /// while calling GetMeasureValue_* which lock it again.
        /// </summary>
        object _lock = new object();
        
        public Kel2002()
        {
            ISolutionDeviceInterface = this;

            // Runs after the field initializer for _SerialPortConfig, so these loaded defaults
            // replace the empty config; InitializeCommunication replaces them again when its
            // argument carries a SerialPortConfig.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Keithley2002");

            // Whitelist checked by every ChangeToMeasure_* method: a gear that is not in this list
            // is not mapped and falls back to the Auto range.
            _SupportMeasureingGearList = new List<MeasuringGearBase>()
                {
                    VoltageMeasuringGear.AutoRange, VoltageMeasuringGear.U100mV, VoltageMeasuringGear.U1V, VoltageMeasuringGear.U10V, VoltageMeasuringGear.U100V, VoltageMeasuringGear.U1000V,                     
                    ResistanceMeasuringGear.AutoRange, ResistanceMeasuringGear.R100ohm, ResistanceMeasuringGear.R1Kohm, ResistanceMeasuringGear.R10Kohm, ResistanceMeasuringGear.R100Kohm,
                    CurrentMeasuringGear.AutoRange, CurrentMeasuringGear.I10mA, CurrentMeasuringGear.I100mA, CurrentMeasuringGear.I1A, CurrentMeasuringGear.I3A
                };
        }

        #region ISolutionDevice members

        string ISolutionDevice.DeviceID
        {
            get
            {
                return "Keithley2002";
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

        ISolutionDevice _HostDevice;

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
        /// Forwards to the device object, which stays null until Open succeeds in creating it, so
        /// calling this earlier throws NullReferenceException.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        Cal2.Device.Base.DeviceInfo.DeviceInfoBase _DeviceInfo = new Cal2.Device.Base.DeviceInfo.DeviceInfoBase("Keithley2002");

        Cal2.Device.Base.DeviceInfo.DeviceInfoBase ISolutionDevice.DeviceInfo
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
        /// A new collection is built on every read, so anything a caller adds to the returned
        /// instance is not kept.
        /// </summary>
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

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetName();
            }
        }

        /// <summary>
        /// An Unknown rate leaves the current rate and NPLC unchanged (Medium and 1 by default).
        /// The gear is only recorded locally; no range command is sent to the device here.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(Cal2.Device.Base.DeviceInitializationArgument argument)
        {
            if (argument.MultimeterRate != DataAcquisitionRate.Unknown)
            {
                (this as IDataAcquisitionRate).SetPresentRate(argument.MultimeterRate);
            }
            _PresentMeasuringGear = PluseMeasuringGear.AutoRange;
            return true;
        }

        /// <summary>
        /// Keyboard locking, trouble clearing and reset send nothing to the device and report
        /// success every time.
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

        #region DataReceived
        /// <summary>
        /// Event accessors below add and remove handlers here, but no code in this class raises the
        /// event.
        /// </summary>
        DeviceDataReceivedHandler _OnInstrumentComm;

        Thread SyncDataUploadThread;

        string MemoryStr = string.Empty;

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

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

        /// <summary>
        /// Postback start and stop do nothing, so readings are taken only on demand through
        /// GetMeasurementValue.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
        }

        void ISolutionDevice.StopDataRecieve()
        {
        }

        #endregion

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        /// <summary>
        /// Lists the three modes that InitializeCommunication has a branch for; the serial port is
        /// reported as the default.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
        {
            CommunicationMode.SerialPort, CommunicationMode.Network, CommunicationMode.GPIB
        };

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// Only builds CommSettings; nothing connects until Open is called. For serial, a supplied
        /// SerialPortConfig replaces the stored one and is kept for later calls. For network,
        /// IPAddress.Parse and Int32.Parse throw FormatException on malformed text. An empty GPIB
        /// address, or any other mode, leaves the previous CommSettings unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(Cal2.Device.Communications.CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)//SerialPort Communication
            {
                if (config.SerialPortConfig != null)
                { _SerialPortConfig = config.SerialPortConfig;}
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if(config.CommunicationMode == CommunicationMode.Network)//LAN Communication
            {
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), Int32.Parse(config.Port), true, 10000);
            }

            else if(config.CommunicationMode == CommunicationMode.GPIB)////GPIB Communication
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

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            return true;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion
        
        /// <summary>
        /// Addressing is not supported: the address is fixed at 255 and SetDeviceAddress ignores
        /// its argument.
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
        /// Null until Open runs; Online, Enabled, Close, IsExist and the Get* identity calls
        /// dereference it without a check, so they throw NullReferenceException before Open.
        /// </summary>
        Selbera.Comm.Devices.Keithley2002 _DeviceCommInstance = null;

        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        CommSettings _CommSettings;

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
            get { return _DeviceCommInstance.Connected; }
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
        /// The missing-settings check sits outside the try block, so that exception reaches the
        /// caller instead of becoming a false result. Each call closes a connected previous
        /// instance and builds a new one with two retries. Any exception while closing,
        /// constructing or opening is logged and turned into false.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                string msg = "please set communication parameter before connecting";
                throw new MissingCommSettingException(msg);
            }
            try
            {
                if (this._DeviceCommInstance != null && this._DeviceCommInstance.Connected) this._DeviceCommInstance.Close();

                this._DeviceCommInstance = new Selbera.Comm.Devices.Keithley2002(ISolutionDeviceInterface.CommSettings);
                this._DeviceCommInstance.RetryCount = 2;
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
            this._DeviceCommInstance.Close();
        }

        bool _IsASyncReceived;

        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        bool _IsHandlingAsyncMessage;

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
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
        /// The null check lets Dispose run before Open; only the inner communication object is
        /// disposed.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();          
        }

        List<MeasuringGearBase> _SupportMeasureingGearList;

        List<MeasuringGearBase> IMultimeter.SupportMeasureingGearList
        {
            get { return _SupportMeasureingGearList; }
        }

        MeasuringGearBase _PresentMeasuringGear;

        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get { return _PresentMeasuringGear; }
        }

        /// <summary>
        /// Resistance gears selected through this overload are measured four-wire.
        /// </summary>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear)
        {
            return (this as IMultimeter).SetMeasureGear(gear, Cal2.DomainModel.Temperatures.RTDWireType.Wire4);
        }

        /// <summary>
        /// Dispatches on the runtime gear type. A null gear or a gear of any other type returns
        /// false without contacting the device and leaves the present gear unchanged.
        /// </summary>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear, Cal2.DomainModel.Temperatures.RTDWireType wire)
        {
            bool ret = false;
            if (gear is CurrentMeasuringGear)
            {
                ret = ChangeToMeasure_A(gear);
            }
            else if (gear is VoltageMeasuringGear)
            {
                ret = ChangeToMeasure_V(gear);
            }
            else if (gear is ResistanceMeasuringGear)
            {
                ret = ChangeToMeasure_OHM(gear, wire);
            }
            return ret;
        }

        /// <summary>
        /// The reading method is chosen from the last gear that the device accepted. With no such
        /// gear, or a gear of another type, Empty is returned and nothing is read.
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

        /// <summary>
        /// Always returns null; no switch state is read from the device.
        /// </summary>
        SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (_lock)
            {
                return null;
            }
        }

        /// <summary>
        /// The first call creates the switch value; later calls clear it instead, and both paths
        /// return true.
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
        #region ISetNPLC Members
        /// <summary>
        /// Valid NPLC range is 0.1 to 10 inclusive, with 1 as the starting value.
        /// </summary>
        private double _MinNPLC = 0.1;

        double ISetNPLC.MinNPLC
        {
            get { return _MinNPLC; }
        }

        private double _MaxNPLC = 10;

        double ISetNPLC.MaxNPLC
        {
            get { return _MaxNPLC; }
        }

        private double _PresentNPLC = 1;

        double ISetNPLC.PresentNPLC
        {
            get { return _PresentNPLC; }
        }

        /// <summary>
        /// Values outside the bounds are rejected without changing anything, so 20 returns false
        /// and 0.1 is accepted. The value is only stored: the device receives it with the next
        /// ChangeToMeasure_* call, so changing NPLC after a range is set has no effect on the
        /// instrument until a range is set again.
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

        #region IDataAcquisitionRate Members

        /// <summary>
        /// Rates offered to callers; SetPresentRate does not check its argument against this list.
        /// </summary>
        List<DataAcquisitionRate> _MyRates = new List<DataAcquisitionRate>()
        {
            DataAcquisitionRate.Fast,DataAcquisitionRate.Medium,DataAcquisitionRate.Slow
        };

        List<DataAcquisitionRate> IDataAcquisitionRate.ConfigurableRates
        {
            get { return _MyRates; }
        }

        DataAcquisitionRate _PresentRate = DataAcquisitionRate.Medium;

        DataAcquisitionRate IDataAcquisitionRate.PresentDataAcquisitionRate
        {
            get { return _PresentRate; }
        }

        /// <summary>
        /// Fast maps to NPLC 0.1 and Medium to 1; any other value, including Slow and Unknown, maps
        /// to 10. All three are within the bounds, so SetNPLC accepts them, and the rate is stored
        /// even if it is not in the offered list.
        /// </summary>
        void IDataAcquisitionRate.SetPresentRate(DataAcquisitionRate rate)
        {
            _PresentRate = rate;
            if (rate == DataAcquisitionRate.Fast)
            {
                (this as ISetNPLC).SetNPLC(0.1);
            }
            else if (rate == DataAcquisitionRate.Medium)
            {
                (this as ISetNPLC).SetNPLC(1);
            }
            else
            {
                (this as ISetNPLC).SetNPLC(10);
            }
        }

        /// <summary>
        /// Returns 200 only for Slow; every other rate returns 0.
        /// </summary>
        int IDataAcquisitionRate.GetIntegrationTimeMilliseconds()
        {
            if (_PresentRate == DataAcquisitionRate.Slow)
            {
                return 200;
            }
            else
                return 0;
        }

        #endregion


        #region IMultimeterZeroClose Members

        /// <summary>
        /// Zeroing members send nothing to the device and report true every time.
        /// </summary>
        public bool IsNeedCloseZero
        {
            get { return true; }
        }

        public bool OpenZero()
        {
            return true;
        }

        public bool CloseZero()
        {
            return true;
        }
        #endregion

        #region IMultimeterAccuracyInfo Members

        /// <summary>
        /// AppendLine on the first two entries and Append on the last gives three lines with no
        /// trailing newline, in the order voltage, resistance, current. GetAccuracyInfo lists its
        /// entries line for line in the same order.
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

        /// <summary>
        /// The range starts as Auto and stays Auto for a null gear or a gear not in the supported
        /// list. For example, U10V is sent as R10V with the present NPLC, which is 1 by default.
        /// </summary>
        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                Kel2002VoltageRange vrange = Kel2002VoltageRange.Auto;
                if (gear != null)
                {
                    if (_SupportMeasureingGearList != null && _SupportMeasureingGearList.Count > 0 && _SupportMeasureingGearList.Contains(gear))
                    {
                        if (gear == VoltageMeasuringGear.AutoRange)
                        {
                            vrange = Kel2002VoltageRange.Auto;
                        }
                        else if (gear == VoltageMeasuringGear.U100mV)
                        {
                            vrange = Kel2002VoltageRange.R100mV;
                        }
                        else if (gear == VoltageMeasuringGear.U1V)
                        {
                            vrange = Kel2002VoltageRange.R1V;
                        }
                        else if (gear == VoltageMeasuringGear.U10V)
                        {
                            vrange = Kel2002VoltageRange.R10V;
                        }
                        else if (gear == VoltageMeasuringGear.U100V)
                        {
                            vrange = Kel2002VoltageRange.R100V;
                        }
                        else if (gear == VoltageMeasuringGear.U1000V)
                        {
                            vrange = Kel2002VoltageRange.R1000V;
                        }
                    }
                }
                // Range and NPLC travel in one command, so the NPLC in force at this moment is the
                // one the device uses.
                var result = _DeviceCommInstance.ChangeToMeasure_Voltage(vrange, (this as ISetNPLC).PresentNPLC);
                // The gear is recorded only on a correct response; on failure the previous gear
                // stays and false is returned. Note that a null or unlisted gear accepted at Auto
                // is recorded as given, so later reads return Empty.
                if (result.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reads only while the recorded gear is a voltage gear; otherwise, or on an incorrect
        /// response, Empty is returned.
        /// </summary>
        protected override PhysicalQuantity GetMeasureValue_V()
        {
            lock (_lock)
            {
                if (_PresentMeasuringGear is VoltageMeasuringGear)
                {
                    var result = _DeviceCommInstance.GetMeasureValue();
                    if (result.IsCorrect)
                    {
                        double data = result.Result;
                        // The raw reading is scaled by 1000 and tagged with the mV unit's display
                        // text, so a raw 1.234 becomes 1234 mV.
                        data = data * 1000;
                        Unit unit = VoltageUnit.mV;
                        return PhysicalQuantity.CreateRightInstance(data, unit.Display);
                    }
                }
                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// The range mapping works like the voltage method, and the four-wire default covers any
        /// wire type not matched below.
        /// </summary>
        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, Cal2.DomainModel.Temperatures.RTDWireType wireType)
        {
            lock (_lock)
            {
                Kel2002ResistanceRange orange = Kel2002ResistanceRange.Auto;
                OhmWires ow = OhmWires.Gear4w;
                if (gear != null)
                {
                    if (_SupportMeasureingGearList != null && _SupportMeasureingGearList.Count > 0 && _SupportMeasureingGearList.Contains(gear))
                    {
                        if (gear == ResistanceMeasuringGear.AutoRange)
                        {
                            orange = Kel2002ResistanceRange.Auto;
                        }
                        else if (gear == ResistanceMeasuringGear.R100ohm)
                        {
                            orange = Kel2002ResistanceRange.R100ohm;
                        }
                        else if (gear == ResistanceMeasuringGear.R1Kohm)
                        {
                            orange = Kel2002ResistanceRange.R1Kohm;
                        }
                        else if (gear == ResistanceMeasuringGear.R10Kohm)
                        {
                            orange = Kel2002ResistanceRange.R10Kohm;
                        }
                        else if (gear == ResistanceMeasuringGear.R100Kohm)
                        {
                            orange = Kel2002ResistanceRange.R100Kohm;
                        }
                    }
                }
                iResponse response;
                bool isSuccess = true;
                // Wire2 maps to 2w and Wire3 to 3w; Wire4 and Wire2To4 both map to 4w.
                if (wireType == Cal2.DomainModel.Temperatures.RTDWireType.Wire2) ow = OhmWires.Gear2w;
                else if (wireType == Cal2.DomainModel.Temperatures.RTDWireType.Wire3) ow = OhmWires.Gear3w;
                else if (wireType == Cal2.DomainModel.Temperatures.RTDWireType.Wire4 || wireType == Cal2.DomainModel.Temperatures.RTDWireType.Wire2To4) ow = OhmWires.Gear4w;
                response = _DeviceCommInstance.ChangeToMeasure_Resistance(ow,orange, (this as ISetNPLC).PresentNPLC);                          
                if (response.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The resistance reading is passed through without scaling and tagged with the ohm unit's
        /// display text.
        /// </summary>
        protected override PhysicalQuantity GetMeasureValue_OHM()
        {
            lock (_lock)
            {
                if (_PresentMeasuringGear is ResistanceMeasuringGear)
                {
                    var result = _DeviceCommInstance.GetMeasureValue();
                    if (result.IsCorrect)
                    {
                        double data = result.Result;
                        Unit unit = ResistanceUnit.Ohm;
                        return PhysicalQuantity.CreateRightInstance(data, unit.Display);
                    }
                }
                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// The range mapping follows the voltage method: for example, I100mA is sent as R100mA.
        /// I3A, like a null or unlisted gear, is sent as Auto.
        /// </summary>
        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                Kel2002CurrentRange crange = Kel2002CurrentRange.Auto;
                if (gear != null)
                {
                    if (_SupportMeasureingGearList != null && _SupportMeasureingGearList.Count > 0 && _SupportMeasureingGearList.Contains(gear))
                    {
                        if (gear == CurrentMeasuringGear.AutoRange)
                        {
                            crange = Kel2002CurrentRange.Auto;
                        }
                        else if (gear == CurrentMeasuringGear.I10mA)
                        {
                            crange = Kel2002CurrentRange.R10mA;
                        }
                        else if (gear == CurrentMeasuringGear.I100mA)
                        {
                            crange = Kel2002CurrentRange.R100mA;
                        }
                        else if (gear == CurrentMeasuringGear.I1A)
                        {
                            crange = Kel2002CurrentRange.R1A;
                        }
                        else if (gear == CurrentMeasuringGear.I3A)
                        {
                            crange = Kel2002CurrentRange.Auto;
                        }
                    }
                }
                var result = _DeviceCommInstance.ChangeToMeasure_Current(crange, (this as ISetNPLC).PresentNPLC);
                if (result.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The current reading is scaled by 1000 and labelled in mA, so a raw 0.0052 becomes 5.2
        /// mA; a wrong gear type or an incorrect response yields Empty.
        /// </summary>
        protected override PhysicalQuantity GetMeasureValue_A()
        {
            lock (_lock)
            {
                if (_PresentMeasuringGear is CurrentMeasuringGear)
                {
                    var result = _DeviceCommInstance.GetMeasureValue();
                    if (result.IsCorrect)
                    {
                        double data = result.Result;
                        data = data * 1000;
                        Unit unit = CurrentUnit.mA;
                        return PhysicalQuantity.CreateRightInstance(data, unit.Display);
                    }
                }
                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// Returns the multimeter interface type.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IMultimeter); }
        }
    }
}
