/*
 * Code-behind for a task-info panel user control. All of its content is defined in XAML, which the
 * constructor loads.
 */
using System.Windows.Controls;
using Cal2.Wpf.Modules.TestProgramBase.Controls;

namespace Cal2.Wpf.Modules.TempFieldTestProgram.Controls
{
    /// <summary>
    /// UcTempFieldTaskInfoMainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class UcTempFieldTaskInfoMainPanel : UserControl
    {
        public UcTempFieldTaskInfoMainPanel()
        {
            InitializeComponent();
        }
    }
}
