/*
 * MetroWindow whose ExportUIVisualizer key ends in SWSettingView, not the class name, so it is
 * found only by that string.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Calibrator.Views.SoftWareTaskImportAssistant
{
    /// <summary>
    /// SELVENO700SSettingView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.Calibrator.Views.SoftWareTaskImportAssistant.SWSettingView")]
    public partial class SELVENO700SSettingView : MetroWindow
    {
        public SELVENO700SSettingView()
        {
            this.InitializeComponent();
        }
    }
}
