namespace Selbera.ACal.Dto.Data
{
    /// <summary>
    /// 仪器安装信息
    /// </summary>
    public class InstrumentInstallationInfo
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 安装方式
        /// </summary>
        public string InstallMode { get; set; }
    }
}
