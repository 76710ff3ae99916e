/*
 * Code-behind for a Metro window exported under a UI visualizer key. The constructor's only job is
 * to load the XAML-defined content.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.BaseData
{
    /// <summary>
    /// NewReferenceCategorieView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_BaseData_NewReferenceCategorieView")]
    public partial class NewReferenceCategorieView : MetroWindow
    {
        public NewReferenceCategorieView()
        {
            InitializeComponent();
        }
    }
}
