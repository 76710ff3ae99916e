/*
 * Code-behind for the station panel header view. The constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.Controls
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
