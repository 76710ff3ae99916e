using System.ComponentModel.Composition;
using System.Windows.Controls;
using Mivanix.Wpf.Helpers;
using Mivanix.Wpf.Modules.TemperatureCalBase.Base;
using Mivanix.Wpf.Modules.TemperatureCalBase.ViewModels.Preparations;
using Mivanix.Wpf.Modules.TestProgramBase;

namespace Mivanix.Wpf.Modules.TemperatureTestProgram.Views.MultiChannelSwitches
{
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class UcChooseDataAcquisitionBoardView : UserControl
	{
		/// <summary>
		/// Has no export attribute, so MEF only composes it through a plain type import.
		/// </summary>
		public UcChooseDataAcquisitionBoardView()
		{
			InitializeComponent();
		}
	}
}
