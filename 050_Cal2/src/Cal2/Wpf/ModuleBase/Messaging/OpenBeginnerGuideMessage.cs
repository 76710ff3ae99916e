/*
 * Payload-free message that carries only the OPEN_BEGINNER_GUIDE_MESSAGE key, so receivers react
 * to the key alone.
 */
using Cal2.Wpf.ModuleBase.ViewModels;

namespace Cal2.Wpf.ModuleBase.Messaging
{
    /// <summary>
    /// 打开操作指南消息
    /// </summary>
    public class OpenBeginnerGuideMessage : MessageBase
    {
        #region Ctor
        public OpenBeginnerGuideMessage()
            : base(MessageInventory.OPEN_BEGINNER_GUIDE_MESSAGE, null)
        {
        }
        #endregion
    }
}
