/*
 * Code-behind for a toolbar user control whose constructor only loads its XAML content; it adds no
 * properties or handlers.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.Controls
{
    /// <summary>
    /// UcTestProgramStationAdjustmentToolbar.xaml 的交互逻辑
    /// </summary>
    public partial class UcTestProgramStationAdjustmentToolbar : UserControl
    {
        public UcTestProgramStationAdjustmentToolbar()
        {
            InitializeComponent();
        }
    }
}
