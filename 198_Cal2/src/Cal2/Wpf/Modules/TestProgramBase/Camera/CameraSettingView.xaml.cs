/*
 * Code-behind for a MetroWindow that only loads its XAML. The ExportUIVisualizer attribute
 * registers it under its full type name.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows;

namespace Cal2.Wpf.Modules.TestProgramBase.Camera
{
    [ExportUIVisualizer("Cal2.Wpf.Modules.TestProgramBase.Camera.CameraSettingView")]
    public partial class CameraSettingView : MetroWindow
    {
        public CameraSettingView()
        {
            InitializeComponent();
        }
    }
}
