using System.Collections.Generic;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Base
{
    /// <summary>
    /// 解决设备之间的堆叠接口
    /// </summary>
    public interface ISolutionDevice : IDevice
    {
        /// <summary>
        /// HostDevice的子设备列表
        /// </summary>
        List<ISolutionDevice> ISubDevices { get; set; }

        /// <summary>
        /// 包含的设备
        /// </summary>
        ISolutionDevice HostDevice { get; set; }

        /// <summary>
        /// 判断设备是否存在
        /// </summary>
        /// <returns></returns>
        [XDeviceMethodAttribute(false, 10, "Base", "", "IsExist", "判断设备是否存在", "")]
        [ReturnValue("IsExist", "Boolean", "", "判断设备是否存在", "")]
        bool IsExist();

        /// <summary>
        /// 设备标识符ID 如GDC0001-00001
        /// </summary>
        string DeviceID { get; }

        /// <summary>
        /// 设备信息
        /// </summary>
        DeviceInfoBase DeviceInfo { get; set; }
        
        /// <summary>
        /// 设备是否具有错误信息
        /// </summary>
        bool HasError { get; }

        /// <summary>
        /// 设备错误信息列表
        /// </summary>
        DeviceErrorMessageCollection ErrorMsgList { get; }

        /// <summary>
        /// 获取设备编号 由校准器产生
        /// </summary>
        /// <returns></returns>
        [XDeviceMethodAttribute(false, 20, "Base", "", "GetDeviceCode", "获取设备编号", "")]
        [ReturnValue("GetDeviceCode", "String", "", "设备编号", "")]
        string GetDeviceCode();

        /// <summary>
        /// 获取设备类型
        /// </summary>
        /// <returns></returns>
        string GetDeviceType();

        /// <summary>
        /// 获取设备版本 如MPCA
        /// </summary>
        /// <returns></returns>
        string GetDeviceVersion();

        /// <summary>
        /// 初始化设备
        /// </summary>
        /// <param name="argument">通讯参数信息</param>
        /// <returns></returns>
        bool InitializeDevice(DeviceInitializationArgument argument);

        /// <summary>
        /// 锁定按键
        /// </summary>
        /// <param name="isLock">是否锁定</param>
        /// <returns></returns>
        bool LockKeyboard(bool isLock);

        /// <summary>
        /// 释放失消
        /// </summary>
        /// <returns></returns>
        bool LostTrouble();

        /// <summary>
        /// 复位
        /// </summary>
        /// <returns></returns>
        bool Reset();

        /// <summary>
        /// 接收实时数据回调
        /// </summary>
        event DeviceDataReceivedHandler OnInstrumentComm;

        /// <summary>
        /// 主动抛送数据间隔时间
        /// </summary>
        int SyncReceiveInterval { get; set; }

        /// <summary>
        /// 开始主动抛送数据,SyncReceiveInterval要设定
        /// </summary>
        void StartPostbackData();

        /// <summary>
        /// 停止数据的抛送
        /// </summary>
        void StopDataRecieve();

        /// <summary>
        /// 是否为虚拟设备
        /// </summary>
        bool IsVirtualed { get; }

        /// <summary>
        /// The communication modes this device can use. DefaultCommMode is expected to be one of
        /// them.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<Cal2.Device.Communications.CommunicationMode> SupportCommModes { get; }

        /// <summary>
        /// USB通讯为默认通讯方式
        /// </summary>
        Cal2.Device.Communications.CommunicationMode DefaultCommMode { get; }

        /// <summary>
        /// 初始化通讯
        /// </summary>
        /// <param name="config"></param>
        void InitializeCommunication(Cal2.Device.Communications.CommunicationConfiguration config);

        /// <summary>
        /// 体检时 要求删选具有异常信息
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        bool IsMeetTestRequirements(DeviceInitializationArgument args);

        /// <summary>
        /// True when this device can act as the given interface type, even if it is not declared on
        /// the class.
        /// </summary>
        bool AsOneTypeOf(System.Type type);

        /// <summary>
        /// True when this device can host the device with the given ID as a sub-device.
        /// </summary>
        bool AsDeviceHost(string deviceID);
    }
}
