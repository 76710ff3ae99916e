/*
 * A MetroWindow that carries an ExportUIVisualizer attribute and string key; its code-behind is
 * only the constructor, which calls InitializeComponent for the XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Base.Views
{
    /// <summary>
    /// Interaction logic for TemperatureCompensatingCableManagementView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Temperature_CompensatingCable_Management_View")]
    public partial class TemperatureCompensatingCableManagementView : MetroWindow
    {
        public TemperatureCompensatingCableManagementView()
        {
            InitializeComponent();
        }
    }
}
