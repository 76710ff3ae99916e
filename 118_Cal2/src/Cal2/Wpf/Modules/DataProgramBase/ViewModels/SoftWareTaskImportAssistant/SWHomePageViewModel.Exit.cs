/*
 * Handles leaving the module by calling RaiseCloseRequest with false, inside a try block whose
 * catch swallows any failure.
 */
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using Cal2.Wpf.ModuleBase.EmbedTools;
    using System.ComponentModel;

    public partial class SWHomePageViewModel : EmbedToolViewModel
    {
        #region Interface

        /// <summary>
        /// 退出模块。
        /// </summary>
        /// <param name="e">Parameter.</param>
        public void Exit(CancelEventArgs e)
        {
            // The empty catch below drops any exception from the close request, so Exit returns
            // without throwing to its caller.
            try
            {
                #region 编写业务逻辑

                this.RaiseCloseRequest(false);

                #endregion
            }
            catch
            {
            }
        }

        #endregion
    }
}
