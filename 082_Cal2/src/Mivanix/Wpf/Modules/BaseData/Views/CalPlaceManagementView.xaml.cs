/*
 * Code-behind for a Metro window registered via a UI visualizer export. Its constructor does
 * nothing beyond building the XAML-defined components.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.BaseData.Views
{
    /// <summary>
    /// CalPlaceManagementView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_BaseData_CalPlaceManagementView")]
    public partial class CalPlaceManagementView : MetroWindow
    {
        public CalPlaceManagementView()
        {
            InitializeComponent();
        }
    }
}
