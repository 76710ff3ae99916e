/*
 * Code-behind for a MetroWindow exported as a UI visualizer under a string key; it only loads its
 * XAML.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views.UUTWizard
{
    [ExportUIVisualizer("Cal2UI_BaseData_NewCustomAccuracyView")]
    public partial class NewCustomAccuracy : MetroWindow
    {
        public NewCustomAccuracy()
        {
            InitializeComponent();
        }
    }
}
