/*
 * Code-behind for a MetroWindow whose ExportUIVisualizer key is its full type name; the
 * constructor only loads the XAML layout.
 */
using System.Windows;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.UUT.Views
{
    /// <summary>
    /// UUTTransferView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.UUTTransferView")]
    public partial class UUTTransferView : MetroWindow
    {
        public UUTTransferView()
        {
            InitializeComponent();
        }
    }
}
