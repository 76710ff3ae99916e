/*
 * Code-behind for a user control whose constructor only calls InitializeComponent to build its
 * markup layout.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.Calibrator.Views.PCBTaskImportAssistant
{
    /// <summary>
    /// PCBReceiveReferenceView.xaml 的交互逻辑
    /// </summary>
    public partial class PCBReceiveReferenceView : UserControl
    {
        public PCBReceiveReferenceView()
        {
            this.InitializeComponent();
        }
    }
}
