/*
 * Requests navigation to another module under MODULE_NAVIGATION, carrying an arbitrary payload for
 * the target.
 */
namespace Cal2.Wpf.ModuleBase.Messaging
{
    /// <summary>
    /// 模块导航消息
    /// </summary>
    public class NavigationMessage : MessageBase
    {
        #region Ctor
        public NavigationMessage(string targetModuleID, object message)
            : base(MessageInventory.MODULE_NAVIGATION, message)
        {
            // The module is looked up once, at construction. Unlike BarCodeMessage, no flag is set
            // on the returned module info.
            TargetModule = ModuleManager.Instance.GetModuleInfo(targetModuleID);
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
        #endregion
    }
}
