/*
 * Code-behind for a plain WPF dialog: it closes with a result when a close request arrives, and
 * any left-button press that reaches the window starts a drag.
 */
using System;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.Users;
using Cal2.Metro;
using Cal2;
using System.Linq.Expressions;

namespace Cal2.Wpf.App.Views
{
    /// <summary>
    /// LocalDBBackupView.xaml 的互動邏輯
    /// </summary>
    public partial class LocalDBBackupView : System.Windows.Window
    {
        public LocalDBBackupView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting DialogResult closes a window opened with ShowDialog and makes ShowDialog return
        /// e.Result.
        /// </summary>
        public void HandleCloseRequest(object sender, CloseRequestEventArgs e)
        {
            this.DialogResult = e.Result;
        }

        /// <summary>
        /// DragMove throws if the left button isn't pressed; that case is logged and nothing else
        /// happens.
        /// </summary>
        private void MetroWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.DragMove();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        #region   - Button事件 -


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        #endregion
    }
}
