/*
 * Window code-behind that only loads its XAML layout; the class is tagged with a string key
 * through the ExportUIVisualizer attribute.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.LabDevices.Views
{
    /// <summary>
    /// Interaction logic for LabDeviceBrowserView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Modules_LabDevices_LabDeviceBrowserView")]
    public partial class LabDeviceBrowserView : MetroWindow
    {
        public LabDeviceBrowserView()
        {
            InitializeComponent();
        }
    }
}
