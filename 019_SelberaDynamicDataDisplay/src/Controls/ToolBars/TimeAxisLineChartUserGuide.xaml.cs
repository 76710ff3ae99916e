/*
 * A help window that mirrors the toolbar's buttons. Button_Click looks at the clicked button's
 * Name and either toggles the linked ToolBar's IsToolBarExpanded or raises one of the E-prefixed
 * events with the window as sender. Expanding or collapsing the expander resizes the window
 * between two fixed heights. ToolBar has an internal setter and must be assigned before the expand
 * or collapse buttons are used. The file also declares user32 imports for reading and setting the
 * active window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Markup;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;

namespace Selbera.DynamicDataDisplay.Controls.ToolBars
{
    /// <summary>
    /// TimeAxisLineChartUserGuide.xaml 的交互逻辑
    /// </summary>
    public partial class TimeAxisLineChartUserGuide : Window
    {
        /// <summary>
        /// GetActiveWindow
        /// </summary>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetActiveWindow")]
        public static extern IntPtr GetActiveWindow();

        /// <summary>
        /// SetActiveWindow
        /// </summary>
        /// <param name="hwnd"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetActiveWindow")]
        public static extern IntPtr SetActiveWindow(IntPtr hwnd);

        /// <summary>
        /// ToolBar
        /// </summary>
        public TimeAxisLineChartToolBar ToolBar { get; internal set; }
        /// <summary>
        /// 全屏
        /// </summary>
        public event RoutedEventHandler EFitScreenFull;
        /// <summary>
        /// EFitScreenWidth
        /// </summary>
        public event RoutedEventHandler EFitScreenWidth;
        /// <summary>
        /// EFitScreenHeight
        /// </summary>
        public event RoutedEventHandler EFitScreenHeight;
        /// <summary>
        /// EImport
        /// </summary>
        public event RoutedEventHandler EImport;
        /// <summary>
        /// EExport
        /// </summary>
        public event RoutedEventHandler EExport;
        /// <summary>
        /// ECopyScreen
        /// </summary>
        public event RoutedEventHandler ECopyScreen;
        /// <summary>
        /// ESaveImage
        /// </summary>
        public event RoutedEventHandler ESaveImage;

        /// <summary>
        /// TimeAxisLineChartUserGuide
        /// </summary>
        public TimeAxisLineChartUserGuide()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Same pattern as the toolbar's helper: new arguments carrying Button.ClickEvent, and
        /// nothing happens when there are no subscribers.
        /// </summary>
        private static void InvokeRoutedEvent(RoutedEventHandler handler, object sender)
        {
            if (handler != null) handler(sender, new RoutedEventArgs { RoutedEvent = Button.ClickEvent });
        }

        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            // Fixed heights: 655 while the expander is open and 500 when it is closed, a
            // difference of 155.
            this.Height = 655;
        }

        private void expander_Collapsed(object sender, RoutedEventArgs e)
        {
            this.Height = 500;
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The sender must be a Button, and its Name must match one of the XAML element names
            // below; any other name is ignored.
            Button element = sender as Button;
            switch (element.Name)
            {
                // These names match the toolbar's own borders. Clicking the collapsed one expands
                // the linked toolbar, and clicking the expanded one collapses it.
                case "bdrCollapsed":

                    ToolBar.IsToolBarExpanded = true;

                    break;
                case "bdrExpanded":

                    ToolBar.IsToolBarExpanded = false;

                    break;
                // Every event raised here passes the window, not the clicked button, as sender.
                case "FullScreen":
                    InvokeRoutedEvent(EFitScreenFull, this);

                    break;
                case "FitScreenWidth":
                    InvokeRoutedEvent(EFitScreenWidth, this);


                    break;

                case "FitScreenHeight":
                    InvokeRoutedEvent(EFitScreenHeight, this);
                    break;
                case "Import":
                    InvokeRoutedEvent(EImport, this);

                    break;
                case "Export":
                    InvokeRoutedEvent(EExport, this);

                    break;
                case "CopyScreen":

                    InvokeRoutedEvent(ECopyScreen, this);
                    break;

                case "SaveImage":
                    InvokeRoutedEvent(ESaveImage, this);
                    break;
                // Help and any other name fall through without raising an event.
                case "Help":
                    break;
                default:
                    break;

            }
        }

    }
}
