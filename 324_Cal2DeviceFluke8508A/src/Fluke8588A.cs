/*
 * Connects a communication-layer multimeter driver to the application's multimeter,
 * solution-device and device interfaces. InitializeCommunication stores communication settings,
 * and IDevice.Open builds the driver object from them. SetMeasureGear then maps a requested gear
 * to a driver range and configures the instrument, using a resolution and NPLC derived from the
 * present acquisition rate. GetMeasurementValue chooses the voltage, current or resistance read
 * from the last gear the instrument accepted. StartPostbackData can run a background loop that
 * polls readings and raises OnInstrumentComm. Instrument exchanges share one lock, and the gear
 * and rate fields are shared state read by both the configuration and the reading paths.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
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
using Cal2.MetrologyBase.MeasureValue;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Text;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;

namespace Cal2.Device.Fluke8508A
{
    /// <summary>
    /// Holds exactly one driver object at a time, created by IDevice.Open. Every range change and
    /// reading goes through _lock, so the polling thread and caller threads never interleave
    /// instrument exchanges.
    /// </summary>
    [ConfigurableDevice("6000")]
    public class Fluke8588A : MultimeterBase, IMultimeter, ISolutionDevice, IDevice, IDisposable, IDataAcquisitionRate, IMultimeterAccuracyInfo, ISharingDevice, IMeasuringCapability
    {
        /// <summary>
        /// Points at this instance so that explicitly implemented members such as CommSettings,
        /// DeviceInfo and DeviceCommInstance can be reached from inside the class, because explicit
        /// implementations are not callable through this directly.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// Null until IDevice.Open builds it. Members that dereference it without a check (IsExist,
        /// GetDeviceCode, Online, Enabled, Close, and the ChangeToMeasure_* and GetMeasureValue_*
        /// methods once they reach the instrument call) throw NullReferenceException if called
        /// before Open.
        /// </summary>
        private Selbera.Comm.Devices.Fluke8588A _DeviceCommInstance = null;

        /// <summary>
        /// Replaced in the constructor by the stored configuration under the device key, and again
        /// by InitializeCommunication when the caller supplies one. Only serial mode reads it.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// C# lock is re-entrant on the same thread, so GetMeasurementValue can hold it while the
        /// GetMeasureValue_* method it calls locks it again.
        /// </summary>
        private object _lock = new object();

        public Fluke8588A()
        {
            ISolutionDeviceInterface = this;

            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Fluke8588A");

            // Twenty-three gears: AutoRange plus the fixed ranges for voltage, current and
            // resistance. Membership here decides whether ChangeToMeasure_* translates a gear into
            // its specific driver range. A gear of the right type that is absent falls back to
            // AutoRange.
            _SupportMeasureingGearList = new List<MeasuringGearBase>
            {
                VoltageMeasuringGear.AutoRange,
                VoltageMeasuringGear.U100mV,
                VoltageMeasuringGear.U1V,
                VoltageMeasuringGear.U10V,
                VoltageMeasuringGear.U100V,
                VoltageMeasuringGear.U1000V,

                CurrentMeasuringGear.AutoRange,
                CurrentMeasuringGear.I100uA,
                CurrentMeasuringGear.I1mA,
                CurrentMeasuringGear.I10mA,
                CurrentMeasuringGear.I100mA,
                CurrentMeasuringGear.I1A,
                CurrentMeasuringGear.I3A,
                CurrentMeasuringGear.I10A,
                CurrentMeasuringGear.I30A,

                ResistanceMeasuringGear.AutoRange,
                ResistanceMeasuringGear.R100ohm,
                ResistanceMeasuringGear.R1Kohm,
                ResistanceMeasuringGear.R10Kohm,
                ResistanceMeasuringGear.R100Kohm,
                ResistanceMeasuringGear.R1Mohm,
                ResistanceMeasuringGear.R10Mohm,
                ResistanceMeasuringGear.R100Mohm,
            };
        }

        /// <summary>
        /// Assigned only after the instrument acknowledges a range change, or reset by
        /// InitializeDevice. GetMeasurementValue picks its read command from the runtime type of
        /// this value.
        /// </summary>
        private MeasuringGearBase _PresentMeasuringGear;
        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get { return _PresentMeasuringGear; }
        }

        private List<MeasuringGearBase> _SupportMeasureingGearList;

        public List<MeasuringGearBase> SupportMeasureingGearList { get { return _SupportMeasureingGearList; } }

        /// <summary>
        /// Routes through IMultimeter to the two-argument form, with four-wire as the default wire
        /// type.
        /// </summary>
        public bool SetMeasureGear(MeasuringGearBase gear)
        {
            return (this as IMultimeter).SetMeasureGear(gear, DomainModel.Temperatures.RTDWireType.Wire4);
        }

        /// <summary>
        /// Dispatches on the gear's runtime type, and the wire type matters only for resistance. A
        /// null gear, or a gear of any other type, matches no branch and returns false without
        /// contacting the instrument.
        /// </summary>
        public bool SetMeasureGear(MeasuringGearBase gear, DomainModel.Temperatures.RTDWireType wire)
        {
            var r = false;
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
                r =  ChangeToMeasure_OHM(gear, wire);
            }
            return r;
        }

        /// <summary>
        /// Reads with the command that matches the last accepted gear. Example: after
        /// SetMeasureGear(CurrentMeasuringGear.I1mA) succeeds, this calls GetMeasureValue_A. With a
        /// null gear, or one of no listed type, it returns PhysicalQuantity.Empty without an
        /// instrument exchange.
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
                else
                {
                    return PhysicalQuantity.Empty;
                }
            }
        }

        SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (_lock)
            {
                return null;
            }
        }

        /// <summary>
        /// Creates the switch value on the first call and clears its status on later calls. Either
        /// way it reports success.
        /// </summary>
        bool IMultimeter.ClearSwitchStatus()
        {
            lock (_lock)
            {
                if (_SwitchValue == null)
                {
                    _SwitchValue = new SwitchValue();
                }
                else
                {
                    _SwitchValue.ClearStatus();
                }
                return true;
            }
        }

        private SwitchValue _SwitchValue;

        #region ISolutionDevice 成员

        /// <summary>
        /// A fixed identifier that does not depend on the connected unit.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get { return "Fluke8588A"; }
        }

        private List<ISolutionDevice> _ISubDevices;
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return _ISubDevices; }
            set { _ISubDevices = value; }
        }

        private ISolutionDevice _HostDevice;

        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set { _HostDevice = value; }
        }

        /// <summary>
        /// Delegates presence detection to the driver, so Open must have run first.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Fluke8588A");
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return _DeviceInfo; }
            set { _DeviceInfo = value; }
        }

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        /// <summary>
        /// Builds a new collection on every read, so entries added to a returned instance are not
        /// kept.
        /// </summary>
        Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get { return new Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection(1); }
        }

        /// <summary>
        /// Returns the raw GetID reply text, or an empty string when the exchange is not correct.
        /// GetDeviceType and GetDeviceVersion send the same query and return the same text; none of
        /// the three parses the reply.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                var e = this._DeviceCommInstance.GetID();

                if (e.IsCorrect)
                {
                    return e.Result;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                var e = this._DeviceCommInstance.GetID();

                if (e.IsCorrect)
                {
                    return e.Result;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                var e = this._DeviceCommInstance.GetID();

                if (e.IsCorrect)
                {
                    return e.Result;
                }
                else
                {
                    return string.Empty;
                }
            }
        }


        /// <summary>
        /// 初始化设备
        /// </summary>
        /// <param name="argument"></param>
        /// <returns></returns>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // Unknown leaves the current rate in place (Medium by default). Any other rate is
            // stored, but it reaches the instrument only on the next ChangeToMeasure_* call, which
            // reads it for resolution and NPLC.
            if (argument.MultimeterRate!= DataAcquisitionRate.Unknown)
            {
                (this as IDataAcquisitionRate).SetPresentRate(argument.MultimeterRate);
            }           

            // Sends no command; it only replaces the stored gear, which GetMeasurementValue
            // dispatches on until a SetMeasureGear call succeeds.
            _PresentMeasuringGear = PluseMeasuringGear.AutoRange;
            return true;
        }
        /// <summary>
        /// 闭锁键盘
        /// </summary>
        /// <param name="isLock"></param>
        /// <returns></returns>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            // Reports success without sending any instrument command. The lock only orders this
            // call against other exchanges; Reset below behaves the same way.
            lock (_lock)
            {
                return true;
            }
        }

        bool ISolutionDevice.LostTrouble()
        {
            return true; //success.
        }

        //When the user execute a reset operation, this method will be executed.
        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                return true;
            }
        }



        /// <summary>
        /// The explicit accessors forward to a private delegate so that the polling thread can test
        /// and invoke it directly.
        /// </summary>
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

        private DeviceDataReceivedHandler _OnInstrumentComm;

        /// <summary>
        /// Milliseconds slept between polled readings. The loop reads it on every pass, so a change
        /// takes effect from the next cycle.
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
        /// Null whenever no polling loop exists. StartPostbackData creates at most one, and
        /// StopDataRecieve or Dispose aborts it and clears the field.
        /// </summary>
        private Thread SyncDataUploadThread;
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
                // Polling is skipped while asynchronous receive is registered, so the two delivery
                // paths never run together from this method.
                if ((this as IDevice).IsASyncReceived)
                {
                    return;
                }

                if (SyncDataUploadThread == null)
                {
                    // The loop never ends by itself; only Abort stops it. Each pass sleeps, takes
                    // a reading through GetMeasurementValue (which waits for _lock), and publishes
                    // it as a one-item list.
                    SyncDataUploadThread = new Thread(() =>
                    {
                        while (true)
                        {
                            Thread.Sleep(_SyncReceiveInterval);

                            var b = (this as IMultimeter).GetMeasurementValue();

                            if (_OnInstrumentComm != null)
                            {
                                _OnInstrumentComm(this, new List<MeasureValueBase> { b });
                            }
                        }
                    });
                    // Marked as background so that a running loop does not keep the process alive
                    // at exit.
                    SyncDataUploadThread.IsBackground = true;
                    SyncDataUploadThread.Start();
                }
            }
        }

        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
                // While async receive is active and no polling thread exists, nothing is stopped.
                if ((this as IDevice).IsASyncReceived && SyncDataUploadThread == null)
                {
                    return;
                }

                // Abort ends the loop, and clearing the field lets a later StartPostbackData
                // create a fresh thread.
                if (SyncDataUploadThread != null)
                {
                    SyncDataUploadThread.Abort();
                    SyncDataUploadThread = null;
                }
            }
        }

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        /// <summary>
        /// Serial, network and GPIB, which are the three modes InitializeCommunication builds
        /// settings for.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>
                {
                    CommunicationMode.SerialPort,
                    CommunicationMode.Network,
                    CommunicationMode.GPIB
                };

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Builds the CommSettings that IDevice.Open consumes; it opens nothing itself. Any other
        /// mode, or GPIB with an empty address, leaves the previous settings untouched.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // Without a per-call serial configuration, the one loaded in the constructor is
                // used. The port name always comes from config.
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }

                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(
                    config.SerialPort,
                    _SerialPortConfig.Baudrate,
                    _SerialPortConfig.DataBits,
                    _SerialPortConfig.StopBits,
                    _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException on malformed text, and
                // nothing here catches it, so the exception reaches the caller.
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(
                    IPAddress.Parse(config.IPAddress), 
                    int.Parse(config.Port),
                    true,
                    10000);
            }
            else if (config.CommunicationMode == CommunicationMode.GPIB)
            {
                //通用接口
                if (!string.IsNullOrEmpty(config.GPIBAddress))
                {
                    ISolutionDeviceInterface.CommSettings = new GPIBCommSettings(config.GPIBAddress);
                }
            }
        }

        /// <summary>
        /// Rejects only one case: the test needs a multimeter, the UUT type is P_TRANSMITTER, and a
        /// sub-type is given whose ID is neither of the two listed. Example: a P_TRANSMITTER with a
        /// null SubUUTType returns true.
        /// </summary>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            if (args.ContainInterface(typeof(IMultimeter)))
            {
                if (args.UUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER && args.SubUUTType != null)//交流源
                {
                    if (args.SubUUTType.UUTTypeID == 10030010
                        || args.SubUUTType.UUTTypeID == 10030020)//交流V J
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Compares for exact type equality, so a type derived from IMultimeter, or any other
        /// interface, returns false.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IMultimeter))
                return true;
            else
                return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion

        #region IDevice树形结构
        /// <summary>
        /// A constant. SupportDeviceAddress is false and SetDeviceAddress discards its argument, so
        /// the address never changes.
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

        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        private CommSettings _CommSettings;
        /// <summary>
        /// Backing store for the settings that InitializeCommunication writes and Open reads.
        /// Assigning it does not reconnect a driver that is already open.
        /// </summary>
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
                return _DeviceCommInstance.Enabled;
            }
            set
            {
                _DeviceCommInstance.Enabled = value;
            }
        }

        /// <summary>
        /// The missing-settings exception is thrown before the try block, so it reaches the caller
        /// rather than being logged. A connected driver is closed and a new one is built from the
        /// current settings on every call, so a repeated Open applies changed settings. Any other
        /// failure is logged and returns false.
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

                _DeviceCommInstance = new Selbera.Comm.Devices.Fluke8588A(
                    ISolutionDeviceInterface.CommSettings);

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
        /// Closes the connection but keeps the driver object, so Online and the read methods still
        /// reach it until a later Open replaces it.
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

        private bool _IsHandlingAsyncMessage = false;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        /// <summary>
        /// Needs an opened driver. It sets the flag first and then subscribes; each call adds
        /// another subscription, and each UnRegisiterAsyncReceivedHandler call removes one.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }
        /// <summary>
        /// Returns early when the device is disabled, not in asynchronous mode, or already handling
        /// a message. The busy flag set inside try is reset by finally even after a logged
        /// exception.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            if (!(this as IDevice).Enabled) return;
            if (!(this as IDevice).IsASyncReceived) return;
            if ((this as IDevice).IsHandlingAsyncMessage) return;

            try
            {
                _IsHandlingAsyncMessage = true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                _IsHandlingAsyncMessage = false;
            }
        }

        /// <summary>
        /// Unsubscribes before clearing the flag, so afterwards StartPostbackData may start polling
        /// again.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Runs without taking _lock. It aborts any polling thread and disposes the driver's
        /// communication object, but leaves the driver field set.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (SyncDataUploadThread != null)
            {
                SyncDataUploadThread.Abort();
                SyncDataUploadThread = null;
            }

            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }
        #endregion

        #region IDataAcquisitionRate
        /// <summary>
        /// The rates offered for selection. SetPresentRate does not check its argument against this
        /// list.
        /// </summary>
        private List<DataAcquisitionRate> _MyRates = new List<DataAcquisitionRate>
        {
            DataAcquisitionRate.Fast,
                                   DataAcquisitionRate.Medium,
                                   DataAcquisitionRate.Slow
        };

        List<DataAcquisitionRate> IDataAcquisitionRate.ConfigurableRates
        {
            get { return _MyRates; }
        }


        /// <summary>
        /// Medium until changed. GetNPLC and the resolution helpers read it each time a range is
        /// set or a reading is requested.
        /// </summary>
        private DataAcquisitionRate _PresentRate = DataAcquisitionRate.Medium;

        DataAcquisitionRate IDataAcquisitionRate.PresentDataAcquisitionRate
        {
            get { return _PresentRate; }
        }

        void IDataAcquisitionRate.SetPresentRate(DataAcquisitionRate rate)
        {
            _PresentRate = rate;
        }


        /// <summary>
        /// Returns the same value whatever the present rate is.
        /// </summary>
        int IDataAcquisitionRate.GetIntegrationTimeMilliseconds()
        {
            return 100; //暂时不用
        }
        #endregion



        #region 取数
        /// <summary>
        /// 根据不同的采数速度得到N-Samplers per Power Line Cycle.
        /// N的小，意思是采数越快，滤波效果差，测试时间短
        /// N的大，意思是采数越慢，滤波效果好，测试时间长
        /// </summary>
        /// <returns></returns>
        private double GetNPLC()
        {
            // Slow gives 500, Medium 50, and Fast or any other value (such as Unknown) 5. The read
            // methods derive their first iPolicy argument from this as NPLC×20+2000: Fast gives
            // 2100, Medium 3000 and Slow 12000.
            int nplc = 5;
            if (_PresentRate == DataAcquisitionRate.Slow)
            {
                nplc = 500;
            }
            else if (_PresentRate == DataAcquisitionRate.Medium)
            {
                nplc = 50;
            }
            return nplc;
        }

        /// <summary>
        /// Slow maps to _8, Medium to _7, and every other rate to _6. The resistance helper below
        /// uses the same mapping.
        /// </summary>
        private VoltageReslution_Fluke8588A GetVoltageReslutionByRate()
        {
            if (_PresentRate == DataAcquisitionRate.Slow)
            {
                return VoltageReslution_Fluke8588A._8;
            }
            else if (_PresentRate == DataAcquisitionRate.Medium)
            {
                return VoltageReslution_Fluke8588A._7;
            }
            else
                return VoltageReslution_Fluke8588A._6;
        }

        private ResistanceReslution_Fluke8588A GetResistanceReslutionByRate()
        {
            if (_PresentRate == DataAcquisitionRate.Slow)
            {
                return ResistanceReslution_Fluke8588A._8;
            }
            else if (_PresentRate == DataAcquisitionRate.Medium)
            {
                return ResistanceReslution_Fluke8588A._7;
            }
            else
                return ResistanceReslution_Fluke8588A._6;
        }

        /// <summary>
        /// Uses only two levels: Slow and Medium both give _7, and anything else gives _6.
        /// </summary>
        private CurrentReslution_Fluke8588A GetCurrentReslutionByRate()
        {
            if (_PresentRate == DataAcquisitionRate.Slow || _PresentRate == DataAcquisitionRate.Medium)
            {
                return CurrentReslution_Fluke8588A._7;
            }
            else
                return CurrentReslution_Fluke8588A._6;
        }

        /// <summary>
        /// 电阻测量线数模式
        /// </summary>
        /// <returns></returns>
        private OhmWires GetOhmMeasureWires()
        {
            // A value of 4 selects four-wire. Both 2 and every other number fall back to two-wire.
            switch (ISolutionDeviceInterface.DeviceInfo.OhmMeasureWires)
            {
                case 2:
                    return OhmWires._2;
                case 4:
                    return OhmWires._4;
                default:
                    return OhmWires._2;
            }
        }
        #endregion

        #region 抽象方法实现
        /// <summary>
        /// 切换到电压测试档位
        /// </summary>
        /// <param name="gear"></param>
        /// <returns></returns>
        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                // A non-voltage gear, including null, is rejected before the instrument is
                // contacted.
                if (!(gear is VoltageMeasuringGear)) return false;

                VoltageRange_Fluke8588A voltageRange = VoltageRange_Fluke8588A.AutoRange;//default.
                #region 电压档位转换
                if (gear != null)
                {
                    // Translation applies only to gears in the supported list. A voltage gear
                    // absent from the list is sent as AutoRange, yet it is still stored as the
                    // present gear if the instrument accepts.
                    if (_SupportMeasureingGearList != null && _SupportMeasureingGearList.Count > 0 && _SupportMeasureingGearList.Contains(gear))
                    {
                        if (gear == VoltageMeasuringGear.AutoRange)
                        {
                            voltageRange = VoltageRange_Fluke8588A.AutoRange;
                        }
                        else if (gear == VoltageMeasuringGear.U100mV)
                        {
                            voltageRange = VoltageRange_Fluke8588A.R100mV;
                        }
                        else if (gear == VoltageMeasuringGear.U1V)
                        {
                            voltageRange = VoltageRange_Fluke8588A.R1V;
                        }
                        else if (gear == VoltageMeasuringGear.U10V)
                        {
                            voltageRange = VoltageRange_Fluke8588A.R10V;
                        }
                        else if (gear == VoltageMeasuringGear.U100V)
                        {
                            voltageRange = VoltageRange_Fluke8588A.R100V;
                        }
                        else if (gear == VoltageMeasuringGear.U1000V)
                        {
                            voltageRange = VoltageRange_Fluke8588A.R1000V;
                        }
                    }
                }

                #endregion
                iResponse response = new iResponse<bool>();
                // Configures the function, range, resolution and NPLC without taking a reading.
                // The present gear changes only on a correct response, so a failed switch keeps
                // the previous gear.
                response = _DeviceCommInstance.ChangeToMeasure_Voltage_NoMeasure(voltageRange, GetVoltageReslutionByRate(), GetNPLC());

                if (response.IsCorrect)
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

        protected override PhysicalQuantity GetMeasureValue_V()
        {
            lock (_lock)
            {
                // The first iPolicy argument grows with NPLC, so slower integration gets a larger
                // value; GetNPLC shows the numbers.
                var r = (IPhysicalQuantity)_DeviceCommInstance.GetMeasureValue_mV(new iPolicy((int)(GetNPLC() * 20 + 2000), 300, 1));

                // An empty reading becomes PhysicalQuantity.Empty. Otherwise the result is built
                // from the value and the unit text that the driver reports, so the unit follows
                // the reply rather than this method.
                if (!r.IsEmpty())
                {
                    var i = r.Value;
                    var u = r.Unit;
                    return PhysicalQuantity.CreateRightInstance(i, u.ToString());
                }
                else
                {
                    return PhysicalQuantity.Empty;
                }
            }
        }

        /// <summary>
        /// 切换到电阻测试档位
        /// </summary>
        /// <returns></returns>
        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType)
        {
            lock (_lock)
            {
                if (!(gear is ResistanceMeasuringGear)) return false;

                ResistanceRange_Fluke8588A resistanceRange = ResistanceRange_Fluke8588A.AutoRange;//default
                #region 电阻档位切换
                if (gear != null)
                {
                    if (_SupportMeasureingGearList != null && _SupportMeasureingGearList.Count > 0 && _SupportMeasureingGearList.Contains(gear))
                    {
                        if (gear == ResistanceMeasuringGear.AutoRange)
                        {
                            resistanceRange = ResistanceRange_Fluke8588A.AutoRange;
                        }
                        else if (gear == ResistanceMeasuringGear.R100ohm)
                        {
                            resistanceRange = ResistanceRange_Fluke8588A.R100ohm;
                        }
                        else if (gear == ResistanceMeasuringGear.R1Kohm)
                        {
                            resistanceRange = ResistanceRange_Fluke8588A.R1Kohm;
                        }
                        else if (gear == ResistanceMeasuringGear.R10Kohm)
                        {
                            resistanceRange = ResistanceRange_Fluke8588A.R10Kohm;
                        }
                        else if (gear == ResistanceMeasuringGear.R100Kohm)
                        {
                            resistanceRange = ResistanceRange_Fluke8588A.R100Kohm;
                        }
                        else if (gear == ResistanceMeasuringGear.R1Mohm)
                        {
                            resistanceRange = ResistanceRange_Fluke8588A.R1Mohm;
                        }
                        else if (gear == ResistanceMeasuringGear.R10Mohm)
                        {
                            resistanceRange = ResistanceRange_Fluke8588A.R10Mohm;
                        }
                        else if (gear == ResistanceMeasuringGear.R100Mohm)
                        {
                            resistanceRange = ResistanceRange_Fluke8588A.R100Mohm;
                        }
                    }
                }

                #endregion

                // The wire type's Value is cast through int to OhmWires, so the two enumerations'
                // numeric values must line up. The false and NORMal arguments are fixed for every
                // call. The present gear changes only on a correct response.
                var response = _DeviceCommInstance.ChangeToMeasure_Resistance_NoMeasure(resistanceRange, GetResistanceReslutionByRate(), GetNPLC(), false, (OhmWires)(int)wireType.Value, ResistanceWireMode.NORMal);

                if (response.IsCorrect)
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

        protected override PhysicalQuantity GetMeasureValue_OHM()
        {
            lock (_lock)
            {
                // Follows the same reading flow as GetMeasureValue_V, including the empty handling
                // and the NPLC-scaled policy, but uses the resistance query.
                var r = (IPhysicalQuantity)_DeviceCommInstance.GetMeasureValue_Resistance(new iPolicy((int)(GetNPLC() * 20 + 2000), 300, 1));

                if (!r.IsEmpty())
                {
                    var i = r.Value;
                    var u = r.Unit;
                    return PhysicalQuantity.CreateRightInstance(i, u.ToString());
                }
                else
                {
                    return PhysicalQuantity.Empty;
                }
            }
        }

        /// <summary>
        /// 电流档位切换
        /// </summary>
        /// <param name="gear"></param>
        /// <returns></returns>
        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                if (!(gear is CurrentMeasuringGear)) return false;

                CurrentRange_Fluke8588A currentRange = CurrentRange_Fluke8588A.AutoRange;//default   == 0

                #region 电流档位转换
                if (gear != null)
                {
                    // As with voltage, a current gear outside the supported list keeps AutoRange
                    // but is still stored if the instrument accepts.
                    if (_SupportMeasureingGearList != null && _SupportMeasureingGearList.Count > 0 && _SupportMeasureingGearList.Contains(gear))
                    {
                        if (gear == CurrentMeasuringGear.AutoRange)
                        {
                            currentRange = CurrentRange_Fluke8588A.AutoRange;//自动
                        }
                        else if (gear == CurrentMeasuringGear.I100uA)
                        {
                            currentRange = CurrentRange_Fluke8588A.I100uA;//100uA
                        }
                        else if (gear == CurrentMeasuringGear.I1mA)
                        {
                            currentRange = CurrentRange_Fluke8588A.I1mA;//1mA
                        }
                        else if (gear == CurrentMeasuringGear.I10mA)
                        {
                            currentRange = CurrentRange_Fluke8588A.I10mA;
                        }
                        else if (gear == CurrentMeasuringGear.I100mA)
                        {
                            currentRange = CurrentRange_Fluke8588A.I100mA;
                        }
                        else if (gear == CurrentMeasuringGear.I1A)
                        {
                            currentRange = CurrentRange_Fluke8588A.I1A;
                        }
                        else if (gear == CurrentMeasuringGear.I3A)
                        {
                            currentRange = CurrentRange_Fluke8588A.I3A;
                        }
                        else if (gear == CurrentMeasuringGear.I10A)
                        {
                            currentRange = CurrentRange_Fluke8588A.I3A;
                        }
                        else if (gear == CurrentMeasuringGear.I30A)
                        {
                            currentRange = CurrentRange_Fluke8588A.I20A;
                        }
                    }
                }

                #endregion

                // The present gear is updated only when the response is correct.
                iResponse response = _DeviceCommInstance.ChangeToMeasure_Current_NoMeasure(currentRange, GetCurrentReslutionByRate(), GetNPLC());

                if (response.IsCorrect)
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

        protected override PhysicalQuantity GetMeasureValue_A()
        {
            lock (_lock)
            {
                // Uses the same empty handling and policy scaling as the voltage read.
                var r = (IPhysicalQuantity)_DeviceCommInstance.GetMeasureValue_Current(new iPolicy((int)(GetNPLC() * 20 + 2000), 300, 1));

                if (!r.IsEmpty())
                {
                    var i = r.Value;
                    var u = r.Unit;
                    return PhysicalQuantity.CreateRightInstance(i, u.ToString());
                }
                else
                {
                    return PhysicalQuantity.Empty;
                }
            }
        }
        #endregion

        #region .校零相关.

        /// <summary>
        /// False tells callers that no CloseZero step is needed after OpenZero, and CloseZero
        /// simply reports success.
        /// </summary>
        public bool IsNeedCloseZero => false;


        /// <summary>
        /// Sends the driver's ClearZero command under the lock and reports whether the response was
        /// correct.
        /// </summary>
        public bool OpenZero()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.ClearZero().IsCorrect;
            }
        }

        public bool CloseZero()
        {
            return true;
        }
        #endregion

        #region  IMeasuringCapability
        /// <summary>
        /// Returns three lines in voltage, resistance, current order, with no line break after the
        /// last, so splitting on line breaks yields exactly three entries. The text is fixed and
        /// not read from the instrument.
        /// </summary>
        string IMultimeterAccuracyInfo.GetRangeInfo()
        {
            var str = new StringBuilder();

            str.AppendLine("(100~10000)mV");
            str.AppendLine("(1~100000)Ω");
            str.Append("(1~30000)mA");

            return str.ToString(); ;
        }

        /// <summary>
        /// "2.7ppm+0.05ppm";
        /// "7ppm+0.5ppm";
        /// "7ppm+4ppm";
        /// </summary>
        /// <returns></returns>
        string IMultimeterAccuracyInfo.GetAccuracyInfo()
        {
            // Uses the same three-line layout as GetRangeInfo, also fixed text with no line break
            // after the last line.
            var str = new StringBuilder();

            str.AppendLine("2.7ppm+0.05ppm");
            str.AppendLine("7ppm+0.5ppm");
            str.Append("7ppm+4ppm");

            return str.ToString();
        }
        #endregion

        /// <summary>
        /// Names IMultimeter as the interface whose range information is displayed for this device.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IMultimeter); }
        }
    }
}
