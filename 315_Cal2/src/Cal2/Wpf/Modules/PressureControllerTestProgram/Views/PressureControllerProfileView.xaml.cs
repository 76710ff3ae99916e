/*
 * Code-behind for a view exported as a UI visualizer under a string key; its constructor only
 * loads the XAML through InitializeComponent.
 */
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.DomainModel.Calibration.SetPointData;

namespace Cal2.Wpf.Modules.PressureControllerTestProgram.Views
{
    /// <summary>
    /// Interaction logic for PressureControllerProfileView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UIPressureControllerProfileView")]
    public partial class PressureControllerProfileView
    {

        public PressureControllerProfileView()
        {
            InitializeComponent();
        }

    }
}
