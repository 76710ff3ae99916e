/*
 * Code-behind for the IPZ accuracy-grade window; it only loads its XAML layout and is exported
 * under the IPZ ISO17025 data-program key.
 */
namespace Cal2.Wpf.Modules.PressureDataProgram.ISOSetDegradeList.Views
{
    using System.Windows;
    using Cal2.Metro.Controls;
    using Cal2.Wpf.Business.Base;
    using Cal2.Windows.UI;

    [ExportUIVisualizer("Cal2UI_PressureDataProgram_ISO17025_IPZDataProgramSetDegradeListView")]
    public partial class IPZSetDegradeListView : MetroWindow
    {
        public IPZSetDegradeListView()
        {
            this.InitializeComponent();
        }
    }
}
