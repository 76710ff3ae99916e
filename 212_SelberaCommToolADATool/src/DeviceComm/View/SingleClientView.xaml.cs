/*
 * Creates its own SingleClientViewModel and binds to it. Because scvm is public, code holding this
 * view can set the model's socket, endpoint and title.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Selbera.CommTool.ADATool.DeviceComm.ViewModel;
using System.Net.Sockets;
using System.Windows.Threading;

namespace Selbera.CommTool.ADATool.DeviceComm.View
{
    /// <summary>
    /// Interaction logic for SingleClientView.xaml
    /// </summary>
    public partial class SingleClientView : UserControl
    {
        public SingleClientViewModel scvm = new SingleClientViewModel();
        public SingleClientView()
        {
            InitializeComponent();
            this.DataContext = scvm;
        }
    }
}
