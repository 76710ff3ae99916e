/*
 * Payload-free message whose MODULE_DISPOSE_RESOURCES key alone tells receivers to release module
 * resources.
 */
namespace Cal2.Wpf.ModuleBase.Messaging
{
    /// <summary>
    /// 清理资源的消息
    /// </summary>
    public class DisposeResourcesMessage : MessageBase
    {
        #region Ctor
        public DisposeResourcesMessage()
            : base(MessageInventory.MODULE_DISPOSE_RESOURCES, null)
        {
        }
        #endregion
    }
}
