using Selbera.Drivers.DriverInstaller;

namespace Cal2.Device.Interfaces.Base
{
    /// <summary>
    /// USB driver handling. AutoInstallDriver is meaningful only when EnableAutoInstallDriver is
    /// true, while ManualInstallDriver is the fallback.
    /// </summary>
    public interface IInstallDriver
    {
        /// <summary>
        /// 获取USB设备安装状态
        /// </summary>
        /// <returns></returns>
        USBDeviceStatus GetDeviceStatus();
        /// <summary>
        /// 允许自动安装
        /// </summary>
        bool EnableAutoInstallDriver { get; }
        /// <summary>
        /// 自动安装驱动
        /// </summary>
        bool AutoInstallDriver();
        /// <summary>
        /// 手动安装驱动
        /// </summary>
        void ManualInstallDriver();
    }
}
