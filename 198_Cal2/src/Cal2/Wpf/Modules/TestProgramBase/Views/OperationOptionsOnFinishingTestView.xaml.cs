/*
 * Code-behind for a MetroWindow carrying an ExportUIVisualizer name attribute; the constructor
 * only loads the window declared in XAML, so the options it shows and their bindings come from the
 * markup and its data context.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;
namespace Cal2.Wpf.Modules.TestProgramBase.Views
{
    /// <summary>
    /// Interaction logic for OperationOptionsOnFinishingTestView.xaml
    /// </summary>
    [ExportUIVisualizer("OperationOptionsOnFinishingTestView")]
    public partial class OperationOptionsOnFinishingTestView : MetroWindow
    {
        public OperationOptionsOnFinishingTestView()
        {
            InitializeComponent();         
        }
    }
}
