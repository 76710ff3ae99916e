/*
 * Code-behind for a user control whose constructor just calls InitializeComponent to build its
 * markup-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.Calibrator.Views.HPCTaskImportAssistant
{
    /// <summary>
    /// HPCTaskImportView.xaml 的交互逻辑
    /// </summary>
    public partial class HPCTaskImportView : UserControl
    {
        public HPCTaskImportView()
        {
            this.InitializeComponent();
        }
    }
}
