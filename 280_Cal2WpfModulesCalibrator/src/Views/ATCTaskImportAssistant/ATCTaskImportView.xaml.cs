/*
 * Holds the code-behind of the ATC task import view, a UserControl whose content comes entirely
 * from its XAML.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.Calibrator.Views.ATCTaskImportAssistant
{
    /// <summary>
    /// ATCTaskImportView.xaml 的交互逻辑
    /// </summary>
    public partial class ATCTaskImportView:UserControl
    {
        public ATCTaskImportView()
        {
            InitializeComponent();    
        }

    }
}
