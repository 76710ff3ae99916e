/*
 * Lists the results a message box can report and the callback type that is handed one of them when
 * showing completes.
 */
namespace MES.WPF.Windows
{
    /// <summary>
    /// 对话结果
    /// </summary>
    public enum MessageBoxResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
        Yes = 3,
        No = 4,
        Retry = 5,
        Ignore = 6,
        Continue = 7,
        Stop = 8,
        Quit = 9,
        Wait = 10,
        Abort = 11,
    }

    /// <summary>
    /// 显示完成后执行的回调
    /// </summary>
    /// <param name="result">返回结果</param>
    public delegate void ShowCompletedCallback(MessageBoxResult result);
}
