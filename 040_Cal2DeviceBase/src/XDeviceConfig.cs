using Cal2.Wpf.ModuleBase.Scripts;

namespace Cal2.Device.Base
{
    /// <summary>
    /// Links a device ID and model to the script that drives it; ScriptHashCode is stored with the
    /// file ID and name so a script file can be matched against its recorded hash.
    /// </summary>
    public class XDeviceConfig
    {
        #region 设备属性配置
        /// <summary>
        /// 设备ID值
        /// </summary>
        public string DeviceID { get; set; }
        /// <summary>
        /// 设备模型
        /// </summary>
        public string DeviceModel { get; set; }
        /// <summary>
        /// 脚本引擎类型
        /// </summary>
        public ScriptEngineType EngineType { get; set; }
        /// <summary>
        /// 文件ID
        /// </summary>
        public string ScriptFileID { get; set; }
        /// <summary>
        /// 文件Name
        /// </summary>
        public string ScriptFileName { get; set; }
        /// <summary>
        /// 文件哈希值
        /// </summary>
        public string ScriptHashCode { get; set; }

        #endregion
    }
}
