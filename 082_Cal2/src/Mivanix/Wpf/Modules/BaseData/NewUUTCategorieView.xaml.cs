/*
 * Code-behind for a Metro window registered through a UI visualizer export. Its constructor just
 * builds the components declared in XAML.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.BaseData
{
    [ExportUIVisualizer("Cal2UI_BaseData_NewUUTCategorieView")]
    /// <summary>
    /// NewUUTCategorieView.xaml 的交互逻辑
    /// </summary>
    public partial class NewUUTCategorieView : MetroWindow
    {
        public NewUUTCategorieView()
        {
            InitializeComponent();
        }
    }
}
