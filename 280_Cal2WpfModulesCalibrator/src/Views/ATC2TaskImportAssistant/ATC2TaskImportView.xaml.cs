/*
 * Code-behind for the ATC2 task import view; it only loads the XAML-defined layout.
 */
namespace Cal2.Wpf.Modules.Calibrator.Views.ATC2TaskImportAssistant
{
    /// <summary>
    /// ATC2TaskImportView.xaml 的交互逻辑
    /// </summary>
    public partial class ATC2TaskImportView : System.Windows.Controls.UserControl
    {
        public ATC2TaskImportView()
        {
            InitializeComponent();
        }
    }
}
