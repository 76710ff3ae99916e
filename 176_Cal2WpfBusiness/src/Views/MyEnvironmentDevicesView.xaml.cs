/*
 * Code-behind with no logic beyond InitializeComponent, for the environment devices view
 * visualizer.
 */
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Views
{
    [ExportUIVisualizer("Cal2UI_SoftwareBusiness_MyEnvironmentDevicesView")]
    public partial class MyEnvironmentDevicesView
    {
        public MyEnvironmentDevicesView()
        {
            InitializeComponent();
        }
    }
}
