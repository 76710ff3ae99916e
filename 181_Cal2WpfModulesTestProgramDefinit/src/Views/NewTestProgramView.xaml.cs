/*
 * Window registered for the dialog service under the name TestProgramViewModel passes to
 * ShowDialog; its constructor only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TestProgramDefinitions.Views
{
    /// <summary>
    /// NewTestProgramView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2ModuleConfigNewTestProgramViewModel")]
    public partial class NewTestProgramView : MetroWindow
    {
        public NewTestProgramView()
        {
            InitializeComponent();
        }
    }
}
