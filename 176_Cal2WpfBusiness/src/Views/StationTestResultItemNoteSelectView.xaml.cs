/*
 * Code-behind with no logic beyond InitializeComponent, for the view registered as the
 * StationTestResultItemNoteSelectView visualizer.
 */
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Views
{
    [ExportUIVisualizer("Cal2UI_SoftwareBusiness_StationTestResultItemNoteSelectView")]
    public partial class StationTestResultItemNoteSelectView
    {
        public StationTestResultItemNoteSelectView()
        {
            InitializeComponent();
        }
    }
}
