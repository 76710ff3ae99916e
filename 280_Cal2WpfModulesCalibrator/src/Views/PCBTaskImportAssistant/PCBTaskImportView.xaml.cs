/*
 * User control code-behind with no logic of its own; the constructor only loads the markup layout.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.Calibrator.Views.PCBTaskImportAssistant
{
    /// <summary>
    /// PCBTaskImportView.xaml 的交互逻辑
    /// </summary>
    public partial class PCBTaskImportView : UserControl
    {
        public PCBTaskImportView()
        {
            this.InitializeComponent();
        }
    }
}
