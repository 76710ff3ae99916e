/*
 * Code-behind for the YLJ accuracy-grade window; it only loads its XAML layout and is exported
 * under the YLJ ISO17025 data-program key.
 */
namespace Cal2.Wpf.Modules.PressureDataProgram.ISOSetDegradeList.Views
{
    using System.Windows;
    using Cal2.Metro.Controls;
    using Cal2.Wpf.Business.Base;
    using Cal2.Windows.UI;

    [ExportUIVisualizer("Cal2UI_PressureDataProgram_ISO17025_YLJDataProgramSetDegradeListView")]
    public partial class YLJSetDegradeListView : MetroWindow
    {
        public YLJSetDegradeListView()
        {
            this.InitializeComponent();
        }
    }
}
