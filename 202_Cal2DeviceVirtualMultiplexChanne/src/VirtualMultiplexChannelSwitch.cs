/*
 * Stands in for a multiplex channel switch without touching any hardware, so code written for a
 * real switch can run against it. Every switching, wiring, current-commutation and connection call
 * returns success or does nothing, and the getters report fixed answers. The settable properties
 * only store their values in private fields, and reading them back returns the same references.
 * GetChannelProfile builds a new description on each call: one standalone board with a single
 * channel, number 1, which matches what GetCurrentChannel reports. Calls can come in any order,
 * because no method depends on state left by another.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Cal2.DomainModel.Temperatures;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;

namespace Cal2.Device.VirtualMultiplexChannelSwitch
{
    /// <summary>
    /// Registered through ConfigurableDevice with the key as written; all members apart from the
    /// constructor and CurrentDirection are explicit interface implementations, so callers must
    /// cast to the matching interface to reach them.
    /// </summary>
    [ConfigurableDevice("6520")]
    public class VirtualMultiplexChannelSwitch : IMultiplexChannelSwitch, ISolutionDevice, IDevice, IDisposable, IGetDataAcquisitionChannelProfile, ICurrentCommutation, IAutoMeasuringWire3RTD
    {
        #region 构造函数

        public VirtualMultiplexChannelSwitch()
        {
            // Keeps this instance under its ISolutionDevice view; explicit members such as
            // DeviceID can only be reached through an interface-typed reference.
            ISolutionDeviceInterface = this;
        }

        #endregion 构造函数

        #region ISolutionDevice成员

        /// <summary>
        /// Uses the same string as GetDeviceCode, GetDeviceType and the DeviceInfo name, so every
        /// identity query gives one consistent answer.
        /// </summary>
        string ISolutionDevice.DeviceID => "VirtualMultiplexChannelSwitch";

        /// <summary>
        /// 子设备(必须设置)
        /// </summary>
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            // The list is returned and stored as is, without a copy, so the caller and this device
            // share one list, and it stays null until someone assigns it.
            get { return _ISubDevices; }
            set { _ISubDevices = value; }
        }

        /// <summary>
        /// 宿主设备
        /// </summary>
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set { _HostDevice = value; }
        }

        /// <summary>
        /// 是否存在(必须检查)
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.IsExist()
        {
            // Takes the same lock as the other identity getters, then always reports the device as
            // present, since nothing physical has to be found.
            lock (_lock)
            {
                return true;
            }
        }

        /// <summary>
        /// 设备信息
        /// </summary>
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return _DeviceInfo; }
            set { _DeviceInfo = value; }
        }

        /// <summary>
        /// 是否有错误信息
        /// </summary>
        bool ISolutionDevice.HasError => false;

        /// <summary>
        /// 错误信息
        /// </summary>
        /// <returns></returns>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList => new DeviceErrorMessageCollection(1);

        /// <summary>
        /// 获取设备Code
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.GetDeviceCode()
        {
            // Returns the fixed code under _lock, like GetDeviceType and GetDeviceVersion.
            lock (_lock)
            {
                return "VirtualMultiplexChannelSwitch";
            }
        }

        /// <summary>
        /// 获取设备类型标识
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return "VirtualMultiplexChannelSwitch";
            }
        }

        /// <summary>
        /// 获取设备版本号
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.GetDeviceVersion()
        {
            // Reports no version text.
            lock (_lock)
            {
                return "";
            }
        }

        /// <summary>
        /// 初始化设备
        /// </summary>
        /// <param name="argument"></param>
        /// <returns></returns>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // Ignores the argument and always reports a successful initialization; _IsInitialized
            // is not changed here.
            return true;
        }

        /// <summary>
        /// 锁定控制器
        /// </summary>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            return true;
        }

        /// <summary>
        /// 是否需要重新初始化
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.LostTrouble()
        {
            // Always returns true, whatever the device state.
            return true;
        }

        /// <summary>
        /// 重置(一般给DMM使用)
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.Reset()
        {
            return true;
        }

        /// <summary>
        /// 发送数据事件
        /// </summary>
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            // Handlers are combined into the private _OnInstrumentComm delegate; adding the same
            // handler twice puts it in the invocation list twice, and removing a handler that was
            // never added does nothing.
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

        /// <summary>
        /// 同步发送等待应答时间
        /// </summary>
        int ISolutionDevice.SyncReceiveInterval
        {
            // Starts at 300 and only holds whatever value callers assign.
            get { return _SyncReceiveInterval; }
            set { _SyncReceiveInterval = value; }
        }

        /// <summary>
        ///  启动传送
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
        }

        /// <summary>
        ///  停止发送(针对POST设备)
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
        }

        /// <summary>
        /// 是否为虚拟设备
        /// </summary>
        bool ISolutionDevice.IsVirtualed => true;

        /// <summary>
        /// 支持的通讯方式
        /// </summary>
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes => _commModes;

        /// <summary>
        ///  默认的通讯方式
        /// </summary>
        CommunicationMode ISolutionDevice.DefaultCommMode => CommunicationMode.SerialPort;

        /// <summary>
        /// 初始化设备通讯(必须实现)
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
        }

        /// <summary>
        /// 是否符合测试要求
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// 是否和指定设备类型一致
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Accepts any type as matching, while AsDeviceHost below rejects every ID, so this
            // device never claims to host another.
            return true;
        }

        /// <summary>
        /// 是否和指定设备ID一致
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion ISolutionDevice成员

        #region IDevice成员

        /// <summary>
        /// 获得设备地址设备地址，非多机设备请返回255
        /// </summary>
        int IDevice.DeviceAddress => 0xFF;

        /// <summary>
        /// 是否支持设备地址，只有多机使用时需要实现
        /// </summary>
        bool IDevice.SupportDeviceAddress => false;

        /// <summary>
        /// 设置设备地址
        /// </summary>
        /// <param name="deviceAddress">设备地址</param>
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        /// <summary>
        /// 是否可以配置USB物理地址
        /// </summary>
        bool IDevice.SupportConfigUsbLocation => false;

        /// <summary>
        /// 通讯实例对象
        /// </summary>
        BaseDevice IDevice.DeviceCommInstance
        {
            // Builds a new ConSTBaseDevice on every read from the current CommSettings, which are
            // null until something assigns them, so two reads never return the same object.
            get { return new ConSTBaseDevice(((IDevice)this).CommSettings); }
        }

        /// <summary>
        /// 通讯配置
        /// </summary>
        CommSettings IDevice.CommSettings
        {
            get { return _CommSettings; }
            set { _CommSettings = value; }
        }

        /// <summary>
        /// 是否在线
        /// </summary>
        bool IDevice.Online => true;

        /// <summary>
        /// 运行状态
        /// </summary>
        bool IDevice.Enabled
        {
            // Starts as false even though Online is fixed at true; the two values are independent.
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        /// <summary>
        /// 打开连接(Online = true ? null : new Exception("通讯失败"))
        /// </summary>
        /// <returns></returns>
        bool IDevice.Open()
        {
            // Reports an open connection without contacting anything.
            return true;
        }

        /// <summary>
        /// 关闭连接之前执行操作(除恢复面板为默认值之外，不可做其他操作，恢复时一定要将Enabled设为True)
        /// </summary>
        void IDevice.OnBeforeClose()
        {
        }

        /// <summary>
        /// 关闭(操作必须面向所有对象)
        /// </summary>
        void IDevice.Close()
        {
        }

        /// <summary>
        /// 是否有异步消息
        /// </summary>
        bool IDevice.IsASyncReceived => _IsASyncReceived;

        /// <summary>
        /// 是否正在处理异步消息
        /// </summary>
        bool IDevice.IsHandlingAsyncMessage => _IsHandlingAsyncMessage;

        /// <summary>
        /// 开始异步数据接受处理
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
        }

        private void CommInstance_DataReceived()
        {
        }

        /// <summary>
        /// 停止异步数据接受处理
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }

        #endregion IDevice成员

        #region IDisposable 成员

        void IDisposable.Dispose()
        {
        }

        #endregion IDisposable 成员

        #region IHaveDigitalOutputChannel   成员

        /// <summary>
        /// The channel info is not inspected or recorded, so a later GetCurrentChannel still
        /// returns 1.
        /// </summary>
        bool IMultiplexChannelSwitch.SwitchChannel(DataAcquisitionChannelInfoBase channelInfo)
        {
            return true;
        }

        bool IMultiplexChannelSwitch.SwitchToNextChannel()
        {
            return true;
        }

        bool IMultiplexChannelSwitch.SwitchToPreviousChannel()
        {
            return true;
        }


        private string MemoryStr = string.Empty;

        int IMultiplexChannelSwitch.GetCurrentChannel()
        {
            // Fixed at 1, the only channel number that GetChannelProfile describes.
            return 1;
        }

        void IMultiplexChannelSwitch.CloseAllChannels()
        {
        }

        bool IMultiplexChannelSwitch.SetTestMode(int mode)
        {
            // Accepts any mode value and keeps nothing.
            return true;
        }

        #endregion IHaveDigitalOutputChannel   成员

        #region IGetDataAcquisitionChannelProfile 成员

        /// <summary>
        /// 采集通道配置是否为固定配置，即不变动
        /// </summary>
        bool IGetDataAcquisitionChannelProfile.FixedChannelProfile
        {
            // True fits the profile below, which builds identical contents on every call.
            get { return true; }
        }

        /// <summary>
        /// 返回采集板的通道配置和能力(仅限于多路转换开关设备)
        /// </summary>
        List<DataAcquisitionBoardInfo> IGetDataAcquisitionChannelProfile.GetChannelProfile()
        {
            // A new list on each call, so a caller that changes the result cannot affect what
            // later callers get.
            List<DataAcquisitionBoardInfo> boards = new List<DataAcquisitionBoardInfo>();

            DataAcquisitionBoardInfo board1 = new DataAcquisitionBoardInfo(null, string.Empty, DataAcquisitionBoardType.Standalone);
            // The board is added before its channels are filled in; because it is a reference, the
            // channel added later is still visible through this list.
            boards.Add(board1);

            board1.Channels = new ObservableCollection<DataAcquisitionChannelInfo>();

            // The description is copied from the board type's Name, so it follows whatever name
            // the Standalone type reports.
            board1.Describtion = board1.BoardType.Name;
            // The channel belongs to board1 and is numbered 1, matching GetCurrentChannel.
            DataAcquisitionChannelInfo info1 = new DataAcquisitionChannelInfo(board1, 1);
            info1.HasAutoColdJunctionCompensation = false;
            // Lists one current gear, two voltage gears and auto-range gears for resistance, RTD,
            // thermocouple, thermistor, switch and temperature measurement.
            info1.MeasuringCapabilitys = new List<MeasuringGearBase>();
            info1.MeasuringCapabilitys.Add(CurrentMeasuringGear.I100mA);
            info1.MeasuringCapabilitys.Add(VoltageMeasuringGear.U100mV);
            info1.MeasuringCapabilitys.Add(VoltageMeasuringGear.U1000V);
            info1.MeasuringCapabilitys.Add(ResistanceMeasuringGear.AutoRange);
            info1.MeasuringCapabilitys.Add(RTDMeasuringGear.AutoRange);
            info1.MeasuringCapabilitys.Add(TCMeasuringGear.AutoRange);
            info1.MeasuringCapabilitys.Add(ThermistorMeasuringGear.AutoRange);
            info1.MeasuringCapabilitys.Add(SwitchMeasuringGear.AutoRange);
            info1.MeasuringCapabilitys.Add(TemperatureMeasuringGear.AutoRange);
            // Lists every RTD wiring type this code names, Unknow included, so a check on wiring
            // never rejects this channel.
            info1.WireCapabilitys = new List<RTDWireType>();
            info1.WireCapabilitys.Add(RTDWireType.Unknow);
            info1.WireCapabilitys.Add(RTDWireType.Wire2);
            info1.WireCapabilitys.Add(RTDWireType.Wire2To4);
            info1.WireCapabilitys.Add(RTDWireType.Wire3);
            info1.WireCapabilitys.Add(RTDWireType.Wire4);
            board1.Channels.Add(info1);
            return boards;
        }

        #endregion IGetDataAcquisitionChannelProfile 成员

        #region IHaveCurrentCommunicateChannel 成员

        /// <summary>
        /// 是否带有硬件电流换向通道(电流换向时间常数在采集板中单独设置)
        /// </summary>
        bool ICurrentCommutation.HardwareCurrentCommutation
        {
            // There is no hardware commutation, so any current reversal has to be handled outside
            // this device.
            get { return false; }
        }

        /// <summary>
        /// 默认的电流换向延时
        /// </summary>
        ushort ICurrentCommutation.DefaultDelayOfCurrentCommutation
        {
            // Fixed default delay of 1000 in whatever unit ICurrentCommutation uses.
            get { return 1000; }
        }

        /// <summary>
        /// 是否支持电流换向命令(电流换向命令是控制软件相关功能的开关)
        /// </summary>
        bool ICurrentCommutation.IsSupportCurrentCommutationCommand
        {
            // Reads _IsSupportCurrentCommutation, which starts false and is not assigned anywhere
            // in this class, so the answer stays false.
            get { return _IsSupportCurrentCommutation; }
        }

        /// <summary>
        /// Stays None, because neither CurrentCommunicate overload changes it.
        /// </summary>
        private DirectionOfCurrent _CurrentDirection = DirectionOfCurrent.None;

        public DirectionOfCurrent CurrentDirection
        {
            get { return _CurrentDirection; }
        }

        /// <summary>
        /// Ignores the requested direction and reports success, so CurrentDirection still reads
        /// None afterwards.
        /// </summary>
        bool ICurrentCommutation.CurrentCommunicate(DirectionOfCurrent direction)
        {
            return true;
        }

        bool ICurrentCommutation.CurrentCommunicate()
        {
            return true;
        }

        /// <summary>
        /// 当前系统是否兼容指定的DMM
        /// </summary>
        bool ICurrentCommutation.IsCompatibleWithSpecifiedMultimeter(ISolutionDevice multimeter)
        {
            // Treats any multimeter, null included, as compatible.
            return true;
        }

        #endregion IHaveCurrentCommunicateChannel 成员

        #region 成员

        #region 字段

        private ISolutionDevice ISolutionDeviceInterface;
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;

        /// <summary>
        /// 仪器返回事件
        /// </summary>
        private DeviceDataReceivedHandler _OnInstrumentComm;

        /// <summary>
        /// 异步数据处理线程，定时器方式
        /// </summary>
        private System.Threading.Thread SyncDataUploadThread = null;

        /// <summary>
        /// Private lock object used by IsExist, GetDeviceCode, GetDeviceType and GetDeviceVersion,
        /// so those calls run one at a time.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// Exposed through DeviceInfo and replaced if a caller assigns a new value.
        /// </summary>
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("VirtualMultiplexChannelSwitch");

        private int _SyncReceiveInterval = 300;

        /// <summary>
        /// Two supported modes; DefaultCommMode returns SerialPort, which is in this list, and
        /// callers receive this same collection, so any change they make to it shows here.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes =
            new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };

        #endregion

        #endregion

        #region 局部变量

        /// <summary>
        /// Null until assigned through CommSettings; DeviceCommInstance passes it on as is.
        /// </summary>
        private CommSettings _CommSettings;
        private bool _Enabled = false;
        private bool _IsASyncReceived = false;
        private bool _IsHandlingAsyncMessage = false;


        private bool _IsSupportInnerConstantCurrentSource = false;
        private bool _IsInitialized = false;
        private bool _IsSupportCurrentCommutation = false;
        private int _PresentMeasuringGear = -1;

        #endregion

        #region IMultipexSwitchWith4WireRTDAuxilary 成员

        /// <summary>
        /// No hardware measures the lead resistance, but the flag below still reports that the
        /// command to change a channel's wiring method is supported.
        /// </summary>
        bool IAutoMeasuringWire3RTD.HardwareMeasuringWirewoundResistance => false;

        bool IAutoMeasuringWire3RTD.IsSupportChangingChannelWiringMethodCommand => true;

        /// <summary>
        /// 切换至指定通道
        /// </summary>
        /// <param name="channelNum"></param>
        /// <param name="wiringMethod">RTD的接线方式</param>
        /// <returns></returns>
        bool IAutoMeasuringWire3RTD.SwitchChannel(int channelNum, int wiringMethod)
        {
            // Accepts any channel number and wiring method, returns success and records neither,
            // so GetCurrentChannel still reports 1.
            return true;
        }

        #endregion IMultipexSwitchWith4WireRTDAuxilary 成员
    }
}
