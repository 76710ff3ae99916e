/*
 * Code-behind with no logic beyond InitializeComponent, for the view registered as the
 * NotPassCauseOfTestItemView visualizer.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Views
{
    [ExportUIVisualizer("Cal2UI_SoftwareBusiness_NotPassCauseOfTestItemView")]
    public partial class NotPassCauseOfTestItemView
    {
        public NotPassCauseOfTestItemView()
        {
            InitializeComponent();
        }
    }
}
