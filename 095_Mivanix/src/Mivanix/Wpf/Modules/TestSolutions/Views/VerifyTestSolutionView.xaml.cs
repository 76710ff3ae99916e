using System.Windows;
using System.Windows.Controls;
using Mivanix.Metro.Controls;
using Mivanix.Windows.UI;
using Mivanix.Wpf.Modules.TestSolutions.Presenters;

namespace Mivanix.Wpf.Modules.TestSolutions.Views
{
    /// <summary>
    /// VerifyTestSolutionView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestSolutions_VerifyTestSolutionView")]
    public partial class VerifyTestSolutionView : MetroWindow
    {
        /// <summary>
        /// Window for verifying a solution, registered under the VerifyTestSolutionView key.
        /// </summary>
        public VerifyTestSolutionView()
        {
            InitializeComponent();
        }
    }
}
