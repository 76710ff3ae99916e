/*
 * Metro window exported as a UI visualizer under the key in its attribute; the constructor only
 * loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.Users;

namespace Cal2.Wpf.App.Views
{
    [ExportUIVisualizer("Cal2UI_App_MySettingView")]
    public partial class MySettingView : MetroWindow
    {
        public MySettingView()
        {
            InitializeComponent();
        }
    }
}
