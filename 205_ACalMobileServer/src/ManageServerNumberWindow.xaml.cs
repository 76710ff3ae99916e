/*
 * Hosts a server-number management window bound to a ManageServerNumberViewModel, with custom
 * title-bar handling in code-behind. On the header, a left double-click toggles maximize and a
 * single left press drags the window; the minimize and maximize buttons do the same through their
 * handlers. The maximize button's icon is redrawn from path data both in ToggleMaximize and in
 * OnStateChanged, so it also stays right when the state changes by other means, such as a system
 * shortcut. The constructor assigns no CloseAction, so closing here is done by Button_Click.
 */
using ACalMobileServer.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ACalMobileServer
{
    /// <summary>
    /// ManageServerNumberWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ManageServerNumberWindow : Window
    {
        public ManageServerNumberWindow()
        {
            InitializeComponent();

            // The view model gets no close callback from this window.
            var viewModel = new ManageServerNumberViewModel();
            this.DataContext = viewModel;

            // 设置Owner为主窗口，确保弹窗居中显示
            var mainWindow = Application.Current.MainWindow;
            if (mainWindow != null)
            {
                this.Owner = mainWindow;
            }
        }

        #region 窗口标题栏事件处理

        /// <summary>
        /// 标题栏鼠标左键按下事件，支持窗口拖动和双击最大化
        /// </summary>
        private void Header_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the left button matters; right and middle presses on the header do nothing.
            if (e.ChangedButton == MouseButton.Left)
            {
                // 双击最大化/还原
                if (e.ClickCount == 2)
                {
                    ToggleMaximize();
                }
                // 单击拖动窗口
                else if (e.ClickCount == 1)
                {
                    // DragMove needs the left button to be down, which the outer check ensures;
                    // the second press of a double click has ClickCount 2 and does not start a
                    // drag.
                    this.DragMove();
                }
            }
        }

        /// <summary>
        /// 最小化按钮点击事件
        /// </summary>
        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 最大化/还原按钮点击事件
        /// </summary>
        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            ToggleMaximize();
        }

        /// <summary>
        /// 切换窗口最大化/还原状态
        /// </summary>
        private void ToggleMaximize()
        {
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
                // OnStateChanged refreshes the icon again once the state change is reported, with
                // the same value, so the two updates agree.
                UpdateMaximizeIcon(false);
            }
            else
            {
                WindowState = WindowState.Maximized;
                UpdateMaximizeIcon(true);
            }
        }

        /// <summary>
        /// 更新最大化按钮图标
        /// </summary>
        /// <param name="isMaximized">是否处于最大化状态</param>
        private void UpdateMaximizeIcon(bool isMaximized)
        {
            // MaximizeIcon is null until InitializeComponent has connected it, so a state change
            // before that is ignored.
            if (MaximizeIcon != null)
            {
                // The restore shape is drawn for the maximized state, the single 12 by 12 square
                // from (2,2) to (14,14) for the normal state.
                if (isMaximized)
                {
                    // 还原图标：两个重叠的矩形
                    MaximizeIcon.Data = Geometry.Parse("M4,4 L12,4 L12,8 L16,8 L16,16 L4,16 Z M6,6 L14,6 L14,10 L10,10 L10,14 L6,14 Z");
                }
                else
                {
                    // 最大化图标：单个矩形
                    MaximizeIcon.Data = Geometry.Parse("M2,2 L14,2 L14,14 L2,14 Z");
                }
            }
        }

        /// <summary>
        /// 处理窗口状态变化，更新最大化/还原按钮图标
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            // Calling base first raises StateChanged as usual before the icon is updated.
            base.OnStateChanged(e);
            UpdateMaximizeIcon(WindowState == WindowState.Maximized);
        }

        #endregion

        /// <summary>
        /// 按钮点击事件，关闭窗口
        /// </summary>
        /// <param name="sender">触发事件的对象</param>
        /// <param name="e">事件参数</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Closes directly; the view model is not consulted.
            this.Close();
        }
    }
}
