/*
 * Code-behind for the sent-command item view. It only loads its XAML and sets no DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Selbera.CommTool.ADATool.DeviceComm.View
{
    /// <summary>
    /// Interaction logic for SendedCommandView.xaml
    /// </summary>
    public partial class SendedCommandView : UserControl
    {
        public SendedCommandView()
        {
            InitializeComponent();
        }
    }
}
