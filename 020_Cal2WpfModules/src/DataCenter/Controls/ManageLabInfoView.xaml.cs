/*
 * Code-behind for a Metro-style dialog window exported to the UI visualizer under a fixed key. Its
 * constructor only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Controls
{
    /// <summary>
    /// ManageLabInfoView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemConfiguration_DataCenter_ManageLabInfoView")]
    public partial class ManageLabInfoView : MetroWindow
    {
        public ManageLabInfoView()
        {
            InitializeComponent();
        }
    }
}
