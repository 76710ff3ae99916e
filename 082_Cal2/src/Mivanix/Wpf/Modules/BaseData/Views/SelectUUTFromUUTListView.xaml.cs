/*
 * Code-behind for a Metro window exported under a UI visualizer key. Its constructor merely loads
 * the components declared in XAML.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.BaseData.Views
{
    [ExportUIVisualizer("Cal2UI_TestProgram_SelectUUTFromUUTListView")]
    /// <summary>
    /// SelectUUTFromUUTListView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectUUTFromUUTListView : MetroWindow
    {
        public SelectUUTFromUUTListView()
        {
            InitializeComponent();
        }
    }
}
