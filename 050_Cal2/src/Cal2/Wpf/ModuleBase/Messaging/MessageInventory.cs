namespace Cal2.Wpf.ModuleBase.Messaging
{
    /// <summary>
    /// 功能描述：消息库存
    /// 存储模块之间的公共消息标签
    /// </summary>
    public class MessageInventory
    {
        /// <summary>
        /// 导航消息(从一个模块导航到另一个模块）
        /// </summary>
        public const string MODULE_NAVIGATION = "MODULE_NAVIGATION";

        /// <summary>
        /// 扫描器消息
        /// </summary>
        public const string MODULE_BARCODE = "MODULE_BARCODE";

        /// <summary>
        /// 扫描器设置消息
        /// </summary>
        public const string MODULE_SCANNERSETTINGS = "MODULE_SCANNERSETTINGS";

        /// <summary>
        ///回零器设置消息
        /// </summary>
        public const string MODULE_MAKERSETTINGS = "MODULE_MAKERSETTINGS";

        /// <summary>
        /// 转盘控件获得焦点消息
        /// </summary>
        public const string DIALCONTROL_INPUT_MESSAGE = "DIALCONTROL_INPUT_MESSAGE";

        /// <summary>
        /// 初始化仪表盘消息
        /// </summary>
        public const string DIALCONTROL_INIT_MESSAGE = "DIALCONTROL_INIT_MESSAGE";

        /// <summary>
        /// 清理模块资源的消息
        /// </summary>
        public const string MODULE_DISPOSE_RESOURCES = "MODULE_DISPOSE_RESOURCES";

        /// <summary>
        /// 清除数据输入区域焦点消息
        /// </summary>
        public const string CLEAR_DATAINPUT_FOCUS_MESSAGE = "CLEAR_DATAINPUT_FOCUS_MESSAGE";

        /// <summary>
        /// 环境信息更新消息
        /// </summary>
        public const string ENVIRONMENTINFO_UPDATE_MESSAGE = "ENVIRONMENTINFO_UPDATE_MESSAGE";

        /// <summary>
        /// 打开操作指南消息
        /// </summary>
        public const string OPEN_BEGINNER_GUIDE_MESSAGE = "OPEN_BEGINNER_GUIDE_MESSAGE";
    }
}
