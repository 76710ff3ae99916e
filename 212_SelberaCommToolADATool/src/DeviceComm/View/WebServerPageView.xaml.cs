/*
 * Creates a WebServerPageViewModel when constructed and uses it as the DataContext. It is exposed
 * through the public field wspvm.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Selbera.CommTool.ADATool.DeviceComm.ViewModel;
using System.Net.Sockets;

namespace Selbera.CommTool.ADATool.DeviceComm.View
{
    /// <summary>
    /// Interaction logic for WebServerPageView.xaml
    /// </summary>
    public partial class WebServerPageView : UserControl
    {
        public WebServerPageViewModel wspvm = new WebServerPageViewModel();
        public WebServerPageView()
        {
            InitializeComponent();
            this.DataContext = wspvm;
        }
    }
}
