/*
 * Opens the map server settings dialog: the constructor binds a MapServerSettingViewModel, gives
 * it a CloseAction that closes this window, and sets the main window as owner when there is one. A
 * left press on the header drags the window, and Button_Click closes it without involving the view
 * model.
 */
using ACalMobileServer.ViewModel;
using System.Windows;
using System.Windows.Input;

namespace ACalMobileServer
{
    /// <summary>
    /// MapServerSetting.xaml 的交互逻辑
    /// </summary>
    public partial class MapServerSetting : Window
    {
        public MapServerSetting()
        {
            InitializeComponent();
            var viewModel = new MapServerSettingViewModel();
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

        /// <summary>
        /// 按钮点击事件，关闭窗口
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
