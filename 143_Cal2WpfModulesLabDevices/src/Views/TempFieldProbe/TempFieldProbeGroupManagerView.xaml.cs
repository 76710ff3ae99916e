/*
 * Code-behind for a Metro-style window that only loads its XAML. Its literal ExportUIVisualizer
 * key names a different view than the class name, so search by the key when tracing it.
 */
namespace Cal2.Wpf.Modules.LabDevices.Views.TempFieldProbe
{
    using Cal2.Metro.Controls;
    using Cal2.Windows.UI;

    /// <summary>
    /// TempFieldProbeGroupManagerView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SpaceTemperatureField_TempFieldReferenceGroupManagerView")]
    public partial class TempFieldProbeGroupManagerView : MetroWindow
    {
        public TempFieldProbeGroupManagerView()
        {
            this.InitializeComponent();
        }
    }
}
