/*
 * Opens a dialog for editing one terminal record. The constructor hands the given client info to
 * an EditTerminalViewModel, lets the view model close the window through CloseAction, and parents
 * the dialog to the main window when there is one. A left press on the header drags the window,
 * and Button_Click closes it without going through the view model.
 */
using ACalMobileServer.ViewModel;
using System.Windows;
using System.Windows.Input;

namespace ACalMobileServer
{
    public partial class EditTerminalWindow : Window
    {
        public EditTerminalWindow(Cal2.DomainModel.MapAppClientInfo terminalInfo)
        {
            InitializeComponent();
            var viewModel = new EditTerminalViewModel(terminalInfo);
            viewModel.CloseAction = () => this.Close();
            this.DataContext = viewModel;
            
            // 设置Owner为主窗口，确保弹窗居中显示
            var mainWindow = Application.Current.MainWindow;
            if (mainWindow != null)
            {
                this.Owner = mainWindow;
            }
        }

        private void Header_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
