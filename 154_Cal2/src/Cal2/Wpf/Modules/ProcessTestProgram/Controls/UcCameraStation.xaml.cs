/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content; it adds no
 * logic or state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Controls
{
    /// <summary>
    /// UcCameraStation.xaml 的交互逻辑
    /// </summary>
    public partial class UcCameraStation : UserControl
    {
        public UcCameraStation()
        {
            this.InitializeComponent();
        }
    }
}
