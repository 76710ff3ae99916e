/*
 * Drives a ten-channel temperature and voltage scanning box through a TAU_Box3 link, and offers
 * its fixed channel layout to the rest of the system. InitializeCommunication must run before
 * Open: it builds CommSettings, and Open turns them into a fresh TAU_Box3. Once the box is open,
 * the status queries and channel switching go through _DeviceCommInstance under _lock, one call at
 * a time. In test mode, SystemTestDevice.IsTestMode makes these calls return fixed values without
 * touching the link. SwitchChannel turns the channel objects built by GetChannelProfile into a
 * one-byte gear and channel pair for the box. Current commutation and 3-wire RTD channel commands
 * are declared but throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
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
using Cal2.Exceptions;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.TAU;
using Cal2.Device.Interfaces.Temperatures;

namespace Cal2.Device.SELVENO40011
{
    /// <summary>
    /// 主板6520的设备
    /// </summary>
    [ConfigurableDevice("6520")]
    public class SOLTAFEN685_1 : ISolutionDevice, IMultiplexChannelSwitch, IGetDataAcquisitionChannelProfile, ISharingDevice, IAutoMeasuringWire3RTD,ICurrentCommutation
    {
        #region private members

        /// <summary>
        /// Points at this instance so the class can reach its own explicitly implemented interface
        /// members, such as CommSettings, which C# exposes only through an interface reference.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface = null;
        private List<ISolutionDevice> _ISubDevices = null;
        private ISolutionDevice _HostDevice = null;
        private DeviceDataReceivedHandler _OnInstrumentComm = null;
        private Thread SyncDataUploadThread = null;

        //config parameter
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Stays null until IDevice.Open succeeds. Outside test mode, every member that calls into
        /// it expects Open to have been called first.
        /// </summary>
        private TAU_Box3 _DeviceCommInstance = null;
        private CommSettings _CommSettings = null;

        /// <summary>
        /// Serializes the device queries and channel switching, so one request and its reply finish
        /// on the link before the next request starts.
        /// </summary>
        private object _lock = new object();
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("SOLTAFEN685_1");
        private bool _IsInitialized = false;
        private int _SyncReceiveInterval = 300;
        /// <summary>
        /// Lists both serial and network modes, but InitializeCommunication builds settings only
        /// for SerialPort.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };
        private bool _IsASyncReceived = false;
        private bool _IsHandlingAsyncMessage = false;
        private string MemoryStr = string.Empty;

        #endregion
        /// <summary>
        /// Loads the stored serial parameters keyed by the same ID that DeviceID returns.
        /// InitializeCommunication can replace them later with a caller-supplied configuration.
        /// </summary>
        public SOLTAFEN685_1()
        {
            this.ISolutionDeviceInterface = this;
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("SOLTAFEN685_1");
        }
        #region ISolution接口实现
        /// <summary>
        /// 仪器在当前系统唯一标识号
        /// 
        /// 返回本实例的Device ID
        /// 
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get { return "SOLTAFEN685_1"; }
        }

        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get
            {
                return this._ISubDevices;
            }
            set
            {
                this._ISubDevices = value;
            }
        }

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

        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                // Test mode reports the device as present without opening any link.
                if (SystemTestDevice.IsTestMode)
                    return true;
                return _DeviceCommInstance.IsExist();
            }
        }

        /// <summary>
        /// 返回DeviceInfo 用于CalDataFile 以后不再使用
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
        /// 
        /// 查询当前是否有错误产生
        /// 
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        /// <summary>
        /// Builds a new empty collection on every read. No errors are kept, which matches HasError
        /// always being false.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get { return new DeviceErrorMessageCollection(1); }
        }

        /// <summary>
        /// 查询设备唯一编码(序列号)
        /// </summary>
        /// <returns>string</returns>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                    return "SN123456789";
                // Returns whatever the box reports as its serial number. The constant above is
                // used only in test mode.
                return _DeviceCommInstance.GetSN();
            }
        }

        /// <summary>
        /// 获取设备型号
        /// </summary>
        /// <returns>string</returns>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                    return "685-03";
                return _DeviceCommInstance.GetName();
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                    return "v1.0";

                // An incorrect response gives an empty string instead of an exception, so callers
                // must treat "" as "version unknown".
                var response = _DeviceCommInstance.GetFirmwareVersion();
                if (response.IsCorrect)
                    return response.Result;
                else
                    return "";
            }
        }

        /// <summary>
        /// 请求复位
        /// </summary>
        /// <returns>true：成功,false：失败</returns>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // Without ForceInitialization, a second call returns at once. The argument is read
            // only when the device is already initialized, because && short-circuits.
            if (_IsInitialized && !argument.ForceInitialization)
                return true;

            // Only the flag changes here; no command is sent to the box, so initialization always
            // reports success.
            lock (_lock)
            {
                _IsInitialized = false;

                _IsInitialized = true;
            }

            return true;
        }

        ///// <summary>
        ///// 请求锁定控制键盘
        ///// </summary>
        ///// <param name="isLock">true:锁定,false：解锁</param>
        ///// <returns>true：成功,false：失败</returns>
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


        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { this._OnInstrumentComm += value; }
            remove { this._OnInstrumentComm -= value; }
        }

        int ISolutionDevice.SyncReceiveInterval
        {
            get { return _SyncReceiveInterval; }
            // The value is stored and returned, but nothing in this class reads it.
            set { _SyncReceiveInterval = value; }
        }

        /// <summary>
        /// 此方法已经很少使用，新仪器没有此功能，只留下在这里，为了向上兼容
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
        }

        /// <summary>
        /// 停止接收同步数据
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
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

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // Any mode other than SerialPort leaves CommSettings as it was. If it was never set,
            // Open will then throw MissingCommSettingException.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    // A supplied config replaces the one loaded in the constructor and stays in
                    // the field for later calls. A null config keeps the current values.
                    _SerialPortConfig = config.SerialPortConfig;
                }

                // Goes through ISolutionDeviceInterface because CommSettings is an explicitly
                // implemented IDevice member. Open reads it back from the same place.
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Answers true for any type passed in.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            return true;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #region IDevice接口实现


        int IDevice.DeviceAddress
        {
            // 255 is a fixed placeholder. SupportDeviceAddress is false and SetDeviceAddress
            // ignores its input, so the address never changes.
            get { return 255; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            return;
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        /// <summary>
        /// 获取基础设备通讯实例
        /// </summary>
        /// <returns>基础设备通讯实例</returns>
        BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                return this._DeviceCommInstance;
            }
        }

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

        /// <summary>
        /// 获取设备通信接口是否已连接
        /// </summary>
        /// <returns>真：已连接,假：未连接</returns>
        bool IDevice.Online
        {
            get
            {
                // Reports false before the first successful Open, instead of touching the null
                // instance.
                return this._DeviceCommInstance != null && this._DeviceCommInstance.Connected;
            }
        }

        /// <summary>
        /// 获取或设置设备失效
        /// 设备失效时将不再收发数据
        /// </summary>
        bool IDevice.Enabled
        {
            get
            {
                return this._DeviceCommInstance != null && this._DeviceCommInstance.Enabled;
            }
            set
            {
                this._DeviceCommInstance.Enabled = value;
            }
        }

        ///// <summary>
        ///// 开启设备通信
        ///// </summary>
        bool IDevice.Open()
        {
            if (SystemTestDevice.IsTestMode)
                return true;

            // This check sits outside the try block, so the exception reaches the caller and is
            // not logged and turned into false.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                // Closes an already-connected link before replacing it, so reopening doesn't leave
                // the old port held open.
                if (this._DeviceCommInstance != null && this._DeviceCommInstance.Connected)
                    this._DeviceCommInstance.Close();

                this._DeviceCommInstance = new TAU_Box3(ISolutionDeviceInterface.CommSettings);
                // RetryCount is set on the new instance before Open.
                this._DeviceCommInstance.RetryCount = 2;
                return this._DeviceCommInstance.Open();
            }
            catch (Exception error)
            {
                // Any failure while building or opening the link is logged and reported as false.
                // _DeviceCommInstance may by then point to a new instance that isn't connected.
                Cal2Logger.Instance.Exception(error);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {
        }

        /// <summary>
        /// 关闭设备通讯
        /// </summary>
        void IDevice.Close()
        {
            if (SystemTestDevice.IsTestMode)
                return;

            this._DeviceCommInstance.Close();
        }

        ///// <summary>
        ///// 获取异步数据是否接收等待
        ///// </summary>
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

        /// <summary>
        /// 注册异步接收接口
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
        }

        private void CommInstance_DataReceived()
        {
        }
        /// <summary>
        /// 注销异步接收接口
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        void IDisposable.Dispose()
        {
            if (SystemTestDevice.IsTestMode)
                return;

            // Disposes the underlying communication object directly, without calling Close first.
            this._DeviceCommInstance.CommInstance.Dispose();
        }
        #endregion

        #region Inherited

        #region 多路开关

        /// <summary>
        /// 切换到指定通道
        /// </summary>
        /// <param name="channelInfo">通道信息.</param>
        bool IMultiplexChannelSwitch.SwitchChannel(DataAcquisitionChannelInfoBase channelInfo)
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                    return true;

                // Gear 1 is chosen only for voltage and thermocouple gears. Any other gear, or a
                // null Gear, leaves gear at 0. The types are compared by short type name, not by
                // identity.
                byte gear = 0;
                if (channelInfo.Gear?.GetType().Name == typeof(VoltageMeasuringGear).Name || channelInfo.Gear?.GetType().Name == typeof(TCMeasuringGear).Name)
                {
                    gear = 1;
                }

                // A channel object of neither type keeps channel 0.
                byte channel = 0;
                if (channelInfo is DataAcquisitionChannelInfo)
                {
                    channel = (byte)channelInfo.ChannelNumber;
                }
                else if (channelInfo is DataAcquisitionSubChannelInfo)
                {
                    // Sub-channels are numbered consecutively, two per parent channel. For
                    // example, parent 3 with sub-channel 2 gives (3-1)*2+2 = 6, and parent 10 with
                    // sub-channel 2 gives 20. This relies on the two sub-channels per parent that
                    // GetChannelProfile builds.
                    channel = (byte)(((channelInfo as DataAcquisitionSubChannelInfo).ParentChannelInfo.ChannelNumber - 1) * 2 + channelInfo.ChannelNumber);
                }

                var response = _DeviceCommInstance.SwitchChannel(gear, channel);
                // Success means only that the box acknowledged the switch. The chosen channel is
                // not kept, which is why GetCurrentChannel returns 0.
                return response.IsCorrect;
            }
        }

        bool IMultiplexChannelSwitch.SwitchToNextChannel()
        {
            return false;
        }

        bool IMultiplexChannelSwitch.SwitchToPreviousChannel()
        {
            return false;
        }

        int IMultiplexChannelSwitch.GetCurrentChannel()
        {
            return 0;
        }

        void IMultiplexChannelSwitch.CloseAllChannels()
        {

        }

        bool IMultiplexChannelSwitch.SetTestMode(int mode)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// True tells callers that the layout from GetChannelProfile is fixed and not read from the
        /// hardware.
        /// </summary>
        bool IGetDataAcquisitionChannelProfile.FixedChannelProfile
        {
            get { return true; }
        }

        List<DataAcquisitionBoardInfo> IGetDataAcquisitionChannelProfile.GetChannelProfile()
        {
            // Builds one primary board with channels 1 to 10. Each channel accepts RTD,
            // thermocouple, resistance, thermistor and voltage gears, supports 2, 3 and 4-wire
            // RTD, and starts on RTD auto-range.
            List<DataAcquisitionBoardInfo> channelProfile = new List<DataAcquisitionBoardInfo>();
            DataAcquisitionBoardInfo boardInfo = new DataAcquisitionBoardInfo(null, string.Empty, DataAcquisitionBoardType.PrimaryBox);
            // The board is added before its channels are filled. The list holds a reference, so
            // the channels added later still appear in the returned profile.
            channelProfile.Add(boardInfo);

            boardInfo.Channels = new ObservableCollection<DataAcquisitionChannelInfo>();
            boardInfo.Describtion = boardInfo.BoardType.Name;
            for (int channelNumber = 1; channelNumber <= 10; channelNumber++)
            {
                var channelInfo = new DataAcquisitionChannelInfo(boardInfo, channelNumber);
                channelInfo.MeasuringCapabilitys = new List<MeasuringGearBase>();
                channelInfo.MeasuringCapabilitys.Add(RTDMeasuringGear.AutoRange);
                channelInfo.MeasuringCapabilitys.Add(TCMeasuringGear.AutoRange);
                channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.AutoRange);
                channelInfo.MeasuringCapabilitys.Add(ThermistorMeasuringGear.AutoRange);
                channelInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.AutoRange);
                channelInfo.WireCapabilitys = new List<DomainModel.Temperatures.RTDWireType>();
                channelInfo.WireCapabilitys.Add(DomainModel.Temperatures.RTDWireType.Wire2);
                channelInfo.WireCapabilitys.Add(DomainModel.Temperatures.RTDWireType.Wire3);
                channelInfo.WireCapabilitys.Add(DomainModel.Temperatures.RTDWireType.Wire4);

                channelInfo.Gear = RTDMeasuringGear.AutoRange;
                // Each channel gets exactly two sub-channels, numbered 1 and 2, that default to
                // thermocouple auto-range. SwitchChannel's (parent-1)*2 + sub formula depends on
                // this count.
                for (int subChannelNumber = 1; subChannelNumber <= 2; subChannelNumber++)
                {
                    DataAcquisitionSubChannelInfo subInfo = new DataAcquisitionSubChannelInfo(subChannelNumber);
                    subInfo.ParentChannelInfo = channelInfo;
                    subInfo.MeasuringCapabilitys = new List<MeasuringGearBase>();
                    subInfo.MeasuringCapabilitys.Add(TCMeasuringGear.AutoRange);
                    subInfo.MeasuringCapabilitys.Add(RTDMeasuringGear.AutoRange);
                    subInfo.Gear = TCMeasuringGear.AutoRange;
                    channelInfo.SubChannelInfoList.Add(subInfo);
                }
                boardInfo.Channels.Add(channelInfo);
            }

            return channelProfile;
        }

        bool IAutoMeasuringWire3RTD.HardwareMeasuringWirewoundResistance
        {
            get { return false; }
        }

        bool IAutoMeasuringWire3RTD.IsSupportChangingChannelWiringMethodCommand
        {
            get { return false; }
        }

        /// <summary>
        /// Always throws. The lock is released as the exception leaves it, and
        /// IsSupportChangingChannelWiringMethodCommand reports false so callers can skip this call.
        /// </summary>
        bool IAutoMeasuringWire3RTD.SwitchChannel(int channelNum, int wiringMethod)
        {
            lock (_lock)
            {
                throw new NotSupportedException();
            }
        }

        bool ICurrentCommutation.HardwareCurrentCommutation
        {
            get { return false; }
        }

        ushort ICurrentCommutation.DefaultDelayOfCurrentCommutation
        {
            // The value is only reported. This class performs no commutation, so nothing here
            // waits on it.
            get { return 2000; }
        }

        bool ICurrentCommutation.IsSupportCurrentCommutationCommand
        {
            get { return false; }
        }

        /// <summary>
        /// Nothing in this class assigns it, so CurrentDirection always reads Invalid.
        /// </summary>
        private DirectionOfCurrent _CurrentDirection = DirectionOfCurrent.Invalid;
        public DirectionOfCurrent CurrentDirection
        {
            get { return _CurrentDirection; }
        }

        /// <summary>
        /// Both commutation overloads throw. Callers are expected to check
        /// HardwareCurrentCommutation and IsSupportCurrentCommutationCommand, which are both false,
        /// before calling them.
        /// </summary>
        bool ICurrentCommutation.CurrentCommunicate(DirectionOfCurrent direction)
        {
            throw new NotSupportedException();
        }

        bool ICurrentCommutation.CurrentCommunicate()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reports no multimeter as compatible, whatever device is passed in.
        /// </summary>
        bool ICurrentCommutation.IsCompatibleWithSpecifiedMultimeter(ISolutionDevice multimeter)
        {
            return false;
            
        }
        #endregion
    }
}
