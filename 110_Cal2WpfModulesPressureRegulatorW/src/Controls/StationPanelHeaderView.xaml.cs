/*
 * Code-behind for a header control that only loads its XAML and adds no fields, events or behavior
 * of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.Controls
{
    /// <summary>
    /// Interaction logic for StationPanelHeaderView.xaml
    /// </summary>
    public partial class StationPanelHeaderView : UserControl
    {
        public StationPanelHeaderView()
        {
            this.InitializeComponent();
        }
    }
}
