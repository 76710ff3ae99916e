/*
 * Code-behind with no logic beyond InitializeComponent, for the intelligent recognizer
 * configuration view registered as a UI visualizer.
 */
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Views
{
    [ExportUIVisualizer("Cal2UI_SoftwareBusiness_IntelligentRecognizerConfigurationView")]
    public partial class IntelligentRecognizerConfigurationView
    {
        public IntelligentRecognizerConfigurationView()
        {
            InitializeComponent();
        }
    }
}
