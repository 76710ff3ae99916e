/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content; it adds no
 * logic or state of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Controls
{
    /// <summary>
    /// UcProcessTestProgramMainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class UcProcessTestProgramMainPanel : UserControl
    {

        public UcProcessTestProgramMainPanel()
        {
            this.InitializeComponent();
        }
    }
}
