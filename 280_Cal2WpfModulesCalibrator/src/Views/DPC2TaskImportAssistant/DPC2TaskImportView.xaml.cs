/*
 * Holds the code-behind of the DPC2 task import view, whose constructor only loads its XAML
 * markup.
 */
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.Calibrator.Views.DPC2TaskImportAssistant
{
    /// <summary>
    /// DPC2TaskImportView.xaml 的交互逻辑
    /// </summary>
    public partial class DPC2TaskImportView
    {
        public DPC2TaskImportView()
        {
            InitializeComponent();
        }
    }
}
