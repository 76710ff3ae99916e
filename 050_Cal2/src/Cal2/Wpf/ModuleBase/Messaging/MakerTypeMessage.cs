/*
 * Wraps a settings payload under the MODULE_MAKERSETTINGS key and adds nothing beyond fixing that
 * key.
 */
namespace Cal2.Wpf.ModuleBase.Messaging
{
    /// <summary>
    ///回零器设置消息
    /// </summary>
    public class MakerTypeMessage : MessageBase
    {
        #region Ctor
        public MakerTypeMessage(object message)
            : base(MessageInventory.MODULE_MAKERSETTINGS, message)
        {
        }
        #endregion
    }
}
