/*
 * Code-behind for a view exported as a UI visualizer under a string key; its constructor only
 * calls InitializeComponent to load the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DataAccess;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.TestProgramBase;

namespace Cal2.Wpf.Modules.PressureControllerTestProgram.Views
{
    /// <summary>
    /// Interaction logic for ScanPressureControllerView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestProgram_ScanPressureControllerView")]
    public partial class ScanPressureControllerView
    {
        public ScanPressureControllerView()
        {
            InitializeComponent();
        }
    }
}
