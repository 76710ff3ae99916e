/*
 * Code-behind for the user database UUT MetroWindow, marked with an ExportUIVisualizer key; the
 * constructor does nothing beyond loading the XAML layout.
 */
using System.Windows;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.UUT.Views
{
    /// <summary>
    /// UserDataBaseUUTView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_UUT_UserDBUUTInterfaceView")]
    public partial class UserDataBaseUUTView : MetroWindow
    {
        public UserDataBaseUUTView()
        {
            InitializeComponent(); 
        }
    }
}
