/*
 * Code-behind for a WPF user control that only loads its markup; with the NonShared policy, MEF
 * gives each import its own instance.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TestProgramBase;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.MultiChannelSwitches
{
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class UcChooseDataAcquisitionBoardView : UserControl
	{
		public UcChooseDataAcquisitionBoardView()
		{
			InitializeComponent();
		}
	}
}
