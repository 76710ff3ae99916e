/*
 * Code-behind for the task DUT info view; it only loads the XAML layout and adds no logic of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.Task
{
    /// <summary>
    /// UcTaskDUTInfo.xaml 的交互逻辑
    /// </summary>
    public partial class UcTaskDUTInfo : UserControl
    {
        public UcTaskDUTInfo()
        {
            InitializeComponent();
        }
    }
}
