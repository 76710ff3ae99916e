/*
 * Code-behind registered as visualizer "Cal2UI_BaseData_DutModelDetailsView"; the constructor only
 * loads the XAML layout.
 */
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views
{
    /// <summary>
    /// DutModelDetailsView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer(UIType = "Cal2UI_BaseData_DutModelDetailsView")]
    public partial class DutModelDetailsView
    {
        public DutModelDetailsView()
        {
            InitializeComponent();
        }
    }
}
