/*
 * Code-behind for a Metro-styled window registered under a visualizer key, so it can be shown
 * through that key.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TestProgramBase.PressureController
{
    /// <summary>
    /// Interaction logic for PressureControllerView.xaml
    /// </summary>

    [ExportUIVisualizerAttribute("Cal2.Wpf.Modules.TestProgramBase.PressureController.PCView")]
    public partial class PressureControllerView : MetroWindow
    {
        public PressureControllerView()
        {
            // Loads the window's XAML markup; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
