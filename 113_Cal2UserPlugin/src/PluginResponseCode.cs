using Cal2.DomainModel;

namespace Cal2.UserPlugin
{
    /// <summary>
    /// These strings are compared against function codes, so their text must stay identical to what
    /// the other side sends.
    /// </summary>
    public class PluginResponseCode
    {
        /// <summary>
        /// 检定
        /// </summary>
        public const string FUNC_CODE_CALIBRATION = "CALIBRATION";

        /// <summary>
        /// 保存被检对象信息
        /// </summary>
        public const string FUNC_CODE_SAVE_UUT = "SAVEUUT";

        /// <summary>
        /// 添加到待检列表
        /// </summary>
        public const string FUNC_CODE_ADDTOCALLIST = "ADDTOCALLIST";

        /// <summary>
        /// 保存被检对象信息并检定
        /// </summary>
        public const string FUNC_CODE_SAVEUUT_CALIBRATION = "SAVEUUT_CALIBRATION";

        /// <summary>
        /// 下载作业任务
        /// </summary>
        public const string FUNC_CODE_TASK_DOWNLOAD = "TASK_DOWNLOAD";
    }
}
