/*
 * Wraps a scanner settings payload under the MODULE_SCANNERSETTINGS key and adds nothing else to
 * MessageBase.
 */
namespace Cal2.Wpf.ModuleBase.Messaging
{
    /// <summary>
    /// 扫描器设置消息
    /// </summary>
    public class ScannerTypeMessage : MessageBase
    {
        #region Ctor
        public ScannerTypeMessage(object message)
            : base(MessageInventory.MODULE_SCANNERSETTINGS, message)
        {
        }
        #endregion
    }
}
