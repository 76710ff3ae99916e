/*
 * Code-behind for a Metro-styled window exported to the UI visualizer as the template selection
 * view; it only loads its XAML.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Views.Templates
{
    /// <summary>
    /// SelectTemplateView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2ModuleSelectTemplateView")]
    public partial class SelectTemplateView : MetroWindow
    {
        /// <summary>
        /// 选择模板视图;
        /// </summary>
        public SelectTemplateView()
        {
            InitializeComponent();
        }
    }
}
