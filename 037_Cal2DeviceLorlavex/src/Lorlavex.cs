/*
 * Wraps one instrument, reached through an APC protocol object, for the Cal2 host. It acts as
 * pressure controller and gauge, multimeter, mA source, 24 V supply, tapper, HART link, barometer
 * and calibration-task store. InitializeCommunication stores CommSettings, and IDevice.Open builds
 * _DeviceCommInstance from them; nearly every other member dereferences that instance, so Open
 * comes first. InitializeDevice reads the model and module ranges and picks LPM, HPM or a combined
 * span, which SetTargetPressure later uses to switch modules per target. Range results are cached
 * in fields that unit or pressure-type changes clear, and _lock serializes most device exchanges.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.Exceptions;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Extends;
using Cal2.Device.Interfaces.Others;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Transmitter;
using Cal2.Device.Interfaces.Pressure.Transmitter;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.CalibratorTask;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Data.APC;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;
using Cal2.DomainModel.Calibration.UUTInfo;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Util;
using System.Net;
using Cal2.Wpf.ModuleBase.Localization;
using Pressure = Cal2.MetrologyBase.Pressure;
using PressureRange = Cal2.MetrologyBase.PressureRange;
using PressureUnit = Selbera.Domain.Mechanics.PressureUnit;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;

namespace Cal2.Device.Lorlavex
{
    /// <summary>
    /// One instance holds one connection and all device state. Most members are explicit interface
    /// implementations, so callers reach them through an interface cast, as the class itself does
    /// with ((IPressureController)this) and similar casts.
    /// </summary>
    [ConfigurableDevice("5000")]
    public class Lorlavex : MultimeterBase, IPressureSource, ISolutionDevice, IDevice, IDisposable, IPressureController,
        IHARTTransmitter, IFieldbusTransmitter, IGetInnerPressureModuleInfo, IMultiControlModuleOrRange, IDigitalBarometer
        , ICalibratorTask, I24VPower, IMultimeter, IMultiSource, IPressureGauge, IMeasuringCapability, ICalibrationTaskCapability
        , IHartProcessValue, ITapper, IPressureBlowdown, IPressureTransmitterAdditionalPowerSupply
    {
        /// <summary>
        /// Protocol object for the open link. It is null until IDevice.Open creates it and is
        /// replaced by a new instance on each Open. Open must have run before the members that use
        /// it; apart from Open, only the tapper methods test it for null.
        /// </summary>
        private APC _DeviceCommInstance = null;
        /// <summary>
        /// Set by IPressureGauge.SetPressureChannel; changing it sends no command to the device.
        /// </summary>
        private PressureChannelType _PressureChannelType = PressureChannelType.AUX_INDICATOR;
        /// <summary>
        /// Serial settings. The constructor replaces this default with the config saved for the
        /// device ID, and InitializeCommunication replaces it again when the configuration carries
        /// its own serial settings.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Model read in InitializeDevice. While it is LLP, ControllerRanges skips the LPM query
        /// and RatedRange is built from slot 0 alone.
        /// </summary>
        private DeviceModel _DeviceModel = DeviceModel.UnKnow;
        /// <summary>
        /// Monitor that serializes exchanges with _DeviceCommInstance. C# lock is reentrant, so a
        /// method holding it can call others that lock it again, as GetMeasurementValue does
        /// through GetMeasureValueInner.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// Typed reference to this object. It is used to reach explicitly implemented members such
        /// as DeviceID, CommSettings, IsASyncReceived and DeviceInfo, which cannot be called on
        /// this directly.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        /// <summary>
        /// Device info record named after this device. WaitChangeRange reads its
        /// ChangeRangeScanNumber and ChangeRangeScanInterval to bound the wait after a module
        /// switch.
        /// </summary>
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Lorlavex");
        /// <summary>
        /// Subscribers fed by the polling thread of StartPostbackData; each cycle passes the
        /// pressure and the present multimeter reading as one list.
        /// </summary>
        private DeviceDataReceivedHandler _OnInstrumentComm;
        /// <summary>
        /// Polling thread used when asynchronous receive is off. Null means none is running, which
        /// keeps StartPostbackData from creating a second one.
        /// </summary>
        private Thread SyncDataUploadThread;
        /// <summary>
        /// Connection parameters set through IDevice.CommSettings; Open throws
        /// MissingCommSettingException while this is null.
        /// </summary>
        private CommSettings _CommSettings;
        /// <summary>
        /// True between RegisterAsyncReceivedHandler and UnRegisiterAsyncReceivedHandler. While it
        /// is true, StartPostbackData and StopDataRecieve toggle the device's continuous upload
        /// instead of running the polling thread.
        /// </summary>
        private bool _IsASyncReceived;
        private bool _IsHandlingAsyncMessage;
        /// <summary>
        /// Gears offered through IMultimeter.SupportMeasureingGearList; the constructor fills it
        /// with auto-range voltage, current and switch.
        /// </summary>
        private List<MeasuringGearBase> _SupportMeasureingGearList;
        /// <summary>
        /// 是否是双量程
        /// </summary>
        private bool _isDoublePressureRange = false;
        /// <summary>
        /// Pause in milliseconds between polling cycles. The loop reads the field on every pass, so
        /// a new SyncReceiveInterval takes effect on the next cycle.
        /// </summary>
        private int _SyncReceiveInterval = 300;
        /// <summary>
        /// Modes offered through SupportCommModes; InitializeCommunication has a branch for each of
        /// these two.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };
        private string MemoryStr = string.Empty;

        /// <summary>
        /// Needs no open connection: it only wires the self-reference, loads the saved serial
        /// settings and fills the gear list.
        /// </summary>
        public Lorlavex()
        {
            // Must come before the next line, because DeviceID is only reachable through this
            // interface reference, and that ID keys the saved serial config.
            ISolutionDeviceInterface = this;
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig(ISolutionDeviceInterface.DeviceID);
            _SupportMeasureingGearList = new List<MeasuringGearBase>() { VoltageMeasuringGear.AutoRange, CurrentMeasuringGear.AutoRange, SwitchMeasuringGear.AutoRange };
        }

        #region IDevice

        string ISolutionDevice.DeviceID
        {
            get { return "Lorlavex"; }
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
        /// Asks the protocol object whether the instrument answers, under _lock; this is the same
        /// check IDigitalBarometer.IsExist makes.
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

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        /// <summary>
        /// Each read returns a newly built collection; nothing is stored between reads.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new DeviceErrorMessageCollection(1);
            }
        }

        /// <summary>
        /// Returns the code text from the device, or an empty string when the response is not
        /// correct. GetDeviceType and GetDeviceVersion below follow the same pattern.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetCode();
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
                var response = _DeviceCommInstance.GetDevType();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// SendTask parses this string with GetAPCMajorVersion. An empty string from a failed read
        /// yields APCMajorVersion.Unknown, which selects the default unit table.
        /// </summary>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetVersion();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Talks to the device only when the argument asks for IPressureController. In that case it
        /// clears cached ranges, returns the instrument to its desktop, aligns the pressure type,
        /// reads the model and chooses a module for the UUT range. Otherwise it only resets the
        /// present gear. A false return leaves the reason in argument.InitializeException.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(Base.DeviceInitializationArgument argument)
        {
            if (argument.ContainInterface(new[] { typeof(IPressureController) }))
            {
                // Clears everything cached by an earlier setup, so ControllerRanges and
                // SetPointRange query the device again under the new pressure type and module.
                _isDoublePressureRange = false;
                _ControllerRanges = new PressureRange[2];
                _SetPointRange = null;
                // Sent before any other command; its response is not checked.
                _DeviceCommInstance.GoBackToDesktop();
                string exceptionInfo = string.Empty;

                // Only absolute is kept as asked; every other requested type becomes gauge. For
                // example PressureType A stays A, while D becomes G.
                var argumentPressureSensorType = PressureSensorType.G;
                if (argument.PressureType == PressureSensorType.A)
                    argumentPressureSensorType = PressureSensorType.A;

                var pressureType = argumentPressureSensorType;
                // A throw from the read is treated as Unknow, the same value GetPressureType
                // returns on a bad response. In that case no SetPressureType is attempted.
                try
                {
                    pressureType = ((IPressureController)this).GetPressureType();
                }
                catch (Exception)
                {
                    pressureType = PressureSensorType.Unknow;
                }
                // Only a known type that differs from the wanted one triggers a change. On success
                // SetPressureType also clears both range caches.
                if (pressureType != argumentPressureSensorType
                    && pressureType != PressureSensorType.Unknow)
                {
                    if (!((IPressureController)this).SetPressureType(argumentPressureSensorType))
                    {
                        exceptionInfo = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"), "SetPressureType()");
                        Cal2Logger.Instance.Info(exceptionInfo);
                        argument.InitializeException = new DeviceException(this, exceptionInfo);
                        return false;

                    }
                }

                // The model decides the rest. LLP returns true right after this read with no range
                // check, so its module stays as the device has it.
                var response = _DeviceCommInstance.GetDeviceModel();
                if (!response.IsCorrect)
                {
                    exceptionInfo = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"), "GetDeviceModel()" + "\r\n" + response.GetContent(true, true));
                    Cal2Logger.Instance.Info(exceptionInfo);
                    argument.InitializeException = new DeviceException(this, exceptionInfo);
                    return false;
                }
                _DeviceModel = response.Result;
                if (_DeviceModel == DeviceModel.LLP)
                    return true;

                // Reading ControllerRanges fills slot 0 from HPM and slot 1 from LPM. A slot whose
                // query failed stays null and is skipped by the tests below.
                var ranges = ((IPressureController)this).ControllerRanges;
                // Order matters: LPM is tested first, so when IsOverrideRange holds for both
                // modules against the UUT range, LPM is chosen. HPM is tried second. ChangeRange
                // vents before switching.
                if (ranges[1] != null && ranges[1].IsOverrideRange(argument.UUTPressureRange))
                {
                    if (!ChangeRange(PressureRangeState.LPM)) return false;
                    return true;
                }
                if (ranges[0] != null && ranges[0].IsOverrideRange(argument.UUTPressureRange))
                {
                    if (!ChangeRange(PressureRangeState.HPM)) return false;
                    return true;
                }
                // When neither module qualifies alone, the span from LPM's lower limit to HPM's
                // upper limit is tested; for example LPM Down -100 and HPM Up 2000 give
                // -100..2000. If that span qualifies, no switch happens now, and
                // _isDoublePressureRange makes SetTargetPressure choose the module for each
                // target.
                if (ranges[1] != null && ranges[0] != null)
                {
                    var  calPressureRange = new PressureRange(ranges[1].Down, ranges[0].Up);
                    if (calPressureRange.IsOverrideRange(argument.UUTPressureRange))
                    {
                        _isDoublePressureRange = true;
                        return true;
                    }
                }
                // Nothing qualified. The message lists each known module range, each after a
                // leading space, followed by the UUT range, and the call fails.
                var rangeString = "";
                if (ranges[0] != null)
                    rangeString += " " + ranges[0].ToString();
                if (ranges[1] != null)
                    rangeString += " " + ranges[1].ToString();
                exceptionInfo = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_EXCEEDEDRANGE"),
                    rangeString, argument.UUTPressureRange.ToString());
                Cal2Logger.Instance.Info(exceptionInfo);
                argument.InitializeException = new DeviceException(this, exceptionInfo);
                return false;
            }
            // Setups without a pressure controller send no device commands; they only reset the
            // present gear to pulse auto-range.
            _PresentMeasuringGear = PluseMeasuringGear.AutoRange;
            return true;
        }

        /// <summary>
        /// isLock true sends CLOSE for the keyboard state and false sends OPEN. The result is true
        /// when the device accepts the command.
        /// </summary>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SetKeyboardState(isLock ? Selbera.Comm.Data.Common.OpenCloseState.CLOSE : Selbera.Comm.Data.Common.OpenCloseState.OPEN);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        /// <summary>
        /// Sends a device restart; this method does not reopen or replace _DeviceCommInstance.
        /// </summary>
        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.Restart();
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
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

        /// <summary>
        /// Works in two modes. With asynchronous receive registered, it switches on the device's
        /// continuous upload, and the result does not change the outcome. Otherwise it starts one
        /// background thread that polls; a second call while that thread exists does nothing.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
                if (ISolutionDeviceInterface.IsASyncReceived)
                {
                    var response = _DeviceCommInstance.SetContinuousUploadState(Selbera.Comm.Data.Common.OpenCloseState.OPEN);
                    if (response.IsCorrect)
                    {
                        return;
                    }
                    return;
                }

                if (SyncDataUploadThread == null)
                {
                    // Loops until StopDataRecieve or Dispose aborts it. Each pass sleeps, reads
                    // the pressure and the present multimeter value (each read takes _lock), and
                    // hands both to subscribers even when either came back empty.
                    SyncDataUploadThread = new Thread(() =>
                    {
                        while (true)
                        {
                            Thread.Sleep(_SyncReceiveInterval);

                            var pressure = ((IPressureGauge)this).GetPressure();
                            var quantity = ((IMultimeter)this).GetMeasurementValue();
                            if (_OnInstrumentComm != null)
                            {
                                _OnInstrumentComm(this, new List<MeasureValueBase> { pressure, quantity });
                            }
                        }
                    });
                    // Background, so the polling loop does not keep the process alive on exit.
                    SyncDataUploadThread.IsBackground = true;
                    SyncDataUploadThread.Start();
                }

            }
        }

        /// <summary>
        /// Mirror of StartPostbackData. In asynchronous mode it closes continuous upload; otherwise
        /// it aborts the polling thread and clears the field, so a later start creates a fresh
        /// thread.
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
                if (ISolutionDeviceInterface.IsASyncReceived)
                {
                    var response = _DeviceCommInstance.SetContinuousUploadState(Selbera.Comm.Data.Common.OpenCloseState.CLOSE);
                    if (response.IsCorrect)
                    {
                        return;
                    }
                    return;
                }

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

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Only fills CommSettings; nothing connects until IDevice.Open. For serial, the port comes
        /// from config, while baud rate, data bits, stop bits and parity come from
        /// _SerialPortConfig, which config.SerialPortConfig replaces when present.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException on malformed text, so a bad
                // address or port reaches the caller from here.
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
            }
        }

        /// <summary>
        /// Only multimeter setups are filtered. For UUT type 100300 (mapped to PressureTransmitter
        /// in TASK_TYPE_DICTIONARY) with a subtype present, only subtypes 10030010 and 10030020
        /// pass, the two IDs ConnectTransmitter accepts. Type 100300 without a subtype, and every
        /// other request, returns true.
        /// </summary>
        bool ISolutionDevice.IsMeetTestRequirements(Base.DeviceInitializationArgument args)
        {
            if (args.ContainInterface(new[] { typeof(IMultimeter) }))
            {
                if (args.UUTType.UUTTypeID == 100300
                   && args.SubUUTType != null)
                {
                    if (args.SubUUTType.UUTTypeID == 10030010
                        || args.SubUUTType.UUTTypeID == 10030020)
                    {
                        return true;
                    }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Names the four roles the host may use this device as. Other interfaces it implements,
        /// such as IMultiSource, answer false here.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IPressureSource))
                return true;
            else if (type == typeof(IPressureController))
                return true;
            else if (type == typeof(IPressureGauge))
                return true;
            else if (type == typeof(IMultimeter))
                return true;
            else
                return false;
        }

        /// <summary>
        /// A null deviceID throws, since Equals is called on it. string.Equals compares ordinally
        /// and is case-sensitive.
        /// </summary>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            // Only the "Solvivia" device ID can be hosted.
            if (deviceID.Equals("Solvivia"))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region IGeneralDevice
        /// <summary>
        /// Read from the protocol object, so it needs Open to have run.
        /// </summary>
        int IDevice.DeviceAddress { get { return _DeviceCommInstance.Address; } }

        bool IDevice.SupportDeviceAddress
        {
            get { return true; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {

        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        BaseDevice IDevice.DeviceCommInstance { get { return _DeviceCommInstance; } }


        CommSettings IDevice.CommSettings
        {
            get { return _CommSettings; }
            set { _CommSettings = value; }
        }

        bool IDevice.Online
        {
            get
            {
                return _DeviceCommInstance.Connected;
            }
        }

        /// <summary>
        /// Enabled lives on the protocol object; CommInstance_DataReceived returns early while it
        /// is false.
        /// </summary>
        bool IDevice.Enabled
        {
            get { return _DeviceCommInstance.Enabled; }
            set { _DeviceCommInstance.Enabled = value; }
        }

        /// <summary>
        /// Replaces any existing connection: an open one is closed first, then a new APC is built
        /// from the current CommSettings with RetryCount 2 and opened. Missing settings throw to
        /// the caller. Any exception while building or opening is logged and reported as false.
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
                _DeviceCommInstance = new APC(ISolutionDeviceInterface.CommSettings);
                _DeviceCommInstance.RetryCount = 2;

                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        void IDevice.OnBeforeClose() { }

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
        /// Must follow Open, since it subscribes on the current protocol object's CommInstance. The
        /// flag is set before subscribing, which makes StartPostbackData use device upload instead
        /// of polling.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        /// <summary>
        /// Returns early while the device is disabled, asynchronous receive is off, or a previous
        /// message is still being handled. The busy flag is set for the body and reset in finally.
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
        /// Unsubscribes from the current CommInstance before clearing the flag, the reverse of the
        /// registration order.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }

        /// <summary>
        /// Stops the polling thread if one exists, then disposes the underlying comm object. It
        /// relies on Open having created _DeviceCommInstance.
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
        #endregion

        #region APC IPressureController
        //压力控制器的档位
        private PressureRange[] _ControllerRanges = new PressureRange[2];
        /// <summary>
        /// Fills the two-slot cache lazily under _lock: slot 0 from the HPM query, and slot 1 from
        /// the LPM query unless the model is LLP. A failed query leaves its slot null, so the next
        /// read retries it. The cached array itself is returned, so writes into it change the
        /// cache.
        /// </summary>
        PressureRange[] IPressureController.ControllerRanges
        {
            get
            {
                lock (_lock)
                {
                    if (_ControllerRanges[0] == null)
                    {
                        var response = _DeviceCommInstance.GetPressureRange_HPM();
                        if (response.IsCorrect)
                        {
                            _ControllerRanges[0] = new PressureRange(response.Result.LowerValue, response.Result.UpperValue, response.Result.Unit.ToString());
                        }
                    }
                    if (_DeviceModel != DeviceModel.LLP && _ControllerRanges[1] == null)
                    {
                        var response = _DeviceCommInstance.GetPressureRange_LPM();
                        if (response.IsCorrect)
                        {
                            _ControllerRanges[1] = new PressureRange(response.Result.LowerValue, response.Result.UpperValue, response.Result.Unit.ToString());
                        }
                    }
                }
                return _ControllerRanges;
            }
        }

        private PressureRange _RatedRange = null;
        /// <summary>
        /// Computed on first read and kept in _RatedRange. For non-LLP models it spans LPM's lower
        /// limit to HPM's upper limit; for LLP it uses slot 0 alone. The upper limit is then raised
        /// by 5%, so -100..2000 becomes -100..2100. If a needed slot is missing it stays null and
        /// is retried on the next read.
        /// </summary>
        PressureRange IPressureController.RatedRange
        {
            get
            {
                if (_RatedRange == null)
                {
                    var rangeList = ((IPressureController)this).ControllerRanges;
                    PressureRange result = null;
                    if (_DeviceModel != DeviceModel.LLP)
                    {
                        if (rangeList[1] != null && rangeList[0] != null)
                        {
                            result = new PressureRange(rangeList[1].Down, rangeList[0].Up);
                        }
                    }
                    else
                    {
                        if (rangeList[0] != null)
                        {
                            result = new PressureRange(rangeList[0].Down, rangeList[0].Up);
                        }
                    }
                    if (result != null && !result.IsEmpty())
                        result = new PressureRange(result.Down.P, result.Up.P * 1.05, result.Unit);
                    _RatedRange = result;
                }
                return _RatedRange;
            }
        }

        //压力控制器的可用压力范围
        private PressureRange _SetPointRange = null;
        /// <summary>
        /// Cached under _lock until a unit change, a pressure-type change or InitializeDevice
        /// clears it. In combined-range mode it uses the device's current setting range, otherwise
        /// the current module's maximum range. A failed read returns null, which SetTargetPressure
        /// turns into a DeviceException.
        /// </summary>
        PressureRange IPressureController.SetPointRange
        {
            get
            {
                lock (_lock)
                {
                    if (_SetPointRange == null)
                    {
                        iResponse<Selbera.Domain.Mechanics.PressureRange> response;
                        if (_isDoublePressureRange)
                            response = _DeviceCommInstance.GetPressureControlRange_CurrentSettingRange();
                        else
                            response = _DeviceCommInstance.GetPressureControlRange_CurrentModuleMaxRange();
                        if (response.IsCorrect)
                        {
                            _SetPointRange = new PressureRange(response.Result.LowerValue, response.Result.UpperValue, response.Result.Unit.ToString());
                        }
                    }
                }
                return _SetPointRange;
            }
        }

        //获取当前压力控制器的可用压力范围的下限是否可以为负
        bool IPressureController.GetSetPointLimitsState()
        {
            // Answers true without querying the device.
            lock (_lock)
            {
                return true;
            }
        }

        /// <summary>
        /// Always an empty array, so the InvalidRange loop in SetTargetPressure rejects no target.
        /// </summary>
        PressureRange[] IPressureController.InvalidRange
        {
            get
            {
                return new PressureRange[0];
            }
        }

        /// <summary>
        /// True only when the device reports CONTROL; a failed read counts as not controlling.
        /// </summary>
        bool IPressureController.IsControlMode()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetPressureControlMode();
                if (response.IsCorrect)
                {
                    return response.Result == Selbera.Comm.Data.Common.PressureControlMode.CONTROL;
                }
                return false;
            }
        }

        /// <summary>
        /// SetMeasureMode, SetControlMode and Vent each send MEASURE, CONTROL or VENT through the
        /// same command and return whether the device accepted it.
        /// </summary>
        bool IPressureController.SetMeasureMode()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SetPressureControlMode(Selbera.Comm.Data.Common.PressureControlMode.MEASURE);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        bool IPressureController.SetControlMode()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SetPressureControlMode(Selbera.Comm.Data.Common.PressureControlMode.CONTROL);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        bool IPressureController.Vent()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SetPressureControlMode(Selbera.Comm.Data.Common.PressureControlMode.VENT);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Converts the device's vent pressure with its reported unit text, or returns
        /// Pressure.Empty on a failed read; GetTargetPressure below works the same way.
        /// </summary>
        Pressure IPressureController.GetVentPressure()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetVentPressure();
                if (response.IsCorrect)
                {
                    var value = response.Result.Value;
                    var unit = response.Result.Unit;
                    return new Pressure(value, unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        /// <summary>
        /// Sends the same PressureZero command as IPressureGauge.Zero.
        /// </summary>
        bool IPressureController.Zero()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.PressureZero();
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        /// Checks run in order. Test mode returns true at once. InvalidRange, which is empty here,
        /// is scanned. The target must lie inside SetPointRange unless its value is exactly 0, and
        /// a missing range throws. In combined-range mode the module is switched first, and only
        /// then is the set point sent under _lock. Out-of-range targets throw; communication
        /// failures return false.
        /// </summary>
        bool IPressureController.SetTargetPressure(Pressure pressure)
        {
            if (SystemTestDevice.IsTestMode)
            {
                return true;
            }
            //溢出量程作判断
            if (((IPressureController)this).InvalidRange != null)
            {
                for (int i = 0; i < ((IPressureController)this).InvalidRange.Length; i++)
                {
                    if (pressure > ((IPressureController)this).InvalidRange[i].Down &&
                        pressure < ((IPressureController)this).InvalidRange[i].Up)
                    {
                        throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.InvalidRange);
                    }
                }
            }
            var controlRange = ((IPressureController)this).SetPointRange;

            if (controlRange != null)
            {
                // A target of exactly 0 skips the range test. For example, a range of 10..2000
                // accepts 0 but rejects 5.
                if (pressure.P != 0 && (pressure < controlRange.Down || pressure > controlRange.Up))
                {
                    throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.OutOfSetPointRange);
                }
            }
            else
            {
                throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.DeviceException);
            }

            // Combined mode picks the module from the numeric value alone, with threshold 0 for
            // gauge and 100 for absolute; the pressure type is read from the device on each call.
            // For example, an absolute target of 150 goes to HPM and 80 to LPM, and a gauge target
            // of 0 goes to LPM.
            if (_isDoublePressureRange)
            {
                var modeRange = 0.0;
                if (((IPressureController)this).GetPressureType() == PressureSensorType.A)
                {
                    modeRange = 100;
                }

                if (pressure.P > modeRange)
                {
                    if (!ChangeRange(PressureRangeState.HPM)) return false;
                }
                else
                {
                    if (!ChangeRange(PressureRangeState.LPM)) return false;
                }

            }
            // The Cal2 pressure is copied into the protocol's pressure type field by field;
            // PressureUnit.Parse turns the unit text into the protocol unit.
            lock (_lock)
            {
                var p = Selbera.Domain.Mechanics.Pressure.Empty;
                p.Value = pressure.P;
                p.Unit = PressureUnit.Parse(pressure.SUnit);
                var response = _DeviceCommInstance.SetTargetPressure(p);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        bool IPressureController.SetPressureControllerUnit(string unit)
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SetPressureUnit(PressureUnit.Parse(unit));
                //当改变单位后，压力设置范围应该是变化的，因此需要将返回压力控制器的可用压力范围
                if (response.IsCorrect)
                {
                    // A new empty array replaces the old one, so arrays handed out earlier by
                    // ControllerRanges keep their old values.
                    this._ControllerRanges = new PressureRange[2];
                    this._SetPointRange = null;
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        /// Partial: only the discrete modes of SetSlewrate are honoured, while SetMaxSlewrateValue
        /// and SetSlewrateValue return false.
        /// </summary>
        SlewRateType IPressureController.SlewRateType
        {
            get { return SlewRateType.Partial; }
        }

        bool IPressureController.SetMaxSlewrateValue()
        {
            return false;
        }

        bool IPressureController.SetSlewrateValue(Pressure value)
        {
            return false;
        }

        bool IPressureController.SetSlewrate(SlewRateMode mode)
        {
            lock (_lock)
            {
                // Starts as -1 cast to PressureRate; a mode other than the three handled below
                // sends that value unchanged.
                var rate = (PressureRate)(-1);
                iResponse response;
                if (mode == SlewRateMode.SlowRate)
                    rate = PressureRate.SLOW;
                else if (mode == SlewRateMode.FastRate)
                    rate = PressureRate.FAST;
                else if (mode == SlewRateMode.MaxRate)
                {
                    //因为仪器有的是MAX(3),有的是FastestRate(2),如果使用MAX为最大模式的测试，老分支要在仪器上调换为MAX模式，又要在代码里改，所以这里为了测试兼容性更高，固做此处理
                    rate = PressureRate.MAX;
                    // Reached only for MaxRate. A rejected MAX is retried once with FASTEST, and
                    // the second response decides the result; GetPressureRate maps both levels
                    // back to MaxRate.
                    response = _DeviceCommInstance.SetPressureRate(rate);
                    if (!response.IsCorrect)
                    {
                        rate = PressureRate.FASTEST;
                        response = _DeviceCommInstance.SetPressureRate(rate);
                        if (response.IsCorrect)
                        {
                            return true;
                        }
                        return false;
                    }
                    return true;
                }

                response = _DeviceCommInstance.SetPressureRate(rate);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        PressureRange IPressureController.GetSlewrateRange()
        {
            return PressureRange.Empty;
        }

        Pressure IPressureController.GetTargetPressure()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetTargetPressure();
                if (response.IsCorrect)
                {
                    var value = response.Result.Value;
                    var unit = response.Result.Unit;
                    return new Pressure(value, unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        /// <summary>
        /// Test mode returns random current and target values between 0 and 1 MPa, seeded from the
        /// current millisecond, marked stable and in Control. Otherwise it starts from an all-empty
        /// record in META_NULL mode and fills it from one all-data read. A failed read returns that
        /// empty record rather than null.
        /// </summary>
        PressureControllerMeasureValue IPressureController.GetPressureControllerLiveData()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                {
                    Random ran2 = new Random(DateTime.Now.Millisecond);
                    return new PressureControllerMeasureValue(
                        new Pressure(Math.Round(ran2.NextDouble(), 3), "MPa"),
                        new Pressure(Math.Round(ran2.NextDouble(), 3), "MPa"),
                        null,
                        null,
                        true,
                        PressureControlMode.Control,
                        false,
                        false);
                }
                var pcmv = new PressureControllerMeasureValue(
                    Pressure.Empty,
                    Pressure.Empty,
                    null,
                    null,
                    false,
                    PressureControlMode.META_NULL,
                    false,
                    false);
                var response = _DeviceCommInstance.GetPressureControllerData_AllData();
                if (response.IsCorrect)
                {
                    pcmv.TargetPressure = new Pressure(response.Result.TargetPressure.Value, response.Result.TargetPressure.Unit.ToString());
                    pcmv.CurrentPressure = new Pressure(response.Result.CurrentPressure.Value, response.Result.CurrentPressure.Unit.ToString());
                    // The electrical reading and the switch states come from the same reply, so
                    // one exchange gives the full live picture.
                    pcmv.CurrentElectricalValue = PhysicalQuantity.CreateRightInstance(response.Result.ElectricalValue, response.Result.ElectricalUnit);
                    pcmv.CurrentSwitchValue = SwitchConvert(response.Result.SwitchValue);
                    pcmv.StableState = response.Result.StableState == Selbera.Comm.Data.Common.PressureStableState.Stable;


                    // Protocol modes map to Control, Measure and Vent, and NULL maps to Hold; any
                    // other value keeps META_NULL.
                    if (response.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.CONTROL)
                        pcmv.ControlMode = PressureControlMode.Control;
                    else if (response.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.MEASURE)
                        pcmv.ControlMode = PressureControlMode.Measure;
                    else if (response.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.VENT)
                        pcmv.ControlMode = PressureControlMode.Vent;
                    else if (response.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.NULL)
                        pcmv.ControlMode = PressureControlMode.Hold;

                    pcmv.IsFault = response.Result.IsError;
                    pcmv.RangeChangingState = false;//APC没有换档状态，手动换挡ECT可能会改变该值
                }
                return pcmv;
            }
        }


        /// <summary>
        /// G, D and A map to the protocol's GAUGE, DIFF and ABSOULTE; any other type sends the -1
        /// cast value. Success clears both range caches, so ControllerRanges and SetPointRange
        /// query again under the new type.
        /// </summary>
        bool IPressureController.SetPressureType(PressureSensorType sensorType)
        {
            lock (_lock)
            {
                var type = (Selbera.Comm.Data.Common.PressureType)(-1);
                if (sensorType == PressureSensorType.G)
                    type = Selbera.Comm.Data.Common.PressureType.GAUGE;
                else if (sensorType == PressureSensorType.D)
                    type = Selbera.Comm.Data.Common.PressureType.DIFF;
                else if (sensorType == PressureSensorType.A)
                    type = Selbera.Comm.Data.Common.PressureType.ABSOULTE;
                var response = _DeviceCommInstance.SetPressureType(type);
                if (response.IsCorrect)
                {
                    this._ControllerRanges = new PressureRange[2];
                    this._SetPointRange = null;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Unrecognised protocol types and failed reads both return Unknow; InitializeDevice relies
        /// on that value to skip the type change.
        /// </summary>
        PressureSensorType IPressureController.GetPressureType()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetPressureType();
                if (response.IsCorrect)
                {
                    if (response.Result == Selbera.Comm.Data.Common.PressureType.GAUGE)
                        return PressureSensorType.G;
                    else if (response.Result == Selbera.Comm.Data.Common.PressureType.DIFF)
                        return PressureSensorType.D;
                    else if (response.Result == Selbera.Comm.Data.Common.PressureType.ABSOULTE)
                        return PressureSensorType.A;
                    return PressureSensorType.Unknow;
                }
                return PressureSensorType.Unknow;
            }
        }

        string IPressureController.GetPressureControllerUnit()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetPressureUnit();
                if (response.IsCorrect)
                {
                    var result = response.Result;
                    return result.ToString();
                }
                return string.Empty;
            }
        }


        /// <summary>
        /// Returns info only when the active source item is EPM and both the serial number and the
        /// EPM range can be read. Any missing piece gives null rather than a partial record.
        /// </summary>
        PressureModuleInfo IPressureController.GetExtenalPressureModuleInfo()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetSourceItem();
                if (response.IsCorrect && response.Result == SourceItem.EPM)
                {
                    var moduleInfo = new PressureModuleInfo();
                    var sn = _DeviceCommInstance.FW_EPM.GetSN();
                    if (string.IsNullOrEmpty(sn)) return null;
                    moduleInfo.SerialNumber = sn;

                    var rangeResponse = _DeviceCommInstance.GetPressureRange_EPM();
                    if (rangeResponse.IsCorrect)
                    {
                        moduleInfo.Range = new PressureRange(rangeResponse.Result.LowerValue, rangeResponse.Result.UpperValue, rangeResponse.Result.Unit.ToString());
                    }
                    else
                    {
                        return null;
                    }
                    return moduleInfo;
                }
                return null;
            }
        }

        PressureModuleInfo IPressureController.GetExtenalPressureStandardDeviceInfo()
        {
            return null;
        }

        /// <summary>
        /// The generic return boxes a SlewRateMode and casts it, so T must be SlewRateMode or
        /// object, otherwise the cast throws InvalidCastException. FASTEST and MAX both read back
        /// as MaxRate, and other rates as SlowRate. A failed read returns default(SlewRateMode).
        /// </summary>
        T IPressureController.GetPressureRate<T>()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetPressureRate();
                var slewRateMode = default(SlewRateMode);
                if (response.IsCorrect)
                {
                    switch (response.Result)
                    {
                        case PressureRate.SLOW:
                            slewRateMode = SlewRateMode.SlowRate;
                            break;
                        case PressureRate.FAST:
                            slewRateMode = SlewRateMode.FastRate;
                            break;
                        case PressureRate.FASTEST:
                        case PressureRate.MAX:
                            slewRateMode = SlewRateMode.MaxRate;
                            break;
                        default:
                            slewRateMode = SlewRateMode.SlowRate;
                            break;
                    }
                }
                return (T)(object)slewRateMode;
            }
        }




        #endregion IPressureController

        #region APC IPressureGauge

        /// <summary>
        /// Stores the channel type only; no command is sent to the device.
        /// </summary>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            this._PressureChannelType = channelType;
        }

        /// <summary>
        /// Reads pressure in the device's current unit. A failed read returns Pressure.Empty, which
        /// the polling thread still forwards.
        /// </summary>
        Pressure IPressureGauge.GetPressure()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetPressure_CurrentUnit();
                if (response.IsCorrect)
                {
                    var value = response.Result.Value;
                    var unit = response.Result.Unit;
                    return new Pressure(value, unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        /// <summary>
        /// Uses the same command as IMultiControlModuleOrRange.GetCurrentInnerModuleControlRange;
        /// on failure it returns PressureRange.Empty instead of null.
        /// </summary>
        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetPressureRange_CurrentRange();
                if (response.IsCorrect)
                {
                    var min = response.Result.LowerValue;
                    var max = response.Result.UpperValue;
                    var unit = response.Result.Unit;
                    return new PressureRange(min, max, unit.ToString());
                }
                return PressureRange.Empty;
            }
        }

        /// <summary>
        /// Sends the same SetPressureUnit command as IPressureController.SetPressureControllerUnit
        /// but leaves the controller range caches in place.
        /// </summary>
        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SetPressureUnit(PressureUnit.Parse(unit));
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        bool IPressureGauge.Zero()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.PressureZero();
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            return null;
        }

        #endregion IPressureGauge

        #region APC IMultiControlModuleOrRange
        PressureRange IMultiControlModuleOrRange.GetCurrentInnerModuleControlRange()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetPressureRange_CurrentRange();
                if (response.IsCorrect)
                {
                    var min = response.Result.LowerValue;
                    var max = response.Result.UpperValue;
                    var unit = response.Result.Unit;
                    return new PressureRange(min, max, unit.ToString());
                }
                return PressureRange.Empty;
            }
        }
        #endregion IMultiControlModuleOrRange

        #region APC IMultimeter
        /// <summary>
        /// Gear last accepted by the device. It changes only after a successful SetMeasureItem, or
        /// when InitializeDevice runs for a non-controller setup; GetMeasurementValue dispatches on
        /// its runtime type.
        /// </summary>
        private MeasuringGearBase _PresentMeasuringGear = VoltageMeasuringGear.AutoRange;

        List<MeasuringGearBase> IMultimeter.SupportMeasureingGearList
        {
            get { return _SupportMeasureingGearList; }
        }

        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get { return _PresentMeasuringGear; }
        }

        /// <summary>
        /// Convenience overload that defaults to four-wire; the wire type matters only for
        /// resistance gears.
        /// </summary>
        public bool SetMeasureGear(MeasuringGearBase gear)
        {
            return ((IMultimeter)this).SetMeasureGear(gear, RTDWireType.Wire4);
        }

        /// <summary>
        /// Dispatches on the gear's runtime type. A gear of none of the four kinds returns false
        /// without contacting the device, and resistance returns false outside test mode.
        /// </summary>
        public bool SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
        {
            var result = false;
            if (gear is CurrentMeasuringGear)
                result = ChangeToMeasure_A(gear);
            else if (gear is VoltageMeasuringGear)
                result = ChangeToMeasure_V(gear);
            else if (gear is ResistanceMeasuringGear)
                result = ChangeToMeasure_OHM(gear, wire);
            else if (gear is SwitchMeasuringGear)
                result = ChangeToMeasure_Switch(gear);
            return result;
        }

        /// <summary>
        /// The gear only picks which wrapper runs. The current, resistance and voltage wrappers all
        /// send the same GetMeasureValue, so the device's active measure item decides the value. A
        /// switch or other gear returns Empty; switch states come from GetSwitchValue.
        /// </summary>
        PhysicalQuantity IMultimeter.GetMeasurementValue()
        {
            lock (_lock)
            {
                if (_PresentMeasuringGear is CurrentMeasuringGear)
                    return GetMeasureValue_A();
                if (_PresentMeasuringGear is ResistanceMeasuringGear)
                    return GetMeasureValue_OHM();
                if (_PresentMeasuringGear is VoltageMeasuringGear)
                    return GetMeasureValue_V();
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
        /// Sends SwitchZero and returns whether the device accepted it.
        /// </summary>
        bool IMultimeter.ClearSwitchStatus()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SwitchZero();
                return response.IsCorrect;
            }
        }

        /// <summary>
        /// Sets the device's measure item to voltage and records the gear only on success, so a
        /// rejected change keeps the previous gear. ChangeToMeasure_A and ChangeToMeasure_Switch
        /// follow the same pattern.
        /// </summary>
        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                var unit = MeasureItem.Unknown;
                if (gear is VoltageMeasuringGear)
                    unit = MeasureItem.Voltage;
                else
                    return false;

                var response = _DeviceCommInstance.SetMeasureItem(unit);
                if (response.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 获取当前测量值
        /// </summary>
        /// <returns></returns>
        private PhysicalQuantity GetMeasureValueInner()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetMeasureValue();
                if (response.IsCorrect)
                {
                    // CreateRightInstance builds the quantity from the value and the unit text the
                    // device reports.
                    return PhysicalQuantity.CreateRightInstance(response.Result.Value, response.Result.Unit);
                }
                return PhysicalQuantity.Empty;
            }
        }
        protected override PhysicalQuantity GetMeasureValue_V()
        {
            return GetMeasureValueInner();
        }



        /// <summary>
        /// Returns true in test mode and false otherwise, without sending a command, so resistance
        /// cannot be selected outside test mode.
        /// </summary>
        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType)
        {
            if (SystemTestDevice.IsTestMode)
                return true;
            lock (_lock)
            {
                return false;
            }
        }

        protected override PhysicalQuantity GetMeasureValue_OHM()
        {
            return GetMeasureValueInner();
        }

        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                var unit = MeasureItem.Unknown;
                if (gear is CurrentMeasuringGear)
                    unit = MeasureItem.Current;
                else
                    return false;

                var response = _DeviceCommInstance.SetMeasureItem(unit);
                if (response.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }
        protected override PhysicalQuantity GetMeasureValue_A()
        {
            return GetMeasureValueInner();
        }

        protected override bool ChangeToMeasure_Switch(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                var unit = MeasureItem.Unknown;
                if (gear is SwitchMeasuringGear)
                    unit = MeasureItem.Switch;
                else
                    return false;

                var response = _DeviceCommInstance.SetMeasureItem(unit);
                if (response.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Reads switch data from the all-data controller reply through SwitchConvert. A failed
        /// read returns null, unlike the Empty results of the other getters.
        /// </summary>
        protected override SwitchValue GetMeasureValue_Switch()
        {
            lock (_lock)
            {
                var switchValueobj = new SwitchValue();
                var response = _DeviceCommInstance.GetPressureControllerData_AllData();
                if (response.IsCorrect)
                {
                    var data = response.Result;
                    return SwitchConvert(data.SwitchValue);
                }
                return null;
            }
        }
        #endregion APC IMultimeter

        #region APC IMultiSource
        /// <summary>
        /// Source types on offer. IsContainSourceType accepts the same two, but SetSourceType
        /// switches only to MilliAmpere; 24 V is driven through I24VPower.
        /// </summary>
        private List<SourceType> _SupportSourceTypes = new List<SourceType>() { SourceType.MilliAmpere, SourceType.Voltage24 };
        /// <summary>
        /// Unknown until SetSourceType succeeds.
        /// </summary>
        private SourceType _CurrentSourceType = SourceType.Unknown;

        List<SourceType> IMultiSource.SupportSourceTypes
        {
            get { return _SupportSourceTypes; }
        }

        SourceType IMultiSource.CurrentSourceType
        {
            get { return _CurrentSourceType; }
        }

        bool IMultiSource.IsContainSourceType(SourceType type)
        {
            if (type == SourceType.MilliAmpere)
                return true;
            else if (type == SourceType.Voltage24)
                return true;
            else
                return false;
        }

        /// <summary>
        /// MilliAmpere becomes the protocol's Current source item; any other type returns false
        /// without a command. _CurrentSourceType changes only on success.
        /// </summary>
        bool IMultiSource.SetSourceType(SourceType type)
        {
            lock (_lock)
            {
                var item = (SourceItem)(-1);
                if (type == SourceType.MilliAmpere)
                    item = SourceItem.Current;
                else
                    return false;

                var response = _DeviceCommInstance.SetSourceItem(item);
                if (response.IsCorrect)
                {
                    _CurrentSourceType = type;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Only values whose unit is exactly mA are sent, with no conversion: 12 mA is sent as 12,
        /// while 0.012 A returns false.
        /// </summary>
        bool IMultiSource.SetSourceValue(PhysicalQuantity value)
        {
            lock (_lock)
            {
                if (value.Unit != CurrentUnit.mA)
                    return false;
                var response = _DeviceCommInstance.SetSourceValue_mA(new Selbera.Domain.Electricity.Current(value.Value, CurrentUnit.mA));
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Unlike GetSourceValues, this read does not take _lock and returns null on failure.
        /// </summary>
        PhysicalQuantity IMultiSource.GetSourceValue()
        {
            var response = _DeviceCommInstance.GetSourceValue_mA();
            if (response.IsCorrect)
            {
                return new PhysicalQuantity(response.Result.Value, response.Result.Unit);
            }
            return null;
        }

        /// <summary>
        /// Wraps the single mA reading in a one-item list. On failure the list holds one
        /// PhysicalQuantity.Empty, so callers get exactly one element either way.
        /// </summary>
        List<PhysicalQuantity> IMultiSource.GetSourceValues()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetSourceValue_mA();
                if (response.IsCorrect)
                {
                    var values = new List<PhysicalQuantity>();
                    values.Add(new PhysicalQuantity(response.Result.Value, response.Result.Unit));
                    return values;
                }
            }
            return new List<PhysicalQuantity>() { PhysicalQuantity.Empty };
        }

        bool IMultiSource.SetSourceValue(PhysicalQuantity source, PhysicalQuantity frequency)
        {
            return false;
        }

        bool IMultiSource.SupportStandbyFunction
        {
            get { return false; }
        }

        /// <summary>
        /// Sets the output to 0 mA; SupportStandbyFunction still reports false.
        /// </summary>
        bool IMultiSource.Standby()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SetSourceValue_mA(new Selbera.Domain.Electricity.Current(0, CurrentUnit.mA));
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion APC IMultiSource

        #region APC I24VIpower

        /// <summary>
        /// true opens the 24 V supply and false closes it; this call does not take _lock.
        /// SetAdditionalPowersupply, the tapper and the HART connect path also drive this supply.
        /// </summary>
        bool I24VPower.Open24V(bool open)
        {
            var response = _DeviceCommInstance.Set24VState(open ? Selbera.Comm.Data.Common.Power24VState.OPEN : Selbera.Comm.Data.Common.Power24VState.CLOSE);
            if (response.IsCorrect)
            {
                return true;
            }
            return false;
        }
        #endregion APC I24VIpower

        #region APC I内置压力模块信息
        /// <summary>
        /// Queries each internal module in turn, HPM then LPM. A module is listed when its online
        /// query answers correctly; its serial number is set only when non-empty and its range only
        /// when readable. An exception returns the modules gathered so far.
        /// </summary>
        List<PressureModuleInfo> IGetInnerPressureModuleInfo.GetInnerPressureModuleInfo()
        {
            lock (_lock)
            {
                var pressureModuleInfoList = new List<PressureModuleInfo>();
                try
                {
                    var hpmResponse = _DeviceCommInstance.IsHPMOnLine();
                    if (hpmResponse.IsCorrect)
                    {
                        var moduleInfo = new PressureModuleInfo();
                        var hpmSNResponse = _DeviceCommInstance.GetIPMserialnumber(PressureRangeState.HPM);
                        var hpm_sn = hpmSNResponse.Result;
                        if (string.IsNullOrEmpty(hpm_sn)) { } else moduleInfo.SerialNumber = hpm_sn;

                        var hprangeResponse = _DeviceCommInstance.GetPressureRange_HPM();
                        if (hprangeResponse.IsCorrect)
                        {
                            moduleInfo.Range = new PressureRange(hprangeResponse.Result.LowerValue, hprangeResponse.Result.UpperValue, hprangeResponse.Result.Unit.ToString());
                        }
                        pressureModuleInfoList.Add(moduleInfo);
                    }

                    hpmResponse = _DeviceCommInstance.IsLPMOnLine();
                    if (hpmResponse.IsCorrect)
                    {
                        var moduleInfo = new PressureModuleInfo();
                        var hpmSNResponse = _DeviceCommInstance.GetIPMserialnumber(PressureRangeState.LPM);
                        var lpm_sn = hpmSNResponse.Result;
                        if (string.IsNullOrEmpty(lpm_sn)) { } else moduleInfo.SerialNumber = lpm_sn;

                        var lpmrangeResponse = _DeviceCommInstance.GetPressureRange_LPM();
                        if (lpmrangeResponse.IsCorrect)
                        {
                            moduleInfo.Range = new PressureRange(lpmrangeResponse.Result.LowerValue, lpmrangeResponse.Result.UpperValue, lpmrangeResponse.Result.Unit.ToString());
                        }
                        pressureModuleInfoList.Add(moduleInfo);
                    }
                    return pressureModuleInfoList;
                }
                catch (Exception)
                {
                    return pressureModuleInfoList;
                }
            }
        }

        /// <summary>
        /// Major firmware numbers 1 to 5, as parsed by GetAPCMajorVersion; GetPressureUnitIndex
        /// gives BP and LLP their own unit tables.
        /// </summary>
        private enum APCMajorVersion
        {
            /// <summary>
            /// 未知
            /// </summary>
            Unknown = -1,
            LP = 1,
            MP = 2,
            BP = 3,
            LLP = 4,
            HP = 5
        }
        #endregion

        #region 实现IMeasuringCapability

        /// <summary>
        /// Tells the host to show range information through IPressureGauge.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IPressureGauge); }
        }
        #endregion  //实现IMeasuringCapability

        #region IPressureSource Members


        string IPressureSource.WorkMedium
        {
            get { return WorkMediumHelper.Air; }
        }
        #endregion
        #region APC IHartProcessValue
        /// <summary>
        /// DUT id from the previous GetHARTProcessValue call; an empty value marks the first call.
        /// </summary>
        private string CurrentDUtID = string.Empty;

        /// <summary>
        /// HART read for one DUT: clears the instrument's entry, connects through the 10030020 path
        /// of ConnectTransmitter, applies each parameter, reads the value and drops the link. Any
        /// failed step returns Empty. The method does not take _lock itself; the calls it makes do.
        /// </summary>
        PhysicalQuantity IHartProcessValue.GetHARTProcessValue(string dutId, int hartProcessTypeID, Dictionary<string, string> parameters)
        {
            var result = PhysicalQuantity.Empty;
            // The 5-second pause runs only when the DUT id differs from the previous call; the
            // first call, and repeated calls for the same DUT, go straight on.
            if (string.IsNullOrEmpty(CurrentDUtID))
            {
                CurrentDUtID = dutId;
            }
            else if (CurrentDUtID != dutId)
            {
                CurrentDUtID = dutId;
                Thread.Sleep(5000);
            }
            // The keyboard is unlocked only long enough to send CLEAR, then locked again; the
            // responses to these three commands are not checked.
            this._DeviceCommInstance.UnlockKeyboard();
            this._DeviceCommInstance.SetKeyValue(KeyValues.CLEAR);
            this._DeviceCommInstance.LockKeyboard();
            if (!((IFieldbusTransmitter)this).ConnectTransmitter(10030020, true, null))
            {
                return result;
            }
            foreach (var item in parameters)
            {
                if (!((IHARTTransmitter)this).SetHARTParameter(item.Key, item.Value))
                {
                    return result;
                }
            }
            result = ((IHARTTransmitter)this).GetHARTProcessValue(hartProcessTypeID);
            ((IFieldbusTransmitter)this).DisconnectTransmitter(10030020);
            return result;
        }
        #endregion APC IHartProcessValue

        #region APC IDigitalBarometer
        bool IDigitalBarometer.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        bool IDigitalBarometer.SetScreenDisplay()
        {
            lock (_lock)
            {
                return true;
            }
        }

        string IDigitalBarometer.GetSerialNumber()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetSerialNumber();
                if (response.IsCorrect)
                    return response.Result;
                return "";
            }
        }

        string IDigitalBarometer.GetModel()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetDevType();
                if (response.IsCorrect)
                    return response.Result;
                return "";
            }
        }

        bool IDigitalBarometer.SetBarometerUnit(string unit)
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SetPressureUnit(PressureUnit.Parse(unit));
                return response.IsCorrect;
            }
        }

        Pressure IDigitalBarometer.GetBarometerPressure()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetPressure();
                if (response.IsCorrect)
                {
                    var value = response.Result.Value;
                    var unit = response.Result.Unit;
                    return new Pressure(value, unit.Display);
                }
                return Pressure.Empty;
            }
        }

        PressureRange IDigitalBarometer.GetBarometerRange()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetPressureRange();
                if (response.IsCorrect)
                {
                    var min = response.Result.LowerValue;
                    var max = response.Result.UpperValue;
                    var unit = response.Result.Unit;
                    return new PressureRange(min, max, unit.Display);
                }
                return PressureRange.Empty;
            }
        }
        #endregion APC IDigitalBarometer

        #region APC IPressureTransmitterAdditionalPowerSupply
        bool IPressureTransmitterAdditionalPowerSupply.SetAdditionalPowersupply(int transmitterType)
        {
            return ((I24VPower)this).Open24V(true);
        }
        #endregion APC IPressureTransmitterAdditionalPowerSupply

        #region APC ITapping
        /// <summary>
        /// Tapper selection is not supported; any ID returns false.
        /// </summary>
        bool ITapper.SwitchTapper(string tapperID)
        {
            return false;
        }

        /// <summary>
        /// Each tap opens the 24 V supply, waits eachTapSecond through DispatcherSleeper, closes it
        /// and waits 1 more, so tapCount 3 gives three open and close cycles. Device responses are
        /// not checked: the result is true whenever a connection object exists, and tapCount 0
        /// sends nothing.
        /// </summary>
        bool ITapper.Tap(int tapCount, double eachTapSecond)
        {
            if (this._DeviceCommInstance == null) return false;
            for (int i = 0; i < tapCount; i++)
            {
                _DeviceCommInstance.Set24VState(Selbera.Comm.Data.Common.Power24VState.OPEN);
                DispatcherSleeper.Sleep(eachTapSecond);
                _DeviceCommInstance.Set24VState(Selbera.Comm.Data.Common.Power24VState.CLOSE);
                DispatcherSleeper.Sleep(1);
            }
            return true;
        }

        /// <summary>
        /// Closes the 24 V supply and waits 1 through DispatcherSleeper; the close response is not
        /// checked.
        /// </summary>
        bool ITapper.StopTap()
        {
            if (this._DeviceCommInstance == null) return false;
            _DeviceCommInstance.Set24VState(Selbera.Comm.Data.Common.Power24VState.CLOSE);
            DispatcherSleeper.Sleep(1);
            return true;
        }

        private List<TappingMode> _SupportTapingMode = new List<TappingMode>() { TappingMode.PrimaryTapMode };
        List<TappingMode> ITapper.SupportTapingModeList
        {
            get { return _SupportTapingMode; }
        }

        private TappingMode _CurrentTapingMode = TappingMode.PrimaryTapMode;
        /// <summary>
        /// The setter ignores modes not in _SupportTapingMode, which holds only PrimaryTapMode.
        /// </summary>
        TappingMode ITapper.CurrentTapingMode
        {
            get
            {
                return _CurrentTapingMode;
            }
            set
            {
                if (_SupportTapingMode.Contains(value))
                    _CurrentTapingMode = value;
            }
        }
        #endregion APC ITapping

        #region 控制器预通空气时间
        /// <summary>
        /// 控制器预通空气时间
        /// </summary>
        public int VentWaitSeconds
        {
            // Fixed value; nothing is read from the device.
            get
            {
                return 3;
            }
        }
        #endregion

        #region ICalibratorTask
        /// <summary>
        /// Built on the first GetSupportUUTTaskTypes call and reused afterwards.
        /// </summary>
        private List<UUTType> _SupportUUTTaskTypes;

        /// <summary>
        /// Candidate UUT type IDs for tasks; they match the keys of TASK_TYPE_DICTIONARY.
        /// </summary>
        private readonly List<int> TASK_TYPE_IDS = new List<int>() { 100100, 100110, 100200, 100300, 100400, 1001100 };

        /// <summary>
        /// Maps each supported UUT type ID to the protocol task kind.
        /// CalibratorTaskInfoToNewTaskParameters indexes it directly, and GetTaskCount uses
        /// TryGetValue.
        /// </summary>
        private readonly Dictionary<int, TaksType> TASK_TYPE_DICTIONARY = new Dictionary<int, TaksType>()
        {
            { 100100, TaksType.PressureGauge },
            { 100110, TaksType.PressureGauge },
            { 100200, TaksType.DigitalPressureGauge },
            { 100300, TaksType.PressureTransmitter },
            { 100400, TaksType.PressureSwitch },
            { 1001100, TaksType.DigitalIndicator }
        };

        /// <summary>
        /// Builds the protocol task and returns false at the first rule broken: an empty name or a
        /// character above 255, an unknown unit index, a missing profile, more than 17 points, or a
        /// per-type check below. The UUT type ID must be a key of TASK_TYPE_DICTIONARY, or the
        /// first lookup throws KeyNotFoundException; SendTask filters before calling. Missing
        /// nullable UUT values become NaN.
        /// </summary>
        private bool CalibratorTaskInfoToNewTaskParameters(
            CalibratorTaskInfo calibratorTaskInfo, APCMajorVersion majorVersion, out NewTaskParameters newTaskParameters)
        {
            newTaskParameters = new NewTaskParameters();
            /*
             * 任务类型
             */
            newTaskParameters.TaskingType = (int)TASK_TYPE_DICTIONARY[calibratorTaskInfo.UUTType.UUTTypeID];

            /*
             * 任务名称
             */
            var name = GetTaskName(calibratorTaskInfo.UUT);
            if (string.IsNullOrEmpty(name)) return false;
            // Characters above 255 are rejected, so only names within the Latin-1 range pass; a
            // name containing a CJK character fails.
            if (name.Any(ch => ch > 255)) return false;
            newTaskParameters.TaskName = name;

            /*
             * 压力类型
             * ABS(0), GAGE(1), DIFF(2)
             */
            newTaskParameters.PForm = GetPForm(calibratorTaskInfo.UUT.PressureSensorType);

            /*
             * 输入/输出下限
             * 量程下限
             */
            var lrv = newTaskParameters.OutputingLow = newTaskParameters.InputingLow = calibratorTaskInfo.UUT.InputSignalLRV.GetValueOrDefault(double.NaN);

            /*
             * 输入/输出上限
             * 量程上限
             */
            var urv = newTaskParameters.OutputingHigh = newTaskParameters.InputingHigh = calibratorTaskInfo.UUT.InputSignalURV.GetValueOrDefault(double.NaN);

            // Every type except 1001100 takes its unit from the input signal. Type 1001100 sets
            // its input unit from the output signal in its own case below and leaves
            // OutputingUnitIndex unset.
            if (calibratorTaskInfo.UUTType.UUTTypeID != 1001100)
            {
                /*
                 * 输入/输出 压力单位
                 */
                var unitIndex = GetPressureUnitIndex(majorVersion, calibratorTaskInfo.UUT.InputSignalUnit);
                if (unitIndex < 0) return false;
                newTaskParameters.InputingUnitIndex = newTaskParameters.OutputingUnitIndex = unitIndex;
            }


            /*
             * 校准方案
             */
            var profile = CalibrationProfileBase.GetUUTCalibrationProfile(calibratorTaskInfo.UUT.CalProfileData);
            // GetUUTCalibrationProfile parses the stored profile data. A null result, or more than
            // 17 points, ends the conversion: 17 points pass and 18 fail.
            if (profile == null) return false;
            if (profile.Points.Count > 17) return false;
            #region 校准点和循环次数
            /*
             * 校准点数
             */
            newTaskParameters.CalibrationPointNum = profile.Points.Count;
            /*
             * 检验点
             */
            newTaskParameters.CalibrationPointValue = profile.Points.Select(p => p.SetPoint).ToList();
            /*
             * 校准循环次数
             */
            newTaskParameters.Cycles = profile.Cycles;
            #endregion

            // Sets the fields for each task type. A type ID outside these cases would keep only
            // the common fields, but TASK_TYPE_DICTIONARY already limits IDs to these six.
            switch (calibratorTaskInfo.UUTType.UUTTypeID)
            {
                case 100100:
                case 100110:
                    {
                        newTaskParameters.InputingType = 3;
                        newTaskParameters.OutputingType = 1;//Value

                        /*
                         * 暂定使用 判定项中的 “反馈值”(Value)
                         */
                        newTaskParameters.CheckedVeracityItem = 10;//Value

                        /*
                         * 暂定使用压力误差  分辨率  分辨率算的精度
                         */
                        newTaskParameters.RangeErrorValue = (float)calibratorTaskInfo.UUT.ToleranceFullSpan.GetValueOrDefault(double.NaN);
                        newTaskParameters.Resolution = (float)calibratorTaskInfo.UUT.UUTResolution.GetValueOrDefault(double.NaN);
                        string uutResolution = calibratorTaskInfo.UUT.UUTResolution.ToString();
                        // Counts the digits after the decimal point, plus one. Resolution 0.01
                        // prints as 0.01, leaving 01 of length 2, so ResolutionBit is 3. With no
                        // point, IndexOf gives -1 and the whole text is counted, so 1 gives 2. A
                        // missing resolution prints as an empty string and gives 1.
                        newTaskParameters.ResolutionBit = uutResolution.Substring(uutResolution.IndexOf('.') + 1).Length + 1;
                        var calpressureProfile = profile as PressureCalibrationProfile;
                        newTaskParameters.IsTapped = calpressureProfile.IsTapping;
                    } break;
                case 100200:
                    {
                        newTaskParameters.InputingType = 3;
                        newTaskParameters.OutputingType = 1;//Value

                        /*
                         * 暂定使用 判定项中的 “反馈值”(Value)
                         */
                        newTaskParameters.CheckedVeracityItem = 10;//Value

                        /*
                         * 暂定使用压力误差  分辨率  分辨率算的精度
                         */
                        newTaskParameters.RangeErrorValue = (float)calibratorTaskInfo.UUT.ToleranceFullSpan.GetValueOrDefault(double.NaN);
                        newTaskParameters.Resolution = (float)calibratorTaskInfo.UUT.UUTResolution.GetValueOrDefault(double.NaN);
                        string uutResolution = calibratorTaskInfo.UUT.UUTResolution.ToString();
                        // Same digit count as the gauge case, without the extra one, so 0.01 gives
                        // 2.
                        newTaskParameters.ResolutionBit = uutResolution.Substring(uutResolution.IndexOf('.') + 1).Length;

                        /*
                         * 暂定使用分段式精确度计算满量程误差
                         */
                        if (calibratorTaskInfo.UUT.SegmentAccuracy != null
                            && calibratorTaskInfo.UUT.SegmentAccuracy.AccuracyItems != null
                            && calibratorTaskInfo.UUT.SegmentAccuracy.AccuracyItems.Count > 0
                            && calibratorTaskInfo.UUT.SegmentAccuracy.AccuracyItems.FirstOrDefault() != null)
                        {
                            // Finds the item with the smallest RangeMin and the one with the
                            // largest RangeMax; both may be the same item.
                            SegmentAccuracyItem firstitem = null;
                            SegmentAccuracyItem lastitem = null;
                            foreach (var item in calibratorTaskInfo.UUT.SegmentAccuracy.AccuracyItems)
                            {
                                if (firstitem == null || firstitem.RangeMin > item.RangeMin)
                                    firstitem = item;
                                if (lastitem == null || lastitem.RangeMax < item.RangeMax)
                                    lastitem = item;
                            }

                            // Share of the UUT input span that the first segment covers, as a
                            // percentage: a first segment 0..10 on a 0..100 span gives
                            // |10/(0-100)*100| = 10. The first segment's percent-of-range and the
                            // last segment's percent-of-reading become the two error limits.
                            // Without segments, FSPercent is 100.
                            newTaskParameters.FSPercent = (float)Math.Abs((firstitem.RangeMax - firstitem.RangeMin) / (calibratorTaskInfo.UUT.InputSignalLRV.Value - calibratorTaskInfo.UUT.InputSignalURV.Value) * 100);
                            newTaskParameters.RDErrorItem = 10;
                            newTaskParameters.RangeErrorValue = (float)firstitem.PercentRange;
                            newTaskParameters.ReadErrorValue = (float)lastitem.PercentReading;
                        }
                        else
                        {
                            newTaskParameters.FSPercent = 100;
                        }
                    } break;
                case 100300:
                    {
                        // The transmitter's input type follows the UUT output unit, compared after
                        // ToUpper: mA gives 0, V gives 1, and anything else rejects the task.
                        if (calibratorTaskInfo.UUT.OutputSignalUnit.ToUpper().Equals("MA"))
                            newTaskParameters.InputingType = 0;//inputingtype 输入方式：电流
                        else if (calibratorTaskInfo.UUT.OutputSignalUnit.ToUpper().Equals("V"))
                            newTaskParameters.InputingType = 1;//inputingtype 输入方式：电压
                        else
                            return false;
                        // For transmitters the input limits are replaced by the output signal
                        // limits, while OutputingLow and OutputingHigh keep the input signal
                        // limits set above.
                        newTaskParameters.InputingLow = calibratorTaskInfo.UUT.OutputSignalLRV.GetValueOrDefault(double.NaN);
                        newTaskParameters.InputingHigh = calibratorTaskInfo.UUT.OutputSignalURV.GetValueOrDefault(double.NaN);
                        /*
                         * 暂定使用AD
                         */
                        newTaskParameters.CheckedVeracityItem = 8;//Ad
                        /*
                         * UUT误差
                         */
                        newTaskParameters.RangeErrorValue = (float)calibratorTaskInfo.UUT.ToleranceFullSpan.GetValueOrDefault(double.NaN);
                        /*
                         * 传输函数
                         */
                        newTaskParameters.XmittransferFuncion = GetTransferFunction(calibratorTaskInfo.UUT.TransferFunctionObject);

                        /*
                         * 信号类型：HART、非HART
                         */
                        if (calibratorTaskInfo.UUT.UUTSubType != null
                            && calibratorTaskInfo.UUT.UUTSubType.UUTTypeID == 10030020)
                        {
                            // A UUT subtype of 10030020 marks the task as HART with Signal 6. The
                            // HART variable type comes from the profile's SelectedHART through
                            // GetHARTXmitVType, or is 3 when the profile is not a transmitter
                            // profile.
                            newTaskParameters.Signal = 6; // HART
                            newTaskParameters.IsHARTXmit = true;
                            var hartTransmitterProfile = profile as PressureTransmitterCalibrationProfile;
                            if (hartTransmitterProfile == null)
                                newTaskParameters.HARTXmitVType = 3;//unkown
                            else
                                newTaskParameters.HARTXmitVType = GetHARTXmitVType(hartTransmitterProfile.SelectedHART);
                        }
                        else
                        {
                            newTaskParameters.Signal = 7; // NonHART
                        }
                    }
                    break;
                case 100400:
                    {
                        /*
                         * 输入方式 压力
                         */
                        newTaskParameters.InputingType = 2;
                        /*
                         * SetPoint 第一个设定点 暂定
                         */
                        var switchProfile = profile as PressureSwitchCalibrationProfile;
                        // The switch task uses only the first point of the profile for its set
                        // point, action type and tolerance. A non-switch profile, or a first point
                        // that is not a switch point, rejects the task.
                        if (switchProfile == null) return false;
                        var firstPoint = switchProfile.Points.FirstOrDefault() as SwitchCalibrationPointInfo;
                        if (firstPoint == null) return false;

                        newTaskParameters.STSetpoint = firstPoint.SetPoint;

                        /*
                         * ActionType
                         */
                        newTaskParameters.STActionType = GetPressureSwitchActionType(firstPoint.Type);

                        // Span of the switch profile range, used below to size the dead band
                        // limits.
                        double rangeHigh = Math.Abs(switchProfile.Range.Up.P - switchProfile.Range.Down.P);

                        var uutBaseInfo = new PressureSwitchInfo();
                        uutBaseInfo.ParseUUT(calibratorTaskInfo.UUT);
                        double tolerance = uutBaseInfo.GetTolerance(firstPoint.SetPoint, firstPoint.SetPoint);
                        newTaskParameters.STTolerance = tolerance;//unit
                        // For verification-level tolerance the dead band comes from the span:
                        // regulated switches get 10% to 30%, others 0 to 10%. A 0..1 MPa range
                        // therefore gives 0.1..0.3 or 0..0.1. Other tolerance types copy the first
                        // point's own dead band limits.
                        if (calibratorTaskInfo.UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
                        {
                            if (calibratorTaskInfo.UUT.SwitchDeadbandRegulateType == RegulateType.Regulate)
                            {
                                newTaskParameters.STDeadbandMin = 0.1 * rangeHigh;
                                newTaskParameters.STDeadbandMax = 0.3 * rangeHigh;
                            }
                            else
                            {
                                newTaskParameters.STDeadbandMin = 0;
                                newTaskParameters.STDeadbandMax = 0.1 * rangeHigh;
                            }
                        }
                        else
                        {
                            newTaskParameters.STDeadbandMin = firstPoint.DeadBandMin;
                            newTaskParameters.STDeadbandMax = firstPoint.DeadBandMax;
                        }
                    }
                    break;
                case 1001100:
                    {
                        // Indicator tasks take their input limits and unit from the UUT output
                        // signal, output pressure, and judge by error. An unknown unit index
                        // rejects the task.
                        newTaskParameters.InputingLow = calibratorTaskInfo.UUT.OutputSignalLRV.GetValueOrDefault(double.NaN);
                        newTaskParameters.InputingHigh = calibratorTaskInfo.UUT.OutputSignalURV.GetValueOrDefault(double.NaN);
                        var unitIndex = this.GetPressureUnitIndex(majorVersion, calibratorTaskInfo.UUT.OutputSignalUnit);
                        if (unitIndex < 0) return false;
                        newTaskParameters.InputingUnitIndex = unitIndex;
                        newTaskParameters.OutputingType = 0;//压力
                        newTaskParameters.Signal = 3;//空
                        newTaskParameters.CheckedVeracityItem = 7;//误差(Error)
                        newTaskParameters.RangeErrorValue = (float)calibratorTaskInfo.UUT.ToleranceFullSpan.GetValueOrDefault(double.NaN);
                    } break;
            }
            return true;
        }

        /// <summary>
        /// 获取任务名称
        /// </summary>
        /// <param name="uut"></param>
        /// <returns></returns>
        private string GetTaskName(UUT uut)
        {
            // Defaults to the factory number, which also stays when the configured setting ID
            // matches none of the listed settings. The result may be null or empty, which the
            // caller rejects.
            string resultName = uut.FactoryNo;
            int selectID = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;
            if (selectID.Equals(GlobalParam.Instance.FactoryNoSetting.ID))
                resultName = uut.FactoryNo;
            else if (selectID.Equals(GlobalParam.Instance.SampleNoSetting.ID))
                resultName = uut.SampleNo;
            else if (selectID.Equals(GlobalParam.Instance.ConsignationNoSetting.ID))
                resultName = uut.ConsignationNo;
            else if (selectID.Equals(GlobalParam.Instance.DUTNoSetting.ID))
                resultName = uut.DUTNo;
            else if (selectID.Equals(GlobalParam.Instance.ReserveNoOneSetting.ID))
                resultName = uut.ReserveNoOne;
            else if (selectID.Equals(GlobalParam.Instance.ReserveNoTwoSetting.ID))
                resultName = uut.ReserveNoTwo;
            return resultName;
        }

        /// <summary>
        /// 获取压力类型ID
        /// </summary>
        /// <param name="pressureSensorType"></param>
        /// <returns></returns>
        private int GetPForm(PressureSensorType pressureSensorType)
        {
            // Maps to the codes listed at the call site: absolute 0, gauge 1, differential 2.
            // Unknown, or any other type, gives -1.
            var result = -1;
            if (pressureSensorType.TypeID.Equals(PressureSensorType.Unknow.TypeID))
                result = -1;
            else if (pressureSensorType.TypeID.Equals(PressureSensorType.G.TypeID))
                result = 1;
            else if (pressureSensorType.TypeID.Equals(PressureSensorType.A.TypeID))
                result = 0;
            else if (pressureSensorType.TypeID.Equals(PressureSensorType.D.TypeID))
                result = 2;
            return result;
        }

        /// <summary>
        /// pressure signal unit index
        /// </summary>
        private int GetPressureUnitIndex(APCMajorVersion majorVersion, string pressureSignalUnit)
        {
            bool flag = false;
            int unitIndex;
            // BP and LLP firmware use their own unit code tables; every other version, Unknown
            // included, uses the default table. A unit missing from the chosen table gives -1, and
            // the caller then rejects the task.
            switch (majorVersion)
            {
                case APCMajorVersion.BP:
                    flag = UnitIDConverter.UnitCodeDictionary_BP.TryGetValue(Unit.Parse(pressureSignalUnit), out unitIndex);
                    break;
                case APCMajorVersion.LLP:
                    flag = UnitIDConverter.UnitCodeDictionary_LLP.TryGetValue(Unit.Parse(pressureSignalUnit), out unitIndex);
                    break;
                case APCMajorVersion.Unknown:
                case APCMajorVersion.HP:
                case APCMajorVersion.LP:
                case APCMajorVersion.MP:
                default:
                    flag = UnitIDConverter.UnitCodeDictionary.TryGetValue(Unit.Parse(pressureSignalUnit), out unitIndex);
                    break;
            }
            if (!flag)
                unitIndex = -1;
            return unitIndex;
        }
        /// <summary>
        /// Linear gives 0 and SquareRoot 1; Unknow and any other function give -1.
        /// </summary>
        private int GetTransferFunction(TransferFunction aCalTransferFunction)
        {
            var result = -1;
            if (aCalTransferFunction.ID.Equals(TransferFunction.Unknow.ID))
                result = -1;
            else if (aCalTransferFunction.ID.Equals(TransferFunction.Linear.ID))
                result = 0;
            else if (aCalTransferFunction.ID.Equals(TransferFunction.SquareRoot.ID))
                result = 1;
            return result;
        }
        /// <summary>
        /// PV gives 0, Percent 1, AO 2 and LOOP 3; UnKnown and any other selection give 4.
        /// </summary>
        private int GetHARTXmitVType(HART selectedHART)
        {
            var result = 4;
            if (selectedHART.ID.Equals(HART.PV.ID)) result = 0;
            else if (selectedHART.ID.Equals(HART.AO.ID)) result = 2;
            else if (selectedHART.ID.Equals(HART.Percent.ID)) result = 1;
            else if (selectedHART.ID.Equals(HART.LOOP.ID)) result = 3;
            else if (selectedHART.ID.Equals(HART.UnKnown.ID)) result = 4;
            return result;
        }
        /// <summary>
        /// High gives 0 and Low gives 1; any other control type gives 0, the same as High.
        /// </summary>
        private int GetPressureSwitchActionType(PressureSwitchSetPointControlType controlType)
        {
            var result = 0;
            if (controlType.ID.Equals(PressureSwitchSetPointControlType.High.ID)) result = 0;
            else if (controlType.ID.Equals(PressureSwitchSetPointControlType.Low.ID)) result = 1;
            return result;
        }

        /// <summary>
        /// Takes the number between the "APC V" marker and the first dot, so "APC V3.2.1" yields 3
        /// and BP. A missing marker, nothing after it, a non-numeric part, or a number outside 1 to
        /// 5 gives Unknown.
        /// </summary>
        private APCMajorVersion GetAPCMajorVersion(string versionString)
        {
            const string flagString = "APC V";
            var index = versionString.IndexOf(flagString);
            if (index < 0 || index + flagString.Length >= versionString.Length) return APCMajorVersion.Unknown;
            var versionPart = versionString.Substring(index + flagString.Length);
            var strings = versionPart.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            var firstVersion = strings.FirstOrDefault();
            APCMajorVersion version = APCMajorVersion.Unknown;
            var majorVersion = 0;
            if (int.TryParse(firstVersion, out majorVersion))
            {
                switch (majorVersion)
                {
                    case 1:
                        version = APCMajorVersion.LP;
                        break;
                    case 2:
                        version = APCMajorVersion.MP;
                        break;
                    case 3:
                        version = APCMajorVersion.BP;
                        break;
                    case 4:
                        version = APCMajorVersion.LLP;
                        break;
                    case 5:
                        version = APCMajorVersion.HP;
                        break;
                    default:
                        version = APCMajorVersion.Unknown;
                        break;
                };
            }
            return version;
        }

        /// <summary>
        /// The first call fills the list under _lock with the candidate types that UUTTypeHelper
        /// knows and that support task management. Later calls return the same list.
        /// </summary>
        List<UUTType> ICalibratorTask.GetSupportUUTTaskTypes()
        {
            if (_SupportUUTTaskTypes == null)
            {
                lock (_lock)
                {
                    _SupportUUTTaskTypes = new List<UUTType> { };
                    foreach (var item in TASK_TYPE_IDS)
                    {
                        var uutType = UUTTypeHelper.GetUUTType(item);
                        if (uutType != null && uutType.SupportTaskManagement)
                        {
                            _SupportUUTTaskTypes.Add(uutType);
                        }
                    }
                }
            }
            return _SupportUUTTaskTypes;
        }

        /// <summary>
        /// Returns the device's count for a supported type, or -1 for an unknown type ID or a
        /// failed read.
        /// </summary>
        int ICalibratorTask.GetTaskCount(UUTType taskType)
        {
            TaksType templTaskType;
            if (TASK_TYPE_DICTIONARY.TryGetValue(taskType.UUTTypeID, out templTaskType))
            {
                lock (_lock)
                {
                    var response = this._DeviceCommInstance.GetTaskCount(templTaskType);
                    if (response.IsCorrect)
                    {
                        return response.Result;
                    }
                }
            }
            //不支持的任务类型
            return -1;
        }

        /// <summary>
        /// No folder step is needed on this device; the result is true.
        /// </summary>
        bool ICalibratorTask.SelectFolderBeforeCreateTasks(string deviceFolderName)
        {
            return true;
        }

        /// <summary>
        /// Sends each non-null task in order and writes the possibly updated record back into the
        /// list. Null entries stay as they are, and a null or empty list returns at once.
        /// </summary>
        void ICalibratorTask.CreateTasks(ref List<CalibratorTaskInfo> taskInfoList)
        {
            if (taskInfoList == null || taskInfoList.Count <= 0) return;

            for (int i = 0; i < taskInfoList.Count; i++)
            {
                var taskInfo = taskInfoList[i];
                if (taskInfo == null)
                    continue;
                ((ICalibratorTask)this).SendTask(ref taskInfo);
                taskInfoList[i] = taskInfo;
            }
        }

        /// <summary>
        /// The outcome is reported only through taskInfo.IsDownload. It is false for a type outside
        /// GetSupportUUTTaskTypes, a task that fails conversion, or a rejected AddTask. The
        /// firmware version is read for every task to choose the unit table.
        /// </summary>
        void ICalibratorTask.SendTask(ref CalibratorTaskInfo taskInfo)
        {
            var localSupportTaskTypes = ((ICalibratorTask)this).GetSupportUUTTaskTypes();
            var uutTypeID = taskInfo.UUTType.UUTTypeID;
            if (localSupportTaskTypes.Count(type => type.UUTTypeID == uutTypeID) < 1)
            {
                taskInfo.IsDownload = false;
                return;
            }

            var version = ((ISolutionDevice)this).GetDeviceVersion();
            var majorVersion = GetAPCMajorVersion(version);

            NewTaskParameters newTaskParameters;
            if (!CalibratorTaskInfoToNewTaskParameters(taskInfo, majorVersion, out newTaskParameters))
            {
                taskInfo.IsDownload = false;
                return;
            }

            lock (_lock)
            {
                var response = this._DeviceCommInstance.AddTask(newTaskParameters);
                if (response.IsCorrect)
                {
                    taskInfo.IsDownload = true;
                }
                else
                {
                    taskInfo.IsDownload = false;
                }
            }
        }

        /// <summary>
        /// The device's task list, record import and record removal are not offered through this
        /// adapter; callers get <see cref="NotSupportedException"/> and handle it as a failed call.
        /// </summary>
        void ICalibratorTask.GetTasks(ref List<CalibratorTaskInfo> taskIdInfoList)
        {
            throw new NotSupportedException();
        }

        void ICalibratorTask.RemoveTasks(ref List<CalibratorTaskInfo> taskIdInfoList)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Deletes every task on the device; true when the device confirms.
        /// </summary>
        bool ICalibratorTask.RemoveAllTasks()
        {
            lock (_lock)
            {
                return this._DeviceCommInstance.DeleteAllTasks().IsCorrect;
            }
        }

        void ICalibratorTask.ImportRecords(ref List<CalibratorCalDataInfo> calDataInfoList)
        {
            throw new NotSupportedException();
        }

        void ICalibratorTask.RemoveRecords(ref List<CalibratorCalDataInfo> calDataInfoList)
        {
            throw new NotSupportedException();
        }

        bool ICalibratorTask.RemoveAllRecords()
        {
            throw new NotSupportedException();
        }
        #endregion ICalibratorTask
        #region IHartTransmit
        /// <summary>
        /// Accepts any parameter and returns true without contacting the device, so the parameter
        /// loop in the DUT-level GetHARTProcessValue always passes.
        /// </summary>
        bool IHARTTransmitter.SetHARTParameter(string parameterID, string parameterValue)
        {
            lock (_lock)
            {
                return true;
            }
        }

        /// <summary>
        /// One ALL read supplies every item. The ID picks PV with its reported unit, AO or the loop
        /// current CA in mA, or Percent in %. Any other ID, or a failed read, returns Empty.
        /// </summary>
        PhysicalQuantity IHARTTransmitter.GetHARTProcessValue(int hartProcessTypeID)
        {
            lock (_lock)
            {
                var response = this._DeviceCommInstance.GetHartDeviceProcessInfo(Selbera.Comm.HartProtocal.HartProcessItem.ALL);
                if (response.IsCorrect)
                {
                    if (hartProcessTypeID == HART.PV.ID)
                    {
                        return PhysicalQuantity.CreateRightInstance(response.Result.PV.Value, response.Result.PV.Unit.ToString());
                    }
                    else if (hartProcessTypeID == HART.AO.ID)
                    {
                        return PhysicalQuantity.CreateRightInstance(response.Result.AO, "mA");
                    }
                    else if (hartProcessTypeID == HART.LOOP.ID)
                    {
                        return PhysicalQuantity.CreateRightInstance(response.Result.CA, "mA");
                    }
                    else if (hartProcessTypeID == HART.Percent.ID)
                    {
                        return PhysicalQuantity.CreateRightInstance(response.Result.Percent, "%");
                    }
                }
                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// Returns true without sending a command.
        /// </summary>
        bool IHARTTransmitter.SetHartProcessDisplay(Selbera.Comm.HartProtocal.HartProcessItem item)
        {
            lock (_lock)
            {
                return true;
            }
        }

        /// <summary>
        /// ID 10030010 succeeds with no device traffic, and IDs other than 10030010 and 10030020
        /// fail. For 10030020 the 24 V supply must be on: its state is read and opened if closed.
        /// If that read or the open fails, no search runs and the result is false.
        /// </summary>
        bool IFieldbusTransmitter.ConnectTransmitter(int transmitterTypeID, bool reConnect, CancellationTokenSource cancellationTokenSource)
        {
            lock (_lock)
            {
                var result = false;
                switch (transmitterTypeID)
                {
                    case 10030010:
                        result = true;
                        break;
                    case 10030020:
                        var needSearch = false;
                        var power24VStateResponse = this._DeviceCommInstance.Get24VState();
                        if (power24VStateResponse.IsCorrect)
                        {
                            if (power24VStateResponse.Result == Selbera.Comm.Data.Common.Power24VState.OPEN)
                            {
                                needSearch = true;
                            }
                            else
                            {
                                var power24VResponse = this._DeviceCommInstance.Set24VState(Selbera.Comm.Data.Common.Power24VState.OPEN);
                                if (power24VResponse.IsCorrect)
                                {
                                    needSearch = true;
                                }
                            }
                        }
                        if (needSearch)
                        {
                            // An already visible HART device succeeds at once. Otherwise a search
                            // starts and existence is polled once a second up to ten times, so the
                            // wait lasts up to about 10 seconds while _lock is held.
                            var searchResponse1 = this._DeviceCommInstance.IsHartDeviceExist();
                            if (searchResponse1.IsCorrect && searchResponse1.Result == Selbera.Comm.Data.Common.OnOFFLineState.OnLine)
                            {
                                result = true;
                            }
                            else
                            {
                                var searchResponse = this._DeviceCommInstance.SearchHart();
                                if (searchResponse.IsCorrect)
                                {
                                    var timeOutCount = 0;
                                    do
                                    {
                                        timeOutCount++;
                                        System.Threading.Thread.Sleep(1000);
                                        var searchResponse2 = this._DeviceCommInstance.IsHartDeviceExist();
                                        if (searchResponse2.IsCorrect && searchResponse2.Result == Selbera.Comm.Data.Common.OnOFFLineState.OnLine)
                                        {
                                            result = true;
                                            break;
                                        }
                                    } while (timeOutCount < 10);
                                }
                            }
                        }
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// Same ID rules as ConnectTransmitter, but read-only: 10030020 counts as online only if
        /// the HART device answers OnLine, and the 24 V supply is not touched.
        /// </summary>
        bool IFieldbusTransmitter.IsTransmitterOnline(int transmitterTypeID)
        {
            lock (_lock)
            {
                var isOnline = false;
                switch (transmitterTypeID)
                {
                    case 10030010:
                        isOnline = true;
                        break;
                    case 10030020:
                        var searchResponse = this._DeviceCommInstance.IsHartDeviceExist();
                        if (searchResponse.IsCorrect && searchResponse.Result == Selbera.Comm.Data.Common.OnOFFLineState.OnLine)
                        {
                            isOnline = true;
                        }
                        break;
                }
                return isOnline;
            }
        }

        /// <summary>
        /// Connects without reconnect, then for 10030020 reads three info groups with 100 ms gaps;
        /// each read must succeed, or info stays null. The other listed IDs, 10030010 included,
        /// return null.
        /// </summary>
        TransmitterDeviceInfo IFieldbusTransmitter.GetTransmitterDeviceInfo(int transmitterTypeID)
        {
            lock (_lock)
            {
                TransmitterDeviceInfo info = null;

                if (((IFieldbusTransmitter)((ISolutionDevice)this as IHARTTransmitter)).ConnectTransmitter(transmitterTypeID, false, null))
                {

                    switch (transmitterTypeID)
                    {
                        case 10030010:
                            break;
                        case 10030020:
                            var tagResponse = this._DeviceCommInstance.GetHartDeviceAllInfo(GeneralInfoSubID.AboutDevice);
                            if (!tagResponse.IsCorrect)
                                break;
                            System.Threading.Thread.Sleep(100);
                            var parResponse = this._DeviceCommInstance.GetHartDeviceAllInfo(GeneralInfoSubID.AboutVariable);
                            if (!parResponse.IsCorrect)
                                break;
                            System.Threading.Thread.Sleep(100);
                            var modelResponse = this._DeviceCommInstance.GetHartDeviceAllInfo(GeneralInfoSubID.AboutInstrument);
                            if (!modelResponse.IsCorrect)
                                break;
                            // Each reply is colon-separated, and the tag reply needs at least six
                            // fields: 0 is tag and name, 1 unit, 2 lower and 3 upper range, and 5
                            // the transfer function (containing 0 means Linear, otherwise Square).
                            // Field 5 of the variable reply is the resolution; fields 0 and 1 of
                            // the instrument reply are manufacturer and serial number. Any parse
                            // failure discards the whole record.
                            var tagInfo = tagResponse.Result.Split(':');
                            var parInfo = parResponse.Result.Split(':');
                            var modelInfo = modelResponse.Result.Split(':');
                            if (tagInfo.Length > 5 && parInfo.Length > 5 && modelInfo.Length > 1)
                            {
                                try
                                {
                                    info = new TransmitterDeviceInfo();
                                    info.Tag = tagInfo[0];
                                    info.Name = tagInfo[0];
                                    info.TransferFunction = tagInfo[5].Contains("0") ? TransferFunction.Linear : TransferFunction.Square;
                                    info.Range = new Cal2.MetrologyBase.PressureRange(double.Parse(tagInfo[2]), double.Parse(tagInfo[3]), Cal2.MetrologyBase.PressureUnit.Parse(tagInfo[1]));
                                    info.Resolution = double.Parse(parInfo[5]);
                                    info.Manufacturer = modelInfo[0];
                                    info.SerialNumber = modelInfo[1];
                                }
                                catch
                                {
                                    info = null;
                                }
                            }
                            break;
                        case 10030030:
                            break;
                        case 30002040:
                            break;
                    }
                }

                return info;
            }
        }

        /// <summary>
        /// Returns true without a device command; the HART link is left as it is.
        /// </summary>
        bool IFieldbusTransmitter.DisconnectTransmitter(int transmitterTypeID)
        {
            return true;
        }

        #endregion IHartTransmit
        #region 方法
        /// <summary>
        /// 换挡方法
        /// </summary>
        private bool ChangeRange(PressureRangeState state)
        {
            // Switches in a fixed order: read the active module and stop if it already matches,
            // vent, request the new module, then wait until the controller is no longer busy. Each
            // failed exchange is logged with the device response and returns false. This method
            // does not take _lock itself.
            var cRangeResponse = _DeviceCommInstance.GetCurrentPressureRangeState();
            if (!cRangeResponse.IsCorrect)
            {
                Cal2Logger.Instance.Info(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"), "GetCurrentPressureRangeState()" + "\r\n" + cRangeResponse.GetContent(true, true)));
                return false;
            }
            else if (cRangeResponse.Result == state)
                return true;
            else
            {
                var ventResponse = _DeviceCommInstance.Vent();
                if (!ventResponse.IsCorrect)
                {
                    Cal2Logger.Instance.Info(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"), "Vent()" + "\r\n" + ventResponse.GetContent(true, true)));
                    return false;
                }
                var response = _DeviceCommInstance.SetTargetPressureRangeState(state);
                if (response.IsCorrect)
                    return WaitChangeRange();
                else
                {
                    Cal2Logger.Instance.Info(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"), "SetTargetPressureRangeState()" + "\r\n" + response.GetContent(true, true)));
                    return false;
                }
            }
        }

        /// <summary>
        /// 等待换挡完成,这里频繁的询问设备，判断是否换挡完成，其实是不合理的，因为仪器可以去监听
        /// </summary>
        /// <returns></returns>
        private bool WaitChangeRange()
        {
            // Polls the all-data reply until IsBusy clears. Busy replies allow
            // ChangeRangeScanNumber sleeps of ChangeRangeScanInterval, so with ScanNumber 5 the
            // sixth busy reply ends the wait with false. Failed reads allow three 300 ms retries
            // and fail on the fourth. Neither counter resets, so each counts across the whole
            // wait.
            var scanNUM = 0;
            var errScanNum = 0;
            while (true)
            {
                var response = _DeviceCommInstance.GetPressureControllerData_AllData();
                if (response.IsCorrect)
                {
                    if (!response.Result.IsBusy)
                    {
                        return true;
                    }
                    else
                    {
                        if (scanNUM++ < ISolutionDeviceInterface.DeviceInfo.ChangeRangeScanNumber)
                        {
                            System.Threading.Thread.Sleep(ISolutionDeviceInterface.DeviceInfo.ChangeRangeScanInterval);
                        }
                        else
                        {
                            Cal2Logger.Instance.Info(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CHANGERANGEOVERTIME"));
                            return false;
                        }
                    }
                }
                else
                {
                    if (errScanNum++ < 3)
                    {
                        System.Threading.Thread.Sleep(300);
                    }
                    else
                    {
                        Cal2Logger.Instance.Info(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"), "GetPressureControllerData_AllData()" + "\r\n" + response.GetContent(true, true)));
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// 将通讯接口的 SwitchValue 转为 IM 模块内部的 SwitchValue 类型
        /// </summary>
        /// <param name="switchValue"></param>
        /// <returns></returns>
        private SwitchValue SwitchConvert(Selbera.Comm.Data.Common.SwitchValue switchValue)
        {
            // OPEN maps to On, CLOSE to Off and anything else to Unknown, for the present state
            // and both action states. Each action pressure keeps the value and unit text the
            // device reported.
            var sv = new SwitchValue();
            if (switchValue.CurrentStatus == Selbera.Comm.Data.Common.OpenCloseState.OPEN)
                sv.CurrentStatus = SwitchStatus.On;
            else if (switchValue.CurrentStatus == Selbera.Comm.Data.Common.OpenCloseState.CLOSE)
                sv.CurrentStatus = SwitchStatus.Off;
            else
                sv.CurrentStatus = SwitchStatus.Unknown;

            if (switchValue.FitstActionValue.SwitchStatus == Selbera.Comm.Data.Common.OpenCloseState.OPEN)
                sv.Status1 = SwitchStatus.On;
            else if (switchValue.FitstActionValue.SwitchStatus == Selbera.Comm.Data.Common.OpenCloseState.CLOSE)
                sv.Status1 = SwitchStatus.Off;
            else
                sv.Status1 = SwitchStatus.Unknown;
            sv.ActionPressure1 = new Pressure(switchValue.FitstActionValue.ActionPressure.Value, switchValue.FitstActionValue.ActionPressure.Unit.ToString());

            if (switchValue.SecondActionValue.SwitchStatus == Selbera.Comm.Data.Common.OpenCloseState.OPEN)
                sv.Status2 = SwitchStatus.On;
            else if (switchValue.SecondActionValue.SwitchStatus == Selbera.Comm.Data.Common.OpenCloseState.CLOSE)
                sv.Status2 = SwitchStatus.Off;
            else
                sv.Status2 = SwitchStatus.Unknown;
            sv.ActionPressure2 = new Pressure(switchValue.SecondActionValue.ActionPressure.Value, switchValue.SecondActionValue.ActionPressure.Unit.ToString());

            return sv;
        }
        #endregion
    }
}
