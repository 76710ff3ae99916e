/*
 * Provides a pop-up window that mirrors the chart toolbar's commands. All buttons share one click
 * handler that picks the action by the button's Name: two names flip the owning toolbar's
 * IsToolBarExpanded, and the others raise one of the window's own E-prefixed events with the
 * window as sender. An expander inside the window grows the window to 655 when it opens and
 * shrinks it back to 500 when it closes.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;

namespace Cal2.DynamicDataDisplay.Cal2Chart2D.ToolBar
{
    /// <summary>
    /// UCCal2Chart2DHelper.xaml 的交互逻辑
    /// </summary>
    public partial class UcCal2Chart2DHelper : Window
    {
        /// <summary>
        /// Owning toolbar; it must be assigned before the bdrCollapsed or bdrExpanded buttons are
        /// clicked, because Button_Click dereferences it without a check.
        /// </summary>
        public UcCal2Chart2DToolBar Cal2Chart2DToolBar { get; internal set; }

        /// <summary>
        /// Win32 imports to read and set the active window handle of the calling thread.
        /// </summary>
        [DllImport("user32.dll", EntryPoint="GetActiveWindow")]
        public static extern IntPtr GetActiveWindow();
        [DllImport("user32.dll", EntryPoint = "SetActiveWindow")]
        public static extern IntPtr SetActiveWindow(IntPtr hwnd);

        #region 声明路由事件

        /// <summary>
        /// 将界面按照宽高比适应屏幕尺寸
        /// </summary>
        public event RoutedEventHandler EFitScreenFull;

        /// <summary>
        /// 将界面按照宽度度适应屏幕尺寸
        /// </summary>
        public event RoutedEventHandler EFitScreenWidth;

        /// <summary>
        /// 将界面按照高度适应屏幕尺寸
        /// </summary>
        public event RoutedEventHandler EFitScreenHeight;

        /// <summary>
        /// 导入
        /// </summary>
        public event RoutedEventHandler EImport;

        /// <summary>
        /// 导出
        /// </summary>
        public event RoutedEventHandler EExport;

        /// <summary>
        /// 复制到剪贴板
        /// </summary>
        public event RoutedEventHandler ECopyScreen;

        /// <summary>
        /// 保存图像到文件
        /// </summary>
        public event RoutedEventHandler ESaveImage;

        #endregion

        #region 构造方法

        public UcCal2Chart2DHelper()
        {
            InitializeComponent();
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 调用事件
        /// </summary>
        /// <param name="handler"></param>
        /// <param name="sender"></param>
        private static void InvokeRoutedEvent(RoutedEventHandler handler, object sender)
        {
            // With no subscriber nothing happens; otherwise the handler is called directly as a
            // plain delegate, not routed through the element tree, with new args tagged as a
            // button click.
            if (handler != null)
                handler(sender, new RoutedEventArgs() { RoutedEvent = System.Windows.Controls.Primitives.ButtonBase.ClickEvent });

        }

        #endregion

        #region 事件处理

        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            this.Height = 655;
        }

        private void expander_Collapsed(object sender, RoutedEventArgs e)
        {
            this.Height = 500;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            // Dispatch is by the x:Name given in XAML, so a button renamed there falls into the
            // default branch and does nothing; Help likewise has no action here.
            switch (btn.Name)
            {
                case "bdrCollapsed":
                    // Setting the toolbar's dependency property fires its change callback, which
                    // swaps its panels and animates it; setting the value it already has does
                    // nothing.
                    this.Cal2Chart2DToolBar.IsToolBarExpanded = true;
                    break;
                case "bdrExpanded":
                    this.Cal2Chart2DToolBar.IsToolBarExpanded = false;
                    break;
                case "FullScreen":
                    InvokeRoutedEvent(this.EFitScreenFull, this);
                    break;
                case "FitScreenWidth":
                    InvokeRoutedEvent(this.EFitScreenWidth, this);
                    break;
                case "FitScreenHeight":
                    InvokeRoutedEvent(this.EFitScreenHeight, this);
                    break;
                case "Import":
                    InvokeRoutedEvent(this.EImport, this);
                    break;
                case "Export":
                    InvokeRoutedEvent(this.EExport, this);
                    break;
                case "CopyScreen":
                    InvokeRoutedEvent(this.ECopyScreen, this);
                    break;
                case "SaveImage":
                    InvokeRoutedEvent(this.ESaveImage, this);
                    break;
                case "Help":
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
}
