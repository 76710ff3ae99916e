/*
 * Window code-behind exported with ExportUIVisualizer under the key
 * Cal2UIPressureProfileRefStableView. Its constructor only loads the window's markup.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Controls
{
    /// <summary>
    /// Interaction logic for JudgeStableInforView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UIPressureProfileRefStableView")]
    public partial class JudgeStableInforView : MetroWindow
    {
        public JudgeStableInforView()
        {
            InitializeComponent();

        }
    }
}
