/*
 * Code-behind for a MetroWindow exported under a UI visualizer key; its constructor only loads the
 * XAML layout, and it adds no handlers or state.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.DataCenter.ISOSetDegradeList.ViewModels
{
    /// <summary>
    /// Interaction logic for YLBSetDegradeListView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_ISO17025_YLBDataProgramSetDegradeListView")]
    public partial class YLBSetDegradeListView : MetroWindow
    {
        public YLBSetDegradeListView()
        {
            this.InitializeComponent();
        }
    }
}
