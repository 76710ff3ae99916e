/*
 * Adapts a ConST735 calibrator, reached through the communication library's device object, to the
 * application's pressure controller, pressure gauge, multimeter, HART and fieldbus transmitter,
 * tapper, step controller and 24 V power interfaces. Most members are explicit interface
 * implementations. Each takes the shared _lock, sends one command to _DeviceCommInstance and turns
 * its iResponse into a bool, a domain value or an empty result. The comm object is created only in
 * IDevice.Open, from the settings that InitializeCommunication builds, so those two must run in
 * that order before any device command. Controller and set-point ranges are read on first use and
 * cached. The multimeter side remembers the last selected measuring gear, and reads and switch
 * tracking follow it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.Exceptions;
using Cal2.Device.Base.Multimeters;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Others;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;
using Selbera.Comm.Device.ValsaRel.Data;
using Selbera.Comm.Devices;
using Selbera.Comm.Data.ValsaRel;
using Cal2.Wpf.ModuleBase;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
using iErrorCode = Selbera.Comm.Commander.iErrorCode;
using InchingInfo = Cal2.MetrologyBase.InchingInfo;

namespace Cal2.Device.ConST735
{
    /// <summary>
    /// Registered as configurable device "3000". One instance serves every interface it lists, and
    /// values are exchanged as the application's Pressure and PhysicalQuantity types, converted
    /// from the library's value-and-unit results through their unit text.
    /// </summary>
    [ConfigurableDevice("3000")]
    public class ConST735 : Cal2.Device.Base.Multimeters.MultimeterBase,
        IPressureSource,
        ISolutionDevice,
        IDevice,
        IDisposable,
        IPressureController,
        IPressureGauge,
        IMultimeter,
        ITapper,
        IStepPressureController,
        IHARTTransmitter,
        IFieldbusTransmitter,
        I24VPower,
        IMeasuringCapability
    {
        #region Global Variable

        /// <summary>
        /// Self-reference set in the constructor. Casting through it is how this class calls its
        /// own explicit interface members, such as Reset, CommSettings, Enabled and the
        /// IPressureGauge and IPressureController methods.
        /// </summary>
        ISolutionDevice ISolutionDeviceInterface;

        bool ISolutionDevice.IsExist()
        {
            // Every command to the comm object is serialized on _lock. C# locks are reentrant, so
            // members that call each other while holding it, such as SetTargetPressure calling
            // SetControlMode or the switch read calling GetPressure, do not deadlock.
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Null until IDevice.Open creates it from CommSettings. Open builds a new one on every
        /// call and first closes the previous one if it is still connected.
        /// </summary>
        private Selbera.Comm.Devices.ConST735 _DeviceCommInstance = null;
        /// <summary>
        /// The constructor replaces this with the saved configuration for "ConST735".
        /// InitializeCommunication replaces it again when the caller supplies its own serial
        /// configuration.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        private object _lock = new object();
        /// <summary>
        /// Switch history built up by GetMeasureValue_Switch across calls. It stays null until the
        /// first successful switch read or a call to ClearSwitchStatus.
        /// </summary>
        private MetrologyBase.Electricity.SwitchValue _SwitchValue;
        /// <summary>
        /// Set by the last successful ChangeToMeasure_* call, or by InitializeDevice for
        /// non-controller use. GetMeasurementValue and GetSwitchValue choose their read path from
        /// its runtime type.
        /// </summary>
        private MeasuringGearBase _PresentMeasuringGear;
        /// <summary>
        /// Offers voltage, current and switch at auto-range. Resistance is absent, which matches
        /// ChangeToMeasure_OHM failing outside test mode.
        /// </summary>
        private List<MeasuringGearBase> _SupportMeasureingGearList;

        #endregion

        #region Handlers

        List<ISolutionDevice> _ISubDevices;
        ISolutionDevice _HostDevice;
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("ConST735");

        #region Implemention

        DeviceDataReceivedHandler _OnInstrumentComm;
        Thread SyncDataUploadThread;
        int _SyncReceiveInterval = 300;

        /// <summary>
        /// Serial port and network, the two modes InitializeCommunication knows how to turn into
        /// CommSettings.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>
        {
        CommunicationMode.SerialPort,CommunicationMode.Network
        };

        #endregion

        #endregion

        #region Constructors

        public ConST735()
        {
            // Must be assigned before any member that routes through ISolutionDeviceInterface.
            ISolutionDeviceInterface = this;
            _SerialPortConfig =  SerialPortConfig.LoadSerialPortConfig("ConST735");
            _SupportMeasureingGearList = new List<MeasuringGearBase>()
            {
                VoltageMeasuringGear.AutoRange,
                CurrentMeasuringGear.AutoRange,
                SwitchMeasuringGear.AutoRange
            };
        }

        #endregion

        #region ISolutionDevice Members

        string ISolutionDevice.DeviceID
        {
            get
            {
                return "ConST735";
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

        //获取校准器的型号
        string ISolutionDevice.GetDeviceCode()
        {
            // Returns the model code reported by the device, or an empty string when the command
            // fails. GetDeviceType and GetDeviceVersion below follow the same pattern.
            lock (_lock)
            {
                iResponse<string> ret = _DeviceCommInstance.GetCode();
                if (ret.IsCorrect)
                {
                    return ret.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取设备类型
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                iResponse<string> ret = _DeviceCommInstance.GetDevType();
                if (ret.IsCorrect)
                {
                    return ret.Result;
                }
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                iResponse<string> ret = _DeviceCommInstance.GetVersion();
                if (ret.IsCorrect)
                {
                    return ret.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// For pressure-controller use, the cached controller and set-point ranges are dropped so
        /// they are re-read after the reset, and the reset's result is returned. Any other use only
        /// selects the pulse auto-range gear and succeeds without talking to the device.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            if (argument.ContainInterface(typeof(IPressureController)))
            {
                _ControllerRanges = null;
                _SetPointRange = null;
                return ISolutionDeviceInterface.Reset();
            }
            else
            {
                _PresentMeasuringGear = PluseMeasuringGear.AutoRange;
                return true;
            }            
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                // Locking the keyboard sends Close and unlocking sends Open. Only the command's
                // success is reported.
                iResponse ret = _DeviceCommInstance.SetKeyboardState(isLock 
                                                        ? OpenCloseState.Close
                                                        : OpenCloseState.Open);
                if (ret.IsCorrect)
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

        //in order to reset
        bool ISolutionDevice.Reset()
        {
            // Sends the reset command, then polls the controller's all-data record every 300 ms
            // until the device stops reporting busy.
            lock (_lock)
            {
                iResponse ret = _DeviceCommInstance.Reset();
                if (ret.IsCorrect)
                {
                    TimeSpan span = TimeSpan.FromSeconds(30);
                    DateTime begin = DateTime.Now;
                    // The loop runs for up to 30 seconds of wall-clock time. A failed poll returns
                    // false at once and a not-busy poll returns true. If the device is still busy
                    // when the 30 seconds pass, the loop ends and true is returned anyway.
                    // Example: a device busy for 1 s is polled at about 0, 0.3, 0.6, 0.9 and 1.2
                    // s, and the fifth poll returns true.
                    for (DateTime end = DateTime.Now + span; begin < end; begin = DateTime.Now)
                    {
                        iResponse<Selbera.Comm.Data.Common.PressureControllerData_AllData> r = _DeviceCommInstance.GetPressureControllerData_AllData();
                        if (!r.IsCorrect) return false;
                        if (!r.Result.IsBusy) return true;
                        Thread.Sleep(300);
                    }
                    return true;
                }

                return false;
            }
        }

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add
            {
                this._OnInstrumentComm += value;
            }
            remove
            {
                this._OnInstrumentComm -= value;
            }
        }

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
            lock (_lock)
            {

            }
        }

        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {

            }
        }

        bool ISolutionDevice.IsVirtualed { get { return false; } }


        #region 通信相关
        

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                return _commModes;
            }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get
            {
                return CommunicationMode.SerialPort;
            }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // Serial mode keeps the configuration loaded in the constructor unless the caller
            // passes one, then takes the port from config and the line settings from that
            // configuration. Network mode parses IPAddress and Port with IPAddress.Parse and
            // int.Parse, which throw FormatException on malformed text, and passes true and 10000
            // as the remaining socket settings. Any other mode leaves CommSettings unchanged.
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
                //连接网口
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            // Only one case is restricted: multimeter use against a P_TRANSMITTER unit under test
            // that has a sub-type. That case passes only for sub-type IDs 10030010 and 10030020,
            // the same two IDs the fieldbus methods handle. Everything else passes, including a
            // P_TRANSMITTER with no sub-type.
            if (args.ContainInterface(typeof(IMultimeter)))
            {
                if (args.UUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER
                    && args.SubUUTType != null)
                {
                    if (args.SubUUTType.UUTTypeID == 10030010 ||
                        args.SubUUTType.UUTTypeID == 10030020)
                    {
                        return true;
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 设备当前功能
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Reports only the pressure source, controller, gauge and multimeter roles, although
            // the class implements more interfaces than these.
            if (type == typeof(IPressureSource)) return true;
            else if (type == typeof(IPressureController)) return true;
            else if (type == typeof(IPressureGauge)) return true;
            else if (type == typeof(IMultimeter)) return true;
            else return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #endregion

        #region IDevice Members

        //校准器的设备地址是255    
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
                return true;
            }
        }

        /// <summary>
        /// The argument is ignored, so DeviceAddress keeps reporting 255.
        /// </summary>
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

        BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                // Null before the first IDevice.Open.
                return _DeviceCommInstance;
            }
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
            get
            {
                // Online and Enabled read the comm object directly, so both require a prior Open.
                return _DeviceCommInstance.Connected;
            }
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

        bool IDevice.Open()
        {
            // Without settings from InitializeCommunication there is nothing to connect to, so
            // this throws rather than returning false.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // A still-connected previous instance is closed before it is replaced, so its port
                // or socket is released before the new instance opens one.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                // A new comm object is built on every Open, so per-instance settings such as
                // RetryCount must be applied here each time.
                _DeviceCommInstance = new Selbera.Comm.Devices.ConST735(ISolutionDeviceInterface.CommSettings);
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
                
            }
            catch (Exception ex)
            {
                // Any exception from closing, building or opening is logged and reported as false.
                // _DeviceCommInstance keeps whatever value it held when the exception occurred.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }            
        }

        void IDevice.OnBeforeClose()
        {

        }

        //！这里需要负责关闭链接，但是如果有遗漏也是下次请求的时候可以有机会进行尝试关闭原来的链接
        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }


        bool IDevice.IsASyncReceived
        {
            get
            {
                return _IsASyncReceived;
            }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get
            {
                return _IsHandlingAsyncMessage;
            }
        }

        bool _IsASyncReceived;

        bool _IsHandlingAsyncMessage;

        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is raised before subscribing. CommInstance_DataReceived drops events while
            // this flag is false, while the device is disabled, or while an earlier event is still
            // being handled.
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        void CommInstance_DataReceived()
        {
            if (!ISolutionDeviceInterface.Enabled) return;
            if (!ISolutionDeviceInterface.IsASyncReceived) return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage) return;
            try
            {
                // The flag is cleared in finally, so an exception cannot leave it set and make the
                // guard above drop every later event.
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

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Unsubscribes first, then clears the flag, so an event raised between the two steps
            // still sees the flag set.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }

        void IDisposable.Dispose()
        {
            // Disposes only the transport held by the comm object and requires Open to have run.
            _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        #region IPressureController Members

        /// <summary>
        /// Cache of the controller range: one entry built from GetPressureRange, in the unit the
        /// device reports. It stays null after a failed read, so the next access retries.
        /// InitializeDevice and SetPressureControllerUnit clear it.
        /// </summary>
        PressureRange[] _ControllerRanges;

        PressureRange[] IPressureController.ControllerRanges
        {
            get
            {
                lock (_lock)
                {
                    if (_ControllerRanges == null)
                    {
                        iResponse<Selbera.Domain.Mechanics.PressureRange> ret = _DeviceCommInstance.GetPressureRange();

                        if (ret.IsCorrect)
                        {
                            _ControllerRanges = new PressureRange[1];
                            _ControllerRanges[0] = new PressureRange(ret.Result.LowerValue, ret.Result.UpperValue, ret.Result.Unit.ToString());
                        }
                    }
                }
                return _ControllerRanges;
            }
        }

        PressureRange _RatedRange = null;

        /// <summary>
        /// Takes the first controller range and widens its upper limit by 5 percent while keeping
        /// Down; for example, 0 to 100 kPa becomes 0 to 105 kPa. A null range stays null and is
        /// recomputed on the next access, while an empty range is stored as it is. A non-null value
        /// stays for the life of the object, because InitializeDevice and SetPressureControllerUnit
        /// clear only the controller and set-point caches.
        /// </summary>
        PressureRange IPressureController.RatedRange
        {
            get
            {
                if (_RatedRange == null)
                {
                    var controllerRanges = (this as IPressureController).ControllerRanges;
                    PressureRange range = null;

                    if (controllerRanges == null || controllerRanges.Length == 0)
                        range = null;
                    else
                        range = controllerRanges[0];

                    // 额定量程必须要变宽一点
                    if (range != null && !range.IsEmpty())
                        range = new PressureRange(range.Down.P, range.Up.P * 1.05, range.Unit);

                    _RatedRange = range;
                }
                return _RatedRange;
            }
        }

        /// <summary>
        /// Cache of the range the device accepts as a set point, read with GetPressureControlRange.
        /// It is retried while null and cleared together with the controller-range cache. While it
        /// is still null, SetTargetPressure throws GET_RANGE_FAILED.
        /// </summary>
        PressureRange _SetPointRange = null;

        PressureRange IPressureController.SetPointRange
        {
            get
            {
                lock (_lock)
                {
                    if (_SetPointRange == null)
                    {
                        iResponse<Selbera.Domain.Mechanics.PressureRange> ret = _DeviceCommInstance.GetPressureControlRange();

                        if (ret.IsCorrect)
                        {
                            _SetPointRange = new PressureRange(ret.Result.LowerValue, ret.Result.UpperValue, ret.Result.Unit.ToString());

                        }
                    }
                }
                return _SetPointRange;
            }
        }

        bool IPressureController.GetSetPointLimitsState()
        {
            lock (_lock)
            {
                return true;
            }
        }

        PressureRange[] IPressureController.InvalidRange
        {
            get 
            {
                // A fixed band from 0 to 100 kPa, rebuilt on each read. SetTargetPressure rejects
                // targets that fall strictly inside it.
                return new PressureRange[] { new PressureRange(0, 100, "kPa") }; 
            }
        }

        bool IPressureController.IsControlMode()
        {
            lock (_lock)
            {
                iResponse<PressureControlMode> ret = _DeviceCommInstance.GetPressureControlMode();

                if (ret.IsCorrect)
                {
                    // Only CONTROL counts as control mode. MEASURE, VENT, ZERO and a failed read
                    // all give false.
                    return ret.Result == PressureControlMode.CONTROL;
                }
                return false;
            }
        }

        bool IPressureController.SetMeasureMode()
        {
            lock (_lock)
            {
                iResponse ret = _DeviceCommInstance.SetPressureControlMode(PressureControlMode.MEASURE);
                if (ret.IsCorrect)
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
                iResponse ret = _DeviceCommInstance.SetPressureControlMode(PressureControlMode.CONTROL);
                if (ret.IsCorrect)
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
                // Venting sends a 0 kPa target. Unlike SetTargetPressure, it does not switch to
                // control mode afterwards.
                iResponse ret = _DeviceCommInstance.SetTargetPressure(new Selbera.Domain.Mechanics.Pressure(0, Selbera.Domain.Mechanics.PressureUnit.kPa));
                if (ret.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        Pressure IPressureController.GetVentPressure()
        {
            return Pressure.Empty;
        }

        bool IPressureController.Zero()
        {
            lock (_lock)
            {
                // Sends the same device command as IPressureGauge.Zero.
                iResponse ret = _DeviceCommInstance.PressureZero();
                if (ret.IsCorrect)
                {
                     return true;
                }
                return false;
            }
        }

        bool IPressureController.SetTargetPressure(Pressure pressure)
        {
            // In test mode nothing is checked or sent, and the call reports success.
            if (SystemTestDevice.IsTestMode)
            {
                return true;
            }

            // Checks run before the lock is taken: the invalid band first, then the set-point
            // range. With the 0 to 100 kPa band, a 50 kPa target throws INVALID_RANGE, while 0 kPa
            // and 100 kPa pass because both bounds are compared strictly.
            PressureRange[] invalidRange = (this as IPressureController).InvalidRange;
            if (invalidRange != null)
            {
                for (int i = 0; i < invalidRange.Length; i++)
                {
                    if (pressure > invalidRange[i].Down && pressure < invalidRange[i].Up)
                    {
                        throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.PRESSURECONTROLLER_INVALID_RANGE);
                    }
                }
            }

            // 开始逐项判断此设置的压力值是否满足校准器的要求
            // 1. 判断此压力值是否落在控制器自身的设置压力范围内
            PressureRange setPointRange = (this as IPressureController).SetPointRange;
            if (null != setPointRange)
            {
                // A target below Down or above Up throws. A zero target always skips the check.
                if (pressure.P != 0 && (pressure < setPointRange.Down || pressure > setPointRange.Up))
                {
                    throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.PRESSURECONTROLLER_SET_FAILED);
                }
            }
            else
            {
                // A set-point range that could not be read blocks every target, zero included.
                throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.PRESSURECONTROLLER_GET_RANGE_FAILED);
            }





            lock (_lock)
            {
                // The application's Pressure is copied into the library's pressure type, taking
                // the value directly and parsing the unit from its text form.
                Selbera.Domain.Mechanics.Pressure ctPressure = Selbera.Domain.Mechanics.Pressure.Empty;
                ctPressure.Value = pressure.P;
                ctPressure.Unit = Selbera.Domain.Mechanics.PressureUnit.Parse(pressure.SUnit);

                iResponse ret = _DeviceCommInstance.SetTargetPressure(ctPressure);
                if (ret.IsCorrect)
                {
                    // Once the target is accepted, the controller is switched to control mode and
                    // the result of that switch is returned. The nested call re-enters _lock.
                    return (ISolutionDeviceInterface as IPressureController).SetControlMode();
                }
                return false;
            }
        }

        bool IPressureController.SetPressureControllerUnit(string unit)
        {
            lock (_lock)
            {
                iResponse ret = _DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                if (ret.IsCorrect)
                {
                    // The cached ranges carry the old unit, so both are dropped and re-read in the
                    // new unit on their next access.
                    _ControllerRanges = null;
                    _SetPointRange = null;
                    return true;
                }
                return false;
            }
        }

        SlewRateType IPressureController.SlewRateType
        {
            get 
            {
                return SlewRateType.HAVE_SLEWRATE_VALUE_AND_RANGE;
            }
        }

        /// <summary>
        /// The slew-rate setters send nothing to the device and report success. GetSlewrateRange
        /// returns an empty range.
        /// </summary>
        bool IPressureController.SetMaxSlewrateValue()
        {
            return true;
        }

        bool IPressureController.SetSlewrateValue(Pressure value)
        {
            return true;
        }

        bool IPressureController.SetSlewrate(SlewRateMode mode)
        {
            lock (_lock)
            {
                return true;
            }
        }

        PressureRange IPressureController.GetSlewrateRange()
        {
            lock (_lock)
            {
                return PressureRange.Empty;
            }
        }

        bool IPressureController.SetPressureType(PressureSensorType sensorType)
        {
            // Only gauge pressure (G) is accepted. Any other sensor type is refused, and G is the
            // only type GetPressureType reports.
            if (sensorType != PressureSensorType.G)
                return false;
            return true;
        }

        PressureSensorType IPressureController.GetPressureType()
        {
            lock (_lock)
            {
                return PressureSensorType.G;
            }
        }

        Pressure IPressureController.GetTargetPressure()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Mechanics.Pressure> ret = _DeviceCommInstance.GetTargetPressure();
                if (ret.IsCorrect)
                {
                    double value = ret.Result.Value;
                    Selbera.Domain.Unit unit = ret.Result.Unit;
                    // The device's unit is carried over through its text form. A failed read gives
                    // Pressure.Empty.
                    return new Pressure(value, unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        MetrologyBase.MeasureValue.PressureControllerMeasureValue IPressureController.GetPressureControllerLiveData()
        {
              lock (_lock)
            {
                // Test mode returns random target and current values between 0 and 1 MPa, rounded
                // to three decimals and marked stable in control mode. The generator is seeded
                // from the current millisecond.
                if (SystemTestDevice.IsTestMode)
                {
                    Random random = new Random(DateTime.Now.Millisecond);
                    return new MetrologyBase.MeasureValue.PressureControllerMeasureValue(new Pressure(Math.Round(random.NextDouble(), 3), "MPa"),
                                                                     new Pressure(Math.Round(random.NextDouble(), 3), "MPa"),
                                                                     null,
                                                                    null,
                                                                     true,
                                                                     MetrologyBase.MeasureValue.PressureControlMode.CONTROL,
                                                                     false,
                                                                     false);
                }
                // These defaults are returned when the read fails: empty pressures, no electrical
                // or switch values, not stable, and UNKOWN mode.
                MetrologyBase.MeasureValue.PressureControllerMeasureValue ret = new MetrologyBase.MeasureValue.PressureControllerMeasureValue(Pressure.Empty, Pressure.Empty, null,
                                                                    null,
                                                               false, MetrologyBase.MeasureValue.PressureControlMode.UNKOWN, false, false);

                iResponse<PressureControllerData_AllData> data = _DeviceCommInstance.GetPressureControllerData_AllData();
                if (data.IsCorrect)
                {
                    ret.TargetPressure = new Pressure(data.Result.TargetPressure.Value, data.Result.TargetPressure.Unit.ToString());
                    ret.CurrentPressure = new Pressure(data.Result.CurrentPressure.Value, data.Result.CurrentPressure.Unit.ToString());
                    // The electrical value is built from the device's value and unit text. The
                    // switch value is a new empty object, not the _SwitchValue history that
                    // multimeter reads keep.
                    ret.CurrentElectricalValue = PhysicalQuantity.CreateRightInstance(data.Result.ElectricalValue, data.Result.ElectricalUnit);
                    ret.CurrentSwitchValue = new MetrologyBase.Electricity.SwitchValue();
                    ret.StableState = data.Result.StableState == PressureStableState.STABLED;
                    // Only the four listed device modes are mapped. Any other device mode leaves
                    // ControlMode at UNKOWN.
                    if (data.Result.ControlMode == PressureControlMode.CONTROL)
                        ret.ControlMode = MetrologyBase.MeasureValue.PressureControlMode.CONTROL;
                    else if (data.Result.ControlMode == PressureControlMode.MEASURE)
                        ret.ControlMode = MetrologyBase.MeasureValue.PressureControlMode.MEASURE;
                    else if (data.Result.ControlMode == PressureControlMode.VENT)
                        ret.ControlMode = MetrologyBase.MeasureValue.PressureControlMode.VENT;
                    else if (data.Result.ControlMode == PressureControlMode.ZERO)
                        ret.ControlMode = MetrologyBase.MeasureValue.PressureControlMode.ZERO;
                    ret.IsFault = data.Result.IsError;
                    ret.RangeChangingState = false;
                }

                return ret;
            }
        }

        string IPressureController.GetPressureControllerUnit()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Unit> ret = _DeviceCommInstance.GetPressureUnit();

                if (ret.IsCorrect)
                {
                    Selbera.Domain.Unit unit = ret.Result;
                    return unit.ToString();
                }
                return string.Empty;
            }
        }

        PressureModuleInfo IPressureController.GetExtenalPressureModuleInfo()
        {
            return null;
        }

        PressureModuleInfo IPressureController.GetExtenalPressureStandardDeviceInfo()
        {
            lock (_lock)
            {
                try
                {
                    PressureModuleInfo info = new PressureModuleInfo();

                    // Type, serial number and range are read with three separate commands. Any
                    // exception while reading or converting them returns null, so a failure part
                    // way through never produces a half-filled object.
                    info.Name = _DeviceCommInstance.GetStandardDeviceType().Result;
                    info.SerialNumber = _DeviceCommInstance.GetStandardDeviceNumber().Result;
                    Selbera.Domain.Mechanics.PressureRange range = _DeviceCommInstance.GetStandardDevicePressureRange().Result;
                    info.Range = new PressureRange(range.LowerValue, range.UpperValue, range.Unit.ToString());

                    return info;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        T IPressureController.GetPressureRate<T>()
        {
            lock (_lock)
            {
                return default(T);
            }
        }

        #endregion

        #region IPressureGauge Members

        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {

        }

        Pressure IPressureGauge.GetPressure()
        {
            lock (_lock)
            {
                // Besides gauge callers, GetMeasureValue_Switch calls this to stamp each switch
                // transition with the pressure at that moment.
                iResponse<Selbera.Domain.Mechanics.Pressure> ret = _DeviceCommInstance.GetPressure();
                if (ret.IsCorrect)
                {
                    double value = ret.Result.Value;
                    Selbera.Domain.Unit unit = ret.Result.Unit;
                    return new Pressure(value, unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (_lock)
            {
                // Reads the same device range as ControllerRanges but without caching, and returns
                // Empty rather than null on failure.
                iResponse<Selbera.Domain.Mechanics.PressureRange> ret = _DeviceCommInstance.GetPressureRange();
                if (ret.IsCorrect)
                {
                    double lValue = ret.Result.LowerValue;
                    double rValue = ret.Result.UpperValue;
                    Selbera.Domain.Unit unit = ret.Result.Unit;
                    return new PressureRange(lValue, rValue, unit.ToString());
                }
                return PressureRange.Empty;
            }
        }

        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (_lock)
            {
                // Unlike SetPressureControllerUnit, this leaves the cached controller and
                // set-point ranges in place.
                iResponse ret = _DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                if (ret.IsCorrect)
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
                iResponse ret = _DeviceCommInstance.PressureZero();
                if (ret.IsCorrect)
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

        #endregion

        #region IMultimeter Members

        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get
            {
                return _PresentMeasuringGear;
            }
        }

        public List<MeasuringGearBase> SupportMeasureingGearList
        {
            get
            {
                return _SupportMeasureingGearList;
            }
        }

        public bool SetMeasureGear(MeasuringGearBase gear)
        {
            // Forwards with a four-wire default, which matters only to resistance gears.
            return (this as IMultimeter).SetMeasureGear(gear, RTDWireType.Wire4);
        }

        public bool SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
        {
            // Dispatches on the gear's runtime type. A gear of any other type returns false and
            // leaves _PresentMeasuringGear unchanged.
            bool result = false;

            if (gear is CurrentMeasuringGear)
            {
                result = ChangeToMeasure_A(gear);
            }
            else if (gear is VoltageMeasuringGear)
            {
                result = ChangeToMeasure_V(gear);
            }
            else if (gear is ResistanceMeasuringGear)
            {
                result = ChangeToMeasure_OHM(gear, wire);
            }
            else if (gear is SwitchMeasuringGear)
            {
                result = ChangeToMeasure_Switch(gear);
            }

            return result;
        }

        PhysicalQuantity IMultimeter.GetMeasurementValue()
        {
            lock (_lock)
            {
                // Current, resistance and voltage all end in the same device read,
                // GetMeasureValueInner, which returns whatever the device is currently measuring.
                // A switch gear or any unlisted gear gives PhysicalQuantity.Empty; switch state is
                // read through GetSwitchValue instead.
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
                // Returns null unless a switch gear is selected.
                if (_PresentMeasuringGear is SwitchMeasuringGear)
                {
                   return GetMeasureValue_Switch();
                }

                return null;
            }
        }

        bool IMultimeter.ClearSwitchStatus ()
        {
            lock (_lock)
            {
                // The first call creates a new history object. Later calls clear the status of the
                // existing object in place, and the object is kept.
                if (_SwitchValue == null)
                    _SwitchValue = new SwitchValue();
                else
                    _SwitchValue.ClearStatus();
                return true;
            }
        }

        bool IFieldbusTransmitter.ConnectTransmitter(int transmitterTypeID, bool reConnect, CancellationTokenSource cancellationTokenSource)
        {
            lock (_lock)
            {
                bool ret = false;
                // Type 10030010 needs no setup and is reported connected at once. Any ID other
                // than the two handled here gives false.
                switch (transmitterTypeID)
                {
                    case 10030010:
                        ret = true;

                        break;
                    case 10030020:
                        {
                            // First tries to switch the HART function directly. If that fails, it
                            // turns on the 24 V supply and selects HART measurement. It then
                            // retries the switch up to 10 times with a 200 ms wait before each
                            // try, about 2 seconds in all, and returns true on the first success.
                            iResponse fRet = _DeviceCommInstance.SetHartFunctionItem(HartFunctionItem.HART);
                            if (fRet.IsCorrect)
                            {
                                ret = true;
                            }
                            else
                            {
                                iResponse fPowerRet = _DeviceCommInstance.Open24V();
                                if (fPowerRet.IsCorrect)
                                {
                                    iResponse fMeaRet = _DeviceCommInstance.SetMeasureItem(MeasureItem.HART);
                                    if (fMeaRet.IsCorrect)
                                    {
                                        int connectCount = 0;
                                        do
                                        {
                                            connectCount += 1;
                                            Thread.Sleep(200);
                                            fRet = _DeviceCommInstance.SetHartFunctionItem(HartFunctionItem.HART);
                                            if (fRet.IsCorrect)
                                            {
                                                ret = true;
                                                break;
                                            }
                                        } while (connectCount < 10);
                                    }
                                }
                            }
                        }
                        break;
                }

                return ret;
            }
        }

        bool IFieldbusTransmitter.IsTransmitterOnline(int transmitterTypeID)
        {
            lock (_lock)
            {
                bool ret = false;
                switch (transmitterTypeID)
                {
                    case 10030010:
                        ret = true;
                        break;
                    case 10030020:
                        {
                            // For 10030020, the online check is a successful HART function switch.
                            // Unlike ConnectTransmitter, it does not power or reconfigure the
                            // device.
                            iResponse fRet = _DeviceCommInstance.SetHartFunctionItem(HartFunctionItem.HART);
                            if (fRet.IsCorrect)
                            {
                                ret = true;
                            }
                        }
                        break;
                }

                return ret;
            }
        }

        PhysicalQuantity IHARTTransmitter.GetHARTProcessValue(int hartProcessTypeID)
        {
            lock (_lock)
            {
                // The first read only gates the call; its value is not used. PV selects the HART
                // function item and AO selects mA; each then re-reads and reports the transmitter
                // value and unit. Any other process ID returns Empty.
                iResponse<HartFunctionValue> fRet = _DeviceCommInstance.GetHartFunctionValue();
                if (fRet.IsCorrect)
                {
                    if (hartProcessTypeID == HART.PV.ID)
                    {
                        iResponse sRet = _DeviceCommInstance.SetHartFunctionItem(HartFunctionItem.HART);
                        if (sRet.IsCorrect)
                        {
                            fRet = _DeviceCommInstance.GetHartFunctionValue();
                            // A failed second read or an unknown process ID falls through to
                            // Empty.
                            if (fRet.IsCorrect)
                                return PhysicalQuantity.CreateRightInstance(fRet.Result.Transmitter.Value, fRet.Result.Transmitter.Unit);
                        }
                    }else if(hartProcessTypeID == HART.AO.ID)
                    {
                        iResponse sRet = _DeviceCommInstance.SetHartFunctionItem(HartFunctionItem.mA);
                        if (sRet.IsCorrect)
                        {
                            fRet = _DeviceCommInstance.GetHartFunctionValue();
                            if (fRet.IsCorrect)
                                return PhysicalQuantity.CreateRightInstance(fRet.Result.Transmitter.Value, fRet.Result.Transmitter.Unit);
                        }
                    }
                }

                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// Parameter and display requests are accepted and reported as successful without sending
        /// anything to the device.
        /// </summary>
        bool IHARTTransmitter.SetHARTParameter(string parameterID, string parameterValue)
        {
            lock (_lock)
            {
                return true;
            }
        }

        bool IHARTTransmitter.SetHartProcessDisplay(HartProcessItem item)
        {
            lock (_lock)
            {
                return true;
            }
        }

        TransmitterDeviceInfo IFieldbusTransmitter.GetTransmitterDeviceInfo(int transmitterTypeID)
        {
            lock (_lock)
            {
                return null;
            }
        }

        bool IFieldbusTransmitter.DisconnectTransmitter(int transmitterTypeID)
        {
            return true;
        }

        bool ITapper.SwitchTapper(string tapperID)
        {
            // Refuses every tapper ID.
            return false;
        }
        bool ITapper.Tap(int tapCount, double eachTapSecond)
        {
            if (_DeviceCommInstance == null)
                return false;
            // Each tap is one pulse of the 24 V output: open, hold for eachTapSecond, close, then
            // DispatcherSleeper.Sleep(1) before the next pulse. Example: tapCount 3 with 0.5 gives
            // three pulses. A tapCount of zero or less sends nothing and still returns true.
            for (int i = 0; i < tapCount; i++)
            {
                _DeviceCommInstance.Set24VState(Power24VState.Open);
                DispatcherSleeper.Sleep(eachTapSecond);
                _DeviceCommInstance.Set24VState(Power24VState.Close);
                DispatcherSleeper.Sleep(1);
            }

            return true;
        }

        bool ITapper.StopTap()
        {
            if (_DeviceCommInstance == null)
                return false;
            // Forces the 24 V output closed, ending a pulse that is in progress.
            _DeviceCommInstance.Set24VState(Power24VState.Close);
            DispatcherSleeper.Sleep(1);

            return true;
        }

        List<TappingMode> _SupportTapingMode = new List<TappingMode>()
        {
            TappingMode.PrimaryTapMode,

        };
        List<TappingMode> ITapper.SupportTapingModeList
        {
            get
            {
                return this._SupportTapingMode;
            }
        }

        TappingMode _CurrentTapingMode = TappingMode.PrimaryTapMode;
        TappingMode ITapper.CurrentTapingMode
        {
            get
            {
                return this._CurrentTapingMode;
            }
            set
            {
                // Unsupported modes are ignored without an error. PrimaryTapMode is the only
                // supported mode, so the value never changes.
                if (this._SupportTapingMode.Contains(value))
                    this._CurrentTapingMode = value;
            }
        }
        #endregion

        #region IStepPressureController

        /// <summary>
        /// Fixed step limits. _StepValue holds the last value the device accepted and starts at 300
        /// before any SetStepValue call.
        /// </summary>
        private double _MaxStepValue = 10000;
        private double _MinStepValue = 10;
        private double _StepValue = 300;
        double IStepPressureController.MaxStepValue
        {
            get
            {
                return this._MaxStepValue;
            }
        }

        double IStepPressureController.MinStepValue
        {
            get
            {
                return this._MinStepValue;
            }
        }

        double IStepPressureController.StepValue
        {
            get
            {
                return this._StepValue;
            }
        }

        public int VentWaitSeconds { get { return -1;} }

        bool IStepPressureController.SetStepValue(double stepValue)
        {
            // The step is clamped before it is sent: 20000 becomes 10000, 5 becomes 10, and 300 is
            // unchanged. The clamped value is cached only if the device accepts it.
            if (stepValue > this._MaxStepValue)
            {
                stepValue = this._MaxStepValue;
            }
            if (stepValue < this._MinStepValue)
            {
                stepValue = this._MinStepValue;
            }

            lock (_lock)
            {
                iResponse ret = this._DeviceCommInstance.SetStepValue(stepValue);
                if (ret.IsCorrect)
                {
                    this._StepValue = stepValue;
                    return true;
                }
                return false;
            }
        }

        bool IStepPressureController.StepAddPressure(out Cal2.Device.Base.Exceptions.StepPressureControlException errorInfo)
        {
            lock (_lock)
            {
                // errorInfo is null on success. On failure it holds the device error code
                // translated by BigSmallPistonErrorCodeToStepPressureControlException.
                errorInfo = null;
                iResponse ret = this._DeviceCommInstance.StepAddPressure();
                if (ret.IsCorrect)
                {
                    return true;
                }

                errorInfo = this.BigSmallPistonErrorCodeToStepPressureControlException(ret.ErrorCode);

                return false;
            }
        }

        bool IStepPressureController.StepLessPressure(out Cal2.Device.Base.Exceptions.StepPressureControlException errorInfo)
        {
            lock (_lock)
            {
                errorInfo = null;
                iResponse ret = this._DeviceCommInstance.StepLessPressure();
                if (ret.IsCorrect)
                {
                    return true;
                }

                errorInfo =this.BigSmallPistonErrorCodeToStepPressureControlException(ret.ErrorCode);               

                return false;
            }
        }

        /// <summary>
        /// Maps inching error codes to an exception that carries localized text and an InchingInfo.
        /// OverrunMax and OverrunMin map to the big piston, and PistonAtMax and PistonAtMin map to
        /// the small piston. A code that matches no branch keeps PISTON_INVALID, the same
        /// InchingInfo as None, but with a null message.
        /// </summary>
        private Cal2.Device.Base.Exceptions.StepPressureControlException BigSmallPistonErrorCodeToStepPressureControlException(iErrorCode errorCode)
        {
            string desc = null;
            InchingInfo info = InchingInfo.PISTON_INVALID; 
            if (errorCode == Selbera.Comm.Device.ValsaRel.Data.InchingErrorCode.CannotInching)
            {
                desc = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INCHINGERROR_CANNOTINCHING");
                info = InchingInfo.CANNOT_INCHING;
            }
            else if (errorCode == Selbera.Comm.Device.ValsaRel.Data.InchingErrorCode.OverrunMaxPressure)
            {
                desc = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INCHINGERROR_BIGPISTONMAX");
                info = InchingInfo.BIG_PISTON_OVERRUN_UPPER;
            }
            else if (errorCode == Selbera.Comm.Device.ValsaRel.Data.InchingErrorCode.OverrunMinPressure)
            {
                desc = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INCHINGERROR_BIGPISTONMIN");
                info = InchingInfo.BIG_PISTON_OVERRUN_LOWER;
            }
            else if (errorCode == Selbera.Comm.Device.ValsaRel.Data.InchingErrorCode.PistonAtMaxPressure)
            {
                desc = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INCHINGERROR_SMALLPISTONMAX");
                info = InchingInfo.SMALL_PISTON_OVERRUN_UPPER;
            }
            else if (errorCode == Selbera.Comm.Device.ValsaRel.Data.InchingErrorCode.PistonAtMinPressure)
            {
                desc = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INCHINGERROR_SMALLPISTONMIN");
                info = InchingInfo.SMALL_PISTON_OVERRUN_LOWER;
            }
            else if (errorCode == Selbera.Comm.Device.ValsaRel.Data.InchingErrorCode.Err)
            {
                desc = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INCHINGERROR_ERR");
                info = InchingInfo.INCHING_ERROR;
            }
            else if (errorCode == Selbera.Comm.Device.ValsaRel.Data.InchingErrorCode.None)
            {
                desc = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INCHINGERROR_NONE");
                info = InchingInfo.PISTON_INVALID;
            }

            var e = new Cal2.Device.Base.Exceptions.StepPressureControlException(desc);
            e.InchingInfo = info;
            return e;
        }
        #endregion

        #region I24VPower
        bool I24VPower.Open24V(bool open)
        {
            // true opens the 24 V output and false closes it. Only the command's success is
            // reported.
            iResponse ret = this._DeviceCommInstance.Set24VState(open ? Power24VState.Open : Power24VState.Close);
            if(ret.IsCorrect)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            // Range information for this device is shown through the pressure gauge interface.
            get { return typeof(IPressureGauge); }
        }


        string IPressureSource.WorkMedium
        {
            get { return WorkMediumHelper.Oil; }
        }


        #region proteced

        private PhysicalQuantity GetMeasureValueInner()
        {
            lock (_lock)
            {
                // Shared read for voltage, current and resistance. A failed read gives a NaN
                // quantity built with an empty unit string, not PhysicalQuantity.Empty.
                iResponse<ValueAndUnit> ret = _DeviceCommInstance.GetMeasureValue();
                if (ret.IsCorrect)
                {
                    return PhysicalQuantity.CreateRightInstance(ret.Result.Value, ret.Result.Unit);
                }
                return PhysicalQuantity.CreateRightInstance(double.NaN, string.Empty);
            }
        }

        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            // In test mode the call reports success without touching the device or changing
            // _PresentMeasuringGear.
            if (SystemTestDevice.IsTestMode)
                return true;

            lock (_lock)
            {
                MeasureItem measureItem = MeasureItem.Off;
                if (gear is VoltageMeasuringGear)
                {
                    // Any voltage gear selects DC millivolt measurement, whatever its range. The
                    // present gear is updated only after the device accepts the change.
                    measureItem = MeasureItem.DC_mV;
                }
                else
                    return false;

                iResponse ret = _DeviceCommInstance.SetMeasureItem(measureItem);

                if (ret.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }

                return false;
            }
        }

        protected override PhysicalQuantity GetMeasureValue_V()
        {
            return GetMeasureValueInner();
        }

        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType)
        {
            if (SystemTestDevice.IsTestMode)
                return true;

            lock (_lock)
            {
                // Outside test mode, resistance can never be selected. The call returns false and
                // the present gear stays unchanged.
                return false;
            }
        }

        protected override PhysicalQuantity GetMeasureValue_OHM()
        {
            return GetMeasureValueInner();
        }

        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            if (SystemTestDevice.IsTestMode)
                return true;

            lock (_lock)
            {
                MeasureItem measureItem = MeasureItem.Off;
                // Any current gear selects DC milliamp measurement, whatever its range.
                if (gear is CurrentMeasuringGear)
                    measureItem = MeasureItem.DC_mA;
                else
                    return false;

                iResponse ret = _DeviceCommInstance.SetMeasureItem(measureItem);

                if (ret.IsCorrect)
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
            if (SystemTestDevice.IsTestMode)
                return true;

            lock (_lock)
            {
                MeasureItem measureItem = MeasureItem.Off;
                // Any switch gear selects switch measurement. The present gear is updated only
                // after the device accepts the change.
                if (gear is SwitchMeasuringGear)
                    measureItem = MeasureItem.Switch;
                else
                    return false;

                iResponse ret = _DeviceCommInstance.SetMeasureItem(measureItem);

                if (ret.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }

                return false;
            }
        }

        protected override SwitchValue GetMeasureValue_Switch()
        {
            lock (_lock)
            {
                // Reads the contact state and updates the _SwitchValue history. Status2 and
                // ActionPressure2 hold the latest recorded state and its pressure; Status1 and
                // ActionPressure1 hold the previous ones. Example: a first Open read at p0 sets
                // both slots On at p0. A later Close read at p1 gives On at p0 and Off at p1.
                // Further Close reads change only CurrentStatus. A failed read returns null and
                // leaves the history unchanged.
                iResponse<Selbera.Comm.Data.Common.OpenCloseState> ret = _DeviceCommInstance.GetMeasureValue_Switch();

                if (ret.IsCorrect)
                {
                    if (_SwitchValue == null)
                        _SwitchValue = new SwitchValue();

                    // A raw state of -1 returns null before any status is changed, although the
                    // history object may already have been created above.
                    if ((int)ret.Result == -1)
                        return null;

                    SwitchStatus thisStatus = ret.Result == Selbera.Comm.Data.Common.OpenCloseState.Open ? SwitchStatus.On : SwitchStatus.Off;

                    if (_SwitchValue.Status2 == SwitchStatus.Unknown)
                    {
                        _SwitchValue.Status1 = _SwitchValue.Status2 = thisStatus;
                        // Each recorded transition costs one pressure command, sent through the
                        // gauge interface while _lock is re-entered.
                        _SwitchValue.ActionPressure1 = _SwitchValue.ActionPressure2 = (ISolutionDeviceInterface as IPressureGauge).GetPressure();
                    }
                    else if (thisStatus != _SwitchValue.Status2)
                    {
                        _SwitchValue.Status1 = _SwitchValue.Status2;
                        _SwitchValue.ActionPressure1 = _SwitchValue.ActionPressure2;
                        _SwitchValue.Status2 = thisStatus;
                        _SwitchValue.ActionPressure2 = (ISolutionDeviceInterface as IPressureGauge).GetPressure();
                    }
                    _SwitchValue.CurrentStatus = thisStatus;

                    return _SwitchValue;
                }
                return null;
            }
        }
        #endregion
    }
}
