/*
 * Code-behind for a custom-chrome terminal-management window owned by the main window, with a new
 * ManageTerminalsViewModel as its DataContext. The header drags the window on a single left click
 * and toggles maximize on a double click. The caption buttons minimize, toggle maximize or close,
 * and the maximize button's icon path is swapped to match the window state.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ACalMobileServer.ViewModel;

namespace ACalMobileServer
{
    public partial class ManageTerminalsWindow : Window
    {
        public ManageTerminalsWindow()
        {
            InitializeComponent();

            var viewModel = new ManageTerminalsViewModel();
            DataContext = viewModel;

            // Owning the window keeps it above the main window and minimizes it along with it.
            Owner = Application.Current.MainWindow;
        }

        private void Header_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // A double click raises MouseDown twice, first with ClickCount 1 and then 2, so
                // the first press starts a drag and the second toggles maximize.
                if (e.ClickCount == 2)
                {
                    ToggleMaximize();
                }
                else if (e.ClickCount == 1)
                {
                    DragMove();
                }
            }
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            ToggleMaximize();
        }

        private void ToggleMaximize()
        {
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
                UpdateMaximizeIcon(false);
            }
            else
            {
                WindowState = WindowState.Maximized;
                UpdateMaximizeIcon(true);
            }
        }

        private void UpdateMaximizeIcon(bool isMaximized)
        {
            if (MaximizeIcon != null)
            {
                if (isMaximized)
                {
                    // 最大化状态：显示还原图标（重叠双方框）
                    MaximizeIcon.Data = System.Windows.Media.Geometry.Parse("M4,4 L12,4 L12,8 L16,8 L16,16 L4,16 Z M6,6 L14,6 L14,10 L10,10 L10,14 L6,14 Z");
                }
                else
                {
                    // 非最大化状态：显示最大化图标（空心方框）
                    MaximizeIcon.Data = System.Windows.Media.Geometry.Parse("M2,2 L14,2 L14,14 L2,14 Z");
                }
            }
        }

        protected override void OnStateChanged(EventArgs e)
        {
            base.OnStateChanged(e);
            // Covers state changes made outside ToggleMaximize, such as minimizing and restoring,
            // so the icon tracks the actual state.
            UpdateMaximizeIcon(WindowState == WindowState.Maximized);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
