/*
 * Adapts a pressure module, reached through a DPSEXBase communication instance, to the platform's
 * device, gauge, barometer, user-calibration and fast-reading interfaces, forwarding device
 * commands to it, most of them under locker. Readings arrive either from a polling thread that
 * calls GetPressure every _SyncReceiveInterval ms, or asynchronously through
 * CommInstance_DataReceived, which splits received text into '\0'-terminated frames, caches parsed
 * "*P" pressures for the fast-reading getters and raises OnInstrumentComm. User calibration
 * branches on MultiPressureRangeCount, set by UserCalibraionInitialize, between a single-range and
 * a multi-range command set. With a host device set, several members forward to it or send
 * nothing.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Data.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.DPSEX;
using PressureCalData = Selbera.Comm.Data.DPGW.PressureCalData;

namespace Cal2.Device.Solvivia
{
    /// <summary>
    /// DPSEXDevice类型主设备
    /// </summary>
    [ConfigurableDeviceAttribute("4000")]
    public class DPSEXDevice : DigitalPressureModuleBase, IPressureGauge, ISolutionDevice, IDevice, IDisposable, IMultiPressureRange, 
        IMeasuringCapability, IPressureModuleUserCalibration, IFastReadingPressure, IDigitalBarometer, IDynamicPressureHighSpeedAcquisitionModule
    {
        /// <summary>
        /// 与主设备相同的接口引用
        /// </summary>
        ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// 通信设置对象
        /// </summary>
        DPSEXBase _DeviceCommInstance = null;
        /// <summary>
        /// 串口通信设置对象
        /// </summary>
        SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// 线程锁
        /// </summary>
        private readonly object locker = new object();
        /// <summary>
        /// Second lock, separate from locker: it guards the receive side, meaning starting and
        /// stopping postback, the async receive handler, MemoryStr and cachePressures. Because the
        /// two locks are distinct, draining the reading cache does not wait behind a device command
        /// held under locker.
        /// </summary>
        private readonly object locker2 = new object();

        /// <summary>
        /// 截断字符
        /// </summary>
        private string MemoryStr = string.Empty;
        /// <summary>
        /// 设备信息
        /// </summary>
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("DPSEX");
        /// <summary>
        /// 设备下级的设备清单
        /// </summary>
        List<ISolutionDevice> _ISubDevices;
        /// <summary>
        /// 设备上级的设备
        /// </summary>
        ISolutionDevice _HostDevice;
        /// <summary>
        /// 数据采集事件
        /// </summary>
        DeviceDataReceivedHandler _OnInstrumentComm;
        /// <summary>
        /// 设备通信实例对象
        /// </summary>
        public override BaseDevice CommInstance
        {
            get { return _DeviceCommInstance; }
            // Because of the as-cast, assigning a BaseDevice that is not a DPSEXBase stores null
            // in _DeviceCommInstance.
            set { _DeviceCommInstance = value as DPSEXBase; }
        }

        /// <summary>
        /// 串口设置对象
        /// </summary>
        public SerialPortConfig SerialPortConfig
        {
            get { return _SerialPortConfig; }
            set { _SerialPortConfig = value; }
        }

        #region 数据采集

        /// <summary>
        /// Polling period in milliseconds for the synchronous upload thread. The thread reads the
        /// field again before every sleep, so a change made through SyncReceiveInterval takes
        /// effect on the next cycle.
        /// </summary>
        int _SyncReceiveInterval = 300;
        /// <summary>
        /// 数据采集线程
        /// </summary>
        Thread SyncDataUploadThread;

        /// <summary>
        /// 支持的通信方式
        /// </summary>
        ObservableCollection<Device.Communications.CommunicationMode> _commModes = new ObservableCollection<Device.Communications.CommunicationMode>() { 
            Device.Communications.CommunicationMode.SerialPort, Device.Communications.CommunicationMode.Network, Device.Communications.CommunicationMode.HostToRelay };
 
        #region 设备信息

        /// <summary>
        /// Range count reported by GetManyRangeCount. The start value -1, which is also set when
        /// the device reports no ranges or error code "1018", sends every user-calibration method
        /// to the single-range PCal commands. A positive count sends them to the multi-range
        /// commands instead. Only UserCalibraionInitialize changes this value.
        /// </summary>
        int MultiPressureRangeCount = -1;
        #endregion

        /// <summary>
        /// 是否支持数据的直接写入模式。若该值为false，则相关接口函数不应该被调用。
        /// </summary>
        bool _IsSupportWriteDirect = true;
        /// <summary>
        /// 是否支持标零（即：非量程标零）。若该值为false，则该接口不应该被调用。
        /// </summary>
        bool _IsSupportCancelZero = true;
        /// <summary>
        /// 是否支持检出历史校准数据。
        /// </summary>
        bool _IsSupportGetHistoryCalibraionData = true;
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public DPSEXDevice()
        {
            // The self-reference lets the class call its own explicit interface members, such as
            // CommSettings and HostDevice, through a typed reference.
            ISolutionDeviceInterface = this;
            // Serial settings are loaded under the "DPSEX" key. InitializeCommunication replaces
            // them only when a configuration supplies its own.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("DPSEX");
        }
        /// <summary>
        /// 构造函数 以已有的模块化基类创建本设备
        /// </summary>
        /// <param name="pressureModuleDevice"></param>
        public DPSEXDevice(DigitalPressureModuleBase pressureModuleDevice)
            : this()
        {
            // Copies the communication settings, the host and the comm instance from an existing
            // module, so the new object talks over the same channel. A comm instance that is not a
            // DPSEXBase ends up as null.
            IPressureGauge gauge = pressureModuleDevice;
            ((IDevice)ISolutionDeviceInterface).CommSettings = ((IDevice)gauge).CommSettings;
            ISolutionDeviceInterface.HostDevice = ((ISolutionDevice)gauge).HostDevice;
            _DeviceCommInstance = pressureModuleDevice.CommInstance as DPSEXBase;
        }

        #region IPressureGauge成员

        /// <summary>
        /// 设置通道
        /// </summary>
        /// <param name="channelType"></param>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            // Channel selection is delegated to the host. With no host, or with a host that is not
            // a pressure gauge, the call does nothing.
            if (_HostDevice != null)
            {
                if (_HostDevice is IPressureGauge)
                {
                    (_HostDevice as IPressureGauge).SetPressureChannel(channelType);
                }
            }
        }
        /// <summary>
        /// 获取压力基准误差
        /// </summary>
        /// <returns></returns>
        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            // No accuracy data is provided, so callers always receive null.
            return null;
        }

        #endregion

        #region IMultiPressureRange成员
        /// <summary>
        /// 获取量程带宽
        /// </summary>
        /// <returns></returns>
        MultiPressureRange IMultiPressureRange.GetMultiPressureRange()
        {
            lock (locker)
            {
                MultiPressureRange range = new MultiPressureRange();
                range.Ranges = new List<MetrologyBase.PressureRange>();
                // Asks the device how many ranges it has. For a positive count it reads the ranges
                // by ID from 1 up to that count and skips failed or empty ones, so three ranges
                // with ID 2 empty give a list of two. A count of zero or less falls back to the
                // single range from GetPressureRange. The list may be empty but is returned
                // non-null.
                iResponse<int> res = _DeviceCommInstance.GetManyRangeCount();
                if (res.Result > 0)
                {
                    for (int i = 1; i <= res.Result; i++)
                    {
                        iResponse<PressureRangeDetailedInfo> res_range = _DeviceCommInstance.GetManyRangeInfoByID(i);
                        if (res_range.IsCorrect && !res_range.Result.Range.IsEmpty())
                        {
                            range.Ranges.Add((res_range.Result.Range).ToACal());
                        }
                    }
                }
                else
                {
                    iResponse<Selbera.Domain.Mechanics.PressureRange> res_single = _DeviceCommInstance.GetPressureRange();
                    if (res_single.IsCorrect && !res_single.Result.IsEmpty())
                    {
                        range.Ranges.Add(res_single.Result.ToACal());
                    }
                }
                return range;
            }
        }

        #endregion

        /// <summary>
        /// 设备号
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            // Fixed identifier, the same text used as the serial-config key and the DeviceInfo
            // name.
            get { return "DPSEX"; }
        }


        /// <summary>
        /// 设备下级的设备清单 用设置
        /// </summary>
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

        /// <summary>
        /// 设备上级的设备 用设置
        /// </summary>
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get
            {
                return this._HostDevice;
            }
            set
            {
                this._HostDevice = value;
            }
        }
        /// <summary>
        /// 判断模块是否在在线状态(通过该接口判断, 模块是有否在线)
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.IsExist()
        {
            lock (locker)
            {
                // The presence check goes straight to the comm instance; the host device is not
                // consulted.
                return _DeviceCommInstance.IsExist();
            }
        }

        /// <summary>
        /// 设备基础信息
        /// </summary>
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
        /// 该设备是否处于错误状态
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get
            {
                // Error state is not tracked, so HasError is constantly false.
                return false;
            }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A new collection is built on every read, so entries added to a returned collection
            // are not seen by the next read.
            get { return new DeviceErrorMessageCollection(1); }
        }

        /// <summary>
        /// 获取设备SN 如果设备只有一个的业务设备 则直接取默认SN号
        /// </summary>
        /// <returns>sn</returns>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (locker)
            {
                // Serial number from the device. A failed request returns an empty string, not
                // null.
                iResponse<string> response = _DeviceCommInstance.GetSerialNumber();
                if (response.IsCorrect)
                {
                    return response.Result;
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
            lock (locker)
            {
                iResponse<Selbera.Comm.Data.Common.iVersion> res = _DeviceCommInstance.GetiVersion();
                if (res.IsCorrect)
                {
                    var result = res.Result;
                    // The device type is the Prefix part of the version record, not the full
                    // version string that GetDeviceVersion returns.
                    return result.Prefix;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// 获取软件版本
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (locker)
            {
                iResponse<string> response = _DeviceCommInstance.GetVersion();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 初始化设备
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument = null)
        {
            // No initialization work is done. Every argument, including null, reports success.
            return true;
        }
        /// <summary>
        /// 锁定设备键盘
        /// </summary>
        /// <param name="isLock"></param>
        /// <returns></returns>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (locker)
            {
                if (_HostDevice != null)
                {
                    // Keyboard locking is forwarded to the host. A standalone module reports
                    // success without sending anything.
                    return _HostDevice.LockKeyboard(isLock);
                }
                return true;
            }
        }
        /// <summary>
        /// 消除错误
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.LostTrouble()
        {
            // Clearing errors sends no device command and always succeeds.
            return true;
        }
        /// <summary>
        /// 重置设备
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.Reset()
        {
            // Reset sends no device command and always returns true.
            return true;
        }

        /// <summary>
        /// 数据采集事件
        /// </summary>
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add
            {
                // Handlers stored here are raised both by the polling thread and by
                // CommInstance_DataReceived.
                _OnInstrumentComm += value;
            }
            remove
            {
                _OnInstrumentComm -= value;
            }
        }

        /// <summary>
        /// 数据采集线程的拉取信息的时间间隔
        /// </summary>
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
        /// 启动数据采集线程 这个线程通过拉取的方法来进行获得数据
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (locker2)
            {
                // The mode is chosen by IsASyncReceived, which only RegisterAsyncReceivedHandler
                // turns on. In async mode the device is told to push readings continuously, unless
                // a host exists, in which case nothing is sent. In sync mode a background polling
                // thread is created instead.
                if ((this as IDevice).IsASyncReceived)
                {
                    if (_HostDevice != null)
                    {
                        return;
                    }
                    _DeviceCommInstance.SetContinuousUploadState(OpenCloseState.Open);
                }
                else
                {
                    // Only one polling thread exists at a time. A repeated call while the field is
                    // set does nothing until StopDataRecieve or Dispose clears it.
                    if (SyncDataUploadThread == null)
                    {
                        SyncDataUploadThread = new Thread(() =>
                        {
                            // The loop has no exit condition; Abort in StopDataRecieve or Dispose
                            // stops it, as does process exit. Each cycle sleeps
                            // _SyncReceiveInterval ms, reads one pressure and raises
                            // OnInstrumentComm with a one-item list. At the default 300 ms, that
                            // gives somewhat under 3.3 readings per second once read time is
                            // added.
                            while (true)
                            {
                                Thread.Sleep(_SyncReceiveInterval);

                                Cal2.MetrologyBase.Pressure p = (this as IPressureGauge).GetPressure();
                                if (_OnInstrumentComm != null)
                                {
                                    _OnInstrumentComm((this as ISolutionDevice), new List<MeasureValueBase>() { p });
                                }
                            }
                        });
                        // As a background thread, it does not keep the process alive at shutdown.
                        SyncDataUploadThread.IsBackground = true;
                        SyncDataUploadThread.Start();
                    }
                }
            }
        }

        /// <summary>
        /// 停止接受
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
            lock (locker2)
            {
                // Mirrors StartPostbackData. A hosted module sends nothing; otherwise continuous
                // upload is closed, with one retry after 300 ms if the first request is not
                // acknowledged. The retry's result is not checked.
                if ((this as IDevice).IsASyncReceived)
                {
                    if (_HostDevice != null)
                        return;
                    iResponse response = _DeviceCommInstance.SetContinuousUploadState(OpenCloseState.Close);
                    if (!response.IsCorrect)
                    {
                        Thread.Sleep(300);
                        _DeviceCommInstance.SetContinuousUploadState(OpenCloseState.Close);
                    }
                }
                else
                {
                    if (SyncDataUploadThread != null)
                    {
                        // In sync mode the polling thread is aborted and the field is cleared, so
                        // a later StartPostbackData can create a fresh thread.
                        SyncDataUploadThread.Abort();
                        SyncDataUploadThread = null;
                    }
                }
            }
        }
        /// <summary>
        /// 结合工站概念 如果是虚拟设备 建议使用true优化
        /// </summary>
        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }
        /// <summary>
        /// 支持的通信方式
        /// </summary>
        ObservableCollection<Device.Communications.CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        /// <summary>
        /// 默认通信方式
        /// </summary>
        Device.Communications.CommunicationMode ISolutionDevice.DefaultCommMode
        {
            // The default is relaying through the host, not SerialPort, even though SerialPort is
            // listed first in SupportCommModes.
            get { return Device.Communications.CommunicationMode.HostToRelay; }
        }
        /// <summary>
        /// 初始化设备连接信息
        /// </summary>
        /// <param name="config"></param>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // Builds CommSettings for the chosen mode. It only stores the settings and does not
            // open a connection. A mode that matches no branch leaves CommSettings unchanged.
            if (config.CommunicationMode == Device.Communications.CommunicationMode.SerialPort)
            {
                // A configuration without serial settings keeps the ones loaded in the
                // constructor. The port name always comes from config.SerialPort.
                if (config.SerialPortConfig != null)
                    _SerialPortConfig = config.SerialPortConfig;
                ((IDevice)ISolutionDeviceInterface).CommSettings = new SerialPortCommSettings(config.SerialPort, this._SerialPortConfig.Baudrate, this._SerialPortConfig.DataBits, this._SerialPortConfig.StopBits, this._SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == Device.Communications.CommunicationMode.Network)
            {
                ((IDevice)ISolutionDeviceInterface).CommSettings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
            }
            else if (config.CommunicationMode == Device.Communications.CommunicationMode.HostToRelay)
            {
                ((IDevice)ISolutionDeviceInterface).CommSettings = ((IDevice)_HostDevice).CommSettings;
            }
            else if (config.CommunicationMode == Device.Communications.CommunicationMode.USB)
            {
                // Vid and Pid are read as hexadecimal text without a "0x" prefix, so "1A2B"
                // becomes 6699. TryParse's return value is ignored, so text that fails to parse
                // leaves the value at 0.
                ushort vid, pid;
                ushort.TryParse(config.Vid, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out vid);
                ushort.TryParse(config.Pid, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out pid);

                ((IDevice)ISolutionDeviceInterface).CommSettings = new UsbCommSettings(vid, pid);
            }
            else if (config.CommunicationMode == Device.Communications.CommunicationMode.Bluetooth)
            {
                // IsBLEDevice false selects plain BLE settings; true selects the BLED settings,
                // which also take config.BLEDSerialPort. In both branches the MAC text has its
                // colons removed and is parsed as one hexadecimal ulong, so "0A:1B:2C:3D:4E:5F"
                // becomes 0x0A1B2C3D4E5F. Both branches pass the same two fixed identifier
                // strings.
                if (!config.IsBLEDevice)
                {
                    BLECommSettings bleSettings = new BLECommSettings(ulong.Parse(config.BLEMacAddress.Replace(":", ""), System.Globalization.NumberStyles.HexNumber),
                                                                                        "41444449-5445-4C42-4C45-4D4F44554C49",
                                                                                        "41444449-5445-4C42-4C45-4D4F44554C44", config.AdvVersion);
                    // WorkMode is set after construction: BLE here and BLED for the other settings
                    // type.
                    bleSettings.WorkMode = CommMode.BLE;
                    ((IDevice)ISolutionDeviceInterface).CommSettings = bleSettings;
                }
                else
                {
                    BLEDCommSettings bledSettings = new BLEDCommSettings(config.BLEDSerialPort, ulong.Parse(config.BLEMacAddress.Replace(":", ""), System.Globalization.NumberStyles.HexNumber),
                                            "41444449-5445-4C42-4C45-4D4F44554C49",
                                            "41444449-5445-4C42-4C45-4D4F44554C44", config.AdvVersion);
                    bledSettings.WorkMode = CommMode.BLED;
                    ((IDevice)ISolutionDeviceInterface).CommSettings = bledSettings;
                }
            }
        }

        /// <summary>
        /// 根据模块化平台的需求判定该设备是否可以被使用
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            // No requirement check is made; every argument is accepted.
            return true;
        }

        /// <summary>
        /// 设备的功能类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Only IPressureGauge is claimed as a function type, even though the class also
            // implements interfaces such as IDigitalBarometer.
            if (type == typeof(IPressureGauge))
                return true;
            return false;
        }

        /// <summary>
        /// 是否是设备主机
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            // The module never acts as host for any device ID.
            return false;
        }
        #region IDevice成员
        /// <summary>
        /// 设备地址
        /// </summary>
        int IDevice.DeviceAddress
        {
            get
            {
                // The address lives on the comm instance, and SetDeviceAddress changes it there.
                return _DeviceCommInstance.Address;
            }
        }
        /// <summary>
        /// 是否支持设备地址
        /// </summary>
        bool IDevice.SupportDeviceAddress
        {
            get
            {
                // Addressing is offered only when the module stands alone; behind a host the
                // address is not configurable.
                if (_HostDevice == null)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 设置设备地址的方法
        /// </summary>
        /// <param name="deviceAddress"></param>
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            // With a host set, the requested address is ignored, which matches
            // SupportDeviceAddress returning false.
            if (_HostDevice == null)
            {
                _DeviceCommInstance.Address = deviceAddress;
            }
        }

        /// <summary>
        /// 是否支持配置USB地址口
        /// </summary>
        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }
        /// <summary>
        /// 设备通讯实例对象引用
        /// </summary>
        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }
        /// <summary>
        /// 通讯设置
        /// </summary>
        CommSettings _CommSettings;
        /// <summary>
        /// 通讯设置
        /// </summary>
        CommSettings IDevice.CommSettings
        {
            get
            {
                // Stored settings only; assigning them does not reconnect. InitializeCommunication
                // and the wrapping constructor write here, and SetFastReadingMode changes the
                // Baudrate of the stored serial settings in place.
                return _CommSettings;
            }
            set
            {
                _CommSettings = value;
            }
        }
        /// <summary>
        /// 是否在线（被程序启动或其它原因关闭时说明设备已不是在线状态）
        /// </summary>
        bool IDevice.Online
        {
            // Online reflects the comm instance's Connected flag; no device query is made.
            get { return _DeviceCommInstance.Connected; }
        }
        /// <summary>
        /// 是否启用该设备（当该设备不启用时，任何针对此设备的操作不应成功）
        /// </summary>
        bool IDevice.Enabled
        {
            get
            {
                // Enabled is kept on the comm instance. CommInstance_DataReceived returns at once
                // while it is false.
                return _DeviceCommInstance.Enabled;
            }
            set
            {
                _DeviceCommInstance.Enabled = value;
            }
        }

        /// <summary>
        /// 关闭前执行的操作
        /// </summary>
        void IDevice.OnBeforeClose()
        { }
        /// <summary>
        /// 关闭设备的通讯通道
        /// </summary>
        void IDevice.Close()
        {
            // Closes the channel only. A running polling thread keeps going until StopDataRecieve
            // or Dispose.
            _DeviceCommInstance.Close();
        }


        /// <summary>
        /// 设备是否支持异步读写
        /// </summary>
        bool _IsASyncReceived;
        /// <summary>
        /// Set true by RegisterAsyncReceivedHandler and false by UnRegisiterAsyncReceivedHandler.
        /// StartPostbackData and StopDataRecieve use it to choose between continuous upload and the
        /// polling thread.
        /// </summary>
        bool IDevice.IsASyncReceived
        {
            get
            {
                return _IsASyncReceived;
            }
        }

        /// <summary>
        /// Re-entry guard for CommInstance_DataReceived. It is set for the duration of one handler
        /// run and cleared in that run's finally block.
        /// </summary>
        bool _IsHandlingAsyncMessage;
        bool IDevice.IsHandlingAsyncMessage
        {
            get
            {
                return this._IsHandlingAsyncMessage;
            }
        }

        /// <summary>
        /// 顺序通讯开启后如果下位机会主动发送消息 需要启动异步处理 否则数据会被丢弃
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing, so an event raised right after subscription
            // already passes the IsASyncReceived check in the handler. The handler is attached to
            // the underlying IClient, not to the DPSEXBase wrapper.
            _IsASyncReceived = true;
            (((IDevice)ISolutionDeviceInterface).DeviceCommInstance.CommInstance as IClient).DataReceived += CommInstance_DataReceived;
        }
        /// <summary>
        /// 取消异步模式
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            (((IDevice)ISolutionDeviceInterface).DeviceCommInstance.CommInstance as IClient).DataReceived -= CommInstance_DataReceived;
            // The handler is removed first and the flag cleared afterwards. Calling this a second
            // time only removes a delegate that is no longer attached, which has no effect.
            _IsASyncReceived = false;
        }

        #region IDisposable成员
        /// <summary>
        /// 释放
        /// </summary>
        void IDisposable.Dispose()
        {
            // Stops the polling thread the same way StopDataRecieve does in sync mode, then
            // disposes the underlying communication object. SetFastReadingMode calls this between
            // Close and Open when it reopens the module.
            if (SyncDataUploadThread != null)
            {
                SyncDataUploadThread.Abort();
                SyncDataUploadThread = null;
            }

            _DeviceCommInstance.CommInstance.Dispose();
        }
        #endregion
        #endregion
        #region IMeasuringCapability成员

        /// <summary>
        /// 标识当前设备显示量程的接口类型
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            // Display range information is taken from the IPressureGauge side of this device.
            get { return typeof(IPressureGauge); }
        }
        #endregion

        #region IPressureModuleUserCalibration 成员

        /// <summary>
        /// 是否支持数据的直接写入模式。若该值为false，则相关接口函数不应该被调用。
        /// </summary>
        bool IPressureModuleUserCalibration.IsSupportWriteDirect
        {
            // Constant true; nothing assigns _IsSupportWriteDirect after its declaration.
            get { return _IsSupportWriteDirect; }
        }

        /// <summary>
        /// 是否支持标零（即：非量程标零）。若该值为false，则该接口不应该被调用。
        /// </summary>
        bool IPressureModuleUserCalibration.IsSupportCancelZero
        {
            // Starts true and becomes false in UserCalibraionInitialize when the module reports an
            // absolute pressure type.
            get { return _IsSupportCancelZero; }
        }

        /// <summary>
        /// 是否支持检出历史校准数据。
        /// </summary>
        bool IPressureModuleUserCalibration.IsSupportGetHistoryCalibraionData
        {
            // Constant true; nothing assigns this flag after its declaration.
            get { return _IsSupportGetHistoryCalibraionData; }
        }

        /// <summary>
        /// 初始化校准数据，包含读取量程，标识是否支持非量程标零、是否支持写入历史校准数据，是否支持直接写入等信息。
        /// </summary>
        /// <returns></returns>
        bool IPressureModuleUserCalibration.UserCalibraionInitialize()
        {
            lock (locker)
            {
                try
                {
                    // Two reads decide the calibration mode. The range detail sets
                    // _IsSupportCancelZero, false for absolute modules, and a failed read keeps
                    // the previous value. The range count then sets MultiPressureRangeCount, which
                    // every later calibration call branches on, so a multi-range module uses its
                    // multi-range commands only after this method has run.
                    var t1 = _DeviceCommInstance.GetPressureRangeDetailedInfo();
                    if (t1 != null && t1.IsCorrect)
                    {
                        _IsSupportCancelZero = t1.Result.Type != Selbera.Comm.Data.Common.PressureType.Absolute;
                    }
                    var tempResult1 = _DeviceCommInstance.GetManyRangeCount();
                    // Worked cases: a count of 0 or error "1018" gives -1 and success; a count of
                    // 4 gives 4 and success. Any other error returns false and leaves
                    // MultiPressureRangeCount unchanged.
                    if ((tempResult1.IsCorrect && tempResult1.Result <= 0) || (!tempResult1.IsCorrect && tempResult1.ErrorCode.Code == "1018"))//不支持该指令
                    {
                        MultiPressureRangeCount = -1;
                    }
                    else if (tempResult1.IsCorrect && tempResult1.Result > 0)
                    {
                        MultiPressureRangeCount = tempResult1.Result;
                    }
                    else
                    {
                        return false;
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    // The exception is logged and reported as false, the same pattern the
                    // calibration methods below follow.
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// 用户清零
        /// </summary>
        /// <returns></returns>
        bool IPressureModuleUserCalibration.RestoreCalibrationData()
        {
            lock (locker)
            {
                try
                {
                    // A single command whose result is the device's acknowledgement. It does not
                    // depend on MultiPressureRangeCount.
                    return _DeviceCommInstance.PCal_UserReset().IsCorrect;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// 源清零
        /// </summary>
        /// <returns></returns>
        bool IPressureModuleUserCalibration.CancleZero()
        {
            lock (locker)
            {
                try
                {
                    // This method does not check _IsSupportCancelZero before sending the zeroing
                    // command.
                    return _DeviceCommInstance.CanclePressureZero().IsCorrect;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// 绝压源校零
        /// </summary>
        /// <param name="calData"></param>
        /// <returns></returns>
        bool IPressureModuleUserCalibration.AbsModuleZero(PressureCalibrationPointData calData)
        {
            lock (locker)
            {
                try
                {
                    // calData, its ActualValue and its ReferenceValue must all be non-null. Only
                    // the reference value and the unit parsed from StrUnit are sent to the device.
                    if (calData == null || calData.ActualValue == null || calData.ReferenceValue == null)
                        return false;

                    return _DeviceCommInstance.AbsolutePressureZero(
                        new Selbera.Comm.Data.DPSEX.DPS_EXPressureData(calData.ReferenceValue.Value, Selbera.Domain.Unit.Parse(calData.StrUnit))).IsCorrect;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// 获取用户校准数据
        /// </summary>
        /// <returns></returns>
        PressureCalibrationData IPressureModuleUserCalibration.GetCalibraionData()
        {
            lock (locker)
            {
                try
                {
                    // Reads the stored user calibration back. On the single-range path the device
                    // state must report user calibration with 2 or 3 points; on the multi-range
                    // path the point count must be positive. Both paths attach the date when it
                    // parses and skip points whose read fails, so the list can be shorter than the
                    // count. An unmet precondition or an exception yields null.
                    if (MultiPressureRangeCount <= 0)//单模块多量程功能未启用或者发送指令失败
                    {
                        iResponse<PressureCalState> res = _DeviceCommInstance.PCAL_GetState();
                        if (res.IsCorrect && res.Result.IsUCal)
                        {
                            int pointCount = res.Result.CalItemCount;
                            if (pointCount != 2 && pointCount != 3)
                            {
                                return null;
                            }
                            PressureCalibrationData data = new PressureCalibrationData();
                            var res0 = _DeviceCommInstance.PCal_GetUserDate();
                            if (res0.IsCorrect && !string.IsNullOrEmpty(res0.Result))
                            {
                                DateTime dt = DateTime.MinValue;
                                // An unparsable date string leaves CalibrationDate at its default,
                                // and the points are still returned.
                                if (DateTime.TryParse(res0.Result, out dt))
                                {
                                    data.CalibrationDate = dt;
                                }
                            }
                            data.Datas = new System.Collections.ObjectModel.ObservableCollection<PressureCalibrationPointData>();
                            for (int i = 1; i <= pointCount; i++)
                            {
                                // Maps point position to calibration slot, the same mapping
                                // SetCalibrationData uses. With 3 points, 1→CalItem1, 2→CalItem2
                                // and 3→CalItem3. With 2 points the first slot is skipped, so
                                // 1→CalItem2 and 2→CalItem3.
                                PressureCalItem en = 0;
                                if (pointCount == 2)
                                {
                                    switch (i)
                                    {
                                        case 1:
                                            en = PressureCalItem.CalItem2;
                                            break;
                                        case 2:
                                            en = PressureCalItem.CalItem3;
                                            break;
                                    }
                                }
                                else
                                {
                                    switch (i)
                                    {
                                        case 1:
                                            en = PressureCalItem.CalItem1;
                                            break;
                                        case 2:
                                            en = PressureCalItem.CalItem2;
                                            break;
                                        case 3:
                                            en = PressureCalItem.CalItem3;
                                            break;
                                    }
                                }
                                var res1 = _DeviceCommInstance.PCal_GetUserPoint(en);
                                if (res1.IsCorrect)
                                {
                                    // Index here is the loop position, while the multi-range
                                    // branch uses the index the device reports.
                                    data.Datas.Add(new PressureCalibrationPointData()
                                    {
                                        Index = i,
                                        ReferenceValue = res1.Result.StandardValue,
                                        ActualValue = res1.Result.MeasureValue,
                                        StrUnit = res1.Result.Unit.Display
                                    });
                                }
                            }
                            return data;
                        }
                    }
                    else
                    {
                        var res = _DeviceCommInstance.GetUserManyRangeCalibrationPointCount();
                        if (res.IsCorrect && res.Result > 0)
                        {
                            PressureCalibrationData data = new PressureCalibrationData();
                            var res0 = _DeviceCommInstance.PCal_GetUserDate();
                            if (res0.IsCorrect && !string.IsNullOrEmpty(res0.Result))
                            {
                                DateTime dt = DateTime.MinValue;
                                if (DateTime.TryParse(res0.Result, out dt))
                                {
                                    data.CalibrationDate = dt;
                                }
                            }
                            data.Datas = new System.Collections.ObjectModel.ObservableCollection<PressureCalibrationPointData>();
                            for (int i = 1; i <= res.Result; i++)
                            {
                                // Points are requested by 1-based position, up to the count the
                                // device reported.
                                var res1 = _DeviceCommInstance.GetUserManyRangeCalibrationPointData(i);
                                if (res1.IsCorrect)
                                {
                                    data.Datas.Add(new PressureCalibrationPointData()
                                    {
                                        Index = res1.Result.Index,
                                        ReferenceValue = res1.Result.StandardValue,
                                        ActualValue = res1.Result.MeasureValue,
                                        StrUnit = res1.Result.Unit.Display
                                    });
                                }
                            }
                            return data;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                return null;
            }
        }

        /// <summary>
        /// 获取当前支持的校准方式
        /// </summary>
        /// <returns></returns>
        List<PressureModuleCalibrationType> IPressureModuleUserCalibration.GetSupportedCalibrationType()
        {
            // A failed range read falls into the else branch and offers MultiPoint only.
            // SinglePoint is offered only when the module reports an absolute type.
            var res = _DeviceCommInstance.GetPressureRangeDetailedInfo();
            if (res.IsCorrect && res.Result.Type == Selbera.Comm.Data.Common.PressureType.Absolute)
            {
                return new List<PressureModuleCalibrationType> { PressureModuleCalibrationType.MultiPoint, PressureModuleCalibrationType.SinglePoint };
            }
            else
            {
                return new List<PressureModuleCalibrationType> { PressureModuleCalibrationType.MultiPoint };
            }
        }

        /// <summary>
        /// 获取默认校准点
        /// </summary>
        /// <returns></returns>
        List<PressureCalibrationPointData> IPressureModuleUserCalibration.GetDefaultCalibrationPoints(PressureModuleCalibrationType type)
        {
            lock (locker)
            {
                try
                {
                    // Proposes set points from the module's range. A failure, an empty main range,
                    // or an empty list of candidate ranges yields an empty list, not null.
                    var res = _DeviceCommInstance.GetPressureRangeDetailedInfo();
                    if (res.IsCorrect && !res.Result.Range.IsEmpty())
                    {
                        var range = res.Result.Range;
                        if (type == PressureModuleCalibrationType.MultiPoint)//多点
                        {
                            List<Selbera.Domain.Mechanics.PressureRange> ranges = new List<Selbera.Domain.Mechanics.PressureRange>();
                            // With multi-range disabled, the module's main range is the only
                            // input. Otherwise every non-empty range with ID
                            // 1..MultiPressureRangeCount is collected, so the value left by the
                            // last UserCalibraionInitialize decides which path runs.
                            if (MultiPressureRangeCount <= 0)//单模块多量程功能未启用或者发送指令失败
                            {
                                ranges = new List<Selbera.Domain.Mechanics.PressureRange>() { range };
                            }
                            else
                            {
                                for (int i = 1; i <= MultiPressureRangeCount; i++)
                                {
                                    var res_range = _DeviceCommInstance.GetManyRangeInfoByID(i);
                                    if (res_range.IsCorrect && !res_range.Result.Range.IsEmpty())
                                    {
                                        ranges.Add(res_range.Result.Range);
                                    }
                                }
                            }

                            if (ranges.Count > 0)
                            {
                                // The helper returns kPa values. Each one is converted to the unit
                                // of the main range read at the top, even when several ranges were
                                // passed in. SetPointValue and ReferenceValue both receive the
                                // converted value, and indexes run from 1.
                                var ulist = PressureCalibrationPointHelper.GetDefaultCalibrationPointsWithkPa(ranges, res.Result.Type);
                                List<PressureCalibrationPointData> lis = new List<PressureCalibrationPointData>();
                                for (int i = 1; i <= ulist.Count; i++)
                                {
                                    //将这个量程中的点取出(单位是kPa)转换到量程单位
                                    var destUnit = range.Unit;
                                    var k = UnitConverter.TransferUnit(ulist[i - 1], MetrologyBase.PressureUnit.kPa, destUnit.ToACal());
                                    lis.Add(new PressureCalibrationPointData() { Index = i, SetPointValue = k, ReferenceValue = k, StrUnit = range.Unit.Display });
                                }
                                return lis;
                            }
                        }
                        else//单点 100kpa
                        {
                            // The single point is fixed at 100 kPa, expressed in the range unit:
                            // 0.1 for a range in MPa, 100 for a range in kPa.
                            const double v = 100D;
                            var destUnit = range.Unit;
                            var k = UnitConverter.TransferUnit(v, MetrologyBase.PressureUnit.kPa, destUnit.ToACal());
                            return new List<PressureCalibrationPointData>() { new PressureCalibrationPointData() { Index = 1, SetPointValue = k, ReferenceValue = k, StrUnit = range.Unit.Display } };
                        }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                return new List<PressureCalibrationPointData>();
            }
        }

        /// <summary>
        /// 获取校准点原始值
        /// </summary>
        /// <returns></returns>
        Cal2.MetrologyBase.Pressure IPressureModuleUserCalibration.GetOriginalValue()
        {
            lock (locker)
            {
                try
                {
                    // Raw reading used during calibration. A failed request or a null result gives
                    // Pressure.Empty. The unit text comes from Display here, while
                    // GetBarometerPressure uses ToString.
                    var res = _DeviceCommInstance.PCal_GetValidateBeforeData();
                    if (res.IsCorrect && res.Result != null)
                    {
                        double v = res.Result.MeasureValue;
                        Selbera.Domain.Unit u = res.Result.Unit;
                        return new MetrologyBase.Pressure(v, u.Display);
                    }
                    return MetrologyBase.Pressure.Empty;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return MetrologyBase.Pressure.Empty;
                }
            }
        }

        /// <summary>
        /// 开始校准
        /// </summary>
        /// <param name="pointCount"></param>
        bool IPressureModuleUserCalibration.StartCalibration(int pointCount)
        {
            lock (locker)
            {
                try
                {
                    // Each path first ends any session that may still be open, ignoring that
                    // command's result, and then starts a new one. The single-range path ignores
                    // pointCount. The multi-range path also sends the point count; if that fails,
                    // it stops the session it just started so the module is not left in
                    // calibration mode.
                    if (MultiPressureRangeCount <= 0)//单模块多量程功能未启用或者发送指令失败
                    {
                        //该机主机取消步骤是开始步骤
                        _DeviceCommInstance.PCal_UserCancel();
                        //开始校准模式
                        bool ok = _DeviceCommInstance.PCal_UserStart().IsCorrect;
                        return ok;
                    }
                    else
                    {
                        _DeviceCommInstance.StopUserManyRangeCalibration();
                        //开始校准模式
                        bool ok = _DeviceCommInstance.StartUserManyRangeCalibration().IsCorrect;
                        if (!ok) return false;
                        //设置校准点个数
                        ok = _DeviceCommInstance.SetUserManyRangeCalibrationPointCount(pointCount).IsCorrect;
                        if (!ok) _DeviceCommInstance.StopUserManyRangeCalibration();
                        return ok;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// 保存校准数据
        /// </summary>
        /// <param name="calData"></param>
        /// <returns></returns>
        bool IPressureModuleUserCalibration.SetCalibrationData(PressureCalibrationPointData calData, int pointsCount)
        {
            // The null checks run before the lock is taken, so rejected input returns false
            // without waiting on device traffic.
            if (calData == null || calData.ActualValue == null || calData.ReferenceValue == null)
                return false;
            lock (locker)
            {
                try
                {
                    if (MultiPressureRangeCount <= 0)//单模块多量程功能未启用或者发送指令失败
                    {
                        // The single-range path accepts only 2 or 3 points and Index 1..3. With 2
                        // points, Index 3 passes the range check but reaches the default case and
                        // returns false.
                        if (pointsCount != 2 && pointsCount != 3)
                        {
                            return false;
                        }
                        if (calData.Index < 1 || calData.Index > 3)
                        {
                            return false;
                        }
                        PressureCalItem pressureCalItem = 0;
                        if (pointsCount == 2)
                        {
                            switch (calData.Index)
                            {
                                case 1:
                                    pressureCalItem = PressureCalItem.CalItem2;
                                    break;
                                case 2:
                                    pressureCalItem = PressureCalItem.CalItem3;
                                    break;
                                default:
                                    return false;
                            }
                        }
                        else
                        {
                            switch (calData.Index)
                            {
                                case 1:
                                    pressureCalItem = PressureCalItem.CalItem1;
                                    break;
                                case 2:
                                    pressureCalItem = PressureCalItem.CalItem2;
                                    break;
                                case 3:
                                    pressureCalItem = PressureCalItem.CalItem3;
                                    break;
                                default:
                                    return false;
                            }
                        }
                        // PressureCalData resolves to the DPGW type through the using alias at the
                        // top of the file.
                        var data = new PressureCalData();
                        data.CalItem = pressureCalItem;
                        data.MeasureValue = calData.ActualValue.Value;
                        data.StandardValue = calData.ReferenceValue.Value;
                        data.Unit = Selbera.Domain.Unit.Parse(calData.StrUnit);

                        return _DeviceCommInstance.PCal_SetUserPoint(data).IsCorrect;
                    }
                    else
                    {
                        // Multi-range points pass Index straight through, and pointsCount is not
                        // checked; StartCalibration has already sent the count.
                        var data = new Selbera.Comm.Data.Common.LinearCorrectionData();
                        data.Index = calData.Index;
                        data.MeasureValue = calData.ActualValue.Value;
                        data.StandardValue = calData.ReferenceValue.Value;
                        data.Unit = Selbera.Domain.Unit.Parse(calData.StrUnit);

                        return _DeviceCommInstance.SetUserManyRangeCalibrationPointData(data).IsCorrect;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// 保存校准日期并完成校准
        /// </summary>
        /// <param name="lastCalDate"></param>
        /// <param name="nextCalDate"></param>
        /// <returns></returns>
        bool IPressureModuleUserCalibration.SaveAndCancelCalibraion(DateTime lastCalDate, DateTime nextCalDate)
        {
            lock (locker)
            {
                try
                {
                    if (MultiPressureRangeCount <= 0)//单模块多量程功能未启用或者发送指令失败
                    {
                        // The calibration is saved first, then the date is written as yyyy/MM/dd
                        // with the invariant culture, so the separator stays '/' under every
                        // system locale. The return value depends only on the save; the result of
                        // the date write is ignored.
                        var res = _DeviceCommInstance.PCal_UserSave();
                        if (res.IsCorrect)
                        {
                            _DeviceCommInstance.PCal_SetUserDate(lastCalDate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture));
                            return true;
                        }
                    }
                    else
                    {
                        var res = _DeviceCommInstance.SaveUserManyRangeCalibration();
                        if (res.IsCorrect)
                        {
                            _DeviceCommInstance.PCal_SetUserDate(lastCalDate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture));
                            return true;
                        }
                    }
                    return false;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// 取消校准
        /// </summary>
        /// <returns></returns>
        bool IPressureModuleUserCalibration.CancelCalibration()
        {
            lock (locker)
            {
                try
                {
                    if (MultiPressureRangeCount <= 0)//单模块多量程功能未启用或者发送指令失败
                    {
                        // Cancels with the command family chosen by MultiPressureRangeCount, the
                        // same command StartCalibration sends before it starts a session.
                        return _DeviceCommInstance.PCal_UserCancel().IsCorrect;
                    }
                    else
                    {
                        return _DeviceCommInstance.StopUserManyRangeCalibration().IsCorrect;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// 设置校准日期
        /// </summary>
        /// <param name="lastCalDate"></param>
        /// <param name="nextCalDate"></param>
        /// <returns></returns>
        bool IPressureModuleUserCalibration.SetCalibrationDate(DateTime lastCalDate, DateTime nextCalDate)
        {
            lock (locker)
            {
                // Writes only lastCalDate, in the same yyyy/MM/dd invariant format
                // SaveAndCancelCalibraion uses.
                return _DeviceCommInstance.PCal_SetUserDate(lastCalDate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture)).IsCorrect;
            }
        }

        #endregion

        #region DynamicPressureHighSpeedAcquisitionModule 成员

        /// <summary>
        /// Reading rate passed to the fast work mode. SetFastReadingMode reads it only at the
        /// moment fast mode is enabled, so it has to be set before that call.
        /// </summary>
        public int Frequency { get; set; }

        /// <summary>
        /// 设置快速读数模式(串口模块有效)。
        /// </summary>
        /// <param name="enable"></param>
        /// <returns></returns>
        bool IFastReadingPressure.SetFastReadingMode(bool enable)
        {
            lock (locker)
            {
                // Enabling works only over a serial port; with other settings nothing is sent and
                // true is still returned. The device is switched to 38400 baud first, while the
                // port still runs at the old rate; only then are the local settings changed and
                // the port reopened, so both ends meet at the new rate. Fast mode then starts with
                // Frequency, the async handler is registered, and StartPostbackData, now seeing
                // IsASyncReceived true, opens continuous upload.
                if (enable)
                {
                    var commSettings = (this as IDevice).CommSettings as SerialPortCommSettings;

                    if (commSettings != null)
                    {

                        var cRes = _DeviceCommInstance.SetBaudRate(BaudRateEnum.Baudrate_38400);
                        if (!cRes.IsCorrect)
                            return false;

                        commSettings.Baudrate = 38400;

                        //重开模块
                        (this as IDevice).Close();
                        (this as IDisposable).Dispose();

                        (this as IDevice).Open();

                        // A failure here returns false with the device and the port already at
                        // 38400 baud.
                        cRes = _DeviceCommInstance.SetWorkModeTestType(new WorkModeMeasure(WorkModeTestTypeEnum.快速数显, 1, Frequency));
                        if (!cRes.IsCorrect)
                            return false;
                        (this as IDevice).RegisterAsyncReceivedHandler();
                        (this as ISolutionDevice).StartPostbackData();
                    }
                }
                else
                {
                    // Disabling reverses the steps. Continuous upload is stopped while async mode
                    // is still on, the handler is unregistered, the device goes to 4800 baud, the
                    // local port is updated and reopened, and normal display mode returns. Command
                    // results are not checked, and true is returned even without serial settings.
                    var commSettings = (this as IDevice).CommSettings as SerialPortCommSettings;

                    (this as ISolutionDevice).StopDataRecieve();
                    (this as IDevice).UnRegisiterAsyncReceivedHandler();
                    _DeviceCommInstance.SetBaudRate(BaudRateEnum.Baudrate_4800);
                    if (commSettings != null)
                        commSettings.Baudrate = 4800;
                    //重开模块
                    (this as IDevice).Close();
                    (this as IDisposable).Dispose();
                    (this as IDevice).Open();

                    _DeviceCommInstance.SetWorkModeTestType(new WorkModeMeasure(WorkModeTestTypeEnum.普通数显, 1, 3));

                    // Readings gathered in fast mode are discarded rather than left for the
                    // getters.
                    cachePressures.Clear();
                }
                return true;
            }
        }

        /// <summary>
        /// 设置快速读数模式(串口模块有效)。
        /// </summary>
        /// <param name="enable"></param>
        /// <returns></returns>
        bool IFastReadingPressure.SetFastReadingMode(bool enable, MetrologyBase.Unit fastReadingPressureUnit)
        {
            // The unit argument is ignored, so both overloads behave the same.
            return (this as IFastReadingPressure).SetFastReadingMode(enable);
        }

        /// <summary>
        /// Readings parsed by CommInstance_DataReceived wait here until one of the two getters
        /// drains the list. Nothing bounds its size, so readings accumulate until a getter is
        /// called.
        /// </summary>
        List<Cal2.MetrologyBase.Pressure> cachePressures = new List<MetrologyBase.Pressure>();

        /// <summary>
        /// 获取标准器件快速回传时未及读出的压力值(接口使用者需要定时读取,避免数据积压)
        /// </summary>
        /// <returns></returns>
        List<Cal2.MetrologyBase.Pressure> IFastReadingPressure.GetUnreadingPressureValue()
        {
            lock (locker2)
            {
                // The copy and the clear happen inside locker2, so a reading added by the receive
                // handler lands either in this batch or in the next one.
                List<Cal2.MetrologyBase.Pressure> temp = new List<Cal2.MetrologyBase.Pressure>();
                foreach (var item in cachePressures)
                {
                    temp.Add(item);
                }
                cachePressures.Clear();
                return temp;
            }
        }

        /// <summary>
        /// End of the time window covered by the previous timestamp batch. DateTime.MinValue means
        /// no batch has been taken yet.
        /// </summary>
        DateTime lastTime = DateTime.MinValue;

        /// <summary>
        /// 获取标准器件快速回传时未及读出的压力值(接口使用者需要定时读取,避免数据积压)
        /// </summary>
        /// <returns></returns>
        List<PressureWithTimestamp> IFastReadingPressure.GetUnreadingPressureWithTimestamp(bool isEnableTimeRandom)
        {
            // This takes locker2, the same lock the receive handler holds while it adds to
            // cachePressures.
            lock (locker2)
            {
                // Readings carry no device time, so timestamps are spread evenly over the window
                // since the last call. A first call, or one made more than 3 s after the last,
                // assumes a 1 s window. For example, 10 cached readings in a 1000 ms window get
                // the times lastTime, +100 ms, and so on up to +900 ms.
                if (lastTime == DateTime.MinValue || (DateTime.Now - lastTime) > new TimeSpan(0, 0, 3))
                {
                    lastTime = DateTime.Now.AddSeconds(-1);
                }

                TimeSpan span = DateTime.Now - lastTime;
                // With an empty cache the loop below does not run, so this quotient goes unused.
                double temp = span.TotalMilliseconds / cachePressures.Count;
                List<PressureWithTimestamp> res = new List<PressureWithTimestamp>();
                for (int i = 0; i < cachePressures.Count; i++)
                {
                    res.Add(new PressureWithTimestamp() { PressureData = cachePressures[i], Timestamp = lastTime });
                    // Random.Next(-1, 1) returns -1 or 0, so the jitter shortens a step by 5 ms or
                    // leaves it unchanged. Seeding with i plus the current millisecond gives each
                    // step its own generator.
                    if(isEnableTimeRandom)
                        lastTime = lastTime.AddMilliseconds(temp + new Random(i + DateTime.Now.Millisecond).Next(-1, 1) * 5);
                    else
                        lastTime = lastTime.AddMilliseconds(temp);
                }
                cachePressures.Clear();
                // The next window starts now, whatever timestamps were assigned above.
                lastTime = DateTime.Now;
                return res;
            }
        }
        #endregion


        #region IDigitalBarometer 成员

        bool IDigitalBarometer.IsExist()
        {
            lock (locker)
            {
                // The same presence check as ISolutionDevice.IsExist.
                return this._DeviceCommInstance.IsExist();
            }
        }

        /// <summary>
        /// 数字表恢复到显示界面
        /// </summary>
        /// <returns></returns>
        bool IDigitalBarometer.SetScreenDisplay()
        {
            //DPS160模块化源无此操作
            lock (locker)
            {
                // Success is reported without sending anything to the device.
                return true;
            }
        }

        /// <summary>
        /// 获取被测仪器的序列号
        /// </summary>
        /// <returns></returns>
        string IDigitalBarometer.GetSerialNumber()
        {
            lock (locker)
            {
                iResponse<string> res = _DeviceCommInstance.GetSerialNumber();
                if (res.IsCorrect)
                    return res.Result;
                // Returns an empty string on failure, like GetDeviceCode.
                return "";
            }
        }
        /// <summary>
        /// 获取被测仪器的型号
        /// </summary>
        /// <returns></returns>
        string IDigitalBarometer.GetModel()
        {
            lock (locker)
            {
                // The model is not read from the device, so the result is always empty.
                return string.Empty;
            }
        }

        /// <summary>
        /// 设置数字表显示单位(统一用校准装置库)
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        bool IDigitalBarometer.SetBarometerUnit(string unit)
        {
            lock (locker)
            {
                // PressureUnit.Parse turns the unit text into a unit before sending. A parse
                // exception is not caught here.
                return _DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit)).IsCorrect;
            }
        }

        /// <summary>
        /// 获取数字表当前显示的压力值(统一用校准装置库)
        /// </summary>
        /// <returns></returns>
        Cal2.MetrologyBase.Pressure IDigitalBarometer.GetBarometerPressure()
        {
            lock (locker)
            {
                // The current reading. On failure the result is Pressure.Empty; on success it is
                // the value plus the unit's ToString text.
                iResponse<Selbera.Domain.Mechanics.Pressure> res = _DeviceCommInstance.GetPressure();
                if (res.IsCorrect)
                {
                    double v = res.Result.Value;
                    Selbera.Domain.Unit u = res.Result.Unit;
                    return new MetrologyBase.Pressure(v, u.ToString());
                }
                return MetrologyBase.Pressure.Empty;
            }
        }

        /// <summary>
        /// 获取数字表当前设置的量程(统一用校准装置库),本设备始终返回 PressureRange.Empty
        /// </summary>
        /// <returns></returns>
        MetrologyBase.PressureRange IDigitalBarometer.GetBarometerRange()
        {
            lock (locker)
            {
                return MetrologyBase.PressureRange.Empty;
            }
        }
        #endregion

        /// <summary>
        /// 设置设备的输出功能
        /// </summary>
        /// <param name="deviceCommInstance"></param>
        /// <param name="targetSourceChannelType"></param>
        /// <returns></returns>
        private bool DPC2_SetOutputPressureModule(DPC2Base deviceCommInstance, SourceChannelType targetSourceChannelType)
        {
            // Only the three pressure-module channels can be selected; any other target returns
            // false without contacting the device. If the calibrator already outputs the target,
            // nothing is sent. Otherwise the set command's acknowledgement decides the result.
            SourceChannelType[] toSet = {                              
                                            SourceChannelType.GENERAL_PRESSURE_MODULE,
                                            SourceChannelType.HIGH_PRESSURE_MODULE,
                                            SourceChannelType.LOW_PRESSURE_MODULE,
                                        };

            if (toSet.Contains(targetSourceChannelType))
            {
                var current = deviceCommInstance.GetCalibratorOutputFuction().Result;

                if (current == targetSourceChannelType)
                    return true;

                var res = deviceCommInstance.SetCalibratorOutputFunction(targetSourceChannelType);

                if (res.IsCorrect)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 异步接收事件
        /// </summary>
        void CommInstance_DataReceived()
        {
            lock (locker2)
            {
                // Three early exits: the device is disabled, async mode is off, or a handler run
                // is already in progress.
                if (!(this as IDevice).Enabled)
                    return;
                if (!(this as IDevice).IsASyncReceived)
                    return;
                if ((this as IDevice).IsHandlingAsyncMessage)
                    return;

                try
                {
                    _IsHandlingAsyncMessage = true;
                    // The work buffer starts from the leftover text of the previous run, so a
                    // frame split across reads is rebuilt.
                    string responseMsg = MemoryStr;
                    if (((this as IDevice).DeviceCommInstance.CommInstance as IClient).Available > 0)
                    {
                        byte[] buffer = null;
                        int available = ((this as IDevice).DeviceCommInstance.CommInstance as IClient).Read(out buffer);
                        if (available > 0)
                        {
                            // Bytes are decoded with the client's configured encoding and appended
                            // after the leftover. The leftover is then cleared because it is now
                            // part of responseMsg.
                            responseMsg = ((this as IDevice).DeviceCommInstance.CommInstance as IClient).Settings.Encoding.GetString(buffer);
                            responseMsg = MemoryStr + responseMsg;
                            MemoryStr = string.Empty;
                        }
                        else
                        {
                            // A zero-byte read still reprocesses the leftover text. When nothing
                            // was available, responseMsg starts from MemoryStr and the branch below
                            // keeps it.
                            responseMsg = MemoryStr;
                        }
                    }
                    // Frames end with '\0'. After Split, the last element is whatever followed the
                    // final terminator, and it is kept in MemoryStr. "A\0B\0C" processes A and B
                    // and keeps C; "A\0B\0" keeps an empty string. Text with no terminator at all
                    // is kept whole for the next run.
                    if (responseMsg.Contains("\0"))
                    {
                        var msg = responseMsg.Split('\0');
                        MemoryStr = msg[msg.Length - 1];
                        for (int i = 0; i < msg.Length - 1; i++)
                        {
                            string item = msg[i];
                            // Pieces shorter than 16 characters are dropped. A pressure frame has
                            // "*P", nine value characters at positions 2..10 and five unit
                            // characters at 11..15, so 16 characters keep both Substring calls in
                            // bounds. For example, "*P" + " 101.3250" + "  kPa" gives P = 101.325
                            // and unit "kPa" once the spaces are removed.
                            if (item.Length >= 16)
                            {
                                Cal2.MetrologyBase.Pressure data = Cal2.MetrologyBase.Pressure.Empty;
                                if (item.StartsWith("*P"))
                                {
                                    data.P = Convert.ToDouble(item.Substring(2, 9).Replace(" ", ""), System.Globalization.CultureInfo.InvariantCulture);
                                    data.SUnit = item.Substring(11, 5).Replace(" ", "");

                                    // Infinite or NaN values and empty units are skipped before
                                    // caching. The continue also skips the event for that frame.
                                    if (double.IsInfinity(data.P) || double.IsNaN(data.P))
                                        continue;
                                    if (Cal2.MetrologyBase.Unit.IsEmpty(data.Unit))
                                        continue;

                                    this.cachePressures.Add(data);
                                }

                                // A frame of 16 or more characters that does not start with "*P"
                                // still raises the event, carrying Pressure.Empty, but is not
                                // cached.
                                if (_OnInstrumentComm != null)
                                {
                                    _OnInstrumentComm(ISolutionDeviceInterface, new List<MeasureValueBase>() { data });
                                }
                            }
                        }
                    }
                    else
                    {
                        MemoryStr = responseMsg;
                    }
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
        }



        /// <summary>
        /// 获得量程并集
        /// </summary>
        /// <param name="rangeList"></param>
        /// <returns></returns>
        private MetrologyBase.PressureRange GetUnionRange(List<Selbera.Domain.Mechanics.PressureRange> rangeList)
        {
            // Starts from the first range and widens Down and Up across the rest, so [0, 100] and
            // [-50, 60] give [-50, 100]. Bounds are compared as raw numbers, and each bound takes
            // the unit of the range that supplied it. A null or empty list yields
            // PressureRange.Empty.
            MetrologyBase.PressureRange res = MetrologyBase.PressureRange.Empty;
            if (rangeList != null && rangeList.Count() > 0)
            {
                res = new MetrologyBase.PressureRange(rangeList[0].LowerValue, rangeList[0].UpperValue, rangeList[0].Unit.ToString());
                for (int i = 1; i < rangeList.Count(); i++)
                {
                    if (res == MetrologyBase.PressureRange.Empty)
                        res = new MetrologyBase.PressureRange(rangeList[i].LowerValue, rangeList[i].UpperValue, rangeList[i].Unit.ToString());
                    if (rangeList[i].LowerValue < res.Down.P)
                        res.Down = new Cal2.MetrologyBase.Pressure(rangeList[i].LowerValue, rangeList[i].Unit.ToString());
                    if (rangeList[i].UpperValue > res.Up.P)
                        res.Up = new Cal2.MetrologyBase.Pressure(rangeList[i].UpperValue, rangeList[i].Unit.ToString());
                }
            }
            return res;
        }
    }
}
