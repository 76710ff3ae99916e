/*
 * Hosts the main window: localization is set up before the XAML loads, a new MainViewModel gets a
 * close callback and becomes the DataContext, and the window's Closed event is forwarded to it. A
 * preview key handler opens the System, Language or Help menu on F, L or H unless a text or
 * password box has focus. The remote MQTT password is copied into the view model by hand.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ACalMobileServer.ViewModel;

namespace ACalMobileServer
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // Called before InitializeComponent so whatever it prepares is already in place when
            // the XAML is parsed.
            Localization.Initialize();

            InitializeComponent();
            
            var viewModel = new MainViewModel();
            // Lets the view model close this window without holding a reference to it.
            viewModel.CloseAction = new Action(Close);
            DataContext = viewModel;

            // 添加键盘快捷键支持
            this.PreviewKeyDown += MainWindow_PreviewKeyDown;

            // 处理窗口关闭事件
            this.Closed += (s, e) =>
            {
                if (DataContext is MainViewModel vm)
                {
                    vm.OnWindowClosed();
                }
            };
        }

        /// <summary>
        /// 处理主窗口的全局键盘快捷键
        /// </summary>
        private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // 如果当前焦点在文本框或密码框中，不处理快捷键
            if (Keyboard.FocusedElement is System.Windows.Controls.TextBox || 
                Keyboard.FocusedElement is System.Windows.Controls.PasswordBox)
            {
                // Returning early leaves letters such as F, L and H to reach the focused box as
                // typed input.
                return;
            }

            // F 打开系统菜单
            if (e.Key == Key.F)
            {
                if (MenuSystem != null)
                {
                    MenuSystem.IsSubmenuOpen = true;
                    // Marking the key handled stops it from reaching other handlers once the menu
                    // is open.
                    e.Handled = true;
                }
            }
            // L 打开语言菜单
            else if (e.Key == Key.L)
            {
                if (MenuLanguage != null)
                {
                    MenuLanguage.IsSubmenuOpen = true;
                    e.Handled = true;
                }
            }
            // H 打开帮助菜单
            else if (e.Key == Key.H)
            {
                if (MenuHelp != null)
                {
                    MenuHelp.IsSubmenuOpen = true;
                    e.Handled = true;
                }
            }
        }

        private void RemoteMqttPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is MainViewModel viewModel && sender is System.Windows.Controls.PasswordBox passwordBox)
            {
                // PasswordBox.Password is not a dependency property, so it cannot be bound and is
                // copied here on every change.
                viewModel.RemoteMqttPassword = passwordBox.Password;
            }
        }

        /// <summary>
        /// 菜单项点击处理
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }
}
