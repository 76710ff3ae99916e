/*
 * User control code-behind whose constructor only loads the XAML-defined content; it keeps no
 * state and handles no events.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    /// <summary>
    /// UcTemperatureControllerStationPanelHeaderView.xaml 的交互逻辑
    /// </summary>
    public partial class UcTemperatureControllerStationPanelHeaderView : UserControl
    {
        public UcTemperatureControllerStationPanelHeaderView()
        {
            InitializeComponent();
        }
    }
}
