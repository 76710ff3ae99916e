/*
 * Code-behind for a Metro-style window that only loads its XAML. It is tagged with a literal
 * ExportUIVisualizer key that does not repeat its namespace.
 */
namespace Cal2.Wpf.Modules.LabDevices.Views.TempFieldProbe
{
    using Cal2.Metro.Controls;
    using Cal2.Windows.UI;
    using System.Windows;

    /// <summary>
    /// ManageProbeView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SpaceTemperatureField_ManageProbeView")]
    public partial class ManageProbeView : MetroWindow
    {
        public ManageProbeView()
        {
            this.InitializeComponent();
        }
    }
}
