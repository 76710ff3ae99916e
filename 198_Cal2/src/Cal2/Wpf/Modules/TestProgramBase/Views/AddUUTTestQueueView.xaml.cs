/*
 * WPF window for the add-to-test-queue screen, exported under the view key that the view model's
 * barcode handler checks; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TestProgramBase.Views
{
    /// <summary>
    /// AddUUTTestQueueView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestProgram_AddUUTTestQueueView")]
    public partial class AddUUTTestQueueView : MetroWindow
    {
        public AddUUTTestQueueView()
        {
            InitializeComponent();
        }
    }
}
