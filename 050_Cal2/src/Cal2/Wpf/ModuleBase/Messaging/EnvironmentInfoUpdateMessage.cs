/*
 * Announces an environment info update under ENVIRONMENTINFO_UPDATE_MESSAGE with no payload. Two
 * flags report whether the data is valid and whether the environment device is enabled.
 */
using Cal2.Wpf.ModuleBase.ViewModels;

namespace Cal2.Wpf.ModuleBase.Messaging
{
    /// <summary>
    /// 环境信息更新消息
    /// </summary>
    public class EnvironmentInfoUpdateMessage : MessageBase
    {
        #region Ctor
        /// <summary>
        /// The single-argument form assumes the device is enabled, so a sender reporting a disabled
        /// device must use the two-argument form.
        /// </summary>
        public EnvironmentInfoUpdateMessage(bool validData)
            : base(MessageInventory.ENVIRONMENTINFO_UPDATE_MESSAGE, null)
        {
            IsValidData = validData;
            IsEnvironmentDeviceEnabled = true;
        }

        public EnvironmentInfoUpdateMessage(bool validData, bool environmentDeviceEnabled)
            : base(MessageInventory.ENVIRONMENTINFO_UPDATE_MESSAGE, null)
        {
            IsValidData = validData;
            IsEnvironmentDeviceEnabled = environmentDeviceEnabled;
        }
        #endregion

        #region Properties

        /// <summary>
        /// 环境数据是否为有效数据
        /// </summary>
        public bool IsValidData
        {
            get;
            set;
        }

        /// <summary>
        /// 环境设备是否已启用
        /// </summary>
        public bool IsEnvironmentDeviceEnabled
        {
            get;
            set;
        }
        #endregion
    }
}
