/*
 * Defines a use condition window for the pressure test program, a MetroWindow rather than a user
 * control, tagged with a string visualizer key.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Device.Interfaces;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// UseConditionView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_UseConditionView")]
    public partial class UseConditionView : MetroWindow
    {
        public UseConditionView()
        {
            // Named elements exist only after this call returns.
            InitializeComponent();
        }
    }
}
