using ACalMobileServer.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace ACalMobileServer
{
    /// <summary>
    /// Edits the MQTT broker the API service uses; the main window sets its view model
    /// (EditRemoteMqttConfigViewModel) and closes it through the view model's CloseAction.
    /// </summary>
    public partial class EditRemoteMqttConfigWindow : Window
    {
        public EditRemoteMqttConfigWindow()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            DataContextChanged += (s, e) =>
            {
                if (DataContext is EditRemoteMqttConfigViewModel viewModel)
                    RemoteMqttPasswordBox.Password = viewModel.RemoteMqttPassword ?? string.Empty;
            };
        }

        private void RemoteMqttPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // PasswordBox.Password cannot be bound, so each change is copied to the view model.
            if (DataContext is EditRemoteMqttConfigViewModel viewModel && sender is PasswordBox passwordBox)
                viewModel.RemoteMqttPassword = passwordBox.Password;
        }
    }
}
