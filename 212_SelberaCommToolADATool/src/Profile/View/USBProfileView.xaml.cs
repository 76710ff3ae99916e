/*
 * Code-behind for the USB profile control; it only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selbera.CommTool.ADATool.Profile.View
{
    /// <summary>
    /// USBProfileView.xaml 的交互逻辑
    /// </summary>
    public partial class USBProfileView : UserControl
    {
        public USBProfileView()
        {
            InitializeComponent();
        }
    }
}
