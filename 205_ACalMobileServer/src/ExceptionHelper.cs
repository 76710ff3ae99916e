/*
 * Shows an exception's message and stack trace in a modal error box.
 */
using System;
using System.Windows;

namespace ACalMobileServer
{
    public static class ExceptionHelper
    {
        public static void HandleException(Exception ex)
        {
            MessageBox.Show($"发生错误: {ex.Message}\n\n堆栈跟踪:\n{ex.StackTrace}", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
