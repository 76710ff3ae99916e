/*
 * Code-behind for a Metro window exported as a UI visualizer for verifying a test solution. It
 * only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TestSolutions.Views
{
    /// <summary>
    /// VerifyTestSolutionView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestSolutions_VerifyTestSolutionView")]
    public partial class VerifyTestSolutionView : MetroWindow
    {
        public VerifyTestSolutionView()
        {
            InitializeComponent();
        }
    }
}
