/*
 * Holds the code-behind of the DPC2 receive-DUT view. Its constructor only loads the content
 * defined in XAML.
 */
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.Calibrator.Views.DPC2TaskImportAssistant
{
    /// <summary>
    /// DPC2ReceiveDUTView.xaml 的交互逻辑
    /// </summary>
    public partial class DPC2ReceiveDUTView
    {
        public DPC2ReceiveDUTView()
        {
            InitializeComponent();
        }
    }
}
