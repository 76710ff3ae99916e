/*
 * Code-behind registered as visualizer "Cal2UI_BaseData_DutModelManagementToolView"; the
 * constructor only loads the layout defined in XAML.
 */
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views
{
    /// <summary>
    /// DutModelManagementToolView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer(UIType = "Cal2UI_BaseData_DutModelManagementToolView")]
    public partial class DutModelManagementToolView
    {
        public DutModelManagementToolView()
        {
            InitializeComponent();
        }
    }
}
