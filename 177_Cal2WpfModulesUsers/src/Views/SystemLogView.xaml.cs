/*
 * Code-behind for a ModuleViewBase view without an export key; its constructor only loads the
 * XAML, and it adds no members of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.Users.ViewModels;

namespace Cal2.Wpf.Modules.Users.Views
{
    /// <summary>
    /// SystemLogView.xaml 的交互逻辑
    /// </summary>
    public partial class SystemLogView : ModuleViewBase
    {
        public SystemLogView()
        {
            InitializeComponent();
        }
    }
}
