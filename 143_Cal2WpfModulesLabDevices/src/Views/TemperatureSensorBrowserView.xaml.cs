/*
 * Window code-behind that only loads its XAML layout; the class is tagged with a string key
 * through the ExportUIVisualizer attribute.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.LabDevices.Views
{
    /// <summary>
    /// TemperatureSensorBrowserView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Modules_ReferenceTemperatureSensorBrowserView")]
    public partial class TemperatureSensorBrowserView : MetroWindow
    {
        public TemperatureSensorBrowserView()
        {
            InitializeComponent();
        }
    }
}
