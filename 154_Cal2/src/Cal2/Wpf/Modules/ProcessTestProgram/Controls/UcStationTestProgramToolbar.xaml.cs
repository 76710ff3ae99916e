/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content; it adds no
 * logic, fields or state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Controls
{
    /// <summary>
    /// UcStationTestProgramToolbar.xaml 的交互逻辑
    /// </summary>
    public partial class UcStationTestProgramToolbar : UserControl
    {
        public UcStationTestProgramToolbar()
        {
            this.InitializeComponent();
        }
    }
}
