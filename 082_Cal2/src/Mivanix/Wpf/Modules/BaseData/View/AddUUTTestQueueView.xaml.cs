/*
 * Code-behind for a Metro window exported under a UI visualizer key. The constructor simply
 * initializes the XAML-declared components.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.BaseData.View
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
