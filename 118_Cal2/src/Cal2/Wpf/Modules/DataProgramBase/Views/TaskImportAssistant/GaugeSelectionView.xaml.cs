/*
 * Gauge selection window code-behind, exported under its full type name; the constructor only
 * builds the element tree from its XAML.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DataProgramBase.Views.TaskImportAssistant
{
    [ExportUIVisualizer("Cal2.Wpf.Modules.DataProgramBase.Views.TaskImportAssistant.GaugeSelectionView")]
    public partial class GaugeSelectionView : MetroWindow
    {
        public GaugeSelectionView()
        {
            this.InitializeComponent();
        }
    }
}
