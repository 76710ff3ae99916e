/*
 * Code-behind for a user control that only loads its XAML-defined layout and adds no logic.
 */
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.Controls
{
    /// <summary>
    /// PushValveProcessView.xaml 的交互逻辑
    /// </summary>
    public partial class PushValveProcessView : UserControl
    {
        public PushValveProcessView()
        {
            this.InitializeComponent();
        }
    }
}
