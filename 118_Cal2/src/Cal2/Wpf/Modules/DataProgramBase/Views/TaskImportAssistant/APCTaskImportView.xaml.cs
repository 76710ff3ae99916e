/*
 * Code-behind for an embeddable user control whose only work is loading its XAML.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DataProgramBase.Views.TaskImportAssistant
{
    public partial class APCTaskImportView : UserControl
    {
        public APCTaskImportView()
        {
            this.InitializeComponent();
        }
    }
}
