/*
 * Code-behind of the module view for the system device list; it only loads its XAML layout.
 */
using Cal2.Wpf.Modules.SystemDevices.Properties;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.SystemDevices.Views
{
    /// <summary>
    /// Cal2.Wpf.Modules.SystemDevices.Views.SystemDeviceView 的交互逻辑
    /// </summary>
    public partial class SystemDeviceView : ModuleViewBase
    {
        public SystemDeviceView()
        {
            InitializeComponent();
        }
    }
}
