/*
 * Code-behind for a ModuleViewBase view with no ExportUIVisualizer key; its constructor only loads
 * the XAML, so behaviour lives in markup or the base class.
 */
using System.Windows;
using Cal2.Windows.UI;using Cal2.Metro.Controls;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.Users.ViewModels;

namespace Cal2.Wpf.Modules.Users.Views
{
    /// <summary>
    /// MyInformationView.xaml 的交互逻辑
    /// </summary>
    public partial class MyInformationView : ModuleViewBase
    {
        public MyInformationView()
        {
            InitializeComponent();
        }
    }
    
}
