/*
 * Presents a Solvivia pressure gauge host as a single device object. It explicitly implements the
 * gauge, device, calibration, fast-reading, barometer and range interfaces, and forwards nearly
 * every member to a wrapped DigitalPressureModuleBase. The wrapped module starts as a plain
 * instance created by the constructor. On a direct connection, InitializeCommunication lets that
 * instance set up the link, then probes the link for a DPSEXBase and then a CDP module. When one
 * answers, it swaps in a module built from that comm instance, and since every forwarding accessor
 * re-reads the field, later calls reach the new module. Beyond forwarding, the class fixes
 * DeviceID and IsVirtualed, adds a line postfix for BLE in Open, and routes
 * InitializeCommunication by mode.
 */
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.MetrologyBase;
using System;
using System.Collections.Generic;
using Selbera.Comm.Common;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using System.Collections.ObjectModel;

namespace Cal2.Device.Solvivia
{
    /// <summary>
    /// Solvivia主设备类：负责电子式压力计主机的通信和控制
    /// 继承自IPressureGauge接口，实现压力测量相关功能
    /// </summary>
    [ConfigurableDevice("4000")] // 配置设备ID
    public partial class Solvivia : IPressureGauge, ISolutionDevice, IDevice, IDisposable, IMultiPressureRange, IMeasuringCapability, IPressureModuleUserCalibration, IFastReadingPressure, IDigitalBarometer, IDynamicPressureHighSpeedAcquisitionModule
    {
        #region 实现接口IPressureGauge

        /// <summary>
        /// The single backing module that every interface member forwards to.
        /// InitializeCommunication_DirectConnection reassigns it when probing finds a module, so a
        /// reference taken before that call may still point at the earlier instance.
        /// </summary>
        DigitalPressureModuleBase _DigitalPressureModuleDevice;

        /// <summary>
        /// Starts with a generic module so the forwarding members and the first
        /// InitializeCommunication call have an instance to work on before any concrete module type
        /// is known.
        /// </summary>
        public Solvivia()
        {
            _DigitalPressureModuleDevice = new DigitalPressureModuleBase();
        }

        #region 不用实现的接口/ DigitalPressureModuleBase 已经实现了
        /// <summary>
        /// Evaluated on each access rather than stored, so it always reflects the current field
        /// value. The plain conversion compiles because DigitalPressureModuleBase implements
        /// IPressureGauge.
        /// </summary>
        private IPressureGauge _IPressureGauge => _DigitalPressureModuleDevice;
        #endregion

        void IPressureGauge.SetPressureChannel(Cal2.Device.Base.PressureChannelType channelType) => _IPressureGauge.SetPressureChannel(channelType);


        // 获取当前压力值
        MetrologyBase.Pressure IPressureGauge.GetPressure() => _IPressureGauge.GetPressure();

        // 获取当前压力范围
        MetrologyBase.PressureRange IPressureGauge.GetPressureRange() => _IPressureGauge.GetPressureRange();


        bool IPressureGauge.SetPressureUnit(string unit) => _IPressureGauge.SetPressureUnit(unit);

        bool IPressureGauge.Zero() => _IPressureGauge.Zero();

        PressureAccuracy IPressureGauge.GetPressureAccuracy() => _IPressureGauge.GetPressureAccuracy();

        #endregion 实现接口IPressureGauge

        #region Solvivia主机支持多压力范围
        /// <summary>
        /// Also a plain conversion, so DigitalPressureModuleBase itself implements
        /// IMultiPressureRange and this accessor never yields null for a non-null field.
        /// </summary>
        private IMultiPressureRange _IMultiPressureRange => _DigitalPressureModuleDevice;
        MultiPressureRange IMultiPressureRange.GetMultiPressureRange() => _IMultiPressureRange.GetMultiPressureRange();

        #endregion

        #region 实现ISolutionDevice基接口

        #region 不用实现的接口/ DigitalPressureModuleBase 已经实现了
        /// <summary>
        /// These three accessors chain through _IPressureGauge, and the plain assignments compile
        /// because IPressureGauge converts implicitly to ISolutionDevice, IDevice and IDisposable.
        /// </summary>
        private ISolutionDevice _ISolutionDevice => _IPressureGauge;
        private IDevice _IDevice => _IPressureGauge;
        /// <summary>
        /// An as-cast, unlike the accessors above. It gives null when the current module does not
        /// implement IMeasuringCapability, so members forwarded through it need a module that does.
        /// </summary>
        private IMeasuringCapability _IMeasuringCapability => _IPressureGauge as IMeasuringCapability;
        private IDisposable _IDisposable => _IPressureGauge;
        /// <summary>
        /// Same as-cast pattern: every user-calibration member below depends on the current module
        /// implementing IPressureModuleUserCalibration.
        /// </summary>
        private IPressureModuleUserCalibration _IPressureModuleUserCalibration => _IPressureGauge as IPressureModuleUserCalibration;
        #endregion

