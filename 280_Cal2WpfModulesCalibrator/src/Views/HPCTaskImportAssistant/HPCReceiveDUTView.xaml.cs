/*
 * User control code-behind with no logic; the constructor only builds the layout defined in
 * markup.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.Calibrator.Views.HPCTaskImportAssistant
{
    /// <summary>
	/// HPCReceiveDUTView.xaml 的交互逻辑
	/// </summary>
    public partial class HPCReceiveDUTView : UserControl
    {
        public HPCReceiveDUTView()
        {
            this.InitializeComponent();
        }
    }
}
