/*
 * Window code-behind, tagged with a string key through an export attribute, whose constructor only
 * builds its XAML-defined content.
 */
namespace Cal2.Wpf.Modules.TestProgramBase.Views {
    
    
    /// <summary>
    /// ScanDigitalBarometerView
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizerAttribute("Cal2UI_TestProgram_ScanDigitalBarometerView")]
    public partial class ScanDigitalBarometerView : Cal2.Metro.Controls.MetroWindow {
        
        public ScanDigitalBarometerView() {
            // Loads the markup; without this call the window would show none of its XAML content.
            InitializeComponent();
        }
    }
}
