/*
 * Code-behind for a ModuleViewBase view that only loads its XAML and carries no visualizer export.
 */
using Cal2.Wpf.ModuleBase;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UserDevices.Views
{
    /// <summary>
    /// UserDeviceView.xaml 的交互逻辑
    /// </summary>
    public partial class UserDeviceView : ModuleViewBase
    {
        public UserDeviceView()
        {
            InitializeComponent();
        }
    }
}
