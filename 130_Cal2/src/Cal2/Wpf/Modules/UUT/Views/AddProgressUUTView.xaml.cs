/*
 * Code-behind registered as visualizer "Cal2UI_UUT_AddProgressUUTView"; the constructor only loads
 * the XAML layout.
 */
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views
{
    /// <summary>
    /// AddProgressUUTView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer(UIType = "Cal2UI_UUT_AddProgressUUTView")]
    public partial class AddProgressUUTView
    {
        public AddProgressUUTView()
        {
            InitializeComponent();
        }
    }
}
