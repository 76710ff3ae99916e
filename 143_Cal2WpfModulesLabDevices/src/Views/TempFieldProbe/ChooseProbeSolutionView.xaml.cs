/*
 * Code-behind for a Metro-style window that only loads its XAML. The ExportUIVisualizer attribute
 * ties the window to a literal string key, so renaming the class leaves that key unchanged.
 */
namespace Cal2.Wpf.Modules.LabDevices.Views.TempFieldProbe
{
    using Cal2.Metro.Controls;
    using Cal2.Windows.UI;
    using System.Windows;

    /// <summary>
    /// Interaction logic for ChooseProbeSolutionView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Cal2.Wpf.Modules.LabDevices.Views.TempFieldProbe.ChooseProbeSolutionView")]
    public partial class ChooseProbeSolutionView : MetroWindow
    {
        public ChooseProbeSolutionView()
        {
            this.InitializeComponent();
        }
    }
}
