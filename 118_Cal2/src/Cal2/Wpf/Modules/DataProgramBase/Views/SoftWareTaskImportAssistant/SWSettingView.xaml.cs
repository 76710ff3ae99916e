/*
 * Window code-behind for the software import assistant, exported under its full type name and
 * otherwise only loading its XAML.
 */
using Cal2.DomainModel;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows;

namespace Cal2.Wpf.Modules.DataProgramBase.Views.SoftWareTaskImportAssistant
{
    [ExportUIVisualizer("Cal2.Wpf.Modules.DataProgramBase.Views.SoftWareTaskImportAssistant.SWSettingView")]
    public partial class SWSettingView : MetroWindow
    {
        public SWSettingView()
        {
            this.InitializeComponent();
        }
    }
}
