/*
 * Code-behind for a Metro-styled window that is exported through ExportUIVisualizer under a fixed
 * string key.
 */
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// Interaction logic for NewCustomAccuracyView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestConfiguration_NewCustomAccuracyView")]
    public partial class NewCustomAccuracy : MetroWindow
    {
        public NewCustomAccuracy()
        {
            // Loads the window's XAML; named elements are null until this call returns.
            InitializeComponent();
           
        }
    }
}
