/*
 * Carries the shared devices whose holder changed. SharingDeviceManager sends it under MESSAGE_ID
 * after a successful lock, listing every device now held, or after a full unlock, listing the
 * devices just freed. The list is stored as passed.
 */
using System.Collections.Generic;

namespace Cal2.Wpf.Modules.TemperatureCalBase
{
    /// <summary>
    /// 共享设备状态改变消息
    /// </summary>
    public class SharingDeviceStateChanngedMessage
    {
        public const string MESSAGE_ID = "SHARING_DEVICE_STATE_CHANGED_MESSAGE";
        private List<SharingDevice> _changedSharingDevices;
        /// <summary>
        /// 发生变化的共享设备
        /// </summary>
        public List<SharingDevice> ChangedSharingDevices
        {
            get { return _changedSharingDevices; }
        }
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="changedSharingDevices"></param>
        public SharingDeviceStateChanngedMessage(List<SharingDevice> changedSharingDevices)
        {
            _changedSharingDevices = changedSharingDevices;
        }
    }
}
