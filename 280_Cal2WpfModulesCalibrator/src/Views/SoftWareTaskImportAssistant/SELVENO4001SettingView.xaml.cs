/*
 * Code-behind for a MetroWindow registered through ExportUIVisualizer under its full name; the
 * constructor only loads markup content.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Calibrator.Views.SoftWareTaskImportAssistant
{
    /// <summary>
	/// SELVENO4001SettingView.xaml 的交互逻辑
	/// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.Calibrator.Views.SoftWareTaskImportAssistant.SELVENO4001SettingView")]
    public partial class SELVENO4001SettingView : MetroWindow
    {
        public SELVENO4001SettingView()
        {
            this.InitializeComponent();
        }
    }
}
