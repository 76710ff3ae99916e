/*
 * Code-behind for a view exported as a UI visualizer under a string key; its constructor only
 * loads the markup through InitializeComponent.
 */
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.PressureControllerTestProgram;

namespace Cal2.Wpf.Modules.PressureControllerTestProgram
{
    /// <summary>
    /// ControlTestItemStableConfigView.xaml の相互作用ロジック
    /// </summary>
    [ExportUIVisualizer("Cal2UIPressureControllerControlTestItemStableConfigView")]
    public partial class ControlTestItemStableConfigView
    {
        public ControlTestItemStableConfigView()
        {
            InitializeComponent();
        }
    }
}
