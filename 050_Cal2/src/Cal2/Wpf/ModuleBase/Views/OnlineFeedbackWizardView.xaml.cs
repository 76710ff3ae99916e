/*
 * Code-behind for a MetroWindow registered with the UI visualizer under
 * "Cal2UI_App_OnlineFeedbackWizardView"; its constructor only loads the XAML markup.
 */
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.ModuleBase.Views
{
    /// <summary>
    /// Interaction logic for OnlineFeedbackWizardView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_App_OnlineFeedbackWizardView")]
    public partial class OnlineFeedbackWizardView : MetroWindow
    {
        public OnlineFeedbackWizardView()
        {
            InitializeComponent();
        }
    }
}
