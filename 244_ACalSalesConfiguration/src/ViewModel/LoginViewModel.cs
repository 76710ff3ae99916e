/*
 * Handles the login buttons: a matching password opens the main window, a wrong one asks the login
 * view to show an error, and cancel closes the login view. The view is reached only through
 * Messenger tokens.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;

namespace ACalSalesConfiguration.ViewModel
{
    /// <summary>
    /// 登陆界面
    /// </summary>
    public class LoginViewModel : ViewModelBase
    {
        /// <summary>
        /// 登陆按钮绑定方法
        /// </summary>
        public RelayCommand<PasswordBox> LogInCommand { get; set; }

        /// <summary>
        /// 取消按钮绑定方法
        /// </summary>
        public RelayCommand CancelCommand { get; set; }




        public LoginViewModel()
        {
            LogInCommand = new RelayCommand<PasswordBox>(LogIn);
            CancelCommand = new RelayCommand(Cancel);

        }

        /// <summary>
        /// 登陆按钮
        /// </summary>
        /// <param name="psd"></param>
        private void LogIn(PasswordBox psd)
        {
            // Upper-casing both sides makes the password check case-insensitive.
            if (psd.Password.ToUpper().Equals("YOUR_PASSWORD_HERE".ToUpper()))
            {
                // Main is built before the login close is sent, and ShowDialog then blocks this
                // command until the main window closes.
                Main main = new Main();
                Messenger.Default.Send("", ViewModelMessage.LoginViewClose);
                main.ShowDialog();

            }
            else
            {
               Messenger.Default.Send("PasswordWrongMsg", ViewModelMessage.LoginViewShowMsg);
            }

        }

        /// <summary>
        /// 取消
        /// </summary>
        private void Cancel()
        {
            Messenger.Default.Send("", ViewModelMessage.LoginViewClose);
        }
    }
}
