/*
 * Code-behind for a user control; its constructor only loads the XAML markup and adds no logic of
 * its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TestProgramBase.Controls
{
    /// <summary>
    /// UcTesSolutionLabDeviceView.xaml 的交互逻辑
    /// </summary>
    public partial class UcTesSolutionLabDeviceView : UserControl
    {
        public UcTesSolutionLabDeviceView()
        {
            InitializeComponent();
        }
    }
}
