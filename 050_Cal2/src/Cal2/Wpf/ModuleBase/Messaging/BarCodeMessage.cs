/*
 * Carries a scanned barcode payload under the MODULE_BARCODE key, addressed to the module that the
 * given ID resolves to.
 */
namespace Cal2.Wpf.ModuleBase.Messaging
{
    /// <summary>
    /// 扫描消息
    /// </summary>
    public class BarCodeMessage : MessageBase
    {
        #region Ctor
        public BarCodeMessage(string targetModuleID,object message)
            : base(MessageInventory.MODULE_BARCODE, message)
        {
            // Building the message already sets IsScanDeviceNavigationMessage on the ModuleInfo
            // returned by ModuleManager, even if the message is never sent. An ID with no module
            // leaves TargetModule null and sets nothing.
            TargetModule = ModuleManager.Instance.GetModuleInfo(targetModuleID);
            if (TargetModule != null) TargetModule.IsScanDeviceNavigationMessage = true;
        }
        #endregion

        #region Properties

        /// <summary>
        /// 目标模块信息
        /// </summary>
        public ModuleInfo TargetModule
        {
            get;
            set;
        }

        /// <summary>
        /// 是否关闭消息提示
        /// </summary>
        public bool CloseMessagePrompt
        {
            get;
            set;
        }
        #endregion
    }
}
