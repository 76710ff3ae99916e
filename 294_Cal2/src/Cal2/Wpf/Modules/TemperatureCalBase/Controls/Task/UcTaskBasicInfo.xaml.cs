/*
 * Code-behind for the task basic info view; it only loads the XAML-defined layout and adds no
 * behavior.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.Task
{
    /// <summary>
    /// UcTaskBasicInfo.xaml 的交互逻辑
    /// </summary>
    public partial class UcTaskBasicInfo : UserControl
    {
        public UcTaskBasicInfo()
        {
            InitializeComponent();
        }
    }
}
