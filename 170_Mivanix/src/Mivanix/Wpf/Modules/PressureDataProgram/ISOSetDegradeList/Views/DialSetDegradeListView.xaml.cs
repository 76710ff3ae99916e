/*
 * Code-behind for the dial accuracy-grade window; it only loads its XAML layout and is exported
 * under the same key as DialSetDegradeListViewModel.
 */
namespace Cal2.Wpf.Modules.PressureDataProgram.ISOSetDegradeList.Views
{
    using System.Windows;
    using Cal2.Metro.Controls;
    using Cal2.Wpf.Business.Base;
    using Cal2.Windows.UI;

    [ExportUIVisualizer("Cal2UI_PressureDataProgram_ISO17025_PTBDataProgramSetDegradeListView")]
    public partial class DialSetDegradeListView : MetroWindow
    {
        public DialSetDegradeListView()
        {
            this.InitializeComponent();
        }
    }
}
