using System;
using Cal2.Device.Base;
using Cal2.Device.Base.ErrorMessage;

namespace Cal2.Device.Interfaces.Base
{
    /// <summary>
    /// Base contract for every device. Disposable, so it owns its communication resources.
    /// </summary>
    public interface IDevice : IDisposable
    {
        /// <summary>
        /// 设备地址
        /// </summary>
        int DeviceAddress { get; }

        /// <summary>
        /// 是否支持地址
        /// </summary>
        bool SupportDeviceAddress { get; }

        /// <summary>
        /// 设置设备地址
        /// </summary>
        /// <param name="deviceAddress">地址</param>
        void SetDeviceAddress(int deviceAddress);

        /// <summary>
        /// 支持配置USB接口
        /// </summary>
        bool SupportConfigUsbLocation { get; }
        
        /// <summary>
        /// 设备Communication.CommInterface实例
        /// </summary>
        Selbera.Comm.Devices.BaseDevice DeviceCommInstance { get; }

        /// <summary>
        /// 获取或设置设备通信配置
        /// </summary>
        Selbera.Comm.Core.CommSettings CommSettings { get; set; }

        /// <summary>
        /// 设备的在线状态
        /// </summary>
        bool Online { get; }

        /// <summary>
        /// 是否启用
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Opens communication and returns false when the device cannot be opened. OnBeforeClose is
        /// meant to run before Close.
        /// </summary>
        bool Open();

        /// <summary>
        /// 关闭之前的处理
        /// </summary>
        void OnBeforeClose();

        /// <summary>
        /// 关闭设备
        /// </summary>
        void Close();

        /// <summary>
        /// 异步返回数据是否得到过
        /// </summary>
        bool IsASyncReceived { get; }

        /// <summary>
        /// 是否在处理异步数据
        /// </summary>
        bool IsHandlingAsyncMessage { get; }

        /// <summary>
        /// 注册异步数据的侦听
        /// </summary>
        void RegisterAsyncReceivedHandler();

        /// <summary>
        /// 注销异步数据的侦听
        /// </summary>
        void UnRegisiterAsyncReceivedHandler();
    }
}
