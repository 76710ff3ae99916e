/*
 * Code-behind for the uncertainty management window, exported to the UI visualizer under its view
 * key; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Base.Uncertainty.Views
{
    [ExportUIVisualizer("Cal2UI_Temperature_Uncertainty_Management_View")]
    public partial class TemperatureUncertaintyManagementView : MetroWindow
    {
        public TemperatureUncertaintyManagementView()
        {
            this.InitializeComponent();
        }
    }
}
