/*
 * Code-behind for a WPF user control; the constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
namespace Cal2.Wpf.Modules.DataCenter.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// UcDataCenterDataPanel.xaml 的交互逻辑
    /// </summary>
    public partial class UcDataCenterDataPanel : UserControl
    {
        public UcDataCenterDataPanel()
        {
            InitializeComponent();
        }
    }
}
