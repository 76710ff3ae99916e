/*
 * Permission check window that can start face recognition on load, closes with a close request's
 * result, copies typed passwords to its view model, and drags with the left mouse button. Face
 * recognition starts only when the global flag is on and the data context is a
 * PermissionValidationViewModel. Even then, it is queued on the dispatcher rather than run inside
 * Loaded.
 */
using Cal2.Windows.Mvvm;
using Cal2.Windows.UI;
using Cal2.Wpf.Business.ViewModels;
using System;
using System.Windows;
using System.Windows.Input;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Business.Views
{
    [ExportUIVisualizer("Cal2UI_SoftwareBusiness_PermissionValidationView")]
    public partial class PermissionValidationView
    {
        public PermissionValidationView()
        {
            InitializeComponent();

            Loaded += PermissionValidationView_Loaded;
        }

        private void PermissionValidationView_Loaded(object sender, RoutedEventArgs e)
        {
            // The flag is read on each load, so its value at that moment decides whether
            // recognition starts.
            if (GlobalParam.Instance.IsFaceRecognitionEnabled)
            {
                if (DataContext is PermissionValidationViewModel vm)
                {
                    // Background priority runs the call after pending layout and render work, so
                    // the window is drawn before recognition begins.
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        vm.FaceRecognition();
                    }));
                }
            }
        }

        public void HandleCloseRequest(object sender, CloseRequestEventArgs e)
        {
            // Setting DialogResult closes a modally shown window and returns e.Result to the
            // caller.
            DialogResult = e.Result;
        }

        private void MetroWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove can throw when the left button is no longer pressed, so any exception is
            // logged instead of escaping the handler.
            try
            {
                DragMove();
            }          
            catch (Exception exception)
            {
                Cal2Logger.Instance.Exception(exception);
            }
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // PasswordBox.Password cannot be bound, so every change is copied to the view model.
            if (DataContext is PermissionValidationViewModel viewModel && sender is System.Windows.Controls.PasswordBox passwordBox)
                viewModel.Password = passwordBox.Password;
        }
    }
}
