/*
 * MetroWindow that closes with the result carried by a close request, can be dragged by pressing
 * the left button on its surface, and copies each password box change into a UserLogInViewModel
 * data context.
 */
using System;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.Users.Views;
using Cal2.Windows.UI;using Cal2.Metro.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.Users.Views
{
    /// <summary>
    /// UserLoginView.xaml 的交互逻辑
    /// </summary>
    public partial class UserLoginView : MetroWindow
    {
        public UserLoginView()
        {
            InitializeComponent();
        }

        public void HandleCloseRequest(object sender, Cal2.Windows.Mvvm.CloseRequestEventArgs e)
        {
            // Assigning DialogResult closes a window opened with ShowDialog and passes e.Result
            // back to the caller.
            this.DialogResult = e.Result;

        }

        private void MetroWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws unless the left button is still down, so a failure is logged
                // instead of propagated.
                this.DragMove();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }

        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // PasswordBox.Password cannot be bound, so every change is copied to the view model.
            if (DataContext is Cal2.Wpf.Modules.Users.ViewModels.UserLogInViewModel viewModel && sender is PasswordBox passwordBox)
                viewModel.Password = passwordBox.Password;
        }

    }
}
