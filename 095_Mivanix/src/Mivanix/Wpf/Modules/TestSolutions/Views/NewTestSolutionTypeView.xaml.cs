using System.Windows;
using System.Windows.Controls;
using Mivanix.Metro.Controls;
using Mivanix.Windows.UI;
using Mivanix.Metro.Controls.Dialogs;
using Mivanix.Wpf.Modules.TestSolutions.Presenters;
using Mivanix.DomainModel.TestConfiguration.ViewModels;
using Mivanix.DomainModel.TestConfiguration;
using Mivanix.Windows;

namespace Mivanix.Wpf.Modules.TestSolutions.Views
{
    /// <summary>
    /// NewTestSolutionTypeView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestSolutions_SelectTestSolutionTypeView")]
    public partial class NewTestSolutionTypeView : MetroWindow
    {
        /// <summary>
        /// Window for choosing a solution type, found through the ExportUIVisualizer key. The
        /// code-behind only loads the XAML.
        /// </summary>
        public NewTestSolutionTypeView()
        {
            InitializeComponent();
        }
    }

}
