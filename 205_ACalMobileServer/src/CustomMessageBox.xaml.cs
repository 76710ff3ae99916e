/*
 * Shows a modal message dialog and reports whether the user pressed confirm. The static Show
 * methods build a private instance, block on ShowDialog and then read IsConfirmed. The no-close
 * variant hides the cancel button so that confirm and the title-bar close remain.
 */
using System.Windows;

namespace ACalMobileServer
{
    public partial class CustomMessageBox : Window
    {
        /// <summary>
        /// Starts false and only the confirm handler sets it true, so closing the window by any
        /// other path yields false.
        /// </summary>
        public bool IsConfirmed { get; private set; } = false;

        public CustomMessageBox()
        {
        }

        private CustomMessageBox(string message, string title = null, bool iSShowCloseButton = true)
        {
            InitializeComponent();
            // A null, empty or whitespace title falls back to the localized default title.
            Title = string.IsNullOrWhiteSpace(title) ? Localization.GetString("Win_CustomMessageBox_Title") : title;
            MessageText.Text = message;
            // Owning the dialog by the main window keeps it in front of that window while it is
            // open.
            Owner = Application.Current.MainWindow;

            // 如果指定不显示直接关闭按钮，则设置取消按钮的可见性
            if (!iSShowCloseButton)
            {
                BtnCancel.Visibility = Visibility.Collapsed;
            }
        }

        public static bool Show(string message, string title = null)
        {
            var messageBox = new CustomMessageBox(message, title);
            messageBox.ShowDialog();
            return messageBox.IsConfirmed;
        }

        /// <summary>
        /// 显示带确认按钮但不显示直接关闭按钮的消息框
        /// </summary>
        /// <param name="message">消息内容</param>
        /// <param name="title">标题</param>
        /// <returns>用户是否点击了确认按钮</returns>
        public static bool ShowNoCloseButton(string message, string title = null)
        {
            var messageBox = new CustomMessageBox(message, title, false);
            messageBox.ShowDialog();
            return messageBox.IsConfirmed;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // The title-bar close counts as not confirmed, the same as cancel.
            IsConfirmed = false;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            IsConfirmed = false;
            Close();
        }

        private void BtnConfirm_Click(object sender, RoutedEventArgs e)
        {
            IsConfirmed = true;
            Close();
        }
    }
}
