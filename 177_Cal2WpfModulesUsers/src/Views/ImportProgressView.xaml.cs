/*
 * Code-behind for a MetroWindow carrying an ExportUIVisualizer key; the constructor only runs
 * InitializeComponent, so all visible behaviour is defined in markup.
 */
using System.Windows;
using Cal2.Windows.UI;using Cal2.Metro.Controls;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.Users.Views
{
    /// <summary>
    /// ImportProgressView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Users_SystemLogImportView")]
    public partial class ImportProgressView : MetroWindow
    {
        public ImportProgressView()
        {
            InitializeComponent();
        }
    }
    
}