        /// <summary>
        /// A fixed identifier for this host, returned no matter which module probing found; it is
        /// not forwarded.
        /// </summary>
        string ISolutionDevice.DeviceID => "Solvivia";

        #region SubDevice/HostDevice
        //上下挂接关系由管理类去管理
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            // Both accessors read and write the link list on whichever module is current at the
            // time of the call; nothing is kept in this class.
            get
            {
                return _ISolutionDevice.ISubDevices;
            }
            set
            {
                _ISolutionDevice.ISubDevices = value;
            }
        }
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get
            {
                return _ISolutionDevice.HostDevice;
            }
            set
            {
                _ISolutionDevice.HostDevice = value;
            }
        }
        #endregion

        #region 设备本身
        // 检查设备存在性
        bool ISolutionDevice.IsExist() => _ISolutionDevice.IsExist();

        /// <summary>
        /// DeviceInfo is held by the current module, so a value set here belongs to that module
        /// instance.
        /// </summary>
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get
            {
                return _ISolutionDevice.DeviceInfo;
            }
            set
            {
                _ISolutionDevice.DeviceInfo = value;
            }
        }

        bool ISolutionDevice.HasError => _ISolutionDevice.HasError;

        Base.ErrorMessage.DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList => _ISolutionDevice.ErrorMsgList;
        // 获取设备代码
        string ISolutionDevice.GetDeviceCode() => _ISolutionDevice.GetDeviceCode();

        // 获取设备类型
        string ISolutionDevice.GetDeviceType() => _ISolutionDevice.GetDeviceType();

        // 获取设备版本
        string ISolutionDevice.GetDeviceVersion() => _ISolutionDevice.GetDeviceVersion();

        // 初始化设备
        bool ISolutionDevice.InitializeDevice(Base.DeviceInitializationArgument argument) => _ISolutionDevice.InitializeDevice(argument);

        // 锁定键盘
        bool ISolutionDevice.LockKeyboard(bool isLock) => _ISolutionDevice.LockKeyboard(isLock);

        // 解决问题
        bool ISolutionDevice.LostTrouble() => _ISolutionDevice.LostTrouble();

        // 重置设备
        bool ISolutionDevice.Reset() => _ISolutionDevice.Reset();
        #endregion


        #region sync communication
        // 异步通信事件
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add
            {
                // The null check only covers a null backing field. The handler is attached to the
                // module that is current when it subscribes.
                if (_ISolutionDevice != null)
                    _ISolutionDevice.OnInstrumentComm += value;
            }
            remove
            {
                if (_ISolutionDevice != null)
                    _ISolutionDevice.OnInstrumentComm -= value;
            }
        }

        int ISolutionDevice.SyncReceiveInterval
        {
            get
            {
                return _ISolutionDevice.SyncReceiveInterval;
            }
            set
            {
                _ISolutionDevice.SyncReceiveInterval = value;
            }
        }
        #endregion

        #region APK协议 使用recieve(多帧数据)时用到 而此协议主动获取止桉
        // 启动数据回传 apk48协议
        void ISolutionDevice.StartPostbackData() => _ISolutionDevice.StartPostbackData();

        // 停止数据接收
        void ISolutionDevice.StopDataRecieve() => _ISolutionDevice.StopDataRecieve();

        // 是否为虚拟设备
        bool ISolutionDevice.IsVirtualed => false;
        #endregion

        #region RS232/USB/TCPIP 没什么用
        // 支持的通信模式
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes => _ISolutionDevice.SupportCommModes;

        // 默认通信模式
        CommunicationMode ISolutionDevice.DefaultCommMode => _ISolutionDevice.DefaultCommMode;

        // 初始化通信
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // HostToRelay goes to InitializeCommunication_HostToRelay; every other mode is treated
            // as a direct link and probed for a module.
            if (config.CommunicationMode == CommunicationMode.HostToRelay)
            {
                InitializeCommunication_HostToRelay(config);
            }
            else
            {
                InitializeCommunication_DirectConnection(config);
            }
        }
        #endregion

        // 判断设备是否符合测试要求
        bool ISolutionDevice.IsMeetTestRequirements(Base.DeviceInitializationArgument args) => _ISolutionDevice.IsMeetTestRequirements(args);

        // 是否为某类型设备
        bool ISolutionDevice.AsOneTypeOf(Type type) => _ISolutionDevice.AsOneTypeOf(type);

        // 是否为指定设备ID的宿主设备
        bool ISolutionDevice.AsDeviceHost(string deviceID) => _ISolutionDevice.AsDeviceHost(deviceID);
        #endregion 实现ISolutionDevice基接口

        #region 实现IDevice基接口/DPS和CPS方法中已经普通通信了 这些不需要
        #region DeviceAddress/重写不要否则会出问题 CPS5200压力传感器特有的 
        // 获取设备地址
        int IDevice.DeviceAddress => _IDevice.DeviceAddress;

        // 是否支持设备地址
        bool IDevice.SupportDeviceAddress => _IDevice.SupportDeviceAddress;

        // 设置设备地址
        void IDevice.SetDeviceAddress(int deviceAddress) => _IDevice.SetDeviceAddress(deviceAddress);
        #endregion

        #region Usb
        bool IDevice.SupportConfigUsbLocation => _IDevice.SupportConfigUsbLocation;
        #endregion Usb

        // 获取设备通信实例
        BaseDevice IDevice.DeviceCommInstance => _IDevice.DeviceCommInstance;

        // 属性/通信设置
        CommSettings IDevice.CommSettings
        {
            get
            {
                return _IDevice.CommSettings;
            }
            set
            {
                _IDevice.CommSettings = value;
            }
        }

        // 在线状态
        bool IDevice.Online => _IDevice.Online;

        // 启用状态
        bool IDevice.Enabled
        {
            get
            {
                return _IDevice.Enabled;
            }
            set
            {
                _IDevice.Enabled = value;
            }
        }

        // 打开设备
        bool IDevice.Open()
        {
            #region ble communicaiton需要\r\n结尾才能识别出回发报文
            // Applies only when the settings are BLE and the comm instance is a ConSTBaseDevice;
            // other links keep whatever postfix the instance already has. The postfix is set
            // before _IDevice.Open so it is in place for the first exchange after opening.
            if (_IDevice.CommSettings is BLECommSettings)
            {
                if (_IDevice.DeviceCommInstance is ConSTBaseDevice bleConstBaseDevice)
                {
                    bleConstBaseDevice.CmdPostfixs = new char[2] { '\r', '\n' };
                }
            }
            #endregion

            return _IDevice.Open();
        }

        // 关闭前预处理
        void IDevice.OnBeforeClose() => _IDevice.OnBeforeClose();

        // 关闭设备
        void IDevice.Close() => _IDevice.Close();

        // 异步接收
        bool IDevice.IsASyncReceived => _IDevice.IsASyncReceived;
        #endregion

        #region 新协议 不用实现
        bool IDevice.IsHandlingAsyncMessage => _IDevice.IsHandlingAsyncMessage;
        void IDevice.RegisterAsyncReceivedHandler() => _IDevice.RegisterAsyncReceivedHandler();
        void IDevice.UnRegisiterAsyncReceivedHandler() => _IDevice.UnRegisiterAsyncReceivedHandler(); 
        #endregion



        #region 实现IMeasuringCapability基接口

        /// <summary>
        /// Goes through the as-cast accessor, so it needs the current module to implement
        /// IMeasuringCapability.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface => _IMeasuringCapability.DisplayRangeInfoInterface;
        #endregion

        #region 实现IDisposable
        void IDisposable.Dispose() => _IDisposable.Dispose();
        #endregion

        #region 实现IPressureModuleUserCalibration
        /// <summary>
        /// Every member of this group forwards through the as-cast calibration accessor, so the
        /// whole group relies on the current module supporting user calibration.
        /// </summary>
        bool IPressureModuleUserCalibration.IsSupportWriteDirect => _IPressureModuleUserCalibration.IsSupportWriteDirect;

        bool IPressureModuleUserCalibration.IsSupportCancelZero => _IPressureModuleUserCalibration.IsSupportCancelZero;

        bool IPressureModuleUserCalibration.IsSupportGetHistoryCalibraionData => _IPressureModuleUserCalibration.IsSupportGetHistoryCalibraionData;

        bool IPressureModuleUserCalibration.UserCalibraionInitialize() => _IPressureModuleUserCalibration.UserCalibraionInitialize();
        bool IPressureModuleUserCalibration.RestoreCalibrationData() =>  _IPressureModuleUserCalibration.RestoreCalibrationData();

        bool IPressureModuleUserCalibration.CancleZero() => _IPressureModuleUserCalibration.CancleZero();

        bool IPressureModuleUserCalibration.AbsModuleZero(PressureCalibrationPointData calData) => _IPressureModuleUserCalibration.AbsModuleZero(calData);

        PressureCalibrationData IPressureModuleUserCalibration.GetCalibraionData() => _IPressureModuleUserCalibration.GetCalibraionData();

        List<PressureModuleCalibrationType> IPressureModuleUserCalibration.GetSupportedCalibrationType() => _IPressureModuleUserCalibration.GetSupportedCalibrationType();

        List<PressureCalibrationPointData> IPressureModuleUserCalibration.GetDefaultCalibrationPoints(PressureModuleCalibrationType type) => _IPressureModuleUserCalibration.GetDefaultCalibrationPoints(type);

        MetrologyBase.Pressure IPressureModuleUserCalibration.GetOriginalValue() => _IPressureModuleUserCalibration.GetOriginalValue();
        // 开始标定, 进入标定模式
        bool IPressureModuleUserCalibration.StartCalibration(int pointCount) => _IPressureModuleUserCalibration.StartCalibration(pointCount);
        // 传入一个标定点的信息，如果对应不上，返回False，设置成功，返回True
        bool IPressureModuleUserCalibration.SetCalibrationData(PressureCalibrationPointData calData, int pointCount) =>
            _IPressureModuleUserCalibration.SetCalibrationData(calData, pointCount);
        // 保存标定日期，并退出标定
        bool IPressureModuleUserCalibration.SaveAndCancelCalibraion(DateTime lastCalDate, DateTime nextCalDate) =>
            _IPressureModuleUserCalibration.SaveAndCancelCalibraion(lastCalDate, nextCalDate);
        // 取消标定
        bool IPressureModuleUserCalibration.CancelCalibration() => _IPressureModuleUserCalibration.CancelCalibration();

        // 设置标定日期
        bool IPressureModuleUserCalibration.SetCalibrationDate(DateTime lastCalDate, DateTime nextCalDate) =>
            _IPressureModuleUserCalibration.SetCalibrationDate(lastCalDate, nextCalDate);
        #endregion
        #region 实现IFastReadingPressure
        /// <summary>
        /// Casts the field directly instead of going through _IPressureGauge, to the same effect.
        /// It is null when the current module has no fast-reading support.
        /// </summary>
        private IFastReadingPressure _IFastReadingPressure => _DigitalPressureModuleDevice as IFastReadingPressure;
        // 设置快速读数模式
        bool IFastReadingPressure.SetFastReadingMode(bool enable) => _IFastReadingPressure.SetFastReadingMode(enable);
        // 设置快速读数模式
        bool IFastReadingPressure.SetFastReadingMode(bool enable, Unit fastReadingPressureUnit) => _IFastReadingPressure.SetFastReadingMode(enable, fastReadingPressureUnit);
        // 获取未读取压力值
        List<MetrologyBase.Pressure> IFastReadingPressure.GetUnreadingPressureValue() => _IFastReadingPressure.GetUnreadingPressureValue();
        /// <summary>
        /// Callers reach this only through the interface, so the interface's own default for
        /// isEnableTimeRandom applies; the value is passed on unchanged.
        /// </summary>
        List<PressureWithTimestamp> IFastReadingPressure.GetUnreadingPressureWithTimestamp(bool isEnableTimeRandom = true) => _IFastReadingPressure.GetUnreadingPressureWithTimestamp(isEnableTimeRandom);
        /// <summary>
        /// Frequency is both read and written on the current module; no copy is stored here.
        /// </summary>
        int IFastReadingPressure.Frequency { get => _IFastReadingPressure.Frequency; set => _IFastReadingPressure.Frequency = value; }
        #endregion

        #region 实现IDigitalBarometer
        // 实现 IDigitalBarometer 接口
        private IDigitalBarometer _IDigitalBarometer => _IPressureGauge as IDigitalBarometer;

        // 检查数字气压计是否存在
        bool IDigitalBarometer.IsExist() => _IDigitalBarometer.IsExist();

        // 设置气压计显示模式
        bool IDigitalBarometer.SetScreenDisplay() =>  _IDigitalBarometer.SetScreenDisplay();

        // 获取气压计序列号
        string IDigitalBarometer.GetSerialNumber() => _IDigitalBarometer.GetSerialNumber();

        // 获取气压计型号
        string IDigitalBarometer.GetModel() => _IDigitalBarometer.GetModel();

        // 设置气压计单位
        bool IDigitalBarometer.SetBarometerUnit(string unit) => _IDigitalBarometer.SetBarometerUnit(unit);

        // 获取气压计压力值
        MetrologyBase.Pressure IDigitalBarometer.GetBarometerPressure() => _IDigitalBarometer.GetBarometerPressure();

        // 获取气压计压力量程
        MetrologyBase.PressureRange IDigitalBarometer.GetBarometerRange() => _IDigitalBarometer.GetBarometerRange();

        #endregion

        /// <summary>
        /// Tunes a comm instance's policy for Bluetooth. When its client's WorkMode is BLE or
        /// BLE_4, it sets ReceiveIdleTimeOut to 500 and RequestTimeOut to 1000; other modes are
        /// left untouched.
        /// </summary>
        private void JudgeIsBLE(BaseDevice pressureModuleCommInstance)
        {
            // The comm instance must be an IClient. The as-cast gives null otherwise, and reading
            // Settings then throws.
            CommMode workMode = (pressureModuleCommInstance.CommInstance as IClient).Settings.WorkMode;
            if (workMode == CommMode.BLE || workMode == CommMode.BLE_4)
            {
                pressureModuleCommInstance.Policy.ReceiveIdleTimeOut = 500;
                pressureModuleCommInstance.Policy.RequestTimeOut = 1000;
            }
        }

        /// <summary>
        /// Probes a direct link for a pressure module and swaps the wrapped module for one built
        /// around it. It returns true when either probe answers and false when neither does or any
        /// step throws.
        /// </summary>
        private bool InitializeCommunication_DirectConnection(CommunicationConfiguration config)
        {
            // The current module sets up the link first, and each probe then reuses that module's
            // CommSettings, so this order is required.
            try
            {
                ((ISolutionDevice)_IPressureGauge).InitializeCommunication(config);
                BaseDevice pressureModuleCommInstance = null;
                // DPSEXBase is tried first. SetScanPolicy limits it to one try with a request
                // timeout of 500, so a missing module is ruled out quickly before the fallback.
                DPSEXBase dpsexBase = new DPSEXBase(((IDevice)_IPressureGauge).CommSettings);
                SetScanPolicy(dpsexBase);
                if (dpsexBase.IsExist())
                {
                    pressureModuleCommInstance = dpsexBase;
                }
                else
                {
                    // The unanswered DPSEXBase probe is closed so it does not stay open while CDP
                    // probes the same settings.
                    dpsexBase.Close();
                    CDP cdpBase = new CDP(((IDevice)_IPressureGauge).CommSettings);
                    SetScanPolicy(dpsexBase);
                    // A CDP that does not answer is closed too, leaving pressureModuleCommInstance
                    // null and the method returning false.
                    if (cdpBase.IsExist())
                    {
                        pressureModuleCommInstance = cdpBase;
                    }
                    else
                        cdpBase.Close();
                }

                // Example: if DPSEXBase reports IsExist true, it becomes the comm instance, CDP is
                // never created, and the module built from it replaces
                // _DigitalPressureModuleDevice.
                if (pressureModuleCommInstance != null)
                {
                    DigitalPressureModuleBase digitalPressModuleDevice = _DigitalPressureModuleDevice.CreateInstanceByDeviceCommInstance(pressureModuleCommInstance);
                    // When the factory returns null, the earlier module stays in place and the
                    // method still returns true, because success here means a module answered.
                    if (digitalPressModuleDevice != null)
                    {
                        _DigitalPressureModuleDevice = digitalPressModuleDevice;
                    }

                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any exception from the setup or the probes is logged and reported as false. The
                // wrapped module keeps whatever value it had before the throw.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// Accepts any ConSTBaseDevice and sets a single try and a request timeout of 500 on that
        /// instance's policy, trading retries for a fast answer during probing.
        /// </summary>
        private static void SetScanPolicy(ConSTBaseDevice dpsexBase)
        {
            dpsexBase.Policy.TryCount = 1;
            dpsexBase.Policy.RequestTimeOut = 500;
        }
    }
}
