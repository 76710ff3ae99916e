/*
 * WPF code-behind for a toolbar user control whose only code loads the content declared in its
 * XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.ThermohygrometerDataProgram.Controls
{
    /// <summary>
    /// ThermohygrometerDataProgramToolBar.xaml に対する相互作用ロジック
    /// </summary>
    public partial class ThermohygrometerDataProgramToolBar : UserControl
    {
        public ThermohygrometerDataProgramToolBar()
        {
            // Without this call the control shows nothing and its named XAML elements stay null.
            InitializeComponent();
        }
    }
}
