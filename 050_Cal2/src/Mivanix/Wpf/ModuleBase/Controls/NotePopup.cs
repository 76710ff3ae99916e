/*
 * Activates the native window of a text box that is about to get keyboard focus on a route through
 * a NotePopup. The static constructor registers one class handler with handledEventsToo set to
 * true, so it still runs when another handler has already marked the event handled.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace Cal2.Wpf.ModuleBase.Controls
{
    /// <summary>
    /// 指定统一Popup集合控件
    /// </summary>
    public class NotePopup : Popup
    {
        static NotePopup()
        {
            // 监听键盘获得焦点事件
            EventManager.RegisterClassHandler(
                typeof(NotePopup),
                Keyboard.PreviewGotKeyboardFocusEvent,
                new KeyboardFocusChangedEventHandler(OnPreviewGotKeyboardFocus),
                true);
        }

        // 处理键盘获得焦点激活当前头顶窗口
        private static void OnPreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (e.NewFocus is TextBoxBase)
            {
                // Popup content is hosted in its own HwndSource, whose handle is passed to Win32
                // SetActiveWindow. The return value is ignored.
                var window = PresentationSource.FromVisual(e.NewFocus as Visual) as HwndSource;
                if (window != null)
                {
                    SetActiveWindow(window.Handle);
                }
            }
        }

        [DllImport("user32.dll")]
        private static extern System.IntPtr SetActiveWindow(System.IntPtr hWnd);
    }
}
