/*
 * Face registration window whose only logic is to call Cleanup on a FaceRegistrationViewModel data
 * context when the window closes; other data contexts are ignored.
 */
using Cal2.Windows.UI;
using Cal2.Wpf.Business.ViewModels;

namespace Cal2.Wpf.Business.Views
{
    [ExportUIVisualizer("Cal2UI_SoftwareBusiness_FaceRegistrationView")]
    public partial class FaceRegistrationView
    {
        public FaceRegistrationView()
        {
            InitializeComponent();
            Closed += (s, a) =>
            {
                // DataContext is read at close time, so a view model assigned after construction
                // is still cleaned up.
                if (DataContext is FaceRegistrationViewModel vm)
                {
                    vm.Cleanup();
                }
            };
        }
    }
}
