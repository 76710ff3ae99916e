/*
 * Code-behind for a Metro-style window that only loads its XAML. It is exported under a literal
 * ExportUIVisualizer string key that stays fixed if the class is renamed.
 */
namespace Cal2.Wpf.Modules.LabDevices.Views.TempFieldProbe
{
    using Cal2.Metro.Controls;
    using Cal2.Windows.UI;
    using System.Windows;

    /// <summary>
    /// ProbeCorrectionEditView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SpaceTemperatureField_ProbeCorrectionEditView")]
    public partial class ProbeCorrectionEditView : MetroWindow
    {
        public ProbeCorrectionEditView()
        {
            this.InitializeComponent();
        }
    }
}
