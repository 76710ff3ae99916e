/*
 * User control whose constructor only loads its XAML and sets no DataContext. Its ToolBar Loaded
 * handler hides the template's overflow grid and zeroes the main panel border's margin, matching
 * DeviceCommView.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Selbera.IO.USB;
using Selbera.Comm.Core;
using Selbera.CommTool.ADATool.Command;
using Selbera.CommTool.ADATool.Profile.ViewModel;
using Selbera.CommTool.ADATool.DeviceComm.ViewModel;
using System.Windows.Threading;
using System.Net.Sockets;

namespace Selbera.CommTool.ADATool.DeviceComm.View
{
    /// <summary>
    /// Class NetWorkServerView.
    /// </summary>
    public partial class NetWorkServerView : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NetWorkServerView()
        {
            InitializeComponent();
        }

        private void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            ToolBar toolBar = sender as ToolBar;
            // A template that has no part with this name returns null, and the null check then
            // skips that change.
            var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;

            if (overflowGrid != null)
            {
                overflowGrid.Visibility = Visibility.Collapsed;
            }

            var mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;

            if (mainPanelBorder != null)
            {
                mainPanelBorder.Margin = new Thickness();
            }
        }
    }
}
