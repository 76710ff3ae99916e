/*
 * Code-behind for a Metro-style window exported to the UI visualizer under a fixed key, so it can
 * be opened by that key. Its constructor only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Controls
{
    /// <summary>
    /// ManageStandardView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemConfiguration_DataCenter_ManageStandardView")]
    public partial class ManageStandardView : MetroWindow
    {
        public ManageStandardView()
        {
            InitializeComponent();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {

        }

    }
}
