/*
 * Code-behind for a Metro window exported as a UI visualizer for choosing a test solution type. It
 * only loads its XAML in the constructor, so all of its behaviour is defined in the markup.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using Cal2.Metro.Controls.Dialogs;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows;

namespace Cal2.Wpf.Modules.TestSolutions.Views
{
    /// <summary>
    /// NewTestSolutionTypeView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestSolutions_SelectTestSolutionTypeView")]
    public partial class NewTestSolutionTypeView : MetroWindow
    {
        public NewTestSolutionTypeView()
        {
            InitializeComponent();
        }
    }

}
