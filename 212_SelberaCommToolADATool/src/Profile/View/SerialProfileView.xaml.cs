/*
 * Code-behind for the serial profile control; it only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selbera.CommTool.ADATool.Profile.View
{
    /// <summary>
    /// SerialProfileView.xaml 的交互逻辑
    /// </summary>
    public partial class SerialProfileView : UserControl
    {
        public SerialProfileView()
        {
            InitializeComponent();
        }
    }
}
