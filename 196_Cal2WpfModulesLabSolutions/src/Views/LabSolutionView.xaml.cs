using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Mvvm;
namespace Cal2.Wpf.Modules.LabSolutions.Views
{
    /// <summary>
    /// Interaction logic for LabSolutionView.xaml
    /// </summary>
    public partial class LabSolutionView : ModuleViewBase
    {
        /// <summary>
        /// Initializes a new instance of the LabSolutionView class.
        /// </summary>
        public LabSolutionView()
        {
            // Loads the XAML layout, so it must run before any named element of the view is used.
            InitializeComponent();
        }
    }
}
