/*
 * Drives one pressure calibrator over a serial or network link through a single MPC communication
 * object. It presents the calibrator to the calibration framework as a pressure controller, gauge,
 * source, fast reader, module switcher and digital barometer. Every device exchange goes through
 * _DeviceCommInstance, which IDevice.Open creates from the CommSettings built by
 * InitializeCommunication, so both must run before any query. Most members hold _lock for the
 * whole request, so the polling thread from StartPostbackData and callers on other threads do not
 * interleave commands. Controller ranges, the set-point range and the rated range are cached
 * lazily. InitializeDevice resets the caches, sets the pressure type, reads the device model and,
 * on P6230_6230, switches between the high and low range modules to cover the UUT range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Device.Base;
using Selbera.Comm;
using Selbera;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Selbera.Comm.Devices;
using Selbera.Comm.Data.MPC;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using System.Collections.ObjectModel;
using Selbera.Comm.Core;
using Cal2.MetrologyBase.Electricity;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Selbera.Comm.Data.Common;

namespace Cal2.Device.P02821
{
    using System.Net;
    using System.Threading;
    using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;

    /// <summary>
    /// Every capability interface is implemented explicitly, so callers reach a member only through
    /// the interface. Inside the class the code does the same through casts such as (this as
    /// IPressureController) or through the ISolutionDeviceInterface field.
    /// IsUpdateExternalPressureModuleInfo and VentWaitSeconds are the public members outside that
    /// pattern.
    /// </summary>
    [ConfigurableDevice("3000")]
    public class P02821S : MultimeterBase, IPressureSource, ISolutionDevice, IDevice, IDisposable, IPressureController, IPressureGauge, IFastReadingPressure, IAutoApplyExternalPressureModuleForMeasure, IGetInnerPressureModuleInfo, ISwitchPressureModule, IMeasuringCapability, IPressureBlowdown, IDigitalBarometer
    {
        /// <summary>
        /// Holds this same object typed as ISolutionDevice, set in the constructor. It lets the
        /// class read its own explicitly implemented members such as CommSettings, Enabled,
        /// IsASyncReceived and DeviceInfo.
        /// </summary>
        ISolutionDevice ISolutionDeviceInterface;
        List<ISolutionDevice> _ISubDevices;
        ISolutionDevice _HostDevice;
        /// <summary>
        /// Subscribers added through the OnInstrumentComm event; the polling thread raises it after
        /// each pressure reading.
        /// </summary>
        DeviceDataReceivedHandler _OnInstrumentComm;
        /// <summary>
        /// Polling thread created by StartPostbackData. It is null while no polling runs, and
        /// StopDataRecieve and Dispose set it back to null.
        /// </summary>
        Thread SyncDataUploadThread;
        /// <summary>
        /// The single communication object for the device. It stays null until IDevice.Open
        /// constructs it, and the members that query the device dereference it without a null
        /// check, so Open must come first.
        /// </summary>
        MPC _DeviceCommInstance = null;
        /// <summary>
        /// Settings built by InitializeCommunication and read by IDevice.Open when it creates the
        /// communication object.
        /// </summary>
        CommSettings _CommSettings;
        /// <summary>
        /// True between RegisterAsyncReceivedHandler and UnRegisiterAsyncReceivedHandler. While it
        /// is set, StartPostbackData and StopDataRecieve do nothing.
        /// </summary>
        bool _IsASyncReceived;
        /// <summary>
        /// Checked by CommInstance_DataReceived so that a message arriving while an earlier one is
        /// flagged as in progress is skipped.
        /// </summary>
        bool _IsHandlingAsyncMessage;

        PressureChannelType _PressureChannelType = PressureChannelType.Invalid;

        /// <summary>
        /// Unit into which GetPressureControllerLiveData converts the target and current pressure.
        /// InitializeDevice overwrites it with the UUT range unit when one is given.
        /// SetPressureControllerUnit fills it only while it is still empty, so an earlier value is
        /// kept.
        /// </summary>
        string uutPressureUnitStr = string.Empty;

        /// <summary>
        /// Starts as a default config, which the constructor replaces with the one loaded under
        /// "P02821". InitializeCommunication may replace it again with a caller-supplied config.
        /// </summary>
        SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// Serializes request/response exchanges with the device. Most members that talk to the
        /// device hold it for the whole request, so the polling thread and callers do not mix their
        /// commands on the link.
        /// </summary>
        object _lock = new object();

        string MemoryStr = string.Empty;

        /// <summary>
        /// WaitChangeRange reads ChangeRangeScanNumber and ChangeRangeScanInterval from this object
        /// to pace range-change polling.
        /// </summary>
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("P02821");
        public P02821S()
        {
            // Captured first so the explicit-interface helpers that go through this field work
            // from the very first call.
            ISolutionDeviceInterface = this;
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("P02821");
        }

        #region ISolutionDevice 成员

        string ISolutionDevice.DeviceID
        {
            get { return "P02821S"; }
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
        /// Device model read by InitializeDevice, or lazily by GetExtenalPressureModuleInfo. While
        /// it is not P6230_6230, ControllerRanges uses a single range query instead of the high/low
        /// module pair.
        /// </summary>
        DeviceModel _DeviceModel = DeviceModel.Unknown;
        /// <summary>
        /// Reports the connection as correct only when the model query succeeds and returns one of
        /// the three IDRDMS_ values listed. Any other model, or a failed query, gives false.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                var ret = _DeviceCommInstance.GetDeviceModel();
                if (ret.IsCorrect)
                {
                    if (ret.Result == DeviceModel.IDRDMS_NO_INSIDE_MODULE ||
                        ret.Result == DeviceModel.IDRDMS_INVALID_SN ||
                        ret.Result == DeviceModel.IDRDMS_INCOMPATIBLE_SN)
                        //20211130 针对IDRDMS系列依据返回的机型确定连线是否正确
                        return true;
                    else
                        return false;
                }
                else
                {
                    return false;
                }
            }
        }

        DeviceInfoBase ISolutionDevice.DeviceInfo { get { return _DeviceInfo; } set { _DeviceInfo = value; } }
        /// <summary>
        /// No device-side error tracking is done: HasError is always false.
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
        /// GetDeviceCode, GetDeviceType and GetDeviceVersion each return the device's string on
        /// success and an empty string when the exchange fails, so a failure looks the same as a
        /// blank answer.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                var ret = this._DeviceCommInstance.GetCode();
                if (ret.IsCorrect)
                {
                    return ret.Result;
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
                var ret = _DeviceCommInstance.GetDevType();
                if (ret.IsCorrect)
                {
                    return ret.Result;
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
                var ret = _DeviceCommInstance.GetVersion();
                if (ret.IsCorrect)
                {
                    return ret.Result;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Range cache. Slot 0 holds the high-pressure module range, or the only range on models
        /// other than P6230_6230. Slot 1 holds the low-pressure module range on P6230_6230. A null
        /// slot means not yet read, and the ControllerRanges getter fills it.
        /// </summary>
        PressureRange[] _ControllerRanges = new PressureRange[2];
        /// <summary>
        /// Does device preparation only when the argument asks for IPressureController; every other
        /// request returns true with no device traffic. The steps run in a fixed order: clear the
        /// range caches, return the screen to its main form, pick the display panel, set the
        /// pressure type, record the UUT unit, read the model and, on P6230_6230, select the range
        /// module. A failure to set the type or read the model is logged and returns false.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {


            if (argument.ContainInterface(typeof(IPressureController)))
            {
                // 20210923 上下限拿到初试化后才取
                _ControllerRanges = new PressureRange[2];
                _SetPointRange = null;
                //设置屏幕界面正常
                var rcm = _DeviceCommInstance.SetDeviceGoBackToMainForm_Supported();
                // The main-form command is sent only when the device answers that it supports it.
                // An unsupported answer or a failed query skips the command silently.
                if (rcm.IsCorrect && rcm.Result)
                {
                    _DeviceCommInstance.SetDeviceGoBackToMainForm_ACal();
                }
                //设置界面显示默认模式2，L2300只支持界面设置为单一模式
                if (argument.UUTType != null)
                {
                    // Transmitters, sensors, electric-contact dial gauges and switches get the
                    // target panel, and any other UUT type gets the cycle panel. With no UUT type
                    // the panel is left as it is.
                    if (argument.UUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER ||
                        argument.UUTType.UUTTypeID == UUTTypeConstant.P_SENSOR ||
                        argument.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE ||
                        argument.UUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES)
                    {
                        _DeviceCommInstance.SetDisplayPanel_ACal(DisplayPanel.TargetPanel);
                    }
                    else
                    {
                        _DeviceCommInstance.SetDisplayPanel_ACal(DisplayPanel.CyclePanel);
                    }
                }
                //只要设置A、G则切换压力类型，压力类型影响控制点以及量程配置，压力类型设置需要放在限制压力语句之前
                var pressureType = PressureSensorType.G;
                // Only A selects absolute. G, D or any other requested type falls back to gauge,
                // so this path never sets differential.
                if (argument.PressureType == PressureSensorType.A)
                    pressureType = PressureSensorType.A;
                // SetPressureType also clears _ControllerRanges and _SetPointRange, so the ranges
                // read further down reflect the new type.
                if (!(this as IPressureController).SetPressureType(pressureType))
                {
                    Cal2Logger.Instance.Info(
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"),
                                      "SetPressureType()"));
                    return false;
                }

                //优先使用传入的压力单位
                if (argument.UUTPressureRange != null && argument.UUTPressureRange.Unit != null && argument.UUTPressureRange.Unit != Unit.Empty)
                    uutPressureUnitStr = argument.UUTPressureRange.Unit.ToString();

                


                //根据压力校准范围进行量程切换，当校准压力在控制量程时不进行量程切换
                var ret = _DeviceCommInstance.GetDeviceModel();
                if (!ret.IsCorrect)
                {
                    Cal2Logger.Instance.Info(
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"),
                                      "GetDeviceModel()" + "\r\n" + ret.GetContent()));
                    return false;
                }
                // Stored before ControllerRanges is read, because that getter chooses between the
                // high/low module queries and the single range query by this value.
                _DeviceModel = ret.Result;
                // Models other than P6230_6230 need no range switching and finish successfully
                // here.
                if (_DeviceModel != DeviceModel.P6230_6230)
                {
                    return true;
                }
                else
                {
                    PressureRange[] oRangeList = (this as IPressureController).ControllerRanges;
                    // The low-pressure module in slot 1 is tried first. Whenever its
                    // IsOverrideRange accepts the UUT range, LPM is chosen even if slot 0 would
                    // accept it too. HPM is used only when slot 1 is missing or rejects the range.
                    if (oRangeList[1] != null && oRangeList[1].IsOverrideRange(argument.UUTPressureRange))
                    {
                        if (!ChangeRange(PressureRangeState.LPM))
                            return false;
                        else
                            return true;
                    }
                    else if (oRangeList[0] != null && oRangeList[0].IsOverrideRange(argument.UUTPressureRange))
                    {
                        if (!ChangeRange(PressureRangeState.HPM))
                            return false;
                        else
                            return true;
                    }
                    else
                    {
                        // Neither module accepts the UUT range. Each available module range is
                        // appended after a space to the logged message, and initialization fails.
                        string rangestr = "";
                        if (oRangeList[0] != null)
                            rangestr += " " + oRangeList[0].ToString();
                        if (oRangeList[1] != null)
                            rangestr += " " + oRangeList[1].ToString();
                        Cal2Logger.Instance.Info(
                            string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_EXCEEDEDRANGE"), rangestr, argument.UUTPressureRange.ToString()));
                        return false;
                    }
                }
            }
            
            return true;
        }

        /// <summary>
        /// isLock true sends a Close keyboard state and false sends Open; the result only says
        /// whether the exchange succeeded.
        /// </summary>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                var ret = this._DeviceCommInstance.SetKeyboardState_ACal(isLock ? OpenCloseState.Close : OpenCloseState.Open);
                if (ret.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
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
                var ret = this._DeviceCommInstance.Reset();
                if (ret.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Always 3; no device query is involved.
        /// </summary>
        public int VentWaitSeconds => 3;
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
        /// Polling period in milliseconds for the thread started by StartPostbackData, passed to
        /// Thread.Sleep. The thread reads the field on every pass, so a new value applies from the
        /// next sleep.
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
        /// Does nothing while asynchronous receiving is registered, and starts at most one polling
        /// thread. A second call while SyncDataUploadThread is set returns without change.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
                if ((this as IDevice).IsASyncReceived)
                    return;

                if (SyncDataUploadThread == null)
                {
                    // The loop has no exit of its own. It stops through StopDataRecieve or
                    // Dispose, or with the process because it is a background thread. Each pass
                    // sleeps first, so the first reading arrives about one interval after the
                    // start, for example 300 ms by default.
                    SyncDataUploadThread = new Thread(new ThreadStart(() =>
                        {
                            while (true)
                            {
                                Thread.Sleep(_SyncReceiveInterval);
                                // GetPressure takes _lock itself, so each poll waits behind any
                                // command a caller is sending at that moment.
                                var ret = (this as IPressureGauge).GetPressure();
                                if (_OnInstrumentComm != null)
                                {
                                    // Each event carries the gauge pressure, even when the read
                                    // has failed.
                                    _OnInstrumentComm(this, new List<MeasureValueBase>() { ret });
                                }
                            }
                        }));
                    SyncDataUploadThread.IsBackground = true;
                    SyncDataUploadThread.Start();
                }
            }
        }
        /// <summary>
        /// Mirrors StartPostbackData. The call is ignored while asynchronous receiving is
        /// registered; otherwise it aborts the polling thread and clears the field so
        /// StartPostbackData can start a new one.
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
                if ((this as IDevice).IsASyncReceived)
                    return;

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
        /// Serial port and network are offered; DefaultCommMode picks the serial port.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }
        /// <summary>
        /// Builds CommSettings for IDevice.Open but does not connect. For serial, a caller-supplied
        /// config replaces the stored one. The port name comes from config.SerialPort, while baud
        /// rate, data bits, stop bits and parity come from the stored config. Any other mode leaves
        /// CommSettings as it was.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }

                ISolutionDeviceInterface.CommSettings =
                    new SerialPortCommSettings(config.SerialPort, this._SerialPortConfig.Baudrate,
                                               this._SerialPortConfig.DataBits, this._SerialPortConfig.StopBits,
                                               this._SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException for a malformed address or
                // port, so bad network settings fail here rather than in Open.
                // MaxConnectRetryCount is set to 4 on these settings.
                SocketCommSettings temp = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                temp.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = temp;
            }


        }
        /// <summary>
        /// Narrows the check only when a multimeter is requested for a pressure transmitter that
        /// has a sub-type; then only the three listed sub-type IDs pass. A transmitter without a
        /// sub-type, other UUT types and requests without IMultimeter all pass.
        /// </summary>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            if (args.ContainInterface(typeof(IMultimeter)))
            {
                if (args.UUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER)
                {
                    if (args.SubUUTType != null)
                    {
                        if (args.SubUUTType.UUTTypeID == 10030010 ||
                            args.SubUUTType.UUTTypeID == 10030020 ||
                            args.SubUUTType.UUTTypeID == 10030030)
                        {
                            return true;
                        }

                        return false;
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// 能作为接口调用 这里涉及到部分接口初始化时的权重关系
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Only these four interfaces are claimed. Other interfaces the class implements, such
            // as IDigitalBarometer or IFastReadingPressure, answer false here.
            if (type == typeof(IPressureSource))
                return true;
            else if (type == typeof(IPressureController))
                return true;
            else if (type == typeof(IPressureGauge))
                return true;
            else if (type == typeof(IMultimeter))
                return true;
            return false;
        }

        /// <summary>
        /// 部分关联设备只在所挂载的设备上进行校准证书信息
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            // Exact, case-sensitive match on the single ID "Solvivia"; any other ID gives false.
            if (deviceID.Equals("Solvivia"))
                return true;
            return false;
        }


        #endregion

        #region IDevice 成员

        /// <summary>
        /// The address is fixed at 255 and SupportDeviceAddress is false, so SetDeviceAddress
        /// ignores its argument.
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
        CommSettings IDevice.CommSettings
        {
            get { return _CommSettings; }
            set { _CommSettings = value; }
        }
        /// <summary>
        /// Online and Enabled forward to the communication object, so reading or setting them
        /// before Open has created it throws NullReferenceException.
        /// </summary>
        bool IDevice.Online
        {
            get { return _DeviceCommInstance.Connected; }
        }
        bool IDevice.Enabled
        {
            get { return _DeviceCommInstance.Enabled; }
            set { _DeviceCommInstance.Enabled = value; }
        }
        /// <summary>
        /// Throws MissingCommSettingException when no CommSettings have been set. An existing
        /// connection is closed and a new communication object replaces it, so reopening after the
        /// settings change picks up the new port or address.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            // Only errors inside this block are logged and turned into false. The missing-settings
            // check above throws straight to the caller.
            try
            {
                if (_DeviceCommInstance != null)
                    if (_DeviceCommInstance.Connected)
                        _DeviceCommInstance.Close();
                _DeviceCommInstance = new MPC(ISolutionDeviceInterface.CommSettings);
                _DeviceCommInstance.RetryCount = 2;
                _DeviceCommInstance.WaitInterval = 40;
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
        /// The flag is set before subscribing, so from this point StartPostbackData and
        /// StopDataRecieve have no effect.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }
        /// <summary>
        /// 处理异步接收数据
        /// </summary>
        private void CommInstance_DataReceived()
        {
            // Messages are ignored when the device is disabled, when asynchronous mode is off, or
            // while a previous message is flagged as in progress. The in-progress flag is cleared
            // again in finally whatever happens in between.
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

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Removing a newly created delegate for the same method still detaches the handler
            // added in RegisterAsyncReceivedHandler, because delegate equality compares target and
            // method.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }
        #endregion

        /// <summary>
        /// Stops the polling thread before disposing the underlying channel. It dereferences
        /// _DeviceCommInstance, so it expects Open to have created it.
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

        #region IPressureController
        /// <summary>
        /// Lazily fills the cached array. On P6230_6230, slot 0 comes from the high-pressure module
        /// query and slot 1 from the low-pressure one. On other models slot 0 comes from the
        /// general range query and slot 1 stays null. A failed query leaves its slot null so the
        /// next read retries it. The same array instance is returned, so callers see later fills.
        /// </summary>
        PressureRange[] IPressureController.ControllerRanges
        {
            get
            {
                lock (_lock)
                {
                    if (_DeviceModel == DeviceModel.P6230_6230)
                    {
                        if (_ControllerRanges[0] == null)
                        {
                            var ret = _DeviceCommInstance.GetPressureRange_HPM();
                            if (ret.IsCorrect)
                            {
                                _ControllerRanges[0] = new PressureRange(ret.Result.LowerValue, ret.Result.UpperValue, ret.Result.Unit.ToString());
                            }
                        }

                        if (_ControllerRanges[1] == null)
                        {
                            var ret = _DeviceCommInstance.GetPressureRange_LPM();
                            if (ret.IsCorrect)
                            {
                                _ControllerRanges[1] = new PressureRange(ret.Result.LowerValue, ret.Result.UpperValue, ret.Result.Unit.ToString());
                            }
                        }
                    }
                    else
                    {
                        if (_ControllerRanges[0] == null)
                        {
                            var ret = _DeviceCommInstance.GetPressureRange();
                            if (ret.IsCorrect)
                            {
                                _ControllerRanges[0] = new PressureRange(ret.Result.LowerValue, ret.Result.UpperValue, ret.Result.Unit.ToString());
                            }
                        }
                    }
                    return _ControllerRanges;
                }
            }
        }
        PressureRange _RatedRange = null;
        /// <summary>
        /// Derived from slot 0 of ControllerRanges with the upper bound raised by 5%: a 0..10 MPa
        /// range gives 0..10.5 MPa. A null slot leaves the field null so the next read tries again,
        /// and an empty slot is cached as it is. Once set, the field is not cleared by
        /// SetPressureType or SetPressureControllerUnit, which reset only the other two caches.
        /// </summary>
        PressureRange IPressureController.RatedRange
        {
            get
            {
                if (_RatedRange == null)
                {
                    var oRangeRecords = (this as IPressureController).ControllerRanges;
                    PressureRange uut = null;
                    if (oRangeRecords != null && oRangeRecords.Length > 0)
                        uut = oRangeRecords[0];
                    if (uut != null && (!uut.IsEmpty()))
                        uut = new PressureRange(uut.Down.P, uut.Up.P * 1.05, uut.Unit);

                    _RatedRange = uut;
                }

                return _RatedRange;
            }
        }
        PressureRange _SetPointRange = null;
        /// <summary>
        /// Reads the device's control range once and caches it. A failed read leaves the field
        /// null, which SetTargetPressure reports as SetPointRangeCouldNotAquire.
        /// </summary>
        PressureRange IPressureController.SetPointRange
        {
            get
            {
                lock (_lock)
                {
                    if (_SetPointRange == null)
                    {
                        var ret = _DeviceCommInstance.GetPressureControlRange();
                        if (ret.IsCorrect)
                        {
                            _SetPointRange = new PressureRange(ret.Result.LowerValue, ret.Result.UpperValue, ret.Result.Unit.ToString());
                        }
                    }
                    return _SetPointRange;
                }
            }
        }
        /// <summary>
        /// No limit query is sent; the result is always true.
        /// </summary>
        bool IPressureController.GetSetPointLimitsState()
        {
            lock (_lock)
            {
                return true;
            }
        }
        /// <summary>
        /// Always an empty array, so the forbidden-band loop in SetTargetPressure never finds a
        /// match.
        /// </summary>
        PressureRange[] IPressureController.InvalidRange
        {
            get
            {
                return new PressureRange[] { };
            }
        }
        /// <summary>
        /// Control mode is reported only when the device answers QUIT_SHUNT. SHUNT (what
        /// SetMeasureMode sets), VENT, any other mode and a failed read all give false.
        /// </summary>
        bool IPressureController.IsControlMode()
        {
            lock (_lock)
            {
                var ret = this._DeviceCommInstance.GetPressureControlMode();
                if (ret.IsCorrect)
                {
                    return ret.Result == Selbera.Comm.Data.Common.PressureControlMode.QUIT_SHUNT ? true : false;
                }
                else
                {
                    return false;
                }
            }
        }
        bool IPressureController.SetMeasureMode()
        {
            lock (_lock)
            {
                var ret = this._DeviceCommInstance.SetPressureControlMode(Selbera.Comm.Data.Common.PressureControlMode.SHUNT);
                if (ret.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        bool IPressureController.SetControlMode()
        {
            lock (_lock)
            {
                var ret = this._DeviceCommInstance.SetPressureControlMode(Selbera.Comm.Data.Common.PressureControlMode.QUIT_SHUNT);
                if (ret.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Venting is one more control-mode value sent through the same command that SetMeasureMode
        /// and SetControlMode use.
        /// </summary>
        bool IPressureController.Vent()
        {
            lock (_lock)
            {
                var ret = this._DeviceCommInstance.SetPressureControlMode(Selbera.Comm.Data.Common.PressureControlMode.VENT);
                if (ret.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        Pressure IPressureController.GetVentPressure()
        {
            lock (_lock)
            {
                var ret = this._DeviceCommInstance.GetVentPressure();
                if (ret.IsCorrect)
                {
                    return new Pressure(ret.Result.Value, ret.Result.Unit.ToString());
                }
                else
                {
                    return Pressure.Empty;
                }
            }
        }

        /// <summary>
        /// IPressureController.Zero and IPressureGauge.Zero send the same zeroing command.
        /// </summary>
        bool IPressureController.Zero()
        {
            lock (_lock)
            {
                var ret = this._DeviceCommInstance.PressureZero();
                if (ret.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// In test mode nothing is sent and true is returned at once. Otherwise the checks run
        /// before the command. A target in a forbidden band, outside SetPointRange, or with no
        /// SetPointRange available throws PressureControllerSetPressureException. A false return
        /// only means the device rejected the command.
        /// </summary>
        bool IPressureController.SetTargetPressure(Pressure pressure)
        {
            if (SystemTestDevice.IsTestMode)
                return true;

            var invalidRanges = (this as IPressureController).InvalidRange;
            if (invalidRanges != null)
            {
                for (int i = 0; i < invalidRanges.Length; i++)
                {
                    var invalidRange = invalidRanges[i];
                    if (pressure > invalidRange.Down && pressure < invalidRange.Up)
                    {
                        throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.SetPointInForbiddenRange);
                    }
                }
            }
            var pointRange = (this as IPressureController).SetPointRange;
            if (pointRange != null)
            {
                // A zero target always passes, even when zero lies outside the set-point range.
                // With a range of 0.1..10, targets 0 and 5 pass and 12 throws SetPointOutOfRange.
                if (pressure.P != 0 && (pressure < pointRange.Down || pressure > pointRange.Up))
                {
                    throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.SetPointOutOfRange);
                }
            }
            else
            {
                throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.SetPointRangeCouldNotAquire);
            }
            lock (_lock)
            {
                // The framework pressure is rebuilt as the communication library's pressure type,
                // with its unit parsed from the SUnit string.
                var control = Selbera.Domain.Mechanics.Pressure.Empty;
                control.Value = pressure.P;
                control.Unit = Selbera.Domain.Mechanics.PressureUnit.Parse(pressure.SUnit);
                var ret = this._DeviceCommInstance.SetTargetPressure(control);
                if (ret.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// On success, fills uutPressureUnitStr only if it is still empty. It also clears the
        /// controller and set-point range caches, so their next reads fetch them again from the
        /// device.
        /// </summary>
        bool IPressureController.SetPressureControllerUnit(string unit)
        {
            lock (_lock)
            {
                var ret = this._DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                if (ret.IsCorrect)
                {
                    if (string.IsNullOrEmpty(uutPressureUnitStr))
                        uutPressureUnitStr = unit;
                    _ControllerRanges = new PressureRange[2];
                    _SetPointRange = null;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The slew-rate type is reported as Hidden. The rate itself is set through SetSlewrate or
        /// SetSlewrateValue.
        /// </summary>
        SlewRateType IPressureController.SlewRateType
        {
            get { return SlewRateType.Hidden; }
        }
        /// <summary>
        /// Selecting MAX_SPEED sends no numeric rate. While it is active, GetPressureRate&lt;T&gt;
        /// reports the upper end of the rate range.
        /// </summary>
        bool IPressureController.SetMaxSlewrateValue()
        {
            var ret = this._DeviceCommInstance.SetPressureRateType(PressureRateType.MAX_SPEED);
            return ret.IsCorrect;
        }

        /// <summary>
        /// Clamps the requested rate into the device's rate range before sending. If the range
        /// cannot be read or is empty, the method returns false and sends nothing. A clamped value
        /// at or above the upper bound selects MAX_SPEED instead of a numeric rate. With a range of
        /// 0.01..0.5, a request of 0.8 clamps to 0.5 and selects MAX_SPEED, 0.005 is sent as 0.01,
        /// and 0.2 is sent unchanged.
        /// </summary>
        bool IPressureController.SetSlewrateValue(Pressure value)
        {
            lock (_lock)
            {
                //20190730增加压缩空气的压力斜率设置，因此通过斜率范围将设置值进行限度后再进行设置
                Selbera.Domain.Mechanics.PressureRange range = Selbera.Domain.Mechanics.PressureRange.Empty;
                var ret1 = _DeviceCommInstance.GetPressureRateRange();
                if (ret1.IsCorrect)
                {
                    range = ret1.Result;
                }
                if (range.IsEmpty())
                    return false;
                var controlSlewrate = new Selbera.Domain.Mechanics.Pressure(value.P, Selbera.Domain.Unit.Parse(value.Unit.Name));
                if (!range.Contains(controlSlewrate))
                {
                    if (controlSlewrate < range.Lower)
                    {
                        controlSlewrate = range.Lower;
                    }
                    else if (controlSlewrate > range.Upper)
                    {
                        controlSlewrate = range.Upper;
                    }
                }
                if (controlSlewrate >= range.Upper)
                {
                    return (this as IPressureController).SetMaxSlewrateValue();
                }
                var ret = _DeviceCommInstance.SetPressureRate(controlSlewrate);
                return ret.IsCorrect;
            }
        }

        /// <summary>
        /// 通过预设压控器的泵速度来调节压控器的控制速度
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        bool IPressureController.SetSlewrate(SlewRateMode mode)
        {
            // HIGH selects MAX_SPEED directly. MEDIUM sends half the span of the rate range and
            // LOW sends its lower bound; with a range of 0.1..1.0, MEDIUM sends 0.45 and LOW 0.1.
            // Any other mode value leaves controlSlewrate as Pressure.Empty and sends that. An
            // unreadable or empty range returns false before anything is sent.
            lock (_lock)
            {
                Selbera.Comm.Devices.iResponse ret;
                if (mode == SlewRateMode.HIGH)
                {
                    ret = this._DeviceCommInstance.SetPressureRateType(PressureRateType.MAX_SPEED);
                }
                else
                {
                    Selbera.Domain.Mechanics.PressureRange range = Selbera.Domain.Mechanics.PressureRange.Empty;
                    var ret1 = _DeviceCommInstance.GetPressureRateRange();
                    if (ret1.IsCorrect)
                    {
                        range = ret1.Result;
                    }
                    if (range.IsEmpty())
                        return false;
                    Selbera.Domain.Mechanics.Pressure controlSlewrate = Selbera.Domain.Mechanics.Pressure.Empty;
                    if (mode == SlewRateMode.MEDIUM)
                        controlSlewrate = new Selbera.Domain.Mechanics.Pressure((range.UpperValue - range.LowerValue) / 2, range.Unit);
                    else if (mode == SlewRateMode.LOW)
                        controlSlewrate = range.Lower;
                    ret = this._DeviceCommInstance.SetPressureRate(controlSlewrate);
                }

                return ret.IsCorrect;
            }
        }
        /// <summary>
        /// Converts the device's rate range to the framework type, or returns PressureRange.Empty
        /// when the read fails.
        /// </summary>
        PressureRange IPressureController.GetSlewrateRange()
        {
            lock (_lock)
            {
                var ret = _DeviceCommInstance.GetPressureRateRange();
                if (ret.IsCorrect)
                {
                    return new PressureRange(ret.Result.LowerValue, ret.Result.UpperValue, ret.Result.Unit.ToString());
                }
                else
                {
                    return PressureRange.Empty;
                }
            }
        }

        /// <summary>
        /// Maps G, D and A to the device's gauge, differential and absolute types; any other value
        /// sends (PressureType)(-1). Success clears the controller and set-point range caches, so
        /// their next reads fetch them again for the new type.
        /// </summary>
        bool IPressureController.SetPressureType(PressureSensorType sensorType)
        {
            lock (_lock)
            {

                PressureType type = (PressureType)(-1);
                if (sensorType == PressureSensorType.G)
                    type = PressureType.GAUGE;
                else if (sensorType == PressureSensorType.D)
                    type = PressureType.DIFF;
                else if (sensorType == PressureSensorType.A)
                    type = PressureType.ABSOLUTE;

                var ret = this._DeviceCommInstance.SetPressureType(type);
                if (ret.IsCorrect)
                {
                    _ControllerRanges = new PressureRange[2];
                    _SetPointRange = null;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Reverse mapping of the device's type. An unrecognized answer or a failed read gives
        /// Unknow.
        /// </summary>
        PressureSensorType IPressureController.GetPressureType()
        {
            lock (_lock)
            {
                var ret = this._DeviceCommInstance.GetPressureType();
                if (ret.IsCorrect)
                {
                    if (ret.Result == PressureType.GAUGE)
                        return PressureSensorType.G;
                    else if (ret.Result == PressureType.DIFF)
                        return PressureSensorType.D;
                    else if (ret.Result == PressureType.ABSOLUTE)
                        return PressureSensorType.A;
                    else
                        return PressureSensorType.Unknow;
                }
                else
                {
                    return PressureSensorType.Unknow;
                }
            }
        }
        Pressure IPressureController.GetTargetPressure()
        {
            lock (_lock)
            {
                var ret = this._DeviceCommInstance.GetTargetPressure();
                if (ret.IsCorrect)
                {
                    return new Pressure(ret.Result.Value, ret.Result.Unit.ToString());
                }
                else
                {
                    return Pressure.Empty;
                }
            }
        }
        /// <summary>
        /// In test mode, returns two random MPa pressures between 0 and 1, rounded to three
        /// decimals, with control mode QUIT_SHUNT. Otherwise one all-data query fills the result.
        /// If that query fails, the caller gets the initial value: empty pressures, null in the two
        /// following slots and a control mode cast from -1.
        /// </summary>
        PressureControllerMeasureValue IPressureController.GetPressureControllerLiveData()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                {
                    // Seeding with the current millisecond means calls in the same millisecond
                    // produce the same values.
                    Random ran = new Random(DateTime.Now.Millisecond);
                    return new PressureControllerMeasureValue(new Pressure(Math.Round(ran.NextDouble(), 3), "MPa"),
                      new Pressure(Math.Round(ran.NextDouble(), 3), "MPa"), null, null, true,
                      Cal2.MetrologyBase.MeasureValue.PressureControlMode.QUIT_SHUNT, false, false);
                }
                PressureControllerMeasureValue pcmv = new PressureControllerMeasureValue(Pressure.Empty,
                                                                                         Pressure.Empty, null, null,
                                                                                         false,
                                                                                         (Cal2.MetrologyBase.
                                                                                             MeasureValue.
                                                                                             PressureControlMode)
                                                                                         (-1), false, false);
                var ret = _DeviceCommInstance.GetPressureControllerData_AllData();
                if (ret.IsCorrect)
                {
                    // The target pressure and the current pressure are converted into the UUT unit.
                    pcmv.TargetPressure = Pressure.ConvertTo(new Pressure(ret.Result.TargetPressure.Value, ret.Result.TargetPressure.Unit.ToString()), Unit.GetUnit(uutPressureUnitStr));
                    pcmv.CurrentPressure = Pressure.ConvertTo(new Pressure(ret.Result.CurrentPressure.Value, ret.Result.CurrentPressure.Unit.ToString()), Unit.GetUnit(uutPressureUnitStr));
                    pcmv.CurrentElectricalValue = PhysicalQuantity.CreateRightInstance(ret.Result.ElectricalValue,
                                                                                       ret.Result.ElectricalUnit);
                    pcmv.CurrentSwitchValue = SwitchConvert(ret.Result.SwitchValue);
                    pcmv.StableState = ret.Result.StableState == PressureStableState.STABLE;
                    // Control modes other than the four mapped here leave ControlMode at the -1
                    // cast. RangeChangingState is always false for this device.
                    if (ret.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.QUIT_SHUNT)
                        pcmv.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.QUIT_SHUNT;
                    else if (ret.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.SHUNT)
                        pcmv.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.SHUNT;
                    else if (ret.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.VENT)
                        pcmv.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.VENT;
                    else if (ret.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.STOP)
                        pcmv.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.STOP;
                    pcmv.IsFault = ret.Result.IsError;
                    pcmv.RangeChangingState = false;
                }
                return pcmv;
            }
        }
        string IPressureController.GetPressureControllerUnit()
        {
            lock (_lock)
            {
                var ret = this._DeviceCommInstance.GetPressureUnit();
                if (ret.IsCorrect)
                {
                    return ret.Result.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Returns null for P6230_6230, or when the model is still Unknown after one lazy read.
        /// Otherwise the cached module is refreshed when IsUpdateExternalPressureModuleInfo is true
        /// or nothing is cached. An answered online query, a non-empty serial number and a readable
        /// external range build a new PressureModuleInfo. The flag is then set to true exactly when
        /// no module is cached, so a missing module is looked for again next time.
        /// </summary>
        PressureModuleInfo IPressureController.GetExtenalPressureModuleInfo()
        {
            lock (_lock)
            {
                if (_DeviceModel == DeviceModel.Unknown)
                {
                    var ret = this._DeviceCommInstance.GetDeviceModel();
                    if (ret.IsCorrect)
                    {
                        _DeviceModel = ret.Result;
                    }
                }
                if (_DeviceModel == DeviceModel.P6230_6230 || _DeviceModel == DeviceModel.Unknown)
                    return null;

                if ((this as IAutoApplyExternalPressureModuleForMeasure).IsUpdateExternalPressureModuleInfo || _ExtenalPressureModule == null)
                {
                    var ret = this._DeviceCommInstance.IsEPMOnLine();
                    if (ret.IsCorrect)
                    {
                        _ExtenalPressureModule = new PressureModuleInfo();
                        // An empty serial number returns null right away, before the refresh flag
                        // below is updated.
                        var SN = this._DeviceCommInstance.FW_EPM.GetSN();
                        if (string.IsNullOrEmpty(SN))
                            return null;
                        else
                            _ExtenalPressureModule.SerialNumber = SN;
                        var ret2 = _DeviceCommInstance.GetPressureRange_EPM();
                        if (ret2.IsCorrect)
                        {
                            _ExtenalPressureModule.Range = new PressureRange(ret2.Result.LowerValue, ret2.Result.UpperValue, ret2.Result.Unit.ToString());
                        }
                        else
                        {
                            _ExtenalPressureModule = null;
                        }
                    }
                    else
                    {
                        _ExtenalPressureModule = null;
                    }
                }
                (this as IAutoApplyExternalPressureModuleForMeasure).IsUpdateExternalPressureModuleInfo = _ExtenalPressureModule == null;
                return _ExtenalPressureModule;
            }
        }
        /// <summary>
        /// Always null; no external standard device is reported.
        /// </summary>
        PressureModuleInfo IPressureController.GetExtenalPressureStandardDeviceInfo()
        {
            return null;
        }
        /// <summary>
        /// T must be Pressure or a type Pressure can be cast to, because the result is boxed and
        /// cast, and any other T throws InvalidCastException. In MAX_SPEED the upper end of the
        /// rate range is returned. Otherwise, or when the rate-type read fails, the current rate is
        /// read. A failed read leaves a default Pressure.
        /// </summary>
        T IPressureController.GetPressureRate<T>()
        {
            lock (_lock)
            {
                Pressure result = new Pressure();
                var ret = _DeviceCommInstance.GetPressureRateType();

                if (ret.IsCorrect)
                {
                    if (ret.Result == PressureRateType.MAX_SPEED)
                    {
                        // 改为超速时，返回的是系统的最大速率
                        var retmax = _DeviceCommInstance.GetPressureRateRange();
                        if (retmax.IsCorrect)
                        {
                            result.P = retmax.Result.UpperValue;
                            result.Unit = Unit.GetUnit(retmax.Result.Unit.ToString());
                        }
                        return (T)(object)result;
                    }
                }
                var retrate = _DeviceCommInstance.GetPressureRate();
                if (retrate.IsCorrect)
                {
                    result.P = retrate.Result.Value;
                    result.Unit = Unit.GetUnit(retrate.Result.Unit.Display);
                }
                return (T)(object)result;
            }
        }
        #endregion
        #region IPressureGauge 成员
        /// <summary>
        /// Only records the channel; GetPressure reads the same device pressure whatever was set.
        /// </summary>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            _PressureChannelType = channelType;
        }
        /// <summary>
        /// Also called by the polling thread. A failed read yields Pressure.Empty, which the thread
        /// still passes to subscribers.
        /// </summary>
        Pressure IPressureGauge.GetPressure()
        {
            lock (_lock)
            {
                var ret = this._DeviceCommInstance.GetPressure();
                if (ret.IsCorrect)
                {
                    return new Pressure(ret.Result.Value, ret.Result.Unit.ToString());
                }
                else
                {
                    return Pressure.Empty;
                }
            }
        }
        /// <summary>
        /// Uses the general range query even on P6230_6230, unlike ControllerRanges, which reads
        /// the HPM and LPM ranges on that model.
        /// </summary>
        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (_lock)
            {
                var ret = this._DeviceCommInstance.GetPressureRange();
                if (ret.IsCorrect)
                {
                    return new PressureRange(ret.Result.LowerValue, ret.Result.UpperValue, ret.Result.Unit.ToString());
                }
                else
                {
                    return PressureRange.Empty;
                }
            }
        }

        /// <summary>
        /// Unlike SetPressureControllerUnit, this leaves uutPressureUnitStr and the range caches
        /// untouched.
        /// </summary>
        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (_lock)
            {
                var ret = this._DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                if (ret.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        bool IPressureGauge.Zero()
        {
            lock (_lock)
            {
                var ret = this._DeviceCommInstance.PressureZero();
                if (ret.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Always null; no accuracy figure is provided.
        /// </summary>
        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            return null;
        }
        #endregion

        #region IFastReadingPressure 成员

        int IFastReadingPressure.Frequency { get; set; }
        bool IFastReadingPressure.SetFastReadingMode(bool enable)
        {
            lock (_lock)
            {
                var ret = _DeviceCommInstance.SetQuickReadingPressureMode(enable);
                if (ret.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// The unit argument is ignored; both overloads send the same quick-reading command.
        /// </summary>
        bool IFastReadingPressure.SetFastReadingMode(bool enable, Unit fastReadingPressureUnit)
        {
            return (this as IFastReadingPressure).SetFastReadingMode(enable);
        }
        /// <summary>
        /// Returns every pressure GetMultiPressure delivers, in the same order and each in the
        /// device's unit. A failed read returns null, which is not the same as an empty list.
        /// </summary>
        List<Pressure> IFastReadingPressure.GetUnreadingPressureValue()
        {
            lock (_lock)
            {
                var ret = _DeviceCommInstance.GetMultiPressure();
                if (ret.IsCorrect)
                {
                    List<Pressure> result = new List<Pressure>();
                    for (int i = 0; i < ret.Result.Count; i++)
                    {
                        var tmp = ret.Result[i];
                        Pressure unitP = new Pressure(tmp.Value, tmp.Unit.ToString());
                        result.Add(unitP);
                    }
                    return result;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Always an empty list, whatever isEnableTimeRandom is.
        /// </summary>
        List<PressureWithTimestamp> IFastReadingPressure.GetUnreadingPressureWithTimestamp(bool isEnableTimeRandom)
        {
            return new List<PressureWithTimestamp>();
        }
        #endregion

        /// <summary>
        /// Reads the active range module first and returns true without sending anything if it
        /// already matches. Otherwise it requests the change and waits for it in WaitChangeRange.
        /// Communication failures are logged with the response content and give false.
        /// </summary>
        bool ChangeRange(PressureRangeState state)
        {
            var iResp = this._DeviceCommInstance.GetCurrentPressureRangeState();
            if (!iResp.IsCorrect)
            {
                Cal2Logger.Instance.Info(
                          string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"),
                                     "GetCurrentPressureRangeState()" + "\r\n" + iResp.GetContent()));
                return false;
            }
            if (iResp.Result == state)
                return true;
            var ret = this._DeviceCommInstance.SetTargetPressureRangeState(state);
            if (ret.IsCorrect)
            {
                return WaitChangeRange(state);
            }
            else
            {
                Cal2Logger.Instance.Info(
                          string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"),
                                     "SetTargetPressureRangeState()" + "\r\n" + ret.GetContent()));
                return false;
            }
        }
        /// <summary>
        /// Polls the active module until it matches. It keeps separate counters for mismatches and
        /// failed reads, and neither counter is reset. With ChangeRangeScanNumber 3, the fourth
        /// mismatching answer gives up after three waits of ChangeRangeScanInterval. A fourth
        /// failed read gives up after three waits of 300 ms. Both cases log and return false.
        /// </summary>
        bool WaitChangeRange(PressureRangeState state)
        {
            int overTimeCount = 0;
            int communicatErrot = 0;
            while (true)
            {
                var ret = this._DeviceCommInstance.GetCurrentPressureRangeState();
                if (ret.IsCorrect)
                {
                    if (ret.Result == state)
                    {
                        return true;
                    }
                    else
                    {
                        if (overTimeCount++ < ISolutionDeviceInterface.DeviceInfo.ChangeRangeScanNumber)
                        {
                            Thread.Sleep(ISolutionDeviceInterface.DeviceInfo.ChangeRangeScanInterval);
                            continue;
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
                    if (communicatErrot++ < 3)
                    {
                        Thread.Sleep(300);
                        continue;
                    }
                    else
                    {
                        Cal2Logger.Instance.Info(
                            string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"),
                                          "GetCurrentPressureRangeState()" + "\r\n" + ret.GetContent()));
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// 电控开关信息转换
        /// </summary>
        /// <param name="switchValue"></param>
        /// <returns></returns>
        Cal2.MetrologyBase.Electricity.SwitchValue SwitchConvert(Selbera.Comm.Data.Common.SwitchValue switchValue)
        {
            // Open maps to On and Close to Off, both for the current state and for each action
            // point; any other state becomes Unknown. Action pressures keep the device's value and
            // unit.
            Cal2.MetrologyBase.Electricity.SwitchValue output = new Cal2.MetrologyBase.Electricity.SwitchValue();
            if (switchValue.CurrentStatus == OpenCloseState.Open)
                output.CurrentStatus = SwitchStatus.On;
            else if (switchValue.CurrentStatus == OpenCloseState.Close)
                output.CurrentStatus = SwitchStatus.Off;
            else
                output.CurrentStatus = SwitchStatus.Unknown;

            if (switchValue.FitstActionValue.SwitchStatus == OpenCloseState.Open)
                output.Status1 = SwitchStatus.On;
            else if (switchValue.FitstActionValue.SwitchStatus == OpenCloseState.Close)
                output.Status1 = SwitchStatus.Off;
            else
                output.Status1 = SwitchStatus.Unknown;
            output.ActionPressure1 = new Pressure(switchValue.FitstActionValue.ActionPressure.Value,
                                                  switchValue.FitstActionValue.ActionPressure.Unit.ToString());

            if (switchValue.SecondActionValue.SwitchStatus == OpenCloseState.Open)
                output.Status2 = SwitchStatus.On;
            else if (switchValue.SecondActionValue.SwitchStatus == OpenCloseState.Close)
                output.Status2 = SwitchStatus.Off;
            else
                output.Status2 = SwitchStatus.Unknown;
            output.ActionPressure2 = new Pressure(switchValue.SecondActionValue.ActionPressure.Value,
                                                  switchValue.SecondActionValue.ActionPressure.Unit.ToString());
            return output;
        }

        #region IDualPressureModuleDevice

        /// <summary>
        /// Cached external module for GetExtenalPressureModuleInfo; null when none was found or no
        /// lookup has run yet.
        /// </summary>
        PressureModuleInfo _ExtenalPressureModule = null;
        /// <summary>
        /// Without an exception, returns a list with exactly one module. An empty serial number
        /// leaves SerialNumber unset and a failed range read leaves Range unset, but the entry is
        /// still added. The range comes from the high-pressure module query on every model. Any
        /// exception yields an empty list.
        /// </summary>
        List<PressureModuleInfo> IGetInnerPressureModuleInfo.GetInnerPressureModuleInfo()
        {
            lock (_lock)
            {
                List<PressureModuleInfo> oRetList = new List<PressureModuleInfo>();
                try
                {
                    PressureModuleInfo module = new PressureModuleInfo();
                    string pressureSN = this._DeviceCommInstance.FW_IPM.GetSN();
                    if (string.IsNullOrEmpty(pressureSN))
                    {
                        //还是返回，因为即使当前压力模块为空，也是表示的为空相关信息
                    }
                    else
                        module.SerialNumber = pressureSN;
                    var iMoudleRange = this._DeviceCommInstance.GetPressureRange_HPM();
                    if (iMoudleRange.IsCorrect)
                    {
                        module.Range = new PressureRange(iMoudleRange.Result.LowerValue, iMoudleRange.Result.UpperValue, iMoudleRange.Result.Unit.ToString());
                    }
                    oRetList.Add(module);
                    return oRetList;
                }
                catch (Exception)
                {
                    return oRetList;
                }
            }
        }

        bool ISwitchPressureModule.InitialPressureModuleMode()
        {
            return true;
        }

        /// <summary>
        /// The lower module counts as present when the external module reports a non-empty serial
        /// number, the same read that GetExtenalPressureModuleInfo uses.
        /// </summary>
        bool ISwitchPressureModule.IsLowerPressureModuleExist()
        {
            lock (_lock)
            {
                var SN = this._DeviceCommInstance.FW_EPM.GetSN();
                return !string.IsNullOrEmpty(SN);
            }
        }

        /// <summary>
        /// Module index 1 selects the lower module and 0 the high module. RestorePressureModuleMode
        /// hands selection back to the device's automatic mode.
        /// </summary>
        bool ISwitchPressureModule.SwitchToLowerPressureModule()
        {
            lock (_lock)
            {
                var ret = this._DeviceCommInstance.SwitchPressureModule(1);
                return ret.IsCorrect;
            }
        }

        bool ISwitchPressureModule.SwitchToHighPressureModule()
        {
            lock (_lock)
            {
                var ret = this._DeviceCommInstance.SwitchPressureModule(0);
                return ret.IsCorrect;
            }
        }

        bool ISwitchPressureModule.RestorePressureModuleMode()
        {
            lock (_lock)
            {
                var ret = this._DeviceCommInstance.SwitchToAutoPressureModuleMode();
                return ret.IsCorrect;
            }
        }

        #endregion  
        /// <summary>
        /// Implements the IAutoApplyExternalPressureModuleForMeasure flag implicitly. It starts
        /// true so the first external-module lookup queries the device, and
        /// GetExtenalPressureModuleInfo rewrites it after each completed lookup.
        /// </summary>
        public bool IsUpdateExternalPressureModuleInfo { get; set; } = true;

        /// <summary>
        /// The range display for this device uses the IPressureGauge interface.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get
            {
                return typeof(IPressureGauge);
            }
        }

        #region IPressureSource 成员

        /// <summary>
        /// The working medium is reported as air.
        /// </summary>
        string IPressureSource.WorkMedium => WorkMediumHelper.Air;

        #endregion

        #region IAtmosBarometer 成员

        /// <summary>
        /// Counts the barometer as present when the online query gets a valid reply; the reply's
        /// content is not inspected.
        /// </summary>
        bool IDigitalBarometer.IsExist()
        {
            lock (_lock)
            {
                var ret = this._DeviceCommInstance.IsAtmosModuleOnline();
                return ret.IsCorrect;
            }
        }
        /// <summary>
        /// No screen change is sent; the result is always true.
        /// </summary>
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
                // The serial number comes from GetAutomSN; an empty string is returned on failure.
                var serialNumber = this._DeviceCommInstance.GetAutomSN();
                if (serialNumber.IsCorrect)
                {
                    return serialNumber.Result;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        string IDigitalBarometer.GetModel()
        {
            lock (_lock)
            {
                return string.Empty;
            }
        }

        bool IDigitalBarometer.SetBarometerUnit(string unit)
        {
            lock (_lock)
            {
                //不设置，保持用户设置的单位
                return true;
            }
        }

        /// <summary>
        /// ToACal converts the library pressure to the framework type; a failed read gives
        /// Pressure.Empty.
        /// </summary>
        Pressure IDigitalBarometer.GetBarometerPressure()
        {
            lock (_lock)
            {
                var ret = this._DeviceCommInstance.GetAtmos();
                if (ret.IsCorrect)
                {
                    return ret.Result.ToACal();
                }
                return Pressure.Empty;
            }
        }

        /// <summary>
        /// A failed read and a reply holding an empty range both give PressureRange.Empty. The unit
        /// string is taken from Display here, where most other range conversions use ToString.
        /// </summary>
        PressureRange IDigitalBarometer.GetBarometerRange()
        {
            lock (_lock)
            {
                var ret = _DeviceCommInstance.GetATMRange();
                if (ret.IsCorrect && !ret.Result.IsEmpty())
                {
                    return new PressureRange(ret.Result.LowerValue, ret.Result.UpperValue, ret.Result.Unit.Display);
                }
                else
                {
                    return PressureRange.Empty;
                }
            }
        }

        #endregion  
    }
}
