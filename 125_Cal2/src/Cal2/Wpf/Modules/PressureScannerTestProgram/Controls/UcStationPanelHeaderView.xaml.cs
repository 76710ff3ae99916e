/*
 * Code-behind for the station panel header control; it only loads its XAML-defined content.
 */
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.Controls
{
    /// <summary>
    /// UcStationPanelHeaderView.xaml 的交互逻辑
    /// </summary>
    public partial class UcStationPanelHeaderView
    {
        public UcStationPanelHeaderView()
        {
            this.InitializeComponent();
        }
    }
}
