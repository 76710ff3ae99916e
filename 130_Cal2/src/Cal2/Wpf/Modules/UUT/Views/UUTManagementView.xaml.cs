/*
 * Code-behind for a view derived from ModuleViewBase; its constructor only loads the XAML layout,
 * with no attribute.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase; 
namespace Cal2.Wpf.Modules.UUT.Views
{
    /// <summary>
    /// UUTManagementView.xaml 的交互逻辑
    /// </summary>
    public partial class UUTManagementView : ModuleViewBase
    {
        public UUTManagementView()
        {
            InitializeComponent();
        }
    }
}
