/*
 * Holds the code-behind of the DPCEX task import view. Constructing it only loads the XAML markup.
 */
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.Calibrator.Views.DPCEXTaskImportAssistant
{
    /// <summary>
    /// DPCEXTaskImportView.xaml 的交互逻辑
    /// </summary>
    public partial class DPCEXTaskImportView
    {
        public DPCEXTaskImportView()
        {
            InitializeComponent();
        }
    }
}
