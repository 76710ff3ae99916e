/*
 * Code-behind for the APC2 DUT-receive view; it only loads the XAML-defined layout.
 */
namespace Cal2.Wpf.Modules.Calibrator.Views.APC2TaskImportAssistant
{
    /// <summary>
    /// APC2ReceiveDUTView.xaml 的交互逻辑
    /// </summary>
    public partial class APC2ReceiveDUTView : System.Windows.Controls.UserControl
    {
        public APC2ReceiveDUTView()
        {
            InitializeComponent();
        }
    }
}
