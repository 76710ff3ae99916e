/*
 * Code-behind that only loads the XAML layout of a view exported to the UI visualizer under its
 * key.
 */
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TestProgramBase.Views
{
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_ReTestItemConfigView")]
    public partial class ReCalibrationTestItemConfigView
    {
        public ReCalibrationTestItemConfigView()
        {
            InitializeComponent();
        }
    }
}
