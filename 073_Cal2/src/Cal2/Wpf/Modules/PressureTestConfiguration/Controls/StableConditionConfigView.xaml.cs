/*
 * Window code-behind exported with ExportUIVisualizer under the key
 * Cal2UIPressureProfileStableConditionConfigView. The constructor only loads the window's markup.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Controls
{
    /// <summary>
    /// Interaction logic for StableConditionConfigView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UIPressureProfileStableConditionConfigView")]
    public partial class StableConditionConfigView : MetroWindow
    {
        public StableConditionConfigView()
        {
            InitializeComponent();

        }
    }
}
