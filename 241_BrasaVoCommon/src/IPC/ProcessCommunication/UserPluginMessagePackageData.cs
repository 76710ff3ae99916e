using System;

namespace BrasaVo.Common.IPC.ProcessCommunication
{
    /// <summary>
    /// 设备信息包
    /// </summary>
    [Serializable]
    public class UserPluginMessagePackageData
    {
        /// <summary>
        /// 启动参数
        /// </summary>
        public string StartupParameter { get; set; }

        /// <summary>
        /// 消息ID/命令ID
        /// </summary>
        public string MessageID { get; set; }

        /// <summary>
        /// 传递文件内容
        /// </summary>
        public string FileContentText { get; set; }
    }
}
