/*
 * Code-behind for a MetroWindow tagged with ExportUIVisualizer, which carries its full type name;
 * the constructor only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant
{
    /// <summary>
    /// HomePageView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant.HomePageView")]
    public partial class HomePageView : Cal2.Metro.Controls.MetroWindow
    {
        public HomePageView()
        {
            // Renaming the class leaves the attribute string unchanged.
            InitializeComponent();
        }
    }
}
