/*
 * Code-behind for a user control that only initializes its XAML-defined content and adds no
 * behavior.
 */
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
namespace Cal2.Wpf.Modules.PressureScannerTestProgram.Controls
{
    /// <summary>
    /// UcLeftPanelContentView.xaml 的交互逻辑
    /// </summary>
    public partial class UcLeftPanelContentView
    {
        public UcLeftPanelContentView()
        {
            this.InitializeComponent();
        }
    }
}
