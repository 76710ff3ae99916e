/*
 * Serial port settings window, exported under its full type name; all content comes from the XAML
 * loaded by the constructor.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows;

namespace Cal2.Wpf.Modules.DataProgramBase.Views.TaskImportAssistant
{
    [ExportUIVisualizer("Cal2.Wpf.Modules.DataProgramBase.Views.TaskImportAssistant.SerialPortSettingView")]
    public partial class SerialPortSettingView : MetroWindow
    {
        public SerialPortSettingView()
        {
            this.InitializeComponent();
        }
    }
}
