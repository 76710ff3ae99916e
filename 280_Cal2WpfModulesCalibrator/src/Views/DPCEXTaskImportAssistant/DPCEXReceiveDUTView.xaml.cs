/*
 * Holds the code-behind of the DPCEX receive-DUT view. Its constructor only loads its XAML
 * content.
 */
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.Calibrator.Views.DPCEXTaskImportAssistant
{
    /// <summary>
    /// DPCEXReceiveDUTView.xaml 的交互逻辑
    /// </summary>
    public partial class DPCEXReceiveDUTView
    {
        public DPCEXReceiveDUTView()
        {
            InitializeComponent();
        }
    }
}
