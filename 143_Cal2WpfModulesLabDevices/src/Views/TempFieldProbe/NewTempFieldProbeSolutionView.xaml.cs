/*
 * Code-behind for a Metro-style window that only loads its XAML. Its ExportUIVisualizer key is a
 * literal string, so renaming or moving the class does not change the key it is exported under.
 */
namespace Cal2.Wpf.Modules.LabDevices.Views.TempFieldProbe
{
    using Cal2.Metro.Controls;
    using Cal2.Wpf.Modules.LabDevices.ViewModels.TempFieldProbe;
    using Cal2.Windows.UI;
    using System.Windows;

    /// <summary>
    /// NewTempFieldProbeSolutionView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SpaceTemperatureField_NewTempFieldProbeSolutionView")]
    public partial class NewTempFieldProbeSolutionView : MetroWindow
    {
        public NewTempFieldProbeSolutionView()
        {
            this.InitializeComponent();
        }

    }
}
