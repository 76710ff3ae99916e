/*
 * Signal-only message with the CLEAR_DATAINPUT_FOCUS_MESSAGE key and no payload, so receivers act
 * on the key alone.
 */
using Cal2.Wpf.ModuleBase.ViewModels;

namespace Cal2.Wpf.ModuleBase.Messaging
{
    /// <summary>
    /// 清除数据输入区域焦点消息
    /// </summary>
    public class ClearDataInputFocusMessage : MessageBase
    {
        #region Ctor
        public ClearDataInputFocusMessage()
            : base(MessageInventory.CLEAR_DATAINPUT_FOCUS_MESSAGE, null)
        {
           
        }
        #endregion
    }
}
