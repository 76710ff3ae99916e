/*
 * Code-behind for a Metro window exported under a UI visualizer key. Its constructor does nothing
 * except load the XAML layout.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.BaseData.View
{
    /// <summary>
    /// StationSelectionDUTView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestProgram_StationSelectionDUTView")]
    public partial class StationSelectionDUTView : MetroWindow
    {
        public StationSelectionDUTView()
        {
            InitializeComponent();
        }
    }
}
