/*
 * Code-behind for a MetroWindow carrying an ExportUIVisualizer name attribute; the constructor
 * only loads the XAML-declared window, so its pressure controller settings and bindings are all
 * defined in the markup.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.TestProgramBase.Views
{
    /// <summary>
    /// Interaction logic for PressureControllerSettingView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestProgram_PressureControllerSettingView")]
    public partial class PressureControllerSettingView : MetroWindow
    {
        public PressureControllerSettingView()
        {
            InitializeComponent();         
        }
    }
}
