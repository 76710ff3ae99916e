/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content; it adds no
 * logic or state.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Controls
{
    /// <summary>
    /// UcProcessReverseCalDataInput.xaml 的交互逻辑
    /// </summary>
    public partial class UcProcessReverseCalDataInput : UserControl
    {
        public UcProcessReverseCalDataInput()
        {
            this.InitializeComponent();
        }
    }
}
