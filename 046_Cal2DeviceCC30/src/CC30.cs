/*
 * Wraps a serial-port CC30 communication object as a pluggable device that acts as a multimeter
 * with voltage and current ranges, zeroing and 24 V loop power. Communication settings come from
 * InitializeCommunication or the CommSettings setter and must exist before Open, which builds a
 * fresh comm object; most other members call into that object and so need Open to have run first.
 * The identity queries, measurement, gear, zero and loop-power methods share one lock, so their
 * calls on the port do not interleave. A background thread started by StartPostbackData polls
 * GetMeasurementValue at the configured interval and raises OnInstrumentComm with each reading.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces;
using Selbera.Comm.Devices;

using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;

using Selbera.Comm.Devices.CC30.Base;
using Selbera.Comm.Devices.CC30;
using System.Threading;

using Cal2.Device.Interfaces.Electrics;
using Selbera.Comm.Core;

using Cal2.Device.Communications;

using Cal2.Exceptions;
using Cal2.MetrologyBase;

using Cal2.Device.Interfaces.Temperatures;

using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Device.Base.Multimeters;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase;
using Enum = Selbera.Comm.Devices.CC30.Enum;

namespace Cal2.Device.CC30
{
    /// <summary>
    /// Most interface members are explicit, so callers reach them through the interfaces; only the
    /// constructor, DeviceID, AsDeviceHost, SupportMeasureingGearList and Open24V are public on the
    /// class itself.
    /// </summary>
    [ConfigurableDevice("6000")]
    public class CC30 : ISolutionDevice,
    I24VPower, ISharingDevice,
    IMultimeter, IMultiZero,IMultimeterWithLoopPower
    {
        #region IsolutionDevice接口实现
        #region 构造函数
        /// <summary>
        /// Loads the stored serial settings for the CC30 id so InitializeCommunication has baud
        /// rate, data bits, stop bits and parity even when the caller passes no SerialPortConfig;
        /// the comm object itself is not created until Open.
        /// </summary>
        public CC30()
        {
            // Members reach explicitly implemented properties such as CommSettings and Enabled
            // through this field, since those cannot be called on the class directly.
            ISolutionDeviceInterface = this;
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig(DeviceID);
            // Ranges offered to callers; AutoRange is not listed although it is the initial
            // present gear.
            this._SupportMeasureingGearList = new List<MeasuringGearBase>
            {
               VoltageMeasuringGear.U100mV,
               VoltageMeasuringGear.U1V,
               VoltageMeasuringGear.U10V,
               CurrentMeasuringGear.I1mA,
               CurrentMeasuringGear.I10mA,
               CurrentMeasuringGear.I50mA
            };
        }

        #endregion


        private ISolutionDevice ISolutionDeviceInterface;
        private CommSettings _CommSettings;

        #region 通讯对象的读取 CPPI3为特殊情况
        /// <summary>
        /// Null until the first Open; Online, Enabled, Close, Dispose and every device query use it
        /// directly, so Open must have been called first.
        /// </summary>
        private CC30Base _DeviceCommInstance = null;
        #endregion
        #region 设备标识
        public string DeviceID
        {
            get { return "CC30"; }
        }
        #endregion
        #region 设备地址
        /// <summary>
        /// The device takes no address: it reports 255, says it does not support addressing, and
        /// SetDeviceAddress ignores its argument.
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
        #endregion
        #region 对USB LocationID的支持
        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }
        #endregion
        #region 设备通讯对象实例
        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }
        #endregion
        #region 设备通讯参数
        /// <summary>
        /// The field initializer runs before the constructor, which replaces this value with the
        /// loaded settings; InitializeCommunication replaces it again only when the configuration
        /// carries its own serial settings.
        /// </summary>
        SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        CommSettings IDevice.CommSettings { get { return _CommSettings; } set { _CommSettings = value; } }
        #endregion



        #region 设备的在线属性
        bool IDevice.Online
        {
            get { return _DeviceCommInstance.Connected; }
        }
        #endregion

        #region 设备的使能属性
        //当设备不可用时，此属性为False，反之为True, 对于Enable=False, 宿主下的所有对IDevice接口的调用都放回失败。
        bool IDevice.Enabled
        {
            get { return _DeviceCommInstance.Enabled; }
            set { _DeviceCommInstance.Enabled = value; }
        }
        #endregion
        #region 设备开启连接
        /// <summary>
        /// Throws when no CommSettings have been set, so InitializeCommunication or the
        /// CommSettings setter must run first. A connected previous comm object is closed before a
        /// fresh one is built, and any exception while building or opening is logged and reported
        /// as false.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                if (_DeviceCommInstance != null)
                    if (_DeviceCommInstance.Connected)
                        _DeviceCommInstance.Close();
                _DeviceCommInstance = new CC30Base(ISolutionDeviceInterface.CommSettings);
                // Retries are set here because the comm object is recreated on every Open.
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception e)
            {

                Cal2Logger.Instance.Exception(e);
                return false;
            }
        }
        #endregion
        #region 设备关闭连接前需要注意的处理
        void IDevice.OnBeforeClose()
        {

        }
        #endregion
        #region 设备关闭连接
        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }
        #endregion
        #region 设备支持异步接收的状态和接口
        /// <summary>
        /// True while the async handler is registered; StartPostbackData and StopDataRecieve return
        /// at once in that state, so polling and event-driven receiving are kept apart.
        /// </summary>
        bool _IsASyncReceived = false;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }
        /// <summary>
        /// Set while a DataReceived callback runs, so an overlapping callback returns early instead
        /// of handling the same data twice.
        /// </summary>
        bool _IsHandlingAsyncMessage = false;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        /// <summary>
        /// Subscribes to the comm object of the current connection, so it must follow Open; a later
        /// Open creates a new object that does not carry this subscription.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }
        /// <summary>
        /// Returns at once when the device is disabled, async receiving is off, or a previous call
        /// is still being handled; the finally block clears the busy flag even if handling throws.
        /// </summary>
        void CommInstance_DataReceived()
        {
            if (ISolutionDeviceInterface.Enabled == false)
                return;
            if (ISolutionDeviceInterface.IsASyncReceived == false)
                return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
                return;
            try
            {
                this._IsHandlingAsyncMessage = true;

            }
            catch (Exception e)
            {

                Cal2Logger.Instance.Exception(e);
            }
            finally
            {
                this._IsHandlingAsyncMessage = false;
            }
        }
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }
        #endregion


        /// <summary>
        /// Stops the polling thread first so it no longer reads from the port, then disposes the
        /// underlying communication channel.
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

        #region 子设备和宿主设备的支持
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
        #endregion

        /// <summary>
        /// Serializes the identity queries, measurement, gear, zero and loop-power calls, including
        /// those from the polling thread, and also guards starting and stopping that thread.
        /// </summary>
        private object _lock = new object();
        private string MemoryStr = string.Empty;
        #region 设备模块状态
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }
        #endregion

        #region 设备基本信息
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("CC30");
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
        #endregion

        #region 设备的错误信息相关接口
        /// <summary>
        /// HasError is always false, and ErrorMsgList builds a new collection on each read.
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get { return false; }
        }
        Base.ErrorMessage.DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection(1);
            }
        }
        #endregion

        #region 设备ID码
        /// <summary>
        /// Each identity query returns the device's answer only when the response is marked
        /// correct, and an empty string otherwise.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                iResponse<string> result = this._DeviceCommInstance.GetSerialNumber();
                if (result.IsCorrect)
                {
                    return result.Result;
                }
                return string.Empty;
            }
        }
        #endregion

        #region 设备产品型号
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                iResponse<string> result = this._DeviceCommInstance.GetDevType();
                if (result.IsCorrect)
                {
                    return result.Result;
                }
                return string.Empty;
            }
        }
        #endregion

        #region 设备软件版本
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                iResponse<string> result = this._DeviceCommInstance.GetVersion();
                if (result.IsCorrect)
                {
                    return result.Result;
                }
                return string.Empty;
            }
        }
        #endregion

        #region 设备初始化
        /// <summary>
        /// Only resets the remembered gear; nothing is sent to the device and the argument is not
        /// read, so the device function stays as it was until SetMeasureGear or Open24V runs.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            _PresentMeasuringGear = PluseMeasuringGear.AutoRange;
            return true;
        }
        #endregion


        #region 设备工作至本地或远程模式的接口
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            return true;
        }
        #endregion

        #region 设备恢复故障的接口
        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }
        #endregion

        #region 设备恢复初始值的接口
        /// <summary>
        /// Returns true only when the device confirms the reset command.
        /// </summary>
        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                iResponse result = _DeviceCommInstance.RST();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

        #region 异步异常数据接收
        event DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }
        /// <summary>
        /// Pause in milliseconds between polled readings; the thread reads it on each loop pass, so
        /// a new value takes effect from the next sleep.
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
        Thread SyncDataUploadThread = null;
        /// <summary>
        /// Starts at most one polling thread, and a second call while it exists does nothing. Each
        /// pass sleeps, reads a value under the shared lock, and raises OnInstrumentComm with a
        /// one-item list, sending PhysicalQuantity.Empty when the read fails. With the default 300
        /// ms a listener gets a little under three readings per second, since each read adds its
        /// own time.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
                if (((IDevice)this).IsASyncReceived)
                    return;
                if (SyncDataUploadThread == null)
                {
                    SyncDataUploadThread = new Thread(() =>
                    {
                        while (true)
                        {
                            Thread.Sleep(_SyncReceiveInterval);
                            PhysicalQuantity measureValue = ((IMultimeter)this).GetMeasurementValue();
                            if (this._OnInstrumentComm != null)
                            {
                                this._OnInstrumentComm(this, new List<MeasureValueBase> { measureValue });
                            }
                        }
                    });
                    // Background, so the loop, which never exits on its own, does not keep the
                    // process alive.
                    SyncDataUploadThread.IsBackground = true;
                    SyncDataUploadThread.Start();
                }
            }
        }

        /// <summary>
        /// Aborts and clears the polling thread so a later StartPostbackData can create a new one;
        /// does nothing while async receiving is registered.
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
                if (((IDevice)this).IsASyncReceived)
                    return;
                if (SyncDataUploadThread != null)
                {
                    SyncDataUploadThread.Abort();
                    SyncDataUploadThread = null;
                }
            }
        }
        #endregion
        #region 模拟模块属性
        bool ISolutionDevice.IsVirtualed
        {
            get
            {
                return false;
            }
        }
        #endregion


        #region 多通讯接口设备设计
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode> { CommunicationMode.SerialPort };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }


        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Only serial configurations are acted on; any other mode leaves CommSettings unchanged. A
        /// supplied SerialPortConfig replaces the stored one and is kept for later calls, while the
        /// port name always comes from config.SerialPort.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate,
                    _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
        }

        #endregion
        /// <summary>
        /// Declines only when a multimeter is requested for a unit of type
        /// UUTTypeConstant.P_TRANSMITTER whose sub-type ID is not 10030010; every other
        /// combination, including requests without IMultimeter, is accepted.
        /// </summary>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            if (args.ContainInterface(typeof(IMultimeter)))
            {
                if (args.UUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER
                   && args.SubUUTType.UUTTypeID != 10030010)
                {
                    return false;
                }
            }
            return true;
        }
        public bool AsDeviceHost(string deviceID)
        {
            return false;
        }

        /// <summary>
        /// Only the IMultimeter role is claimed, even though the class implements other device
        /// interfaces too.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IMultimeter))
                return true;
            return false;
        }

        #region IMultimeter接口实现
        /// <summary>
        /// Updated only after the device confirms a gear change, so it holds the last successful
        /// SetMeasureGear; Open24V(false) reads it to choose between current and voltage.
        /// </summary>
        MeasuringGearBase _PresentMeasuringGear = VoltageMeasuringGear.AutoRange;
        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get
            {
                return _PresentMeasuringGear;
            }
        }
        private List<MeasuringGearBase> _SupportMeasureingGearList = null;
        public List<MeasuringGearBase> SupportMeasureingGearList
        {
            get
            {
                return _SupportMeasureingGearList;
            }
        }

        /// <summary>
        /// Converts the device's value and unit into a PhysicalQuantity; a failed response yields
        /// PhysicalQuantity.Empty rather than an exception.
        /// </summary>
        PhysicalQuantity IMultimeter.GetMeasurementValue()
        {
            lock (_lock)
            {
                iResponse<Selbera.Comm.Devices.CC30.Struct.MeasureValue> measureValue = _DeviceCommInstance.GetMeasureValue();
                if (measureValue.IsCorrect)
                {
                    return PhysicalQuantity.CreateRightInstance(measureValue.Result.Value.Value, measureValue.Result.Value.Unit);
                }
                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// Delegates with loop power off, so a current gear selects plain current measurement.
        /// </summary>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear)
        {
           return ((IMultimeterWithLoopPower)this).SetMeasureGear(gear, false);
        }

        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear, Cal2.DomainModel.Temperatures.RTDWireType wire)
        {
            lock (_lock)
            {
                bool ret = false;
                // Switch and resistance gears are rejected before anything is sent, and the
                // present gear stays as it was.
                if (gear is SwitchMeasuringGear) return false;
                if (gear is ResistanceMeasuringGear) return false;
                if (gear is VoltageMeasuringGear)
                {
                    // Voltage gears map to the three voltage functions and any other voltage gear
                    // falls back to the 10 V function; for example U100mV sends U100, while
                    // AutoRange sends U10.
                    if (gear == VoltageMeasuringGear.U1V)
                        ret = _DeviceCommInstance.SetMeasureFunction(Enum.MeasureItem.U1).IsCorrect;
                    else if (gear == VoltageMeasuringGear.U10V)
                        ret = _DeviceCommInstance.SetMeasureFunction(Enum.MeasureItem.U10).IsCorrect;
                    else if (gear == VoltageMeasuringGear.U100mV)
                        ret = _DeviceCommInstance.SetMeasureFunction(Enum.MeasureItem.U100).IsCorrect;
                    else
                        ret = _DeviceCommInstance.SetMeasureFunction(Enum.MeasureItem.U10).IsCorrect;
                }
                // Every current gear, whether 1 mA, 10 mA or 50 mA, selects the same current
                // function; the chosen range is only recorded in the present gear.
                if (gear is CurrentMeasuringGear)
                    ret = _DeviceCommInstance.SetMeasureFunction(Enum.MeasureItem.I).IsCorrect;
                // A gear of any other type leaves ret false, so nothing is recorded and false is
                // returned.
                if (ret) this._PresentMeasuringGear = gear;
                return ret;
            }
        }

        SwitchValue IMultimeter.GetSwitchValue()
        {
            return new SwitchValue();
        }

        bool IMultimeter.ClearSwitchStatus()
        {
            return true;
        }
        #endregion
        #region IMultiZero接口实现
        bool IMultiZero.IsNeedCloseZero
        {
            get { return false; }
        }

        /// <summary>
        /// Zero on and zero off each send one command and report whether the device confirmed it.
        /// </summary>
        bool IMultiZero.OpenZero()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.SetMeasureZero(Selbera.Comm.Data.Common.OpenCloseState.Open).IsCorrect;
            }
        }

        bool IMultiZero.CloseZero()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.SetMeasureZero(Selbera.Comm.Data.Common.OpenCloseState.Close).IsCorrect;
            }
        }
        #endregion
        #region I24VPower接口实现
        /// <summary>
        /// Loop power is a measuring function on this device: turning it on switches to the
        /// loop-power function, and turning it off restores current measurement when the present
        /// gear is a current gear, else the 10 V function regardless of which voltage range was
        /// last set.
        /// </summary>
        public bool Open24V(bool open)
        {
            lock (_lock)
            {
                if (open)
                    return _DeviceCommInstance.SetMeasureFunction(Enum.MeasureItem.LoopPower).IsCorrect;
                else
                {
                    if (_PresentMeasuringGear is CurrentMeasuringGear)
                        return _DeviceCommInstance.SetMeasureFunction(Enum.MeasureItem.I).IsCorrect;
                    else
                        return _DeviceCommInstance.SetMeasureFunction(Enum.MeasureItem.U10).IsCorrect;
                }
                
            }
        }
        #endregion

        /// <summary>
        /// Same mapping as the wire-type overload, except that a current gear with openLoop true
        /// selects the loop-power function instead of plain current; either way the current gear is
        /// recorded as the present gear on success.
        /// </summary>
        bool IMultimeterWithLoopPower.SetMeasureGear(MeasuringGearBase gear, bool openLoop)
        {
            lock (_lock)
            {
                bool ret = false;
                if (gear is SwitchMeasuringGear) return false;
                if (gear is ResistanceMeasuringGear) return false;
                if (gear is VoltageMeasuringGear)
                {
                    if (gear == VoltageMeasuringGear.U1V)
                        ret = _DeviceCommInstance.SetMeasureFunction(Enum.MeasureItem.U1).IsCorrect;
                    else if (gear == VoltageMeasuringGear.U10V)
                        ret = _DeviceCommInstance.SetMeasureFunction(Enum.MeasureItem.U10).IsCorrect;
                    else if (gear == VoltageMeasuringGear.U100mV)
                        ret = _DeviceCommInstance.SetMeasureFunction(Enum.MeasureItem.U100).IsCorrect;
                    else
                        ret = _DeviceCommInstance.SetMeasureFunction(Enum.MeasureItem.U10).IsCorrect;
                }
                if (gear is CurrentMeasuringGear)
                {
                    if (openLoop)
                    {
                        ret = _DeviceCommInstance.SetMeasureFunction(Enum.MeasureItem.LoopPower).IsCorrect;
                    }
                    else
                    {
                        ret = _DeviceCommInstance.SetMeasureFunction(Enum.MeasureItem.I).IsCorrect;
                    }
                   
                }
                if (ret) this._PresentMeasuringGear = gear;
                return ret;
            }
        }

        /// <summary>
        /// Reads the active function back from the device rather than using cached state, so it
        /// reflects changes made by Open24V or SetMeasureGear; a failed read counts as loop power
        /// off.
        /// </summary>
        bool IMultimeterWithLoopPower.GetLoopPowerState()
        {
            lock (_lock)
            {
                iResponse<Enum.MeasureItem> result = _DeviceCommInstance.GetMeasureFunction();
                if (result.IsCorrect && result.Result == Enum.MeasureItem.LoopPower)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
