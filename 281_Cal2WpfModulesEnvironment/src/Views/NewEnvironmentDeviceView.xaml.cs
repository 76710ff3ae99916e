/*
 * A MetroWindow exported under a UI visualizer key so the window can be opened by that name. The
 * constructor only loads the layout defined in XAML.
 */
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Environment.Views
{
    /// <summary>
    /// Interaction logic for NewEnvironmentDeviceView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemConfiguration_NewEnvironmentDeviceView")]
    public partial class NewEnvironmentDeviceView : MetroWindow
    {
        public NewEnvironmentDeviceView()
        {
            InitializeComponent();
        }
    }
}
