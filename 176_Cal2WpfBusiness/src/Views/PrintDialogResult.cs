using System;

namespace Cal2.Wpf.Business.Views
{
    /// <summary>
    /// Flags: Save and Print may be combined with OK; Cancel is zero and cannot be tested with
    /// HasFlag.
    /// </summary>
    [Flags]
    public enum PrintDialogResult
    {
        /// <summary>
        /// 取消
        /// </summary>
        Cancel =0,
        /// <summary>
        /// 确定
        /// </summary>
        OK=1,
        /// <summary>
        /// 存文件
        /// </summary>
        Save=2,
        /// <summary>
        /// 打印
        /// </summary>
        Print=4,
    }
}
