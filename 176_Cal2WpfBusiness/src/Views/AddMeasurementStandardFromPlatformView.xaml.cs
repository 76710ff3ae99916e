/*
 * Code-behind with no logic beyond InitializeComponent, for the view registered as the
 * AddMeasurementStandardFromPlatformView visualizer.
 */
using System.Windows.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Views
{
    [ExportUIVisualizer("AddMeasurementStandardFromPlatformView")]
    public partial class AddMeasurementStandardFromPlatformView
    {
        public AddMeasurementStandardFromPlatformView()
        {
            InitializeComponent();
        }
    }
}
