/*
 * Code-behind for a WPF user control whose constructor only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.AtmosphericPressureSensorTestProgram.Controls
{
	public partial class UcStationPanelHeaderView : UserControl
	{
        public UcStationPanelHeaderView()
		{
			this.InitializeComponent();
		}
    }
}
