/*
 * Code-behind for the data-center export window, exported under "Cal2UI_DataCenter_ExportDataView"
 * so callers resolve it by that key. The constructor only loads the XAML layout through
 * InitializeComponent.
 */
namespace Cal2.Wpf.Modules.DataCenter.Views
{
    using Cal2.Metro.Controls;
    using Cal2.Wpf.Modules.DataCenter.ViewModels;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Interaction logic for ExportDataView.xaml
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_DataCenter_ExportDataView")]
    public partial class ExportDataView : MetroWindow
    {
        public ExportDataView()
        {
            InitializeComponent();
        }
    }
}
