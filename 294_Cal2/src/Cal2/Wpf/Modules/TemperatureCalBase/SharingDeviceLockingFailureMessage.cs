/*
 * Carries a failed shared-device lock: the pooled shared devices a temperature test program asked
 * to lock, and that program, sent under MESSAGE_ID. SharingDeviceManager.LockSharingDevice builds
 * and sends it, at most once per second. The list includes requested devices that were free, not
 * just the ones held by others. Both values are stored as passed and exposed read-only.
 */
using System.Collections.Generic;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureCalBase
{
    /// <summary>
    /// 共享设备锁定失败反馈功能
    /// </summary>
     public class SharingDeviceLockingFailureMessage
    {
        public const string MESSAGE_ID = "SHARING_DEVICE_LOCKING_FAILURE_MESSAGE";
        private List<SharingDevice> _SharingDevices;
        private TemperatureTestProgramViewModelBase _TestProgram;
        /// <summary>
        /// 共享设备列表
        /// </summary>
        public List<SharingDevice> SharingDevices
        {
            get { return _SharingDevices; }
        }
        /// <summary>
        /// 请求锁定的测试程序
        /// </summary>
        public TemperatureTestProgramViewModelBase TestProgram
        {
            get { return _TestProgram; }
        }
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="sharingDevices"></param>
        /// <param name="tpVM"></param>
        public SharingDeviceLockingFailureMessage(List<SharingDevice> sharingDevices, TemperatureTestProgramViewModelBase tpVM)
        {
            _SharingDevices = sharingDevices;
            _TestProgram = tpVM;

        }
    }

}
