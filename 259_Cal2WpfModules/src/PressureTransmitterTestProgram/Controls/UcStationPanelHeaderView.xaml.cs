/*
 * Code-behind with no logic of its own; its constructor only loads the control's XAML content
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.Controls
{
    /// <summary>
    /// UcStationPanelHeaderView.xaml 的交互逻辑
    /// </summary>
    public partial class UcStationPanelHeaderView : UserControl
    {
        public UcStationPanelHeaderView()
        {
            InitializeComponent();
        }
    }
}
