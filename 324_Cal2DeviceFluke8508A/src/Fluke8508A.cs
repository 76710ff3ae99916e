/*
 * Wraps a serial, network or GPIB link to the multimeter so the Cal2 device framework can switch
 * it between voltage, current and resistance gears and read values. A caller first hands settings
 * to InitializeCommunication, and then Open builds the low-level Selbera device object that the
 * instrument calls go through. SetMeasureGear maps a framework gear to an instrument range, adds a
 * resolution chosen from the present data acquisition rate, and on success records the gear in
 * _PresentMeasuringGear. GetMeasurementValue then picks the read method that matches that gear's
 * type. Instrument calls share one lock, which an optional background thread also takes when it
 * polls readings and raises OnInstrumentComm.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Selbera.Comm.Devices;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.DomainModel.Temperatures;
using System.Threading;
using Selbera.Comm.Core;
using Cal2.MetrologyBase.Electricity;
using Cal2.Wpf.ModuleBase;
using VoltageRange = Selbera.Comm.Devices.VoltageRange;
using ResistanceRange = Selbera.Comm.Devices.ResistanceRange;
using CurrentRange = Selbera.Comm.Devices.CurrentRange;
namespace Cal2.Device.Fluke8508A
{
    /// <summary>
    /// Multimeter driver that implements the framework's device, solution-device, rate and accuracy
    /// interfaces, mostly as explicit interface members backed by private fields.
    /// </summary>
    [ConfigurableDeviceAttribute("6000")]
    public class Fluke8508A : MultimeterBase, IMultimeter, ISolutionDevice, IDevice, IDisposable, IDataAcquisitionRate, IMultimeterAccuracyInfo, ISharingDevice, IMeasuringCapability
    {
        /// <summary>
        /// Holds this same object typed as ISolutionDevice, so the class can call its own explicit
        /// interface members such as CommSettings, Enabled and DeviceInfo without casting each
        /// time.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// Guards every exchange with the instrument. C# lock is reentrant on one thread, so
        /// GetMeasurementValue can take it and then call GetMeasureValue_V, _A or _OHM, which take
        /// it again, without deadlocking.
        /// </summary>
        private object _lock = new object();

        public Fluke8508A()
        {
            ISolutionDeviceInterface = this;
            // Replaces the default SerialPortConfig from the field initializer with the one stored
            // under this device's key. InitializeCommunication falls back to it when the caller
            // gives no serial settings.
            _SerialPortConfig = Cal2.Device.Communications.SerialPortConfig.LoadSerialPortConfig("Fluke8508A");
            // Only gears in this list get a specific range in the ChangeToMeasure methods; any
            // other gear of the right type is sent with that method's default range.
            _SupportMeasureingGearList = new List<MeasuringGearBase>()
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
                ResistanceMeasuringGear.AutoRange,
                ResistanceMeasuringGear.R100ohm,
                ResistanceMeasuringGear.R1Kohm,
                ResistanceMeasuringGear.R10Kohm,
                ResistanceMeasuringGear.R100Kohm,
                ResistanceMeasuringGear.R1Mohm,
                ResistanceMeasuringGear.R10Mohm,
                ResistanceMeasuringGear.R100Mohm
            };
        }

        #region IMultimeter 成员

        /// <summary>
        /// Created lazily by ClearSwitchStatus; GetSwitchValue does not read it.
        /// </summary>
        private SwitchValue _SwitchValue;
        /// <summary>
        /// Set only after the instrument accepts a gear change, so it names the gear the instrument
        /// was last switched to. GetMeasurementValue chooses its read method by this gear's type.
        /// </summary>
        private MeasuringGearBase _PresentMeasuringGear;
        private List<MeasuringGearBase> _SupportMeasureingGearList;

        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get { return _PresentMeasuringGear; }
        }
        public List<MeasuringGearBase> SupportMeasureingGearList
        {
            get
            {
                return _SupportMeasureingGearList;
            }
        }
        /// <summary>
        /// Uses four-wire as the RTD wire type when the caller gives none.
        /// </summary>
        public bool SetMeasureGear(MeasuringGearBase gear)
        {
            return SetMeasureGear(gear, RTDWireType.Wire4);
        }
        /// <summary>
        /// Dispatches on the runtime type of the gear. A null gear or a gear of any other type
        /// matches no branch, sends nothing to the instrument and returns false.
        /// </summary>
        public bool SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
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
                // The wire type is passed on, but the wiring sent to the instrument comes from
                // DeviceInfo.OhmMeasureWires through GetOhmMeasureWires.
                ret = ChangeToMeasure_OHM(gear, wire);
            }
            return ret;
        }
        /// <summary>
        /// Reads the value in the mode of the last gear the instrument accepted, under the shared
        /// lock.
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
                // Reached before any gear change has succeeded, or when the present gear is none
                // of the three types; callers get PhysicalQuantity.Empty rather than an exception.
                return PhysicalQuantity.Empty;
            }
        }
        /// <summary>
        /// Always returns null; the lock is taken but no instrument call is made.
        /// </summary>
        SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (_lock)
            {
                return null;
            }
        }
        /// <summary>
        /// On the first call this creates the SwitchValue; after that it clears the existing one.
        /// It always returns true.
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
        #region ISolutionDevice 成员
        /// <summary>
        /// Fixed ID, also the key used to load the serial settings and the DeviceInfoBase name.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get { return "Fluke8508A"; }
        }

        List<ISolutionDevice> _ISubDevices;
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
        private ISolutionDevice _HostDevice;
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set { _HostDevice = value; }
        }
        /// <summary>
        /// Needs Open to have run first, because _DeviceCommInstance is null until then.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Fluke8508A");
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
        /// Fixed at false, and ErrorMsgList builds a new collection on each get, so no errors are
        /// ever recorded here.
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection(1);
            }
        }
        /// <summary>
        /// GetDeviceCode, GetDeviceType and GetDeviceVersion all send the same ID query and return
        /// its whole reply, or an empty string when the reply is not correct.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                iResponse<string> response = _DeviceCommInstance.GetID();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                iResponse<string> response = _DeviceCommInstance.GetID();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                iResponse<string> response = _DeviceCommInstance.GetID();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// A rate of Unknown leaves the present rate unchanged (Medium by default). The rate set
        /// here takes effect only at the next gear change, because that is when a resolution is
        /// chosen from it.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            if (argument.MultimeterRate != MetrologyBase.DataAcquisitionRate.Unknown)
            {
                ((IDataAcquisitionRate)this).SetPresentRate(argument.MultimeterRate);
            }
            // Resets the remembered gear to a pulse gear without sending anything to the
            // instrument. A caller should call SetMeasureGear before reading values.
            _PresentMeasuringGear = Base.Multimeters.PluseMeasuringGear.AutoRange;

            return true;
        }

        /// <summary>
        /// LockKeyboard, LostTrouble and Reset send nothing to the instrument and report success.
        /// </summary>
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
        /// <summary>
        /// Backing field for the explicit event, so the polling thread can test it for null and
        /// raise it.
        /// </summary>
        event DeviceDataReceivedHandler _OnInstrumentComm;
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
        /// Delay in milliseconds before each poll by the background thread; a value set while the
        /// thread runs is picked up on its next loop.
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
        /// <summary>
        /// Set only while polling runs. StopDataRecieve and Dispose abort it and set it back to
        /// null.
        /// </summary>
        private Thread SyncDataUploadThread;
        /// <summary>
        /// Starts at most one polling thread. A second call while one exists does nothing, and so
        /// does any call while async receive is registered.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
                if (((IDevice)this).IsASyncReceived)
                {
                    return;
                }
                if (SyncDataUploadThread == null)
                {
                    SyncDataUploadThread = new Thread(() =>
                    {
                        while (true)
                        {
                            // It sleeps before each read, so with the default 300 the first value
                            // arrives about 300 ms after start. The lock is not held while
                            // sleeping, so other calls can reach the instrument between polls.
                            Thread.Sleep(_SyncReceiveInterval);
                            // Goes through GetMeasurementValue, so each poll takes the shared lock
                            // and reads in the present gear's mode. It may return Empty, which is
                            // still raised as an event.
                            PhysicalQuantity pqVal = ((IMultimeter)this).GetMeasurementValue();
                            if (_OnInstrumentComm != null)
                            {
                                // Each event carries a list holding exactly one value.
                                _OnInstrumentComm(this, new List<MeasureValueBase>() { pqVal });
                            }
                        }
                    });
                    // A background thread does not keep the process alive after the application's
                    // foreground threads end.
                    SyncDataUploadThread.IsBackground = true;
                    SyncDataUploadThread.Start();
                }
            }
        }

        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
                // This mirrors StartPostbackData. While async receive is registered and no polling
                // thread exists, nothing is stopped.
                if (((IDevice)this).IsASyncReceived && SyncDataUploadThread == null)
                {
                    return;
                }
                // Aborts the loop wherever it is, which may be during a sleep or a read, and
                // clears the field so StartPostbackData can create a new thread later.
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
        /// The three modes InitializeCommunication can build settings for; DefaultCommMode picks
        /// serial.
        /// </summary>
        private ObservableCollection<Cal2.Device.Communications.CommunicationMode> _commModes = new ObservableCollection<Cal2.Device.Communications.CommunicationMode>() { Cal2.Device.Communications.CommunicationMode.SerialPort, Cal2.Device.Communications.CommunicationMode.Network, Cal2.Device.Communications.CommunicationMode.GPIB };

        ObservableCollection<Cal2.Device.Communications.CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }
        Cal2.Device.Communications.CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get
            {
                return Cal2.Device.Communications.CommunicationMode.SerialPort;
            }
        }

        private Communications.SerialPortConfig _SerialPortConfig = new Cal2.Device.Communications.SerialPortConfig();
        /// <summary>
        /// Only builds CommSettings. Nothing is opened until Open is called, and any instance
        /// already open keeps its old settings until then.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(Cal2.Device.Communications.CommunicationConfiguration config)
        {
            if (config.CommunicationMode == Cal2.Device.Communications.CommunicationMode.SerialPort)
            {
                // Without explicit serial settings, the ones loaded in the constructor or from an
                // earlier call are used, and only the port name comes from config.
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new Selbera.Comm.Core.SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == Cal2.Device.Communications.CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw on a malformed address or port, and the
                // exception reaches the caller.
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
            }
            else if (config.CommunicationMode == Cal2.Device.Communications.CommunicationMode.GPIB)
            {
                // An empty GPIB address leaves the previous CommSettings in place, which may still
                // be null, and Open then throws.
                if (!string.IsNullOrEmpty(config.GPIBAddress))
                {
                    ISolutionDeviceInterface.CommSettings = new GPIBCommSettings(config.GPIBAddress);
                }
            }
        }

        /// <summary>
        /// Refuses the device only in one case: a multimeter is requested, the UUT is a pressure
        /// transmitter type, a sub-type is given, and that sub-type is neither of the two listed
        /// IDs. Every other argument is accepted.
        /// </summary>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            if (args.ContainInterface(typeof(IMultimeter)))
            {
                if (args.UUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER && args.SubUUTType != null)
                {
                    if (args.SubUUTType.UUTTypeID == 10030010 || args.SubUUTType.UUTTypeID == 10030020)
                    {
                        return true;
                    }
                    else return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Reports itself only as an IMultimeter, for an exact type match; it never acts as a host
        /// for other devices.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(Cal2.Device.Interfaces.Electrics.IMultimeter)) return true;

            return false;
        }
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #region IDevice 成员
        /// <summary>
        /// No device address is supported: the address is fixed at 255 and SetDeviceAddress ignores
        /// its input.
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
        /// Null until Open succeeds in building it. Online, Enabled, Close, IsExist and every
        /// measuring call dereference it, so they need Open to have run first.
        /// </summary>
        private Selbera.Comm.Devices.Fluke8508A _DeviceCommInstance = null;

        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }
        private CommSettings _CommSettings;
        Selbera.Comm.Core.CommSettings IDevice.CommSettings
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
        /// Opens a new instance each time. An instance that is still connected is closed first, so
        /// two links are not left open to the same port.
        /// </summary>
        bool IDevice.Open()
        {
            // Thrown outside the try, so the caller receives this exception instead of a false
            // return.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new Cal2.Exceptions.MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();


                _DeviceCommInstance = new Selbera.Comm.Devices.Fluke8508A(ISolutionDeviceInterface.CommSettings);
                // Each request to the instrument is retried up to two more times before the
                // response reports failure.
                _DeviceCommInstance.RetryCount = 2;

                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                // Errors from creating or opening the link are logged and turned into false. A
                // failed Open can still leave _DeviceCommInstance set to the new, unconnected
                // instance.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {

        }
        /// <summary>
        /// Throws if Open never ran; it does not stop the polling thread.
        /// </summary>
        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }

        /// <summary>
        /// Set by RegisterAsyncReceivedHandler. While true, StartPostbackData will not start
        /// polling.
        /// </summary>
        private bool _IsASyncReceived;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        private bool _IsHandlingAsyncMessage;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        /// <summary>
        /// Needs Open first, because it subscribes to the DataReceived event of the instance's
        /// CommInstance. Calling it twice subscribes the handler twice.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        void CommInstance_DataReceived()
        {
            // Three guards in order: the device must be enabled, async receive must be registered,
            // and no other message may be in progress.
            if (!ISolutionDeviceInterface.Enabled) return;
            if (!ISolutionDeviceInterface.IsASyncReceived) return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage) return;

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
        /// Removes one subscription and clears the flag that StartPostbackData checks.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }
        #endregion

        #region IDispose 成员

        /// <summary>
        /// Stops polling and disposes the low-level comm object. It does not call Close, and it is
        /// safe to call before Open because of the null check.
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

        #region IDataAcquisitionRate 成员

        /// <summary>
        /// Rates offered to the framework; any other rate value is treated like Fast by the
        /// mappings below.
        /// </summary>
        List<DataAcquisitionRate> _MyRates = new List<MetrologyBase.DataAcquisitionRate>()
            {
                DataAcquisitionRate.Fast,DataAcquisitionRate.Medium,DataAcquisitionRate.Slow
            };
        List<DataAcquisitionRate> IDataAcquisitionRate.ConfigurableRates
        {
            get { return _MyRates; }
        }

        /// <summary>
        /// Defaults to Medium, so before any rate is set a voltage change uses resolution _7 and
        /// GetIntegrationTimeMilliseconds returns 2000.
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
        /// Slow maps to 6000 ms and Medium to 2000 ms.
        /// </summary>
        int IDataAcquisitionRate.GetIntegrationTimeMilliseconds()
        {
            if (_PresentRate == DataAcquisitionRate.Slow)
            {
                return 6000;
            }
            else if (_PresentRate == DataAcquisitionRate.Medium)
            {
                return 2000;
            }
            // Fast and any other rate fall through to 0.
            return 0;
        }

        /// <summary>
        /// Resolution rises as the rate slows: Slow gives _8, Medium gives _7, anything else gives
        /// _6. Resistance uses the same mapping below.
        /// </summary>
        private VoltageReslution GetVoltageReslutionByRate()
        {
            if (_PresentRate == DataAcquisitionRate.Slow)
            {
                return VoltageReslution._8;//8;
            }
            else if (_PresentRate == DataAcquisitionRate.Medium)
            {
                return VoltageReslution._7;//7;
            }
            return VoltageReslution._6;//6;
        }
        private ResistanceReslution GetResistanceReslutionByRate()
        {
            if (_PresentRate == DataAcquisitionRate.Slow)
            {
                return ResistanceReslution._8;//8;
            }
            else if (_PresentRate == DataAcquisitionRate.Medium)
            {
                return ResistanceReslution._7;//7;
            }
            return ResistanceReslution._6;//6;
        }
        /// <summary>
        /// Current has only two steps: Slow and Medium both give _7, and anything else gives _6.
        /// </summary>
        private CurrentReslution GetCurrentReslutionByRate()
        {
            if (_PresentRate == DataAcquisitionRate.Slow || _PresentRate == DataAcquisitionRate.Medium)
            {
                return CurrentReslution._7;//7;
            }
            return CurrentReslution._6;//6;
        }

        /// <summary>
        /// Maps the wire count stored in DeviceInfo to the instrument setting.
        /// </summary>
        private Selbera.Comm.Data.Common.OhmWires GetOhmMeasureWires()
        {
            switch (ISolutionDeviceInterface.DeviceInfo.OhmMeasureWires)
            {
                case 2:
                    return Selbera.Comm.Data.Common.OhmWires.Wire2;
                case 4:
                    return Selbera.Comm.Data.Common.OhmWires.Wire4;
                // Any count other than 2 or 4, such as 3 or 0, is sent as two-wire.
                default:
                    return Selbera.Comm.Data.Common.OhmWires.Wire2;
            }
        }
        #endregion

        /// <summary>
        /// Sends a range and a rate-based resolution. For example, with gear U10V at rate Slow it
        /// sends range U10V with resolution _8, and then records U10V as the present gear.
        /// </summary>
        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                // A gear of another type returns false before anything is sent, and the present
                // gear stays as it was.
                if (!(gear is VoltageMeasuringGear)) return false;
                // Default range for AutoRange or any gear not in the supported list. Such a gear
                // is still sent as U100mV and, if accepted, is stored as the present gear.
                VoltageRange range = VoltageRange.U100mV;
                if (gear != null)
                {
                    if (_SupportMeasureingGearList != null && _SupportMeasureingGearList.Count > 0 && _SupportMeasureingGearList.Contains(gear))
                    {
                        if (gear == VoltageMeasuringGear.U100mV)
                        {
                            range = VoltageRange.U100mV;
                        }
                        else if (gear == VoltageMeasuringGear.U1V)
                        {
                            range = VoltageRange.U1V;
                        }
                        else if (gear == VoltageMeasuringGear.U10V)
                        {
                            range = VoltageRange.U10V;
                        }
                        else if (gear == VoltageMeasuringGear.U100V)
                        {
                            range = VoltageRange.U100V;
                        }
                        else if (gear == VoltageMeasuringGear.U1000V)
                        {
                            range = VoltageRange.U1000V;
                        }
                    }
                }
                iResponse response = new iResponse<bool>();
                // The response is typed only as iResponse, and only IsCorrect is checked. On
                // failure the present gear is unchanged, so later reads still use the old mode.
                response = _DeviceCommInstance.ChangeToMeasure_Voltage(range, GetVoltageReslutionByRate());
                if (response.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Reads through the comm layer's millivolt read. The unit text reported with the reading
        /// is passed to CreateRightInstance, so the result carries whatever unit the instrument
        /// layer returned.
        /// </summary>
        protected override PhysicalQuantity GetMeasureValue_V()
        {
            lock (_lock)
            {
                Selbera.Domain.IPhysicalQuantity v = _DeviceCommInstance.GetMeasureValue_mV();

                if (!v.IsEmpty())
                {
                    double d_value = v.Value;
                    Selbera.Domain.Unit unit = v.Unit;
                    return PhysicalQuantity.CreateRightInstance(d_value, unit.ToString());
                }
                // An empty reading from the comm layer becomes PhysicalQuantity.Empty rather than
                // a zero value.
                return PhysicalQuantity.Empty;
            }
        }
        /// <summary>
        /// Works like ChangeToMeasure_V, adding a resolution from GetResistanceReslutionByRate and
        /// a wire setting from GetOhmMeasureWires. The wireType argument is not used in the body.
        /// </summary>
        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType)
        {
            lock (_lock)
            {
                if (!(gear is ResistanceMeasuringGear)) return false;
                // AutoRange and unlisted gears fall back to the 1 kΩ range here.
                ResistanceRange range = ResistanceRange.R1Kohm;
                if (gear != null)
                {
                    if (_SupportMeasureingGearList != null && _SupportMeasureingGearList.Count > 0 && _SupportMeasureingGearList.Contains(gear))
                    {
                        if (gear == ResistanceMeasuringGear.R100ohm)
                        {
                            range = ResistanceRange.R100ohm;
                        }
                        else if (gear == ResistanceMeasuringGear.R1Kohm)
                        {
                            range = ResistanceRange.R1Kohm;
                        }
                        else if (gear == ResistanceMeasuringGear.R10Kohm)
                        {
                            range = ResistanceRange.R10Kohm;
                        }
                        else if (gear == ResistanceMeasuringGear.R100Kohm)
                        {
                            range = ResistanceRange.R100Kohm;
                        }
                        else if (gear == ResistanceMeasuringGear.R1Mohm)
                        {
                            range = ResistanceRange.R1Mohm;
                        }
                        else if (gear == ResistanceMeasuringGear.R10Mohm)
                        {
                            range = ResistanceRange.R10Mohm;
                        }
                        else if (gear == ResistanceMeasuringGear.R100Mohm)
                        {
                            range = ResistanceRange.R100Mohm;
                        }
                    }
                }
                iResponse response = _DeviceCommInstance.ChangeToMeasure_Resistance(range, GetResistanceReslutionByRate(), GetOhmMeasureWires());
                if (response.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }

        }
        /// <summary>
        /// Same conversion as the voltage read, using the comm layer's resistance read.
        /// </summary>
        protected override PhysicalQuantity GetMeasureValue_OHM()
        {
            lock (_lock)
            {
                Selbera.Domain.IPhysicalQuantity v = _DeviceCommInstance.GetMeasureValue_Resistance();

                if (!v.IsEmpty())
                {
                    double d_value = v.Value;
                    Selbera.Domain.Unit unit = v.Unit;
                    return PhysicalQuantity.CreateRightInstance(d_value, unit.ToString());
                }
                return PhysicalQuantity.Empty;
            }
        }
        /// <summary>
        /// Mirrors the voltage path with current ranges. For example, gear I10mA at rate Fast sends
        /// I10mA with resolution _6.
        /// </summary>
        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                if (!(gear is CurrentMeasuringGear)) return false;
                // AutoRange and unlisted gears fall back to the 1 A range here.
                CurrentRange range = CurrentRange.I1A;
                if (gear != null)
                {
                    if (_SupportMeasureingGearList != null && _SupportMeasureingGearList.Count > 0 && _SupportMeasureingGearList.Contains(gear))
                    {
                        if (gear == CurrentMeasuringGear.I100uA)
                        {
                            range = CurrentRange.I100uA;
                        }
                        else if (gear == CurrentMeasuringGear.I1mA)
                        {
                            range = CurrentRange.I1mA;
                        }
                        else if (gear == CurrentMeasuringGear.I10mA)
                        {
                            range = CurrentRange.I10mA;
                        }
                        else if (gear == CurrentMeasuringGear.I100mA)
                        {
                            range = CurrentRange.I100mA;
                        }
                        else if (gear == CurrentMeasuringGear.I1A)
                        {
                            range = CurrentRange.I1A;
                        }
                        else if (gear == CurrentMeasuringGear.I3A)
                        {
                            range = CurrentRange.I3A;
                        }
                    }
                }
                iResponse response = _DeviceCommInstance.ChangeToMeasure_Current(range, GetCurrentReslutionByRate());
                if (response.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Same conversion as the voltage read, using the comm layer's current read.
        /// </summary>
        protected override PhysicalQuantity GetMeasureValue_A()
        {
            lock (_lock)
            {
                Selbera.Domain.IPhysicalQuantity v = _DeviceCommInstance.GetMeasureValue_Current();

                if (!v.IsEmpty())
                {
                    double d_value = v.Value;
                    Selbera.Domain.Unit unit = v.Unit;
                    return PhysicalQuantity.CreateRightInstance(d_value, unit.ToString());
                }
                return PhysicalQuantity.Empty;
            }
        }
        #region IHot 成员

        /// <summary>
        /// Always true, telling callers that zeroing must be closed again after OpenZero.
        /// </summary>
        public bool IsNeedCloseZero
        {
            get { return true; }
        }

        /// <summary>
        /// OpenZero and CloseZero each send one command under the lock and return only whether the
        /// instrument's reply was correct.
        /// </summary>
        public bool OpenZero()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.OpenZero().IsCorrect;
            }
        }

        public bool CloseZero()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.CloseZero().IsCorrect;
            }
        }
        #endregion

        #region IMultimeterAccuracyInfo 成员

        /// <summary>
        /// Three lines, in order voltage, resistance and current, that line up one by one with the
        /// lines of GetAccuracyInfo. The last line uses Append, so the text has no trailing
        /// newline.
        /// </summary>
        string IMultimeterAccuracyInfo.GetRangeInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("(-200~200)mV");
            sb.AppendLine("(-200~200)Ω");
            sb.Append("(-20~20)mA");
            return sb.ToString();
        }

        /// <summary>
        /// Accuracy lines in the same order as the ranges in GetRangeInfo.
        /// </summary>
        string IMultimeterAccuracyInfo.GetAccuracyInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("2.7ppm+0.5ppm");
            sb.AppendLine("7ppm+0.25ppm");
            sb.Append("8ppm+2ppm");
            return sb.ToString();
        }

        #endregion

        #region IMeasuringCapability 成员

        /// <summary>
        /// Tells the framework to show range information under the multimeter interface.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IMultimeter); }
        }

        #endregion
    }
}
