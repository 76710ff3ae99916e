/*
 * Code-behind for a MetroWindow exported under an ExportUIVisualizer key; it declares no fields or
 * event handlers, so everything the window shows and does is defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;using Cal2.Metro.Controls;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.Users.Views.SystemLogSettingAndSearch
{
    /// <summary>
    /// SystemLogSettingView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Users_SystemLogSettingView")]
    public partial class SystemLogSettingView : MetroWindow
    {
        public SystemLogSettingView()
        {
            InitializeComponent();
        }
    }
}
